/*
 * Marker attribute for properties; it carries no data of its own.
 */
using UnityEngine;
using System;

namespace RENNOTIA.AssetManagement
{
	[AttributeUsage(AttributeTargets.Property)]
	public class IndexCategoryAttribute : PropertyAttribute
	{
	}
}
