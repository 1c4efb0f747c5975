/*
 * Runs on the host to create each joining player's character of the chosen class over the network
 * and to tear it down when that player leaves. SpawnPlayer adds the character's PlayerNetworkSetup
 * to playerScripts and pushes the player's ID and class onto AuthorizationController's lists.
 * OnPlayerDisconnected later searches playerScripts by owner to find what to destroy. A client
 * that loses its server reloads the current level.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ServerConnection : MonoBehaviour {

public Transform chaserPrefab;
public Transform commandoPrefab;
public Transform tracerPrefab;
public Transform saboteurPrefab;

NetworkPlayer localPlayer;
NetworkViewID localTransformViewID;
NetworkViewID localAnimationViewID;

UnityScript.Lang.Array playerInfo = new UnityScript.Lang.Array();
public ArrayList playerScripts = new ArrayList();

[RPC]
public void SpawnPlayer(string characterClass, NetworkPlayer newPlayer){
	if(Network.isServer){
	// The player's string form is parsed as an integer. That number is used as the network group
	// for Network.Instantiate, and OnPlayerDisconnected uses it again to clear the same group.
	int playerNumber = int.Parse(newPlayer + "");
	Transform newPlayerTransform = null;
	
		// Each class spawns at its own x position, from 4 to 7, turned 90° in yaw. A class name
		// matching none of the four leaves newPlayerTransform null.
		if(characterClass == "Chaser"){
			newPlayerTransform = (Transform)Network.Instantiate(chaserPrefab, new Vector3(4, 5, 0), Quaternion.Euler(0, 90, 0), playerNumber);
			}
			
			if(characterClass == "Commando"){
				newPlayerTransform = (Transform)Network.Instantiate(commandoPrefab, new Vector3(5, 5, 0), Quaternion.Euler(0, 90, 0), playerNumber);
			}
			
			if(characterClass == "Tracer"){
					newPlayerTransform = (Transform)Network.Instantiate(tracerPrefab, new Vector3(6, 5, 0), Quaternion.Euler(0, 90, 0), playerNumber);
				}
				
			if(characterClass == "Saboteur"){
						newPlayerTransform = (Transform)Network.Instantiate(saboteurPrefab, new Vector3(7, 5, 0), Quaternion.Euler(0, 90, 0), playerNumber);
				}
			
		// The ID and the class are pushed in the same order as each other, so index n of both
		// AuthorizationController lists describes the same player.
		playerScripts.Add(newPlayerTransform.GetComponent<PlayerNetworkSetup>());
		GetComponent<AuthorizationController>().playerIDList.Push(playerNumber);
		GetComponent<AuthorizationController>().playerClass.Push(characterClass);
			
			// AllBuffered makes players who join later also receive this assignment.
			newPlayerTransform.networkView.RPC("SetPlayer", RPCMode.AllBuffered, newPlayer, characterClass);
				newPlayerTransform.GetComponent<MovementController>().enabled = true;
		}

}
	public void OnPlayerDisconnected(NetworkPlayer player) {
		Debug.Log("Clean up after player " + player);
		
		// The loop breaks right after Remove, so the foreach never steps over the changed
		// ArrayList.
		foreach(PlayerNetworkSetup playerScript in playerScripts){
			if(player == playerScript.owner){
				Network.RemoveRPCs(playerScript.gameObject.networkView.viewID);
				Network.Destroy(playerScript.gameObject);
				playerScripts.Remove(playerScript);
				break;
				
			}
		}
		
		int thisPlayerID = int.Parse(player + "");
		// This clears the host's buffered RPCs in this player's group, which holds the buffered
		// Network.Instantiate call made with that group.
		Network.RemoveRPCs(Network.player, thisPlayerID);
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);
		
	}
	
	public void OnDisconnectedFromServer(NetworkDisconnection info) 
{

    Debug.Log("Resetting the scene the easy way.");

    // Reloading the loaded level throws away all scene state, including every networked character.
    Application.LoadLevel(Application.loadedLevel);

}
} 



/// <summary>
/// SpawnPrefab fills one of these on the server for each remote player, holding that player's two
/// NetworkView IDs.
/// </summary>
[System.Serializable]
public class PlayerInfo {
public NetworkViewID transformViewID;
public NetworkViewID animationViewID;
public NetworkPlayer player;

}
