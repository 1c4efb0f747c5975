/*
 * A behaviour with an empty per-frame update and no state.
 */
using UnityEngine;

public class WeaponRecticle : MonoBehaviour {
	// Update is called once per frame
	void Update () {
	
	}
}
