/*
 * Awards turretScore, 500 by default, to OfflineLevel, then sends OnDeathTrigger on this object so
 * its TriggerScript signals linked objects or counts itself off.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class TurretScores : MonoBehaviour
{
	public int turretScore;

	public TurretScores (){ turretScore = 500; }
	public virtual void  Update (){}
	public virtual void  SendScore (){
		int pts = RuntimeServices.UnboxInt32(UnityRuntimeServices.Invoke(GameObject.Find("OfflineLevelControl").GetComponent(typeof(OfflineLevel)),"AddScore",new object[] {(object) turretScore},typeof(MonoBehaviour)));
		SendMessage(@"OnDeathTrigger");
	}
    public virtual void Main() { }
}
