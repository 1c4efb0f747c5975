[UnityEngine.RequireComponent(typeof(UnityEngine.MeshFilter))]
[UnityEngine.RequireComponent(typeof(UnityEngine.MeshRenderer))]
public class CombineMesh : UnityEngine.MonoBehaviour {
    public bool sameMaterial;
    public virtual void  Start (){
        // GetComponentsInChildren also returns this object's own MeshFilter, so it is merged and
        // deactivated like the children.
        object meshFilters =  GetComponentsInChildren(typeof(UnityEngine.MeshFilter));
        UnityEngine.CombineInstance[] combine = new UnityEngine.CombineInstance[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(meshFilters, "length"))];
        for (int i =  0; i <  Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(meshFilters, "length")); i++) {
            combine[i].mesh = (UnityEngine.Mesh) Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.GetProperty(Boo.Lang.Runtime.RuntimeServices.GetSlice(meshFilters, string.Empty, new object[]{i}), "sharedMesh"), typeof(UnityEngine.Mesh));
            // Each part is placed by its world matrix, so the combined mesh keeps where the parts
            // stood in the scene.
            combine[i].transform = (UnityEngine.Matrix4x4) UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(Boo.Lang.Runtime.RuntimeServices.GetSlice(meshFilters, string.Empty, new object[]{i}), "transform"), "localToWorldMatrix");
            bool value = false;
            object meshFilter = Boo.Lang.Runtime.RuntimeServices.GetSlice(meshFilters, string.Empty, new object[]{i});
            object meshObject = UnityScript.Lang.UnityRuntimeServices.GetProperty(meshFilter, "gameObject");
            // Each source object is switched off so only the combined mesh renders.
            Boo.Lang.Runtime.RuntimeServices.SetProperty(meshObject, "active", value);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[]{new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(meshFilter, "gameObject", meshObject), new UnityScript.Lang.UnityRuntimeServices.SliceValueTypeChange(meshFilters, i, meshFilter)});
        }
        // A new mesh is assigned first, so the combination does not write into a shared mesh
        // asset.
        Boo.Lang.Runtime.RuntimeServices.SetProperty(this.transform.GetComponent(typeof(UnityEngine.MeshFilter)), "mesh", new UnityEngine.Mesh());
        // sameMaterial is passed as mergeSubMeshes: true merges everything into one submesh, and
        // false keeps one submesh per part.
        UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(this.transform.GetComponent(typeof(UnityEngine.MeshFilter)), "mesh"), "CombineMeshes", new object[]{combine, this.sameMaterial} , typeof(UnityEngine.MonoBehaviour));
        // This object was switched off in the loop, together with the children, so it is switched
        // back on here to show the result.
        this.transform.gameObject.active = true;
    }
    public virtual void  Main (){
    }
} // END CombineMesh (Class)
