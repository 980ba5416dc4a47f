/*
 * Stores entities and components keyed by bit masks. Each component name gets a sequential index,
 * and a Filter is a ulong with one bit per index. An entity matches a filter when its mask
 * contains every bit of the filter. GetEntities builds and caches the matching set for a filter
 * the first time that filter is asked for. From then on, RegisterEntity, UnregisterEntity and each
 * entity's FilterChange event keep every cached set current. Update runs the active systems in
 * update order.
 */
using System.Collections.Generic;
using Evtero.Components;
using Evtero.Utils;

namespace Evtero.Entities
{
	public class Engine : GameComponent
	{
		readonly Dictionary<Filter, SetArray<Entity>> _entitiesMap;
		readonly SetArray<Entity> _allEntities;
		/// <summary>
		/// Maps names to indexes in first-seen order; nothing in this class removes an entry or
		/// reuses an index.
		/// </summary>
		readonly Dictionary<string, int> _componentIndexes;

		int _lastComponentIndex;
		public readonly SystemsCollection SortedSystemCollection;
		public readonly ComponentCollection<AbstractSystem> SystemCollection;
		/// <summary>
		/// Length of every entity's component array, so a component index at or above this value
		/// makes Entity.AddComponent fail on the array access.
		/// </summary>
		public readonly int ComponentsCount;

		public Engine(Game game) : this(game, 10)
		{
		}

		public Engine(Game game, int componentsCount) : base(game)
		{
			ComponentsCount = componentsCount;
			_entitiesMap = new Dictionary<Filter, SetArray<Entity>>(StaticSingleton<FilterComparer>.Instance);
			_allEntities = new SetArray<Entity>();
			_componentIndexes = new Dictionary<string, int>();

			SystemCollection = new ComponentCollection<AbstractSystem>(0);
			SortedSystemCollection = new SystemsCollection(SystemCollection);

			_lastComponentIndex = 0;
		}

		public Index GetComponentIndex(string componentName)
		{
			int index;
			bool exist = _componentIndexes.TryGetValue(componentName, out index);

			if (!exist)
			{
				// An unknown name gets the next free index, so looking a name up also registers
				// it.
				_componentIndexes[componentName] = _lastComponentIndex;
				index = _lastComponentIndex;
				_lastComponentIndex++;
			}

			return new Index(index, componentName);
		}

		public Filter GetFilterByName(params string[] names)
		{
			ulong mask = 0;

			int len = names.Length;
			for (int i = 0; i < len; i++)
			{
				Index ind = GetComponentIndex(names[i]);
				// For example, names mapped to indexes 0 and 3 give mask 0b1001, which is 9.
				mask |= (ulong)1 << ind.ComponentIndex;
			}

			return new Filter(mask);
		}

		public Filter GetFilterByIndex(params Index[] indexes)
		{
			ulong mask = 0;

			int len = indexes.Length;
			for (int i = 0; i < len; i++)
			{
				mask |= (ulong)1 << indexes[i].ComponentIndex;
			}

			return new Filter(mask);
		}

		public IArrayHolder<Entity> GetAllEntities()
		{
			return _allEntities;
		}

		public IArrayHolder<Entity> GetEntities(Filter filter)
		{
			SetArray<Entity> entities;
			_entitiesMap.TryGetValue(filter, out entities);

			if (entities == null)
			{
				// A new filter's set is filled once from all current entities; a filter with mask
				// 0 matches every entity.
				entities = new SetArray<Entity>();
				_entitiesMap[filter] = entities;
				Entity[] currents = _allEntities.Array;

				int len = currents.Length;
				for (int i = 0; i < len; i++)
				{
					Entity entity = currents[i];
					if ((entity.Filter.Mask & filter.Mask) == filter.Mask)
					{
						entities.Add(entity);
					}
				}
			}
			return entities;
		}

		public void RegisterEntity(Entity entity)
		{
			_allEntities.Add(entity);

			// Only filters already requested through GetEntities are updated here; any other
			// filter is built from _allEntities when it is first requested.
			foreach (var filter in _entitiesMap.Keys)
			{
				if ((filter.Mask & entity.Filter.Mask) == filter.Mask)
				{
					_entitiesMap[filter].Add(entity);
				}
			}
			// From here on, component changes on the entity move it between the cached filter
			// sets.
			entity.FilterChange += OnFilterChange;
		}

		public void UnregisterEntity(Entity entity)
		{
			_allEntities.Remove(entity);

			foreach (var filter in _entitiesMap.Keys)
			{
				if ((filter.Mask & entity.Filter.Mask) == filter.Mask)
				{
					_entitiesMap[filter].Remove(entity);
				}
			}
			entity.FilterChange -= OnFilterChange;
		}

		protected void OnFilterChange(Entity entity)
		{
			// Comparing masks as numbers tells adds from removes: setting a bit always raises the
			// value and clearing one lowers it. For example, old 5 (0b101) and new 7 (0b111) take
			// the added path.
			if(entity.OldFilter.Mask < entity.Filter.Mask)
			{
				OnComponentAdded(entity);
				return;
			}
			OnComponentRemoved(entity);
		}

		protected void OnComponentAdded(Entity entity)
		{
			// XOR yields the changed bits. A filter gains the entity only if it matches the new
			// mask and uses a changed bit, so sets that already hold the entity are left alone.
			// With old 5 and new 7, the added bit is 2: filter 5 is skipped and filter 6 gains the
			// entity.
			ulong added = entity.Filter.Mask ^ entity.OldFilter.Mask;
			foreach (var filter in _entitiesMap.Keys)
			{
				if ((filter.Mask & entity.Filter.Mask) == filter.Mask && 
					(filter.Mask & added) != 0)
				{
					_entitiesMap[filter].Add(entity);
				}
			}
		}

		protected void OnComponentRemoved(Entity entity)
		{
			ulong removed = entity.Filter.Mask ^ entity.OldFilter.Mask;
			foreach (var filter in _entitiesMap.Keys)
			{
				// This tests against the old mask, because after the removal the entity no longer
				// matches the filters it has to leave.
				if ((filter.Mask & entity.OldFilter.Mask) == filter.Mask && 
					(filter.Mask & removed) != 0)
				{
					_entitiesMap[filter].Remove(entity);
				}
			}
		}

		public override void Update(GameTime time)
		{
			// Reading ActiveSystems rebuilds the sorted list if any system changed. Only the first
			// Count slots are run, since the array can hold more slots than that.
			var compCollection = SortedSystemCollection.ActiveSystems;
			var col = compCollection.Collection;
			int len = compCollection.Count;
			for (int i = 0; i < len; i++)
			{
				col[i].Update(time);
			}
		}
	}
}
