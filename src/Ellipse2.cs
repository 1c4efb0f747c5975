/*
 * Fills one shared points array with several ellipses at random centres and radii, then draws them
 * with a single call.
 */
using UnityEngine;

[System.Serializable]
public class Ellipse2 : MonoBehaviour
{
public Material lineMaterial;
public int segments = 60;					// Each ellipse is made of this many segments
public int numberOfEllipses = 10;	// Change this to the number of ellipses to draw

public virtual void  Start ()
{
  // With 60 segments and 10 ellipses this is 60*2*10 = 1200 points, two per segment.
  Vector2[] linePoints = new Vector2[segments * 2 * numberOfEllipses];	// Create points array just like always

  // Just a simple way to make a line from the points array, so this can sort of be thought of as a "game object"
  VectorLine l = new VectorLine("Line", linePoints, lineMaterial, 3.0f);	

  for (int count = 0; count < numberOfEllipses; count++)
  {
	// Draw an ellipse with random parameters
	Vector2 center = new Vector2 (Random.Range (0, Screen.width), Random.Range (0, Screen.height));
    // The last argument is where this ellipse starts in the array, e.g. the fourth ellipse (count
    // 3) starts at 3*60*2 = 360. The integer Random.Range excludes its maximum.
    Vector.MakeEllipseInLine (l, center, Random.Range (10, Screen.width / 2), Random.Range (10, Screen.height / 2), segments, count * segments * 2);
  }
  
  // Draw the final result
  Vector.DrawLine (l);
}
}
