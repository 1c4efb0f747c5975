/*
 * Draws one line that follows the first finger touch, adding a segment each time the finger moves
 * far enough. Start sizes a fixed points array and builds one VectorLine over it, and Update
 * writes into that same array before redrawing. A new touch resets the index and redraws an empty
 * line. Drawing stops once the array is full.
 */
using UnityEngine;

[System.Serializable]
public class DrawLinesTouch : MonoBehaviour
{
public Material lineMaterial;
public int maxPoints = 300;
public float lineWidth = 4.0f;
public int minPixelMove = 5;

/// <summary>
/// Each segment takes two entries, a start and an end, so maxPoints 300 gives at most 150 segments.
/// </summary>
Vector2[] linePoints;
VectorLine line;
Touch touch;
int lineIndex = 0;
Vector2 previousPosition;
/// <summary>
/// With minPixelMove 5 this holds 25; a move of (3,4) has sqrMagnitude 25 and is not greater, so it
/// is ignored.
/// </summary>
int sqrMinPixelMove; // Use sqr distance to minimize Sqrt calculations
bool canDraw;

public virtual void  Start ()
{
  // Make sure maxPoints is an even number
  if (maxPoints % 2 != 0)
    maxPoints++;

  // lineIndex always grows by two and stops at maxPoints, so an even size keeps the second write
  // inside the array. With 301, the write at index 301 would be out of range.
  linePoints = new Vector2[maxPoints];
  line = new VectorLine("DrawnLine", linePoints, lineMaterial, lineWidth);
  
  // Set this to the minimum distance you want the mouse/touch to have
  // moved from its last point before it is recorded - smooths out the line
  sqrMinPixelMove = minPixelMove * minPixelMove;
}

public virtual void  Update ()
{
  if (Input.touchCount > 0) // If there is any touch information...
  {
    touch = Input.GetTouch(0); // Get first touch
	if (touch.phase == TouchPhase.Began) // Started a new touch - it has a finger down now, but didn't before
	{
	  Vector.ZeroPointsInLine(line); // Start over with a fresh line. You don't really need this.
	  previousPosition = touch.position; // Record first position, since we use it to ignore small movements
	  lineIndex = 0;
	  Vector.DrawLine(line); // Clears the line in this case, since there are no points
	  canDraw = true;
	}
	else if (touch.phase == TouchPhase.Moved) // Has touch moved since last update
	{
	  // If the distance the finger moved since the last update is less than the minimum
	  // distance to a new point, don't draw this update
	  if ((touch.position - previousPosition).sqrMagnitude > sqrMinPixelMove && canDraw)
	  {
	    // The previous end point is written again as the new start, so the separate segments join
	    // into one unbroken stroke.
	    linePoints[lineIndex++] = previousPosition;
	    linePoints[lineIndex++] = touch.position;
	    previousPosition = touch.position;
		// If lineIndex is greater than or equal to maxPoints we've run out of points...
		if (lineIndex >= maxPoints)
		  canDraw = false; // ... so don't draw anymore lines
	    Vector.DrawLine(line);
	  }
	}
  }
} 
}
