/*
 * Turns keys of a key-value store into cached SettingProperty objects whose changes are written
 * back to that store. Both GetProperty overloads look first in the in-memory cache, then in
 * storage, and only then create a property, so each key maps to one instance for the provider's
 * lifetime.
 */
using System.Collections.Generic;
using Core.Settings;
using Newtonsoft.Json;

namespace BRITEVEX.Shared.Settings
{
	public abstract class PropertyProvider
	{
		private readonly IKeyValueStorage _storage;
		private readonly Dictionary<string, object> _keyToProperty = new Dictionary<string, object>();

		protected PropertyProvider(IKeyValueStorage storage)
		{
			_storage = storage;
		}

		public SettingProperty<T> GetProperty<T>(string key)
		{
			return GetExistingProperty<T>(key) ?? CreateEmptyProperty<T>(key);
		}

		public SettingProperty<T> GetProperty<T>(string key, T defaultValue)
		{
			return GetExistingProperty<T>(key) ?? CreateStoredProperty(key, defaultValue);
		}

		public bool HasProperty<T>(string key)
		{
			return GetExistingProperty<T>(key) != null;
		}

		/// <summary>
		/// The cast throws InvalidCastException if the same key was first requested with a
		/// different T.
		/// </summary>
		private SettingProperty<T> GetExistingProperty<T>(string key)
		{
			object property;

			if (_keyToProperty.TryGetValue(key, out property))
			{
				return (SettingProperty<T>)property;
			}
			
			// A stored value is loaded into a property that already has a value and is cached;
			// nothing is written back until the value changes.
			if (_storage.IsSet<T>(key))
			{
				var prop = new SettingProperty<T>(_storage.Get<T>(key, default(T)));

				prop.ValueChanged += val => { _storage.Put(key, val); };

				_keyToProperty[key] = prop;

				return prop;
			}

			return null;
		}

		private SettingProperty<T> CreateEmptyProperty<T>(string key)
		{
			var property = CreateAndSubscribe<T>(key);
			_keyToProperty[key] = property;
			return property;
		}

		private SettingProperty<T> CreateStoredProperty<T>(string key, T value)
		{
			var property = CreateAndSubscribe<T>(key);
			// Assigning the default fires ValueChanged, so the default is put into storage
			// immediately.
			property.Value = value;
			return property;
		}

		private SettingProperty<T> CreateAndSubscribe<T>(string key)
		{
			var property = new SettingProperty<T>();
			property.ValueChanged += val => { _storage.Put(key, val); };

			_keyToProperty[key] = property;
			return property;
		}

		/// <summary>
		/// Only the storage is cleared; cached properties keep their in-memory values and still
		/// write on later changes.
		/// </summary>
		public void Clear()
		{
			_storage.Clear();
		}
	}
}
