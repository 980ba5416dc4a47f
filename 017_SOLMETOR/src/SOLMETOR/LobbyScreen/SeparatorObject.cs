/*
 * Swaps two icons between a separator's RoomLogo0 and RoomLogo1 containers according to a chosen
 * side. It waits for the separator's "anim" animation to complete, re-parents the icons, then
 * posts "static". A request made during the wait only updates the target side, which the running
 * loop picks up. A second class re-raises another frame pulse with a fixed frame time.
 */
using System;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Utils;
using SF.Common.Utils;

namespace SOLMETOR.LobbyScreen
{
	internal class SeparatorObject
	{
		private readonly SceneObject _leftIcon;
		private readonly SceneObject _rightIcon;
		private readonly SceneObject _roomLogoModes;
		private readonly SceneObject _leftContainer;
		private readonly SceneObject _rightContainer;
		private bool _isAnimating;
		private Side _nextState;
		private Side _currentState;
		
		public int Offset { get; private set; }

		public SeparatorObject(SceneObject separator, SceneObject leftIcon, SceneObject rightIcon, int offset)
		{
			Offset = offset;
			_leftIcon = leftIcon;
			_rightIcon = rightIcon;
			// Starting on Left puts the left icon in RoomLogo0 on the first SetIcons call.
			_nextState = Side.Left;
			_currentState = _nextState;
			_roomLogoModes = separator.FindById<SceneObject>("RoomLogoModes");
			_leftContainer = _roomLogoModes.FindById<SceneObject>("RoomLogo0");
            _rightContainer = _roomLogoModes.FindById<SceneObject>("RoomLogo1");
			if (_leftIcon != null)
			{
				// Each icon is placed at its container's origin.
				_leftIcon.TransformModel.Position = Evtero.Vector2D.Zero;
				_leftIcon.FindById<SceneObject>("Arrow")?.PostStateMachineEvent("right");
			}
			if (_rightIcon != null)
			{
				_rightIcon.TransformModel.Position = Evtero.Vector2D.Zero;
				_rightIcon.FindById<SceneObject>("Arrow")?.PostStateMachineEvent("left");
			}
			SetIcons();
		}

		private void SetIcons()
		{
			// On Left each icon goes to its own side's container; otherwise the two are crossed.
			if (_currentState == Side.Left)
			{
				_leftContainer.AddChild(_leftIcon?.ExtractedFromParent());
				_rightContainer.AddChild(_rightIcon?.ExtractedFromParent());
			}
			else
			{
				_leftContainer.AddChild(_rightIcon?.ExtractedFromParent());
				_rightContainer.AddChild(_leftIcon?.ExtractedFromParent());
			}
		}

		public void SetSeparatorAnimation(Side state)
		{
			if (_nextState == state) return;
			_nextState = state;
			// If Animate is already running, its loop reads the new _nextState, so no second loop
			// starts.
			if (!_isAnimating)
			{
				Animate();
			}
		}

		private async void Animate()
		{
			_isAnimating = true;
			// Example: Left goes to Right, and Left is asked for again during the wait; the first
			// pass sets icons for Right, then the loop repeats and sets them for Left.
			while (_currentState != _nextState)
			{
			    _currentState = _nextState;
			    await _roomLogoModes.WaitForAnimationComplete("anim");

                SetIcons();
				_roomLogoModes.PostStateMachineEvent("static");
			}
			_isAnimating = false;
		}
	}

    public class ManualFramePulseWithDefaultFrameTime : IFramePulse, IDisposable
    {
        public ManualFramePulseWithDefaultFrameTime(IFramePulse pulse)
        {
            // The subscription goes through WeakEventHandler.Make, which is given the source, this
            // object and a delegate that removes the handler.
            pulse.FramePulsate +=
                WeakEventHandler.Make<IFramePulse, ManualFramePulseWithDefaultFrameTime, float>(pulse, this, (ctx, p) => ctx.OnPulse(p), (s, e) => s.FramePulsate -= e);
        }

        private void OnPulse(float f)
        {
            // The received time f is ignored, so listeners always get 1000/60, about 16.67.
            FramePulsate?.Invoke(DefaultFrameTime);
        }

        private const float DefaultFrameTime = 1000/60f;
        public float TimeScale { get; set; }
        public event Action<float> FramePulsate;

        public void Dispose()
        {
            // Clears only this object's own listeners.
            FramePulsate = null;
        }
    }
}
