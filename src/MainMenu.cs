/*
 * Draws three image toggles in the immediate-mode GUI pass and loads a level by build index when
 * one is clicked.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

    public Texture menuTexture;
	public GUIStyle textStyle;
	public GUIStyle buttonStyle;
    public GUIStyle traceurButton;
    public GUIStyle saboteurButton;
    public GUIStyle chasseurButton;
    public GUIStyle commandoButton;

	// Update is called once per frame
	void Update () {
	}

    void OnGUI()
    {
        // Each toggle is drawn with the value false every frame, so it returns true only in the
        // frame it is clicked and acts as a one-shot button.
        if (GUI.Toggle(new Rect(45, 100, 126, 209), false, "", traceurButton))
            Application.LoadLevel(16);
        if (GUI.Toggle(new Rect(175, 100, 126, 209), false, "", saboteurButton))
            Application.LoadLevel(8);
        if (GUI.Toggle(new Rect(305, 100, 126, 209), false, "", chasseurButton))
            Application.LoadLevel(24);
	}
}
