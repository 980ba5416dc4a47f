/*
 * Describes a resource by type and name, plus a caching flag that starts true and can only be
 * switched off. NewInstance gives a fresh flag, and Equals compares type and name with ordinal
 * string equality.
 */
using System;

namespace Evtero
{
	public class ResourceInfo
	{
		public readonly Type Type;
		public readonly string Name;

		private bool _cachingAllowed;

		public ResourceInfo (Type type, string name)
		{
			Type = type;
			Name = name;
			_cachingAllowed = true;
		}

		public virtual ResourceInfo NewInstance (string name)
		{
			return new ResourceInfo (Type, name);
		}

		public bool CachingAllowed
		{
			get { return _cachingAllowed; }
		}

		public void DisableCaching ()
		{
			_cachingAllowed = false;
		}

		public virtual bool Equals (ResourceInfo other)
		{
			return Type == other.Type
				&& String.Equals (Name, other.Name);
		}
	}
}
