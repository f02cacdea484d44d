/*
 * Gives each managed renderer its own copy of one material slot and edits properties on those
 * copies. Awake creates a MaterialState per renderer, each with fresh property data generated from
 * the bindings, and indexes the states by renderer. The update methods set a value on every state
 * and apply it, which swaps the instanced material into the slot the first time. The reset methods
 * restore values read from the original material.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.GFX.Materials
{
	/// <summary>
	/// A Component that uses a centralized system for changing the properties of a Material.<para />
	/// The purpose of this Component is to provide a cleaner way for handling Materials with which Material Properties need to be changed but not the Materials themselves.<para />
	/// The best examples of this strategy are Materials like Lens Flare Materials, in which all flares use a single Material, but each flare needs `Color` to be changed for the light.
	/// </summary>
	public class MaterialPropertyModifier : MonoBehaviour
	{
		[SerializeField]
		private Renderer[] managedRenderers;
		private List<Renderer> _internalManagedRenderers;
		[Tooltip("If TRUE, this Component will manage all Renderers within the child hierarchy of all managed Renderers.")]
		[SerializeField]
		private bool recursive = true;
		/// <summary>
		/// Index into each renderer's sharedMaterials. A renderer without that slot gets a state
		/// with no properties, so name lookups on that state throw.
		/// </summary>
		[SerializeField]
		private int targetMaterialID;

		[SerializeField]
		private MaterialPropertyBinding[] properties;

		private List<MaterialState> _materialStates;
		private Dictionary<Renderer, MaterialState> _rendererToStateMap;

		#region Unity Methods
		private void Awake()
		{
			_materialStates = new List<MaterialState>();
			_rendererToStateMap = new Dictionary<Renderer, MaterialState>();
			_internalManagedRenderers = new List<Renderer>();

			if (recursive)
			{
				for (int i = 0; i < managedRenderers.Length; i++)
				{
					// Includes each managed renderer itself and its inactive children. A renderer
					// reached from two managed roots is added to the map twice, and Dictionary.Add
					// throws.
					Renderer[] childRenderers = managedRenderers[i].GetComponentsInChildren<Renderer>(true);
					for (int x = 0; x < childRenderers.Length; x++)
					{
						BindMaterialStateToRenderer(childRenderers[x]);
					}
				}
			}
			else
			{
				_internalManagedRenderers = new List<Renderer>(managedRenderers.Length);
				for (int i = 0; i < managedRenderers.Length; i++)
				{
					BindMaterialStateToRenderer(managedRenderers[i]);
				}
			}
		}

		private void BindMaterialStateToRenderer(Renderer renderer)
		{
			// Generated for each renderer so that values set on one renderer's state do not carry
			// over to another.
			MaterialPropertyData[] properties = new MaterialPropertyData[this.properties.Length];
			for (int p = 0; p < properties.Length; p++)
			{
				properties[p] = this.properties[p].GenerateProperty();
			}

			_internalManagedRenderers.Add(renderer);

			MaterialState state = new MaterialState(renderer, targetMaterialID, properties);

			_materialStates.Add(state);
			_rendererToStateMap.Add(renderer, state);
		}
		#endregion

		#region On Demand Methods
		/// <summary>
		/// Restores values from the original material and puts the original back on the renderer. A
		/// renderer that is not managed throws KeyNotFoundException.
		/// </summary>
		public void ResetMaterial(Renderer renderer)
		{
			_rendererToStateMap[renderer].Reset();
		}
		public MaterialState GetMaterialState(Renderer renderer)
		{
			return _rendererToStateMap[renderer];
		}
		public void ResetProperty(Renderer renderer, int propertyID)
		{
			_rendererToStateMap[renderer].ResetProperty(propertyID);
		}
		public void ResetProperty(Renderer renderer, string propertyName)
		{
			_rendererToStateMap[renderer].ResetProperty(propertyName);
		}
		public void ResetAllMaterials()
		{
			for (int i = 0; i < _materialStates.Count; i++)
				_materialStates[i].Reset();
		}
		#endregion

		#region Apply
		public void ApplyAll()
		{
			for (int i = 0; i < _materialStates.Count; i++)
			{
				_materialStates[i].Apply();
			}
		}
		public void Apply(Renderer renderer)
		{
			_rendererToStateMap[renderer].Apply();
		}
		#endregion

		#region Update Properties
		public void UpdatePropertyOfAll(string propertyName, Color value) { UpdatePropertyOfAll<Color>(propertyName, value); }
		public void UpdatePropertyOfAll(string propertyName, float value) { UpdatePropertyOfAll<float>(propertyName, value); }
		public void UpdatePropertyOfAll(string propertyName, Vector4 value) { UpdatePropertyOfAll<Vector4>(propertyName, value); }
		/// <summary>
		/// Kept separate from the generic method because keyword data derives from
		/// MaterialPropertyData, not from MaterialPropertyData&lt;bool&gt;.
		/// </summary>
		public void UpdateKeywordOfAll(string propertyName, bool value)
		{
			for (int i = 0; i < _materialStates.Count; i++)
			{
				_materialStates[i].GetPropertyByName<MaterialKeywordPropertyData>(propertyName).SetValue(value);
				_materialStates[i].ApplyProperty(propertyName);
			}
		}
		public void UpdatePropertyOfAll(string propertyName, Texture value) { UpdatePropertyOfAll<Texture>(propertyName, value); }
		/// <summary>
		/// T must match the binding's data type: UpdatePropertyOfAll("_Color", 1f) on a Color
		/// binding throws InvalidCastException, and a name with no binding throws
		/// KeyNotFoundException.
		/// </summary>
		public void UpdatePropertyOfAll<T>(string propertyName, T value)
		{
			for (int i = 0; i < _materialStates.Count; i++)
			{
				_materialStates[i].GetPropertyByName<MaterialPropertyData<T>>(propertyName).SetValue(value);
				_materialStates[i].ApplyProperty(propertyName);
			}
		}
		#endregion

	}
}
