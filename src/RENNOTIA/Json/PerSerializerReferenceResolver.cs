/*
 * Implements Newtonsoft's reference resolver for preserved references. The id-to-object table
 * lives in the active internal serializer's DefaultReferenceMappings, while id numbering is kept
 * here, with one counter per context object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Utilities;

namespace RENNOTIA.Json
{
	public class PerSerializerReferenceResolver : IReferenceResolver
	{
		private readonly Dictionary<object, int> _objectIdCounterByContext = new Dictionary<object, int>();

		public PerSerializerReferenceResolver()
		{
		}

		/// <summary>
		/// Only the library's internal serializer or its proxy is accepted as context. A proxy is
		/// unwrapped so that both reach the same table, and any other context throws.
		/// </summary>
		private BidirectionalDictionary<string, object> GetMappings(object context)
		{
			JsonSerializerInternalBase serializerInternalBase;
			if (context is JsonSerializerInternalBase)
			{
				serializerInternalBase = (JsonSerializerInternalBase)context;
			}
			else if (context is JsonSerializerProxy)
			{
				serializerInternalBase = ((JsonSerializerProxy)context).GetInternalSerializer();
			}
			else
			{
				throw new Exception("The DefaultReferenceResolver can only be used internally.");
			}
			return serializerInternalBase.DefaultReferenceMappings;
		}

		public object ResolveReference(object context, string reference)
		{
			object value;
			GetMappings(context).TryGetByFirst(reference, out value);
			return value;
		}

		public string GetReference(object context, object value)
		{
			BidirectionalDictionary<string, object> mappings = GetMappings(context);

			string reference;
			if (mappings.TryGetBySecond(value, out reference))
			{
				return reference;
			}

			int objectId;
			// An object already mapped reuses its id. Otherwise the context's counter is
			// incremented, so the first new object gets "1" and the next gets "2".
			if (_objectIdCounterByContext.TryGetValue(context, out objectId))
			{
				objectId++;
			}
			else
			{
				objectId = 1;
			}

			_objectIdCounterByContext[context] = objectId;

			reference = objectId.ToString(CultureInfo.InvariantCulture);

			mappings.Set(reference, value);

			return reference;
		}

		/// <summary>
		/// Used when reading: ties an id found in the JSON to the object built for it, so that
		/// ResolveReference with that id returns the object later.
		/// </summary>
		public void AddReference(object context, string reference, object value)
		{
			GetMappings(context).Set(reference, value);
		}

		public bool IsReferenced(object context, object value)
		{
			string tmp;
			return GetMappings(context).TryGetBySecond(value, out tmp);
		}
	}
}
