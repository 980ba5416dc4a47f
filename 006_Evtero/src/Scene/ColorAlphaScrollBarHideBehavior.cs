/*
 * Hides a scroll bar by fading its model colour from the current colour to transparent white over
 * 330 ms, stepped by the frame pulse, and shows it at once as opaque white. OnUpdate steps the
 * fade only while _hidding is set, and it makes the component invisible when the fade reports
 * completion. A new instance starts with its component invisible.
 */
using System;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Models;
using Evtero.Utils;


namespace Evtero.Scene
{
	public class ColorAlphaScrollBarHideBehavior : ScrollBarHideBehavior
	{
		private const int DefaultScrollDuration = 330;


		private readonly GameComponent _component;
		private readonly TransformModel _model;
		public readonly InterpolateIntervalAction<Color> Action;
		private bool _hidding;


		public ColorAlphaScrollBarHideBehavior(GameComponent component, TransformModel model, IFramePulse framePulse)
		{
			_component = component;
			_model = model;

			Action = new InterpolateIntervalAction<Color>();
			Action.InterpolateFunction = Color.LinearInterpolationDelegate;
			Action.DurationInMilliseconds = DefaultScrollDuration;
			Action.StartValue = Color.White;
			// Only alpha differs from the start, so just the opacity changes.
			Action.EndValue = new Color(255, 255, 255, 0);
			Action.ValueChange += color =>
			                     {
				                     _model.Color = color;
			                     };

			framePulse.FramePulsate += WeakEventHandler.Make<IFramePulse, ColorAlphaScrollBarHideBehavior, float>(framePulse, this, (c, p) => c.OnUpdate(p), (s, e) => s.FramePulsate -= e);

			component.Visible = false;
			_hidding = true;
		}


		public override void Hide()
		{
			// Starting from the current colour lets a Hide during a partial fade continue from
			// that alpha instead of jumping back to opaque.
			Action.StartValue = _model.color;
			Action.Begin();

			_hidding = true;
		}


		public override void Show()
		{
			// Clearing _hidding stops any fade in progress, because OnUpdate steps the action only
			// while hiding.
			_model.Color = Color.White;
			_component.Visible = true;

			_hidding = false;
		}


		private void OnUpdate(float time)
		{
			// Visibility turns off only when Step reports the fade is finished.
			if (_hidding && Action.Step(time))
			{
				_hidding = false;
				_component.Visible = false;
			}
		}
	}
}
