/*
 * Drives the scene of a wheel bonus. An intro cycles sounds and blinks four spin-count indicators
 * in random order until Completed is set. Each spin then turns a 22-sector wheel with a swinging
 * lug and stops it on the sector chosen from a server response. Every spin builds a new
 * RotatingSectors that UpdateData advances on each frame pulse, and the wheel angle and stop
 * result carry across spins through _prevAngle and _prevRes. The remaining methods post named
 * state machine events to child scene objects and raise SectorChanged, SpinStarted and SpinStoped.
 */
using Evtero;
using Evtero.Actions.Interval;
using Evtero.Scene;
using Evtero.Scene.V2;
using BRITEVEX.Shared.API.Model.GameNRE;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Core.RotatingSectors;
using Evtero.Ext;
namespace SOLMETOR.Slots.Game1018.Bonus
{
    public class BonusGame1018UI : IDisposable
    {
        /// <summary>
        /// Static and shared by all instances; it is used only to shuffle the blink order.
        /// </summary>
        private static readonly Random Random = new Random();
        public readonly SceneObject SceneObject;

        private readonly SceneObject _mode;

        private RotatingSectors _rotating;
        private readonly SceneObject _wheel;
        private readonly SceneObject _lug;
        /// <summary>
        /// Multiplies the lug step in UpdateData; StartSpinAnimation sets it to -1 and the stop
        /// handler sets it to 0.
        /// </summary>
        private int _lugDirection;

        /// <summary>
        /// Set by the bounce handler, it switches UpdateData from pushing the lug to moving it
        /// back; the stop handler clears it.
        /// </summary>
        private bool _lugStopping;

        /// <summary>
        /// Holds the last angle/SectorsCount quotient that UpdateData saw, so it can detect a
        /// change on the next frame.
        /// </summary>
        private int _ind;
        /// <summary>
        /// Rotation accumulated from finished spins, added to the current RotatingSectors angle so
        /// a new spin continues from where the wheel stopped.
        /// </summary>
        private float _prevAngle;
        /// <summary>
        /// Sum of all stop offsets passed so far; taken modulo SectorsCount, it gives the sector
        /// the wheel last stopped on.
        /// </summary>
        private int _prevRes;
        private readonly SceneObject _pressDescription;
        private readonly SceneObject _wheelDark;
        private readonly SceneObject _startButtonMode;
        private readonly SceneObject _spinsContainer;
        private readonly SceneObject[] _spinsCountItems;
        private const int MaxSpinsCount = 4;
        private TaskCompletionSource<bool> _tcs;

        /// <summary>
        /// Valid only after PlayIntroAnimation has created _tcs; it completes once the intro loop
        /// sees Completed.
        /// </summary>
        public Task StartAnimationTask
        {
            get { return _tcs.Task; }
        }

        public event Action SectorChanged;

        public event Action SpinStarted;

        public event Action SpinStoped;

        /// <summary>
        /// Child objects are looked up once here; the indicators s1 to s4 inside SpinsContainer are
        /// stored at indexes 0 to 3.
        /// </summary>
        public BonusGame1018UI(SceneObject sceneObject)
        {
            SceneObject = sceneObject;
            _mode = SceneObject.FindById<SceneObject>("Mode");
            _wheel = SceneObject.FindById<SceneObject>("Wheel");
            _lug = SceneObject.FindById<SceneObject>("Lug");
            _pressDescription = SceneObject.FindById<SceneObject>("PressDescription");
            _wheelDark = SceneObject.FindById<SceneObject>("WheelDark");
            _startButtonMode = SceneObject.FindById<SceneObject>("StartButtonMode");
            _spinsContainer = SceneObject.FindById<SceneObject>("SpinsContainer");

            _spinsCountItems = new SceneObject[MaxSpinsCount];
            for (int i = 0; i < MaxSpinsCount; i++)
            {
                _spinsCountItems[i] = _spinsContainer.FindById<SceneObject>(string.Format("s{0}", i + 1));
            }
        }

        /// <summary>
        /// The intro loop checks this only between blinks, so setting it ends the loop after the
        /// current blink animation finishes.
        /// </summary>
        public bool Completed { get; set; }

        public void Dispose()
        {
            SceneObject.Dispose();
        }

        /// <summary>
        /// Because this is async void, callers wait on StartAnimationTask instead. The sounds are
        /// used round robin, each stopped and replayed at half volume per blink, so at least one
        /// must be passed. blinkIndex starts at MaxSpinsCount so that the first pass builds a blink
        /// order at once.
        /// </summary>
        public async void PlayIntroAnimation(params SoundPlayerSceneObject[] sounds)
        {
            _tcs = new TaskCompletionSource<bool>();
            var ind = 0;
            int prevBlinkIndex = -1;
            var blinkArray = new int[MaxSpinsCount];
            var blinkIndex = MaxSpinsCount;

            while (!Completed)
            {
                sounds[ind % sounds.Length].Player.Volume = 0.5f;
                sounds[ind % sounds.Length].Stop();
                sounds[ind++ % sounds.Length].Play();
                if (blinkIndex == MaxSpinsCount)
                {
                    // A new order is built after every four blinks, seeded with the last blinked
                    // item so that item never blinks twice in a row across the boundary.
                    blinkArray = CreateBlinkArray(prevBlinkIndex);
                    blinkIndex %= MaxSpinsCount;
                }

                var elem = prevBlinkIndex = blinkArray[blinkIndex++];
                var item = _spinsCountItems[elem];
                await item.PostStateMachineEventAsync("dimmed_anim");
                item.PostStateMachineEvent("dimmed");
            }

            _tcs.TrySetResult(true);
        }

        /// <summary>
        /// Returns an order of 0 to 3. With a previous item, the other three are shuffled and the
        /// previous one is inserted at position 1 or 2 (1 plus Next modulo 2), never first. For
        /// example, prev 2 with shuffle {3,0,1} gives {3,2,0,1} or {3,0,2,1}. With -1, Remove finds
        /// nothing and all four are shuffled with no insert.
        /// </summary>
        private int[] CreateBlinkArray(int prevBlinkIndex)
        {
            var list = new List<int>();
            var result = new List<int>();
            for (int i = 0; i < MaxSpinsCount; i++)
            {
                list.Add(i);
            }

            list.Remove(prevBlinkIndex);
            var length = list.Count;
            for (int i = 0; i < length; i++)
            {
                var ind = Random.Next() % list.Count;
                var itm = list.ElementAt(ind);
                list.Remove(itm);
                result.Add(itm);
            }

            if (prevBlinkIndex >= 0)
            {
                var insertInd = 1 + Random.Next() % (result.Count - 1);
                result.Insert(insertInd, prevBlinkIndex);
            }

            return result.ToArray();
        }

        public async Task SwitchToGame()
        {
            await _mode.PostStateMachineEventAsync("game");
        }

        /// <summary>
        /// bonusMaxLevel is 1-based: a value of 3 flashes s3 three times, then posts its final
        /// animation without waiting for it.
        /// </summary>
        public async Task PlayPreGameAnimation(CommonResponse start)
        {
            var ind = start.bonusMaxLevel - 1;
            for (int i = 0; i < 3; i++)
            {
                await _spinsCountItems[ind].PostStateMachineEventAsync("light_anim");
                await _spinsCountItems[ind].PostStateMachineEventAsync("dimmed");
            }

            _spinsCountItems[ind].PostStateMachineEvent("final_anim");
        }

        /// <summary>
        /// The returned task completes in the OnStop handler, 500 ms of frame time after the wheel
        /// halts, with SpinStoped raised halfway. UpdateData is hooked to the frame pulse here and
        /// unhooked on stop; Stop supplies the target sector.
        /// </summary>
        public Task StartSpinAnimation()
        {
            var tcs = new TaskCompletionSource<bool>();
            _rotating = new RotatingSectors(
                new RotatingSectorsSettings
                {
                    SectorsCount = SectorsCount,
                    Speed = -240f,
                    AcceleratingTime = TimeSpan.FromSeconds(1f),
                    StoppingTime = TimeSpan.FromSeconds(2f),
                    MinimalRunTime = TimeSpan.FromSeconds(2f),
                    BounceTime = TimeSpan.FromSeconds(.75f),
                    BounceMaxAngle = 36f / SectorsCount
                });
            _rotating.OnBounce += () =>
            {
                _lugStopping = true;
            };
            _rotating.OnStop += async () =>
            {
                SceneObject.FramePulse.FramePulsate -= UpdateData;
                // Folds this spin's rotation into _prevAngle before the next spin creates a fresh
                // RotatingSectors.
                _prevAngle = _rotating.Angle + _prevAngle;
                _lugDirection = 0;
                _lugStopping = false;
                _lug.TransformModel.Angle = 0;
                await GameTimer.Wait(250, SceneObject.FramePulse);
                OnSpinStoped();
                await GameTimer.Wait(250, SceneObject.FramePulse);
                tcs.TrySetResult(true);
            };
            _lugDirection = -1;
            _rotating.Start();
            SceneObject.FramePulse.FramePulsate += UpdateData;
            OnSpinStarted();

            return tcs.Task;
        }

        private void UpdateData(float gameTime)
        {
            // Read before Update because OnStop, if raised during Update, folds the rotation into
            // _prevAngle; the local keeps this frame from adding it twice.
            var prevAngle = _prevAngle;

            _rotating.Update(TimeSpan.FromMilliseconds(gameTime));
            var angle = _rotating.Angle + prevAngle;
            _wheel.TransformModel.Angle = angle;

            const int speed = 50;
            // Lug step in degrees: 0.05 per millisecond of frame time, times the direction. A 16
            // ms frame with direction -1 gives -0.8, and direction 0 gives no movement.
            var acAngle = _lugDirection * gameTime * (speed * 0.001f);
            if (!_lugStopping)
            {
                // The lug is not pushed while the wheel angle is zero or the lug angle is below
                // -30.
                var c = Math.Abs(angle) <= 0f || _lug.TransformModel.Angle < -30 ? 0f : acAngle;
                _lug.TransformModel.Angle -= c;
            }
            else
            {
                // Once the bounce starts, the lug is moved by the opposite step while the test is
                // positive; otherwise it is left alone.
                _lug.TransformModel.Angle -= (_lug.TransformModel.Angle - acAngle) > 0
                    ? -acAngle
                    : 0;
            }

            // Truncated quotient of the total angle by SectorsCount: -43 gives -1 and -45 gives
            // -2. Each change raises SectorChanged and snaps the lug back to 0.
            var curInd = (int)(angle / _rotating.SectorsCount);
            if (curInd != _ind)
            {
                _ind = curInd;
                OnSectorChanged();
                _lug.TransformModel.Angle = 0f;
            }
        }

        /// <summary>
        /// The map values are divided by choose.multiplayer and matched against Map to find the
        /// chosen sector. The offset from the last result, always 0 to 21, is passed to the wheel.
        /// With _prevRes 30 (sector 8) and target 5, res = (5 - 8 + 22) % 22 = 19, and _prevRes
        /// becomes 49, which is sector 5.
        /// </summary>
        public void Stop(CommonResponse choose, int[] map)
        {
            var ind = Unmap(map.Select(item => item / choose.multiplayer).ToArray(), choose.userSelection);
            var res = (ind - _prevRes % SectorsCount + SectorsCount) % SectorsCount;
            _prevRes += res;
            _rotating.Stop(res);
        }

        /// <summary>
        /// Counts which occurrence icons[index] is among equal values in icons[0..index], caps that
        /// count at the number of matches in Map, and returns the position of that occurrence in
        /// Map. For example, a value of 5 that is the second 5 maps to position 5, the second 5 in
        /// Map. A value absent from Map returns index unchanged.
        /// </summary>
        private int Unmap(int[] icons, int index)
        {
            var icon = icons[index];
            var ic = 0;
            for (int i = 0; i <= index; i++)
            {
                if (icons[i] == icon)
                {
                    ic++;
                }
            }

            ic = Math.Min(Map.Count(it => it == icon), ic);
            if (ic == 0)
            {
                return index;
            }

            var pos = 0;
            var j = 0;
            while (pos < ic)
            {
                if (Map[j] == icon)
                {
                    pos++;
                }

                j++;
            }

            return j - 1;
        }

        public async Task Appearance()
        {
            await _mode.PostStateMachineEventAsync("appearance");
        }

        public void DimmObjects()
        {
            foreach (var spinsCountItem in _spinsCountItems)
            {
                 spinsCountItem.PostStateMachineEvent("dimmed");
            }
        }
        
        /// <summary>
        /// Does nothing for the first spin.
        /// </summary>
        public async Task LightSpin(bool isFirst)
        {
            if (!isFirst)
            {
              await _pressDescription.PostStateMachineEventAsync("light_spin");
            }
        }
        
        public async Task DarkSpin()
        {
            await _pressDescription.PostStateMachineEventAsync("dark_spin");
        }

        /// <summary>
        /// Does nothing when total is 1. Otherwise the final spin always gets "last" and earlier
        /// spins use their index, so total 4 gives first, second, third, last and total 2 gives
        /// first, last.
        /// </summary>
        public void SetSpinNumber(int index, int total)
        {
            if (total > 1)
            {
                var stateMachineEventNames = new[] { "first", "second", "third", "last" };
                var eventName = index == total - 1 ? stateMachineEventNames.Length - 1 : index;
                _startButtonMode.PostStateMachineEvent(stateMachineEventNames[eventName]);
            }
        }

        public void CleanIndicator()
        {
            _startButtonMode.PostStateMachineEvent("clean");
        }

        public async Task ShowFadeAnimation()
        {
            await _wheelDark.PostStateMachineEventAsync("show_dark");
            await GameTimer.Wait(1500, SceneObject.FramePulse);
            await _wheelDark.PostStateMachineEventAsync("hide_dark");
        }

        public async Task ShowSpin()
        {
            await _pressDescription.PostStateMachineEventAsync("show_spin");
            // The pulse is posted without waiting, so the task finishes once the spin prompt has
            // been shown.
            _pressDescription.PostStateMachineEvent("pulse_spin");
        }

        public async Task HideSpin()
        {
            await _pressDescription.PostStateMachineEventAsync("hide_spin");
        }

        protected virtual void OnSectorChanged()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null reference; the two raisers below follow the same pattern.
            var handler = SectorChanged;
            if (handler != null)
            {
                handler();
            }
        }

        protected virtual void OnSpinStarted()
        {
            var handler = SpinStarted;
            if (handler != null)
            {
                handler();
            }
        }

        protected virtual void OnSpinStoped()
        {
            var handler = SpinStoped;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Map holds 22 entries, one per sector, matching the count used in Stop's modulo.
        /// </summary>
        public const int SectorsCount = 22;
        /// <summary>
        /// Values matched in Unmap; the position of the matching occurrence is the sector index
        /// returned to Stop.
        /// </summary>
        private static readonly int[] Map = { 4000, 5, 25, 10, 15, 5, 20, 12, 6, 40, 5, 1000, 2, 20, 9, 15, 5, 20, 10, 8, 25, 6 };
    }
}
