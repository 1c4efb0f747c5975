/*
 * Plays the AimFrontSpecial animation once on wake; Update does nothing.
 */
using UnityEngine;

public class PlayAnim : MonoBehaviour {

public void Awake(){
animation.Play("AimFrontSpecial");
}
public void Update () {
	}
}
