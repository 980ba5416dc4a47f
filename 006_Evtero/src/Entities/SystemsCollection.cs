/*
 * Keeps a lazily rebuilt array of active systems sorted by UpdateOrder. It listens to the
 * collection's add and remove events and to each member's ActiveChanged and UpdateOrderChanged
 * events. Each of these events only sets a dirty flag. The next ActiveSystems read refills the
 * array, sorts it and clears the stale tail.
 */
using System;
using System.Collections.Generic;
using Evtero.Components;
using Evtero.Utils;
using System.Diagnostics.CodeAnalysis;

namespace Evtero.Entities
{
	class SystemComparer : IComparer<AbstractSystem>
	{
		public int Compare(AbstractSystem x, AbstractSystem y)
		{
			// A lower UpdateOrder sorts first; for example, orders 2 and 5 give -3, so the system
			// with order 2 runs before the one with order 5.
			return x.UpdateOrder - y.UpdateOrder;
		}
	}
	
	public class SystemsCollection
	{
		readonly Components.ComponentCollection<AbstractSystem> _collection;

		readonly SystemComparer _comparer = StaticSingleton<SystemComparer>.Instance;
		/// <summary>
		/// Reused buffer in which only the first _count entries are meaningful.
		/// </summary>
		AbstractSystem[] _sorted;
		int _count;
		bool _collectionChanged;

		public SystemsCollection(Components.ComponentCollection<AbstractSystem> collection)
		{
			_sorted = EmptyArray<AbstractSystem>.Instance;
			_collection = collection;

			_collection.ComponentAdded += CollectionComponentAdded;
			_collection.ComponentRemoved += CollectionComponentRemoved;
			// Starts dirty so that the first read builds the list.
			_collectionChanged = true;
		}

		void CollectionComponentRemoved(AbstractSystem obj, ComponentRemoveMode mode)
		{
			obj.ActiveChanged -= OnComponentStateChanged;
			obj.UpdateOrderChanged -= OnComponentStateChanged;
			_collectionChanged = true;
		}

		void CollectionComponentAdded(AbstractSystem obj)
		{
			obj.ActiveChanged += OnComponentStateChanged;
			obj.UpdateOrderChanged += OnComponentStateChanged;
			
			_collectionChanged = true;
		}

		void OnComponentStateChanged(AbstractSystem component)
		{
			_collectionChanged = true;
		}
		
		public Components<AbstractSystem> ActiveSystems
		{
			get
			{
				if (_collectionChanged)
				{
					_collectionChanged = false;
					int index = 0;
					IReadOnlyList<AbstractSystem> components = _collection.All;
					if (components.Count > 0)
					{
						if (_sorted.Length < components.Count)
						{
							// Grows the buffer to twice the member count, for example 6 slots for
							// 3 systems. No copy is needed because the loop below refills the
							// buffer.
							_sorted = new AbstractSystem[components.Count*2];
						}

						for (int i = 0; i < components.Count; i++)
						{
							AbstractSystem sys = components[i];
							if (sys.Active)
							{
								_sorted[index++] = sys;
							}
						}

						if (index > 1)
						{
							// Sorts only the filled prefix. Array.Sort is not stable, so systems
							// with equal UpdateOrder may run in either relative order.
							Array.Sort(_sorted, 0, index, _comparer);
						}
					}

					// Nulls the slots between the new and old counts so that dropped systems are
					// no longer referenced; for example, going from 4 to 2 clears indexes 3 and 2.
					for (; _count > index; )
					{
						_sorted[--_count] = null;
					}
					_count = index;
				}

				// The result refers to the shared buffer rather than a copy, so a later rebuild
				// changes what it sees.
				return new Components<AbstractSystem>
				       {
					       Collection = _sorted,
					       Count = _count
				       };
			}
		}
	}
}
