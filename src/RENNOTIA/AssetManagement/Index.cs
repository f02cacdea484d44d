/*
 * Maps asset GUIDs to index entries and loads the matching assets through Unity's Resources API.
 * Entries is the serialized data, and OnAfterDeserialize rebuilds the GUID, asset path and
 * category lookups from it; every query reads those lookups. String GUIDs are parsed into Guid
 * values first, so empty or malformed text gives false, null or empty results rather than
 * exceptions. ObjectToToken and TokenToObject turn Unity objects into GUID tokens and back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using RENNOTIA.Core;
using RENNOTIA.Json;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.AssetManagement
{
	public class Index : ScriptableObject, ISerializationCallbackReceiver, IUObjectTokenResolver
	{

		public int Version;
		public List<IndexEntry> Entries;
		/// <summary>
		/// Rebuilt on deserialization and not serialized; each list keeps its entries in Entries
		/// order.
		/// </summary>
		public Dictionary<int, List<IndexEntry>> AssetTypeToAllEntries { get; private set; }

		/// <summary>
		/// Filled only by OnAfterDeserialize, so this and AssetPathToEntry are null until it has
		/// run.
		/// </summary>
		[NonSerialized] public Dictionary<Guid, IndexEntry> GuidToEntry;
		[NonSerialized] public Dictionary<string, IndexEntry> AssetPathToEntry;
		public UnityEvent Changed = new UnityEvent();

		private static readonly Notify Log = NotifyManager.GetInstance("RENNOTIA.AssetManagement");
		
		public void OnAfterDeserialize()
		{
			if (Entries == null)
			{
				Entries = new List<IndexEntry>();
			}

			GuidToEntry = new Dictionary<Guid, IndexEntry>();
			AssetPathToEntry = new Dictionary<string, IndexEntry>();
			AssetTypeToAllEntries = new Dictionary<int, List<IndexEntry>>();

			for (int i = 0; i < Entries.Count; ++i)
			{
				IndexEntry ie = Entries[i];
				try
				{
					// Parsing comes before any Add, so an entry with a malformed GUID is left out
					// of all three lookups and is only logged.
					Guid guid = new Guid(ie.Guid);
					GuidToEntry.Add(guid, ie);
					AssetPathToEntry.Add(ie.AssetPath, ie);

					if (!AssetTypeToAllEntries.TryGetValue(ie.AssetCategory, out List<IndexEntry> categoryEntries))
					{
						categoryEntries = new List<IndexEntry>();
						AssetTypeToAllEntries.Add(ie.AssetCategory, categoryEntries);
					}

					categoryEntries.Add(ie);
				}
				catch (FormatException)
				{
					Log.Warning(this, "Unable to parse assetGUID for {0} - {1}", Entries[i].AssetPath,
						Entries[i].Guid);
				}
			}
		}

		/// <summary>
		/// Nothing to write back: Entries is the serialized data and the lookups are derived from
		/// it.
		/// </summary>
		public void OnBeforeSerialize()
		{
		}

		public string GuidToResourcePath(Guid guid)
		{
			return TryGuidToIndexEntry(guid, out IndexEntry indexEntry) ? indexEntry.ResourcePath : string.Empty;
		}

		/// <summary>
		/// Null, empty or malformed text returns false with entry null; because the text is parsed,
		/// any format the Guid constructor accepts finds the same entry.
		/// </summary>
		public bool TryGuidToIndexEntry(string guid, out IndexEntry entry)
		{
			entry = null;
			if (string.IsNullOrEmpty(guid))
			{
				return false;
			}
			
			Guid parsedGuid;
			try
			{
				parsedGuid = new Guid(guid);
			}
			catch (FormatException)
			{
				return false;
			}

			return GuidToEntry.TryGetValue(parsedGuid, out entry);
		}
		
		public bool TryGuidToIndexEntry(Guid guid, out IndexEntry entry)
		{
			return GuidToEntry.TryGetValue(guid, out entry);
		}
		
		public string GuidToResourcePath(string guid)
		{
			return TryGuidToIndexEntry(guid, out IndexEntry indexEntry) ? indexEntry.ResourcePath : string.Empty;
		}

		/// <summary>
		/// If GetFileNameWithoutExtension throws ArgumentException, the whole path or placeholder
		/// text is returned; otherwise "Items/Sword" becomes "Sword".
		/// </summary>
		public string GuidToResourceFilenameDebug(string guid)
		{
			string path = GuidToResourcePathDebug(guid);
			string filename = path;
			try
			{
				filename = Path.GetFileNameWithoutExtension(path);
			}
			catch (ArgumentException) { }

			return filename;
		}

		/// <summary>
		/// Each failure case returns its own placeholder text, so a log shows why no path was
		/// found.
		/// </summary>
		public string GuidToResourcePathDebug(string guid)
		{
			if (string.IsNullOrEmpty(guid))
			{
				return "<null or empty guid>";
			}

			Guid parsedGuid;
			try
			{
				parsedGuid = new Guid(guid);
			}
			catch (FormatException)
			{
				return "<invalid guid format>";
			}

			if (!GuidToEntry.TryGetValue(parsedGuid, out _))
			{
				return $"<guid:{guid} not found in index>";
			}
			string resourcePath = GuidToEntry[parsedGuid].ResourcePath;
			
			return !string.IsNullOrEmpty(resourcePath) ? resourcePath : $"<guid:{guid} path empty>";
		}

		public bool GuidExists(string guid)
		{
			if (string.IsNullOrEmpty(guid))
			{
				return false;
			}

			Guid parsedGuid;
			try
			{
				parsedGuid = new Guid(guid);
			}
			catch (FormatException)
			{
				return false;
			}

			return GuidToEntry.ContainsKey(parsedGuid);
		}
		
		public bool GuidExists(Guid guid)
		{
			return GuidToEntry.ContainsKey(guid);
		}

		public bool ValidateGuid(string guid, int assetCategory)
		{
			// True only when the GUID resolves and the entry's category equals the given one; an
			// unknown GUID is false for any category.
			return TryGuidToIndexEntry(guid, out IndexEntry indexEntry) && assetCategory == indexEntry.AssetCategory;
		}

		public bool ValidateGuid(string guid, IConvertible assetCategory)
		{
			// Lets an enum value stand in for the category; ToInt32 makes it compare by its
			// underlying number.
			return ValidateGuid(guid, assetCategory.ToInt32(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Stricter than the category check: it loads the resource and is true only when a TObject
		/// is found at the entry's path.
		/// </summary>
		public bool ValidateGuid<TObject>(string guid) where TObject : UnityEngine.Object
		{
			if (!TryGuidToIndexEntry(guid, out IndexEntry indexEntry))
			{
				return false;
			}

			if (string.IsNullOrEmpty(indexEntry.ResourcePath))
			{
				return false;
			}

			return Resources.Load<TObject>(indexEntry.ResourcePath) != null;
		}

		public TObject Load<TObject>(string guid) where TObject : UnityEngine.Object
		{
			return TryGuidToIndexEntry(guid, out IndexEntry indexEntry) ? Resources.Load<TObject>(indexEntry.ResourcePath) : null;
		}

		public TObject Load<TObject>(Guid guid) where TObject : UnityEngine.Object
		{
			return TryGuidToIndexEntry(guid, out IndexEntry indexEntry) ? Resources.Load<TObject>(indexEntry.ResourcePath) : null;
		}

		public List<IndexEntry> GetAssetsOfType(IConvertible assetCategory)
		{
			return GetAssetsOfType(assetCategory.ToInt32(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// A known category returns the stored list itself, so a caller's changes alter the index;
		/// an unknown one gets a new empty list.
		/// </summary>
		public List<IndexEntry> GetAssetsOfType(int assetCategory)
		{
			if (!AssetTypeToAllEntries.TryGetValue(assetCategory, out List<IndexEntry> entries))
			{
				entries = new List<IndexEntry>();
			}

			return entries;
		}

		public List<string> GetAssetPathsInPath(string path, int assetCategory)
		{
			List<string> assetPathsInPath = new List<string>();

			// A relative path is checked against the working directory; a missing folder logs a
			// warning and gives an empty result.
			if (!Directory.Exists(path))
			{
				Log.Warning("Path needs to be a folder {0}", path);
				return assetPathsInPath;
			}
			
			if (!AssetTypeToAllEntries.TryGetValue(assetCategory, out List<IndexEntry> entries))
			{
				return assetPathsInPath;
			}

			for (int i = 0; i < entries.Count; i++)
			{
				// Substring match on path plus "/": "Assets/Items" matches
				// "Assets/Items/Weapons/Axe.prefab" but not "Assets/ItemsOld/Bow.prefab".
				if (entries[i].AssetPath.Contains(path + "/"))
				{
					assetPathsInPath.Add(entries[i].AssetPath);
				}
			}
			
			return assetPathsInPath;
		}

		/// <summary>
		/// Token of an object: the guid of the entry whose resource loads that very object, or
		/// null when no entry does.
		/// </summary>
		public string ObjectToToken(UnityEngine.Object obj)
		{
			if (obj == null)
			{
				return null;
			}

			// Linear scan that loads every entry's resource to compare identity, so cost grows
			// with index size; the first match in dictionary order wins and its Guid text is
			// returned as stored.
			foreach (IndexEntry entry in GuidToEntry.Values)
			{
				string resourcePath = entry.ResourcePath;
				if (!string.IsNullOrEmpty(resourcePath) && Resources.Load<UnityEngine.Object>(resourcePath) == obj)
				{
					return entry.Guid;
				}
			}

			return null;
		}

		public UnityEngine.Object TokenToObject(string token, Type type)
		{
			UnityEngine.Object obj = Load<UnityEngine.Object>(token);
			// A loaded object of another type gives null, the same as an unknown token.
			return obj != null && type.IsInstanceOfType(obj) ? obj : null;
		}
	}
}
