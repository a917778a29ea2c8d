// Stand-in for the Unity engine's JsonUtility: the fields the engine serializes (public or [SerializeField], not
// static, readonly or [NonSerialized]) of numbers, bools, strings, enums, arrays, List<T> and nested [Serializable]
// classes and structs, to and from JSON. Malformed JSON raises ArgumentException, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			var sb = new StringBuilder();
			WriteObject(sb, obj);
			return sb.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			object tree;
			try { int at = 0; tree = Parse(json, ref at); Space(json, ref at); if (at != json.Length) throw Error("trailing characters"); }
			catch (IndexOutOfRangeException) { throw Error("unexpected end"); }
			if (!(tree is Dictionary<string, object> fields)) throw new ArgumentException("JSON must represent an object type.");
			try { return Fill(Activator.CreateInstance(type, true), fields); }
			catch (Exception e) when (!(e is ArgumentException)) { throw new ArgumentException("JSON value does not fit the fields of " + type.Name, e); }
		}

		static IEnumerable<FieldInfo> Serialized(Type type)
		{
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !(typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly); t = t.BaseType)
				chain.Insert(0, t);
			return chain.SelectMany(t => t.GetFields(Fields)).Where(f => CoreClone.IsSerialized(f) && Supported(f.FieldType));
		}

		static Type Element(Type t)
		{
			return t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}
		static bool Nested(Type t) { return !t.IsPrimitive && !t.IsEnum && Nullable.GetUnderlyingType(t) == null && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && Element(t) == null && (t.IsSerializable || (t.IsValueType && t.Assembly == typeof(Object).Assembly)); }
		static bool Supported(Type t) { Type e = Element(t); return e != null ? Element(e) == null && Supported(e) : t.IsPrimitive || t.IsEnum || t == typeof(string) || Nested(t); }

		// ---- writing ----
		static void WriteObject(StringBuilder sb, object obj)
		{
			sb.Append('{');
			bool first = true;
			// Fields come from the runtime type, also for nested values. Unity writes a nested
			// value by the field's declared type, so a subclass instance in a base-class field
			// writes extra fields here that Unity leaves out.
			foreach (FieldInfo f in Serialized(obj.GetType()))
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, f.Name);
				sb.Append(':');
				WriteValue(sb, f.GetValue(obj), f.FieldType);
			}
			sb.Append('}');
		}

		/// <summary>
		/// No nesting limit here. A class that holds a field of its own type recurses without end,
		/// since a null nested value is written with defaults. Unity stops at a serialization depth
		/// of 10.
		/// </summary>
		static void WriteValue(StringBuilder sb, object v, Type type)
		{
			Type element = Element(type);
			if (element != null)
			{
				sb.Append('[');
				int i = 0;
				if (v != null) foreach (object item in (IEnumerable)v) { if (i++ > 0) sb.Append(','); WriteValue(sb, item, element); }
				sb.Append(']');
			}
			else if (type == typeof(string)) WriteString(sb, (string)v ?? "");
			else if (type == typeof(bool)) sb.Append((bool)v ? "true" : "false");
			else if (type == typeof(float)) sb.Append(((float)v).ToString("R", Inv));
			else if (type == typeof(double)) sb.Append(((double)v).ToString("R", Inv));
			else if (type == typeof(char)) sb.Append((int)(char)v);
			else if (type.IsEnum) sb.Append(System.Convert.ToInt64(v, Inv));
			else if (type.IsPrimitive) sb.Append(System.Convert.ToString(v, Inv));
			else WriteObject(sb, v ?? Activator.CreateInstance(type, true));   // a null nested class is written with its defaults
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c == '\n') sb.Append("\\n");
				else if (c == '\r') sb.Append("\\r");
				else if (c == '\t') sb.Append("\\t");
				else if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}

		// ---- reading: a tree of Dictionary / List / string / Number / bool / null, then the fields from it ----
		sealed class Number { public string Text; }

		static object Fill(object target, Dictionary<string, object> fields)
		{
			foreach (FieldInfo f in Serialized(target.GetType()))
				if (fields.TryGetValue(f.Name, out object node)) f.SetValue(target, FromNode(node, f.FieldType, f.GetValue(target)));
			return target;
		}

		static object FromNode(object node, Type type, object current)
		{
			Type element = Element(type);
			if (element != null)
			{
				var items = (node as List<object> ?? new List<object>()).Select(n => FromNode(n, element, null)).ToList();
				if (type.IsArray) { Array a = Array.CreateInstance(element, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in items) list.Add(item);
				return list;
			}
			if (type == typeof(string)) return node is string s ? s : node is Number n ? n.Text : node is bool b ? (b ? "true" : "false") : current;
			if (type == typeof(bool)) return node is bool v ? v : current ?? false;
			if (Nested(type))
				return node is Dictionary<string, object> d ? Fill(current ?? Activator.CreateInstance(type, true), d) : current ?? Activator.CreateInstance(type, true);
			if (type.IsEnum && node is string name) return Enum.Parse(type, name);
			if (!(node is Number num)) return current ?? Activator.CreateInstance(type);
			if (type == typeof(float) || type == typeof(double)) return System.Convert.ChangeType(double.Parse(num.Text, NumberStyles.Float, Inv), type, Inv);
			decimal value = Math.Truncate(decimal.Parse(num.Text, NumberStyles.Float, Inv));
			if (type.IsEnum) return Enum.ToObject(type, (long)value);
			if (type == typeof(char)) return (char)(ushort)value;
			return System.Convert.ChangeType(value, type, Inv);
		}

		static ArgumentException Error(string what) { return new ArgumentException("JSON parse error: " + what + "."); }

		static void Space(string s, ref int at) { while (at < s.Length && char.IsWhiteSpace(s[at])) at++; }

		static object Parse(string s, ref int at)
		{
			Space(s, ref at);
			char c = s[at];
			if (c == '{')
			{
				var d = new Dictionary<string, object>();
				at++; Space(s, ref at);
				if (s[at] == '}') { at++; return d; }
				while (true)
				{
					Space(s, ref at);
					if (s[at] != '"') throw Error("missing a name for object member");
					string key = ParseString(s, ref at);
					Space(s, ref at);
					if (s[at++] != ':') throw Error("missing a colon after a name of object member");
					d[key] = Parse(s, ref at);
					Space(s, ref at);
					if (s[at] == ',') { at++; continue; }
					if (s[at++] == '}') return d;
					throw Error("missing a comma or '}' after an object member");
				}
			}
			if (c == '[')
			{
				var list = new List<object>();
				at++; Space(s, ref at);
				if (s[at] == ']') { at++; return list; }
				while (true)
				{
					list.Add(Parse(s, ref at));
					Space(s, ref at);
					if (s[at] == ',') { at++; continue; }
					if (s[at++] == ']') return list;
					throw Error("missing a comma or ']' after an array element");
				}
			}
			if (c == '"') return ParseString(s, ref at);
			foreach (var lit in new[] { new KeyValuePair<string, object>("true", true), new KeyValuePair<string, object>("false", false), new KeyValuePair<string, object>("null", null) })
				if (string.CompareOrdinal(s, at, lit.Key, 0, lit.Key.Length) == 0) { at += lit.Key.Length; return lit.Value; }
			int start = at;
			while (at < s.Length && "+-0123456789.eE".IndexOf(s[at]) >= 0) at++;
			string text = s.Substring(start, at - start);
			if (text.Length == 0 || !double.TryParse(text, NumberStyles.Float, Inv, out _)) throw Error("invalid value");
			return new Number { Text = text };
		}

		static string ParseString(string s, ref int at)
		{
			var sb = new StringBuilder();
			for (at++; ; at++)
			{
				char c = s[at];
				if (c == '"') { at++; return sb.ToString(); }
				if (c != '\\') { sb.Append(c); continue; }
				c = s[++at];
				switch (c)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						if (!ushort.TryParse(s.Substring(at + 1, 4), NumberStyles.HexNumber, Inv, out ushort u)) throw Error("invalid escape");
						sb.Append((char)u); at += 4; break;
					default: sb.Append(c); break;
				}
			}
		}
	}
}
