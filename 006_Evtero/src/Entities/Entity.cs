/*
 * Holds an entity's components in a fixed array indexed by the engine's component index, each
 * component wrapped in a DataHolder. A Filter mask has one bit per present component. AddComponent
 * and RemoveComponent update the mask, keep the previous mask in OldFilter and raise FilterChange.
 * Once the entity is registered, the Engine handles FilterChange to move it between its cached
 * filter sets. Get and Set return default or do nothing for an empty slot or one of another type;
 * the Strict versions cast directly.
 */
using System;
using Evtero.Utils;

namespace Evtero.Entities
{
	public class Entity
	{
		readonly IDataHolder[] _components;
		readonly Engine _engine;
		private Filter _filter;
		private Filter _oldFilter;
		
		public event Action<Entity> FilterChange;

		public Entity(Engine engine)
		{
			_filter = new Filter();
			_oldFilter = new Filter();
			_engine = engine;
			_components = new IDataHolder[engine.ComponentsCount];
		}

		public IDataHolder this [Index index]
		{
			get {return _components[index.ComponentIndex];}
		}

		public Filter OldFilter
		{
			get
			{
				return _oldFilter;
			}
		}

		public Filter Filter
		{
			get
			{
				return _filter;
			}
			set
			{
				// Setting Filter changes only the mask and OldFilter; the component array is left
				// as it is.
				if (!_filter.Equals(value))
				{
					_oldFilter = new Filter(_filter.Mask);
					_filter = value;
					if (FilterChange != null)
						FilterChange(this);
				}
			}
		}
		
		public void Register()
		{
			_engine.RegisterEntity(this);
		}

		public void Unregister()
		{
			_engine.UnregisterEntity(this);
		}

		public T GetStrict<T>(Index index)
		{
			// A slot of another type throws InvalidCastException, and an empty slot throws
			// NullReferenceException.
			return ((DataHolder<T>)_components[index.ComponentIndex]).Data;
		}

		public T Get<T>(Index index)
		{
			DataHolder<T> data = _components[index.ComponentIndex] as DataHolder<T>;
			if (data == null)
				return default(T);
			return data.Data;
		}

		public void SetStrict<T>(Index index, T component)
		{
			((DataHolder<T>)_components[index.ComponentIndex]).Data = component;
		}

		public void Set<T>(Index index, T component)
		{
			DataHolder<T> data = _components[index.ComponentIndex] as DataHolder<T>;
			if (data != null)
				data.Data = component;
		}

		public bool HasComponent<T>(Index index)
		{
			// True only when the slot holds a DataHolder of exactly type T.
			return _components[index.ComponentIndex] is DataHolder<T>;
		}

		public Index AddComponent<T>(string componentName, T component)
		{
			// OldFilter is set even if the bit is already present. FilterChange then fires with
			// equal masks, and the engine's removal path finds no changed bits, so nothing moves.
			_oldFilter = _filter;
			Index ind = _engine.GetComponentIndex(componentName);
			int index = ind.ComponentIndex;
			_filter = new Filter(_filter.Mask | ((ulong)1 << index));
			// Any holder already in the slot is replaced.
			_components[index] = new DataHolder<T>(component);

			if (FilterChange != null)
				FilterChange(this);

			return ind;
		}

		public void RemoveComponent(string componentName)
		{
			_oldFilter = _filter;
			Index ind = _engine.GetComponentIndex(componentName);
			int index = ind.ComponentIndex;
			_filter = new Filter(_filter.Mask & ~((ulong)1 << index));
			_components[index] = null;

			if (FilterChange != null)
				FilterChange(this);
		}
	}
}
