/*
 * Runs a wheel-spin bonus round by loading the bonus and icon scenes, driving a reel logic object
 * on each bonus-spin click, and calling the bonus API to start the round and fetch each choice's
 * result. StartBonusAction opens the round and restores earlier choices if there are any. Each
 * click then runs ProcessSpinStartClicked, which requests one choice and animates it, and
 * CloseBonus ends the round. The shared _choises counter is both the next choice index sent to the
 * server and the basis of the spins-left text. A positive total win becomes a free-spins start on
 * CurrentResponse; any other outcome completes with -1.
 */
namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034.Bonus
{
    using System;
    using System.Threading.Tasks;
    using SOLMETOR.Controllers.Events;
    using SOLMETOR.Core.RotatingSectors;
    using SOLMETOR.Slots.Core;
    using Evtero;
    using Evtero.Actions;
    using Evtero.Components;
    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Fsm;
    using Evtero.Scene.V2;
    using SF.Common;
    using SF.Common.Controllers.Infra;
    using SF.Common.Resources;
    using SF.Common.Screen;
    using SF.Common.Utils;
    using BRITEVEX.Machines;
    using BRITEVEX.Machines.Networking.Model;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.API.Model.GameNRE;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.InfoPanel;
    using BRITEVEX.Shared.Utils;

    class BonusGame1034Controller : BonusGameControllerBase
    {
        private const string BonusContentFolder = GameStruct.Bonus;

        private readonly BonusGameExecutableApi _api;
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly GameSession _gameSession;

        private ResourceHierarchyHolder _cmp;
        private SterlingRoseBonusReelLogic _bonusReelLogic;
        private IDisposable _bonusSpinSubscription;
        /// <summary>
        /// Number of choices already made; it is sent as the choice index and compared with
        /// bonusMaxLevel to end the round.
        /// </summary>
        private int _choises;
        private CommonResponse _response;
        private long _bonusUniqueId;
        private int _spinsCount;
        private SceneObject _bonusScene;
        private SceneObject _iconsScene;

        /// <summary>
        /// Spin response that triggered the bonus; a fresh round reads MinigameId and
        /// BonusChoosenRoom from it, and CloseBonus rewrites it into a free-spins start.
        /// </summary>
        public SpinResponseEx CurrentResponse { get; set; }

        public BonusGame1034Controller(CommandFactory commandFactory, RootEventAggregator rootEventAggregator, BonusGameExecutableApi api, ScreenSettings screenSettings, IGameContentProvider gameContentProvider, MachinesEventAggregator eventAggregator, GameSession gameSession)
            : base(commandFactory, rootEventAggregator)
        {
            _api = api;
            _screenSettings = screenSettings;
            _gameContentProvider = gameContentProvider;
            _eventAggregator = eventAggregator;
            _gameSession = gameSession;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            var aspectString = _screenSettings.ScreenRatio.AsAspectString();

            _cmp = _gameContentProvider.GameContentManagers(GameId);
            // The aspect-ratio token in the name is replaced with the current screen ratio, so
            // each ratio loads its own layout.
            _bonusScene = _cmp[BonusContentFolder].Load<SceneObject>("sceneBonus@.object".Replace(Tokens.AspectRatio, aspectString));
            _iconsScene = _cmp[BonusContentFolder].Load<SceneObject>("sceneIcons.object");

            _bonusScene.Initialize();
            _iconsScene.Initialize();

            _choises = 0;

            _bonusReelLogic = new SterlingRoseBonusReelLogic(_bonusScene.FindById<SceneObject>("Container"), _iconsScene) {ScalingAplitude = 0.5f};
            _bonusSpinSubscription = _eventAggregator.BonusSpinClicked.WeakSubscribe(this, (h, d) => ProcessSpinStartClicked());
        }

        /// <summary>
        /// Plays one bonus spin: it starts the wheel, asks the server for the result of the current
        /// choice, stops the wheel on the returned userSelection, shows the win, and then ends the
        /// round or signals that another spin may be clicked. An API error or cancellation closes
        /// with -1.
        /// </summary>
        private async void ProcessSpinStartClicked()
        {
            _bonusReelLogic.Start(new RotatingSectorsSettings
            {
                AcceleratingTime = TimeSpan.FromSeconds(1),
                MinimalRunTime = TimeSpan.FromSeconds(2),
                StoppingTime = TimeSpan.FromSeconds(1),
                BounceTime = TimeSpan.FromSeconds(1),
                SectorsCount = 0,
                Speed = 5000f,
                BounceMaxAngle = 50f
            });

            // The panel is unlocked only long enough to change its text. The count is shown before
            // _choises is incremented, so it already leaves out this spin: with 5 spins and no
            // choices yet it reads 4.
            _eventAggregator.LockInfoPanel.OnNext(false);
            _eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage("BONUS SPINS : " + (_spinsCount - _choises - 1)));
            _eventAggregator.LockInfoPanel.OnNext(true);

            // The post-increment sends the current index and then advances the count, so the first
            // request uses 0.
            _response = await _api.Choose(GameId, _bonusUniqueId, IsRestored, _choises++, null, ViewContext, StopToken);
            if (await HandleException(_response))
            {
                CloseBonus(-1);
                return;
            }

            await _bonusReelLogic.WaitUntilStop(_response.userSelection);

            if (StopToken.IsCancellationRequested)
            {
                CloseBonus(-1);
                return;
            }

            UpdateWin(_response.amount);

            await _bonusReelLogic.WaitUntilWinAnimationDone();

            try
            {
                await GameTimer.Wait(500, Canvas.FramePulse, StopToken);
            }
            catch (OperationCanceledException)
            {
                CloseBonus(-1);
                return;
            }

            // With bonusMaxLevel 5, the round ends after the fifth choice, when _choises reaches
            // 5; earlier spins publish BonusSpinComplete instead.
            if (_choises >= _response.bonusMaxLevel)
            {
                CloseBonus(_response.amount);
                return;
            }

            _eventAggregator.BonusSpinComplete.OnNext(true);
        }

        protected override async void OnStart()
        {
            await StartBonusAction();
        }

        protected override void OnStop()
        {
            _eventAggregator.DisableBonusBottomPanel.OnNext(Unit.Nothing);
            Canvas.RemoveChild(_bonusScene);
            base.OnStop();
        }

        /// <summary>
        /// A fresh round first shows the trigger popup with the spin count from CurrentResponse.
        /// Fresh and restored rounds both then call Start, whose bonusUniqueId and bonusMaxLevel
        /// overwrite the seeded values.
        /// </summary>
        protected async Task StartBonusAction()
        {
            if (!IsRestored)
            {
                _bonusUniqueId = CurrentResponse.MinigameId;
                _spinsCount = CurrentResponse.BonusChoosenRoom;
                _bonusReelLogic.SetMiddleValue(0);

                await WaitPopup("sceneBonusTriggered", true, _spinsCount);

                if (StopToken.IsCancellationRequested)
                {
                    CloseBonus(-1);
                    return;
                }
            }
            var response = await _api.Start(GameId, false, 0, ViewContext, StopToken);
            if (await HandleException(response))
            {
                CloseBonus(-1);
                return;
            }

            _bonusUniqueId = response.bonusUniqueId;
            _spinsCount = response.bonusMaxLevel;
            _choises = 0;
            // The count of returned icons is the number of choices already made, and the last icon
            // is where the wheel rests. Example: icons [3, 7] give _choises 2 and position 7; null
            // or empty icons give 0 for both.
            if (response.additionalIcons != null)
            {
                _choises = response.additionalIcons.Length;
            }

            var wheelPosition = _choises > 0 ? response.additionalIcons[_choises - 1] : 0;

            _bonusReelLogic.SetMiddleValue((int)wheelPosition);

            var win = response.amount;
            response = null;

            UpdateWin(win);
            Canvas.AddChild(_bonusScene);

            await _bonusScene.FindById<SceneObject>("RosesBgAnim").WaitForAnimationComplete("show_roses");

            _eventAggregator.LockInfoPanel.OnNext(false);
            // No extra 1 is subtracted here because no spin is running: 5 spins with 2 choices
            // made shows 3.
            _eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage("BONUS SPINS : " + (_spinsCount - _choises)));
            _eventAggregator.LockInfoPanel.OnNext(true);

            _eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);
        }

        /// <summary>
        /// A positive win shows the result popup, disposes the bonus scene, and turns
        /// CurrentResponse into the start of nine free spins seeded with the win, then completes
        /// with that win. A zero or -1 win completes with -1 and skips all of this.
        /// </summary>
        private async void CloseBonus(double winAmount)
        {
            if (winAmount > 0)
            {
                _eventAggregator.LockInfoPanel.OnNext(false);
                _eventAggregator.HideInfoPanel.OnNext(Unit.Nothing);
                _eventAggregator.LockInfoPanel.OnNext(true);
                await WaitPopup("sceneFreeSpinStartPopup", false, winAmount);

                Canvas.RemoveChild(_bonusScene, ComponentRemoveMode.Dispose);
                _eventAggregator.DisableBonusBottomPanel.OnNext(Unit.Nothing);
                var response = CurrentResponse; 
                response.InitialFsWinAmount = winAmount;
                response.FreeSpins.Count = 9;
                response.TotalFreeSpins = 9;
                response.IsBonus = false;
                response.FreeSpins.IsBegin = true;

                DispatchBubblingEvent(new OnFreeSpinEvent(9));
                Complete(winAmount);
            }
            else
            {
                Complete(-1);
            }
        }

        private void UpdateWin(double win)
        {
            _bonusScene.FindById<TextRendererSceneObject>("FsText").EditedLine.Text = win.ToShortenedString(6);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            _cmp.Dispose();
            _bonusScene.Dispose();
            _iconsScene.Dispose();
            _bonusReelLogic.Dispose();
            _bonusSpinSubscription.Dispose();
        }

        /// <summary>
        /// Loads the popup from the common popups folder, writes win into its PayText field, and
        /// waits for the play animation before removing it. When spinsCount is set, win is a spin
        /// count: a value of 1 gets the suffix SPIN, and anything above 1 gets SPINS.
        /// </summary>
        private async Task WaitPopup(string popupName, bool spinsCount, double win = 0)
        {
            var aspectString = _screenSettings.ScreenRatio.AsAspectString();
            var popup = ((IContentManager)_cmp.Map["common/popups"]).Load<SceneObject>(popupName + aspectString + ".object");
            popup.Initialize();

            var pupupContainer = popup.FindById<SceneObject>("Modes");

            var fsText = pupupContainer.FindById<TextRendererSceneObject>("PayText");
            if (fsText != null)
            {
                fsText.EditedLine.Text = win.ToShortenedString(6);
                if (spinsCount)
                {
                    fsText.EditedLine.Text += string.Format(" SPIN{0}", win > 1 ? "S" : "");
                }
            }

            Canvas.AddChild(popup);

            pupupContainer.IsTouchable = true;
            // A tap ends the enter action of the container's play state, the same state whose
            // animation is awaited below.
            pupupContainer.TouchEvent += (sender, ev) =>
            {
                var playState = (sender.StateMachine as AbstractState).FindStateById("play");
                (playState.EnterAction as AbstractAction).End();
            };

            await pupupContainer.WaitForAnimationComplete("play");
            Canvas.RemoveChild(popup, ComponentRemoveMode.Finalize);
        }

    }
}
