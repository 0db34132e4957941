/*
 * Writes a Unity Vector3 as a JSON object with x, y and z properties for Newtonsoft.Json; reading
 * is turned off, so the converter serializes only.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class Vector3Converter : JsonConverter
{
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		var vector = (Vector3)value;
		writer.WriteStartObject();
		writer.WritePropertyName("x");
		writer.WriteValue(vector.x);
		writer.WritePropertyName("y");
		writer.WriteValue(vector.y);
		writer.WritePropertyName("z");
		writer.WriteValue(vector.z);
		writer.WriteEndObject();
	}

	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(Vector3);
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
	}

	/// <summary>
	/// Returning false makes Json.NET skip this converter when reading, so ReadJson is never
	/// reached by the serializer.
	/// </summary>
	public override bool CanRead
	{
		get { return false; }
	}
}
