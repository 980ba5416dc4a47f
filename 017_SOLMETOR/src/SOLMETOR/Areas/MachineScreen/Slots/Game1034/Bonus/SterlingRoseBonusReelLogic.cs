/*
 * Animates a vertical reel whose sector objects each show one icon taken from a separate numbered
 * icon pool. Start hooks Update onto the reel container's frame pulse. Each frame, Calculate
 * rebuilds the total distance travelled since start from elapsed time through the accelerate,
 * minimal-run, full-speed, decelerate, bounce and stop phases. Update hands only the change since
 * the previous frame to UpdatePositions, which slides the sectors and recycles any that leave one
 * end. Stop(int) sets the target icon, GetRunTime sizes the full-speed run so it lands mid-reel,
 * and the last stage snaps the layout and fires the stop callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Core;
using SOLMETOR.Core.RotatingSectors;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.Utils;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034.Bonus
{
    internal class SterlingRoseBonusReelLogic : IDisposable
    {
        /// <summary>
        /// Absolute speed at or above which every icon gets the "blurred" state instead of
        /// "static".
        /// </summary>
        private const float BeforeBlurredTreshould = 1700f;
        private const string IconName = "icon_";
        private const string SectorName = "Icon";

        private readonly IFramePulse _framePulse;
        private readonly SceneObject _reelContainer;
        private readonly SceneObject _iconsContainer;

        private int _iconsCount = 0;
        private float _scalingAplitude;
        private int _middleSector;
        private Vector2D _reelTopPosition;
        private Vector2D _reelBottomPosition;
        private Vector2D _middleSectorPosition;
        private Size _sectorSize;
        private float _reelHeight;
        private RotatingSectorsSettings _settings;
        private Action _onStop = () => { };
        private List<int> _sectorsIcons;
        /// <summary>
        /// Ordered bottom to top, with index 0 at the largest Y; _sectorsIcons runs parallel, and
        /// UpdatePositions rotates both as sectors wrap.
        /// </summary>
        private List<SceneObject> _sectorsArray;
        private List<SceneObject> _iconsArray;
        private int _stopIconId;
        private bool _started;
        private TimeSpan _runTime = TimeSpan.Zero;
        private TimeSpan _allTime;
        private float _currentSpeed;
        /// <summary>
        /// Icon id for the next sector that wraps to the top.
        /// </summary>
        private int _nextIcon;
        private TimeSpan _prevBounceTimespan;
        /// <summary>
        /// Total distance since Start, rebuilt from zero every frame; _prevPosition keeps last
        /// frame's value, so only the difference moves the sectors.
        /// </summary>
        private float _position;
        private float _prevPosition;
        /// <summary>
        /// Setting this reapplies scaling at once; a negative value, the constructor's default,
        /// keeps every sector at scale 1.
        /// </summary>
        public float ScalingAplitude
        {
            get { return _scalingAplitude; }
            set
            {
                _scalingAplitude = value;
                CorrectScaling();
            }
        }

        public SterlingRoseBonusReelLogic(SceneObject reelContainer, SceneObject iconsContainer, int middleSector)
        {
            _reelContainer = reelContainer;
            _iconsContainer = iconsContainer;
            _middleSector = middleSector;
            _framePulse = reelContainer.FramePulse;

            _scalingAplitude = -1;
            Initialize();
        }

        /// <summary>
        /// The middle sector is the centre one of the sectors found in the reel container.
        /// </summary>
        public SterlingRoseBonusReelLogic(SceneObject reelContainer, SceneObject iconsContainer)
            : this(reelContainer, iconsContainer, CountSectors(reelContainer) / 2)
        {
        }

        /// <summary>
        /// Counts consecutive sectors Icon0, Icon1, ... up to the first missing id; five sectors
        /// give a middle index of 2.
        /// </summary>
        private static int CountSectors(SceneObject reelContainer)
        {
            var count = 0;
            while (reelContainer.FindById<SceneObject>(SectorName + count) != null)
            {
                count++;
            }
            return count;
        }

        public void Start(RotatingSectorsSettings settings)
        {
            if (_started)
            {
                return;
            }
            _settings = settings;
            // -1 means no target yet, so the reel keeps running at full speed until Stop(int)
            // supplies one.
            _stopIconId = -1;
            _started = true;
            _framePulse.FramePulsate += Update;
        }

        public Task WaitUntilStop(int stopIconId)
        {
            var taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource();
            // Stop(int) only records the id, and completion happens on a later frame in the final
            // stop stage, so subscribing afterwards still catches it. Each handler removes itself
            // after completing its own task.
            Stop(stopIconId);

            Action onStop = null;
            onStop = () =>
            {
                _onStop -= onStop;
                taskCompletionSource.TrySetResult();
            };
            _onStop += onStop;

            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Does nothing while spinning. Otherwise it finds the pool icon parented under the middle
        /// sector, waits for its "anim" animation and returns it to "static".
        /// </summary>
        public async Task WaitUntilWinAnimationDone()
        {
            if (!_started)
            {
                var middleSector = _sectorsArray[_middleSector];

                SceneObject winIcon = null;
                foreach (var icon in _iconsArray)
                {
                    var so = middleSector.FindById<SceneObject>(icon.Id);
                    if (so != null)
                        winIcon = so;
                }

                await winIcon.WaitForAnimationComplete("anim");
                winIcon.PostStateMachineEvent("static");
            }
        }

        public void Stop(int stopId)
        {
            _stopIconId = stopId;
        }

        private void Initialize()
        {
            _stopIconId = -1;
            _started = false;
            _currentSpeed = 0;
            // Icons come first because InitializeSectors assigns icon i to sector i, which needs
            // at least as many icons as sectors.
            InitializeIcons();
            InitializeSectors();
        }

        private void InitializeSectors()
        {
            _sectorsArray = new List<SceneObject>();
            _sectorsIcons = new List<int>();

            var sectorId = 0;
            var sc = _reelContainer.FindById<SceneObject>(SectorName + sectorId);
            while (sc != null)
            {
                _sectorsArray.Add(sc);
                _sectorsIcons.Add(0);
                SetSector(sectorId, sectorId);
                sectorId++;
                sc = _reelContainer.FindById<SceneObject>(SectorName + sectorId);
            }

            if (_sectorsArray.Count < 2)
                return;

            _reelBottomPosition = _sectorsArray[0].TransformModel.Position;
            _sectorSize = _sectorsArray[0].Size;

            // Lays the sectors out one sector height apart, going up from sector 0, with icon 0 in
            // the middle, so the last sector's position read next is the real top.
            SetMiddleValue(0);

            _reelTopPosition = _sectorsArray[_sectorsArray.Count - 1].TransformModel.Position;
            _sectorSize = _sectorsArray[0].Size;

            _middleSectorPosition =
            new Vector2D(_reelBottomPosition.X, _reelBottomPosition.Y - _sectorSize.Height * _middleSector);

            // Spans the whole strip; e.g. 5 sectors of height 100 with bottom Y 400 give top Y 0
            // and height 500.
            _reelHeight = (_reelBottomPosition.Y + _sectorSize.Height) - _reelTopPosition.Y;
            // Icon after the topmost one; with 5 sectors, middle 2 and 8 icons this is (5 - 2 + 8)
            // % 8 = 3, the same value SetMiddleValue(0) leaves.
            _nextIcon = (_sectorsArray.Count - _middleSector + _iconsCount) % _iconsCount;

            CorrectScaling();
            CorrectBluring();
        }

        private void InitializeIcons()
        {
            _iconsArray = new List<SceneObject>();
            var iconId = 0;
            var icon = _iconsContainer.FindById<SceneObject>(IconName + iconId);

            while (icon != null)
            {
                icon.ExtractedFromParent();
                _iconsArray.Add(icon);
                iconId++;
                icon = _iconsContainer.FindById<SceneObject>(IconName + iconId);
            }

            _iconsCount = iconId;
        }

        private void SetSector(int sectorId, int iconId)
        {
            var sector = _sectorsArray[sectorId];
            var icon = _iconsArray[iconId];
            // An icon object sits under only one sector; if it is still attached elsewhere, the
            // sector and its recorded icon stay unchanged.
            if (icon.Parent != null)
                return;

            _sectorsIcons[sectorId] = iconId;
            foreach (var gameComponent in _iconsArray)
            {
                var sceneObject = sector.FindById<SceneObject>(gameComponent.Id);
                if (sceneObject != null)
                    sector.RemoveChild(sceneObject);
            }

            sector.AddChild(icon);
        }

        private void Update(float gameTime)
        {
            if (!_started)
            {
                return;
            }

            _position = 0;
            Calculate(TimeSpan.FromMilliseconds(gameTime));

            // The final stop stage may have run inside Calculate and reset the layout, so no delta
            // is applied after it.
            if (!_started)
            {
                return;
            }
            if (Math.Abs(_position - _prevPosition) > 0.001)
            {
                UpdatePositions(_position - _prevPosition);
            }
            _prevPosition = _position;
        }

        private void Calculate(TimeSpan gameTime)
        {
            // Each During stage takes a phase length and a handler and passes the leftover time on
            // to the next stage. The handlers treat their argument as time elapsed inside their
            // phase. Clearing _currentSpeed first means the frame reports only the speed set by
            // the phases that run.
            _allTime += gameTime;
            _currentSpeed = 0;
            var remaining = _allTime.During(_settings.AcceleratingTime, Accelerate)
                .During(_settings.MinimalRunTime, Rotate);
            if (remaining <= TimeSpan.Zero)
                return;

            TimeSpan runTime;
            if (_stopIconId < 0)
            {
                runTime = remaining;
            }
            else if (_runTime == TimeSpan.Zero)
            {
                // On the first frame with a stop id, pending movement is applied so GetRunTime
                // reads the middle sector's current Y. The run time is then cached for later
                // frames.
                if (Math.Abs(_position - _prevPosition) > 0.001)
                {
                    UpdatePositions(_position - _prevPosition);
                    _prevPosition = _position;
                }
                runTime = _runTime = GetRunTime();
            }
            else
            {
                runTime = _runTime;
            }

            remaining.During(runTime, Rotate)
                .During(_settings.StoppingTime, Deccelerate)
                .During(TimeSpan.Zero, Bounce)
                .During(_settings.BounceTime, Bouncing)
                .During(TimeSpan.Zero, Stop);
        }

        private void Bouncing(TimeSpan timeSpan)
        {
            var t = (float)timeSpan.Ticks / _settings.BounceTime.Ticks;
            // A damped wave over t from 0 to 1: sin(2πt) is zero at both ends and (1-t)² shrinks
            // it, so the reel ends where deceleration left it.
            var move = (float)(_settings.BounceMaxAngle * Math.Sin(2 * Math.PI * t) * Math.Pow((1 - t), 2));

            _position += move;
        }

        private void Bounce(TimeSpan timeSpan)
        {
        }

        private void Deccelerate(TimeSpan timeSpan)
        {
            // Speed falls linearly to 0, so the distance is Speed·t − Speed·t²/(2·StoppingTime).
            // That reaches Speed·StoppingTime/2 at the end, the stopping distance GetRunTime
            // assumes.
            var currentSpeed = _settings.Speed * (1 - (float)timeSpan.Ticks / _settings.StoppingTime.Ticks);
            _position += (currentSpeed + 0.5f * (_settings.Speed - currentSpeed)) * (float)timeSpan.TotalSeconds;
            _currentSpeed = currentSpeed;
        }

        private TimeSpan GetRunTime()
        {
            _prevBounceTimespan = TimeSpan.Zero;
            // ringLength is one pass of the icon strip. The full-speed distance is chosen so that,
            // with the stopping distance added, the target reaches the middle. Example: height 100
            // and 8 icons give a ring of 800; middle icon 2 with offset 30 gives 230. Speed 2000
            // and StoppingTime 0.4 s add 400, giving 630. For target 5, 500 − 630 = −130, which
            // wraps to 670, a run of 0.335 s; 230 + 670 + 400 = 1300, which is 500 modulo 800.
            var ringLength = _sectorSize.Height * _iconsCount;
            var middleIconOnSector = _sectorsIcons[_middleSector];
            var stopIcon = _stopIconId;
            var middleSectOving = (_sectorsArray[_middleSector].TransformModel.Position.Y - _middleSectorPosition.Y) % _sectorSize.Height;
            var prevIconPosition = middleIconOnSector * _sectorSize.Height + middleSectOving;
            var position2 = stopIcon * _sectorSize.Height;
            var stopingPosition = prevIconPosition + (float)_settings.StoppingTime.TotalSeconds * _settings.Speed * 0.5f;
            var finPosition = position2 - stopingPosition % ringLength + (int)(stopingPosition / ringLength) * ringLength;

            while (finPosition < 0)
            {
                finPosition += ringLength;
            }

            var runTime = finPosition / _settings.Speed;
            return TimeSpan.FromSeconds(runTime);
        }

        private void UpdatePositions(float distance)
        {
            foreach (var sect in _sectorsArray)
            {
                sect.TransformModel.Position = new Vector2D(sect.TransformModel.Position.X,
                    sect.TransformModel.Position.Y + distance);
            }

            // A positive distance increases Y. A sector whose top passes one sector height beyond
            // the bottom position jumps back by the reel height, moves to the end of the list and
            // takes _nextIcon, which then advances modulo the icon count.
            if (distance > 0)
            {
                var fSect = _sectorsArray[0];
                var fSectorIconId = _sectorsIcons[0];
                while (fSect.TransformModel.Position.Y >= _reelBottomPosition.Y + _sectorSize.Height)
                {
                    fSect.TransformModel.Position = new Vector2D(fSect.TransformModel.Position.X,
                        fSect.TransformModel.Position.Y - _reelHeight);
                    _sectorsArray.Remove(fSect);
                    _sectorsArray.Add(fSect);
                    _sectorsIcons.Remove(fSectorIconId);
                    _sectorsIcons.Add(fSectorIconId);
                    SetSector(_sectorsArray.Count - 1, _nextIcon);
                    _nextIcon = (_nextIcon + 1) % _iconsCount;

                    fSect = _sectorsArray[0];
                    fSectorIconId = _sectorsIcons[0];
                }
            }
            else
            {
                // A negative distance, as in a bounce, does the reverse. The top sector moves to
                // the bottom and takes the icon below the old bottom one; e.g. _nextIcon 3, 5
                // sectors and 8 icons give (3 − 5 − 1 + 8) % 8 = 5, and _nextIcon drops to 2.
                var fSect = _sectorsArray[_sectorsArray.Count - 1];
                var fSectorIconId = _sectorsIcons[_sectorsArray.Count - 1];
                while (fSect.TransformModel.Position.Y <= _reelTopPosition.Y)
                {
                    fSect.TransformModel.Position = new Vector2D(fSect.TransformModel.Position.X,
                        fSect.TransformModel.Position.Y + _reelHeight);
                    _sectorsArray.Remove(fSect);
                    _sectorsArray.Insert(0, fSect);
                    _sectorsIcons.Remove(fSectorIconId);
                    _sectorsIcons.Insert(0, fSectorIconId);
                    var iconId = ((_nextIcon - _sectorsArray.Count - 1) + _iconsCount) % _iconsCount;
                    SetSector(0, iconId);
                    _nextIcon = (_nextIcon - 1 + _iconsCount) % _iconsCount;

                    fSect = _sectorsArray[_sectorsArray.Count - 1];
                    fSectorIconId = _sectorsIcons[_sectorsArray.Count - 1];
                }
            }

            CorrectScaling();
            CorrectBluring();
        }

        private void CorrectBluring()
        {
            var blurred = Math.Abs(_currentSpeed) >= BeforeBlurredTreshould;
            foreach (var icon in _iconsArray)
            {
                icon.PostStateMachineEvent(blurred ? "blurred" : "static");
            }
        }

        private void CorrectScaling()
        {
            if (_scalingAplitude >= 0)
            {
                // Maps Y linearly to an angle, 0° at the top and 90° at the middle rest position.
                // minScale is 1 − amplitude, so the middle gets 1 and the top 1 − amplitude; e.g.
                // amplitude 0.3 gives 0.7 at the top and about 0.91 at 45°.
                var heightHalf = _middleSectorPosition.Y - _reelTopPosition.Y;
                var dh = heightHalf / 90;
                var minScale = 1 - (float)(Math.Sin(heightHalf / dh * Math.PI / 180) * _scalingAplitude);
                foreach (var sec in _sectorsArray)
                {
                    var scale =
                        (float)Math.Sin((sec.TransformModel.Position.Y - _reelTopPosition.Y) / dh * Math.PI / 180) *
                        _scalingAplitude + minScale;
                    sec.TransformModel.Scale = new Vector2D(scale, scale);
                }
            }
            else
            {
                foreach (var sec in _sectorsArray)
                {
                    sec.TransformModel.Scale = new Vector2D(1, 1);
                }
            }
        }

        private void Stop(TimeSpan timeSpan)
        {
            // SetMiddleValue reads the target id before it is cleared, and _onStop runs last,
            // after the frame handler is removed and the state is reset for the next Start.
            _started = false;
            _currentSpeed = 0;
            _position = _prevPosition = 0;
            SetMiddleValue(_stopIconId);
            _runTime = _allTime = TimeSpan.Zero;
            _framePulse.FramePulsate -= Update;
            _stopIconId = -1;
            _onStop();
        }

        public void SetMiddleValue(int iconId)
        {
            // All icons are detached first so that each SetSector below finds its icon free.
            foreach (var gameComponent in _iconsArray)
            {
                gameComponent.ExtractedFromParent();
            }
            for (int i = 0; i < _sectorsArray.Count; i++)
            {
                var sect = _sectorsArray[i];
                sect.TransformModel.Position = new Vector2D(sect.TransformModel.Position.X,
                    _reelBottomPosition.Y - _sectorSize.Height * i);
            }

            for (int i = 0; i < _sectorsArray.Count; i++)
            {
                // Sector i gets the icon i − middle steps from iconId, wrapped; e.g. iconId 0,
                // middle 2 and 8 icons give sectors 0 to 4 icons 6, 7, 0, 1, 2, and _nextIcon
                // becomes 3.
                var sectOn = (iconId - (_middleSector - i) + _iconsCount) % _iconsCount;
                SetSector(i, sectOn);
            }

            CorrectScaling();
            CorrectBluring();

            _nextIcon = ((iconId - _middleSector + _sectorsArray.Count + _iconsCount) % _iconsCount);
        }

        private void Rotate(TimeSpan timeSpan)
        {
            _position += _settings.Speed * (float)timeSpan.TotalSeconds;
            _currentSpeed = _settings.Speed;
        }

        private void Accelerate(TimeSpan timeSpan)
        {
            // Speed grows linearly from 0, so the distance is the triangle area
            // Speed·t²/(2·AcceleratingTime); e.g. Speed 2000 over 0.5 s covers 500.
            var currentSpeed = _settings.Speed * ((float)timeSpan.Ticks / _settings.AcceleratingTime.Ticks);
            _position += currentSpeed * (float)timeSpan.TotalSeconds * 0.5f;
            _currentSpeed = currentSpeed;
        }

        public void Dispose()
        {
            foreach (SceneObject sceneObject in _iconsArray)
            {
                sceneObject.Dispose();
            }
        }
    }
}
