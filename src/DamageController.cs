/*
 * Scales a hit's damage by the zone this collider stands for and passes it to the StatusController
 * found on player. Start must run before OnHit, because it fetches that controller.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageController : MonoBehaviour
{
    private float headPercent = 1.5f;
    private float legsPercent = 0.7f;
    public LocalizedDamage colliderLocation;
    public Transform player;
    private StatusController statusController;

    public void Start() {
        this.statusController = (StatusController) this.player.GetComponent(typeof (StatusController));
    }

    public void Update() {
    }

    public void OnHit(HitInfo hitInfo) {
        MonoBehaviour.print(this.transform.root.name + " was hit on the " + this.colliderLocation + " and damaged: " + hitInfo.damage);
        // Head multiplies damage by 1.5 and legs by 0.7, truncated to int. So 10 becomes 15 or 7,
        // and 5 on the head becomes 7.
        if (this.colliderLocation == LocalizedDamage.Head) {
            // The coroutine runs on statusController, so it belongs to that component rather than
            // this collider.
            this.statusController.StartCoroutine(this.statusController.HandleDamage((int) (hitInfo.damage * this.headPercent)));
        }
        if (this.colliderLocation == LocalizedDamage.Torso) {
            this.statusController.StartCoroutine(this.statusController.HandleDamage(hitInfo.damage));
        }
        if (this.colliderLocation != LocalizedDamage.Legs) {
            return;
        }
        this.statusController.StartCoroutine(this.statusController.HandleDamage((int) (hitInfo.damage * this.legsPercent)));
    }
}
