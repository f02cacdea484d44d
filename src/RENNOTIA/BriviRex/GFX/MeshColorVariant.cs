using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.BriviRex.GFX
{
	/// <summary>
	/// The colour variants of one mesh: each string id names a material that LoadVariant puts on
	/// the renderer of this GameObject.
	/// </summary>
	public class MeshColorVariant : MonoBehaviour
	{
		public const string DEFAULT_STRING_ID = "1";

		/// <summary>
		/// Serializable id -> material map (keys[i] goes with materials[i]).
		/// </summary>
		[Serializable]
		public class VariantMap
		{
			public List<string> keys = new List<string>();
			public List<Material> materials = new List<Material>();

			public int Count { get { return keys.Count; } }

			public int GetKeyAsInt(int index)
			{
				return int.Parse(keys[index]);
			}

			public Material Get(string key)
			{
				int index = keys.IndexOf(key);
				return index < 0 ? null : materials[index];
			}
		}

		public VariantMap variants = new VariantMap();

		public int Count { get { return variants.Count; } }

		/// <summary>
		/// An unknown id is logged and the current material stays.
		/// </summary>
		public void LoadVariant(string id)
		{
			Material material = variants.Get(id);
			if (material == null)
			{
				Debug.LogWarning(string.Format("'{0}' has no colour variant '{1}'.", name, id), this);
				return;
			}
			GetComponent<Renderer>().sharedMaterial = material;
		}
	}
}
