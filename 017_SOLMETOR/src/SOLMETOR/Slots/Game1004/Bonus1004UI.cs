/*
 * Runs the Game 1004 bonus wheel. The constructor looks up the reel, up to four reel item "Mode"
 * objects, nine sectors, the arrow, the backlight and the message objects by id. A spin press
 * sends "start" to the reel. A stop response sets each reel item's state, then either ends the
 * bonus or moves the arrow forward by the returned number of sectors. Arrow steps are chained onto
 * the shared _task field, so each rotation waits for the previous one. The finish path and
 * BlinkAnimation also await that chain. _curIndex holds the last lit sector and starts at -1.
 */
using System;
using System.Threading.Tasks;
using Evtero;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.Utils;
using Core.Utils;
using Back = Evtero.Utils.Tweeners.Back;

namespace SOLMETOR.Slots.Game1004
{
    /// <summary>
    /// Game1004 bonus scene UI.
    /// </summary>
    public class Bonus1004UI
    {
        public event Action Stopped = delegate { };
        public event Action Finish = delegate { };

        public readonly SceneObject SceneObject;

        private Task _task;
        private bool _isPressed;

        private readonly SceneObject _arrow;
        private readonly SceneObject _reel;
        private readonly SceneObject[] _reelItems;
        private readonly SceneObject[] _sectros;
        private readonly SceneObject _msg;
        private readonly SceneObject _backlight;
        private readonly SceneObject _backlightAngle;

        private const int SectorsCount = 9;
        private const float Step = 22.5f;
        private const int StopTime = 500;
        private const int BlinkTime = 1500;
        private const int ArrowRotationTime = 500;
        private const int BackLightHideTime = 50;
        private const int BackLightShowTime = 450;
        private const int CollectIndex = 0;

        /// <summary>
        /// Count of logo items on reel.
        /// </summary>
        public const int ItemsCount = 4;

        /// <summary>
        /// States count on each item.
        /// </summary>
        public const int ItemsStatesCount = 4;

        /// <summary>
        /// Starts at -1, so the first step rotates from -22.5 to 0 degrees: the arrow angle goes
        /// from 180 - (-22.5) = 202.5 to 180, and sector 0 lights.
        /// </summary>
        private int _curIndex = -1;

        /// <summary>
        /// Creates new Bonus1004UI
        /// </summary>
        /// <param name="sceneObject">Main SceneObject.</param>
        public Bonus1004UI(SceneObject sceneObject)
        {
            SceneObject = sceneObject;

            _reel = SceneObject.FindById<SceneObject>("Reel");

            _reelItems = new SceneObject[ItemsCount];
            for(var i = 0; i < ItemsCount; i++)
            {
                var item = _reel.FindById<SceneObject>("Item" + i);
                if (item != null)
                {
                    _reelItems[i] = item.FindById<SceneObject>("Mode");
                }
            }

            _sectros = new SceneObject[SectorsCount];
            for (var i = 0; i < SectorsCount; i++)
            {
                _sectros[i] = SceneObject.FindById<SceneObject>("Sector" + i);
            }

            _arrow = SceneObject.FindById<SceneObject>("Arrow");
            // 202.5 equals 180 - (-1 * Step), the arrow position for _curIndex -1, so the first
            // rotation starts without a jump.
            _arrow.TransformModel.Angle = 202.5f;

            _backlight = SceneObject.FindById<SceneObject>("Backlight");
            _backlightAngle = SceneObject.FindById<SceneObject>("BacklightAngle");

            _msg = SceneObject.FindById<SceneObject>("Msg");
            
            // A completed task gives the first Enqueue, and any early await on _task, a finished
            // predecessor to chain after.
            _task = Task.FromResult(true);
        }

        /// <summary>
        /// Rising when spin button has pressed.
        /// </summary>
        public void SpinPressed()
        {
            // The message switches to "logo" only on the first press, but the reel receives
            // "start" on every press.
            if (!_isPressed)
            {
                _isPressed = true;
                _msg.StateMachine.SendEvent(new ParamEvent<string>("logo"));
            }

            _reel.StateMachine.SendEvent(new ParamEvent<string>("start"));
        }

        /// <summary>
        /// Rising when stop response has received.
        /// </summary>
        public async void StopResponseRecieved(int[] responseIconState, int addAnimationCount, bool isInitialization)
        {
            for (var i = 0; i < ItemsCount; i++)
            {
                if (_reelItems[i] != null)
                {
                    // responseIconState needs at least ItemsCount entries. Each value picks the
                    // item's event: 0 gives "collect" and 1 to 3 give "up1" to "up3".
                    _reelItems[i].StateMachine.SendEvent(GetReelItemPostEventById(responseIconState[i]));
                }
            }

            if (!isInitialization)
            {
                // A zero count ends the bonus. The reel gets "finish_stop", then StopTime passes,
                // then all queued rotations must complete before Finish fires.
                if(addAnimationCount == 0)
                {
                    _reel.StateMachine.SendEvent(new ParamEvent<string>("finish_stop"));
                    await GameTimer.Wait(StopTime, SceneObject.FramePulse);
                    await _task;
                    Finish();
                }
                else
                {
                    _reel.StateMachine.SendEvent(new ParamEvent<string>("stop"));
                    await GameTimer.Wait(StopTime, SceneObject.FramePulse);
                    Stopped();
                    Enqueue(addAnimationCount);
                }
            }
            else
            {
                // On initialization the reel gets no stop event and Stopped is not raised. Only
                // the arrow steps are replayed.
                Enqueue(addAnimationCount);
            }
        }

        /// <summary>
        /// index is a number of sector steps, not a sector. The loop stops once _curIndex reaches
        /// 8, so no more than nine sectors ever light. For example, with _curIndex 2 and index 3,
        /// rotations 45→67.5, 67.5→90 and 90→112.5 are queued for sectors 3, 4 and 5.
        /// </summary>
        private async void Enqueue(int index)
        {
            for (var i = 0; i < index; i++)
            {
                if (_curIndex >= SectorsCount - 1) break;

                var from = _curIndex * Step;
                // from, to and cIndex are copied into locals before the lambda because _curIndex
                // keeps changing in later iterations.
                var cIndex = ++_curIndex;
                var to = _curIndex * Step;
                // The block receives the previous chain as pt and awaits it before rotating. The
                // result is stored back in _task, so rotations run one after another and later
                // awaiters wait for all of them.
                _task = Exec.AsyncBlock(() => _task)
                            .With(async pt =>
                            {
                                await pt();
                                await RotationTask(from, to, cIndex);
                            }).Build();
            }
            await _task;
        }

        private async Task RotationTask(float from, float to, int index)
        {
            // The arrow tween is not awaited. It runs with a Back ease-out during the backlight
            // sequence below, which takes 500 ms in total, the same as ArrowRotationTime.
            new Animator(SceneObject.FramePulse).LinearInterpolation(ArrowRotationTime, from, to,
                                                v => { _arrow.TransformModel.Angle = 180 - v; },
                                                (fromP, toP, timeP) => Back.EaseOut(timeP, fromP, toP - fromP), null);

            _backlight.StateMachine.SendEvent(new ParamEvent<string>("hide"));
            await GameTimer.Wait(BackLightHideTime, SceneObject.FramePulse);
            // The backlight angle changes while the backlight is hidden, then it is shown again at
            // the new sector.
            _backlightAngle.TransformModel.Angle = 180 - to;
            _backlight.StateMachine.SendEvent(new ParamEvent<string>("show"));
            await GameTimer.Wait(BackLightShowTime, SceneObject.FramePulse);
            _sectros[index].StateMachine.SendEvent(new ParamEvent<string>("show"));
            // Sets the arrow exactly to its final angle after the eased tween.
            _arrow.TransformModel.Angle = 180 - to;
        }

        private Evtero.Events.Event GetReelItemPostEventById(int index)
        {
            var re = string.Empty;

            switch(index)
            {
                case 1:
                    re = "up1";
                    break;
                case 2:
                    re = "up2";
                    break;
                case 3:
                    re = "up3";
                    break;
                case 0:
                    re = "collect";
                    break;
            }

            return new ParamEvent<string>(re);
        }

        /// <summary>
        /// Blink animation for "Collect" sector.
        /// </summary>
        public async Task BlinkAnimation()
        {
            // Waits for every queued rotation first, so the blink starts only once the arrow has
            // stopped.
            await _task;
            _backlight.StateMachine.SendEvent(new ParamEvent<string>("show_blinking_animation"));
            await GameTimer.Wait(BlinkTime, SceneObject.FramePulse);
        }
    }
}
