// Stand-in for the GameSparks SDK's GSData, GSRequestData and GSEnumerable (GameSparks.Core): a
// JSON object held as a dictionary (strings, numbers as long/double, bools, nested objects as
// dictionaries, lists), read and written with the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
	public class GSData
	{
		readonly IDictionary<string, object> data;

		public GSData() : this(new Dictionary<string, object>()) { }

		public GSData(IDictionary<string, object> data)
		{
			this.data = data ?? new Dictionary<string, object>();
		}

		public IDictionary<string, object> BaseData { get { return data; } }

		public string JSON { get { return JsonConvert.SerializeObject(data); } }

		public override string ToString() { return JSON; }

		public bool ContainsKey(string key) { return data.ContainsKey(key); }

		object Value(string key)
		{
			object value;
			return data.TryGetValue(key, out value) ? value : null;
		}

		static bool IsNumber(object value)
		{
			return value is long || value is int || value is double || value is float;
		}

		public string GetString(string key) { return Value(key) as string; }

		public double? GetNumber(string key)
		{
			object value = Value(key);
			return IsNumber(value) ? Convert.ToDouble(value) : (double?)null;
		}

		public int? GetInt(string key)
		{
			double? n = GetNumber(key);
			return n.HasValue ? (int)n.Value : (int?)null;
		}

		public long? GetLong(string key)
		{
			double? n = GetNumber(key);
			return n.HasValue ? (long)n.Value : (long?)null;
		}

		public float? GetFloat(string key)
		{
			double? n = GetNumber(key);
			return n.HasValue ? (float)n.Value : (float?)null;
		}

		public bool? GetBoolean(string key)
		{
			object value = Value(key);
			return value is bool ? (bool)value : (bool?)null;
		}

		// Dates are kept as round-trip ("o") strings.
		public DateTime? GetDate(string key)
		{
			string s = GetString(key);
			DateTime d;
			if (s != null && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out d))
				return d;
			return null;
		}

		public GSData GetGSData(string key)
		{
			IDictionary<string, object> value = Value(key) as IDictionary<string, object>;
			return value == null ? null : new GSData(value);
		}

		List<object> GetList(string key) { return Value(key) as List<object>; }

		public List<GSData> GetGSDataList(string key)
		{
			List<object> list = GetList(key);
			return list == null ? null : list.Select(o => o is IDictionary<string, object> ? new GSData((IDictionary<string, object>)o) : null).ToList();
		}

		public List<GSData> GetObjectList(string key) { return GetGSDataList(key); }

		public List<string> GetStringList(string key)
		{
			List<object> list = GetList(key);
			return list == null ? null : list.Select(o => o as string).ToList();
		}

		public List<int> GetIntList(string key)
		{
			List<object> list = GetList(key);
			return list == null ? null : list.Select(o => IsNumber(o) ? Convert.ToInt32(o) : 0).ToList();
		}

		public List<float> GetFloatList(string key)
		{
			List<object> list = GetList(key);
			return list == null ? null : list.Select(o => IsNumber(o) ? Convert.ToSingle(o) : 0f).ToList();
		}

		// Reads JSON text into the dictionary form above.
		internal static GSData FromJSON(string json)
		{
			JsonReader reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None };
			return new GSData((IDictionary<string, object>)Plain(JToken.ReadFrom(reader)));
		}

		static object Plain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties())
						d[p.Name] = Plain(p.Value);
					return d;
				case JTokenType.Array:
					return token.Select(Plain).ToList();
				case JTokenType.Integer:
					return token.Value<long>();
				case JTokenType.Float:
					return token.Value<double>();
				case JTokenType.Boolean:
					return token.Value<bool>();
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return token.ToString();
			}
		}
	}

	public class GSRequestData : GSData
	{
		public GSRequestData() { }

		static object Store(object value)
		{
			GSData gs = value as GSData;
			if (gs != null)
				return gs.BaseData;
			IList list = value as IList;
			if (list != null)
				return list.Cast<object>().Select(Store).ToList();
			return value;
		}

		public GSRequestData Add(string key, object value)
		{
			BaseData[key] = Store(value);
			return this;
		}

		public GSRequestData AddString(string key, string value) { return Add(key, value); }
		public GSRequestData AddNumber(string key, long value) { return Add(key, value); }
		public GSRequestData AddNumber(string key, double value) { return Add(key, value); }
		public GSRequestData AddBoolean(string key, bool value) { return Add(key, value); }
		public GSRequestData AddDate(string key, DateTime value) { return Add(key, value.ToString("o", CultureInfo.InvariantCulture)); }
		public GSRequestData AddObject(string key, GSData value) { return Add(key, value); }
		public GSRequestData AddObjectList(string key, List<GSData> value) { return Add(key, value); }
		public GSRequestData AddStringList(string key, List<string> value) { return Add(key, value); }
		public GSRequestData AddNumberList(string key, List<int> value) { return Add(key, value); }
		public GSRequestData AddNumberList(string key, List<float> value) { return Add(key, value); }
	}

	// Wraps each raw entry of a list with the factory as it is enumerated; a missing list is empty.
	public class GSEnumerable<T> : IEnumerable<T>
	{
		readonly List<GSData> list;
		readonly Func<GSData, T> factory;

		public GSEnumerable(List<GSData> list, Func<GSData, T> factory)
		{
			this.list = list ?? new List<GSData>();
			this.factory = factory;
		}

		public IEnumerator<T> GetEnumerator()
		{
			foreach (GSData data in list)
				yield return factory(data);
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
