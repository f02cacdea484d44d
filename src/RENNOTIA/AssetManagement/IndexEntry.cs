/*
 * A serialized index record pairing an asset path with GUID text and an integer category.
 */
using System;
using RENNOTIA.Core;

namespace RENNOTIA.AssetManagement
{
	
	[Serializable]
	public class IndexEntry
	{
		public string AssetPath;
		public string Guid;
		public int AssetCategory;

		public string ResourcePath => AssetDirectoryUtility.GetResourceRelativePath(AssetPath);

		public TEnum GetAssetEnum<TEnum>() where TEnum : struct, IConvertible
		{
			// Undefined numbers are not rejected: category 7 yields (TEnum)7.
			return (TEnum)Enum.ToObject(typeof(TEnum), AssetCategory);
		}
	}
}
