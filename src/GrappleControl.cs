using UnityEngine;
using System.Collections;
using System.Reflection;

[System.Serializable]
public class GrappleControl : MonoBehaviour{
	
	
	private CharacterController controller;
	public Material ropeMaterial;
	private Transform gunAim;
	private LineRenderer ropeRender;
	private LineRenderer rayRender;
	private AudioSource audiosource;
	private bool grappleOn;
	private float ropeLength;
	private object movement;
	private object jump;
	private Vector3 grapplePoint; 	//the grapple hook point

	
	//Initialize everything
	public virtual void  Start (){
		controller = (CharacterController)GameObject.Find("Chaser").GetComponent(typeof(CharacterController));
		gunAim = transform.Find("GunMesh");
		ropeRender = (LineRenderer)gameObject.AddComponent(typeof(LineRenderer));
		ropeRender.SetPosition(0, gunAim.transform.position);
		ropeRender.SetPosition(1, gunAim.transform.position);
		ropeRender.SetWidth(0.1f, 0.1f);
		ropeRender.SetColors(new Color(1, 1, 1, 1), new Color(1, 1, 1, 1));
		ropeRender.material = ropeMaterial;
		
		rayRender = (LineRenderer)gameObject.GetComponent(typeof(LineRenderer));
		rayRender.SetPosition(0, gunAim.transform.position);
		rayRender.SetPosition(1, gunAim.transform.position);
		rayRender.SetWidth(0.1f, 0.1f);
		rayRender.SetColors(new Color(1, 0, 0, 1), new Color(0, 1, 0, 0.3f));
		rayRender.material = ropeMaterial;
		
		audiosource = audio;
		grappleOn = false;
		movement = GetMember(GameObject.Find("Chaser").GetComponent("CharacterControl"), "movement");
		jump = GetMember(GameObject.Find("Chaser").GetComponent("CharacterControl"), "jump");
		
	}
	
	
	public virtual void  Update (){
		float input = Input.GetAxisRaw("Horizontal");
		SetMember(movement, "isMoving", Mathf.Abs(input) > 0.1f);
		
		
		
		if ((bool)GetMember(movement, "isMoving")) {
			SetMember(movement, "direction", new Vector3(input, 0, 0));
		}
		
		
		//Hook controls - It is shooting the hook while grapple's on
		if (grappleOn) {
			UpdateRope();
			//StowHook on mouse 2 button up
			if (Input.GetMouseButtonUp(1)) {
				StowHook();
			}
			//SHORTEN the rope:
			//if you press 'w' or the up arrow and the rope's length is larger than 0.8
			if ((Input.GetAxis("Vertical") > 0) && (ropeLength > 0.8f)) {
				ropeLength -= 0.05f;
			}
			//LENGTHEN the rope
			if ((Input.GetAxis("Vertical") < 0)) {
				ropeLength += 0.05f;
			}
			//Move left and right
			if (controller) {
				SetMember(movement, "speed", 6 * Mathf.Min(Mathf.Abs(input), 1)); 
			}
		
		}  //If grapple is not on, shoot hook on right click
		else {
			if (Input.GetMouseButtonDown(1)) {
				ropeRender.enabled = true;
				StartCoroutine(ShootHook());
			}
		}
		
	}
	
	public virtual void  LateUpdate (){
		if (grappleOn) {
			ApplyGravity();
			UpdateCharacter();
		}
	}
	
	
	public virtual void  UpdateCharacter (){
		Vector3 motion = ((Vector3)GetMember(movement, "direction") * GetFloat(movement, "speed")) + new Vector3(0, GetFloat(movement, "verticalSpeed"), 0);
		Vector3 originPos = transform.position;
		motion *= Time.deltaTime;
		if (controller) {
			SetMember(movement, "collisionFlags", controller.Move(motion));
			SetMember(movement, "velocity", (transform.position - originPos) / Time.deltaTime);
		}
		
		
		
		float distBtwn = Vector3.Distance(grapplePoint, transform.position); 	//Distance between the character and the endpoint of the rope
		
		//Calculation physics
		Ray ropebody = new Ray(grapplePoint, (transform.position - grapplePoint));	//From grapplePoint to Chaser
		rayRender.SetPosition(0, ropebody.GetPoint(0.0f));
		rayRender.SetPosition(1, ropebody.GetPoint(ropeLength));
		
		if (distBtwn > ropeLength) {
			transform.position = ropebody.GetPoint(ropeLength);
		} 
		
		if (Input.GetAxis("Horizontal") == 0) {
			if (Mathf.Abs(grapplePoint.x - transform.position.x) > 0) {
				controller.Move(new Vector3(1, 0, 0) * (grapplePoint.x - transform.position.x) / 5 * Time.deltaTime);
			}
		}
		
		
		
	}
	
	
	//Spawn the grapple hook
	public virtual IEnumerator  ShootHook (){
		
		//If grapple's on, delete it, 
		if (grappleOn) {
			StowHook();
		}
		else { 	//else, shoot a new one
		
			int layerMask = 1 << 8;
			layerMask = ~ layerMask; 	//Raycast should respect the Player(ignore Layer 8)
			
			//Get current position and default forward position
			Vector3 originPos = gunAim.transform.position;
			Vector3 shootDir = gunAim.transform.forward;
			
			//Ray
			Ray ray = new Ray(transform.position, shootDir);
			RaycastHit hit = new RaycastHit();

			float ropeMaxCastDistance = 15;	//Max distance the rope can cast out at
			
			//If the rope could attach to anything -see stowHook() to see Grapple turn off
			if (Physics.Raycast(ray, out hit, ropeMaxCastDistance, layerMask)) { 
				grappleOn = true; 	//ON
				ropeRender.SetPosition(0, gunAim.transform.position);
				ropeRender.SetPosition(1, hit.point);//Draw the rope between the gun and the point hit
				
				
				grapplePoint = hit.point;
				
				
				SendMessageUpwards("GrappleOn", hit.point);
				ropeLength = Vector3.Distance(hit.point, transform.position);
			}//If the hook is fired but didn't hit anything, 
			else {
				Vector3 mousePos = Input.mousePosition;
				float cameraDist = Vector3.Distance(transform.position, Camera.main.transform.position);
				Vector3 mouseScreenPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, cameraDist));
				
				mouseScreenPos.z = 0;
				Ray ropeRay = new Ray(originPos, shootDir);
				ropeRender.SetPosition(0, originPos);
				ropeRender.SetPosition(1, ropeRay.GetPoint(ropeMaxCastDistance));
				
				yield return new WaitForSeconds(0.1f);
				
				if (!grappleOn) StowHook();
			}
		}
	}
	
	public virtual void  StowHook (){
		grappleOn = false;
		ropeRender.enabled = false;
		SendMessageUpwards("GrappleOff");
	}
	
	public virtual void  UpdateRope (){
		ropeRender.SetPosition(0, transform.position);
	}
	
	//Gravity to stop from flying
	public virtual void  ApplyGravity (){
		if (controller) { 	//Make sure we have a controller
		
			if (controller.isGrounded) {
				SetMember(movement, "verticalSpeed", -GetFloat(movement, "gravity") * Time.deltaTime);
			}else {
				SetMember(movement, "verticalSpeed", GetFloat(movement, "verticalSpeed") - GetFloat(movement, "gravity") * Time.deltaTime);
			}
		}
		
		//If too fast, set to max
		SetMember(movement, "verticalSpeed", Mathf.Max(GetFloat(movement, "verticalSpeed"), -GetFloat(movement, "maxFallSpeed")));
		
		
		
	}
	
	//Read a member of the character's settings by name
	private static object GetMember (object target, string name){
		System.Type type = target.GetType();
		FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if (field != null) {
			return field.GetValue(target);
		}
		PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		return property.GetValue(target, null);
	}
	
	//Read a numeric member of the character's settings by name
	private static float GetFloat (object target, string name){
		return System.Convert.ToSingle(GetMember(target, name));
	}
	
	//Write a member of the character's settings by name
	private static void SetMember (object target, string name, object value){
		System.Type type = target.GetType();
		FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if (field != null) {
			field.SetValue(target, Coerce(value, field.FieldType));
			return;
		}
		PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		property.SetValue(target, Coerce(value, property.PropertyType), null);
	}
	
	//Convert plain numbers to the member's numeric type
	private static object Coerce (object value, System.Type memberType){
		if (value is System.IConvertible && memberType.IsPrimitive && value.GetType() != memberType) {
			return System.Convert.ChangeType(value, memberType);
		}
		return value;
	}
}
