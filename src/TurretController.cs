/// <summary>
/// Runs an enemy turret. Each frame a TurretController picks the
/// nearest collider on layer 10 inside engageRange, or uses targetFocus when one is set. It turns
/// its rotateSection toward that target and fires once the target has stayed in fireRange and in
/// sight for thinkTime, reloading when a magazine empties. When it has no target, an air turret
/// patrols its waypoints through iTween. Damage arrives through OnHit, either directly or forwarded
/// by TurretHit from child colliders; the server or an offline game applies it and sends the new HP
/// to other peers. PauseMenu freezes objects by sending them Disable and Enable, which
/// TurretController answers by saving and restoring its timers.
/// </summary>
public class TurretController : UnityEngine.MonoBehaviour {
    public TurretTypes turretType;
    public int turretHP = 50;
    public float thinkTime = 2;
    public int moveSpeed = 5;
    public int turretSpeed = 5;
    public float waypointWaitTime;
    /// <summary>
    /// Time the turret last stood more than 0.5 units from its next waypoint; MoveTurret uses it to
    /// measure how long it has waited there.
    /// </summary>
    private float waypointWaitStart;
    public float engageRange;
    public float fireRange;
    /// <summary>
    /// When set, this transform is always the target, and the layer search in Update is skipped.
    /// </summary>
    public UnityEngine.Transform targetFocus;
    public UnityEngine.Vector3 [] waypoints;
    public bool showRangeGizmo;
    public UnityEngine.Transform rotateSection;
    public UnityEngine.Transform turretHolder;
    public UnityEngine.GameObject weapon;
    public UnityEngine.Transform weaponAttach;
    public UnityEngine.GameObject explosion;
    /// <summary>
    /// Shots left in the magazine, refilled in Start and Reload; -1 means the weapon has no
    /// magazine, so ammo is never counted.
    /// </summary>
    public int clipCount;
    private bool isDead;
    private Weapon weaponStats;
    /// <summary>
    /// True in a networked game; it decides who applies damage in OnHit and is copied to each
    /// bullet in Fire.
    /// </summary>
    public bool online;
    public UnityEngine.AudioClip hitAudio;
    public UnityEngine.AudioClip fireAudio;
    public UnityEngine.AudioClip dieAudio;
    public UnityEngine.AudioClip reloadAudio;
    /// <summary>
    /// Runtime copy of the weapon prefab, parented under weaponAttach in Start.
    /// </summary>
    [System.NonSerialized]
    public UnityEngine.GameObject turretWeapon;
    private float thinkTimeStart;
    private bool thinking;
    private float shootStart;
    private bool firing;
    private bool reloading;
    /// <summary>
    /// Patrol points built in Start: index 0 is the spawn position, followed by the inspector
    /// waypoints.
    /// </summary>
    private System.Collections.Hashtable targets = new System.Collections.Hashtable();
    private UnityScript.Lang.Array waypointList;
    private int currentWaypoint;
    private int nextWaypoint;
    private UnityEngine.CharacterController characterController;
    private float elapsedThinkTime;
    private float elapsedShootTime;
    [System.NonSerialized]
    public UnityEngine.SphereCollider trigger;
    [System.NonSerialized]
    public UnityEngine.Transform playerTarget;
    [System.NonSerialized]
    public UnityEngine.Transform currentTarget;
    public virtual void  Start (){
        // The trigger sphere is added at runtime, so its radius always matches engageRange.
        characterController = (UnityEngine.CharacterController) GetComponent(typeof(UnityEngine.CharacterController));
        trigger = (UnityEngine.SphereCollider) gameObject.AddComponent(typeof(UnityEngine.SphereCollider));
        trigger.radius = engageRange;
        trigger.isTrigger = true;
        // Turns off collisions between layers 8 and 13 for the whole physics scene, not only for
        // this turret.
        UnityEngine.Physics.IgnoreLayerCollision(8, 13);
        // Fire reads stats and the projectile from the weapon prefab field, not from this
        // instance.
        turretWeapon = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(weapon, weaponAttach.position, weaponAttach.rotation);
        turretWeapon.transform.Rotate(0, -90, 0);
        turretWeapon.transform.parent = weaponAttach;
          //for ground based turrets, point y (or whatever axis makes it point up) towards up
        if (turretType == TurretTypes.Ground) rotateSection.rotation = UnityEngine.Quaternion.LookRotation(transform.up, UnityEngine.Vector3.forward);
        if (turretType == TurretTypes.Air){
            // Air turrets start aiming straight down, the mirror of ground turrets, which start
            // aiming up.
            rotateSection.rotation = UnityEngine.Quaternion.LookRotation(new UnityEngine.Vector3(0, -1, 0), UnityEngine.Vector3.forward);
            if (  UnityScript.Lang.Extensions.get_length(waypoints) > 0) {
                waypointList = new UnityScript.Lang.Array();
                // Putting the spawn point first means the patrol loops back to where the turret
                // began.
                waypointList.Add(transform.position);
                foreach (UnityEngine.Vector3 waypoint in waypoints) waypointList.Add(waypoint);
                currentWaypoint =  0;
                // nextWaypoint 0 is the spawn point, which the turret already stands on, so
                // MoveTurret's first move heads to index 1 once the wait has passed.
                nextWaypoint = 0;
            }
        }
        weaponStats = (Weapon) weapon.GetComponent("Weapon");
        // For example, magazineSize 6 gives clipCount 6; magazineSize 0 gives -1, which Update
        // treats as unlimited.
        if (weaponStats.magazineSize > 0) clipCount =  weaponStats.magazineSize; else clipCount = -1;
    }
    public virtual void  Update (){
        if (isDead == false){
            //if don't have a set objective player target, check for a target in range
            if (!targetFocus){
                if (playerTarget == null){
                    // A lost target's delay is dropped, so the next one waits the full thinkTime.
                    thinking = false;
                    float closestTarget =  0.0f;
                    int layerMask = 1 << 10;
                    // OverlapSphere with mask 1 << 10 returns only colliders on layer 10 within
                    // engageRange.
                    UnityEngine.Collider[] colliders = UnityEngine.Physics.OverlapSphere(transform.position, engageRange, layerMask);
                    if (  UnityScript.Lang.Extensions.get_length(colliders) < 1){
                        playerTarget = null;
                    }       else {
                        // The first collider sets the starting best distance, and only strictly
                        // closer ones replace it. If colliders[0] is itself the closest, no
                        // assignment happens in the loop, so the fallback below picks it.
                        closestTarget = UnityEngine.Vector3.Distance(colliders[0].transform.position, transform.position);
                        foreach (UnityEngine.Collider targetsInRange in colliders){
                            float distance = UnityEngine.Vector3.Distance(targetsInRange.transform.position, transform.position);
                            if (distance >= closestTarget) continue;
                            closestTarget = distance;
                            playerTarget = targetsInRange.transform;
                        }
                        if (playerTarget == null) playerTarget = colliders[0].transform;
                    }
                }      else {
                    //make sure the current target is still in the area
                    int layerMask = 1 << 10;
                    // A held target is searched for again each frame so it is dropped once it
                    // leaves engageRange.
                    UnityEngine.Collider[] colliders = UnityEngine.Physics.OverlapSphere(transform.position, engageRange, layerMask);
                    if (  UnityScript.Lang.Extensions.get_length(colliders) < 1){
                        playerTarget = null;
                    }       else {
                        //the player target doesn't equal any of the collider names?
                        bool matchFound = false;
                        // The match is by GameObject name, so another collider in range with the
                        // same name also keeps the target.
                        foreach (UnityEngine.Collider targetsInRange in colliders) if (targetsInRange.name == playerTarget.name) matchFound = true;
                        if (matchFound == false) playerTarget = null;
                    }
                }
            }      else playerTarget = targetFocus;
            
            if (playerTarget){    //if there is a target, shoot at it or move to firing range
                // Aiming runs whenever a target exists, even before it is in fire range.
                LookAtPlayer(playerTarget);
                if (InFireRange(playerTarget) && LineOfSight(playerTarget)){
                      //if it's detected, wait a certain amount of time first
                    if (thinking == false){
                        thinking =  true;
                        thinkTimeStart = UnityEngine.Time.time;
                    }
                    // Stops any iTween patrol motion while engaged; MoveTurret resumes it once no
                    // target is left.
                    iTween.Pause(gameObject);
                    // For example, with thinkTime 2 the first shot comes over 2 seconds after the
                    // target entered fire range and sight. Leaving either one resets thinking
                    // below, so the delay starts over.
                    if (UnityEngine.Time.time - thinkTimeStart > thinkTime){    //shoot a bullet every weapon's firerate
                        // A shot needs fireRate seconds since the last one, a non-zero clipCount
                        // (positive, or -1 for unlimited) and no reload running.
                        if (UnityEngine.Time.time - shootStart >= weaponStats.fireRate) if (clipCount > 0 || clipCount < 0) if (reloading == false){
                            firing = true;
                            Fire();
                        }
                    }       else firing = false;
                } else {
                    // Resetting thinking here makes the next sighting wait the full thinkTime
                    // again.
                    thinking = false;
                    firing =  false;
                }
            }    else if (turretType == TurretTypes.Air){
                // With no target, only air turrets that have waypoints patrol; ground turrets stay
                // where they are.
                if (  UnityScript.Lang.Extensions.get_length(waypoints) > 0) MoveTurret();
            }
        }
    }
    public virtual void  OnDrawGizmosSelected (){
        if (showRangeGizmo) {   //show the firing range
            UnityEngine.Gizmos.color = new UnityEngine.Color(1.0f, 0.6f, 0.2f);
            // The orange sphere is the engage radius and the yellow one the fire radius.
            UnityEngine.Gizmos.DrawWireSphere(transform.position, engageRange);
            UnityEngine.Gizmos.color = UnityEngine.Color.yellow;
            UnityEngine.Gizmos.DrawWireSphere(transform.position, fireRange);
        }
        if (  UnityScript.Lang.Extensions.get_length(waypoints) > 0) {
            for (int i =  0; i <  UnityScript.Lang.Extensions.get_length(waypoints); i++) {
                // Labels count from 1 and always carry a leading 0, so index 0 shows "waypoint01"
                // and index 9 shows "waypoint010".
                TextGizmo.Draw(waypoints[i] , "waypoint0"+(i+1));
                UnityEngine.Gizmos.color = UnityEngine.Color.blue;
                UnityEngine.Gizmos.DrawSphere (waypoints [i], 0.5f);
            }
        }
    }
    public virtual void  Fire (){
        audio.PlayOneShot(fireAudio);
        // shootStart is also saved and restored by Disable and Enable, so time spent paused does
        // not count toward fireRate.
        shootStart = UnityEngine.Time.time;
        if (Boo.Lang.Runtime.RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(weapon.GetComponent(typeof(Weapon)), "isProjectile"))){
            // The projectile takes its position from weaponAttach and its rotation from
            // rotateSection. Its travel direction is set separately from weaponAttach.forward.
            object shot =  UnityEngine.Object.Instantiate((UnityEngine.Object) UnityScript.Lang.UnityRuntimeServices.GetProperty(weapon.GetComponent(typeof(Weapon)), "projectile"), weaponAttach.position, rotateSection.rotation);
            BulletController shotBullet = (BulletController) UnityScript.Lang.UnityRuntimeServices.Invoke(shot   , "GetComponent" , new object[]{typeof(BulletController)}, typeof(UnityEngine.MonoBehaviour));
            shotBullet.online = online;
            shotBullet.SetDirection(weaponAttach.forward);
            // This needs a CapsuleCollider on the projectile and a CharacterController on the
            // current target.
            UnityEngine.Physics.IgnoreCollision((UnityEngine.Collider)UnityScript.Lang.UnityRuntimeServices.Invoke(shot, "GetComponent", new object[]{typeof(UnityEngine.CapsuleCollider)}, typeof(UnityEngine.MonoBehaviour)), (UnityEngine.Collider) this.playerTarget.GetComponent(typeof(UnityEngine.CharacterController)));
        }
        // Non-projectile weapons reach this point too, so a shot from them only plays sound and
        // uses ammo here.
        if (weaponStats.magazineSize > 0) clipCount--;
        // Reload starts only on the shot that empties the magazine; the reloading flag blocks
        // firing until it finishes.
        if (clipCount == 0 && weaponStats.magazineSize > 0) StartCoroutine_Auto(Reload());
    }
    public virtual System.Collections.IEnumerator  Reload (){
        audio.PlayOneShot(reloadAudio, 0.5f);
        reloading = true;
        yield return new UnityEngine.WaitForSeconds(weaponStats.reloadTime);
        // For example, with reloadTime 1.5 and magazineSize 6, clipCount stays 0 for 1.5 seconds
        // and then returns to 6.
        if (weaponStats.magazineSize > 0) clipCount = weaponStats.magazineSize;
        reloading = false;
    }
    public virtual System.Collections.IEnumerator  OnHit (HitInfo hitInfo){
        // Hits that arrive after the death steps have run are ignored, so they run only once; a
        // client whose HP the server has already set to zero dies on its next hit.
        if (!isDead)
        {
            audio.PlayOneShot(hitAudio, 0.6f);
            UnityEngine.MonoBehaviour.print("onhit");
            // Only the server, or any game that is not online, changes HP; clients play the hit
            // sound and take HP from the UpdateStatus RPC.
            if (UnityEngine.Network.isServer || !online)
            {
                turretHP -= hitInfo.damage;
                if(online)  networkView.RPC("UpdateStatus", UnityEngine.RPCMode.Others, turretHP);
            }
            if (turretHP <= 0)
            {
                // isDead stops Update, so a dying turret neither aims nor fires.
                isDead = true;
                SendMessage("SendScore", UnityEngine.SendMessageOptions.DontRequireReceiver);
                UnityEngine.Object.Instantiate(explosion, transform.position, transform.rotation);
                audio.PlayOneShot(dieAudio);
                // Only the turret holder is removed at once; the root object, with its audio
                // source, stays for one more second before it is destroyed.
                UnityEngine.Object.Destroy(this.turretHolder.gameObject);     //destroy the turret object
                //if an air based turret, turn off the character controller so it can drop to the ground
                if (turretType == TurretTypes.Air) UnityEngine.Object.Destroy(this.GetComponent(typeof(UnityEngine.CharacterController)));
                yield return new UnityEngine.WaitForSeconds(1);
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
    public virtual void  LookAtPlayer (UnityEngine.Transform target){
        // The aim point is one unit above the target's pivot; LineOfSight uses the same offset.
        UnityEngine.Vector3 aimPoint = new UnityEngine.Vector3(target.position.x,target.position.y+(1), target.position.z);
          //rotate this object towards the player
        UnityEngine.Quaternion targetRotation;
        UnityEngine.Vector3 targetPos = new UnityEngine.Vector3();
        
        if (turretType == TurretTypes.Ground){
            // A ground turret aims straight at the target only when it is above the turret.
            // Otherwise it points level along its own right axis toward the target's side, so it
            // never aims below the horizon.
            if (target.position.y > transform.position.y) targetPos = aimPoint - rotateSection.position;
            else{
                if (target.position.x > transform.position.x) targetPos = transform.right;
                else targetPos = transform.right * (-1);
            }
        }
        if (turretType == TurretTypes.Air){
            // Air turrets mirror this: they aim directly only at targets below them, and otherwise
            // point level to the side.
            if (target.position.y < transform.position.y) targetPos = aimPoint - rotateSection.position;
            else{
                if (target.position.x > transform.position.x) targetPos = transform.right;
                else targetPos = transform.right * (-1);
            }
        }
        UnityEngine.Debug.DrawRay(rotateSection.position, targetPos * 20, UnityEngine.Color.red);
        UnityEngine.Debug.DrawRay(rotateSection.position, rotateSection.forward * 20, UnityEngine.Color.green);
        // LookRotation is given world forward as the up hint, which matches the rotations set in
        // Start.
        targetRotation = UnityEngine.Quaternion.LookRotation(targetPos, UnityEngine.Vector3.forward);
        // The Lerp factor is deltaTime times turretSpeed. At 60 frames per second and turretSpeed
        // 5, each frame covers about 8 percent of the remaining turn, so the turret eases in
        // rather than snapping.
        rotateSection.rotation = UnityEngine.Quaternion.Lerp(rotateSection.rotation, targetRotation, UnityEngine.Time.deltaTime * turretSpeed);
    }
    public virtual bool  InFireRange (UnityEngine.Transform target){
        int layerMask = 1 << 10;
        UnityEngine.Collider[] hits = UnityEngine.Physics.OverlapSphere(transform.position, fireRange, layerMask);
        bool inFireRange =  false;
        if (  UnityScript.Lang.Extensions.get_length(hits) < 1) return false;
        else foreach (UnityEngine.Collider enemy in hits) if (target == enemy.transform) inFireRange = true;
        return inFireRange;
    }
    public virtual bool  LineOfSight (UnityEngine.Transform target){
        int layerMask = 1 << 12;
        layerMask = ~layerMask;
        // This needs a child at the path TurretHolder/TurretGun/Barrel; once OnHit destroys
        // turretHolder, the Find fails.
        UnityEngine.Vector3 gunPosition = transform.Find("TurretHolder/TurretGun/Barrel").position;
        UnityEngine.RaycastHit hit;
        // Sight is blocked only when the first thing hit is tagged "Environment"; hitting nothing
        // or hitting anything else counts as clear.
        if (UnityEngine.Physics.Linecast(gunPosition, new UnityEngine.Vector3(target.position.x,target.position.y+(1),target.position.z), out hit))
            if (hit.transform.tag == "Environment") return false;
            else return true;
        else return true;
    }
    public virtual void  MoveTurret (){
          //resume in case it was disabled
        iTween.Resume(gameObject);
        float waypointDistance = UnityEngine.Vector3.Distance(transform.position, (UnityEngine.Vector3) waypointList[nextWaypoint]);
        // While the turret is more than 0.5 units away, the wait timer keeps resetting, so waiting
        // only starts once it is within 0.5.
        if (waypointDistance > 0.5f) waypointWaitStart = UnityEngine.Time.time;     //reset the wait timer for each new waypoint
          //once reached the waypoint, find the next one
        if (waypointDistance < 1 && UnityEngine.Time.time - waypointWaitStart > waypointWaitTime) {
            currentWaypoint = nextWaypoint;
            // With three inspector waypoints the list holds four entries, so nextWaypoint runs 1,
            // 2, 3 and then wraps to 0, the spawn point.
            if (nextWaypoint <  checked( waypointList.length - 1)) nextWaypoint++;
            else nextWaypoint = 0;
            //move turret
            iTween.MoveTo(gameObject, iTween.Hash("position", waypointList[nextWaypoint], "speed", moveSpeed, "easetype", "easeInOutSine"));
        }
    }
    public virtual void  Disable (){
        enabled = false;
        // Saves how far the think and shoot timers had run, so Enable can restore them after a
        // pause.
        elapsedThinkTime = UnityEngine.Time.time - thinkTimeStart;
        elapsedShootTime = UnityEngine.Time.time - shootStart;
    }
    public virtual void  Enable (){
        enabled = true;
        // For example, a pause that began 1 second into thinking sets thinkTimeStart to 1 second
        // before the resume time, so the remaining wait carries on.
        thinkTimeStart = UnityEngine.Time.time - elapsedThinkTime;
        shootStart = UnityEngine.Time.time - elapsedShootTime;
    }
    public virtual System.Collections.IEnumerator  Move2Waypoint (UnityEngine.Vector3 startPos, UnityEngine.Vector3 endPos){
        // The rate makes t reach 1 after distance / moveSpeed seconds; 10 units at speed 5 takes 2
        // seconds.
        float rate = moveSpeed / UnityEngine.Vector3.Distance(startPos, endPos);
        float t = 0;
        while (t < 1.0f) { // repeatedly move a little further
             t += UnityEngine.Time.deltaTime * rate;
             transform.position = UnityEngine.Vector3.Lerp(startPos, endPos, t);
             yield return null;    // wait until next frame
        }
    }
    [UnityEngine.RPC()]
    public virtual void  UpdateStatus (int hp){
        // Clients run this when the server sends the HP computed in OnHit.
        turretHP = hp;
    }
    public virtual void  Main (){
    }
} // END TurretController (Class)
