using System;
using System.Collections.Generic;

namespace Evtero
{
	/// <summary>
	/// Passes run by Do in ascending PassOrder; inactive passes are skipped. Passes of equal order
	/// keep the order they were added in.
	/// </summary>
	public class PassesCollection
	{
		private readonly List<AbstractPass> _passes = new List<AbstractPass> ();
		private bool _sorted = true;

		public void Add (AbstractPass pass)
		{
			_passes.Add (pass);
			pass.OrderChanged += OnOrderChanged;
			_sorted = false;
		}

		public void Do (GameTime time)
		{
			if (!_sorted) {
				for (int i = 1; i < _passes.Count; i++) {
					var pass = _passes [i];
					int j = i - 1;
					while (j >= 0 && _passes [j].PassOrder > pass.PassOrder) {
						_passes [j + 1] = _passes [j];
						j--;
					}
					_passes [j + 1] = pass;
				}
				_sorted = true;
			}

			for (int i = 0; i < _passes.Count; i++) {
				var pass = _passes [i];
				if (pass.Active)
					pass.Do (time);
			}
		}

		private void OnOrderChanged ()
		{
			_sorted = false;
		}
	}
}
