/*
 * Spawns a character locally on every machine instead of through Network.Instantiate. OnSelectChar
 * stores the chosen class and sends a buffered SpawnPlayer RPC with it to everyone. Each receiver
 * builds the prefab of the class carried by the RPC and hooks it to every "Enemy"-tagged object;
 * only the machine that chose it hooks it to LevelControl and the main camera. It then gives the
 * prefab's two NetworkViews the view IDs carried by the RPC.
 */
using UnityEngine;

public class SpawnPrefab : MonoBehaviour {
	

public Transform chaserPrefab;
public Transform commandoPrefab;
public Transform tracerPrefab;
public Transform saboteurPrefab;
private string charClass;
private NetworkPlayer localPlayer;
private NetworkViewID localTransformViewID;
private NetworkViewID localAnimationViewID;
private bool isInstantiated = false;

private UnityScript.Lang.Array playerInfo = new UnityScript.Lang.Array();
 public void OnSelectChar(string chartype){
	charClass = chartype;
	localPlayer = Network.player;
	localTransformViewID = Network.AllocateViewID();
	localAnimationViewID = Network.AllocateViewID();
	// AllBuffered includes the sender, so this machine runs SpawnPlayer too.
	networkView.RPC("SpawnPlayer", RPCMode.AllBuffered, charClass, localPlayer, localTransformViewID, localAnimationViewID);
	isInstantiated = true;
}

public void OnPlayerDisconnected(NetworkPlayer player) {
	Debug.Log("Server destroying player");
	// Group 0 is a NetworkView's default group, so this removes that player's buffered RPCs sent
	// in it before destroying their objects.
	Network.RemoveRPCs(player, 0);
	Network.DestroyPlayerObjects(player);
}



public void selectedChar(GameObject target){

	GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
	// Every object tagged "Enemy" gets a selectChar message with the new character.
	foreach (GameObject enemy in enemies) enemy.SendMessage("selectChar", target);
}

[RPC]
public void SpawnPlayer (string characterClass, NetworkPlayer playerIdentifier, NetworkViewID transformViewID, NetworkViewID animationViewID) {

Debug.Log("Instantiating player " + playerIdentifier);
//Spawn the player's character prefab 
Transform character = null;

	// All four classes spawn at (1,4,0) with no rotation. An unmatched characterClass leaves
	// character null.
	if(characterClass == "Chaser"){
	 character = (Transform)Instantiate(chaserPrefab, new Vector3(1,4,0), Quaternion.Euler(0,0,0));}
	 
	 if(characterClass == "Commando"){
	 character = (Transform)Instantiate(commandoPrefab, new Vector3(1,4,0), Quaternion.Euler(0,0,0));}
	 
	 if(characterClass == "Tracer"){
	 character = (Transform)Instantiate(tracerPrefab, new Vector3(1,4,0), Quaternion.Euler(0,0,0));}
	 
	 if(characterClass == "Saboteur"){
	 character = (Transform)Instantiate(saboteurPrefab, new Vector3(1,4,0), Quaternion.Euler(0,0,0));}
	 
	 character.name = characterClass;
 if (playerIdentifier == Network.player) {
 GetComponent<LevelControl>().player_controller = character.GetComponent<CharacterControl>(); 
 
 
 Camera.main.SendMessage("selectChar", character);
 }
 selectedChar(character.gameObject);
 NetworkView[] nViews = character.GetComponents<NetworkView>();
	// View IDs are given by position: the first NetworkView gets the transform ID and the second
	// the animation ID. Any count other than two only logs and assigns nothing.
	if (nViews.Length != 2)   
		Debug.Log("Error while spawning player, prefab should have 2 network views, has " + nViews.Length);
	else {
		nViews[0].viewID = transformViewID;
		nViews[1].viewID = animationViewID;
		//If we were the one who spawned the prefab...
		if (playerIdentifier == Network.player) {
			//...register ourselves to receive input from the user
			Debug.Log("Enabling user input as this is the local player");
			character.GetComponent<CharacterControl>().enabled = true;
			GetComponent<LevelControl>().player_controller = character.GetComponent<CharacterControl>();
			Camera.main.SendMessage("selectChar", character);
		} 
		//Otherwise...
		else if (Network.isServer ){
			// Only the server keeps a record of non-local players. playerInfo.length counts these
			// records.
			PlayerInfo player = new PlayerInfo();
			player.transformViewID = transformViewID;
			player.animationViewID = animationViewID;
			player.player = playerIdentifier;
			playerInfo.Add(player);
			Debug.Log("There are now " + playerInfo.length + " players active");
		}

	}
}
}
