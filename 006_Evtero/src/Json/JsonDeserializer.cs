using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Evtero.Json
{
	/// <summary>
	/// Fills the <see cref="JsonMemberAttribute"/> members of a new T from a parsed JSON object.
	/// A key that is absent leaves the member as the constructor set it; an absent required key
	/// throws KeyNotFoundException.
	/// </summary>
	public static class JsonDeserializer
	{
		private static readonly Dictionary<Type, JsonMemberInfo[]> Members = new Dictionary<Type, JsonMemberInfo[]>();

		/// <summary>
		/// A value that is not a JSON object gives default(T).
		/// </summary>
		public static T Deserialize<T>(object value)
		{
			var dict = value as IDictionary<string, object>;
			return dict != null ? (T)Deserialize(typeof(T), dict) : default(T);
		}

		private static object Deserialize(Type type, IDictionary<string, object> dict)
		{
			var result = Activator.CreateInstance(type);
			foreach (var member in GetMembers(type))
			{
				object value;
				if (dict.TryGetValue(member.Name, out value))
					member.SetMember(result, ConvertValue(member.Type, value));
				else if (member.IsRequired)
					throw new KeyNotFoundException(string.Format("Required member '{0}' of {1} is missing", member.Name, type.Name));
			}
			return result;
		}

		private static object ConvertValue(Type type, object value)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;
			if (type.IsEnum)
			{
				var name = value as string;
				return name != null
					? Enum.Parse(type, name, true)
					: Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
			}
			if (type.IsArray)
			{
				var source = (object[])value;
				var elementType = type.GetElementType();
				var array = Array.CreateInstance(elementType, source.Length);
				for (int i = 0; i < source.Length; i++)
					array.SetValue(ConvertValue(elementType, source[i]), i);
				return array;
			}
			var dict = value as IDictionary<string, object>;
			if (dict != null)
				return Deserialize(type, dict);
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static JsonMemberInfo[] GetMembers(Type type)
		{
			JsonMemberInfo[] members;
			lock (Members)
			{
				if (Members.TryGetValue(type, out members))
					return members;
			}

			var list = new List<JsonMemberInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (var field in type.GetFields(flags))
			{
				var attribute = field.GetCustomAttribute<JsonMemberAttribute>();
				if (attribute != null)
				{
					var f = field;
					list.Add(new JsonMemberInfo { Type = f.FieldType, Name = attribute.Name, IsRequired = attribute.IsRequired, SetMember = f.SetValue });
				}
			}
			foreach (var property in type.GetProperties(flags))
			{
				var attribute = property.GetCustomAttribute<JsonMemberAttribute>();
				if (attribute != null)
				{
					var p = property;
					list.Add(new JsonMemberInfo { Type = p.PropertyType, Name = attribute.Name, IsRequired = attribute.IsRequired, SetMember = (o, v) => p.SetValue(o, v) });
				}
			}
			members = list.ToArray();
			lock (Members)
				Members[type] = members;
			return members;
		}
	}
}
