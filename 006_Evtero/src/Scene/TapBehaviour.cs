/*
 * Base contract for tap detection: callers pass pointer down, move, up and cancel, and subclasses
 * raise PointTouch and PointTouchUp, interpreting Threshold in their own way.
 */
using System;


namespace Evtero.Scene
{
	public abstract class TapBehaviour
	{
		protected TapBehaviour()
		{
		}


		public event Action<Vector2D> PointTouch;
		public event Action<Vector2D> PointTouchUp;


		public float Threshold { get; set; }


		public abstract void OnDown(Vector2D p);


		public abstract void OnMove(Vector2D p1, Vector2D p2);


		public abstract void OnUp(Vector2D p2);


		public abstract void OnCancel(Vector2D p);


		protected void DoPointTouch(Vector2D point)
		{
			if (PointTouch != null)
			{
				PointTouch(point);
			}
		}


		protected void DoPointTouchUp(Vector2D point)
		{
			if (PointTouchUp != null)
			{
				PointTouchUp(point);
			}
		}
	}
}
