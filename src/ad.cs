/*
 * A right mouse press shows the shield cube under GunMesh/Forceshield and sends StopMoving up the
 * hierarchy. Releasing the button hides the cube and sends StartMoving.
 */
using System;
using UnityEngine;

[Serializable]
public class ad : MonoBehaviour
{
    public void Update() {
        // Press and release each last one frame, so every shield show is matched by one hide.
        if (Input.GetMouseButtonDown(1)) {
            this.SpecialAction();
        }
        if (Input.GetMouseButton(1)) {
            this.Forcefield(true);
        }
        if (Input.GetMouseButtonUp(1)) {
            this.Forcefield(false);
        }
    }

    public void Forcefield(bool on) {
        if (!on) {
            Transform shieldCube = this.transform.Find("GunMesh/Forceshield/Cube");
            shieldCube.gameObject.active = false;
            shieldCube.renderer.enabled = false;
            this.SendMessageUpwards("StartMoving");
        }
    }

    public void SpecialAction() {
        Transform shieldCube = this.transform.Find("GunMesh/Forceshield/Cube");
        shieldCube.gameObject.active = true;
        shieldCube.renderer.enabled = true;
        this.SendMessageUpwards("StopMoving");
    }
}
