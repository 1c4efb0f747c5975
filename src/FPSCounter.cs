public class FPSCounter : UnityEngine.MonoBehaviour {
    public float updateInterval = 0.5f;
    private double lastInterval;
    private int frames;
    private float fps;
    public virtual void  Start (){
        // realtimeSinceStartup keeps running when the time scale is 0, so the reading still
        // updates while the game is paused.
        lastInterval = UnityEngine.Time.realtimeSinceStartup;
        frames =  0;
    }
    public virtual void  OnGUI (){
        UnityEngine.GUI.Label(new UnityEngine.Rect(UnityEngine.Screen.width-40, 0, 80, 20), "" + fps.ToString("f2"));
    }
    public virtual void  Update (){
        ++frames;
        float timeNow = UnityEngine.Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval) {
            // The result is frames over real elapsed time; 30 frames in 0.5 seconds gives 60.
            fps = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
        }
    }
    public virtual void  Main (){
    }
} // END FPSCounter (Class)
