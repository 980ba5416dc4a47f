/*
 * Runs a bonus round with two wheels that ends by granting free spins. OnInitialize loads the
 * bonus scene and a sounds scene and builds the sound logic and UI around them. OnStart launches
 * an async sequence that runs in order. Unless the round is restored, it first shows a triggered
 * popup. It then asks the API to start the bonus, shows the scene and spins. It asks the API to
 * choose and stops each wheel in turn on a returned icon. Finally it hides the scene, writes the
 * first returned value into CurrentResponse as the free-spin count and raises a free-spin event.
 */
using System;
using System.Threading.Tasks;
using SOLMETOR.Controllers.Events;
using SOLMETOR.Slots.Core;
using Evtero;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;
using VDS.Areas.MachineScreen.Slots.Game1040.Bonus;
using VDS.Areas.MachineScreen.Slots.Game1054.Bonus;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1054.Bonus
{
    class BonusGame1054Controller : BonusGameControllerBase
    {
        /// <summary>
        /// Sound names are keys looked up in the sounds scene through BonusSoundsLogic.
        /// </summary>
        const string BackgroundSoundName = "WheelBackground";
        const string WheelStoppedSoundName = "Win";
        const string BonusPopupSoundName = "WinPopup";

        /// <summary>
        /// Animation state names awaited on the triggered popup, appearing first and then
        /// disappearing.
        /// </summary>
        const string PopupAppearingState = "play";
        const string PopupDisappearingState = "disappearance";

        readonly BonusGameExecutableApi _api;
        readonly IGameContentProvider _gameContentProvider;
        readonly ScreenSettings _screenSettings;

        /// <summary>
        /// The response from Start is kept because StartBonus needs its bonusUniqueId for the
        /// Choose call.
        /// </summary>
        CommonResponse _startResponse;

        BonusSoundsLogic _soundsLogic;

        ResourceHierarchyHolder _cmp;
        BonusGame1054Ui _bonusUi;

        Evtero.Scene.V2.SceneObject _rootSceneObject;
        Evtero.Scene.V2.SceneObject _sounds;


        /// <summary>
        /// Must be set before the round reaches CloseBonus, which writes the free-spin fields into
        /// it without a null check.
        /// </summary>
        public SpinResponseEx CurrentResponse { get; set; }

        /// <summary>
        /// This room is sent to the API's Start call.
        /// </summary>
        public int BonusChoosenRoom { get; set; }      


        public BonusGame1054Controller(
            CommandFactory commandFactory,
            RootEventAggregator rootEventAggregator,
            BonusGameExecutableApi api,
            IGameContentProvider gameContentProvider,
            ScreenSettings screenSettings) : base(commandFactory, rootEventAggregator)
        {
            _api = api;
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // This holder supplies the content maps used for every scene loaded here, and
            // OnDispose disposes it.
            _cmp = _gameContentProvider.GameContentManagers(GameId);

            // The "@" is replaced by the screen ratio's aspect string, so the scene variant
            // matching the screen is loaded.
            _rootSceneObject = _cmp.Map["bonus"].Load<Evtero.Scene.V2.SceneObject>("sceneBonus@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _sounds = _cmp.Map["bonus"].Load<Evtero.Scene.V2.SceneObject>("sceneSounds.object");

            // Both scenes are initialized before they are handed to the sound logic and the UI.
            _rootSceneObject.Initialize();
            _sounds.Initialize();

            _soundsLogic = new BonusSoundsLogic(_sounds);
            _bonusUi = new BonusGame1054Ui(_rootSceneObject, _soundsLogic);
            _bonusUi.Initialize();
        }

        protected override void OnStart()
        {
            base.OnStart();

            MainBonusBody();
        }

        protected override void OnStop()
        {
            _soundsLogic.StopAll();

            // The root scene is removed here too, because a stop can arrive while it is still on
            // the canvas.
            Canvas.RemoveChild(_rootSceneObject);

            base.OnStop();
        }

        protected override void OnDispose()
        {
            _cmp.Dispose();
            _rootSceneObject.Dispose();
            _sounds.Dispose();

            base.OnDispose();
        }


        /// <summary>
        /// This method is async void, so OnStart does not wait for it. Each stage ends the round
        /// with Complete(-1) on cancellation, on an API exception or once free spins are granted.
        /// </summary>
        async void MainBonusBody()
        {
            // A restored round skips the triggered popup and goes straight to the API.
            if (!IsRestored)
            {
                await ShowInitialPopup();

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return;
                }
            }

            _startResponse = await _api.Start(GameId, IsRestored, BonusChoosenRoom, ViewContext, StopToken);

            // When HandleException reports an exception, the round ends without showing the scene.
            var isException = await HandleException(_startResponse);

            if (isException)
            {
                Complete(-1);
                return;
            }

            _soundsLogic.StartSound(BackgroundSoundName, true, true);

            await ShowBonus();

            if (StopToken.IsCancellationRequested)
            {
                Complete(-1);
                return;
            }

            var result = await StartBonus();

            // StartBonus returns null only when the Choose response was an exception. On
            // cancellation it returns (0, 0), and the StopToken check catches that case.
            if (StopToken.IsCancellationRequested || result == null)
            {
                Complete(-1);
                return;
            }

            // Only Item1, the first response value, is used as the free-spin count.
            await CloseBonus(result.Item1);
        }

        async Task ShowInitialPopup()
        {
            // The popup is loaded for each call and disposed in the finally block. This holds even
            // when a cancellation return skips stopping its sound and removing it from the canvas.
            var initialPopup = _cmp.Map["common/popups"].Load<Evtero.Scene.V2.SceneObject>("sceneBonusTriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            try
            {
                initialPopup.Initialize();

                Canvas.AddChild(initialPopup);

                _soundsLogic.StartSound(BonusPopupSoundName, false, true);

                await initialPopup.WaitForAnimationComplete(PopupAppearingState);

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return;
                }

                await initialPopup.WaitForAnimationComplete(PopupDisappearingState);

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return;
                }

                _soundsLogic.StopSound(BonusPopupSoundName);

                Canvas.RemoveChild(initialPopup);
            }
            finally
            {
                if (initialPopup != null)
                    initialPopup.Dispose();
            }
        }

        async Task ShowBonus()
        {
            try
            {
                Canvas.AddChild(_rootSceneObject);

                await _bonusUi.WaitBonusAppearing();

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return;
                }

                // This is a 500 ms pause after the scene appears, timed on the canvas frame pulse.
                // A cancellation surfacing as TaskCanceledException is caught below.
                await GameTimer.Wait(500, Canvas.FramePulse, StopToken);
            }
            catch (TaskCanceledException)
            {
                Complete(-1);
            }
        }

        async Task<Tuple<int, int>> StartBonus()
        {
            // The wheels start spinning before the Choose request, so they keep spinning while the
            // server answers.
            _bonusUi.StartRotating();

            try
            {
                var startResponse = await _api.Choose(GameId, _startResponse.bonusUniqueId, IsRestored, 0, null, ViewContext, StopToken);

                CommonResponse resp = startResponse;

                var isException = await HandleException(resp);

                if (isException)
                {
                    Complete(-1);
                    return null;
                }

                // The response must hold at least two icons. The first is the stop target for
                // wheel 1 and the second for wheel 2.
                var iconId1 = resp.icons[0];
                var iconId2 = resp.icons[1];

                // The wheels spin for 2000 ms before the first one is stopped. The same wait
                // separates the second wheel and the final result.
                await GameTimer.Wait(2000, Canvas.FramePulse, StopToken);

                await _bonusUi.StopRotating(iconId1, 1);

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return new Tuple<int, int>(0, 0);
                }

                _soundsLogic.StartSound(WheelStoppedSoundName, false, true);
                await _bonusUi.ShowWinAnimation(1);

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return new Tuple<int, int>(0, 0);
                }

                await GameTimer.Wait(2000, Canvas.FramePulse, StopToken);

                await _bonusUi.StopRotating(iconId2, 2);

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return new Tuple<int, int>(0, 0);
                }

                _soundsLogic.StartSound(WheelStoppedSoundName, false, true);
                await _bonusUi.ShowWinAnimation(2);

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return new Tuple<int, int>(0, 0);
                }

                await GameTimer.Wait(2000, Canvas.FramePulse, StopToken);

                // The first value becomes the free-spin count. For example, values [8, 3] lead to
                // CloseBonus(8), which sets FreeSpins.Count and TotalFreeSpins to 8.
                return new Tuple<int, int>(resp.values[0], resp.values[1]);
            }
            catch (TaskCanceledException)
            {
                Complete(-1);
                return new Tuple<int, int>(0, 0);
            }
        }

        async Task CloseBonus(int fsCount)
        {
            _soundsLogic.StopAll();

            await _bonusUi.WaitBonusDisappearing();

            // This check does not return, so the scene is still removed and the free spins are
            // still written after a cancellation.
            if (StopToken.IsCancellationRequested)
            {
                Complete(-1);
            }

            Canvas.RemoveChild(_rootSceneObject);

            // CurrentResponse.FreeSpins must be non-null here. IsBegin marks the free spins as
            // starting with the granted count.
            CurrentResponse.FreeSpins.IsBegin = true;
            CurrentResponse.FreeSpins.Count = fsCount;
            CurrentResponse.TotalFreeSpins = fsCount;

            // The bubbling event carries the same count up to the handlers above the controller.
            DispatchBubblingEvent(new OnFreeSpinEvent(fsCount));

            // The round is completed with -1 on success too, as it is on every other ending path.
            Complete(-1);
        }
    }
}
