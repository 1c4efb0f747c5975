/*
 * Launches a puck with one forward force and then checks each physics step whether it may pass
 * through something. If the puck would move farther in a step than half its averaged collider
 * half-height, it casts a ray along its velocity over that distance. On a hit it snaps to the hit
 * point and moves back off the surface by that half-height, along an axis chosen by the name of
 * the object hit. LateUpdate draws the step's ray for debugging.
 */
using System;
using UnityEngine;

[Serializable]
public class hockeypuck : MonoBehaviour
{
    private Vector3 direction;
    private float distanceThisFrame;
    private Component[] puckColliders;
    public float power;

    public virtual void Start()
    {
        puckColliders = gameObject.GetComponentsInChildren(typeof(BoxCollider));
        // Fixed values replace the tensor and centre of mass Unity would work out from the
        // colliders; the centre sits 0.0125 below the pivot.
        rigidbody.inertiaTensor = new Vector3(0.038f, 0.0125f, 0.038f);
        rigidbody.centerOfMass = new Vector3(0, -0.0125f, 0);
        // A single push along the puck's local forward axis.
        rigidbody.AddRelativeForce(Vector3.forward * power);
    }

    public virtual void FixedUpdate()
    {
        Vector3 unionOfBounds = Vector3.zero;
        // Averages the world-space half-extents of all child box colliders, so at least one
        // BoxCollider is expected.
        for (int i = 0; i < puckColliders.Length; i++)
            unionOfBounds = unionOfBounds + puckColliders[i].collider.bounds.extents;

        unionOfBounds /= puckColliders.Length;
        // Only y is used after this. For example, half-extents of (0.04, 0.0125, 0.04) give a y of
        // 0.00625.
        unionOfBounds.y = unionOfBounds.y / 2;
        unionOfBounds.x = unionOfBounds.z;
        direction = rigidbody.velocity.normalized;
        distanceThisFrame = rigidbody.velocity.magnitude * Time.deltaTime;
        // With a y of 0.00625 and a 0.02 s step, the check runs only above 0.3125 units per
        // second; slower pucks are left to the physics.
        if (distanceThisFrame <= unionOfBounds.y)
            return;

        RaycastHit hitInfo;
        // The ray runs from the centre along the velocity for this step's distance; if it misses,
        // nothing changes.
        if (!(Physics.Raycast(transform.position, direction, out hitInfo, distanceThisFrame)))
            return;

        print(hitInfo.transform.name);
        transform.position = hitInfo.point;
        // The names must match exactly. ICE lifts the puck, the sideboards and three corners push
        // it along x, and CORNERBOARD+X+Z pulls it back along z.
        if (hitInfo.transform.name == "ICE")
            transform.position = new Vector3(transform.position.x, transform.position.y + unionOfBounds.y,
                                             transform.position.z);

        if (hitInfo.transform.name == "SIDEBOARD+X")
            transform.position = new Vector3(transform.position.x - unionOfBounds.y, transform.position.y,
                                             transform.position.z);

        if (hitInfo.transform.name == "SIDEBOARD-X")
            transform.position = new Vector3(transform.position.x + unionOfBounds.y, transform.position.y,
                                             transform.position.z);

        if (hitInfo.transform.name == "CORNERBOARD-X+Z")
            transform.position = new Vector3(transform.position.x + unionOfBounds.y, transform.position.y,
                                             transform.position.z);

        if (hitInfo.transform.name == "CORNERBOARD+X+Z")
            transform.position = new Vector3(transform.position.x, transform.position.y,
                                             transform.position.z - unionOfBounds.y);

        if (hitInfo.transform.name == "CORNERBOARD+X-Z")
            transform.position = new Vector3(transform.position.x - unionOfBounds.y, transform.position.y,
                                             transform.position.z);

        if (hitInfo.transform.name == "CORNERBOARD-X-Z")
            transform.position = new Vector3(transform.position.x + unionOfBounds.y, transform.position.y,
                                             transform.position.z);
    }

    public virtual void LateUpdate()
    {
        // direction and distance are set before the early return in FixedUpdate, so this draws
        // every step's sweep, including short ones.
        Debug.DrawRay(transform.position, direction * distanceThisFrame, Color.yellow);
    }
}
