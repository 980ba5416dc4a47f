/*
 * Drives two concentric bonus wheels. It finds the wheel, lug and action containers under the root
 * scene object, spins both wheels through their own RotatingSectors logic and stops each wheel on
 * a requested sector. Initialize must run before any other call, because it resolves the scene
 * objects and builds the rotation and lug logic. StartRotating hooks a per-frame update that
 * writes each running wheel's angle, and a lug angle derived from it, into the scene. StopRotating
 * marks a wheel stopped when its OnStop fires and unhooks the frame update once both wheels are
 * stopped.
 */
namespace VDS.Areas.MachineScreen.Slots.Game1054.Bonus
{
    using System;
    using System.Threading.Tasks;
    using SOLMETOR.Areas.MachineScreen.Slots.Game1054.Bonus;
    using SOLMETOR.Core.RotatingSectors;
    using Evtero.Scene.V2;
    using SF.Common.Utils;
    using VDS.Areas.MachineScreen.Slots.Game1040.Bonus;

    internal class BonusGame1054Ui
    {
        private const int OuterWheelSectorsCount = 8;
        private const int InnerWheelSectorsCount = 6;

        /// <summary>
        /// These are the wheelType codes. StopRotating completes at once for any other value, and
        /// ShowWinAnimation plays the inner win state for any value but the outer code.
        /// </summary>
        private const int OuterWheelType = 1;
        private const int InnerWheelType = 2;

        private const string BonusAppearanceState = "appearance";
        private const string BonusDisappearanceState = "disappearance";
        private const string StartBonusAnimationState = "appear_spins";

        private const string OuterWheelWinState = "wheel_outer";
        private const string InnerWheelWinState = "wheel_inner";

        private const string OuterWheelContainerName = "Wheel";
        private const string InnerWheelContainerName = "WheelCenter";
        private const string WheelsActionsContainerName = "SpinsContainer";

        private const string LugOuterName = "LugOuter";
        private const string LugInnerName = "LugInner";

        private const string BonusLugClickSoundName = "SingleClick";

        private readonly BonusSoundsLogic _soundsLogic;
        private readonly SceneObject _rootSo;

        private SceneObject _outerWheelSo;
        private SceneObject _innerWheelSo;
        private SceneObject _lugOuter;
        private SceneObject _lugInner;
        private SceneObject _wheelsActionsSo;

        private RotatingSectors _outerWheelRotating;
        private RotatingSectors _innerWheelRotating;
        private LugMoveLogic _lugInnerMoveLogic;
        private LugMoveLogic _lugOuterMoveLogic;

        /// <summary>
        /// While a flag is true, the per-frame update skips that wheel. Both flags are true after
        /// Initialize, StartRotating clears both, and each is set again when its wheel's stop
        /// completes.
        /// </summary>
        private bool _innerStopped;
        private bool _outerStopped;

        public BonusGame1054Ui(SceneObject rootSo, BonusSoundsLogic soundsLogic)
        {
            _rootSo = rootSo;
            _soundsLogic = soundsLogic;
        }

        public void Initialize()
        {
            _outerWheelSo = _rootSo.FindById<SceneObject>(OuterWheelContainerName);
            _innerWheelSo = _rootSo.FindById<SceneObject>(InnerWheelContainerName);
            _lugOuter = _rootSo.FindById<SceneObject>(LugOuterName);
            _lugInner = _rootSo.FindById<SceneObject>(LugInnerName);
            _wheelsActionsSo = _rootSo.FindById<SceneObject>(WheelsActionsContainerName);

            _outerWheelRotating = 
                new RotatingSectors(new RotatingSectorsSettings
                                    {
                                        SectorsCount = OuterWheelSectorsCount,
                                        Speed = 400f,
                                        AcceleratingTime = TimeSpan.FromSeconds(1),
                                        StoppingTime = TimeSpan.FromSeconds(2),
                                        MinimalRunTime = TimeSpan.FromSeconds(2),
                                        BounceTime = TimeSpan.FromSeconds(0.75),
                                        BounceMaxAngle = 4.5f,
                                    });

            _innerWheelRotating = 
                new RotatingSectors(new RotatingSectorsSettings
                                    {
                                        SectorsCount = InnerWheelSectorsCount,
                                        Speed = -400f,
                                        AcceleratingTime = TimeSpan.FromSeconds(1),
                                        StoppingTime = TimeSpan.FromSeconds(2),
                                        MinimalRunTime = TimeSpan.FromSeconds(2),
                                        BounceTime = TimeSpan.FromSeconds(0.75),
                                        BounceMaxAngle = 6f
                                    });

            _lugInnerMoveLogic = new LugMoveLogic(30f, -10, -40);
            // The outer lug takes the same first argument as the inner lug and the negated second
            // and third arguments.
            _lugOuterMoveLogic = new LugMoveLogic(30f, 10, 40);

            _innerStopped = true;
            _outerStopped = true;
        }

        public async Task WaitBonusAppearing()
        {
            await _rootSo.WaitForAnimationComplete(BonusAppearanceState);
            // The actions container's start animation is awaited only after the root appearance
            // finishes, so the two play in sequence.
            await _wheelsActionsSo.WaitForAnimationComplete(StartBonusAnimationState);
        }

        public Task WaitBonusDisappearing()
        {
            return _rootSo.WaitForAnimationComplete(BonusDisappearanceState);
        }

        public void StartRotating()
        {
            _innerStopped = false;
            _outerStopped = false;

            _rootSo.FramePulse.FramePulsate += UpdateWheelData;
            // Only the inner lug's click event plays the click sound.
            _lugInnerMoveLogic.OnClick += OnLugClick;

            _innerWheelRotating.Start();
            _outerWheelRotating.Start();
        }

        private void OnLugClick()
        {
            _soundsLogic.StartSound(BonusLugClickSoundName, false);
        }

        private void UpdateWheelData(float gameTime)
        {
            // A wheel whose stop has completed is no longer updated and keeps its last angle while
            // the other wheel may still turn.
            if (!_outerStopped)
            {
                UpdateWheel(gameTime, _outerWheelRotating, _lugOuterMoveLogic, _outerWheelSo, _lugOuter);
            }

            if (!_innerStopped)
            {
                UpdateWheel(gameTime, _innerWheelRotating, _lugInnerMoveLogic, _innerWheelSo, _lugInner);
            }
        }

        private static void UpdateWheel(float gameTime, RotatingSectors wheelLogic, LugMoveLogic lugMoveLogic, SceneObject wheelSo, SceneObject lugSo)
        {
            // The frame pulse value is taken as milliseconds of elapsed time.
            wheelLogic.Update(TimeSpan.FromMilliseconds(gameTime));
            var angle = wheelLogic.Angle;
            wheelSo.TransformModel.Angle = angle;

            var sectorAngle = 360.0f / wheelLogic.SectorsCount;

            // This keeps the part of the angle past the last whole sector, with the angle's sign.
            // For the 8-sector outer wheel the sector is 45: an angle of 100 gives 100 - 2*45 =
            // 10, and -100 gives -100 + 90 = -10.
            var lugAngle = angle - (int)Math.Floor(Math.Abs(angle) / sectorAngle) * sectorAngle * Math.Sign(angle);
            lugMoveLogic.Update(lugAngle);
            lugSo.TransformModel.Angle = lugMoveLogic.Angle;
        }

        public Task StopRotating(int sectorNumber, int wheelType)
        {
            // The returned task completes when the chosen wheel raises OnStop, or at once for an
            // unknown wheelType.
            var taskSource = new TaskCompletionSource<bool>();

            // stopAction is declared before it is assigned so the lambda can refer to itself and
            // remove itself from OnStop, making it a one-shot handler.
            Action stopAction = () => {};

            stopAction = () =>
                         {
                             if (wheelType == OuterWheelType)
                             {
                                 _outerStopped = true;
                             }
                             else if (wheelType == InnerWheelType)
                             {
                                 _innerStopped = true;
                             }

                             // Only the stop that leaves both wheels stopped unhooks the frame
                             // update and the click sound.
                             if (_outerStopped && _innerStopped)
                             {
                                 _rootSo.FramePulse.FramePulsate -= UpdateWheelData;
                                 _lugInnerMoveLogic.OnClick -= OnLugClick;
                             }

                             taskSource.TrySetResult(true);

                             if (wheelType == OuterWheelType)
                             {
                                 _outerWheelRotating.OnStop -= stopAction;
                             }
                             else if (wheelType == InnerWheelType)
                             {
                                 _innerWheelRotating.OnStop -= stopAction;
                             }
                         };

            if (wheelType == OuterWheelType)
            {
                // The handler is attached before Stop so it is already in place even if Stop
                // raises OnStop right away.
                _outerWheelRotating.OnStop += stopAction;
                _outerWheelRotating.Stop(sectorNumber);
            }
            else if (wheelType == InnerWheelType)
            {
                _innerWheelRotating.OnStop += stopAction;
                _innerWheelRotating.Stop(sectorNumber);
            }
            else
            {
                taskSource.TrySetResult(true);
            }

            return taskSource.Task;
        }

        public Task ShowWinAnimation(int wheelType)
        {
            return _wheelsActionsSo.WaitForAnimationComplete(wheelType == OuterWheelType ? OuterWheelWinState : InnerWheelWinState);
        }
    }
}
