using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// JSON text to and from the MiniJson tables, through System.Text.Json. Objects are read as
/// MiniJsonHashtable, arrays as MiniJsonArrayList, numbers as double; bad input gives null. The
/// writer takes dictionaries, lists, strings, bools, numbers and null; anything else is written as
/// its string.
/// </summary>
public static class LKMiniJsonExtensions
{
	public static MiniJsonHashtable lkhashtableFromJson(this string json)
	{
		if (json == null) return null;
		try {
			using (JsonDocument doc = JsonDocument.Parse(json)) {
				return Read(doc.RootElement) as MiniJsonHashtable;
			}
		}
		catch (JsonException) {
			return null;
		}
	}

	public static string toJson(this MiniJsonHashtable ht)
	{
		MemoryStream ms = new MemoryStream();
		using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
			Write(w, ht);
		}
		return Encoding.UTF8.GetString(ms.ToArray());
	}

	static object Read(JsonElement e)
	{
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			MiniJsonHashtable ht = new MiniJsonHashtable();
			foreach (JsonProperty p in e.EnumerateObject()) ht[p.Name] = Read(p.Value);
			return ht;
		case JsonValueKind.Array:
			MiniJsonArrayList list = new MiniJsonArrayList();
			foreach (JsonElement i in e.EnumerateArray()) list.Add(Read(i));
			return list;
		case JsonValueKind.String: return e.GetString();
		case JsonValueKind.Number: return e.GetDouble();
		case JsonValueKind.True: return true;
		case JsonValueKind.False: return false;
		default: return null;
		}
	}

	static void Write(Utf8JsonWriter w, object v)
	{
		if (v == null) {
			w.WriteNullValue();
		} else if (v is string) {
			w.WriteStringValue((string)v);
		} else if (v is bool) {
			w.WriteBooleanValue((bool)v);
		} else if (v is IDictionary) {
			w.WriteStartObject();
			foreach (DictionaryEntry e in (IDictionary)v) {
				w.WritePropertyName(e.Key.ToString());
				Write(w, e.Value);
			}
			w.WriteEndObject();
		} else if (v is IList) {
			w.WriteStartArray();
			foreach (object o in (IList)v) Write(w, o);
			w.WriteEndArray();
		} else if (Type.GetTypeCode(v.GetType()) >= TypeCode.SByte && Type.GetTypeCode(v.GetType()) <= TypeCode.UInt64) {
			// Integers (and enums) as plain digits, other numbers in their shortest exact form.
			w.WriteRawValue(((IFormattable)v).ToString("D", CultureInfo.InvariantCulture));
		} else if (Type.GetTypeCode(v.GetType()) >= TypeCode.Single && Type.GetTypeCode(v.GetType()) <= TypeCode.Decimal) {
			w.WriteRawValue(((IFormattable)v).ToString(null, CultureInfo.InvariantCulture));
		} else {
			w.WriteStringValue(v.ToString());
		}
	}
}
