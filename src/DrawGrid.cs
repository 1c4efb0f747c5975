/*
 * Builds a full-screen grid of lines spaced gridPixels apart and rebuilds it whenever the
 * on-screen slider moves. MakeGrid destroys the old line, sizes a new array, fills verticals then
 * horizontals, and draws.
 */
using UnityEngine;

[System.Serializable]
public class DrawGrid : MonoBehaviour
{
public int gridPixels;

VectorLine gridLine;

public DrawGrid()
{
  gridPixels = 50;
}

public virtual void  Start () { MakeGrid(); }

public virtual void  OnGUI ()
{
  GUI.Label (new Rect (10,10,30,20), gridPixels.ToString());
  // The slider runs from 5 to 200, and the cast drops the fraction.
  gridPixels = (int)GUI.HorizontalSlider (new Rect (40,15,590,20), gridPixels, 5, 200);

  if (GUI.changed) // Only rebuild the grid when the slider value changes
    MakeGrid();
}

public virtual void  MakeGrid ()
{
  // Clear the old line
  Vector.DestroyLine (gridLine);
  // Lines can't be more than 16380 pixels as of Unity 3.3.0 b3, so you'd only want <=16380/5 horizontal and vertical lines together
  Vector2[] linePoints = new Vector2[(Screen.width / gridPixels + 1 + (Screen.height / gridPixels + 1)) * 2];
  gridLine = new VectorLine("Grid", linePoints, null, 1.0f);
  
  // Make all the verticals
  int index = 0;
  
  // Each vertical runs from y 0 to Screen.height - 1, so it spans the full screen height.
  for (int i = 0; i < Screen.width; i += gridPixels)
  {
    linePoints[index++] = new Vector2((float)i, 0.0f);
	linePoints[index++] = new Vector2((float)i, (float)(Screen.height - 1));
  }
  // Make all the horizontals
  for (int i = 0; i < Screen.height; i += gridPixels)
  {
    linePoints[index++] = new Vector2(0.0f, (float)i);
	linePoints[index++] = new Vector2((float)(Screen.width - 1), (float)i);
  }
  
  // Draw the final result
  Vector.DrawLine (gridLine);
}
}
