/*
 * At Start, sets the colour of this object's TextMesh font material to fontColour.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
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
		object textMesh = GetComponent(typeof(TextMesh));
		object font = UnityRuntimeServices.GetProperty(textMesh, "font");
		object material = UnityRuntimeServices.GetProperty(font, "material");
		RuntimeServices.SetProperty(material, "color", color);
		// The changed material is written back onto the font, and the font back onto the TextMesh,
		// innermost first, so the colour change reaches the component that was read.
		UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[2]
		{
			new UnityRuntimeServices.MemberValueTypeChange(font, "material", material),
			new UnityRuntimeServices.MemberValueTypeChange(textMesh, "font", font)
		});
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
