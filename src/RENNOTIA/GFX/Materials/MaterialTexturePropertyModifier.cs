/*
 * Texture property modifier whose property name falls back to "_MainTex" when it is empty on
 * validation.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Materials
{
	[RequireComponent(typeof(MaterialPropertyModifier))]
	public class MaterialTexturePropertyModifier : MaterialPropertyModifier<Texture>
	{
		protected override void OnValidate()
		{
			if(string.IsNullOrEmpty(propertyName))
				propertyName = "_MainTex";
		}
	}
}
