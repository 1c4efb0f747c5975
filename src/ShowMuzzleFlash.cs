using UnityEngine;

[System.Serializable]
public class ShowMuzzleFlash : MonoBehaviour {
	public GameObject particleFX;
	public Transform particleSpawnPosition;
	
	public int uvAnimationTileX = 2;
	public int uvAnimationTileY = 2;
	
	public virtual void Awake () {
		renderer.enabled = false;
	}
	
	public virtual void ShowMuzzle () {
		if(particleFX)
		    Instantiate(particleFX, particleSpawnPosition.position, particleSpawnPosition.rotation);
		
		// Choose random offset into the texture
		int random = Random.Range(0,uvAnimationTileX*uvAnimationTileY);
		   
		// Size of every tile
		Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		
		// split into horizontal and vertical index
		int uIndex = random % uvAnimationTileX;
		int vIndex = random / uvAnimationTileX;
		  
		// build offset
		// v coordinate is the bottom of the image in opengl so we need to invert.
		Vector2 offset = new Vector2 (uIndex * size.x, 1.0f - size.y - vIndex * size.y);
		 
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale ("_MainTex", size);
		
		renderer.enabled = true;
	}
	
	public virtual void HideMuzzle () {
		renderer.enabled = false;
	}
}
