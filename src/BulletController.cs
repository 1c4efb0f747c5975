/*
 * Moves a bullet or rocket by hand on each physics step using a velocity set through SetDirection.
 * It can sweep a ray over the step to find hits. On a hit, or when its lifetime ends, it spawns a
 * spark or explosion, sends a HitInfo to the target and shuts down through SelfDestruct. When
 * online is set, the instance that moves the bullet sends its position and its death to the other
 * peers, which apply them in SyncBullet and SyncBulletDeath. A plain bullet stays still until
 * SetDirection is called, because bulletVelocity starts at zero.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BulletController : MonoBehaviour
{
    private GunAimController gunAimController;
    public int bulletSpeed;
    public int damage;
    public bool isFakeBullet;
    public GameObject spark;
    public GameObject explosion;
    public AudioClip hitAudio;
    public bool isRocket;
    public Transform bulletMesh;
    public WeaponController weaponController;
    /// <summary>
    /// The position at the start of the last step, used as the ray origin in CheckCollision.
    /// </summary>
    private Vector3 prevPos;
    private Vector3 bulletVelocity;
    /// <summary>
    /// Seconds after Start before the bullet expires; 1 by default.
    /// </summary>
    public float bulletLife;
    private float bulletStart;
    public bool gravityEnabled;
    public float gravityStrength;
    public bool raycastForward;
    private Quaternion prevRot;
    /// <summary>
    /// Not saved with the object; it is set at runtime for networked play.
    /// </summary>
    [NonSerialized]
    public bool online;

    public BulletController()
    {
        bulletLife = 1;
        gravityStrength = 5;
    }

    public virtual void Start()
    {
        prevPos = transform.position;
        transform.Rotate(new Vector3(0, 0, 90));
        bulletStart = Time.time;
        prevRot = transform.rotation;
    }

    public virtual void FixedUpdate()
    {
        // A plain bullet advances only while its rigidbody is not kinematic. For example, a
        // velocity of (30,0,0) over a 0.02 s step moves it 0.6 units.
        if (!isRocket && !rigidbody.isKinematic)
        {
            prevPos = transform.position;
            transform.position = transform.position + bulletVelocity * Time.deltaTime;

            if (online)
                networkView.RPC("SyncBullet", RPCMode.Others, transform.position, transform.rotation);
        }

        if (isRocket)
        {
            // Only the owner of the weapon steers the rocket, or any instance when offline; other
            // peers follow the SyncBullet calls.
            if ((Network.player == weaponController.networkSetup.owner || !online))
            {
                prevPos = transform.position;
                transform.position = transform.position + bulletVelocity * Time.deltaTime;

                // Turns toward weaponController.laserHitPos by a factor of deltaTime*5 (0.1 at
                // 0.02 s, so a tenth of the way each step). The velocity is then re-aimed along
                // the new forward, so the path curves.
                Quaternion rocketDir = Quaternion.LookRotation(weaponController.laserHitPos - transform.position);
                transform.rotation = Quaternion.Lerp(transform.rotation, rocketDir, Time.deltaTime * 5);
                SetDirection(transform.forward);
                if (online)
                    networkView.RPC("SyncBullet", RPCMode.Others, transform.position, transform.rotation);
            }
        }

        if (gravityEnabled)
        {
            // Gravity here is a fixed downward drift, not an acceleration: 5 * 0.02 = 0.1 units
            // per step, however long the bullet has flown.
            float newY = (transform.position.y - gravityStrength * Time.deltaTime);
            transform.position
                = new Vector3(transform.position.x, newY, transform.position.z);
        } 
        
        if (raycastForward)
            CheckCollision();

        // SelfDestruct disables this component before its first yield, so FixedUpdate stops and
        // expiry is handled once.
        if (Time.time - bulletStart > bulletLife)
        {
            if (explosion)
                Instantiate(explosion, transform.position, transform.rotation);

            StartCoroutine_Auto(SelfDestruct());

            // On expiry only the server announces the death; hits announce it whenever online is
            // set.
            if (Network.isServer) networkView.RPC("SyncBulletDeath", RPCMode.Others, transform.position,
                                                  transform.rotation);
        }
    }

    public virtual void SetDirection(Vector3 dir)
    {
        // dir is not normalized here, so its length scales the speed.
        bulletVelocity = dir * bulletSpeed;
    }

    public virtual void LateUpdate()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);
    }

    public virtual void CheckCollision()
    {
        // Casts from the previous position over the distance moved this step, so hits that fall
        // between two steps are still found.
        Ray bulletRay = new Ray(prevPos, transform.forward);
        float len = Vector3.Distance(transform.position, prevPos);
        RaycastHit hit;

        // The mask sets layers 8, 10 and 11 (256 | 1024 | 2048); inverting it lets the ray hit
        // every other layer.
        int layerMask = (1 << 8) | (1 << 10) | (1 << 11);
        layerMask = ~layerMask;
        if (Physics.Raycast(bulletRay, out hit, len, layerMask))
        {
            print(RuntimeServices.op_Addition("I raycasted and collided with: ", hit.collider.name));
            // Fake bullets show effects but deal no damage.
            if (!isFakeBullet)
            {
                HitInfo hitInfo = new HitInfo(damage, hit.point, hit.normal);
                hit.transform.SendMessage("OnHit", hitInfo, SendMessageOptions.DontRequireReceiver);
            }

            Quaternion hitRot = Quaternion.FromToRotation(Vector3.up, hit.normal);
            if (!isRocket)
            {
                GameObject sparkObject = (GameObject) Instantiate(spark, hit.point, hitRot);
                // AddDeflection is called only if the spark has a SparkController, and it receives
                // the bullet's horizontal velocity.
                if (RuntimeServices.ToBool(sparkObject.GetComponent(typeof (SparkController))))
                    UnityRuntimeServices.Invoke(sparkObject.GetComponent(typeof (SparkController)), "AddDeflection",
                                                new object[] {bulletVelocity.x}, typeof (MonoBehaviour));
            }
            else
            {
                Instantiate(explosion, hit.point, hitRot);
            }
            StartCoroutine_Auto(SelfDestruct());
            Debug.DrawRay(hit.point, new Vector3(0, -5, 0), Color.blue);

            // Sends the hit point and rotation so other peers spawn the same effect at the same
            // place.
            if (online) networkView.RPC("SyncBulletDeath", RPCMode.Others, hit.point, hitRot);
        }
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        // Only the first contact is used.
        ContactPoint contact = collision.contacts[0];
        Quaternion hitRot = Quaternion.FromToRotation(Vector3.up, contact.normal);

        if (!isFakeBullet)
        {
            HitInfo hitInfo = new HitInfo(damage, contact.point, contact.normal);
            collision.transform.SendMessage("OnHit", hitInfo, SendMessageOptions.DontRequireReceiver);
        }

        if (!isRocket)
        {
            GameObject sparkObject = (GameObject) Instantiate(spark, contact.point, hitRot);
            UnityRuntimeServices.Invoke(sparkObject.GetComponent(typeof (SparkController)), "AddDeflection",
                                        new object[] {bulletVelocity.x}, typeof (MonoBehaviour));
        }
        else
        {
            Instantiate(explosion, contact.point, hitRot);
        }

        StartCoroutine_Auto(SelfDestruct());
        if (online) networkView.RPC("SyncBulletDeath", RPCMode.Others, contact.point, hitRot);
    }

    [RPC]
    public virtual void SyncBullet(Vector3 pos, Quaternion rot)
    {
        transform.position = pos;
        transform.rotation = rot;
    }

    [RPC]
    public virtual void SyncBulletDeath(Vector3 pos, Quaternion rot)
    {
        transform.position = pos;
        transform.rotation = rot;
        // Other peers spawn an explosion for rockets and a spark for everything else.
        Instantiate(isRocket ? explosion : spark, pos, rot);
        StartCoroutine_Auto(SelfDestruct());
    }

    /// <summary>
    /// Strips the physics, collider, trail and mesh so the bullet vanishes and cannot hit again.
    /// The object itself is kept for one more second, so its audio source stays alive while the hit
    /// sound plays.
    /// </summary>
    public virtual IEnumerator SelfDestruct()
    {
        print("self destruct");
        Destroy(GetComponent(typeof (Rigidbody)));
        Destroy(GetComponent(typeof (CapsuleCollider)));
        Destroy(GetComponent(typeof (TrailRenderer)));

        if (bulletMesh)
            RuntimeServices.SetProperty(bulletMesh.GetComponent(typeof (MeshRenderer)), "enabled", false);

        // Stops FixedUpdate and LateUpdate; this coroutine keeps running because only the
        // component is disabled.
        enabled = false;

        if (hitAudio)
            audio.PlayOneShot(hitAudio);

        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }
}
