/*
 * Drives a tournament countdown: each Update call with the remaining time and total duration
 * refreshes the timer text, the progress element's fill along one axis, and its green, orange or
 * red colour. The fields hold the last values shown and reported. A change in duration resets
 * them, so the next call redraws and re-reports at once.
 */
using System;
using Evtero;
using Evtero.Renderers;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;
using SF.Common.Screen;

namespace BRITEVEX.Machines.Tournamania.View
{
    public class TournamentProgress
    {
        private readonly TextRendererSceneObject _timerTxt;
        private readonly SceneObject _progressElement;

        private TimeSpan _prevVal;
        private TimeSpan _prevValForEvent;
        private TimeSpan _duration;

        private static readonly Color Red = new Color(new ColorF(0.78f, 0, 0, 1));
        private static readonly Color Orange = new Color(new ColorF(0.9f, 0.8f, 0, 1));
        private static readonly Color Green = new Color(new ColorF(0.09f, 0.99f, 0, 1));

        private readonly AspectType _aspect;

        public TournamentProgress(
            TextRendererSceneObject timerTxt,
            SceneObject progressElement,
            AspectType aspect = AspectType.HorizontalWatermark)
        {
            _timerTxt = timerTxt;
            _progressElement = progressElement;
            _aspect = aspect;
        }

        public void Update(TimeSpan timeToFinish, TimeSpan duration, Action<int> onSecondChange = null)
        {
            if (duration != _duration)
            {
                _duration = duration;

                _prevVal = new TimeSpan();
                _prevValForEvent = new TimeSpan();
            }

            // A zero TimeSpan means nothing has been reported yet. After that, the callback fires
            // only once remaining time has dropped by more than one second: from 30.0 it fires
            // again at 28.9. A rise in remaining time never triggers it.
            if (_prevValForEvent == new TimeSpan() || (_prevValForEvent.TotalSeconds - timeToFinish.TotalSeconds) > 1)
            {
                _prevValForEvent = timeToFinish;

                // No callback is made once the remaining time reaches zero.
                if (onSecondChange != null && _prevValForEvent.Ticks > 0)
                {
                    onSecondChange((int) timeToFinish.TotalSeconds);
                }
            }

            // Redraws when the remaining time moves by more than 0.5 ms in either direction.
            if (_prevVal == new TimeSpan() || Math.Abs(_prevVal.TotalMilliseconds - timeToFinish.TotalMilliseconds) > 0.5)
            {
                _prevVal = timeToFinish;

                if (timeToFinish.TotalSeconds > 10)
                {
                    // The "hh" format shows only the hours component, so whole days are not
                    // displayed.
                    _timerTxt.Text = timeToFinish.ToString("hh\\:mm\\:ss");
                    _timerTxt.TextLineRenderer.HorizontalAlignment = HAlignment.Left;
                }
                else
                {
                    _timerTxt.TextLineRenderer.HorizontalAlignment = HAlignment.Right;
                    // Only the seconds component is shown, without its leading zero: "07" becomes
                    // "7". "00" would trim to nothing, hence the "0" branch.
                    var strSecs = timeToFinish.ToString("ss");
                    if (strSecs != "00")
                    {
                        _timerTxt.Text = strSecs.TrimStart('0');
                    }
                    else
                    {
                        _timerTxt.Text = "0"; // Avoid empty string
                    }
                }
                
                // filled is the elapsed fraction: with a 60 s duration and 15 s left, it is 0.75.
                var filled = MathHelper.Clamp(1 - (float)timeToFinish.Ticks / (float)duration.Ticks, 0f, 1f);

                if (_progressElement is ProgressBar)
                {
                    ((ProgressBar) _progressElement).Numeric.Value = filled;
                }

                // Vertical layouts fill along Y; every other aspect fills along X.
                _progressElement.TransformModel.Scale = _aspect != AspectType.Vertical
                    ? new Vector2D(filled, _progressElement.TransformModel.Scale.Y)
                    : new Vector2D(_progressElement.TransformModel.Scale.X, filled);

                // Below 0.7 the bar is green, from 0.7 to below 0.9 orange, and from 0.9 up red;
                // 0.75 gives orange.
                if (filled < 0.7)
                {
                    _progressElement.TransformModel.Color = Green;
                }
                else 
                    if(filled < 0.9)
                {
                    _progressElement.TransformModel.Color = Orange;
                }
                else
                {
                    _progressElement.TransformModel.Color = Red;
                }
            }
        }
    }
}
