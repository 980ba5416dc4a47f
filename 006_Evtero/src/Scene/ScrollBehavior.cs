/*
 * Base contract for drag-driven scrolling. Callers feed sizes through SetParams and pointer input
 * through Down, Move, Up and Cancel. Subclasses report each new offset through ChangePosition and
 * the end of motion through ScrollFinished, using the protected raisers, which do nothing when
 * nothing is subscribed.
 */
using System;


namespace Evtero.Scene
{
	public abstract class ScrollBehavior
	{
		protected ScrollBehavior()
		{
		}


		public event Action<Vector2D> ChangePosition;
		public event Action ScrollFinished;


		public abstract void Cancel();


		public abstract void Down(Vector2D position);


		public abstract void Move(Vector2D position, float dx, float dy, float dt);


		public abstract void Up(Vector2D position, float dx, float dy, float dt);


		public abstract void SetParams(Size scrollSize, Size contentSize);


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
