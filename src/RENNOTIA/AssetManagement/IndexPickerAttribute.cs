/*
 * Base for editor attributes that restrict an index picker to one index GUID and a set of
 * categories, with optional type and label overrides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.AssetManagement
{
	/// <summary>
	/// Allows for defining a PropertyAttribute that can override default index picker layout in editor
	/// </summary>
	public abstract class IndexPickerAttribute : PropertyAttribute
	{
		public string IndexGuid;
		public Type TypeOverride;
		public int[] Categories;
		/// <summary>
		/// Built from Categories on the first read of CategorySet; Categories must be non-null
		/// then, and later changes to it are not reflected.
		/// </summary>
		private HashSet<int> _categorySet;
		public GUIContent PickerLabelOverride;
		public bool AcceptParentAssets;

		/// <summary>
		/// Wraps a single category in a one-element array.
		/// </summary>
		protected IndexPickerAttribute(string indexGuid, int category, Type typeOverride, string pickerLabelOverride, bool acceptParentAssets) : this(indexGuid, new[] {category}, typeOverride, pickerLabelOverride, acceptParentAssets)
		{
		}
		
		protected IndexPickerAttribute(string indexGuid, int[] categories, Type typeOverride, string pickerLabelOverride, bool acceptParentAssets)
		{
			IndexGuid = indexGuid;
			Categories = categories;
			TypeOverride = typeOverride;
			// Null or empty text leaves PickerLabelOverride null.
			if (!string.IsNullOrEmpty(pickerLabelOverride))
			{
				PickerLabelOverride = new GUIContent(pickerLabelOverride);
			}

			AcceptParentAssets = acceptParentAssets;
		}

		public HashSet<int> CategorySet => _categorySet ?? (_categorySet = new HashSet<int>(Categories));
	}
}
