/*
 * Animates a scroll from a start position to a target over 500 ms with a quadratic ease-out,
 * sending each interpolated value to ChangePosition. Begin sets up and starts the action, the
 * frame pulse steps it while _scrolling is set, and completion raises ScrollFinished. Cancel only
 * stops the stepping, so the last published position stays.
 */
using Evtero.Actions.Interval;
using Evtero.Utils;

using static Evtero.Utils.Tweeners;


namespace Evtero.Scene
{
	public class InterpolateScrollToBehavior : ScrollToBehavior
	{
		private const int DefaultScrollDuration = 500;


		private bool _scrolling;


		public readonly InterpolateIntervalAction<Vector2D> Action;


		public InterpolateScrollToBehavior(IFramePulse framePulse)
		{
			Action = new InterpolateIntervalAction<Vector2D>();
			Action.InterpolateFunction = Vector2D.LinearInterpolationDelegate;
			Action.TimeFunction = Quad.EaseOutOnUnitIntervalDelegate;
			Action.DurationInMilliseconds = DefaultScrollDuration;
			Action.ValueChange += OnChangePosition;

			framePulse.FramePulsate += WeakEventHandler.Make<IFramePulse, InterpolateScrollToBehavior, float>(framePulse, this, (c, p) => c.OnUpdate(p), (s, e) => s.FramePulsate -= e);
		}


		public override void Begin(Vector2D position, Vector2D offset)
		{
			Action.StartValue = position;
			Action.EndValue = offset;
			Action.Begin();

			_scrolling = true;
		}


		public override void Cancel()
		{
			_scrolling = false;
		}


		private void OnUpdate(float time)
		{
			if (_scrolling)
			{
				if (Action.Step(time))
				{
					// The flag is cleared before ScrollFinished is raised, so a handler that calls
					// Begin keeps its new scroll running.
					_scrolling = false;
					OnScrollFinished();
				}
			}
		}
	}
}
