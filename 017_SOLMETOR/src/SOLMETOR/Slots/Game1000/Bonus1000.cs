/*
 * Drives a 22-sector bonus wheel. The constructor finds the Mode, Wheel, Lug and start-button
 * objects. Show arms the start button so a click plays the spin sound, raises OnStart, hides the
 * button and starts the RotatingSectors. Each Update copies the rotator's angle onto the wheel,
 * swings the lug, and raises SectorChanged (which plays a click) when the computed sector index
 * changes. Stop gives the rotator its landing sector; the rotator's OnBounce and OnStop events
 * then settle the lug, play the win animation, raise OnStop, and raise OnFinish when the
 * disappearance state is done.
 */
using Evtero;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SOLMETOR.Core.RotatingSectors;
using System;

namespace SOLMETOR.Slots.Game1000
{
    public class Bonus1000 : SceneObject
    {
        private readonly SceneObject _sceneObject;

        private SceneObject _mode;
        private SceneObject _wheel;
        private SceneObject _startButtonMode;
        private Button _startBtn;

        public Action StartCommand;

        /// <summary>
        /// Shared spin engine: Update feeds it elapsed time each frame, Start begins the spin,
        /// Stop(sector) sets where it lands, and Show hooks its OnBounce and OnStop events.
        /// </summary>
        private readonly RotatingSectors _rotating = new RotatingSectors(new RotatingSectorsSettings()
        {
            SectorsCount = 22,
            Speed = 240,
            AcceleratingTime = TimeSpan.FromSeconds(1),
            StoppingTime = TimeSpan.FromSeconds(2),
            MinimalRunTime = TimeSpan.FromSeconds(2),
            BounceTime = TimeSpan.FromSeconds(2),
            BounceMaxAngle = 2.0454545f
        });

        private int _ind;
        private SceneObject _lug;
        private int _lugDirection;
        /// <summary>
        /// Set by the rotator's OnBounce; it switches Update from swinging the lug out to easing it
        /// back.
        /// </summary>
        private bool _lugStopping;

        public event Action OnStart = () => { };
        public event Action OnFinish = () => { };
        public event Action OnStop = () => { };
        public event Action SectorChanged = () => { };

        public Bonus1000(SceneObject sceneObject)
            : base(sceneObject.Game)
        {
            _sceneObject = sceneObject;
            AddChild(_sceneObject);
            Size = _sceneObject.Size;

            _mode = _sceneObject.FindById<SceneObject>("Mode");
            _startButtonMode = _mode.FindById<SceneObject>("StartButtonMode");
            _wheel = _mode.FindById<SceneObject>("Wheel");
            _lug = _mode.FindById<SceneObject>("Lug");

            _startBtn = _startButtonMode.FindById<Button>("StartBtn");
            // The click always plays the button sound, but StartCommand is null until Show assigns
            // it, so a click before Show only makes the sound.
            _startBtn.Clicked += () =>
            {
                Mode_ClickButtonSound();
                if (StartCommand != null)
                {
                    StartCommand();
                }
            };

            SectorChanged += Mode_ClickSound;
            _lugDirection = -1;
        }

        public void ClickSpin()
        {
            _startBtn?.DoClick();
        }

        #region Animations

        public void Mode_Appearance()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("appearance"));
        }

        public void Mode_Disappearance()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("disappearance"));
        }

        public void StartButtonMode_HideButton()
        {
            _startButtonMode.StateMachine.SendEvent(new ParamEvent<string>("hide_button"));
        }

        public void Mode_WinAnimation()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("win_animation"));
        }

        public void Mode_ClickButtonSound()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("click_btn_sound"));
        }

        public void Mode_WheelRotateSound()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("wheel_rotate_sound"));
        }

        public void Mode_PlaySoundWheelRotate()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("play_sound_wheel_rotate"));
        }

        public void Mode_StopSoundWheelRotate()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("stop_sound_wheel_rotate"));
        }

        public void Mode_ClickSound()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("click_sound"));
        }

        public void Mode_WheelSoundOff()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("sound_off"));
        }

        #endregion

        public override void Update(GameTime time,
            Evtero.Models.TransformModel transformModel,
            Evtero.Models.ColorCorrectionModel colorModel,
            params Evtero.Models.AbstractModel[] customModels)
        {
            base.Update(time, transformModel, colorModel, customModels);

            _rotating.Update(time.ElapsedTime);
            _wheel.TransformModel.Angle = (float)_rotating.Angle;

            // lug update
            var lugUpdate = _lugDirection * time.ElapsedTime.Milliseconds * 0.05f;

            // lugUpdate is direction times the frame's Milliseconds component times 0.05, e.g. -1
            // × 16 × 0.05 = -0.8 per frame; it applies only while the wheel angle is non-zero and
            // the lug angle is at most 30.
            if (!_lugStopping) // rotate standart lug
            {
                _lug.TransformModel.Angle += 
                    Math.Abs((float)_rotating.Angle) > 0 && _lug.TransformModel.Angle <= 30
                    ? (float)lugUpdate
                    : 0;
            }
            else // rotate lug on stopping
            {
                // While stopping, lugUpdate is negative, so the test holds only when the lug is
                // more than one step below zero; it then moves back one step, e.g. -5 becomes -4.2
                // on a 16 ms frame.
                var op = _lug.TransformModel.Angle - (float)lugUpdate < 0 
                    ? (float)-lugUpdate
                    : 0;
                _lug.TransformModel.Angle += op;
            }

            // The rotator angle divided by SectorsCount, truncated: an angle of 45 gives 2, so the
            // index changes each time the angle crosses a multiple of 22.
            int curInd = (int)(_rotating.Angle / _rotating.SectorsCount);
            if (curInd != _ind)
            {
                _ind = curInd;
                SectorChanged();

                _lug.TransformModel.Angle = 0;
            }
        }

        /// <summary>
        /// Each call replaces StartCommand and adds another OnBounce and OnStop handler to the same
        /// _rotating, so repeated calls stack the stop sequence.
        /// </summary>
        public void Show()
        {
            Mode_Appearance();

            StartCommand = () =>
            {
                Mode_PlaySoundWheelRotate();
                OnStart();
                StartButtonMode_HideButton();
                _rotating.Start();
            };

            _rotating.OnBounce += () => _lugStopping = true;

            _rotating.OnStop += async () =>
            {
                // A zero direction makes every later lugUpdate zero, so the lug stays at the 0 set
                // here even though _lugStopping stays true.
                _lugDirection = 0;
                _lug.TransformModel.Angle = 0;

                Mode_StopSoundWheelRotate();

                await GameTimer.Wait(1000, FramePulse);
                Mode_WinAnimation();

                await GameTimer.Wait(1000, FramePulse);
                OnStop();

                var disappearance = _mode.StateMachine.FindStateById("disappearance");
                // OnFinish is attached before the disappearance event is sent, so the handler is
                // already in place when that state is entered.
                disappearance.EnterAction.Done += () => OnFinish();
                Mode_Disappearance();
            };
        }

        public void Stop(int sector)
        {
            _rotating.Stop(sector);
        }
    }
}
