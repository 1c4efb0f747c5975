/*
 * One reticle image, known by reticleName. The reticle changer (ci) sets visible on every Reticle
 * of its object each frame, and OnGUI draws the texture centred on the screen while it is on.
 */
using System;
using UnityEngine;

[Serializable]
public class Reticle : MonoBehaviour
{
	public string reticleName;
	public Texture texture;
	public bool visible;

	public Reticle (){ reticleName = "Default"; }
	public virtual string  GetName (){
		return reticleName;
	}
	public virtual void  OnGUI (){
		if (visible)
		{
			GUI.DrawTexture(new Rect((Screen.width - texture.width) / 2, (Screen.height - texture.height) / 2, texture.width, texture.height), texture);
		}
	}
    public virtual void Main() { }
}
