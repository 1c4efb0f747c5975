/*
 * Aims the gun at the mouse on the play plane, turns the character model toward the cursor's side,
 * and fires on click. Start must run first, because it caches the model and the audio source that
 * mouselook and Shoot use. Update reads the mouse only while userInput is set. Otherwise it acts
 * on a mouseInput flag set by other code.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class CharacterWeapon : MonoBehaviour
{
    public int damage;
    public GameObject gunAim;
    public Transform muzzleFlash;
    public AudioClip gunshot;
    public GameObject bullet;
    public bool userInput;
    public bool mouseInput;
    private string charType;
    private Transform charModel;
    private Vector3 mousePos;
    private Vector3 mouseScreenPos;
    private float dist;
    private AudioSource audiosource;
    private int specialCooldown;
    private bool forcefieldOn;

    public CharacterWeapon() {
        this.userInput = true;
        this.specialCooldown = 5;
    }

    public void Start() {
        this.audiosource = this.audio;
        this.muzzleFlash.gameObject.SetActiveRecursively(false);
        this.charType = this.transform.name;
        if (this.charType == "ChaserRigid") {
            this.charType = "Chaser";
        }
        // The model is the child named after this object plus Model. For example, ChaserRigid
        // looks for ChaserModel.
        this.charModel = this.transform.Find(this.charType + "Model");
    }

    public void Update() {
        if (this.userInput) {
            this.mouselook();
            this.mouseInput = Input.GetMouseButtonDown(0);
        }
        // GetMouseButtonDown is true only on the press frame, so one click fires one bullet. A
        // flag set by other code fires every frame it stays true.
        if (this.mouseInput)
            this.Shoot();
    }

    public void mouselook() {
        this.mousePos = Input.mousePosition;
        float dist = Vector3.Distance(this.transform.position, Camera.main.transform.position);
        // Using the camera-to-character distance as depth places the point near the character's
        // depth before z is flattened to 0.
        this.mouseScreenPos = Camera.main.ScreenToWorldPoint(new Vector3(this.mousePos.x, this.mousePos.y, dist));
        this.mouseScreenPos.z = 0;
        this.gunAim.transform.LookAt(this.mouseScreenPos, new Vector3(0, 0, 1));
        float y = this.charModel.eulerAngles.y;
        if (this.mouseScreenPos.x > this.transform.position.x) {
            // Each frame turns by 6 × deltaTime of the gap toward 0 or 180 degrees. At 60 fps that
            // is about a tenth of the gap.
            this.charModel.Rotate(new Vector3(0.0f, 0.0f, -y) * Time.deltaTime * 6.0f);
        } else {
            this.charModel.Rotate((new Vector3(0.0f, 0.0f, 180f - y)) * Time.deltaTime * 6.0f);
        }
    }

    public void Shoot() {
        // The bullet spawns one unit ahead along the aim, and IgnoreCollision keeps it from
        // hitting the shooter's own collider.
        GameObject shot = (GameObject) UnityEngine.Object.Instantiate(this.bullet, this.gunAim.transform.position + this.gunAim.transform.forward, this.gunAim.transform.rotation);
        Physics.IgnoreCollision(shot.collider, this.collider);
        this.StartCoroutine(this.ShowMuzzleFlash());
        this.audiosource.PlayOneShot(this.gunshot);
    }

    public IEnumerator ShowMuzzleFlash() {
        this.muzzleFlash.gameObject.SetActiveRecursively(true);
        yield return new WaitForSeconds(0.05f);
        this.muzzleFlash.gameObject.SetActiveRecursively(false);
    }
}
