/*
 * Records drop points: each press of the configured key stores the guide transform's position and
 * its flattened heading in a static list shared by every instance. Start empties that list and
 * disables the component when no guide transform is set, so Update never reads a missing guide.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PrefabDropperItem : System.Object {
	public Vector3 position;
	public Vector3 heading;
}

[System.Serializable]
public class PrefabDropper : MonoBehaviour {
	/// <summary>
	/// Static, so the list is shared and any instance's Start clears entries recorded earlier.
	/// </summary>
	public static ArrayList prefabDropperItems = new ArrayList();
	public string dropPrefabKeyName = "return";
	public Transform guideTransform;
	
	public void Start () {
		prefabDropperItems = new ArrayList();
		if (!guideTransform) {
			Debug.LogError ("Guide transform not defined.");
			enabled = false;
		}
	}

	public void Update () {
		if (Input.GetKeyDown(dropPrefabKeyName)) {
			PrefabDropperItem item = new PrefabDropperItem();
			item.position = guideTransform.position;
			item.heading = GetTransformHeading(guideTransform);
			PrefabDropper.prefabDropperItems.Add(item);
		}
	}

	// Returns a normalized heading vector with no vertical component.
	public Vector3 GetTransformHeading (Transform t) {
		Vector3 heading = t.forward;
		heading.y = 0;
		// A forward vector pointing straight up or down flattens to near zero, so it falls back to
		// Vector3.forward instead of normalizing a zero vector.
		heading = (heading.sqrMagnitude > 0.00001f) ? heading.normalized : Vector3.forward;
		return heading;
	}
}
