/*
 * Reports a rocket passing through a ring to the parent object: the front trigger sends a vertical
 * offset measured once, and the back trigger sends a bare signal.
 */
using UnityEngine;

[System.Serializable]
public class RingTrigger : MonoBehaviour {
	
	public TriggerType ringTrigger;
	private float accuracy;
	
	public virtual void  Start (){
		accuracy = 0;
	}
	
	public virtual void  Update (){
	}
	
	public virtual void  OnTriggerEnter ( Collider other  ){
		if(other.tag == "Rocket"){	
			// Send a message to the parent that the ship passed the ring
			if(ringTrigger == TriggerType.Front){
				// Zero means unmeasured, and the clamp floor of 0.1 keeps later passes from
				// measuring again. For example, an offset of 2 becomes 1 and an offset of 0.05
				// becomes 0.1.
				if(accuracy == 0)accuracy = Mathf.Clamp(Mathf.Abs((other.ClosestPointOnBounds(other.transform.position).y) - transform.parent.position.y), 0.1f, 1);
				transform.parent.SendMessage("TriggerFront", accuracy);
			}
			if(ringTrigger == TriggerType.Back)transform.parent.SendMessage("TriggerBack");
		}
	}
	
	public virtual void  Main (){
	}
}
