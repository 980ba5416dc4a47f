/*
 * Detects a tap: PointTouch fires on down, and PointTouchUp fires on up only if no move since the
 * down exceeded Threshold and no cancel came in between.
 */
namespace Evtero.Scene
{
	public class DefaultTapBehaviour : TapBehaviour
	{
		private bool _capture;


		public DefaultTapBehaviour()
		{
			_capture = false;
		}


		public override void OnDown(Vector2D p)
		{
			_capture = true;
			DoPointTouch(p);
		}


		public override void OnMove(Vector2D p1, Vector2D p2)
		{
			var dx = p1.X - p2.X;
			var dy = p1.Y - p2.Y;
			// The squared distance is compared, so Threshold is in squared units: allowing 10
			// units of drift needs 100.
			if (dx * dx + dy * dy > Threshold)
			{
				_capture = false;
			}
		}


		public override void OnUp(Vector2D p)
		{
			if (_capture)
			{
				DoPointTouchUp(p);
			}
		}


        public override void OnCancel(Vector2D p)
        {
            _capture = false;
        }
    }
}
