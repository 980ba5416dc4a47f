/*
 * Runs the bonus round's timed sequence on top of a Bonus1056 control. StartBlinking launches a
 * background loop that lights pairs of value cells with sounds and a slowing rhythm. ShowPopup
 * ends that loop and waits for it, then flashes the result cells three times. It then shows a
 * popup and returns the player's choice: true for take offer, false for try again. With no offers
 * left, the popup also resolves true after a timeout. The IsFirstSpin flag decides whether the
 * multiplier indicators sweep or stay fixed during the blinking.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

using Evtero.Content;
using Evtero.Scene.V2;

using SF.Common.Utils;
using Evtero.Events;

namespace VDS.Areas.MachineScreen.Slots.Game1056.Bonus
{
    public class Bonus1056Ui : IDisposable
    {
        public readonly Bonus1056 SceneObject;

        private SceneObject _sound;

        /// <summary>
        /// Indexed by value number 0 to 9; every entry in a result or blink list must be in that
        /// range, or the lookup throws.
        /// </summary>
        private Action[] _lights;
        private Action[] _darks;

        /// <summary>
        /// Set by StartBlinking and awaited by ShowPopup; it is never cleared, so later popups
        /// await the same finished task and replay the final blinking.
        /// </summary>
        private Task _blinkingTask;

        /// <summary>
        /// Keeps the blinking loop running past its minimum of 20 steps until ShowPopup clears it.
        /// </summary>
        private bool _waitingMode;

        public bool IsFirstSpin { get; set; }

        public Bonus1056Ui(SceneObject sceneObject, IHierarchicContentManager contentManager)
        {
            SceneObject = new Bonus1056(sceneObject, contentManager);
            Initialize();
        }

        private void Initialize()
        {
            _sound = SceneObject.FindById<SceneObject>("Sounds");

            SceneObject.Mode_Game();
            SceneObject.Multiplier0_Dark();

            _lights = new Action[]
            {
                SceneObject.Value0_Light,
                SceneObject.Value1_Light,
                SceneObject.Value2_Light,
                SceneObject.Value3_Light,
                SceneObject.Value4_Light,
                SceneObject.Value5_Light,
                SceneObject.Value6_Light,
                SceneObject.Value7_Light,
                SceneObject.Value8_Light,
                SceneObject.Value9_Light
            };

            _darks = new Action[]
            {
                SceneObject.Value0_Dark,
                SceneObject.Value1_Dark,
                SceneObject.Value2_Dark,
                SceneObject.Value3_Dark,
                SceneObject.Value4_Dark,
                SceneObject.Value5_Dark,
                SceneObject.Value6_Dark,
                SceneObject.Value7_Dark,
                SceneObject.Value8_Dark,
                SceneObject.Value9_Dark
            };

            // No-op commands, so clicks before any popup do nothing; ShowPopup replaces them.
            SceneObject.TakeofferCommand = () => { };

            SceneObject.TryagainCommand = () => { };
        }

        public void StartBlinking(CancellationToken stopToken, int multiplier)
        {
            SceneObject.Mode_Game();

            if (!IsFirstSpin)
            {
                SceneObject.OnMultiplier(1);
            }

            // Not awaited here; cancellation and exceptions surface only when ShowPopup awaits
            // this task.
            _blinkingTask = StartBlikingAsync(stopToken, multiplier);
        }

        public async Task<bool> ShowPopup(int[] result, int offersLeft, double totalWin, int multiplayer, CancellationToken stopToken)
        {
            // Cleared before awaiting, so the blinking loop ends once it has completed at least 20
            // steps.
            _waitingMode = false;

            if (_blinkingTask != null)
            {
                await _blinkingTask;

                _sound.StateMachine.SendEvent(new ParamEvent<string>("final"));

                await FinalBlinking(result, multiplayer, stopToken);
            }

            // offersLeft 3 shows popup0 and offersLeft 0 shows popup3; values outside 0 to 3 give
            // an id that Mode_Popup ignores.
            SceneObject.Mode_Popup(3 - offersLeft);
            SceneObject.SetWinText(totalWin.ToShortenedString(6));

            var taskCompletionSource = new TaskCompletionSource<bool>();

            // Cancelling stopToken faults the popup with OperationCanceledException; the
            // continuation disposes this registration however the task ends.
            var disp = stopToken.Register(() =>
            {
                taskCompletionSource.TrySetException(new OperationCanceledException());
            });

            taskCompletionSource.Task.ContinueWith(a =>
            {
                disp.Dispose();
            });

            // Assigning rather than adding replaces the handlers of earlier popups, so only this
            // popup's source responds. The Try* calls let the first outcome win.
            SceneObject.TakeofferCommand = () =>
            {
                taskCompletionSource.TrySetResult(true);
            };

            SceneObject.TryagainCommand = () =>
            {
                taskCompletionSource.TrySetResult(false);
            };

            // With no offers left, the popup resolves true by itself after 3000 ms. A take-offer
            // click cancels that timer through the linked source, and stopToken cancels it as
            // well.
            if (offersLeft == 0)
            {
                var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(stopToken);
                SceneObject.TakeofferCommand += () => cancellationSource.Cancel();
                CloseAfterDelay(3000, taskCompletionSource, cancellationSource.Token);
            }

            return await taskCompletionSource.Task;
        }

        public void Dispose()
        {
            SceneObject.Dispose();
        }

        private async Task FinalBlinking(int[] result, int multiplayer, CancellationToken stopToken)
        {
            // Three 400 ms on/off cycles, 2400 ms in total unless cancelled.
            var delay = 400;
            for (var i = 0; i < 3; i++)
            {
                foreach (var item in result)
                {
                    _lights[item]();
                }

                if (IsFirstSpin)
                {
                    SceneObject.OnMultiplier(multiplayer);
                }

                await Task.Delay(delay, stopToken);
                stopToken.ThrowIfCancellationRequested();

                foreach (var item in result)
                {
                    _darks[item]();
                }

                if (IsFirstSpin)
                {
                    SceneObject.OnMultiplier(1);
                }

                await Task.Delay(delay, stopToken);
                stopToken.ThrowIfCancellationRequested();
            }
        }

        private async Task StartBlikingAsync(CancellationToken stopToken, int multiplier)
        {
            _waitingMode = true;
            var first = 0;
            var delay = 100;
            
            for (var i = 0; i < 20 || _waitingMode; i++)
            {
                PlayBlikingSound((i % 10) + 1);

                // The pair starts at cells 0 and 2, then 1 and 3, and continues to 9 and 1,
                // wrapping modulo 10.
                var item = new[] { first, (first + 2) % 10 };

                await Blink(item, delay, 0, multiplier, stopToken);

                first = (first + 1) % 10;

                // The delay grows after steps 5, 10, 15 and so on. Steps 0 to 5 last 100 ms, 6 to
                // 10 last 200 ms, 11 to 15 last 300 ms and 16 to 19 last 400 ms, so the 20 minimum
                // steps take about 4700 ms.
                delay += i > 0 && i % 5 == 0 ? 100 : 0;
            }
        }

        /// <summary>
        /// Nothing awaits this method. On cancellation it returns without resolving, leaving the
        /// result to a click or to stopToken.
        /// </summary>
        private async void CloseAfterDelay(int delay, TaskCompletionSource<bool> taskCompletionSource, CancellationToken stopToken)
        {
            try
            {
                await Task.Delay(delay, stopToken);
            }
            catch(TaskCanceledException)
            {
                return;
            }

            taskCompletionSource.TrySetResult(true);
        }

        private async Task Blink(int[] items, int lightTimeDelay, int darkTimeDelay, int multiplier, CancellationToken stopToken)
        {
            foreach (var item in items)
            {
                _lights[item]();
            }

            // On the first spin the multiplier indicators sweep with each blink; otherwise the
            // given multiplier is shown steadily.
            if (IsFirstSpin)
            {
                SceneObject.OnNextMultiplier();
            }
            else
            {
                SceneObject.OnMultiplier(multiplier);
            }

            await Task.Delay(lightTimeDelay, stopToken);
            stopToken.ThrowIfCancellationRequested();

            foreach (var item in items)
            {
                _darks[item]();
            }

            // With darkTimeDelay 0, as StartBlikingAsync passes it, the cells go dark and the next
            // step lights the next pair at once.
            await Task.Delay(darkTimeDelay, stopToken);
            stopToken.ThrowIfCancellationRequested();
        }

        private void PlayBlikingSound(int id)
        {
            _sound.StateMachine.SendEvent(new ParamEvent<string>($"s{id}"));
        }
    }
}
