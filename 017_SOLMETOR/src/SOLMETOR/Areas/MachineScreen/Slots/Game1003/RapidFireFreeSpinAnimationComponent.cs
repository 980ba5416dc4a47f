/*
 * Customizes free-spin animation for Rapid Fire. On initialization it fetches the game's content
 * manager. It also registers a lazy animation for the state machine's StopToEndFreeSpin step,
 * built by the classic action plan builder from the response's win lines and view reels with the
 * free-spin config and sound model. The completion popup is loaded from the shared popups content
 * for the current screen ratio, switched to its bonus tally mode and shown the free-spin amount.
 * OnDispose releases the content manager before the base cleanup.
 */
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Ext;
using ReelsEngine.BaseGame;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using XLog;
using AbstractIntervalAction = Evtero.Actions.Interval.AbstractIntervalAction;
using SceneObject = Evtero.Scene.V2.SceneObject;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1003
{
	class RapidFireFreeSpinAnimationComponent : FreeSpinAnimationComponent
	{
		private readonly IGameContentProvider _gameContentProvider;
		private readonly ScreenSettings _screenSettings;
		/// <summary>
		/// Set in OnInitialize; CreateCompletePopupSceneObject reads it, so it depends on
		/// initialization having run.
		/// </summary>
		protected ResourceHierarchyHolder _contentManager;

		public RapidFireFreeSpinAnimationComponent(IGameContentProvider gameContentProvider, ScreenSettings screenSettings, VDS.Areas.MachineScreen.MachineTable machineTable, MachinesEventAggregator eventAggregator, UIFactory uiFactory, CommandFactory commandFactory) : base(machineTable, eventAggregator, uiFactory, commandFactory)
		{
			_gameContentProvider = gameContentProvider;
			_screenSettings = screenSettings;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			_contentManager = _gameContentProvider.GameContentManagers(GameId);

			//setting last free spin response animation action
			var stateMachine = GameEnvironment.GameStateMachine;
			var apb = GameEnvironment.GetActionPlanBuilder<ClassicActionPlanBuilder>();
			// Only the builder is captured here; the animation itself is built from the response
			// handed to the lambda when the step uses it.
			stateMachine.StopToEndFreeSpin.SetLazyAnimation(r => CreateLastFreeSpinAnimation(apb, r));
		}

		private AbstractIntervalAction CreateLastFreeSpinAnimation(ClassicActionPlanBuilder apb, SpinResponseEx response)
		{
			return apb.BuildFreeSpinsLineAnimation(
							response.WinLines, 
							response.ViewReels, 
							GameEnvironment.GameConfig.FreeSpinConfig,
							GameEnvironment.FreeSpinSoundModel, 
							false);
		}

		protected override void OnDispose()
		{
			_contentManager.Dispose();
			base.OnDispose();
		}

		protected override SceneObject CreateCompletePopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
		{
			var popupSource = _contentManager.Map["common/popups"];
			// "@" is replaced by the screen's aspect string to choose the layout for the current
			// ratio.
			var popup = popupSource.Load<SceneObject>("scenePopup@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
			popup.Initialize();
			popup.FindById<SceneObject>("Mode").PostStateMachineEvent("bonus_tally");
			// Shows the total free-spin amount with a dollar sign, shortened by ToShortenedString.
			popup.FindById<Evtero.Scene.V2.TextRendererSceneObject>("BonusTallyText").EditedLine.Text = "$" + current.FreeSpinsAmount.ToShortenedString(6, decimals: true);
			return popup;
		}

		private static readonly Logger Log = LogManager.Default.GetLogger("RapidFireFreeSpinAnimationComponent");
	}
}
