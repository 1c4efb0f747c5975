/*
 * Makes a ring or gate react when the player passes through it, whether by a trigger contact, a
 * hit, a front-then-back crossing or a death message. Every path branches on triggerAction the
 * same way: TriggerObject only sends "Triggered" to each linked transform, TriggerObjectSelf also
 * runs MyTrigger, and any other value runs MyTrigger alone. MyTrigger counts the ring off on
 * OfflineLevel, awards points scaled by accuracy, then spins, shrinks and destroys the object.
 * isActive guards every path except OnDeathTrigger.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class TriggerScript : MonoBehaviour
{
	public bool isGate;
	public bool endGate;
	public TriggerActions triggerAction;
	public Transform[] triggerObjects;
	public int accuracyBonus;
	public AudioClip triggerGate;
	public AudioClip triggerRing;
	private AudioSource audiosource;
	public bool isActive;
	private float accuracy = 1;
	private bool triggeredFront;

	public TriggerScript (){ accuracyBonus = 5; }
	public virtual void  Start (){
        audiosource = audio;
		// Starts in the same active state as a TriggerAction on this object, so a dormant ring
		// waits until that action's Triggered sets isActive again.
		if (((bool)(GetComponent(typeof(TriggerAction)))))
		{
			isActive = RuntimeServices.UnboxBoolean(UnityRuntimeServices.GetProperty(GetComponent(typeof(TriggerAction)),"isActive"));
		}
	}
	public virtual void  Update (){}
	public virtual void  OnHit ( HitInfo hitInfo  ){
		if (isActive)
		{
			if (triggerAction == TriggerActions.TriggerObject)
			{
				int i = 0;
				for (int len = triggerObjects.Length; i < len; i++)
				{
					Transform triggertarg = triggerObjects[i];
					triggertarg.SendMessage("Triggered");
				}
			}
			else
			{
				if (triggerAction == TriggerActions.TriggerObjectSelf)
				{
					MyTrigger();
					int j = 0;
					for (int len = triggerObjects.Length; j < len; j++)
					{
						Transform triggertarg = triggerObjects[j];
						triggertarg.SendMessage("Triggered");
					}
				}
				else
				{
					MyTrigger();
				}
			}
		}
	}
	/// <summary>
	/// Records the crossing accuracy and opens a one-second window; TriggerBack only completes the
	/// pass while this window is open, so the front must be crossed first.
	/// </summary>
	public virtual IEnumerator  TriggerFront ( float acc  )
	{
		if (isActive)
		{
			accuracy = acc;
			triggeredFront = true;
			yield return new WaitForSeconds(1);
			triggeredFront = false;
		}
	}
	/// <summary>
	/// Clearing isActive before dispatching means a second back crossing cannot score again.
	/// </summary>
	public virtual void  TriggerBack (){
		if ((triggeredFront) && (isActive))
		{
			isActive = false;
			triggeredFront = false;
			if (triggerAction == TriggerActions.TriggerObject)
			{
				int i = 0;
				for (int len = triggerObjects.Length; i < len; i++)
				{
					Transform triggertarg = triggerObjects[i];
					triggertarg.SendMessage("Triggered");
				}
			}
			else
			{
				// Unlike the other paths, this one signals the linked objects before MyTrigger
				// runs.
				if (triggerAction == TriggerActions.TriggerObjectSelf)
				{
					int j = 0;
					for (int len = triggerObjects.Length; j < len; j++)
					{
						Transform triggertarg = triggerObjects[j];
						triggertarg.SendMessage("Triggered");
					}
					MyTrigger();
				}
				else
				{
					MyTrigger();
				}
			}
		}
	}
	public virtual void  OnTriggerEnter ( Collider other  ){
        if (isActive && other.transform.tag == "Player") { 
            if (endGate)
                GameObject.Find("OfflineLevelControl").GetComponent<OfflineLevel>().obstacleCourse = true;
            audiosource.PlayOneShot(triggerGate);
			// Turning the trigger into a solid collider stops further trigger events from this
			// gate.
			collider.isTrigger = false;
			if (triggerAction == TriggerActions.TriggerObject)
			{
				int i = 0;
				for (int len = triggerObjects.Length; i < len; i++)
				{
					Transform triggertarg = triggerObjects[i];
					triggertarg.SendMessage("Triggered");
				}
			}
			else
			{
				if (triggerAction == TriggerActions.TriggerObjectSelf)
				{
					MyTrigger();
					int j = 0;
					for (int len = triggerObjects.Length; j < len; j++)
					{
						Transform triggertarg = triggerObjects[j];
						triggertarg.SendMessage("Triggered");
					}
				}
				else
				{
					MyTrigger();
				}
			}
		}
	}
	/// <summary>
	/// Skips the isActive check, so it fires whenever TurretScores sends it.
	/// </summary>
	public virtual void  OnDeathTrigger (){
		print("ondeathtrigger");
		if (triggerAction == TriggerActions.TriggerObject)
		{
			int i = 0;
			for (int len = triggerObjects.Length; i < len; i++)
			{
				Transform triggertarg = triggerObjects[i];
				triggertarg.SendMessage("Triggered");
			}
		}
		else
		{
			if (triggerAction == TriggerActions.TriggerObjectSelf)
			{
				MyTrigger();
				int j = 0;
				for (int len = triggerObjects.Length; j < len; j++)
				{
					Transform triggertarg = triggerObjects[j];
					triggertarg.SendMessage("Triggered");
				}
			}
			else
			{
				MyTrigger();
			}
		}
	}
	public virtual void  MyTrigger (){
		// A late-bound read and write of OfflineLevel.rings, which lowers the remaining-ring count
		// by one per call.
		RuntimeServices.SetProperty(GameObject.Find("OfflineLevelControl").GetComponent(typeof(OfflineLevel)), "rings", RuntimeServices.InvokeBinaryOperator("op_Subtraction",UnityRuntimeServices.GetProperty(GameObject.Find("OfflineLevelControl").GetComponent(typeof(OfflineLevel)),"rings"),1));
		// The message reaches every script on this object, so a gate's own Triggered deactivates
		// it, and any TriggerAction here runs too; a ring is deactivated after it, so a later hit
		// cannot count it again.
		gameObject.SendMessage("Triggered");
		isActive = false;
		audiosource.clip = triggerRing;
		audiosource.Play();
		// Float division rounded up: accuracyBonus 5 with accuracy 2 gives 2.5, so 3 points;
		// accuracy is whatever the last TriggerFront stored, 1 if none (the player).
		int baseScore = Mathf.CeilToInt(accuracyBonus / accuracy);
		int awardedScore = RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(GameObject.Find("OfflineLevelControl").GetComponent(typeof(OfflineLevel)),"AddScore",new object[] {(object) baseScore},typeof(MonoBehaviour)));
		iTween.RotateAdd(gameObject, iTween.Hash(@"amount", new Vector3(0, 360, 0), "time", 1));
		// The shrink ends after 0.5 s and DestroyObject then removes the object, before the
		// one-second spin above can finish.
		iTween.ScaleTo(gameObject, iTween.Hash(@"scale", new Vector3(0, 0, 0), "time", 0.5f, "easetype", "bounce", "oncomplete", "DestroyObject"));
		// Shows the score that AddScore returned, through SpawnScore on this object if a component
		// has it.
		SendMessage(@"SpawnScore", awardedScore, SendMessageOptions.DontRequireReceiver);
	}
	public virtual void  DestroyObject (){ Destroy(gameObject); }
	public virtual void  Triggered (){
		if (isGate)
		{
			isActive = false;
		}
	}
    public virtual void Main() {}
}
