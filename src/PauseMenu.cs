public class PauseMenu : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject [] stopList;
    public UnityEngine.GUIStyle buttonStyle;
    private bool isPaused;
    public virtual void  Start (){
    }
    public virtual void  Update (){
        // Escape toggles the pause; each press takes whichever branch matches the current state.
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape)) if (!isPaused) {
            // Each listed object gets Disable, which TurretController uses to save its timers;
            // empty entries are skipped.
            foreach (UnityEngine.GameObject stopGO in stopList) if (stopGO) stopGO.SendMessage("Disable");
            // The menu object slides to y 4 over 0.5 seconds to show itself, and back to y 20 to
            // hide.
            iTween.MoveTo(gameObject, new UnityEngine.Vector3(0,4,-50), 0.5f);
            isPaused =  true;
        }       else {
            iTween.MoveTo(gameObject, new UnityEngine.Vector3(0,20,-50), 0.5f);
            isPaused =  false;
            foreach (UnityEngine.GameObject stopGO in stopList) if (stopGO) stopGO.SendMessage("Enable");
        }
    }
    public virtual void  OnGUI (){
        if (isPaused){
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(40,350,200,38), "Main Menu", buttonStyle)) UnityEngine.Application.LoadLevel(0);
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(300,350,200,38), "Resume", buttonStyle)){
                iTween.MoveTo(gameObject, new UnityEngine.Vector3(0,20,-50), 0.5f);
                isPaused =  false;
                foreach (UnityEngine.GameObject stopGO in stopList) if (stopGO) stopGO.SendMessage("Enable");
            }
            // Restart reloads the level named by levelNumber on the OfflineLevel component of the
            // object called "OfflineLevelControl"; that object must exist.
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(560,350,200,38), "Restart", buttonStyle)) UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityEngine.Application), "LoadLevel", new object[]{UnityScript.Lang.UnityRuntimeServices.GetProperty(((OfflineLevel) UnityEngine.GameObject.Find("OfflineLevelControl").GetComponent(typeof(OfflineLevel))), "levelNumber")}, typeof(UnityEngine.MonoBehaviour));
        }
    }
    public virtual void  Main (){
    }
} // END PauseMenu (Class)
