using System;
using System.Collections.Generic;
using System.Linq;
using Evtero.Models;
using Evtero.Scene.V2;

namespace Evtero.Events
{
	/// <summary>
	/// Checks taps against the world rectangles of the given objects. In Outside mode the allowed
	/// area is everything outside the rectangles, in the other modes the rectangles themselves. A
	/// tap outside the allowed area raises TouchOutsideAllowedAreas and, with stopOutsideTouches,
	/// goes no further.
	/// </summary>
	public class RectangularTouchFilter : IEventFilter
	{
		public enum Mode
		{
			Enable,
			Exclude,
			Outside,
			ObjectsOnly
		}

		readonly Mode _mode;
		readonly string _name;
		readonly bool _stopOutsideTouches;
		readonly SceneObject[] _objects;

		public event Action TouchOutsideAllowedAreas = () => { };

		public RectangularTouchFilter() : this(Mode.Exclude, "", false)
		{
		}

		public RectangularTouchFilter(Mode mode, string name, bool stopOutsideTouches, params SceneObject[] objects)
		{
			_mode = mode;
			_name = name;
			_stopOutsideTouches = stopOutsideTouches;
			_objects = objects ?? new SceneObject[0];
		}

		/// <summary>
		/// The objects' bounds in world coordinates, taken anew on each read.
		/// </summary>
		public IEnumerable<Rectangle> Rects
		{
			get { return _objects.Where(o => o != null).Select(GetWorldRect); }
		}

		public virtual bool FilterEvent(IEventListener listener, Event e)
		{
			var touchEvent = e as TouchEvent;
			if (touchEvent == null)
			{
				return false;
			}

			var inRects = Rects.Any(r => r.Contains(touchEvent.Touch.Location));
			if (inRects == (_mode != Mode.Outside))
			{
				return false;
			}

			TouchOutsideAllowedAreas();
			return _stopOutsideTouches;
		}

		public override string ToString()
		{
			return "RectangularTouchFilter " + _name;
		}

		static Rectangle GetWorldRect(SceneObject o)
		{
			var local = o.BoundingRect;
			var corners = new[]
			{
				o.TransformModel.TransformVector(new Vector2D(local.Left, local.Top)),
				o.TransformModel.TransformVector(new Vector2D(local.Right, local.Top)),
				o.TransformModel.TransformVector(new Vector2D(local.Left, local.Bottom)),
				o.TransformModel.TransformVector(new Vector2D(local.Right, local.Bottom))
			};
			var left = corners.Min(c => c.X);
			var top = corners.Min(c => c.Y);
			return new Rectangle((int)left, (int)top, (int)Math.Ceiling(corners.Max(c => c.X) - left), (int)Math.Ceiling(corners.Max(c => c.Y) - top));
		}
	}
}
