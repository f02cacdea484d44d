/*
 * Converts Vector2, Vector3, Vector4 and Quaternion to and from compact JSON float arrays: [x,y],
 * [x,y,z] and [x,y,z,w]. Quaternion uses the same layout as Vector4.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace RENNOTIA.Json
{
	public class VectorConverter : JsonConverter
	{
		public VectorConverter()
		{
		}

		public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
		{
			var type = value.GetType();
			writer.WriteStartArray();
			if (type == typeof(Vector2))
			{
				var v = (Vector2)value;
				writer.WriteValue(v.x);
				writer.WriteValue(v.y);
			}
			else if (type == typeof(Vector3))
			{
				var v = (Vector3)value;
				writer.WriteValue(v.x);
				writer.WriteValue(v.y);
				writer.WriteValue(v.z);
			}
			else if (type == typeof(Vector4))
			{
				var v = (Vector4)value;
				writer.WriteValue(v.x);
				writer.WriteValue(v.y);
				writer.WriteValue(v.z);
				writer.WriteValue(v.w);
			}
			else if (type == typeof(Quaternion))
			{
				var v = (Quaternion)value;
				writer.WriteValue(v.x);
				writer.WriteValue(v.y);
				writer.WriteValue(v.z);
				writer.WriteValue(v.w);
			}
			writer.WriteEndArray();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
		{
			// Force read past the array start
			reader.Read();

			// Expects the reader to start on the StartArray token. Convert.ToSingle accepts both
			// the Int64 that a JSON 1 yields and the double that a JSON 1.5 yields.
			float x = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
			reader.Read();
			float y = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);

			if (objectType == typeof(Vector2))
			{
				// Reading once more leaves the reader on EndArray, where Newtonsoft expects a
				// converter to stop; for [1,2] the tokens visited are StartArray, 1, 2 and
				// EndArray.
				reader.Read();
				return new Vector2(x, y);
			}

			reader.Read();
			float z = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
			if (objectType == typeof(Vector3))
			{
				reader.Read();
				return new Vector3(x, y, z);
			}

			reader.Read();
			float w = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);

			reader.Read();
			// force the array to end

			if (objectType == typeof(Vector4))
			{
				return new Vector4(x, y, z, w);
			}
			else if (objectType == typeof(Quaternion))
			{
				return new Quaternion(x, y, z, w);
			}
			// Reached only for a type outside the four that CanConvert accepts.
			return null;
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Vector2) || objectType == typeof(Vector3) || objectType == typeof(Vector4) || objectType == typeof(Quaternion);
		}
	}
}
