/*
 * At Start, sets the colour of this object's TextMesh font material to fontColour.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Object3 = UnityEngine.Object;
using UnityScript.Lang;

[Serializable]
public class FontColour : MonoBehaviour
{
	public Color fontColour;

	public FontColour()
	{
	}

	public virtual void Start()
	{
		Color color = fontColour;
		object component = GetComponent(typeof(TextMesh));
		object property = UnityRuntimeServices.GetProperty(component, "font");
		object property2 = UnityRuntimeServices.GetProperty(property, "material");
		RuntimeServices.SetProperty(property2, "color", color);
		// The changed material is written back onto the font, and the font back onto the TextMesh,
		// innermost first, so the colour change reaches the component that was read.
		UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[2]
		{
			new UnityRuntimeServices.MemberValueTypeChange(property, "material", property2),
			new UnityRuntimeServices.MemberValueTypeChange(component, "font", property)
		});
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
