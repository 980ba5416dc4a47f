/*
 * Drives the bonus screen: a 22-sector main wheel and a 7-sector center wheel, plus
 * spins-remaining and total-win texts. Each start call creates a new RotatingSectors and hooks an
 * update method to the scene's frame pulse. It returns a task that completes once that rotator's
 * OnStop handler has finished. Stop and StopWheelCenter act on the rotator from the latest start,
 * so the matching start must come first. Events report spin start, spin stop and sector index
 * changes for each wheel.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SF.Common.Utils;
using SOLMETOR.Core.RotatingSectors;
using Evtero;
using Evtero.Actions;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Utils;
using BRITEVEX.Shared.API.Model.GameNRE;

namespace SOLMETOR.Slots.Game1030.Bonus
{
    public  class BonusGame1018UI : IDisposable {
     private static readonly Random Random = new Random();
    
    /// <summary>
    /// One value per main-wheel sector in wheel order, 22 entries to match SectorsCount. Unmap
    /// searches it to turn a chosen value into a sector position.
    /// </summary>
    private static readonly int[] Map = {9, 15, 5, 20, 10, 8, 25, 6, 1000, 5, 25, 10, 15, 5, 20, 12, 6, 40, 5, 4000, 2, 20};

    public readonly SceneObject SceneObject;
    private readonly SoundPlayerSceneObject _wheelStopSound;
    private readonly SceneObject _mode;
    private readonly SceneObject _spinsContainer;
    /// <summary>
    /// Sum of the final angles of finished main-wheel spins. It is added to each new rotator's
    /// angle so the wheel continues from where it stopped.
    /// </summary>
    private float _prevAngle;
    private RotatingSectors _rotating;
    private TaskCompletionSource<bool> _tcs;

    public const int SectorsCount = 22;
      public Task SmallWheelAnimationTask => _tcs.Task;
      private readonly SceneObject _wheelCenter;
    private RotatingSectors _wheelCenterRotating;
    private TaskCompletionSource<bool> _tcsWheelCenter;
    public const int WheelCenterSectorsCount = 7;

    private readonly SceneObject _wheel;
    private readonly SceneObject _lug;
    private readonly SceneObject _lugWheelCenter;
    private readonly BitmapTextSceneObject _spinsRemainingText;
    private readonly BitmapTextSceneObject _totalBetText;
    /// <summary>
    /// Last index computed by UpdateData or UpdateWheelCenterData; both methods share it.
    /// </summary>
    private int _ind;
    /// <summary>
    /// Running total of stop deltas; modulo SectorsCount it gives the sector where the main wheel
    /// now rests.
    /// </summary>
    private int _prevRes;
    private readonly SceneObject[] _spinsCountItems;
    private const int MaxSpinsCount = 4;
    private Animator _animator;

    public event Action SectorChanged;
    public event Action SpinStarted;
    public event Action SpinStoped;
        public event Action WheelCenterSectorChanged;
        public event Action WheelCenterSpinStarted;
        public event Action WheelCenterSpinStoped;

        public BonusGame1018UI(SceneObject sceneObject, SoundPlayerSceneObject wheelStopSound) {
      SceneObject = sceneObject;
      _wheelStopSound = wheelStopSound;
      _mode = SceneObject.FindById<SceneObject>("Mode");
      _wheel = SceneObject.FindById<SceneObject>("Wheel");
      _lug = SceneObject.FindById<SceneObject>("Lug");
            _lugWheelCenter = SceneObject.FindById<SceneObject>("Lug2");
            _spinsRemainingText = SceneObject.FindById<BitmapTextSceneObject>("SpinsRemainingText");
      _totalBetText = SceneObject.FindById<BitmapTextSceneObject>("TotalBetText");
      _spinsContainer = SceneObject.FindById<SceneObject>("SpinsContainer");
                _wheelCenter = SceneObject.FindById<SceneObject>("WheelCenter");

            _spinsCountItems = new SceneObject[MaxSpinsCount];
      // Looks up the items s1 through s4 in SpinsContainer.
      for (var index = 0; index < MaxSpinsCount; index++) {
        _spinsCountItems[index] = _spinsContainer.FindById<SceneObject>($"s{index + 1}");
      }

      // Animator driven by the scene's frame pulse; it interpolates the total-win text.
      _animator = new Animator(sceneObject.FramePulse);
    }

    public void Dispose() {
      this.SceneObject.Dispose();
      _animator.Dispose();
    }
        
        public Task StartSpinAnimation() {
      var tcs = new TaskCompletionSource<bool>();

      _rotating = new RotatingSectors(new RotatingSectorsSettings {
        SectorsCount = SectorsCount,
        Speed = 240,
        AcceleratingTime = TimeSpan.FromSeconds(1),
        StoppingTime = TimeSpan.FromSeconds(2),
        MinimalRunTime = TimeSpan.FromSeconds(2),
        BounceTime = TimeSpan.FromSeconds(0.75),
        BounceMaxAngle = 1.6363636f,
      });

      _rotating.OnStart += () => {
                      this._lug.PostStateMachineEvent("blinking");
                      SpinStarted?.Invoke();
      };
            

      _rotating.OnBounce += () => {
      };

      // Unhooks UpdateData so the rotator is no longer advanced, and saves the final angle. It
      // resets the lug, waits 250 on the frame-pulse timer before raising SpinStoped, then waits
      // another 250 before completing the task.
      _rotating.OnStop += async () => {
        SceneObject.FramePulse.FramePulsate -= UpdateData;

        // Folds this spin's angle into _prevAngle, so the next spin starts from the current wheel
        // rotation.
        _prevAngle = _rotating.Angle + _prevAngle;

                      this._lug.PostStateMachineEvent("default");
                      await GameTimer.Wait(250, SceneObject.FramePulse);
                      SpinStoped?.Invoke();

                      await GameTimer.Wait(250, SceneObject.FramePulse);
                      tcs.TrySetResult(true);
      };

      _rotating.Start();

      // UpdateData then runs every frame until OnStop removes it.
      SceneObject.FramePulse.FramePulsate += UpdateData;

      return tcs.Task;
    }

    private void UpdateData(float f) {
      float oldAngle = _prevAngle;
      // The frame value f is passed to the rotator as milliseconds.
      _rotating.Update(TimeSpan.FromMilliseconds(f));
      float currentAngle = _rotating.Angle + oldAngle;
      _wheel.TransformModel.Angle = currentAngle;

      // The angle is divided by the sector count (22), not by the sector width. For example,
      // angles 44 and 65 both give 2, and 66 gives 3. SectorChanged fires each time this quotient
      // changes.
      int newInd = (int) (currentAngle  / _rotating.SectorsCount);
      if (newInd != _ind) {
        _ind = newInd;
                      SectorChanged?.Invoke();
      }
    }

    public void Stop(CommonResponse choose, int[] map) {
      // Each Map entry is divided by choose.multiplayer using integer division. Unmap then picks a
      // sector from that array at position choose.userSelection, and delta is the forward distance
      // from the current rest sector. Example: target 3 with _prevRes 5 gives (3 - 5 + 22) % 22 =
      // 20. Adding SectorsCount before the final modulo keeps delta non-negative.
      var delta = (Unmap(map.Select(item => item / choose.multiplayer).ToArray(), choose.userSelection) - _prevRes % SectorsCount + SectorsCount) % SectorsCount;
      _prevRes += delta;    
      _rotating.Stop(delta);
    }
        
        /// <summary>
        /// Follows the same pattern as StartSpinAnimation, but with negative speed so the wheel
        /// turns the other way. Its task completes after the lug reset, stop sound and
        /// spins-container blink have finished.
        /// </summary>
        public Task StartWheelCenterAnimation() {
            var tcs = new TaskCompletionSource<bool>();

            _wheelCenterRotating = new RotatingSectors(new RotatingSectorsSettings {
                SectorsCount = WheelCenterSectorsCount,
                Speed = -480,
                AcceleratingTime = TimeSpan.FromSeconds(1),
                StoppingTime = TimeSpan.FromSeconds(2),
                MinimalRunTime = TimeSpan.FromSeconds(2),
                BounceTime = TimeSpan.FromSeconds(0.75),
                BounceMaxAngle = 5.142857f 
            });

            _wheelCenterRotating.OnStart += () => {
                this._lugWheelCenter.PostStateMachineEvent("blinking");
                WheelCenterSpinStarted?.Invoke();
            };

            _wheelCenterRotating.OnBounce += () => {
            };

            _wheelCenterRotating.OnStop += async () => {
                SceneObject.FramePulse.FramePulsate -= UpdateWheelCenterData;

                await this._lugWheelCenter.PostStateMachineEventAsync("default");

                  WheelCenterSpinStoped?.Invoke();
                   this._wheelStopSound.Play();
                  await _spinsContainer.PostStateMachineEventAsync("blinking");

                tcs.TrySetResult(true);
            };

            _wheelCenterRotating.Start();

            SceneObject.FramePulse.FramePulsate += UpdateWheelCenterData;

            return tcs.Task;
        }

        private void UpdateWheelCenterData(float f) {
            // The offset is always 0, so the center wheel's angle is not carried over between
            // spins.
            float oldAngle = 0;
            _wheelCenterRotating.Update(TimeSpan.FromMilliseconds(f));
            float currentAngle = _wheelCenterRotating.Angle + oldAngle;
            _wheelCenter.TransformModel.Angle = currentAngle; 

            int newInd = (int) (currentAngle  / _wheelCenterRotating.SectorsCount);

            if (newInd != _ind) {
                _ind = newInd;
                    WheelCenterSectorChanged?.Invoke();
            }
        }

        /// <summary>
        /// count must be 1 to 4: count 1 stops at offset 2, count 2 at 1, count 3 at 5 and count 4
        /// at 0. Any other value throws IndexOutOfRangeException.
        /// </summary>
        public void StopWheelCenter(int count) {
            int[] map = {2, 1, 5, 0};

            _wheelCenterRotating.Stop(map[count-1]);
        }

        /// <summary>
        /// Blinks the spins container and plays the stop sound, then waits for the container's
        /// "main_wheel_finish" event to complete.
        /// </summary>
        public async Task StartWheelBlink()
        {
            this._spinsContainer.PostStateMachineEvent("blinking");
            _wheelStopSound.Play();
            await this._spinsContainer.PostStateMachineEventAsync("main_wheel_finish");
        }

        /// <summary>
        /// Counts how many times icons[index] occurs at or before index, capping that count at its
        /// number of occurrences in Map. It then returns the Map position of that same occurrence.
        /// Example: 5 sits in Map at 2, 9, 13 and 18, so the second 5 returns 9. A value absent
        /// from Map returns index unchanged.
        /// </summary>
        private int Unmap(int[] icons, int index) {

            var icon = icons[index];
            int count = 0;

            for (int i = 0; i <= index; i++) {
                if (icons[i] == icon) {
                    count++;
                }
            }

            count = Math.Min(Map.Count(it => it == icon), count);

            if (count == 0) {
                return index;
            }

            int localCount = 0;
            int mapIndex = 0;
            while (localCount < count) {
                if (Map[mapIndex] == icon) {
                    localCount++;
                }

                mapIndex++;
            }

            // mapIndex has already moved past the matching entry, hence the minus one.
            return mapIndex - 1;
        }

        public async Task Appearance() {
      await _mode.PostStateMachineEventAsync("appearance");
    }

        public void SetRemainingNumber(int index) {
      _spinsRemainingText.Text = index.ToString();
    }

    /// <summary>
    /// Interrupts any running count-up so the new one starts from the text now shown. That text is
    /// parsed with double.Parse, so it must hold a number it accepts. The value then moves linearly
    /// to totalWin over 1500, formatted with ToShortenedString(6).
    /// </summary>
    public void SetTotalWinNumber(double totalWin) {
      _animator.InterruptAction();

      var prev = double.Parse(_totalBetText.Text);
      _animator.LinearInterpolation(1500f, prev, totalWin, v => _totalBetText.Text = v.ToShortenedString(6), MathHelper.LinearInterpolation);
    }
  }
}
