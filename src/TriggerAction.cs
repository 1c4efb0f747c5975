/*
 * Carries out one effect when a linked trigger sends "Triggered": moving toward newPosition,
 * activating this object's trigger scripts, running an on-screen timer, loading the next level or
 * adding a combo. Triggered only records the state for its mode, and Update then does the
 * per-frame work while isTriggered holds. Disable and Enable pause and resume the timer by saving
 * and restoring its elapsed time.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class TriggerAction : MonoBehaviour
{
	public TriggeredActions triggeredAction;
	public float moveSpeed;
	private bool isTriggered;
	public float startTime;
	public bool isActive;
	public Vector3 newPosition;
	private bool paused;
	private float elapsedTime;

	public TriggerAction (){ moveSpeed = 5; }
	public virtual void  Update (){
		if ((triggeredAction == TriggeredActions.Move) && (isTriggered) && (!paused))
		{
			// Covers a fixed fraction of the remaining distance each frame, so the object slows as
			// it nears newPosition: at moveSpeed 5 and 60 fps that is about 8% per frame.
			transform.localPosition = Vector3.Lerp(transform.localPosition, newPosition, Time.deltaTime * moveSpeed);
		}
		if ((triggeredAction == TriggeredActions.Timer) && (isTriggered) && (!paused))
		{
			// Rounds to hundredths, so 3.14159 s shows as 3.14.
			float roundedTime = ((float)Math.Round((double)(Time.time - startTime), 2));
			GetComponent<TextMesh>().text = roundedTime + string.Empty;
		}
		if ((triggeredAction == TriggeredActions.NextLevel) && (isTriggered))
		{
			int levelNumber = RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(GameObject.Find("OfflineLevelControl").GetComponent(typeof(OfflineLevel)),"levelNumber"));
			Application.LoadLevel(levelNumber + 1);
            if (levelNumber > PlayerPrefs.GetInt("SaboteurCurrentLevel"))
                PlayerPrefs.SetInt("SaboteurCurrentLevel",levelNumber);
			print("load level: " + (levelNumber + 1));
		}
	}
	public virtual void  Triggered (){
		print("trigger action");
		if (triggeredAction == TriggeredActions.Move)
		{
			isTriggered = true;
			if (((bool)(collider)))
			{
				collider.isTrigger = false;
			}
		}
		if (triggeredAction == TriggeredActions.SetActive)
		{
			isActive = true;
			if (((bool)(GetComponent(typeof(TriggerScript)))))
			{
				GetComponent<TriggerScript>().isActive = true;
			}
			if (((bool)(GetComponent(typeof(OrbController)))))
			{
				RuntimeServices.SetProperty(GetComponent(typeof(OrbController)), "isActive", true);
			}
		}
		if (triggeredAction == TriggeredActions.Timer)
		{
			print("triggered!");
			isTriggered = true;
			startTime = Time.time;
		}
		if (triggeredAction == TriggeredActions.NextLevel)
		{
			isTriggered = true;
		}
		if (triggeredAction == TriggeredActions.Combo)
		{
			UnityRuntimeServices.Invoke(GameObject.Find("OfflineLevelControl").GetComponent(typeof(OfflineLevel)),@"ComboAdd",new object[] {},typeof(MonoBehaviour));
		}
	}
	public virtual void  TriggerStop (){
		isTriggered = false;
		GetComponent<TextMesh>().text = string.Empty;
	}
	public virtual void  Disable (){
		enabled = false;
		elapsedTime = Time.time - startTime;
	}
	public virtual void  Enable (){
		enabled = true;
		// Shifts startTime so the count resumes: 12 s elapsed at the pause and re-enabled at time
		// 40 gives startTime 28.
		startTime = Time.time - elapsedTime;
	}
    public virtual void Main() {}
}
