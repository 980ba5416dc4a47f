/*
 * Drives the free-spin banner and the trigger, retrigger and win popups for this slot game.
 * OnInitialize fetches the content managers, the "Banner" scene object and a reel-state provider.
 * OnStart subscribes to spin and free-spin events, and OnStop removes those same subscriptions.
 * The shared _isPlaying flag is set when free spins start and cleared when they stop. While it is
 * set, spin starts and spin responses send state events to the banner. CreateScatterAnimation
 * builds the action sequence that plays the scatter win, shows a popup and locks the bottom panel
 * until the sequence finishes.
 */
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Reels;
using static SOLMETOR.Areas.Machine.Reels.ClassicActionPlans;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Events;
using Evtero.Ext.Scene;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SOLMETOR.Slots.Game1006
{
  internal class TrippleSweetsFreeSpinAnimationComponent : FreeSpinAnimationComponent
  {
    private readonly IGameContentProvider _gameContentProvider;
    private readonly ScreenSettings _screenSettings;

    /// <summary>
    /// Banner scene object found by id during OnInitialize; every banner handler sends its state
    /// events here.
    /// </summary>
    protected SceneObject _banner;

    private DefaultReelStateProvider _reelStateProvider;
    /// <summary>
    /// True only between OnStartFreeSpins and OnStopFreeSpins; it gates the banner events sent on
    /// each spin.
    /// </summary>
    private bool _isPlaying;
    private ResourceHierarchyHolder _cmp;
    private static readonly Random Random = new Random();

    public TrippleSweetsFreeSpinAnimationComponent(IGameContentProvider gameContentProvider, ScreenSettings screenSettings, VDS.Areas.MachineScreen.MachineTable machineTable, MachinesEventAggregator eventAggregator, UIFactory uiFactory, CommandFactory commandFactory)
      : base(machineTable, eventAggregator, uiFactory, commandFactory)
    {
      _gameContentProvider = gameContentProvider;
      _screenSettings = screenSettings;
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();
      // The popup loaders read "common/popups" from this holder, so OnInitialize must run before
      // any popup is created.
      _cmp = _gameContentProvider.GameContentManagers(GameId);
      _banner = GameEnvironment.RootScene.FindById<SceneObject>("Banner");
      _reelStateProvider = new DefaultReelStateProvider(StateMachine);
      _isPlaying = false;
    }

    protected override void OnStart()
    {
      base.OnStart();
      // Each handler added here is removed in OnStop, so the two methods must stay paired.
      _reelStateProvider.SpinStarted += OnSpinStarted;
      _reelStateProvider.SpinResponse += OnSpinResponse;
      GameEnvironment.SlotState.BeforeStopFreeSpins += OnBeforeStopFreeSpins;
      GameEnvironment.SlotState.StartFreeSpins += OnStartFreeSpins;
      GameEnvironment.SlotState.StopFreeSpins += OnStopFreeSpins;
    }

    private void OnSpinResponse(SpinResponseEx curr, SpinResponseEx prev)
    {
      if (_isPlaying)
      {
        // A winning spin shows the response's multiplier cast to int. Otherwise a random value
        // from 2 to 5 is shown, because Next(4) yields 0 to 3. For example, a losing spin with
        // Next returning 3 sends "x5".
        var m = curr.WinAmount > 0 ? (int) curr.RandomEventMultiplier : (2 + Random.Next(4));
        _banner.StateMachine.SendEvent(new ParamEvent<string>($"x{m}"));
      }
    }

    protected void OnStartFreeSpins(SpinResponseEx resp)
    {
      // Disables the bottom panel and switches the banner to its free-spin state.
      EventAggregator.DisableBottomPanel.OnNext(Evtero.Unit.Nothing);
      _isPlaying = true;
      _banner.StateMachine.SendEvent(new ParamEvent<string>("free_spins"));
    }

    private void OnBeforeStopFreeSpins(SpinResponseEx resp)
    {
      // Stops every sound player under the banner before the free spins stop.
      var sceneObjects = _banner.FindByType<SoundPlayerSceneObject>();
      foreach (var sceneObject in sceneObjects)
      {
        sceneObject.Stop();
      }
    }

    private async void OnStopFreeSpins(SpinResponseEx resp)
    {
      // The flag is cleared before the await, so spins during the end animation no longer send
      // banner events.
      _isPlaying = false;
      // Waits for "end_free_spins" to finish before resetting the banner to "st_0".
      // ConfigureAwait(true) resumes on the captured context.
      await _banner.WaitForAnimationComplete("end_free_spins").ConfigureAwait(true);
      _banner.StateMachine.SendEvent(new ParamEvent<string>("st_0"));
    }

    private void OnSpinStarted()
    {
      if (_isPlaying)
      {
        _banner.StateMachine.SendEvent(new ParamEvent<string>("anim"));
      }
    }

    protected override void OnStop()
    {
      base.OnStop();
      _reelStateProvider.SpinStarted -= OnSpinStarted;
      _reelStateProvider.SpinResponse -= OnSpinResponse;
      GameEnvironment.SlotState.BeforeStopFreeSpins -= OnBeforeStopFreeSpins;
      GameEnvironment.SlotState.StartFreeSpins -= OnStartFreeSpins;
      GameEnvironment.SlotState.StopFreeSpins -= OnStopFreeSpins;
    }

    protected override void OnDispose()
    {
      // Releases the provider and the content holder created in OnInitialize.
      _reelStateProvider.Dispose();
      _cmp.Dispose();
      base.OnDispose();
    }

    protected override AbstractIntervalAction CreateScatterAnimation(
      BaseActionPlanBuilder apb, SpinResponseEx current, SpinResponseEx previous)
    {
      var baseAnimationContent = apb.BuildScatterLineAnimation(
        current.WinLines,
        current.ViewReels,
        GameEnvironment.GameConfig.FreeSpinConfig,
        GameEnvironment.GameConfig.AnticipationConfig,
        GetRegularSoundModel());

      var baseGameScatterAnimationsSequence = new List<AbstractIntervalAction>();

      // The count of spins in the response equals the total only on the first award, which is
      // treated as a trigger. Any other case is a retrigger.
      if (current.FreeSpins.Count == current.TotalFreeSpins)
      {
        // Runs when the plan is built, not when it plays, so the banner and bottom panel change
        // before the animation starts.
        OnStartFreeSpins(current);
        baseGameScatterAnimationsSequence.Add(new FuncIntervalAction(async () =>
        {
          await ShowPopup(CreateTrigerPopupSceneObject(current, previous));
        }));
      }
      else
      {
        baseGameScatterAnimationsSequence.Add(new FuncIntervalAction(async () =>
        {
          await ShowPopup(CreateRetrigerPopupSceneObject(current, previous));
        }));

        baseGameScatterAnimationsSequence.Add(InfoPanel.FreeGamesRetriggered(EventAggregator));
        baseGameScatterAnimationsSequence.Add(ActionPlans.Delay(2000));
        // Shows only the newly added spins. For example, totals of 15 now and 10 before show 5.
        baseGameScatterAnimationsSequence.Add(InfoPanel.MoreFreeGames(EventAggregator, current.TotalFreeSpins - previous.TotalFreeSpins));
      }

      baseGameScatterAnimationsSequence.Add(ActionPlans.Delay(2000));

      // Order of steps: unlock and disable the panel, play the scatter lines, run the popup steps,
      // then re-enable the panel after the final 2000 delay.
      return new SequenceInterval(
        new FuncIntervalAction(() =>
        {
          // The panel is force-unlocked and then disabled, so it stays off for the whole sequence.
          EventAggregator.ForceUnlockBottomPanel.OnNext(Evtero.Unit.Nothing);
          EventAggregator.DisableBottomPanel.OnNext(Evtero.Unit.Nothing);
        }),
        baseAnimationContent,
        new SequenceInterval(baseGameScatterAnimationsSequence),
        new FuncIntervalAction(() =>
        {
          EventAggregator.EnableBottomPanel.OnNext(Evtero.Unit.Nothing);
        })
      );
    }

    protected SceneObject CreateTrigerPopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
    {
      // "@" is replaced by the screen's aspect string to choose the layout-specific popup file.
      SceneObject popup = _cmp.Map["common/popups"].Load<SceneObject>("sceneBonusTriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
      popup.Initialize();

      return popup;
    }

    protected SceneObject CreateRetrigerPopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
    {
      SceneObject popup = _cmp.Map["common/popups"].Load<SceneObject>("sceneBonusRetriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
      popup.Initialize();

      return popup;
    }

    protected override async Task ShowPopup(SceneObject popup)
    {
      TrippleSweetstPopup optionsPopup = new TrippleSweetstPopup(popup);

      // The popup sits inside a fading overlay with opacity 0.8 over the game view.
      FadeSceneObject fadingRoot = new FadeSceneObject(ViewContext.View.Game, 0.8f);
      ViewContext.View.AddChild(fadingRoot);
      fadingRoot.AddChild(optionsPopup);

      // Removal of the overlay waits for the popup's "play" animation to complete.
      await popup.WaitForAnimationComplete("play");

      // If a stop was requested, the method returns without removing the overlay.
      if (StopToken.IsCancellationRequested)
        return;

      ViewContext.View.RemoveChild(fadingRoot);
    }

    protected override SceneObject CreateCompletePopupSceneObject(SpinResponseEx current, SpinResponseEx previous)
    {
      // A zero amount means no win popup, and null is returned.
      if (current.FreeSpinsAmount == 0)
      {
        return null;
      }

      SceneObject sceneObject = _cmp.Map["common/popups"].Load<SceneObject>("sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
      TextRendererSceneObject winText = sceneObject.FindById<TextRendererSceneObject>("WinText");
      // The amount is shortened with the limit 6 and the "#,0" format before the scene is
      // initialized.
      winText.Text = current.FreeSpinsAmount.ToShortenedString(6, "#,0");
      sceneObject.Initialize();

      return sceneObject;
    }
  }

  internal class TrippleSweetstPopup : Popup<Evtero.Unit>
  {
    /// <summary>
    /// The popup is given no content manager of its own; null is passed to the base.
    /// </summary>
    public TrippleSweetstPopup(SceneObject content) : base(content, (Evtero.Content.IHierarchicContentManager)null)
    {
    }
  }
}
