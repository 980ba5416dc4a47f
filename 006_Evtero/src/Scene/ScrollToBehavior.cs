/*
 * Base contract for animated scrolling to a target: Begin starts it and Cancel stops it, and
 * subclasses report positions and completion through the two events.
 */
using System;


namespace Evtero.Scene
{
	public abstract class ScrollToBehavior
	{
		protected ScrollToBehavior()
		{
		}


		public event Action<Vector2D> ChangePosition;
		public event Action ScrollFinished;


		public abstract void Begin(Vector2D position, Vector2D offset);


		public abstract void Cancel();


		protected void OnChangePosition(Vector2D position)
		{
			if (ChangePosition != null)
			{
				ChangePosition(position);
			}
		}


		protected void OnScrollFinished()
		{
			if (ScrollFinished != null)
			{
				ScrollFinished();
			}
		}
	}
}
