/*
 * Owns one material slot of one renderer, holding the original material, a copy made at
 * construction, and typed property data indexed by ID and name. Property writes go to the copy.
 * Any apply swaps the copy into the slot while the slot still holds the original, so the renderer
 * shows the original until the first apply. Reset reads values back from the original and restores
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RENNOTIA.Core;

namespace RENNOTIA.GFX.Materials
{
	public class MaterialState
	{
		private Notify Log = NotifyManager.GetInstance<MaterialState>();

		public readonly Material originalMaterial;
		public readonly Material instancedMaterial;
		public readonly Renderer renderer;
		public readonly int materialID;

		private MaterialPropertyData[] _properties;
		private Dictionary<int, MaterialPropertyData> _propertyIDToData = new Dictionary<int, MaterialPropertyData>();
		private Dictionary<string, MaterialPropertyData> _propertyNameToData = new Dictionary<string, MaterialPropertyData>();

		public Material CurrentMaterial { get { return renderer.sharedMaterials[materialID]; } }

		private const string INVALID_ID_LOG = "ID '{0}' is not a valid ID for Renderer '{1}'";

		public MaterialState(Renderer sourceRenderer, int materialID, MaterialPropertyData[] properties)
		{
			this.renderer = sourceRenderer;
			this.materialID = materialID;
			this._properties = properties;

			// Checked before sharedMaterials[materialID] is read. On failure both maps stay empty
			// and both materials stay null, so later lookups throw.
			if (!IsValidMaterialID())
			{
				Log.Error(renderer, INVALID_ID_LOG, materialID, renderer);
				return;
			}

			for (int i = 0; i < properties.Length; i++)
			{
				_propertyIDToData.Add(properties[i].id, properties[i]);
				_propertyNameToData.Add(properties[i].name, properties[i]);
			}

			originalMaterial = sourceRenderer.sharedMaterials[materialID];
			// The copy starts with every value of the original, so properties that are not bound
			// here look the same once it is swapped in.
			instancedMaterial = new Material(originalMaterial);
			instancedMaterial.name += " (Instance)";
		}

		/// <summary>
		/// Swaps the copy in without the original-material check the apply methods make, replacing
		/// whatever the slot holds.
		/// </summary>
		internal void __ApplyStateToSharedMaterialsArray()
		{
			if (IsValidMaterialID())
			{
				Material[] mats = renderer.sharedMaterials;
				mats[materialID] = instancedMaterial;
				renderer.sharedMaterials = mats;
			}
			else
			{
				Log.Error(renderer, INVALID_ID_LOG, materialID, renderer);
			}
		}

		private bool IsValidMaterialID()
		{
			// For a renderer with two materials, only 0 and 1 pass.
			return materialID > -1 && materialID < renderer.sharedMaterials.Length;
		}

		#region Properties

		#region Property Indexes
		public MaterialPropertyData this[int propertyID]
		{
			get { return _propertyIDToData[propertyID]; }
		}
		public MaterialPropertyData this[string propertyName]
		{
			get { return _propertyNameToData[propertyName]; }
		}
		#endregion

		#region Reset
		/// <summary>
		/// Resets and applies each property, which writes the original values into the copy and
		/// swaps the copy in. It then puts the original back, leaving the copy matching it.
		/// </summary>
		public void Reset()
		{
			for (int i = 0; i < _properties.Length; i++)
			{
				ResetProperty(_properties[i]);
			}
			AssignMaterialToRenderer(originalMaterial);
		}
		#endregion

		#region Apply
		public void Apply()
		{
			for (int i = 0; i < _properties.Length; i++)
			{
				_properties[i].Apply(instancedMaterial);
			}
			// Swaps only while the original is showing, so a material that other code set on the
			// slot is not overwritten.
			if(CurrentMaterial == originalMaterial)
				AssignMaterialToRenderer(instancedMaterial);
		}
		public void ApplyProperty(int propertyID)
		{
			ApplyProperty(_propertyIDToData[propertyID]);
		}
		public void ApplyProperty(string propertyName)
		{
			ApplyProperty(_propertyNameToData[propertyName]);
		}
		public void ApplyProperty(MaterialPropertyData data)
		{
			if (renderer.sharedMaterials[materialID] == originalMaterial)
			{
				AssignMaterialToRenderer(instancedMaterial);
			}
			data.Apply(instancedMaterial);
		}
		public void ApplyProperties(params MaterialPropertyData[] data)
		{
			if (renderer.sharedMaterials[materialID] == originalMaterial)
			{
				AssignMaterialToRenderer(instancedMaterial);
			}
			for (int i = 0; i < data.Length; i++)
			{
				data[i].Apply(instancedMaterial);
			}
		}
		/// <summary>
		/// The array is read, changed and written back whole, because changing an element of the
		/// returned array alone does not reach the renderer.
		/// </summary>
		private void AssignMaterialToRenderer(Material mat)
		{
			Material[] mats = renderer.sharedMaterials;
			mats[materialID] = mat;
			renderer.sharedMaterials = mats;
		}
		#endregion

		#region Get Property
		public MaterialPropertyData GetPropertyByID(int propertyID)
		{
			return _propertyIDToData[propertyID];
		}
		public T GetPropertyByID<T>(int propertyID) where T : MaterialPropertyData
		{
			return (T)_propertyIDToData[propertyID];
		}
		public MaterialPropertyData GetPropertyByName(string propertyName)
		{
			return _propertyNameToData[propertyName];
		}
		public T GetPropertyByName<T>(string propertyName) where T : MaterialPropertyData
		{
			return (T)_propertyNameToData[propertyName];
		}
		#endregion

		#region Reset Properties
		public void ResetProperty(int propertyID)
		{
			ResetProperty(GetPropertyByID(propertyID));
		}
		public void ResetProperty(string propertyName)
		{
			ResetProperty(GetPropertyByName(propertyName));
		}
		public void ResetProperty(MaterialPropertyData data)
		{
			ResetPropertyInternal(data);
			ApplyProperty(data);
		}
		/// <summary>
		/// Sets the data's value from the original, which the following apply then writes.
		/// </summary>
		private void ResetPropertyInternal(MaterialPropertyData data)
		{
			// Each case casts to the subclass matching Type and reads by ID, except keywords,
			// which are checked by name. Unlisted types leave the data unchanged.
			switch (data.Type)
			{
				case MaterialPropertyType.Color:
					((MaterialColorPropertyData)data).SetValue(originalMaterial.GetColor(data.id));
					break;
				case MaterialPropertyType.Float:
					((MaterialFloatPropertyData)data).SetValue(originalMaterial.GetFloat(data.id));
					break;
				case MaterialPropertyType.Matrix:
					((MaterialMatrixPropertyData)data).SetValue(originalMaterial.GetMatrix(data.id));
					break;
				case MaterialPropertyType.Texture:
					((MaterialTexturePropertyData)data).SetValue(originalMaterial.GetTexture(data.id));
					break;
				case MaterialPropertyType.Vector:
					((MaterialVectorPropertyData)data).SetValue(originalMaterial.GetVector(data.id));
					break;
				case MaterialPropertyType.Keyword:
					MaterialKeywordPropertyData keywordData = data as MaterialKeywordPropertyData;
					keywordData.SetValue(originalMaterial.IsKeywordEnabled(keywordData.name));
					break;
			}
		}
		/// <summary>
		/// Resets all values first and then applies them together, so the slot check runs once
		/// instead of once per property.
		/// </summary>
		public void ResetProperties(params MaterialPropertyData[] data)
		{
			for (int i = 0; i < data.Length; i++)
				ResetPropertyInternal(data[i]);
			ApplyProperties(data);
		}
		#endregion

		#endregion
	}
}
