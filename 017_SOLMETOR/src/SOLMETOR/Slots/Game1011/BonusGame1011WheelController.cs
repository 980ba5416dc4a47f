/*
 * Runs a one-spin wheel bonus round. On start the controller asks the server to open the bonus,
 * shows a trigger popup and the wheel, then enables the bottom panel. A spin click starts the
 * wheel turning while the server picks the result, stops the wheel on the matching sector, plays
 * the win animation, shows a win popup with its formula, credits the balance and completes.
 * Bonus1011WheelUI drives the wheel on each frame through a RotatingSectors model created in
 * SpinStart, so SpinStart must run before Stop and before any frame update.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Slots.Core;
using Evtero;
using Evtero.Components;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Ext.Scene;
using Evtero.Scene.V2;
using SF.Common.Controllers.Infra;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Utils;
using RotatingSectors = SOLMETOR.Core.RotatingSectors;

namespace SOLMETOR.Slots.Game1011
{
    public class BonusGame1011WheelController : BonusGameControllerBase
    {
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly BonusGameExecutableApi _api;
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly GameSession _gameSession;
        private ResourceHierarchyHolder _cmp;
        private Bonus1011WheelUI _bonusUI;
        private SceneObject _startGamePopup;
        private long _bonusUniqueId;
        private IDisposable _bonusSpinSubscription;
        private SceneObject _winPopup;

        /// <summary>
        /// Sent to the server in Start next to GameId. It is separate from the game id used for
        /// content and Choose.
        /// </summary>
        private const int BonusGameId = 7;
        /// <summary>
        /// Shared with Bonus1011WheelUI. It scales the bet shown in the win formula, divides the
        /// amount, and divides icon values so they match Map entries (an icon of 100 matches a
        /// sector of 20).
        /// </summary>
        public const int BonusMultiplyer = 5;
        private SelectorPopupAnimator _animator;

        public BonusGame1011WheelController(CommandFactory commandFactory, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, 
            BonusGameExecutableApi api, MachinesEventAggregator eventAggregator, GameSession gameSession, RootEventAggregator rootEventAggregator)
            :base(commandFactory, rootEventAggregator)
        {
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _api = api;
            _eventAggregator = eventAggregator;
            _gameSession = gameSession;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _cmp = _gameContentProvider.GameContentManagers(GameId);

            // The "@" placeholder is replaced by the screen's aspect string, so a separate scene
            // asset is loaded for each screen ratio.
            var obj = _cmp.Map["bonus"].Load<SceneObject>("sceneBonusWheel@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            obj.Initialize();
            _bonusUI = new Bonus1011WheelUI(obj);

            _startGamePopup = _cmp.Map["common/popups"].Load<SceneObject>("sceneBonusTriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _startGamePopup.Initialize();

            _winPopup = _cmp.Map["common/popups"].Load<SceneObject>("sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _winPopup.Initialize();

            // Each bonus spin click runs a full SpinClicked pass; the subscription is kept so
            // OnDispose can detach it.
            _bonusSpinSubscription = _eventAggregator.BonusSpinClicked.WeakSubscribe(this, (h,d) => { SpinClicked(); });
        }

        /// <summary>
        /// The wheel starts turning before the server call, so it animates while Choose is awaited.
        /// It is told where to stop only once the response gives the selected index and icons. An
        /// error reported by HandleException ends the method early.
        /// </summary>
        private async Task SpinClicked()
        {
            Task spin;
            spin = _bonusUI.SpinStart();
            var startResp = await _api.Choose(GameId, _bonusUniqueId, IsRestored, 0, null, ViewContext, StopToken);
            if (await HandleException(startResp)) return;
            _bonusUI.Stop(startResp.userSelection, startResp.icons);

            // Completes 500 ms after the rotating model raises OnStop, once the wheel has settled
            // on the requested sector.
            await spin;

            await Task.WhenAll(_bonusUI.WinAnimation(), GameTimer.Wait(2000, Canvas.FramePulse));
            var win = startResp.totalWin;			
            // Formula values: with totalbet 2 and amount 100 the popup shows "10 X 20", because
            // the bet is multiplied and the amount divided by BonusMultiplyer.
            var bet = startResp.totalbet * BonusMultiplyer;
            UpdateWinInfo(win, bet, startResp.amount / BonusMultiplyer);
            await ShowPopup(_winPopup, 1500);

            // The balance is credited only after the win popup has run its full show and hide
            // cycle.
            _gameSession.Balance += win;
            Complete(win);
        }

        private void UpdateWinInfo(double totalWin, double bet, double win)
        {
            _winPopup.FindById<TextRendererSceneObject>("WinText").Text = totalWin.ToShortenedString(6);
            _winPopup.FindById<SceneObject>("Formula").StateMachine.SendEvent(new ParamEvent<string>("show"));

            _winPopup.FindById<TextRendererSceneObject>("FormulaText").Text =
                string.Format("{0} X {1}", bet.ToShortenedString(6), win.ToCommaSeparatedString());
        }

        protected override async void OnStart()
        {
            base.OnStart();
            var startResp = await _api.Start(GameId, IsRestored, BonusGameId, ViewContext, StopToken);
            if (await HandleException(startResp)) return;
            // Kept for the later Choose call in SpinClicked, which must name this bonus instance.
            _bonusUniqueId = startResp.bonusUniqueId;
            Canvas.AddChild(_bonusUI.SceneObject);

            _animator = new SelectorPopupAnimator(_startGamePopup, 0);

            await ShowPopup(_startGamePopup);
            await Task.WhenAll(
                _bonusUI.Appearance(),
                GameTimer.Wait(500, Canvas.FramePulse));
            // Enabled only after the trigger popup and the wheel appearance finish, so the spin
            // button is not live during intro animations; OnStop disables it again.
            _eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);
        }

        /// <summary>
        /// The popup is wrapped in an animator inside a container faded to 0.8, then waits for
        /// "play", holds for the given time and waits for "disappearance". The container is removed
        /// only when the stop token has not been cancelled.
        /// </summary>
        protected async Task ShowPopup(SceneObject popup, int millisecondsToShow = 3000)
        {
            var anim = new SuperDoubleMisteryJewelsPopup(popup);

            var container = new FadeSceneObject(ViewContext.View.Game, 0.8f);
            ViewContext.View.AddChild(container);
            container.AddChild(anim);

            await popup.WaitForAnimationComplete("play");
            await GameTimer.Wait(millisecondsToShow, popup.FramePulse);
            await popup.WaitForAnimationComplete("disappearance");
            if (!StopToken.IsCancellationRequested)
                ViewContext.View.RemoveChild(container, ComponentRemoveMode.StopAndDispose);
        }

        protected override void OnStop()
        {
            // The wheel is detached with TryStop rather than disposed, because OnDispose disposes
            // it through Bonus1011WheelUI.Dispose.
            Canvas.RemoveChild(_bonusUI.SceneObject, ComponentRemoveMode.TryStop);
            _eventAggregator.DisableBonusBottomPanel.OnNext(Unit.Nothing);
            base.OnStop();
        }

        protected override void OnDispose()
        {
            _bonusSpinSubscription.Dispose();
            _bonusUI.Dispose();
            _startGamePopup.Dispose();
            _winPopup.Dispose();
            _cmp.Dispose();
            base.OnDispose();
        }
    }

    public class Bonus1011WheelUI: IDisposable
    {
        public readonly SceneObject SceneObject;

        private readonly SceneObject _mode;
        private RotatingSectors.RotatingSectors _rotating;
        private readonly SceneObject _wheel;
        private readonly SceneObject _lug;
        private int _lugDirection;
        private bool _lugStopping;
		private readonly SceneObject _startLabelMode;

	    /// <summary>
	    /// Sector values in wheel order, 22 entries; Unmap finds the stop sector by matching scaled
	    /// server icon values against these.
	    /// </summary>
	    readonly static int[] Map = new[] {200, 5, 100, 8, 10, 20, 6, 50, 10, 30, 8, 15, 20, 5, 80, 25, 6, 20, 12, 40, 4, 15};
        public Bonus1011WheelUI(SceneObject sceneObject)
        {
            SceneObject = sceneObject;

            _mode = SceneObject.FindById<SceneObject>("Mode");
			_startLabelMode = SceneObject.FindById<SceneObject>("StartButtonMode");
            _wheel = SceneObject.FindById<SceneObject>("Wheel");
            _lug = SceneObject.FindById<SceneObject>("Lug");
            _lugDirection = -1;
        }

        public void Dispose()
        {
            SceneObject.FramePulse.FramePulsate -= UpdateData;
            SceneObject.Dispose();
        }

        public Task Appearance()
        {
            return _mode.WaitForAnimationComplete("appearance");
        }

        public Task SpinStart()
        {
            var tcs = new TaskCompletionSource<bool>();

            // A new rotation model is built on every spin. BounceMaxAngle is 360/(22*8) ≈ 2.05°,
            // an eighth of one sector's 16.4° width.
            _rotating = new RotatingSectors.RotatingSectors(new RotatingSectors.RotatingSectorsSettings
            {
                SectorsCount = Map.Length,
                Speed = 240,
                AcceleratingTime = TimeSpan.FromSeconds(1),
                StoppingTime = TimeSpan.FromSeconds(2),
                MinimalRunTime = TimeSpan.FromSeconds(2),
                BounceTime = TimeSpan.FromSeconds(1.5),
                BounceMaxAngle = (float) (360/(Map.Length*8.0))
            });
            // Once the bounce starts, the lug switches to its return motion in UpdateData.
            _rotating.OnBounce += () => { _lugStopping = true; };
            // On stop the lug is parked at 0 and the rotate sound stops. The task completes after
            // a 500 ms pause, which delays SpinClicked's next step.
            _rotating.OnStop += async () =>
            {
                _lugDirection = 0;
                _lug.TransformModel.Angle = 0;
                _mode.StateMachine.SendEvent(new ParamEvent<string>("stop_sound_wheel_rotate"));
                await GameTimer.Wait(500, SceneObject.Game.FramePulse);
                tcs.TrySetResult(true);
            };
            _rotating.Start();

            // Per-frame updates begin here; Dispose removes this handler.
            SceneObject.FramePulse.FramePulsate += UpdateData;
            _mode.StateMachine.SendEvent(new ParamEvent<string>("play_sound_wheel_rotate"));
	        _startLabelMode.StateMachine.SendEvent(new ParamEvent<string>("hide_button"));
            return tcs.Task;
        }

        public void Stop(int index, int[] icons)
        {
            var stopIndex = Unmap(icons, index);
            _rotating.Stop(stopIndex);
        }

        /// <summary>
        /// Finds the wheel sector for the server's selection. It counts which occurrence of the
        /// selected value this is among icons[0..index], divides the value by BonusMultiplyer, and
        /// walks Map to that same occurrence, clamped to how often the value appears in Map.
        /// Example: a value of 100 seen for the second time becomes 20; Map holds 20 at 5, 12 and
        /// 17, so the result is 12.
        /// </summary>
        int Unmap(int[] icons, int index)
        {
            var val = icons[index];

            int cur = 0;
            for (int i = 0; i <= index; i++)
            {
                if (icons[i] == val)
                    cur++;
            }

            val = val/BonusGame1011WheelController.BonusMultiplyer;

            // map count
            cur = Math.Min(Map.Count(it => it == val), cur);
            // A value absent from Map falls back to the server's own index.
            if (cur == 0)
                return index;
            int k = 0, j = 0;

            while (k < cur)
            {
                if (Map[j] == val)
                    k++;
                j++;
            }
            
            // j has moved one past the matching entry.
            return j - 1;
        }

        /// <summary>
        /// gameTime is treated as milliseconds since the last frame. Before the bounce the lug
        /// moves by lugSpeed (−0.8° for a 16 ms frame) unless the wheel sits at angle 0 or the lug
        /// exceeds 30°. After the bounce it moves only while that step would take its angle below
        /// zero.
        /// </summary>
        void UpdateData(float gameTime)
        {
            _rotating.Update(TimeSpan.FromMilliseconds(gameTime));
            _wheel.TransformModel.Angle = _rotating.Angle;
            var lugSpeed = _lugDirection*gameTime*0.05f;

            if (!_lugStopping)
                _lug.TransformModel.Angle += Math.Abs(_rotating.Angle) <= 0 || _lug.TransformModel.Angle > 30 ? 0 : lugSpeed;
            else
            _lug.TransformModel.Angle += _lug.TransformModel.Angle - lugSpeed < 0 ? -lugSpeed : 0;

            // The integer part of angle divided by SectorsCount changes every 22° of rotation (44°
            // gives 2, 66° gives 3). Each change plays a click and snaps the lug back to 0.
            var ind = (int) (_rotating.Angle / _rotating.SectorsCount);
            if (ind != _ind)
            {
                _ind = ind;
                _mode.StateMachine.SendEvent(new ParamEvent<string>("click_sound"));

                _lug.TransformModel.Angle = 0;
            }            
        }

        public Task WinAnimation()
        {
            return _mode.WaitForAnimationComplete("win_animation");
        }

        /// <summary>
        /// Last quotient seen by UpdateData; it starts at 0 and is never reset between spins.
        /// </summary>
        private int _ind;
    }
}
