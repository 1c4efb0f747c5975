using UnityEngine;

[System.Serializable]
public class RocketControl : MonoBehaviour
{
	public float rocketSpeed;
	public GameObject explosion; //explosion effect
	
	private Vector3 target;
	private GameObject launcher; //launcher that fired the rocket
	
	public RocketControl()
	{
		rocketSpeed = 0.08f;
	}
	
	public void SetLauncher(GameObject launcher)
	{
		this.launcher = launcher;
	}
	
	public void Update()
	{
		MovetoDot();
	}
	
	public void MovetoDot()
	{
		transform.LookAt(target,Vector3.forward);
		transform.position += transform.forward * rocketSpeed;
	}
	
	public void UpdateTarget(Vector3 target)
	{
		this.target = target;
	}

	
	public void LateUpdate()
	{ 
		Vector3 p = transform.position;
		p.z = 0;
		transform.position = p;
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		ContactPoint contact = collision.contacts[0];
		
		Quaternion rotation = Quaternion.FromToRotation(Vector3.up,contact.normal);
		
		Instantiate(explosion,contact.point,rotation); //explosion at the position of the bullet
		
		Kill();
	}
	
	public void Kill()
	{
		ParticleEmitter emit = (ParticleEmitter)GetComponentInChildren(typeof(ParticleEmitter));
		if(emit) emit.emit = false; //Turns off the jet-lag of the rocket
		
		launcher.transform.SendMessage("RocketDeath");
		
		//detach the RocketTrail object from this object
		transform.DetachChildren();
		
		Destroy(gameObject);
	}
}
