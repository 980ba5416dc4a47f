/*
 * Drives the scene for a bonus with an outer wheel, an inner wheel and minor and major jackpot
 * fields, mostly by posting state machine events to named child objects. Sector counts are set
 * through SetOuterWheelData and SetInnerWheel and must be in place before the matching Start call,
 * which uses them for the bounce angle and the per-frame arrow math. Each Start call builds a new
 * rotator, hooks its per-frame update to FramePulsate and returns a task. That task completes in
 * the rotator's OnStop handler, after StopWheelOuter or StopWheelInner has been given a sector.
 * The _wheelStopping flag is shared by both wheels.
 */
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using BRITEVEX.Shared.API.Model.Lobby;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.Core.RotatingSectors;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1036.bonus
{
    public class BonusGame1036UI : IDisposable
    {
        /// <summary>
        /// The mode values 2, 3 and 4 select the wheel look in SetOuterWheelMode and SetInnerWheel.
        /// </summary>
        private const int BonusOneWheelId = 2;
        private const int BonusTwoWheelsId = 3;
        private const int BonusFullId = 4;

        /// <summary>
        /// Created anew by each Start call, so the Stop methods and frame updates need a Start to
        /// have run first.
        /// </summary>
        private RotatingSectors _wheelOuterRotating;
        private RotatingSectors _wheelInnerRotating;
        private readonly SceneObject _wheelOuter;
        private readonly SceneObject _wheelInner;
        private readonly SceneObject _arrowOuter;
        private readonly SceneObject _arrowInner;
        private readonly SoundPlayerSceneObject _wheelStopSound;
        private readonly SceneObject _mode;
        private readonly SceneObject _spinsContainer;
        /// <summary>
        /// Both counts stay zero until their setters run, and both are used as divisors for sector
        /// and bounce angles.
        /// </summary>
        private int _outerSectorsCount;
        private int _innerSectorsCount;
        /// <summary>
        /// Set by the bounce callback and cleared on stop or start; while set, the active arrow is
        /// held at angle 0.
        /// </summary>
        private bool _wheelStopping;

        /// <summary>
        /// Multiplies each jackpot's combinationMultiplier when the displayed prize is computed.
        /// </summary>
        private readonly double _totalBet;

        public SceneObject SceneObject { get; private set; }

        public BonusGame1036UI(SceneObject sceneObject, SoundPlayerSceneObject wheelStopSound, double totalBet)
        {
            SceneObject = sceneObject;
            _wheelStopSound = wheelStopSound;
            _mode = SceneObject.FindById<SceneObject>("Mode");
            _spinsContainer = SceneObject.FindById<SceneObject>("SpinsContainer");
            _wheelOuter = SceneObject.FindById<SceneObject>("Wheel");
            _wheelInner = SceneObject.FindById<SceneObject>("WheelCenter");
            _arrowOuter = _mode.FindById<SceneObject>("LugOuter");
            _arrowInner = _mode.FindById<SceneObject>("LugInner");
            _totalBet = totalBet;
        }

        public void Dispose()
        {
            SceneObject.Dispose();
        }

        /// <summary>
        /// Cancellation is checked between steps, so a cancelled token skips the remaining steps
        /// but does not undo an event already posted. The outer wheel is always shown here with
        /// jackpots disabled.
        /// </summary>
        public async Task Appearance(int mode, CancellationToken stopToken)
        {
            await _mode.PostStateMachineEventAsync("appearance");

            if (stopToken.IsCancellationRequested) return;
            await _spinsContainer.PostStateMachineEventAsync("appear_spins");

            if (stopToken.IsCancellationRequested) return;
            SetOuterWheelMode(mode, false);

            if (mode == BonusOneWheelId) // Only outer wheel is possible, disable multiplier
                await _spinsContainer.PostStateMachineEventAsync("disable_multiplier");
        }

        public async Task Disappearance()
        {
            await _mode.PostStateMachineEventAsync("disappearance");
        }

        /// <summary>
        /// For a mode other than 2, 3 or 4, the event stays empty and an empty string is posted;
        /// mode 4 ignores jackpotsEnabled.
        /// </summary>
        public void SetOuterWheelMode(int mode, bool jackpotsEnabled)
        {
            SceneObject wheelSO = _mode.FindById<SceneObject>("Wheel");
            string wheelEvent = "";
            switch (mode)
            {
                case BonusOneWheelId:
                    wheelEvent = jackpotsEnabled ? "betlevel_1" : "betlevel_1_disabled";
                    break;
                case BonusTwoWheelsId:
                    wheelEvent = jackpotsEnabled ? "betlevel_2" : "betlevel_2_disabled";
                    break;
                case BonusFullId:
                    wheelEvent = "betlevel_3";
                    break;
            }
            wheelSO.PostStateMachineEvent(wheelEvent);
        }

        /// <summary>
        /// Only the length is kept; the values themselves are not displayed here.
        /// </summary>
        public void SetOuterWheelData(int[] values)
        {
            _outerSectorsCount = values.Length;
        }

        public void SetInnerWheel(object[] values, int mode)
        {
            SceneObject innerWheelSO = _mode.FindById<SceneObject>("WheelCenter");
            // A null array falls back to 11 sectors.
            _innerSectorsCount = values != null ? values.Length : 11;
            // Mode 4 selects the "major" look; every other mode selects "minor".
            innerWheelSO.PostStateMachineEvent(mode == BonusFullId ? "major" : "minor");
        }

        public void ShowJackpotFields(bool isShow)
        {
            var jackpotMinor = _mode.FindById<SceneObject>("JackpotPrizeMinor");
            var jackpotMajor = _mode.FindById<SceneObject>("JackpotPrizeMajor");
            jackpotMinor.PostStateMachineEvent(isShow ? "show" : "hide");
            jackpotMajor.PostStateMachineEvent(isShow ? "show" : "hide");
        }

        public void SetJackpotValues(GameJackpotDto[] jackpots)
        {
            var jackpotMinor = _mode.FindById<SceneObject>("JackpotPrizeMinor");
            var jackpotMajor = _mode.FindById<SceneObject>("JackpotPrizeMajor");

            var txtMinor = jackpotMinor.FindById<BitmapTextSceneObject>("JackpotPrizeText");
            var txtMajor = jackpotMajor.FindById<BitmapTextSceneObject>("JackpotPrizeText");

            // A null array clears both texts instead of computing prizes.
            if (jackpots == null)
            {
                txtMinor.Text = "";
                txtMajor.Text = "";
                return;
            }

            // First throws when no entry has the id, so a non-null array must hold both id 1 and
            // id 2.
            var minor = jackpots.First(value => value.id == 1);
            var major = jackpots.First(value => value.id == 2);

            // Example: prize 1000, combinationMultiplier 50 and total bet 2 give 1000 + 50 × 2 =
            // 1100, shown with a leading "$".
            var minorFullPrize = minor.prize + minor.combinationMultiplier * _totalBet;
            var majorFullPrize = major.prize+ major.combinationMultiplier * _totalBet;

            txtMinor.Text = "$" + minorFullPrize.ToCommaSeparatedString();
            txtMajor.Text = "$" + majorFullPrize.ToCommaSeparatedString();
        }

        public async Task ActivateJackpot(string jackpotName)
        {
            // The name must complete an existing object id, such as "Minor" or "Major". The draw
            // order rises by 100 on every call, so repeated calls keep stacking.
            var eName = "JackpotPrize" + jackpotName;
            var jackpot = _mode.FindById<SceneObject>(eName);
            var label = jackpot.FindById<SceneObject>("JackpotPrizeLabel");
            jackpot.DrawOrder += 100;
            await label.PostStateMachineEventAsync("big");
        }

        public void SetJackpotMultiplier(GameJackpotDto jackpotInfo, int multiplier)
        {
            // Id 1 maps to the minor field; any other id maps to the major field.
            var eName = "JackpotPrize" + (jackpotInfo.id == 1 ? "Minor" : "Major");
            var jackpot = _mode.FindById<SceneObject>(eName);
            var txt = jackpot.FindById<BitmapTextSceneObject>("JackpotPrizeText");

            // The whole prize is scaled. With the figures above and a multiplier of 3, the result
            // is (1000 + 50 × 2) × 3 = 3300.
            var fullprize = (jackpotInfo.prize + jackpotInfo.combinationMultiplier * _totalBet) * multiplier;
            txt.Text = "$" + fullprize.ToCommaSeparatedString();

            jackpot.PostStateMachineEvent("blinking");
        }

        public async Task DisableInnerWheel()
        {
            await _spinsContainer.PostStateMachineEventAsync("disable_multiplier");
        }

        public Task StartOuterWheelAnimation()
        {
            var tcs = new TaskCompletionSource<bool>();

            // BounceMaxAngle is a tenth of a sector. With 12 sectors, a sector is 30° and the
            // bounce at most 3°.
            _wheelOuterRotating = new RotatingSectors(new RotatingSectorsSettings
            {
                SectorsCount = _outerSectorsCount,
                Speed = 240,
                AcceleratingTime = TimeSpan.FromSeconds(1),
                StoppingTime = TimeSpan.FromSeconds(2),
                MinimalRunTime = TimeSpan.FromSeconds(2),
                BounceTime = TimeSpan.FromSeconds(0.75),
                BounceMaxAngle = 36f/_outerSectorsCount
            });
            // The frame update is unhooked first so the rotator is no longer driven. The returned
            // task completes only after the spins container's blinking event has finished and the
            // stop sound has started.
            _wheelOuterRotating.OnStop += async () =>
            {
                SceneObject.FramePulse.FramePulsate -= UpdateWheelOuterData;
                _arrowOuter.PostStateMachineEvent("blinking");
                await _spinsContainer.PostStateMachineEventAsync("blinking");

                _wheelStopping = false;
                _wheelStopSound.Play();

                tcs.TrySetResult(true);
            };
            _wheelOuterRotating.OnBounce += () =>
            {
                _wheelStopping = true;
            };
            // The flag is reset before starting, and the frame hook is added after Start, so the
            // first update sees a running rotator.
            _wheelStopping = false;
            _wheelOuterRotating.Start();
            SceneObject.FramePulse.FramePulsate += UpdateWheelOuterData;

            return tcs.Task;
        }

        private void UpdateWheelOuterData(float f)
        {
            // The frame value is treated as elapsed milliseconds.
            _wheelOuterRotating.Update(TimeSpan.FromMilliseconds(f));
            var angle = _wheelOuterRotating.Angle;
            var sectorAngle = 360f / _outerSectorsCount;
            _wheelOuter.TransformModel.Angle = angle;
            // The arrow is tilted back by the angle's offset within the current sector, so it
            // snaps back each time a sector boundary passes. With 12 sectors and angle 75,
            // floor(75 / 30) = 2, the offset is 75 − 60 = 15, and the arrow angle is −15.
            _arrowOuter.TransformModel.Angle = _wheelStopping ? 0 : -(angle - (int)Math.Floor(angle / sectorAngle) * sectorAngle);
        }

        /// <summary>
        /// This only tells the rotator where to land; the task from StartOuterWheelAnimation
        /// resolves later in OnStop.
        /// </summary>
        public void StopWheelOuter(int sector)
        {
            _wheelOuterRotating.Stop(sector);
        }

        /// <summary>
        /// A cancelled token after the first event skips showing the bonus multiplier.
        /// </summary>
        public async Task SecondWheelPrepare(CancellationToken stopToken)
        {
            SceneObject bonusMultiplier = _mode.FindById<SceneObject>("BonusMultiplier");

            await _spinsContainer.PostStateMachineEventAsync("disable_outer_wheel");

            if (stopToken.IsCancellationRequested) return;
            await bonusMultiplier.PostStateMachineEventAsync("show");
        }

        public Task StartInnerWheelAnimation()
        {
            var tcs = new TaskCompletionSource<bool>();

            // The speed has the opposite sign and twice the magnitude of the outer wheel's speed.
            _wheelInnerRotating = new RotatingSectors(new RotatingSectorsSettings
            {
                SectorsCount = _innerSectorsCount,
                Speed = -480,
                AcceleratingTime = TimeSpan.FromSeconds(1),
                StoppingTime = TimeSpan.FromSeconds(2),
                MinimalRunTime = TimeSpan.FromSeconds(2),
                BounceTime = TimeSpan.FromSeconds(0.75),
                BounceMaxAngle = 36f / _innerSectorsCount
            });
            // Blinks both arrows, unlike the outer wheel's stop handler, then waits for the
            // container's finish event before completing the task.
            _wheelInnerRotating.OnStop += async () =>
            {
                SceneObject.FramePulse.FramePulsate -= UpdateWheelInnerData;
                _arrowInner.PostStateMachineEvent("blinking");
                _arrowOuter.PostStateMachineEvent("blinking");
                await _spinsContainer.PostStateMachineEventAsync("multiplier_wheel_finish");

                _wheelStopping = false;
                _wheelStopSound.Play();

                tcs.TrySetResult(true);
            };
            _wheelInnerRotating.OnBounce += () =>
            {
                _wheelStopping = true;
            };
            _wheelStopping = false;
            _wheelInnerRotating.Start();
            SceneObject.FramePulse.FramePulsate += UpdateWheelInnerData;

            return tcs.Task;
        }

        private void UpdateWheelInnerData(float f)
        {
            _wheelInnerRotating.Update(TimeSpan.FromMilliseconds(f));
            var angle = _wheelInnerRotating.Angle;
            var sectorAngle = 360f / _innerSectorsCount;
            // Measuring from 360 turns the negative-speed rotation into a growing angle. With 11
            // sectors (about 32.73° each) and angle 300, realAngle is 60, floor(60 / 32.73) = 1,
            // and the arrow angle is about 27.27°, positive rather than negated as on the outer
            // wheel.
            var realAngle = 360 - angle;
            _wheelInner.TransformModel.Angle = angle;
            _arrowInner.TransformModel.Angle = _wheelStopping ? 0 : realAngle - (int) Math.Floor(realAngle / sectorAngle) * sectorAngle;
        }

        /// <summary>
        /// As with the outer wheel, the task from StartInnerWheelAnimation resolves only when the
        /// rotator raises OnStop.
        /// </summary>
        public void StopWheelInner(int sector)
        {
            _wheelInnerRotating.Stop(sector);
        }
    }
}
