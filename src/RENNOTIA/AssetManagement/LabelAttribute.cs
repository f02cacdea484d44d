/*
 * Attribute that attaches a GUIContent label to a property.
 */
using System;
using UnityEngine;

namespace RENNOTIA.AssetManagement
{
	/// <summary>
	/// Shows a Label above the property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class LabelAttribute : Attribute
	{
		public LabelAttribute(string label) : this(new GUIContent(label))
		{
		}
		
		public LabelAttribute(GUIContent label)
		{
			Label = label;
		}

		public GUIContent Label { get; private set; }
		/// <summary>
		/// False only when the GUIContent constructor was given null; the string constructor always
		/// creates a GUIContent.
		/// </summary>
		public bool HasLabelDefined => Label != null;
	}
}
