/*
 * Turns a read-only list into an array. An array input is returned as the same instance, other
 * collections are copied with CopyTo, and anything else is copied element by element.
 */
using System.Collections.Generic;

namespace Evtero.Actions
{
	public static class ArrayUtils
	{
		public static T[] GetArray <T>(IReadOnlyList <T> list)
		{
			var array = list as T[];
			if(array != null)
			{
				return array;
			}
			var collection = list as ICollection <T>;
			if(collection != null)
			{
				var copy = new T[collection.Count];
				collection.CopyTo(copy, 0);
				return copy;
			}
			var result = new T[list.Count];
			for(var i = 0; i < list.Count; ++i)
			{
				result[i] = list[i];
			}
			return result;
		}
	}
}
