/*
 * Name-keyed registries that reach component properties and methods through typed accessor
 * delegates. PropertyMap.Register wraps a setter, a getter and a default in a PropertyHolder. The
 * holder casts the untyped IReflectComponent instance to the concrete component type T before
 * calling them, so one holder serves every instance of T. MethodMap does the same for methods that
 * take zero or one parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Utils;

namespace Evtero.Components
{
	/// <summary>
	/// Pairs a property's runtime type with the integer id that Type2Int assigned to it.
	/// </summary>
	public struct PropertyType
	{
		public Type Type;
		public int TypeId;

		public PropertyType(Type type, int typeId)
		{
			Type = type;
			TypeId = typeId;
		}
	}

	internal class PropertyHolder<T, U> : IPropertyHolder<U>
		where T : IReflectComponent
	{
		#region Fields

		private readonly PropertyType _propertyType;
		private readonly U _defaultValue;
		private readonly Action<T, U> _setter;
		private readonly Func<T, U> _getter;

		#endregion Fields

		#region Constructors

		public PropertyHolder(Action<T, U> setter, Func<T, U> getter, U defaultValue)
		{
			// The value type is registered with Type2Int.Default each time a holder is built.
			_propertyType = new PropertyType(typeof (U), Type2Int.Default.RegisterType<U>());
			_defaultValue = defaultValue;
			_setter = setter;
			_getter = getter;
		}

		#endregion Constructors

		public PropertyType PropertyType
		{
			get { return _propertyType; }
		}

		#region Methods

		public void Set(IReflectComponent instance, U value)
		{
			// The cast throws InvalidCastException when instance is not a T.
			_setter((T) instance, value);
		}

		public U Get(IReflectComponent instance)
		{
			return _getter((T) instance);
		}

		public void SetObject(IReflectComponent instance, object value)
		{
			// The object overloads also cast value to U, so a value of another type throws;
			// GetObject boxes value-type results.
			_setter((T) instance, (U) value);
		}

		public object GetObject(IReflectComponent instance)
		{
			return _getter((T) instance);
		}

		#endregion Methods

		#region Properties

		public object DefaultObject
		{
			get { return _defaultValue; }
		}

		public U DefaultValue
		{
			get { return _defaultValue; }
		}

		#endregion Properties
	}

	public class PropertyMap
	{
		#region Fields

		private readonly Dictionary<string, IPropertyHolder> _dictionary = new Dictionary<string, IPropertyHolder>();

		#endregion Fields

		public bool ContainsProperty(string name)
		{
			return _dictionary.ContainsKey(name);
		}

		public IPropertyHolder<U> GetPropertyHolder<U>(string name)
		{
			IPropertyHolder value;
			_dictionary.TryGetValue(name, out value);
			// Returns null both for an unknown name and for a holder registered with a different
			// value type U.
			return value as IPropertyHolder<U>;
		}

		public IPropertyHolder GetPropertyHolder(string name)
		{
			IPropertyHolder value;
			_dictionary.TryGetValue(name, out value);
			return value;
		}

		public IEnumerable<string> PropertyList
		{
			// A live view of the keys, so later registrations show up in it.
			get { return _dictionary.Keys; }
		}

		public IEnumerable<KeyValuePair<string, IPropertyHolder>> PropertyHolders
		{
			get { return _dictionary; }
		}

		public void Register<T, U>(string name, Action<T, U> setter, Func<T, U> getter, U defaultValue = default(U)) where T : IReflectComponent
		{
			// Dictionary.Add throws ArgumentException if the name is already registered.
			_dictionary.Add(name, new PropertyHolder<T, U>(setter, getter, defaultValue));
		}
	}

	public class MethodMap
	{
		#region Fields

		private readonly Dictionary<string, IMethodHolder> _dictionary = new Dictionary<string, IMethodHolder>();

		#endregion Fields

		public IMethodHolder GetMethodHolder(string name)
		{
			IMethodHolder value;
			_dictionary.TryGetValue(name, out value);
			return value;
		}

		public IMethodHolder<P1> GetMethodHolder<P1>(string name) 
		{
			IMethodHolder value;
			_dictionary.TryGetValue(name, out value);
			// Returns null if the name is missing or its holder is not an IMethodHolder<P1>.
			return value as IMethodHolder<P1>;
		}

		public IEnumerable<string> MethodList
		{
			get { return _dictionary.Keys; }
		}

		public void Register<T>(string name, Action<T> method) where T : IReflectComponent
		{
			// Both Register overloads share one dictionary, so a zero-parameter and a
			// one-parameter method cannot use the same name.
			_dictionary.Add(name, new MethodHolder<T>(method));
		}

		public void Register<T, P1>(string name, Action<T, P1> method) where T : IReflectComponent
		{
			_dictionary.Add(name, new MethodHolder<T, P1>(method));
		}
	}
}
