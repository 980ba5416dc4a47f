/*
 * Typed key-value store offering get with a default, try-get, put, an is-set check, remove,
 * listing of keys and clear.
 */
using System.Collections.Generic;

namespace Core.Settings
{
	public interface IKeyValueStorage
	{
		T Get<T>(string key, T defaultValue);
		bool TryGet<T>(string key, out T value);
		void Put<T>(string key, T value);
		void Clear();
		bool IsSet<T>(string key);
		void Remove(string key);
		IList<string> GetAllKeys();
	}
}
