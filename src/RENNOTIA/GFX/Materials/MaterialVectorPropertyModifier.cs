/*
 * Vector property modifier whose property name falls back to "_VectorProperty" when it is empty on
 * validation.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Materials
{
	[RequireComponent(typeof(MaterialPropertyModifier))]
	public class MaterialVectorPropertyModifier : MaterialPropertyModifier<Vector4>
	{
		protected override void OnValidate()
		{
			if(string.IsNullOrEmpty(propertyName))
				propertyName = "_VectorProperty";
		}
	}
}
