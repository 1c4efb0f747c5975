/*
 * Tracks a player's health and runs its death sequence. HandleDamage subtracts damage and plays a
 * hit sound while health stays above zero. On a killing hit it runs the death sequence at once if
 * the character is grounded; otherwise it sets isDead so Update starts Die once the character
 * lands. Both death paths disable movement, aiming, weapon and animation components, wait two
 * seconds, and on an offline map reload the level number held by the OfflineLevelControl object.
 * On the server each hit also pushes the new health to the other clients.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StatusController : MonoBehaviour
{
    /// <summary>
    /// Starting health recorded by Start; Die restores healthPoints to this value.
    /// </summary>
    private int initialHP;
    public int healthPoints = 100;
    public Weapons equippedWeapon;
    public string playerClass;
    
    // ADDED TO BE ABLE TO NAME THE PLAYERS
    public int myID;
	
	// check for non network game
	public bool online;
	
	// check for network authorization
	public bool authorized;
	
	// check for single player mode
	public bool specialMode;
	
	// only used for online; to authorize player based on id
	public int authorizedID;
	
	// check for authorized class
	public string authorizedClass;
	
	public bool isDead;

    // Use this for initialization
    public void Start()
    {
        initialHP = healthPoints;
    }

    // Update is called once per frame
    public void Update()
    {
        // Deferred death for a killing hit taken in mid-air; clearing isDead right after starting
        // the coroutine makes Die start only once per landing.
        if (isDead == true && GetComponent<CharacterController>().isGrounded) {
            StartCoroutine(Die());
            isDead = false;
        }
    }

    /// <summary>
    /// Runs as a coroutine so the death path can wait; callers must start it with StartCoroutine or
    /// none of the body executes.
    /// </summary>
    public IEnumerator HandleDamage(int dmg)
    {
        healthPoints -= dmg;
        // Example: 100 health and a 30 hit leave 70, so only the hit sound plays; a further 80 hit
        // leaves -10 and takes the death branch.
        if (healthPoints > 0) {
            SendMessage("PlaySound", "Hit");
        }
        else {
	    // Grounded deaths play out here and leave health at zero or below; airborne ones only set
	    // isDead and wait for Update.
	    if (GetComponent<CharacterController>().isGrounded) {
		SendMessage("PlaySound", "Death");
                SendMessage("AnimateCharacter", "Death");
                networkView.RPC("AnimateCharacter", RPCMode.Others, "Death");
                GetComponent<MovementController>().enabled = false;
                GetComponent<GunAimController>().enabled = false;
                if (GetComponent<WeaponController>().laserRender != null)
                    GetComponent<WeaponController>().laserRender.enabled = false;
                GetComponent<WeaponController>().enabled = false;
                GetComponent<AnimationController>().enabled = false;

                yield return new WaitForSeconds(2);
                if (online == false) {
		    int levelToLoad = GameObject.Find("OfflineLevelControl").GetComponent<OfflineLevel>().levelNumber;
		    Application.LoadLevel(levelToLoad);
		    Destroy(this);
		}
	    }
	    else {
		isDead = true;
	    }
	}
	// Every call reaches this, including a grounded killing hit after its two-second wait, so
	// clients receive the final value even when it is negative.
	if (Network.isServer)
	    networkView.RPC("UpdateStatus",RPCMode.Others,healthPoints);
    }
    public IEnumerator Die()
    {
        SendMessage("PlaySound", "Death");
        SendMessage("AnimateCharacter", "Death");
        networkView.RPC("AnimateCharacter", RPCMode.Others, "Death");
        // Health returns to the Start value before the wait, unlike the grounded death path in
        // HandleDamage.
        healthPoints = initialHP;
        GetComponent<MovementController>().enabled = false;
        GetComponent<GunAimController>().enabled = false;

        if (GetComponent<WeaponController>().laserRender != null)
            GetComponent<WeaponController>().laserRender.enabled = false;
        GetComponent<WeaponController>().enabled = false;
        GetComponent<AnimationController>().enabled = false;
        
        yield return new WaitForSeconds(2);
        if (online == false) {
	    int levelToLoad = GameObject.Find("OfflineLevelControl").GetComponent<OfflineLevel>().levelNumber;
	    Application.LoadLevel(levelToLoad);
	    Destroy(this);
        }
    }
    
    /// <summary>
    /// Runs on the other clients when the server sends health; it only overwrites the number and
    /// plays no sound or death handling.
    /// </summary>
    [RPC]
    public void UpdateStatus(int hp) {
	healthPoints = hp;
    }
    
    /// <summary>
    /// Looks up CameraScrolling by name and casts it, so the main camera must carry that component
    /// and it must derive from Behaviour.
    /// </summary>
    public void Disable() {
        ((Behaviour)Camera.main.GetComponent("CameraScrolling")).enabled = false;
        GetComponent<MovementController>().enabled = false;
        GetComponent<GunAimController>().enabled = false;
        if (GetComponent<WeaponController>().laserRender != null)
            GetComponent<WeaponController>().laserRender.enabled = false;
        GetComponent<WeaponController>().enabled = false;
        animation.Stop();
        GetComponent<AnimationController>().enabled = false;
    }

    public void Enable() {
        ((Behaviour)Camera.main.GetComponent("CameraScrolling")).enabled = true;
        GetComponent<MovementController>().enabled = true;
        GetComponent<GunAimController>().enabled = true;
        if (GetComponent<WeaponController>().laserRender != null)
            GetComponent<WeaponController>().laserRender.enabled = true;
        GetComponent<WeaponController>().enabled = true;
        animation.Play();
        GetComponent<AnimationController>().enabled = true;
    }
}
