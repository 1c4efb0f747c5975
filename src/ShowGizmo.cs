public class ShowGizmo : UnityEngine.MonoBehaviour {
    public virtual void  OnDrawGizmos (){
        UnityEngine.Gizmos.color = UnityEngine.Color.blue;
        // Drawn even when the object is not selected, so the marker is always visible in the scene
        // view.
        UnityEngine.Gizmos.DrawSphere (transform.position, 0.5f);
    }
    public virtual void  Main (){
    }
} // END ShowGizmo (Class)
