using System;

namespace BRITEVEX.Machines
{
	/// <summary>
	/// Class that handles switching into releases states: 
	/// can be used when multiple components are locking each other
	/// </summary>
	public class HoldAction
	{
		private readonly Action _onHold;
		private readonly Action _onRelease;

		/// <summary>
		/// Counts outstanding holds; onHold fires only on 0 to 1 and onRelease only on 1 to 0.
		/// </summary>
		private int _counter;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="onHold">Action to be executed on Holded state.</param>
		/// <param name="onRelease">Action to be executed on Released state.</param>
		/// <param name="isHolded">Determines is initial state is Locked or not.</param>
		public HoldAction(Action onHold, Action onRelease, bool isHolded = false)
		{
			_onHold = onHold;
			_onRelease = onRelease;

			// Starting held counts as one hold that a single Release undoes; onHold is not called
			// here.
			_counter = isHolded ? 1 : 0;
		}

		/// <summary>
		/// Gets value indicating whether object state is NOT locked.
		/// </summary>
		public bool IsReleased
		{
			get { return _counter == 0; }
		}

		/// <summary>
		/// Gets value indicating whether object state is locked.
		/// </summary>
		public bool IsHolded
		{
			get { return !IsReleased; }
		}

		/// <summary>
		/// Switches object into locked state.
		/// If current state is Locked nothing will be done.
		/// </summary>
		public void Hold()
		{
			_counter++;

			// Later Hold calls only raise the count, so three holds need three releases before
			// onRelease runs.
			if (_counter == 1) InvokeHold();
		}

		/// <summary>
		/// Switches object into Not Locked state.
		/// If current state is Released nothing will be done.
		/// </summary>
		public void Release()
		{
			_counter--;

			// A Release with no matching Hold leaves the count at 0 and does not call onRelease
			// again.
			if (_counter < 0)
			{
				_counter = 0;
			}
			else if (_counter == 0)
			{
				InvokeRelease();
			}
		}

		/// <summary>
		/// Executes action on switching into Locked state.
		/// </summary>
		private void InvokeHold()
		{
			if (_onHold != null) _onHold();
		}

		/// <summary>
		/// Executes action on switching into Not Locked state.
		/// </summary>
		private void InvokeRelease()
		{
			if (_onRelease != null) _onRelease();
		}
	}
}
