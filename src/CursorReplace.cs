public class CursorReplace : UnityEngine.MonoBehaviour {
    public UnityEngine.Texture2D newCursor;
    public UnityEngine.Vector2 cursorDimensions;
    public bool replaceCursor =  true;
    public UnityEngine.Vector2 offSet;
    private UnityEngine.Rect rectangle;
    public virtual void  Start (){
        if (replaceCursor) UnityEngine.Screen.showCursor = false;
        else UnityEngine.Screen.showCursor = true;
        rectangle = new UnityEngine.Rect(UnityEngine.Input.mousePosition.x,UnityEngine.Screen.height-UnityEngine.Input.mousePosition.y,cursorDimensions.x,cursorDimensions.y);
        // Any offset set in the inspector is replaced by half the cursor size, so the texture is
        // centred on the pointer.
        offSet.x = cursorDimensions.x/2;
        offSet.y = cursorDimensions.y/2;
    }
    public virtual void  Update (){
        rectangle.x = UnityEngine.Input.mousePosition.x - offSet.x;
        // GUI y counts down from the top of the screen, while mouse y counts up; with a screen
        // height of 600, mouse y 100 and a height of 32, the rect top is 484.
        rectangle.y = UnityEngine.Screen.height - UnityEngine.Input.mousePosition.y - offSet.y;
    }
    public virtual void  OnGUI (){
        if (replaceCursor) UnityEngine.GUI.DrawTexture(rectangle,newCursor);
    }
    public virtual void  Main (){
    }
} // END CursorReplace (Class)
