public class SelfDestruct : UnityEngine.MonoBehaviour {
    public float countDown =  1.0f;
    public virtual void  Start (){
        // The object is destroyed countDown seconds after it starts.
        UnityEngine.Object.Destroy(gameObject, countDown);
    }
    public virtual void  Main (){
    }
} // END SelfDestruct (Class)
