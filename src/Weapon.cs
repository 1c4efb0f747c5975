/*
 * Holds one weapon's settings with no logic of its own: fire modes and rates, magazine size,
 * reload time, recoil, muzzle rise, accuracy, projectile prefabs, barrel and flash transforms, and
 * laser-sight assets.
 */
using UnityEngine;

[System.Serializable]
public class Weapon : MonoBehaviour {
	public WeaponClass	weaponClass;
	public bool			automatic;
	public float		fireRate;
	public int			magazineSize;
	public float		reloadTime;
	public Vector2		recoil;
	public Vector2		secondaryRecoil;
	public float		muzzleRise;

	public float		accuracy;
    public bool         isProjectile;
    public float        secondaryFireRate;
    public bool         secondaryIsDPS;
	
    public GameObject   projectile;
    public GameObject   secondaryProjectile;
	public Transform    barrel;
	public Transform    muzzleFlash;
	
	public bool			laserSight;
	public Material 	laserMaterial;
	public GameObject	laserDot;
}
