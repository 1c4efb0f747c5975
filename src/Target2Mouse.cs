public class Target2Mouse : UnityEngine.MonoBehaviour {
    public virtual void  Update (){
        UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay (UnityEngine.Input.mousePosition);
        // Moves the ray to where it crosses the z = 0 plane: from z -10 heading +1 in z, the
        // distance is 10. A ray parallel to that plane has direction z 0 and gives no finite
        // point.
        UnityEngine.Vector3 mousePoint = ray.GetPoint (-ray.origin.z / ray.direction.z);
        transform.position = mousePoint;
    }
    public virtual void  Main (){
    }
} // END Target2Mouse (Class)
