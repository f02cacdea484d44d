/*
 * Pairs a RuntimePlatform with the PlatformDefinition to use on it. CompareTo treats two
 * configurations as a match only by platform, returning 0 or 1 and never -1.
 */
using System;
using UnityEngine;

namespace RENNOTIA.GFX.MultiPlatform
{
	public class PlatformConfiguration : ScriptableObject, IComparable<PlatformConfiguration>
	{
		public PlatformDefinition definition;
		public RuntimePlatform runtimePlatform;
		
		/// <summary>
		/// Not saved into the asset, so it exists only at runtime.
		/// </summary>
		[NonSerialized] public bool emulated;

		
		private string _emulatedString
		{
			get { return emulated ? " (Emulated)" : string.Empty; }
		}

		
		public int CompareTo(PlatformConfiguration key)
		{
			if (runtimePlatform != key.runtimePlatform)
			{
				return 1;
			}

			
			return 0;
		}
		public override string ToString()
		{
			// For example, an emulated Android entry prints "Android (Emulated)".
			return string.Format( "{0}{1}", runtimePlatform.ToString(), _emulatedString);
			
		}
	}
}
