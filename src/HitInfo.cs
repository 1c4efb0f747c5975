/*
 * Holds the damage amount and the world-space point and surface normal of one hit, all set through
 * the constructor.
 */
using UnityEngine;

[System.Serializable]
public class HitInfo {
	[System.NonSerialized]
	public int 	damage;
	[System.NonSerialized]
	public Vector3 hitPoint;
	[System.NonSerialized]
	public Vector3 hitNormal;
	
	public HitInfo( int damage, Vector3 hitPoint, Vector3 hitNormal) {
		this.damage = damage;
		
		this.hitPoint = hitPoint;
		this.hitNormal = hitNormal;
	}
}
