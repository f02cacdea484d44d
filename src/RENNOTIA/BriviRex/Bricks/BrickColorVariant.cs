/*
 * Applies a numeric color variant to every collected child mesh and stores the id as the brick's
 * material id. The child list is filled by Collect, which Reset also runs.
 */
using LEGO;
using RENNOTIA.BriviRex.GFX;
using UnityEngine;

namespace RENNOTIA.BriviRex.Bricks
{
	public class BrickColorVariant : MonoBehaviour
	{
		private BaseBrick baseBrick;
		[SerializeField] private MeshColorVariant[] meshVariants;
		
		[SerializeField]
		private int currentVariant = 1;

		/// <summary>
		/// The currently applied color variant.
		/// </summary>
		public int CurrentVariant {
			get {
				return currentVariant;
			}
		}

		public void Collect()
		{
			meshVariants = GetComponentsInChildren<MeshColorVariant>();
		}

		public void LoadVariants(int id)
		{
			if (baseBrick == null) {
				baseBrick = GetComponent<BaseBrick>();
			}

			baseBrick.materialId = id;

			// Child meshes look variants up by string key, so an id of 3 becomes "3".
			var targetId = "" + id;
			for (var i = 0; i < meshVariants.Length; i++)
			{
				meshVariants[i].LoadVariant(targetId);
			}

			currentVariant = id;
		}

		private void Reset()
		{
			Collect();
		}

		[ContextMenu("Random Variant")]
		private void RandomColor()
		{
			// Only the first mesh's keys are sampled, and the chosen key is then applied to every
			// mesh.
			var randomIndex = Random.Range(0, meshVariants[0].Count);
			LoadVariants(meshVariants[0].variants.GetKeyAsInt(randomIndex));
		}

		[ContextMenu("Reconnect Variants")]
		internal void Reconnect()
		{
			for (var i = 0; i < meshVariants.Length; i++)
			{
				meshVariants[i].LoadVariant(MeshColorVariant.DEFAULT_STRING_ID);
				currentVariant = 1;
			}
		}
	}
}
