/*
 * Drives the bonus wheel scene: a rotating-sector animator moves the wheel, and named
 * state-machine events drive the wheel darkening, the minor and major jackpot panels and the spin
 * counter. Initialize must run first, because it builds the animator and looks up every child
 * scene object by id. StartRotating hooks UpdateData onto the scene's frame pulse, so each frame
 * advances the animator and writes its angle, offset by the stored base angle, to the wheel
 * transform. StopRotating asks the animator to stop a computed number of sectors ahead and returns
 * a task that completes when the animator raises OnStop. At that point the frame hook is removed
 * and the final angle is folded into the base angle for the next spin.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SOLMETOR.Core.RotatingSectors;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.Utils;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Utils;

namespace VDS.Areas.MachineScreen.Slots.Game1040.Bonus
{
    class BonusGame1040Ui:IDisposable
    {
        private const string WheelContainerName = "Wheel";
        private const string WheelDarContainerkName = "WheelDark";
        private const string MinorValueContainerName = "Minor";
        private const string MajorValueContainerName = "Major";
        private const string JackpotTextContainerName = "JackpotPrize9";
        private const string CounterSpinContainerName = "CounterSpin";

        private const string ShowDarkState = "show_dark";
        private const string HideDarkState = "hide_dark";
        private const string DisableState = "disable";
        private const string EnableState = "enable";
        private const string CleanState = "clean";

        /// <summary>
        /// SetCurrentSpin indexes this array directly, so the valid spin values are 0 to 4 and any
        /// other value throws IndexOutOfRangeException.
        /// </summary>
        private static readonly string[] SpinsCountersStates = new[] {"first", "second", "third", "last", "one"};

        private readonly SceneObject _sceneObject;
        private readonly int _sectorsCount;

        private SceneObject _counterSpinObject;

        private SceneObject _wheelDarkObject;
        private SceneObject _majorValueObject;
        private SceneObject _minorValueObject;

        protected SceneObject WheelObject { get; set; }
        protected RotatingSectors WheelRotating { get; set; }

        /// <summary>
        /// Base wheel angle in degrees left by earlier spins; the code adds WheelRotating.Angle on
        /// top of it, treating the animator's angle as relative to the start of the current spin.
        /// </summary>
        protected float _prevAngle;
        /// <summary>
        /// Running total of sectors the wheel has advanced; it is not reduced modulo the sector
        /// count, so StopRotating takes the remainder itself.
        /// </summary>
        protected int _prevSector;

        public BonusGame1040Ui(SceneObject sceneObject, int sectorsCount)
        {
            _sceneObject = sceneObject;
            _sectorsCount = sectorsCount;
        }

        public virtual void Initialize()
        {
            // The bounce limit shrinks as sectors get narrower, e.g. 12 sectors give a
            // BounceMaxAngle of 3 degrees.
            WheelRotating = new RotatingSectors(new RotatingSectorsSettings
            {
                SectorsCount = _sectorsCount,
                Speed = -300,
                AcceleratingTime =  TimeSpan.FromSeconds(1.0),
                StoppingTime = TimeSpan.FromSeconds(2.0),
                MinimalRunTime = TimeSpan.FromSeconds(2.0),
                BounceTime = TimeSpan.FromSeconds(0.75),
                BounceMaxAngle = 36f / _sectorsCount
            });

            _counterSpinObject = _sceneObject.FindById<SceneObject>(CounterSpinContainerName);
            WheelObject = _sceneObject.FindById<SceneObject>(WheelContainerName);
            _wheelDarkObject = _sceneObject.FindById<SceneObject>(WheelDarContainerkName);
            _majorValueObject = _sceneObject.FindById<SceneObject>(MajorValueContainerName);
            _minorValueObject = _sceneObject.FindById<SceneObject>(MinorValueContainerName);

            // Resets the spin counter display and zeroes the base angle so the wheel math starts
            // from the unrotated position.
            _counterSpinObject.PostStateMachineEvent(CleanState);
            _prevAngle = 0;
        }

        public void ForceSetSector(int sector)
        {
            _prevSector = sector;
            // Each sector spans 360 / sectorsCount degrees, with the sign matching the negative
            // spin speed, e.g. 8 sectors and sector 3 give -45 * 3 = -135 degrees.
            _prevAngle = -360f/_sectorsCount*sector;
            WheelObject.TransformModel.Angle = _prevAngle;
        }

        public virtual void StartRotating()
        {
            // The handler stays attached until StopRotating's stop action removes it, so each
            // StartRotating needs a matching StopRotating.
            _sceneObject.FramePulse.FramePulsate += UpdateData;
            WheelRotating.Start();
        }

        public virtual Task StopRotating(int sectorNumber)
        {
            var completeTaskSource = new TaskCompletionSource<bool>();
            
            // Declared before it is assigned so that the lambda below can refer to itself and
            // unsubscribe from OnStop.
            Action stopAction = () => { };

            stopAction = () =>
            {
                _sceneObject.FramePulse.FramePulsate -= UpdateData;
                // Folds the angle the animator ended at into the base, so the next spin continues
                // from where the wheel stopped instead of jumping back.
                _prevAngle = WheelRotating.Angle + _prevAngle;

                // TrySetResult does not throw if the task has already been completed.
                completeTaskSource.TrySetResult(true);
                WheelRotating.OnStop -= stopAction;   
            };

            // Converts an absolute target sector into a forward step count; adding _sectorsCount
            // keeps the value non-negative, because C# % keeps the sign of the left operand.
            // Example with 8 sectors, _prevSector 11 and target 2: 11 % 8 = 3, (2 - 3 + 8) % 8 =
            // 7, so the wheel advances 7 and _prevSector becomes 18, which is 2 modulo 8. A target
            // equal to the current sector gives 0.
            int resSector = (sectorNumber - _prevSector % _sectorsCount + _sectorsCount) % _sectorsCount;
            _prevSector += resSector;

            // Subscribed before Stop is called so that the stop notification cannot be missed.
            WheelRotating.OnStop += stopAction;
            WheelRotating.Stop(resSector);

            return completeTaskSource.Task;
        }

        public void ShowWinAnimation()
        {
            _wheelDarkObject.PostStateMachineEvent(ShowDarkState);
        }

        public async Task WaitHideWinAnimation()
        {
            // ShowWinAnimation only posts show_dark; this waits until the hide_dark animation has
            // finished.
            await _wheelDarkObject.WaitForAnimationComplete(HideDarkState);
        }
        public void EnableMajor(bool value)
        {
            _majorValueObject.PostStateMachineEvent(value ? EnableState : DisableState);
        }

        public void EnableMinor(bool value)
        {
            _minorValueObject.PostStateMachineEvent(value ? EnableState : DisableState);
        }

        public void SetJackpotValues(GameJackpotDto[] jackpots, double totalBet)
        {

            var minorTextObj = _minorValueObject.FindById<TextRendererSceneObject>(JackpotTextContainerName);
            var majorTextObj = _majorValueObject.FindById<TextRendererSceneObject>(JackpotTextContainerName);
            // A null jackpot array blanks both amounts instead of showing stale values.
            if (jackpots == null)
            {
                minorTextObj.EditedLine.Text = "";
                majorTextObj.EditedLine.Text = "";
            }
            else
            {
                // Minor is the entry with id 1 and major the entry with id 2; First throws
                // InvalidOperationException if either is absent.
                var minorJackpot = jackpots.First(value => value.id == 1);
                var majorJackpot = jackpots.First(value => value.id == 2);

                // Displayed amount is the base prize plus the multiplier scaled by the total bet,
                // e.g. prize 1000, multiplier 50 and totalBet 2 give 1100, shown with a "$"
                // prefix.
                double minor = minorJackpot.prize + minorJackpot.combinationMultiplier * totalBet;
                double major = majorJackpot.prize + majorJackpot.combinationMultiplier * totalBet;

                minorTextObj.EditedLine.Text = "$" + minor.ToCommaSeparatedString();
                majorTextObj.EditedLine.Text = "$" + major.ToCommaSeparatedString();
            }
        }

        public void SetCurrentSpin(int curSpin)
        {
            _counterSpinObject.PostStateMachineEvent(SpinsCountersStates[curSpin]);
        }

        protected virtual void UpdateData(float gameTime)
        {
            var oldAngle = _prevAngle;
            // The frame pulse time is treated as milliseconds.
            WheelRotating.Update(TimeSpan.FromMilliseconds(gameTime));
            // _prevAngle changes only when a spin stops, so during a spin this is the base plus
            // the animator's progress.
            var newAngle = WheelRotating.Angle + oldAngle;
            WheelObject.TransformModel.Angle = newAngle;
        }

        public void Dispose()
        {
            // Disposes the scene object passed to the constructor, so this class owns it from then
            // on.
            _sceneObject.Dispose();
        }
    }
}
