/*
 * Holds one value that may be unset and raises ValueChanged when an assignment changes it;
 * PropertyProvider subscribes to persist the value.
 */
using System;
using System.Collections.Generic;

namespace BRITEVEX.Shared.Settings
{
	public class SettingProperty<T>
	{
		public SettingProperty()
		{
		}

		public SettingProperty(T value)
		{
			HasValue = true;
			_value = value;
		}

		private T _value;

		public event Action<T> ValueChanged = a => { };

		public T Value
		{
			get
			{
				if (!HasValue)
				{
					throw new InvalidOperationException("Property must have a value.");
				}

				return _value;
			}
			set
			{
				// Equal values are skipped only once a value exists, so the first assignment
				// always raises ValueChanged, even if it equals default(T).
				if (HasValue && EqualityComparer<T>.Default.Equals(_value, value))
				{
					return;
				}

				HasValue = true;
				_value = value;

				ValueChanged(value);
			}
		}
		
		public T GetValueOrDefault(T defaultValue = default(T))
		{
		    return !HasValue ? defaultValue : Value;
		}

		public bool HasValue { get; private set; }

		/// <summary>
		/// Reads the field directly, skipping the HasValue check, so an unset property converts to
		/// default(T) instead of throwing.
		/// </summary>
		public static implicit operator T(SettingProperty<T> property)
		{
			return property._value;
		}
	}
}
