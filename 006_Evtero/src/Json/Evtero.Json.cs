/*
 * Binding data for one JSON member: its type, its name, a required flag, and a setter that takes
 * the target first and the value second.
 */
using System;

namespace Evtero.Json
{
	internal struct JsonMemberInfo
	{
		public Type Type;
		public String Name;
		public bool IsRequired;
		public Action<Object, object> SetMember;
	}
}
