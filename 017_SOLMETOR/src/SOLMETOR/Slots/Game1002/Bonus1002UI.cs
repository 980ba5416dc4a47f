/*
 * Plays a ten-cell light animation and then a result popup on a Bonus control. The constructor
 * wraps the scene object, and Initialize maps digits 0 to 9 to each cell's Light and Dark methods
 * and installs empty button commands. StartBlinking launches the animation without awaiting it.
 * ShowPopup clears the shared _waitingMode flag to end that animation, flashes the result cells
 * and fills the model. It then waits for a button or, when no offers are left, a three-second
 * auto-close.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;

using SF.Common.UI;
using SF.Common.Utils;

using SOLMETOR.Resources.Core;

namespace SOLMETOR.Slots.Game1002
{
    public class Bonus1002UI : IDisposable
    {
        /// <summary>
        /// Index i in each array targets cell Value i, so any index given to Blink must lie in 0 to
        /// 9.
        /// </summary>
        private Action[] lights;
        private Action[] darks;

        public Bonus SceneObject;


        public Bonus1002UI(SceneObject sceneObject, IHierarchicContentManager contentManager)
        {
            SceneObject = new Bonus(sceneObject, contentManager);
            Initialize();
        }
        protected void Initialize()
        {
            _sound = SceneObject.FindById<SceneObject>("Sounds");

            SceneObject.Mode_Game();
            lights = new Action[]{
                SceneObject.Value0_Light, 
                SceneObject.Value1_Light,
                SceneObject.Value2_Light, 
                SceneObject.Value3_Light, 
                SceneObject.Value4_Light, 
                SceneObject.Value5_Light, 
                SceneObject.Value6_Light, 
                SceneObject.Value7_Light, 
                SceneObject.Value8_Light, 
                SceneObject.Value9_Light, 
            };
            darks = new Action[]{
                SceneObject.Value0_Dark, 
                SceneObject.Value1_Dark,
                SceneObject.Value2_Dark, 
                SceneObject.Value3_Dark, 
                SceneObject.Value4_Dark, 
                SceneObject.Value5_Dark, 
                SceneObject.Value6_Dark, 
                SceneObject.Value7_Dark, 
                SceneObject.Value8_Dark, 
                SceneObject.Value9_Dark, 
            };

            // No-op commands stay in place until ShowPopup installs ones bound to its completion
            // source.
            SceneObject.TakeofferCommand = () => { };
            SceneObject.TryagainCommand = () => { };
        }

        public void StartBlinking(CancellationToken stopToken)
        {
            SceneObject.Mode_Game();
            _blinkingTask = Blinking(stopToken);
        }

        private bool _waitingMode = false;
        private Task _blinkingTask;
        private SceneObject _sound;
        private async Task Blinking(CancellationToken stopToken)
        {
            _waitingMode = true;
            int lightIndex = 0;
            int lightTimeDelay = 100;
            // The loop runs at least 20 steps and keeps going while _waitingMode is true. Each
            // step plays sound s1 to s10 by i; for example, i=12 sends "s3". It also lights two
            // cells two apart with wrap-around, so index 9 lights 9 and 1. The light time starts
            // at 100 ms and grows by 100 after steps 5, 10, 15 and so on: steps 0 to 5 take 100 ms
            // and steps 6 to 10 take 200 ms.
            for (int i = 0; i < 20 || _waitingMode; ++i)
            {
                _sound.StateMachine.SendEvent(new ParamEvent<string>($"s{i % 10 + 1}"));
                // A dark delay of 0 turns the pair off right before the next pair lights.
                await Blink(new int[] { lightIndex, (lightIndex + 2) % 10 }, lightTimeDelay, 0, stopToken);
                lightIndex = (lightIndex + 1) % 10;
                lightTimeDelay += (i > 0 && i % 5 == 0) ? 100 : 0;
            }
        }


        public async Task<bool> ShowPopup(
            int[] result, 
            long multiplier, 
            int offersLeft, 
            double totalWin, 
            double win, 
            CancellationToken stopToken
        )
        {
            // Clearing the flag lets Blinking stop once it has done 20 steps, and the await below
            // waits for that. A cancelled token surfaces at that await as an exception.
            _waitingMode = false;
            if (_blinkingTask != null)
            {
                await _blinkingTask;
                _sound.StateMachine.SendEvent(new ParamEvent<string>("final"));
                // Three flashes of the result indices, each 400 ms on and 400 ms off.
                for (int i = 0; i < 3; ++i)
                    await Blink(result, 400, 400, stopToken);
            }

            SceneObject.DataModel.Multiplier = multiplier.ToShortenedString(6, "#,0", true);
            SceneObject.DataModel.Offers = offersLeft.ToString(CultureInfo.InvariantCulture);
            SceneObject.DataModel.TotalWin = totalWin.ToShortenedString(6, "#,0", true);
            SceneObject.DataModel.Win = win.ToString(CultureInfo.InvariantCulture);

            SceneObject.SetTryAgainButton(offersLeft > 0);

            SceneObject.Mode_Popup();
            
            // The first button press wins: TakeOffer gives true and TryAgain gives false. Later
            // TrySetResult calls are ignored.
            var taskCompletionSource = new TaskCompletionSource<bool>();
            SceneObject.TakeofferCommand = () => 
            {
                taskCompletionSource.TrySetResult(true);
            };
            SceneObject.TryagainCommand = () => 
            {
                taskCompletionSource.TrySetResult(false);
            };

            // With no offers left, the popup closes itself with true after 3000 ms. Pressing
            // TakeOffer also cancels the linked token, so the timer exits without setting a
            // result.
            if (offersLeft == 0)
            {
                var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(stopToken);
                SceneObject.TakeofferCommand += () => { cancellationSource.Cancel(); };
                CloseAfterDelay(3000, taskCompletionSource, cancellationSource.Token);
            }

            return await taskCompletionSource.Task;
        }

        /// <summary>
        /// Nothing awaits this async void method. A cancelled delay is caught here, so only a full
        /// delay completes the popup.
        /// </summary>
        private async void CloseAfterDelay(int delay, TaskCompletionSource<bool> taskCompletionSource, CancellationToken stopToken)
        {
            try
            {
                await Task.Delay(delay, stopToken);
            }
            catch (TaskCanceledException)
            {
                return;
            }
            taskCompletionSource.TrySetResult(true);
        }

        /// <summary>
        /// Lights all items, waits lightTimeDelay, darkens them, then waits darkTimeDelay.
        /// Cancellation during either wait throws and leaves the cells in whatever state they had
        /// reached.
        /// </summary>
        private async Task Blink(int[] items, int lightTimeDelay, int darkTimeDelay, CancellationToken stopToken)
        {
            foreach (var index in items)
            {
                lights[index]();
            }
            await Task.Delay(lightTimeDelay, stopToken);
            stopToken.ThrowIfCancellationRequested();
            foreach (var index in items)
            {
                darks[index]();
            }
            await Task.Delay(darkTimeDelay, stopToken);
            stopToken.ThrowIfCancellationRequested();
        }

        public void Dispose()
        {
            SceneObject.Dispose();
        }
    }
}
