/*
 * Each frame, shows only the Reticle components on this object whose GetName matches ReticleType
 * and hides all others. Changing that string switches the reticle.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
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
		int i = 0;
		object reticle = null;
		// The length and names are read through late-bound calls. With no Reticle components, the
		// loop does nothing.
		for (i = 0; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityRuntimeServices.GetProperty(components, "length"))); i++)
		{
			reticle = RuntimeServices.GetSlice(components, string.Empty, new object[1] { i });
			if (RuntimeServices.EqualityOperator(RuntimeServices.Invoke(reticle, "GetName", new object[0]), ReticleType))
			{
				RuntimeServices.SetProperty(reticle, "visible", true);
			}
			else
			{
				RuntimeServices.SetProperty(reticle, "visible", false);
			}
		}
	}

	public virtual void Main()
	{
	}
}
