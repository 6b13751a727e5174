/*
 * Renders named values as indented JSON text; nested nodes print through their own ToString, and a
 * static depth counter, raised on entry and lowered on exit, indents each level three spaces
 * deeper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JsonFx.Json;

namespace Assets.Scripts.Components.Service.Swagger
{
	public class JsonNode
	{
		private static int _increment = 0;

		private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

		public JsonNode SetProperty<T>(string name, T obj)
		{
			// Add throws on a repeated name; returning this allows chaining.
			_properties.Add(name, obj);
			return this;
		}

		private string PrintValue(object value)
		{
			if (value is bool)
				return (bool)value ? "true" : "false";
			return value is string ? JsonWriter.Serialize(value) : value.ToString();
		}

		public override string ToString()
		{
			StringBuilder result = new StringBuilder();
			result.Append("{\n");
			
			_increment++;

			int i = 0;

			foreach (KeyValuePair<string, object> keyValue in _properties)
			{
				result.Append(new string(' ', 3 * _increment));
				
				// Strings are IEnumerable too, so excluding them keeps them scalar.
				if (keyValue.Value is IEnumerable && !(keyValue.Value is string))
				{
					string indent = new string(' ', 3 * _increment);
					_increment++;
					
					result.AppendFormat("\"{0}\": [\n{1}\n{2}]", keyValue.Key, string.Join(",\n", (keyValue.Value as IEnumerable).Cast<object>().Select(k => new string(' ', 3 * _increment) + PrintValue(k)).ToArray()), indent);
					
					_increment--;
				}
				else if (keyValue.Value != null)
				{
					result.AppendFormat("\"{0}\": {1}", keyValue.Key, PrintValue(keyValue.Value));
				}
				else
				{
					// Null values are skipped but counted, keeping i aligned with the entry index.
					i++;
					continue;
				}
				
				if (i + 1 != _properties.Count)
					result.Append(",");

				result.Append("\n");
				i++;
			}
			_increment--;
			// Depth is restored first, so a node nested at depth 2 closes at 3 spaces, under its
			// key.
			result.Append(new string(' ', 3 * _increment));
			result.Append("}");
			return result.ToString();
		}
	}
}
