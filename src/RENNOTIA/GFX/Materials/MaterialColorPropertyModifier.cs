/*
 * Color property modifier whose property name falls back to "_Color" when it is empty on
 * validation.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Materials
{
	[RequireComponent(typeof(MaterialPropertyModifier))]
	public class MaterialColorPropertyModifier : MaterialPropertyModifier<Color>
	{
		protected override void OnValidate()
		{
			if (string.IsNullOrEmpty(propertyName))
				propertyName = "_Color";
		}
	}
}
