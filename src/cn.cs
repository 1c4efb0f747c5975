/*
 * Spawns a yellow "+score" text from the scoreObject prefab at this object's position;
 * TriggerScript reaches SpawnScore through SendMessage.
 */
using System;
[Serializable]
public class cn : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject scoreObject;
	public virtual void  Update (){}
	public virtual void  SpawnScore ( int score  ){
		UnityEngine.GameObject scoreInstance = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(scoreObject, transform.position, UnityEngine.Quaternion.identity);
		UnityEngine.Color scoreColor = UnityEngine.Color.yellow;
		UnityEngine.TextMesh scoreText = scoreInstance.GetComponent<UnityEngine.TextMesh>();
		// The renderer's own copy of the material, so only this text is tinted.
		scoreInstance.renderer.material.color = scoreColor;
		scoreText.text = "+" + score;
	}
	public virtual void  Main (){}
}
