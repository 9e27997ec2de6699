// Stand-in for UnityEngine.JsonUtility: fills an object's serialized fields from JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				if (document.RootElement.ValueKind != JsonValueKind.Object)
					throw new ArgumentException("JSON must represent an object type.");
				// No check here refuses MonoBehaviour or ScriptableObject types, unlike Unity's
				// FromJson, which throws for them and leaves them to FromJsonOverwrite.
				return Read(document.RootElement, type);
			}
		}

		private static object Read(JsonElement element, Type type)
		{
			if (type == typeof(string))
				return element.ValueKind == JsonValueKind.String ? element.GetString() : element.ValueKind == JsonValueKind.Null ? null : element.GetRawText();
			if (type == typeof(bool))
				return element.ValueKind == JsonValueKind.True || (element.ValueKind == JsonValueKind.Number && element.GetDouble() != 0);
			if (type.IsEnum)
				return Enum.ToObject(type, Convert.ToInt64(Number(element), CultureInfo.InvariantCulture));
			if (type.IsPrimitive || type == typeof(decimal))
				return Convert.ChangeType(Number(element), type, CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				List<object> items = ReadItems(element, elementType);
				Array array = Array.CreateInstance(elementType, items.Count);
				for (int i = 0; i < items.Count; i++)
					array.SetValue(items[i], i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in ReadItems(element, type.GetGenericArguments()[0]))
					list.Add(item);
				return list;
			}
			object target = Activator.CreateInstance(type, true);
			if (element.ValueKind != JsonValueKind.Object)
				return target;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Engine.IsSerialized(f))
						continue;
					if (element.TryGetProperty(f.Name, out JsonElement value))
						f.SetValue(target, Read(value, f.FieldType));
				}
			}
			return target;
		}

		private static double Number(JsonElement element)
		{
			if (element.ValueKind == JsonValueKind.Number)
				return element.GetDouble();
			if (element.ValueKind == JsonValueKind.String && double.TryParse(element.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double parsed))
				return parsed;
			return 0;
		}

		private static List<object> ReadItems(JsonElement element, Type elementType)
		{
			List<object> items = new List<object>();
			if (element.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement item in element.EnumerateArray())
					items.Add(Read(item, elementType));
			}
			return items;
		}
	}
}
