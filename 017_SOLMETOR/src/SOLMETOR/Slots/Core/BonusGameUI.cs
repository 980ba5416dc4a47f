/*
 * Builds and drives the wheel bonus scenes. Initialize must run first, after GameId is set. It
 * loads the content managers for GameId and the bonus and win scenes for the current aspect ratio,
 * wraps them in the two views, and creates the touch hook and cancellation source. InitWheel
 * labels the sectors, and Show adds the views, forwards the view's start as OnSpin, and waits for
 * the wheel to stop before playing the win popup. Stop supplies the response that popup displays.
 * A touch cancel or Dispose cancels the shared token to end the popup early.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SF.Common;
using SF.Common.Screen;
using SF.Common.Utils;
using SOLMETOR.Slots.Game1000;
using Evtero;
using Evtero.Actions;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Fsm;
using Evtero.Scene.V2;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;
using System.Reactive.Disposables;
using Evtero.Components;
using System.Reactive.Linq;
using SF.Common.Resources;

namespace SOLMETOR.Slots.Core
{
    public class BonusGameUI
    {
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly Navigator _navigator;
        private readonly NavigationStack _navigationStack;
        private readonly Game _game;

        private Bonus1000 view;
        private Bonus1000Win winView;
        /// <summary>
        /// Stop assigns this before calling view.Stop; Show reads it once the view's OnStop event
        /// has fired.
        /// </summary>
        private CommonResponse _spin;
        private ResourceHierarchyHolder _m;
        /// <summary>
        /// Shared by Show's waits and cancelled by both SkipWinPopup and Dispose.
        /// </summary>
        private CancellationTokenSource _winCancellation;
        private TouchHook _touchHook;
        private SceneObject _wheelSceneObject;

        public int GameId { get; set; }

        /// <summary>
        /// Starts as an empty delegate, so raising it with no subscribers does not throw.
        /// </summary>
        public event Action OnSpin = () => { };

        public BonusGameUI(IGameContentProvider gameContentProvider, ScreenSettings screenSettings, Navigator navigator, NavigationStack navigationStack, Game game)
        {
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _navigator = navigator;
            _navigationStack = navigationStack;
            _game = game;
        }

        public void Initialize()
        {
            _m = _gameContentProvider.GameContentManagers(GameId);

            var bonusContentManager = _m.Map["bonus"];
            var winContentManager = _m.Map["bonus/win"];
            SceneObject sceneBonus = null, sceneWin = null;
            // Any failure loading the newer scene variants is swallowed so the fallback below can
            // run.
            try
            {
                sceneBonus = bonusContentManager.Load<SceneObject>(ResolvePath("sceneBonusNew@.object", _screenSettings.ScreenRatio));
                sceneWin = winContentManager.Load<SceneObject>(ResolvePath("sceneWinNew@.object", _screenSettings.ScreenRatio));
            }
            catch
            {
            }

            // If either newer scene is missing, both are reloaded from the older names so the pair
            // always matches.
            if (sceneBonus == null || sceneWin == null)
            {
                sceneBonus = bonusContentManager.Load<SceneObject>(ResolvePath("sceneBonus@.object", _screenSettings.ScreenRatio));
                sceneWin = winContentManager.Load<SceneObject>(ResolvePath("sceneWin@.object", _screenSettings.ScreenRatio));
            }

            sceneBonus.Initialize();
            sceneWin.Initialize();

            _wheelSceneObject = sceneBonus.FindById<SceneObject>("Wheel");

            view = new Bonus1000(sceneBonus);
            winView = new Bonus1000Win(sceneWin);
            _winCancellation = new CancellationTokenSource();

            _touchHook = new TouchHook("BonusGame1000", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment);
            _touchHook.Canceled += SkipWinPopup;
        }

        public void InitWheel(int[] icons)
        {
            // Every sector holding the largest value is drawn white; the others take colours by
            // index. For icons [10, 50, 20], sectors 0 and 2 use colours 0 and 2 modulo the colour
            // count, and sector 1 is white. Max throws on an empty array.
            var max = icons.Max();
            for (var index = 0; index < icons.Length; index++)
            {
                var verticalSVal = icons[index].ToString().ToVerticalString();
                var wheelSector = _wheelSceneObject.FindById<SceneObject>($"Sector{index}");

                var multilineBitmapTextSceneObject = wheelSector.FindById<MultilineBitmapTextSceneObject>("DefaultSectorValue");
                var multilineBitmapTextSceneObjectWhite = wheelSector.FindById<MultilineBitmapTextSceneObject>("WhiteSectorValue");

                // A sector lacking either text object is left unlabelled and uncoloured.
                if (multilineBitmapTextSceneObject != null && multilineBitmapTextSceneObjectWhite != null)
                {
                    if (icons[index] != max)
                    {
                        wheelSector.PostStateMachineEventAsync(Bonus1000Win.SectorColors[index % Bonus1000Win.SectorColors.Length]);
                        multilineBitmapTextSceneObject.Text = verticalSVal;
                    }
                    else
                    {
                        wheelSector.PostStateMachineEventAsync("white");
                        multilineBitmapTextSceneObjectWhite.Text = verticalSVal;
                    }
                }
            }
        }

        public void ClickSpin()
        {
            view?.ClickSpin();
        }

        public async Task Show(SceneObject canvas, int[] icons)
        {
            canvas.AddChild(view);
            canvas.AddChild(winView);
            view.Show();

            // The lambda invokes OnSpin as it stands when the view raises OnStart, so handlers
            // added later are still called.
            view.OnStart += () => OnSpin();

            try
            {
                // Completes when the view raises OnStop, or throws if the win token is cancelled
                // first.
                await TaskUtils.FromEvent(a => view.OnStop += a, a => view.OnStop -= a, _winCancellation.Token);

                // Add is called on the hook only after the wheel has stopped; its Canceled event,
                // wired in Initialize, leads to SkipWinPopup.
                _touchHook?.Add(true);
                
                winView.OnSector(_spin.userSelection, icons).With(_spin.amount, _spin.totalbet, _spin.totalWin);
                await winView.Mode.WaitForAnimationComplete("appearance",_winCancellation.Token);
                // The popup stays up for 5000 ms between its appearance and disappearance
                // animations; cancelling cuts short whichever wait is running.
                await Task.Delay(5000, _winCancellation.Token);
                await winView.Mode.WaitForAnimationComplete("disappearance", _winCancellation.Token);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Both views are removed and disposed whether the popup finished or was skipped.
                canvas.RemoveChild(view, ComponentRemoveMode.Dispose);
                canvas.RemoveChild(winView, ComponentRemoveMode.Dispose);
            }
        }

        private void SkipWinPopup()
        {
            var state = winView.WinSceneObject.FindById<SceneObject>("Mode");
            var appearanceState = state.StateMachine.FindStateById("appearance");
             ((AbstractAction)appearanceState.EnterAction).End();
            // Cancelling here makes Show's pending wait throw OperationCanceledException, which
            // Show catches before cleaning up.
            _winCancellation.Cancel();
            DisposeTouchHook();
        }

        private void DisposeTouchHook()
        {
            if  (_touchHook != null)
            {
                _touchHook.Dispose();
                // Clearing the field makes a later call from Dispose do nothing.
                _touchHook = null;
            }
        }

        public void Dispose()
        {
            DisposeTouchHook();
            // Ends any wait still pending in Show before the views are disposed.
            _winCancellation.Cancel();
            view.Dispose();
            winView.Dispose();
            _m.Dispose();
        }

        /// <summary>
        /// Replaces every "@" with the ratio tag; for example, "sceneBonus@.object" on Wide769
        /// becomes "sceneBonus16x9.object". Unlisted ratios throw, which Initialize swallows for
        /// the newer names but not for the fallback.
        /// </summary>
        private string ResolvePath(string resourceName, AspectRatio ratio)
        {
            string type;
            switch (ratio.Type)
            {
                case AspectType.Wide769:
                    type = "16x9";
                    break;
                case AspectType.Wide845:
                    type = "5x3";
                    break;
                case AspectType.Original:
                    type = "4x3";
                    break;
                case AspectType.Wide:
                    type = "3x2";
                    break;
                default:
                    throw new NotSupportedException();
            }

            return resourceName.Replace("@", type);
        }

        /// <summary>
        /// Called from the controller's spin handler with the server's response; selection picks
        /// the sector the wheel stops on.
        /// </summary>
        public void Stop(int selection, CommonResponse spin)
        {
            _spin = spin;
            view.Stop(selection);
        }
    }
}
