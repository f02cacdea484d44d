/*
 * Declares ShaderInfo, a class with no fields or methods, in the shaders namespace.
 */
using RENNOTIA.Core;
using RENNOTIA.GFX;
using UnityEngine;


namespace RENNOTIA.GFX.Shaders
{
	public class ShaderInfo
	{
	}
}
