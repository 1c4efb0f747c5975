public class TurretHit : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject turretParent;
    public virtual void  Update (){
    }
    public virtual void  OnHit (HitInfo hitInfo){
        // Child colliders carry this component so hits on any part of a turret reach the one
        // TurretController on turretParent.
        UnityScript.Lang.UnityRuntimeServices.Invoke(turretParent.GetComponent(typeof(TurretController)), "OnHit", new object[]{hitInfo} , typeof(UnityEngine.MonoBehaviour));
    }
    public virtual void  Main (){
    }
} // END TurretHit (Class)
