// Stands in for Unity's UnityEngine.JsonUtility: Unity's serializer rules (public and [SerializeField] fields; arrays, List<> and [Serializable] classes; enums as numbers; no properties or dictionaries), parsed with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const int MaxDepth = 10;
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (type == null) throw new ArgumentNullException("type");
			if (type.IsAbstract || typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			var obj = Create(type);
			Read(json, ref obj);
			return obj;
		}

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var stream = new MemoryStream();
			var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (var writer = new Utf8JsonWriter(stream, options)) WriteObject(writer, obj, 0);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Read(string json, ref object obj)
		{
			JsonDocument doc;
			try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
			using (doc)
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
				Populate(obj, doc.RootElement, 0);
			}
		}

		// Fields Unity serializes, base class first, in declaration order.
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			lock (s_fields)
			{
				if (s_fields.TryGetValue(type, out result)) return result;
				var list = new List<FieldInfo>();
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					var own = new List<FieldInfo>();
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType, true))
							own.Add(f);
					list.InsertRange(0, own);
				}
				return s_fields[type] = list.ToArray();
			}
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

		// A [Serializable] class or struct of the game's (or the engine's plain structs), not a UnityEngine.Object.
		static bool IsComposite(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || t.IsAbstract || t.IsInterface) return false;
			// A field that holds a UnityEngine.Object reference fails this test, so it is neither
			// read nor written here, unlike Unity's JsonUtility, which writes such a reference as
			// its instance ID.
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static bool Supported(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (allowCollection && ((t.IsArray && t.GetArrayRank() == 1) || IsList(t))) return Supported(ElementType(t), false);
			return IsComposite(t);
		}

		// A class without a parameterless constructor is made without running any constructor, as Unity does.
		static object Create(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		static void Populate(object obj, JsonElement json, int depth)
		{
			var byName = new Dictionary<string, JsonElement>();
			foreach (var p in json.EnumerateObject()) byName[p.Name] = p.Value;
			foreach (var f in Fields(obj.GetType()))
			{
				JsonElement value;
				if (byName.TryGetValue(f.Name, out value)) f.SetValue(obj, ReadValue(f.FieldType, value, f.GetValue(obj), depth + 1));
				else if (f.GetValue(obj) == null) f.SetValue(obj, Empty(f.FieldType, depth + 1));
			}
		}

		// What Unity's serializer leaves where it has no value: no null for collections and nested classes.
		static object Empty(Type t, int depth)
		{
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t)) return Activator.CreateInstance(t);
			if (t.IsValueType) return Activator.CreateInstance(t);
			if (t == typeof(string) || depth > MaxDepth) return null;
			var obj = Create(t);
			foreach (var f in Fields(t))
				if (f.GetValue(obj) == null) f.SetValue(obj, Empty(f.FieldType, depth + 1));
			return obj;
		}

		static object ReadValue(Type t, JsonElement v, object current, int depth)
		{
			if (t == typeof(string))
			{
				if (v.ValueKind == JsonValueKind.String) return v.GetString();
				if (v.ValueKind == JsonValueKind.Null) return "";
				return v.ValueKind == JsonValueKind.Object || v.ValueKind == JsonValueKind.Array ? current : v.GetRawText();
			}
			if (t == typeof(bool))
			{
				if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return v.GetBoolean();
				return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : current;
			}
			if (t.IsEnum || t.IsPrimitive)
			{
				string text = v.ValueKind == JsonValueKind.Number ? v.GetRawText() : v.ValueKind == JsonValueKind.String ? v.GetString() : null;
				var target = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
				object number;
				if (text == null || !TryNumber(text, target, out number)) return current;
				return t.IsEnum ? Enum.ToObject(t, number) : number;
			}
			if (t.IsArray || IsList(t))
			{
				var et = ElementType(t);
				var items = new List<object>();
				if (v.ValueKind == JsonValueKind.Array)
					foreach (var e in v.EnumerateArray()) items.Add(ReadValue(et, e, Empty(et, depth + 1), depth + 1));
				if (t.IsArray)
				{
					var array = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
					return array;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in items) list.Add(item);
				return list;
			}
			var obj = current ?? Empty(t, depth);
			if (obj == null) return null;
			if (v.ValueKind == JsonValueKind.Object && depth <= MaxDepth) Populate(obj, v, depth);
			return obj;
		}

		static bool TryNumber(string text, Type t, out object number)
		{
			number = null;
			var inv = CultureInfo.InvariantCulture;
			if (t == typeof(float) || t == typeof(double))
			{
				double d;
				if (!double.TryParse(text, NumberStyles.Float, inv, out d)) return false;
				number = t == typeof(float) ? (object)(float)d : d;
				return true;
			}
			if (t == typeof(char))
			{
				ushort c;
				if (!ushort.TryParse(text, NumberStyles.Integer, inv, out c)) return false;
				number = (char)c;
				return true;
			}
			decimal m;
			if (!decimal.TryParse(text, NumberStyles.Float, inv, out m)) return false;
			try { number = Convert.ChangeType(decimal.Truncate(m), t, inv); }
			catch (OverflowException) { return false; }
			return true;
		}

		static void WriteObject(Utf8JsonWriter w, object obj, int depth)
		{
			w.WriteStartObject();
			if (depth <= MaxDepth)
				foreach (var f in Fields(obj.GetType()))
				{
					w.WritePropertyName(f.Name);
					WriteValue(w, f.FieldType, f.GetValue(obj), depth + 1);
				}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
		{
			if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
			if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
			if (t.IsEnum) { v = Convert.ChangeType(v, Enum.GetUnderlyingType(t), CultureInfo.InvariantCulture); t = v.GetType(); }
			if (t == typeof(float)) { w.WriteNumberValue((float)v); return; }
			if (t == typeof(double)) { w.WriteNumberValue((double)v); return; }
			if (t == typeof(ulong)) { w.WriteNumberValue((ulong)v); return; }
			if (t == typeof(char)) { w.WriteNumberValue((int)(char)v); return; }
			if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
			if (t.IsArray || IsList(t))
			{
				w.WriteStartArray();
				if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, ElementType(t), e, depth + 1);
				w.WriteEndArray();
				return;
			}
			WriteObject(w, v ?? Empty(t, depth) ?? new object(), depth);
		}
	}
}
