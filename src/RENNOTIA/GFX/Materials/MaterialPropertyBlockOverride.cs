/*
 * Holds one shared MaterialPropertyBlock and pushes it to a set of renderers without touching
 * their materials. Awake turns the serialized bindings into typed property data and indexes it by
 * binding, shader ID and name. OnEnable gathers the target renderers, and each Apply method writes
 * chosen values into the block, then assigns the block to every gathered renderer. OnDisable
 * clears the block and removes it from the renderers, while the property data keeps its values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.GFX.Materials
{
	public class MaterialPropertyBlockOverride : MonoBehaviour
	{
		[SerializeField]
		private Renderer[] managedRenderers;
		[Tooltip("If TRUE, this Component will manage all Renderers within the child hierarchy of all managed Renderers.")]
		[SerializeField]
		private bool recursive;

		[SerializeField]
		private MaterialPropertyBinding[] properties;

		private MaterialPropertyData[] propertyData;

		private MaterialPropertyBlock mpb;
		private List<Renderer> collectedRenderers;

		private Dictionary<MaterialPropertyBinding, MaterialPropertyData> bindingToDataMap;
		private Dictionary<int, MaterialPropertyData> propertyIDToDataMap;
		private Dictionary<string, MaterialPropertyData> propertyNameToDataMap;

		#region Unity Methods
		private void Awake()
		{
			bindingToDataMap = new Dictionary<MaterialPropertyBinding, MaterialPropertyData>();
			propertyNameToDataMap = new Dictionary<string, MaterialPropertyData>();
			propertyIDToDataMap = new Dictionary<int, MaterialPropertyData>();

			// Each binding, generated ID and name must be unique, since Dictionary.Add throws on a
			// duplicate. A binding type that GenerateProperty does not handle yields null, so
			// reading its id throws.
			propertyData = new MaterialPropertyData[properties.Length];
			for (int i = 0; i < propertyData.Length; i++)
			{
				propertyData[i] = properties[i].GenerateProperty();

				bindingToDataMap.Add(properties[i], propertyData[i]);
				propertyIDToDataMap.Add(propertyData[i].id, propertyData[i]);
				propertyNameToDataMap.Add(propertyData[i].name, propertyData[i]);
			}
		}
		private void OnEnable()
		{
			if(mpb == null)
				mpb = new MaterialPropertyBlock();

			// Rebuilt on each enable, so changes to the renderer hierarchy are picked up the next
			// time the component is enabled.
			collectedRenderers = new List<Renderer>();

			if (recursive)
			{
				for (int i = 0; i < managedRenderers.Length; i++)
				{
					// Renderers on inactive children are included too, as is each managed renderer
					// itself.
					collectedRenderers.AddRange(managedRenderers[i].GetComponentsInChildren<Renderer>(true));
				}
			}
			else
				collectedRenderers.AddRange(managedRenderers);

			for (int i = 0; i < collectedRenderers.Count; i++)
			{
				// The block may be empty here, as on first enable or after OnDisable cleared it.
				// Values show only after an Apply call.
				collectedRenderers[i].SetPropertyBlock(mpb);
			}
		}
		private void OnDisable()
		{
			if (mpb != null)
				mpb.Clear();
			// Values stay in propertyData, so ApplyAll after re-enabling writes them into the
			// cleared block again.
			for (int i = 0; i < collectedRenderers.Count; i++)
			{
				collectedRenderers[i].SetPropertyBlock(null);
			}
		}
		#endregion

		#region Apply
		/// <summary>
		/// An ID with no binding throws KeyNotFoundException, as does an unknown name in the
		/// overloads below.
		/// </summary>
		public void ApplyProperty(int propertyID)
		{
			ApplyProperty(propertyIDToDataMap[propertyID]);
		}
		public void ApplyProperty(string propertyName)
		{
			ApplyProperty(propertyNameToDataMap[propertyName]);
		}
		/// <summary>
		/// Every Apply variant writes into the block and then assigns it to all renderers.
		/// ApplyRange writes several values before a single pass over the renderers.
		/// </summary>
		public void ApplyProperty(MaterialPropertyData property)
		{
			property.Apply(mpb);
			__SetPropertyBlock();
		}
		public void ApplyAll()
		{
			for (int i = 0; i < propertyData.Length; i++)
			{
				propertyData[i].Apply(mpb);
			}
			__SetPropertyBlock();
		}
		public void ApplyRange(params string[] propertyNames)
		{
			for (int i = 0; i < propertyNames.Length; i++)
			{
				propertyNameToDataMap[propertyNames[i]].Apply(mpb);
			}
			__SetPropertyBlock();
		}
		public void ApplyRange(params int[] propertyIDs)
		{
			for (int i = 0; i < propertyIDs.Length; i++)
			{
				propertyIDToDataMap[propertyIDs[i]].Apply(mpb);
			}
			__SetPropertyBlock();
		}
		public void ApplyRange(params MaterialPropertyData[] data)
		{
			for (int i = 0; i < data.Length; i++)
			{
				data[i].Apply(mpb);
			}
			__SetPropertyBlock();
		}
		/// <summary>
		/// collectedRenderers is null until the first OnEnable, so no Apply method can run before
		/// it.
		/// </summary>
		internal void __SetPropertyBlock()
		{
			for (int i = 0; i < collectedRenderers.Count; i++)
			{
				collectedRenderers[i].SetPropertyBlock(mpb);
			}
		}
		#endregion

		#region Get Property
		public MaterialPropertyData GetProperty(int propertyID)
		{
			return propertyIDToDataMap[propertyID];
		}
		/// <summary>
		/// The cast throws InvalidCastException when T does not match the binding's type, for
		/// example when asking for MaterialFloatPropertyData on a Color binding.
		/// </summary>
		public T GetProperty<T>(int propertyID) where T : MaterialPropertyData
		{
			return (T)propertyIDToDataMap[propertyID];
		}
		public MaterialPropertyData GetProperty(string propertyName)
		{
			return propertyNameToDataMap[propertyName];
		}
		public T GetProperty<T>(string propertyName) where T : MaterialPropertyData
		{
			return (T)propertyNameToDataMap[propertyName];
		}

		#endregion

	}

	[Serializable]
	public class MaterialPropertyBinding
	{
		[SerializeField]
		private string name;
		[SerializeField]
		private MaterialPropertyType type;

		public string Name { get { return name; } }
		public MaterialPropertyType Type { get { return type; } }

		/// <summary>
		/// Maps the binding's enum value to a CLR type. Keyword maps to string, and any unlisted
		/// value maps to null.
		/// </summary>
		public static System.Type TypeOf(MaterialPropertyBinding property)
		{
			switch (property.type)
			{
				case MaterialPropertyType.Color:
					return typeof(Color);
				case MaterialPropertyType.Float:
					return typeof(float);
				case MaterialPropertyType.Matrix:
					return typeof(Matrix4x4);
				case MaterialPropertyType.Texture:
					return typeof(Texture);
				case MaterialPropertyType.Vector:
					return typeof(Vector4);
				case MaterialPropertyType.Keyword:
					return typeof(string);
				default:
					return null;
			}
		}

		/// <summary>
		/// Creates a new data object on each call, so every caller gets independent values.
		/// Unlisted types return null.
		/// </summary>
		public MaterialPropertyData GenerateProperty()
		{
			switch (type)
			{
				case MaterialPropertyType.Color:
					return new MaterialColorPropertyData(name);
				case MaterialPropertyType.Float:
					return new MaterialFloatPropertyData(name);
				case MaterialPropertyType.Matrix:
					return new MaterialMatrixPropertyData(name);
				case MaterialPropertyType.Texture:
					return new MaterialTexturePropertyData(name);
				case MaterialPropertyType.Vector:
					return new MaterialVectorPropertyData(name);
				case MaterialPropertyType.Keyword:
					return new MaterialKeywordPropertyData(name);
				default:
					return null;
			}
		}
	}
}
