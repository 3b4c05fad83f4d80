using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// A small JSON reader and writer. Objects are read as MiniJsonHashtable, arrays as
/// MiniJsonArrayList, numbers as double; bad input gives null. The writer takes dictionaries,
/// lists, strings, bools, numbers (invariant culture) and null; anything else is written as its
/// string.
/// </summary>
public static class LKMiniJsonExtensions
{
	public static MiniJsonHashtable lkhashtableFromJson(this string json)
	{
		if (json == null) return null;
		int i = 0;
		object v;
		if (!ParseValue(json, ref i, out v)) return null;
		SkipWs(json, ref i);
		if (i != json.Length) return null;
		return v as MiniJsonHashtable;
	}

	public static string toJson(this MiniJsonHashtable ht)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, ht);
		return sb.ToString();
	}

	static void SkipWs(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
	}

	static bool Word(string s, ref int i, string w)
	{
		if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
		i += w.Length;
		return true;
	}

	static bool ParseValue(string s, ref int i, out object v)
	{
		v = null;
		SkipWs(s, ref i);
		if (i >= s.Length) return false;
		char c = s[i];
		if (c == '{' || c == '[') {
			char end = (c == '{') ? '}' : ']';
			MiniJsonHashtable ht = (c == '{') ? new MiniJsonHashtable() : null;
			MiniJsonArrayList list = (ht == null) ? new MiniJsonArrayList() : null;
			i++;
			SkipWs(s, ref i);
			if (i < s.Length && s[i] == end) {
				i++;
				v = (object)ht ?? list;
				return true;
			}
			for (;;) {
				string key = null;
				object item;
				if (ht != null) {
					SkipWs(s, ref i);
					if (!ParseString(s, ref i, out key)) return false;
					SkipWs(s, ref i);
					if (i >= s.Length || s[i++] != ':') return false;
				}
				if (!ParseValue(s, ref i, out item)) return false;
				if (ht != null) ht[key] = item;
				else list.Add(item);
				SkipWs(s, ref i);
				if (i >= s.Length) return false;
				c = s[i++];
				if (c == end) {
					v = (object)ht ?? list;
					return true;
				}
				if (c != ',') return false;
			}
		}
		if (c == '"') {
			string str;
			if (!ParseString(s, ref i, out str)) return false;
			v = str;
			return true;
		}
		if (Word(s, ref i, "true")) { v = true; return true; }
		if (Word(s, ref i, "false")) { v = false; return true; }
		if (Word(s, ref i, "null")) return true;

		int st = i;
		while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
		double d;
		if (i == st || !double.TryParse(s.Substring(st, i - st), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return false;
		v = d;
		return true;
	}

	static bool ParseString(string s, ref int i, out string str)
	{
		str = null;
		if (i >= s.Length || s[i] != '"') return false;
		StringBuilder sb = new StringBuilder();
		for (i++; i < s.Length; i++) {
			char c = s[i];
			if (c == '"') {
				i++;
				str = sb.ToString();
				return true;
			}
			if (c != '\\') {
				sb.Append(c);
				continue;
			}
			if (++i >= s.Length) return false;
			c = s[i];
			switch (c) {
			case 'b': sb.Append('\b'); break;
			case 'f': sb.Append('\f'); break;
			case 'n': sb.Append('\n'); break;
			case 'r': sb.Append('\r'); break;
			case 't': sb.Append('\t'); break;
			case '"': case '\\': case '/': sb.Append(c); break;
			case 'u':
				ushort u;
				if (i + 4 >= s.Length || !ushort.TryParse(s.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out u)) return false;
				sb.Append((char)u);
				i += 4;
				break;
			default: return false;
			}
		}
		return false;
	}

	static void Write(StringBuilder sb, object v)
	{
		if (v == null) {
			sb.Append("null");
			return;
		}
		if (v is string) {
			WriteString(sb, (string)v);
			return;
		}
		if (v is bool) {
			sb.Append((bool)v ? "true" : "false");
			return;
		}
		if (v is IDictionary) {
			bool first = true;
			sb.Append('{');
			foreach (DictionaryEntry e in (IDictionary)v) {
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, e.Key.ToString());
				sb.Append(':');
				Write(sb, e.Value);
			}
			sb.Append('}');
			return;
		}
		if (v is IList) {
			bool first = true;
			sb.Append('[');
			foreach (object o in (IList)v) {
				if (!first) sb.Append(',');
				first = false;
				Write(sb, o);
			}
			sb.Append(']');
			return;
		}
		// Integers (and enums) as plain digits, other numbers in their shortest exact form.
		TypeCode tc = Type.GetTypeCode(v.GetType());
		if (tc >= TypeCode.SByte && tc <= TypeCode.UInt64) sb.Append(((IFormattable)v).ToString("D", CultureInfo.InvariantCulture));
		else if (tc >= TypeCode.Single && tc <= TypeCode.Decimal) sb.Append(((IFormattable)v).ToString(null, CultureInfo.InvariantCulture));
		else WriteString(sb, v.ToString());
	}

	static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s) {
			switch (c) {
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			case '\b': sb.Append("\\b"); break;
			case '\f': sb.Append("\\f"); break;
			default:
				if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
				break;
			}
		}
		sb.Append('"');
	}
}
