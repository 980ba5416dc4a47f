using System;

namespace Evtero.Json
{
	/// <summary>
	/// Names the JSON key a field or property is read from by <see cref="JsonDeserializer"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class JsonMemberAttribute : Attribute
	{
		public readonly string Name;
		public bool IsRequired { get; set; }

		public JsonMemberAttribute(string name)
		{
			Name = name;
		}
	}
}
