[UnityEngine.RequireComponent(typeof(UnityEngine.AudioSource))]
public class PlayFXSound : UnityEngine.MonoBehaviour {
    public bool playFX;
    public bool playSound;
    public bool playOnCollision;
    public bool playOnStart;
    public bool playOnTrigger;
    public bool playOnHit;
    public UnityEngine.GameObject fxToPlay;
    public UnityEngine.AudioClip clipToPlay;
    public float clipVolume =  1.0f;
    public virtual void  Start (){
        // Sound fades linearly from full volume at 1 unit to silence at 40 units.
        audio.rolloffMode = UnityEngine.AudioRolloffMode.Linear;
        audio.minDistance = 1;
        audio.maxDistance = 40;
        if (playOnStart) {
            if (playSound) audio.PlayOneShot(clipToPlay, clipVolume);
            if (playFX) UnityEngine.Object.Instantiate(fxToPlay, transform.position, transform.rotation);
        }
    }
    public virtual void  OnCollisionEnter (UnityEngine.Collision collision){
        if (playOnCollision){
            UnityEngine.MonoBehaviour.print("playfx on collision");    //DEBUG
              //play sound
            if (playSound) audio.PlayOneShot(clipToPlay, clipVolume);
              //play fx, oriented by surface normal
            if (playFX){
                // Only the first contact point is used for placement.
                var contact = collision.contacts[0];
                // The effect is turned so its up axis matches the surface normal.
                UnityEngine.Quaternion rotation = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, contact.normal);
                UnityEngine.Object.Instantiate(fxToPlay, contact.point, rotation);
            }
        }
    }
    public virtual void  OnTriggerEnter (){
        if (playOnTrigger) {
              //play sound
            if (playSound) audio.PlayOneShot(clipToPlay, clipVolume);
            if (playFX) UnityEngine.Object.Instantiate(fxToPlay, transform.position, transform.rotation);
        }
    }
    public virtual void  OnHit (HitInfo hitInfo){
        if (playOnHit) {
              //play sound
            if (playSound) audio.PlayOneShot(clipToPlay, clipVolume);
              //play fx, oriented by surface normal
            if (playFX) {
                // The hit point and normal come from the HitInfo the caller sends, not from
                // physics contacts.
                UnityEngine.Quaternion rotation = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, hitInfo.hitNormal);
                UnityEngine.Object.Instantiate(fxToPlay, hitInfo.hitPoint, rotation);
            }
        }
    }
    public virtual void  Main (){
    }
} // END PlayFXSound (Class)
