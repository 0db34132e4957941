/*
 * Writes a Unity Vector2 as a JSON object with x and y properties for Newtonsoft.Json; reading is
 * turned off, so the converter is used only for serialization.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class Vector2Converter : JsonConverter 
{
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		var vector = (Vector2)value;
		writer.WriteStartObject();
		writer.WritePropertyName("x");
		writer.WriteValue(vector.x);
		writer.WritePropertyName("y");
		writer.WriteValue(vector.y);
		writer.WriteEndObject();
	}

	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(Vector2);
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
	}

	/// <summary>
	/// Because this returns false, Json.NET never calls ReadJson and deserializes Vector2 without
	/// this converter.
	/// </summary>
	public override bool CanRead
	{
		get { return false; }
	}
}
