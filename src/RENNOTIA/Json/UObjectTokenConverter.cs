/*
 * Both writing and reading go through the Config property, which looks up the IJsonConfig again on
 * each use. A config that is registered or replaced later takes effect on the next call.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Json
{
	/// <summary>
	/// Writes a UnityEngine.Object of a type in the registered IJsonConfig's ResolveTypes as its
	/// resolver's token (a string) and reads it back through the resolver. Without a registered
	/// config it converts nothing.
	/// </summary>
	public class UObjectTokenConverter : JsonConverter
	{
		public UObjectTokenConverter()
		{
		}

		static IJsonConfig Config
		{
			get
			{
				IJsonConfig config;
				// A config without a resolver or a type set counts as absent, so CanConvert
				// returns false for every type.
				return Services.TryLocate(out config) && config.Resolver != null && config.ResolveTypes != null ? config : null;
			}
		}

		public override bool CanConvert(Type objectType)
		{
			var config = Config;
			return config != null && typeof(UnityEngine.Object).IsAssignableFrom(objectType)
				&& config.ResolveTypes.Any(t => t.IsAssignableFrom(objectType));
		}

		public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
		{
			var obj = value as UnityEngine.Object;
			string token = obj != null ? Config.Resolver.ObjectToToken(obj) : null;
			if (token == null && obj != null)
			{
				Debug.LogWarning($"No token for {obj.name} ({obj.GetType().Name}); written as null");
			}

			if (token == null)
			{
				writer.WriteNull();
			}
			else
			{
				writer.WriteValue(token);
			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
		{
			// A JSON null reads back as a null reference without asking the resolver.
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			// The token is read as invariant text whatever the JSON value's kind, so a numeric
			// value becomes its digits.
			var token = Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
			var obj = Config.Resolver.TokenToObject(token, objectType);
			if (obj == null)
			{
				Debug.LogWarning($"Token {token} resolves to no {objectType.Name}");
			}
			return obj;
		}
	}
}
