/*
 * Each frame, shows only the Reticle components on this object whose GetName matches ReticleType
 * and hides all others. Changing that string switches the reticle.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Object3 = UnityEngine.Object;
using UnityScript.Lang;

[Serializable]
public class ci : MonoBehaviour
{
	public string ReticleType;

	public ci()
	{
		ReticleType = "Default";
	}

	public virtual void Update()
	{
		object components = gameObject.GetComponents(typeof(Reticle));
		int num = 0;
		object obj = null;
		// The length and names are read through late-bound calls. With no Reticle components, the
		// loop does nothing.
		for (num = 0; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", num, UnityRuntimeServices.GetProperty(components, "length"))); num = checked(num + 1))
		{
			obj = RuntimeServices.GetSlice(components, string.Empty, new object[1] { num });
			if (RuntimeServices.EqualityOperator(RuntimeServices.Invoke(obj, "GetName", new object[0]), ReticleType))
			{
				RuntimeServices.SetProperty(obj, "visible", true);
			}
			else
			{
				RuntimeServices.SetProperty(obj, "visible", false);
			}
		}
	}

	public virtual void Main()
	{
	}
}
