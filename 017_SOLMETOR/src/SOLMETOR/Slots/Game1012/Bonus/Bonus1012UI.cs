/*
 * Drives a bonus screen in which five wheels blink through sectors until the server result
 * arrives, then flash the result and offer a take-or-respin choice. The caller plays the intro,
 * calls StartBlinking, and later calls SpinStop with the response. SpinStop cancels the blink
 * loop, runs the win flash and completes the inner task that StartBlinking returned. ShowPopup
 * fills the texts and buttons and waits for the player's choice. The two click handlers look up
 * TryagainCommand and TakeofferCommand at click time, so ShowPopup can replace those delegates on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;
using static Evtero.Utils.Tweeners;
using SF.Common.Utils;
using BRITEVEX.Shared.API.Model.GameNRE;

namespace SOLMETOR.Slots.Game1012.Bonus
{
    public class Bonus1012UI : IDisposable
    {
        /// <summary>
        /// Shared by every instance; WinAnimation uses it to spread the high-valued choices over
        /// wheels 0 to 3 in random order.
        /// </summary>
        private static readonly Random Random = new Random();

        /// <summary>
        /// The eased tick delay runs from StartBlinkingDuration down to EndBlinkingDuration as the
        /// blink's local time goes from 0 to 1.
        /// </summary>
        private const int StartBlinkingDuration = 500;
        private const int EndBlinkingDuration = 10;
        public SceneObject SceneObject;
        private readonly SceneObject _mode;
        public Action TryagainCommand;
        public Action TakeofferCommand;
        private TaskCompletionSource<bool> _blinkTaskSource;
        private readonly TextRendererSceneObject _multiplyerText;
        private readonly TextRendererSceneObject _winText;
        private readonly TextRendererSceneObject _totalWinText;
        private readonly TextRendererSceneObject _takeOfferBtnCationLine1;
        private readonly TextRendererSceneObject _takeOfferBtnCationLine2;
        private readonly Button _tryAgainBtn;
        private CancellationTokenSource _animationStopToken;
        /// <summary>
        /// Each row lists, in order, the sector numbers that wheel cycles through while blinking;
        /// wheel 4 alternates between only two sectors.
        /// </summary>
        private readonly int[][] _wheels;
        private readonly SceneObject[] _wheelSceneObject;
        private Task _delayTask;
        /// <summary>
        /// Local-time thresholds: wheel 4 starts cycling only once the blink's local time reaches
        /// 0.5.
        /// </summary>
        private readonly double[] _delays;
        private int _soundIndex;
        private SoundSceneObject[] _sounds;
        private const int BlinkCount = 5;
        private const float SpeedMultiplyer = 3;
        private const int SoundsCount = 4;
        private CancellationTokenSource _cancelIntroTimer;
        private SoundSceneObject _btnSound;
        public bool SpinStopped { get; private set; }

        public Bonus1012UI(SceneObject sceneObject)
        {
            SceneObject = sceneObject;
            _mode = SceneObject.FindById<SceneObject>("Mode");
            _tryAgainBtn = SceneObject.FindById<Button>("TryAgainBtn");

            // The delegate is read at click time, so a null command makes the click do nothing.
            _tryAgainBtn.Clicked += () => { if (TryagainCommand != null) TryagainCommand(); };
            _mode.FindById<Button>("TakeOfferBtn").Clicked += () => { if (TakeofferCommand != null) TakeofferCommand(); };

            _multiplyerText = _mode.FindById<TextRendererSceneObject>("MultiplierText");
            _winText = _mode.FindById<TextRendererSceneObject>("WinText");
            _totalWinText = _mode.FindById<TextRendererSceneObject>("TotalWinText");
            // Both caption texts are looked up under the try-again button, not under _mode.
            _takeOfferBtnCationLine1 = _tryAgainBtn.FindById<TextRendererSceneObject>("OffersText");
            _takeOfferBtnCationLine2 = _tryAgainBtn.FindById<TextRendererSceneObject>("t0");
            _wheelSceneObject = new[]
            {
	            _mode.FindById<SceneObject>("r0"),
	            _mode.FindById<SceneObject>("r1"),
	            _mode.FindById<SceneObject>("r2"),
	            _mode.FindById<SceneObject>("r3"),
	            _mode.FindById<SceneObject>("r4")
            };
            var baseSound = _mode.FindById<SoundSceneObject>("Sound");
            _sounds = new SoundSceneObject[SoundsCount];
            for (var i = 0; i < _sounds.Length; i++)
            {
                // Four clones are played in rotation for sector ticks, so a new tick can start
                // while earlier ones still sound; a fifth clone serves the buttons.
                _sounds[i] = CloneSoundObject(baseSound);
                SceneObject.AddChild(_sounds[i]);
            }
            _btnSound = CloneSoundObject(baseSound);
            SceneObject.AddChild(_btnSound);
            _wheels = new[]
            {
                new[]{0,3,1,2},
                new[]{0,3,1,2},
                new[]{0,2,1,3},
                new[]{0,2,1,3},
                new[]{0,1},
            };
                    
            _delays = new[] { 0, 0, 0, 0, .5 };
            SpinStopped = true;
            _mode.IsTouchable = true;
            _mode.TouchEvent += SkipAnimation;
            // The source is never recreated, so the intro can be skipped only once per instance.
            _cancelIntroTimer = new CancellationTokenSource();
        }

        private void SkipAnimation(SceneObject s, Evtero.Events.AbstractTouchEvent e)
        {
            // Unsubscribing first makes only the first touch count.
            _mode.TouchEvent -= SkipAnimation;
            var state = _mode.StateMachine.FindStateById("intro");
            state.EnterAction.End();
            // Cancelling the token makes PlayIntroAnimation stop waiting and return at once.
            _cancelIntroTimer.Cancel();
        }

        protected static SoundSceneObject CloneSoundObject(SoundSceneObject original)
        {
            var clone = new SoundSceneObject(original.Game, original.ContentManager) { SoundName = original.SoundName };
            clone.SoundModel.Volume = original.SoundModel.Volume;
            // Copies the original's world parameters so each clone keeps the original's volume and
            // placement.
            clone.SoundModel.CalculateWorldParams(original.SoundModel);
            return clone;
        }

        public void Dispose()
        {
            _mode.TouchEvent -= SkipAnimation;
            // Cancelled before disposal so that a pending intro wait ends instead of hanging.
            _cancelIntroTimer.Cancel();
            _cancelIntroTimer.Dispose();
            SceneObject.Dispose();
        }

        public async Task PlayIntroAnimation()
        {
            try
            {
                await _mode.WaitForAnimationComplete("intro", _cancelIntroTimer.Token);
                await GameTimer.Wait(2500, SceneObject.FramePulse, _cancelIntroTimer.Token);
            }
            catch (OperationCanceledException)
            {
            }
        }

        public async Task<Task<bool>> StartBlinking(CancellationToken stopToken)
        {
            SpinStopped = false;
            await _mode.WaitForAnimationComplete("start_game");
            _blinkTaskSource = new TaskCompletionSource<bool>();
            _animationStopToken = new CancellationTokenSource();
            // Blinking stops when either the caller's token or SpinStop cancels.
            var ct = CancellationTokenSource.CreateLinkedTokenSource(stopToken, _animationStopToken.Token);
            Blink(ct.Token);
            return _blinkTaskSource.Task;
        }

        private async void Blink(CancellationToken stopToken)
        {
            // The method is async void, so the caller never awaits it; SpinStop instead awaits the
            // last tick's delay in _delayTask.
            var ind = 0;
            float localTime = 0;
            // Each frame pulse adds f/3000 to localTime, clamped to [0, 1]. The ramp therefore
            // ends once the pulses' f values sum to 3000.
            Action<float> speeder = f => {  localTime = MathHelper.Clamp(localTime + (f / 1000) / SpeedMultiplyer, 0, 1); };
            SceneObject.FramePulse.FramePulsate += speeder;
            ResetWheelsToDefault();
            while (!stopToken.IsCancellationRequested)
            {
                for (var i = 0; i < _wheels.Length; i++)
                    if (_delays[i] <= localTime)
                        SetWheelSector(i, _wheels[i][ind % _wheels[i].Length]);
                PlaySectorSound();
                // A cubic ease-in shortens the tick as localTime grows. It starts at 500 ms, gives
                // 500 − 490·0.125 ≈ 438 ms at localTime 0.5, and ends at 10 ms.
                _delayTask = GameTimer.Wait((int)Cubic.EaseIn(localTime, StartBlinkingDuration, EndBlinkingDuration - StartBlinkingDuration), SceneObject.FramePulse);
                await _delayTask;
                ind++;
            }
            // The frame handler is removed when the loop ends, so it stops advancing localTime.
            SceneObject.FramePulse.FramePulsate -= speeder;
        }

        private void ResetWheelsToDefault()
        {
            foreach (var item in _wheelSceneObject) item.PostStateMachineEvent("default");
        }

        private void SetWheelSector(int index, int sectorIndex)
        {
            _wheelSceneObject[index].PostStateMachineEvent("v" + sectorIndex);
        }

        private void PlaySectorSound()
        {
            var sound = (SoundPlayerSceneObject)_sounds[(_soundIndex++) % _sounds.Length];
            // Stopping before playing restarts a clone that is still sounding from four ticks
            // earlier.
            sound.Stop();
            sound.Play();
        }

        public async Task<bool> ShowPopup(int[] result, long multiplier, int offersLeft, double totalWin, double win, CancellationToken stopToken, bool isRestored)
        {
            SetRetryButtonCaption(offersLeft);
            _multiplyerText.Text = multiplier.ToCommaSeparatedString() + "x"; 
            _winText.Text = win.ToShortenedString(6);
            _totalWinText.Text = totalWin.ToShortenedString(6);
            await _mode.WaitForAnimationComplete(isRestored ? "popup_restore" : "popup");
            var tokenSource = new TaskCompletionSource<bool>();
            TakeofferCommand = async () =>
            {
                _btnSound.Play();
                // A cancelled stopToken ends the 700 ms pause early, but the offer is still
                // reported as taken.
                try { await Task.Delay(700,stopToken); }
                catch (Exception) { }
                tokenSource.TrySetResult(true);
            };
            TryagainCommand = () =>
            {
                _btnSound.Play();
                tokenSource.TrySetResult(false);
            };
            // With no respins left, the popup closes itself as taken after 3000 ms. Clicking
            // take-offer cancels that timer.
            if (offersLeft == 0)
            {
                var stopTimer = CancellationTokenSource.CreateLinkedTokenSource(stopToken);
                TakeofferCommand += () => { stopTimer.Cancel(); };
                CloseAfterDelay(3000, tokenSource, stopTimer.Token);
            }
            return await tokenSource.Task;
        }

        private void SetRetryButtonCaption(int offersLeft)
        {
            const int offerCount = 4;
            // With offerCount 4, offersLeft 3 shows "1 of 3" and offersLeft 2 shows "2 of 3".
            if (offersLeft > 1)
            {
                _takeOfferBtnCationLine1.Text = "RESPIN";
                _takeOfferBtnCationLine2.Text = string.Format("{0} of {1}", offerCount - offersLeft, offerCount - 1);
                
            }
            else if (offersLeft == 1)
            {
                _takeOfferBtnCationLine1.Text = "FINAL";
                _takeOfferBtnCationLine2.Text = "RESPIN";
            }
            else
            {
                // Zero or negative offersLeft sends "dis" to the respin button's state machine
                // instead of changing its captions.
                _tryAgainBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
            }
        }

        private async void CloseAfterDelay(int delay, TaskCompletionSource<bool> taskCompletionSource, CancellationToken stopToken)
        {
            try
            {
                await Task.Delay(delay, stopToken);
            }
            catch (OperationCanceledException) { return; }
            taskCompletionSource.TrySetResult(true);
        }

        public async void SpinStop(CommonResponse response)
        {
            SpinStopped = true;
            // SpinStop relies on StartBlinking having run first, because this token source,
            // _delayTask and _blinkTaskSource are set up there.
            _animationStopToken.Cancel();
            // Awaiting the current tick delay lets the blink loop see the cancellation before the
            // win flash starts.
            await _delayTask;
            await WinAnimation(response);
            _blinkTaskSource.TrySetResult(true);
        }

        private async Task WinAnimation(CommonResponse response)
        {
            // Maps each choice value 0 to 9 to a sector number; for example, value 5 shows sector
            // 2.
            var responseMap = new[] { 0, 1, 3, 3, 2, 2, 1, 1, 0, 0 };
            var indices = new List<int> { 0, 1, 2, 3};
            var orderIndices = new List<int>();
            foreach (var t in response.userChoices)
            {
                // A choice above 1 takes a wheel from 0 to 3 at random, and each wheel is used at
                // most once. A choice of 0 or 1 goes to wheel 4.
                if (t > 1)
                {
                    var index = Random.Next(indices.Count);
                    var val = indices[index];
                    indices.RemoveAt(index);
                    orderIndices.Add(val);
                }
                else
                    orderIndices.Add(4);
            }

            // Flashes the result five times, 200 ms on and 200 ms off, then holds it for one
            // second. The whole flash takes about 2.8 s.
            for (int i = 0; i < 5; i++)
            {
                ResetWheelsToDefault();
                if (i > 0)
                    await GameTimer.Wait(200, SceneObject.FramePulse);
                for (var j = 0; j < response.userChoices.Length; j++)
                    SetWheelSector(orderIndices[j], responseMap[response.userChoices[j]]);
                await GameTimer.Wait(200, SceneObject.FramePulse);
            }
            await GameTimer.Wait(1000, SceneObject.FramePulse);
        }
    }
}
