using UnityEngine;

namespace RENNOTIA.GFX.Materials
{
	/// <summary>
	/// The base class to derive `Material Property Modifier`s from.<para/>
	/// Useful for allowing Gameplay targetting of objects without them having to be a SpriteRenderer/Renderer type to get/set their material property values.
	/// </summary>
	public abstract class MaterialPropertyModifier<T> : MonoBehaviour
	{
		/// <summary>
		/// Fetched in Awake from the same GameObject; all writes go through it.
		/// </summary>
		protected MaterialPropertyModifier modifier;

		[SerializeField]
		protected string propertyName;
		public T value;


		#region Unity Methods
		protected virtual void Awake()
		{
			modifier = Assert.GetComponent<MaterialPropertyModifier>(this, Assert.Pragma.Error);
		}
		protected abstract void OnValidate();
		#endregion

		#region Methods
		/// <summary>
		/// Needs a binding named propertyName whose type matches T on the MaterialPropertyModifier,
		/// or the update throws.
		/// </summary>
		public virtual void Apply()
		{
			modifier.UpdatePropertyOfAll<T>(propertyName, value);
		}
		#endregion
	}
}
