/*
 * Creates numberOfSpheres copies of a prefab at random positions inside a cube and with random
 * rotations.
 */
using UnityEngine;

// This is a sample script for new users. The comments in it should give starting guidance on how to use Vectrosity.

[System.Serializable]
public class MakeSpheres : MonoBehaviour
{
// You need to set this to a prefabbed object containing a SphereLine script,
// since SphereLine is for 3D lines
public GameObject spherePrefab;
public int numberOfSpheres = 12;
public float area = 4.5f;

public virtual void  Start ()
{
  // Make a bunch of spheres with random positions and rotations
  for (int count = 0; count < numberOfSpheres; count++)
  {
    // Each coordinate lies between -area and area, so 4.5 gives a cube 9 units wide.
    Instantiate (spherePrefab, new Vector3 (Random.Range (-area, area), Random.Range (-area, area), Random.Range (-area, area)), Random.rotation);
  }
}
}
