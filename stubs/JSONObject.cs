// Stand-in for the JSONObject plugin: a small JSON tree (object, array, number, bool, string, null).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	private enum Kind { Null, Object, Array, Bool, Number, String }

	private Kind kind;
	private bool b;
	private double n;
	private string s;
	private readonly List<string> keys = new List<string>();
	private readonly List<JSONObject> list = new List<JSONObject>();

	private JSONObject(Kind k) { kind = k; }

	/// <summary>A new, empty JSON object.</summary>
	public static JSONObject obj { get { return new JSONObject(Kind.Object); } }
	/// <summary>A new JSON null.</summary>
	public static JSONObject nullJO { get { return new JSONObject(Kind.Null); } }

	public bool IsNull { get { return kind == Kind.Null; } }

	/// <summary>Parses JSON text; malformed text throws System.Text.Json.JsonException.</summary>
	public static JSONObject Create(string json)
	{
		using (JsonDocument doc = JsonDocument.Parse(json))
			return From(doc.RootElement);
	}

	private static JSONObject From(JsonElement e)
	{
		JSONObject j;
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				j = new JSONObject(Kind.Object);
				foreach (JsonProperty p in e.EnumerateObject()) j.Put(p.Name, From(p.Value));
				return j;
			case JsonValueKind.Array:
				j = new JSONObject(Kind.Array);
				foreach (JsonElement x in e.EnumerateArray()) j.list.Add(From(x));
				return j;
			case JsonValueKind.True: return Bool(true);
			case JsonValueKind.False: return Bool(false);
			case JsonValueKind.Number: return Number(e.GetDouble());
			case JsonValueKind.String: j = new JSONObject(Kind.String); j.s = e.GetString(); return j;
			default: return nullJO;
		}
	}

	internal static JSONObject Bool(bool v) { JSONObject j = new JSONObject(Kind.Bool); j.b = v; return j; }
	internal static JSONObject Number(double v) { JSONObject j = new JSONObject(Kind.Number); j.n = v; return j; }

	// Adds the field, or replaces it when the key is already there. A C# null is stored as JSON null.
	private void Put(string name, JSONObject value)
	{
		if (kind != Kind.Object) { kind = Kind.Object; keys.Clear(); list.Clear(); }
		if (value == null) value = nullJO;
		int i = keys.IndexOf(name);
		if (i >= 0) list[i] = value;
		else { keys.Add(name); list.Add(value); }
	}

	/// <summary>The field's value, or a JSON null when there is no such field.</summary>
	public JSONObject GetField(string name)
	{
		int i = kind == Kind.Object ? keys.IndexOf(name) : -1;
		return i >= 0 ? list[i] : nullJO;
	}

	/// <summary>Sets field to the field's bool; leaves it unchanged if missing or not a bool.</summary>
	public void GetField(ref bool field, string name)
	{
		JSONObject j = GetField(name);
		if (j.kind == Kind.Bool) field = j.b;
	}

	/// <summary>Sets field to the field's number; leaves it unchanged if missing or not a number.</summary>
	public void GetField(ref int field, string name)
	{
		JSONObject j = GetField(name);
		if (j.kind == Kind.Number) field = (int)j.n;
	}

	public void SetField(string name, JSONObject value) { Put(name, value); }
	public void SetField(string name, bool value) { Put(name, Bool(value)); }
	public void SetField(string name, int value) { Put(name, Number(value)); }
	public void AddField(string name, JSONObject value) { Put(name, value); }
	public void AddField(string name, int value) { Put(name, Number(value)); }

	internal static JSONObject ArrayOf<T>(T[] items, System.Func<T, JSONObject> make)
	{
		if (items == null) return nullJO;
		JSONObject j = new JSONObject(Kind.Array);
		foreach (T x in items) j.list.Add(make(x));
		return j;
	}

	// Array items read back; null when the value is not an array.
	internal static T[] ArrayFrom<T>(JSONObject j, System.Func<JSONObject, T> read)
	{
		if (j == null || j.kind != Kind.Array) return null;
		T[] r = new T[j.list.Count];
		for (int i = 0; i < r.Length; i++) r[i] = read(j.list[i]);
		return r;
	}

	internal bool AsBool() { return kind == Kind.Bool ? b : false; }
	internal int AsInt() { return kind == Kind.Number ? (int)n : 0; }

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Write(sb);
		return sb.ToString();
	}

	private void Write(StringBuilder sb)
	{
		switch (kind)
		{
			case Kind.Object:
				sb.Append('{');
				for (int i = 0; i < keys.Count; i++)
				{
					if (i > 0) sb.Append(',');
					sb.Append(JsonSerializer.Serialize(keys[i])).Append(':');
					list[i].Write(sb);
				}
				sb.Append('}');
				break;
			case Kind.Array:
				sb.Append('[');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0) sb.Append(',');
					list[i].Write(sb);
				}
				sb.Append(']');
				break;
			case Kind.Bool: sb.Append(b ? "true" : "false"); break;
			case Kind.Number:
				sb.Append(double.IsFinite(n) ? n.ToString("R", CultureInfo.InvariantCulture) : "null");
				break;
			case Kind.String: sb.Append(JsonSerializer.Serialize(s)); break;
			default: sb.Append("null"); break;
		}
	}
}

public static class JSONTemplates
{
	/// <summary>A JSON array of the values; a null array gives a JSON null.</summary>
	public static JSONObject ToArray(bool[] values) { return JSONObject.ArrayOf(values, JSONObject.Bool); }
	public static JSONObject ToArray(int[] values) { return JSONObject.ArrayOf(values, v => JSONObject.Number(v)); }
	/// <summary>The array's values; null when the value is not an array (e.g. a missing field).</summary>
	public static bool[] FromBoolArray(JSONObject array) { return JSONObject.ArrayFrom(array, j => j.AsBool()); }
	public static int[] FromIntArray(JSONObject array) { return JSONObject.ArrayFrom(array, j => j.AsInt()); }
}
