public class Autotype : UnityEngine.MonoBehaviour {
    public float letterPause = 0.2f;
    public UnityEngine.AudioClip sound;
    private object word;
    public virtual void  Start (){
        // The text set in the editor is saved and cleared, then typed back one character at a
        // time.
        word = guiText.text;
        guiText.text = "";
        StartCoroutine_Auto(TypeText());
    }
    public virtual System.Collections.IEnumerator  TypeText (){
        System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(Boo.Lang.Runtime.RuntimeServices.Invoke(word, "ToCharArray", new object[0]));
        while (enumerator.MoveNext()){
            object letter = enumerator.Current;
            guiText.text = (string) Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", guiText.text,letter), typeof(string));
            UnityScript.Lang.UnityRuntimeServices.Update(enumerator, letter);
            if (sound) audio.PlayOneShot(sound);
            // The first character appears at once and each later one after letterPause; "Hi" at
            // 0.2 is complete after 0.2 seconds.
            yield return new UnityEngine.WaitForSeconds(letterPause);
        }
    }
    public virtual void  Main (){
    }
} // END Autotype (Class)
