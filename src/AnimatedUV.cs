public class AnimatedUV : UnityEngine.MonoBehaviour {
    public UnityEngine.Material animateMaterial;
    public int uvAnimationTileX = 2;
    public int uvAnimationTileY = 2;
    public float framesPerSecond = 10.0f;
    public virtual void  Update (){
        // For example, with a 2×2 sheet at 10 frames per second, time 0.35 gives index 3.
        int index = (int)(UnityEngine.Time.time * framesPerSecond);
        index = index % (uvAnimationTileX * uvAnimationTileY);
        
        UnityEngine.Vector2 scale = new UnityEngine.Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
        int uIndex = index % uvAnimationTileX;
        // Frames run left to right and then top to bottom; index 3 in a 2-wide sheet gives column
        // 1, row 1.
        int vIndex = index / uvAnimationTileX;
          
        // V is measured from the bottom of the texture, so row 0 sits at the top. For index 3 with
        // scale 0.5 the offset is (0.5, 0).
        UnityEngine.Vector2 offset = new UnityEngine.Vector2(uIndex * scale.x, 1.0f - scale.y - vIndex * scale.y);
        
        // With no material assigned, renderer.material is used, which gives this renderer its own
        // material instance.
        if(animateMaterial){
            animateMaterial.SetTextureOffset ("_MainTex", offset);
            animateMaterial.SetTextureScale ("_MainTex", scale);
        }       else {
            renderer.material.SetTextureOffset ("_MainTex", offset);
            renderer.material.SetTextureScale ("_MainTex", scale);
        }
    }
    public virtual void  Main (){
    }
} // END AnimatedUV (Class)
