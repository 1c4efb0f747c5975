/*
 * A projectile pushed once along its forward axis when it starts, held on the z = 0 plane after
 * each frame, and removed on its first collision. On that collision it spawns a spark at the
 * contact and passes its damage to any damage zone or enemy it struck.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Bullet : MonoBehaviour
{
    public float bulletSpeed;
    public ParticleEmitter spark;
    public float damage;

    public Bullet()
    {
        bulletSpeed = 15;
        damage = 20;
    }

    public virtual void Start()
    {
        // A single push in Start, scaled by bulletSpeed (15 by default); after that only physics
        // moves the bullet.
        rigidbody.AddForce(transform.forward * bulletSpeed);
    }

    public virtual void Update()
    {
    }

    public virtual void LateUpdate()
    {
        // Resets z to 0 after physics has moved the bullet, so it stays in the play plane.
        int xzPlane = 0;
        transform.position = new Vector3(transform.position.x, transform.position.y, xzPlane);
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        ContactPoint contact = collision.contacts[0];
        StartCoroutine_Auto(showSpark(contact));
        print(RuntimeServices.op_Addition("bullet hit 1 ", collision.collider.name));
        if ((collision.transform.tag == "DamageZone") 
            || (collision.transform.tag == "Enemy"))
        {
            print(RuntimeServices.op_Addition("bullet hit 2  ", collision.transform));
            // DamageZone objects receive "ApplyDamage" and enemies receive "OnHit", in both cases
            // with the damage cut to an int (20.7 becomes 20). It goes to the object and its
            // parents, and nothing fails if none of them handles it.
            collision.transform.SendMessageUpwards(collision.transform.tag == "DamageZone" ? "ApplyDamage" : "OnHit", (int)damage, SendMessageOptions.DontRequireReceiver);
        }

        // Runs on every collision, whatever the tag.
        Kill();
    }

    public virtual void Kill()
    {
        Destroy(gameObject);
    }

    public virtual IEnumerator showSpark(ContactPoint contact)
    {
        // The spark is turned so its up axis lies along the surface normal.
        Instantiate(spark, contact.point, Quaternion.FromToRotation(Vector3.up, contact.normal));
        yield return new WaitForSeconds(0.1f);
        spark.emit = false;
    }


}
