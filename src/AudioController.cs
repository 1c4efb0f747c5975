/*
 * Plays named sound effects from a fixed set of clips on the object's AudioSource. PlaySound plays
 * the clip locally and, when online, sends the name to the other machines. Their SyncSound plays
 * it without sending it again, so a sound is never echoed back.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

public AudioClip grunt;
public AudioClip death;
public AudioClip gunshot1;
public AudioClip gunshot2;
public AudioClip reload;
public AudioClip shieldup;
public AudioClip shielddown;
public AudioClip grappleShoot;

private AudioSource audiosource;
private string soundclip;
private StatusController statusController;

public void Start(){
	audiosource = this.audio;
	statusController = GetComponent<StatusController>();
}

public void PlaySound(string soundname){
	soundclip = soundname;
	PlaySoundClip();
	if(statusController.online){
		networkView.RPC("SyncSound", RPCMode.Others, soundname);
	}
}

[RPC]
public void SyncSound(string soundname){
	soundclip = soundname;
	PlaySoundClip();
}

public void PlaySoundClip(){
	// The name is matched against eight strings, and an unknown name plays nothing. ShieldUp plays
	// at half volume and GrappleShoot at 0.7.
	if(soundclip == "Hit"){
		audiosource.PlayOneShot(grunt);
	}
	if(soundclip == "Death"){
		audiosource.PlayOneShot(death);
	}
	if(soundclip == "Gunshot1"){
		audiosource.PlayOneShot(gunshot1);
	}
	if(soundclip == "Gunshot2"){
		audiosource.PlayOneShot(gunshot2);
	}
	if(soundclip == "Reload"){
		audiosource.PlayOneShot(reload);
	}
	if(soundclip == "ShieldUp"){
		audiosource.PlayOneShot(shieldup, 0.5f);
	}
	if(soundclip == "ShieldDown"){
		audiosource.PlayOneShot(shielddown);
	}
	if(soundclip == "GrappleShoot"){
		print("play grappleshoot");
		audiosource.PlayOneShot(grappleShoot, 0.7f);
	}
}
}
