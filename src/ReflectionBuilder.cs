/*
 * Builds a readable dump of an object's public fields: the type name and an opening brace, then
 * one tab-indented "name: value" line per field, with null values written as null and a closing
 * brace.
 */
using System.Reflection;
using System.Text;
using UnityEngine;

public sealed class ReflectionBuilder
{
	public ReflectionBuilder ()
	{
	}

	public static string ToString(object obj)
	{
		var type = obj.GetType();
		var sb = new StringBuilder();

		sb.Append(type.Name);
		sb.Append("{\n");

		var fields = type.GetFields();

		for (var i = 0; i < fields.Length; i++)
		{
			var field = fields[i];

			var value = field.GetValue(obj);
			// obj itself must not be null, since GetType is called on it; a type with no public
			// fields yields "Name{" followed by two newlines and "}".
			var strValue = value != null ? value.ToString() : "null";

			sb.Append("\t" + field.Name + ": " +  strValue);

			if (i != fields.Length - 1)
			{
				sb.Append("\n");
			}
		}

		sb.Append("\n}");

		return sb.ToString();
	}
}
