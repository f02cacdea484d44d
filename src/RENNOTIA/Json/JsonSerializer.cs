/*
 * Wraps one Newtonsoft serializer whose settings are fixed in the constructor and reused by every
 * call. Strings and streams pass through a JsonTextReader or JsonTextWriter to that serializer,
 * and reads reject trailing content. Null members and members equal to their default are left out
 * on write. With polymorphic support on, type names and object references are also written, so
 * shared and derived objects survive a round trip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace RENNOTIA.Json
{
	public class JsonSerializer
	{
		private readonly Newtonsoft.Json.JsonSerializer _innerSerializer;

		/// <summary>
		/// The parameterless form keeps the default converters and polymorphic support; the bool
		/// form keeps the defaults and sets only polymorphism.
		/// </summary>
		public JsonSerializer() : this(null, true) { }
		public JsonSerializer(bool polymorphicSupport) : this(null, true, polymorphicSupport) { }

		public JsonSerializer(List<JsonConverter> converters, bool includeDefaultConverters, bool polymorphicSupport = true)
		{
			// Copies the caller's list so that appending the default converters never changes it;
			// capacity 2 fits exactly those two defaults.
			var mergedConverters = converters == null ?
				new List<JsonConverter>(2)
				: new List<JsonConverter>(converters);

			if (includeDefaultConverters)
			{
				mergedConverters.Add(new VectorConverter());
				mergedConverters.Add(new UObjectTokenConverter());
			}

			var settings = new JsonSerializerSettings
			{
				Converters = mergedConverters,
				ContractResolver = UnityContractResolver.Resolver,
				DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate,
				Error = ErrorEventHandler,
				NullValueHandling = NullValueHandling.Ignore,
			};

			if (polymorphicSupport)
			{
				settings.TypeNameHandling = TypeNameHandling.Auto;
				settings.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
				
				// Supplies a PerSerializerReferenceResolver in place of the library default, so
				// reference ids such as "1" and "2" come from its per-context counter.
				settings.ReferenceResolverProvider = () => new PerSerializerReferenceResolver();
			}

			_innerSerializer = Newtonsoft.Json.JsonSerializer.Create(settings);
		}

		public T DeserializeObject<T>(string value)
		{
			return (T)DeserializeObject(value, typeof(T));
		}

		public object DeserializeObject(string value, Type type)
		{
			var sr = new StringReader(value);
			object result;
			using (JsonReader jsonReader = new JsonTextReader(sr))
			{
				result = _innerSerializer.Deserialize(jsonReader, type);

				// One extra token is read past the root value. For "[1,2] 3" that token is the
				// integer and an exception is thrown; "[1,2]" alone ends the read, and a trailing
				// comment is allowed.
				if (jsonReader.Read() && jsonReader.TokenType != JsonToken.Comment)
				{
					throw new JsonSerializationException("Additional text found in JSON string after finishing deserializing object.");
				}
			}

			return result;
		}
		
		public T DeserializeObjectStream<T>(Stream stream)
		{
			return (T)DeserializeObjectStream(stream, typeof(T));
		}

		public object DeserializeObjectStream(Stream stream, Type type)
		{
			// Disposing the StreamReader also closes the caller's stream, so the stream can't be
			// read again after this returns.
			using (var sr = new StreamReader(stream))
			{
				using (JsonReader jsonReader = new JsonTextReader(sr))
				{
					var result = _innerSerializer.Deserialize(jsonReader, type);

					if (jsonReader.Read() && jsonReader.TokenType != JsonToken.Comment)
					{
						throw new JsonSerializationException("Additional text found in JSON string after finishing deserializing object.");
					}

					return result;
				}
			}
		}

		public string SerializeObject(object value, bool indent)
		{
			return SerializeObject(value, indent ? Formatting.Indented : Formatting.None);
		}

		private string SerializeObject(object value, Formatting formatting)
		{
			var sb = new StringBuilder(128);
			var sw = new StringWriter(sb, CultureInfo.InvariantCulture);
			using (var jsonWriter = new JsonTextWriter(sw))
			{
				jsonWriter.Formatting = formatting;

				_innerSerializer.Serialize(jsonWriter, value);
			}
			return sw.ToString();
		}

		public void SerializeObjectStream(Stream stream, object value, bool indent)
		{
			using (var sw = new StreamWriter(stream))
			{
				using (JsonWriter jsonWriter = new JsonTextWriter(sw))
				{
					jsonWriter.Formatting = indent ? Formatting.Indented : Formatting.None;
					_innerSerializer.Serialize(jsonWriter, value);
				}
			}
		}

		/// <summary>
		/// Only logs. Because it does not mark the error as handled, Newtonsoft still rethrows it
		/// to the caller.
		/// </summary>
		private static void ErrorEventHandler(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
		{
			Debug.LogError($"Json Serialization Error: {args.ErrorContext.Error.Message}");
		}
	}
}
