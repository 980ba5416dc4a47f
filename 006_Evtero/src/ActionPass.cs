/*
 * Queues actions from any thread under a lock and runs them on the next Do. The swap hands the
 * pending list to the runner, so actions added during a pass wait for the following pass.
 */
using System;
using System.Collections.Generic;

namespace Evtero
{
	public class ActionPass : AbstractPass
	{
		private List<Action> _list1, _list2;
		private readonly object _lock = new object ();

		public ActionPass (int capacity)
		{
			_list1 = new List<Action> (capacity);
			_list2 = new List<Action> (capacity);
		}

		public void Add (Action action)
		{
			lock (_lock) {
				_list1.Add (action);
			}
		}

		public void Remove (Action action)
		{
			lock (_lock) {
				_list1.Remove (action);
			}
		}

		public override void Do (GameTime time)
		{
			lock (_lock) {
				List<Action> l = _list1;
				_list1 = _list2;
				_list2 = l;
			}

			for (int i = 0; i < _list2.Count; i++)
				_list2 [i] ();

			_list2.Clear ();
		}
	}
}
