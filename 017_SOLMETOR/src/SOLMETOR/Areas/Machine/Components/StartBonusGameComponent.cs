/*
 * Runs the machine's bonus game when the game state machine enters its bonus state, and resumes
 * the state machine when the bonus ends. While the bonus runs it disables the bottom panel, locks
 * and hides the info panel, and hides the room selector. Afterwards it shows the bonus payout,
 * adds it to the spin's win and hands over to the end-bonus command. An interrupted bonus goes
 * through a recovery path instead: it restores the bet, shows a "Bonus Saved!" popup and resumes
 * into the bonus with IsRestore set. The show task comes from CreateShowTask; the base version
 * only logs and returns null.
 */
using System.Threading.Tasks;
using Evtero;
using Evtero.Scene.V2;
using Evtero.Utils;
using Evtero.Actions.Interval;
using SF.Common.Utils;
using Core.Utils;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines;
using BRITEVEX.Shared.InfoPanel;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Machines.Slots.Components;
using BRITEVEX.Shared.Common;
using ReelsEngine.BaseGame.StateMachine.States;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.Common.Views;
using SOLMETOR.Areas.Machine.Components.Animation;
using UI.Common;
using SOLMETOR.Areas.Generic;
using SOLMETOR.Areas.MachineScreen.Bonus;
using VDS.Areas.MachineScreen;
using BRITEVEX.Machines.Slots;
using SF.Common;

namespace SOLMETOR.Areas.Machine.Components
{
    public class StartBonusGameComponent: AnimationComponentBase
    {          
        /// <summary>
        /// True when a bonus is being resumed. Recovery and the make-request-to-bonus transition
        /// set it; start and the end of each bonus clear it.
        /// </summary>
        protected bool IsRestore;
        protected EndBonusCommand _endBonusCommand;
        private readonly ShowGenericPopupCommand<GenericPopupResult> _showGenericPopupCommand;
        protected int BonusChoosenRoom;
        const string Button = "Play";
        const string Title = "Bonus Saved!";
        static readonly string Text = "Your bonus game ended unexpectedly." + System.Environment.NewLine +
                                      "Press Play to pick up where you left off.";

        readonly ControllerFactory _controllerContext;
        readonly UIFactory _uiFactory;
        readonly IOverlayFactory _loadingOverlayFactory;
        readonly IGameApi _gameApi;
        readonly ExecutionStrategies _executionStrategies;
        private readonly CommandFactory _commandFactory;
        private readonly MachineTable _machineTable;
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly AppEventAggregator _appEventAggregator;
        private readonly BetManager _betManager;

        /// <summary>
        /// Bonus in human value.
        /// </summary>
        public double BonusResult
        {
            get; 
            private set;
        }

        public StartBonusGameComponent(ControllerFactory controllerContext, UIFactory uiFactory, IOverlayFactory loadingOverlayFactory,
            IGameApi gameApi, ExecutionStrategies executionStrategies, CommandFactory commandFactory, MachineTable machineTable,
            MachinesEventAggregator eventAggregator, AppEventAggregator appEventAggregator, BetManager betManager)
        {
             _controllerContext = controllerContext;     
             _uiFactory = uiFactory;
             _loadingOverlayFactory = loadingOverlayFactory;
             _controllerContext = controllerContext;             
             _gameApi = gameApi;
             _executionStrategies = executionStrategies;
            _commandFactory = commandFactory;
            _machineTable = machineTable;
            _eventAggregator = eventAggregator;
            _appEventAggregator = appEventAggregator;
            _betManager = betManager;

            _endBonusCommand = _commandFactory.Get<EndBonusCommand>();
            _showGenericPopupCommand = _commandFactory.Get<ShowGenericPopupCommand<GenericPopupResult>>();
        }
        
        protected override void OnStart()
        {
            StateMachine.Bonus.Entered += OnBonusEntered;           
            StateMachine.BonusRecovery.Entered +=OnBonusRecoveryEntered;
            StateMachine.BonusRecovery.Exited +=OnBonusRecoveryExited;
            StateMachine.MakeRequestToBonus.Triggered += OnMakeRequestToBonusTriggered;
            IsRestore = false;
            // A replay bonus drop flagged in the start-game response is sent to the server without
            // waiting for the reply.
            if (StartGameResponse.IsReplayBonusDrop) DropReplayBonus();
        }

        protected override void OnStop()
        {
            StateMachine.MakeRequestToBonus.Triggered -= OnMakeRequestToBonusTriggered;   
            StateMachine.BonusRecovery.Entered -= OnBonusRecoveryEntered;    
            StateMachine.BonusRecovery.Exited -= OnBonusRecoveryExited;       
            StateMachine.Bonus.Entered -= OnBonusEntered;

            GameEnvironment.RoomSelector.Visible = true;           
            base.OnStop();
          
        }           

        private void OnBonusEntered()
        {
            // In stand mode the bonus is dismissed on the server and none of the bonus UI runs.
            if (StandMode.On)
            {
                IgnoreBonus();
                return;
            }

            BonusChoosenRoom = StateMachine.Bonus.CurrentResponse.BonusChoosenRoom;
            // The room is recorded even when the controller is no longer alive, but the bonus is
            // then not started.
            if (IsControllerAlive)
            {
                StartBonus(); 
            }                 
        }      

        protected virtual Task<global::Core.OperationResult<double>> CreateShowTask()
        {
            Log.Warn("Bonus Game NOT IMPLEMENTED for this machine with ID "+GameId+ "!!!!");
            return null;
        }

        /// <summary>
        /// This is async void, so the caller does not wait for the bonus; the state machine stays
        /// paused until Resume below.
        /// </summary>
        protected virtual async void  StartBonus()
        {
            ResetBonusResult();
            _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing); 
            _eventAggregator.LockInfoPanel.OnNext(true);
            _eventAggregator.HideInfoPanel.OnNext(Unit.Nothing);

            // A null task skips the show and goes straight to unlocking the panels and resuming.
            var task = CreateShowTask();
            if(task != null)
            {
                GameEnvironment.RoomSelector.Visible = false;
                _eventAggregator.SetWinAmount.OnNext(0.0);

                var result = await task;     
                // If StopToken is cancelled during the show, the method returns at once. It leaves
                // the panels and room selector as they are and does not resume.
                if (StopToken.IsCancellationRequested)
                {
                    return;
                }     

                // A result of -1 or an incomplete operation skips the payout. The panels are still
                // restored and the state machine resumed.
                if (result.IsCompleted && result.Result != -1)
                {                  
                    await CompleteBonusGame(result.Result);
                }

                GameEnvironment.RoomSelector.Visible = true;
            }

            _eventAggregator.LockInfoPanel.OnNext(false);
            _eventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);

            StateMachine.Resume(); 
            IsRestore = false;
        }        

        protected virtual async Task CompleteBonusGame(double result)
        {
            // BonusResult holds the latest completed bonus; StartBonus resets it to 0 before each
            // show.
            BonusResult = result;
            var winAmount = StateMachine.MakeRequest.CurrentResponse.WinAmount;
            _eventAggregator.LockInfoPanel.OnNext(false);
            _eventAggregator.ShowInfoPanel.OnNext(new InfoPanelMessage(string.Format("BONUS PAYS {0}", result.ToShortenedString(6, "#,0"))));
            // The shown win is the spin's win plus the bonus: a spin win of 50 and a bonus of 200
            // show 250.
            _eventAggregator.SetWinAmount.OnNext(result + winAmount);

            // The as cast passes null when the regular sound model is not a
            // SOLMETORReelSoundModel.
            await _endBonusCommand.Execute(ViewContext, StopToken, GameEnvironment, GetRegularSoundModel() as SOLMETORReelSoundModel, this, result, GameId, GameId.ToString());
        }

        private void OnBonusRecoveryEntered()
        {
            OnBonusRecovery(_loadingOverlayFactory, _uiFactory, StateMachine.BonusRecovery.CurrentResponse);
        }

        private void OnBonusRecoveryExited()
        {
            // Leaving recovery turns the right side panel back on.
            _appEventAggregator.EnableRightSidePanel.OnNext(new System.Tuple<bool, bool>(true, false));
        }

        protected virtual async void OnBonusRecovery(IOverlayFactory loadingOverlayFactory, UIFactory uiFactory, SpinResponseEx response)
        {
            // When the recovered response carries a bet, that bet is restored before the popup.
            if (response.Bet != null)
            {
                _betManager.SetBet( response.Bet.BetId, false);
            }
            // Recovery waits for the single Play button before resuming.
            await _showGenericPopupCommand.Execute(ViewContext, StopToken, Title, Text, new GenericButtonResult<GenericPopupResult>[]
            {
                new GenericButtonResult<GenericPopupResult>(Button, GenericPopupResult.Accept),
            }, false, true);
            IsRestore = true;
            BonusChoosenRoom = response.BonusChoosenRoom;
            StateMachine.Resume();            
        }

        private void OnMakeRequestToBonusTriggered(Evtero.Events.Event e)
        {
            IsRestore = true;
        }

        public Task IgnoreBonus()
        {
            // The execution strategy swallows any exception from the server call.
            return Exec.AsyncBlock(() => _gameApi.IgnoreBonus(GameId))
                     .With(func => _executionStrategies.IgnoreException<System.Exception>(func))
                     .Build();
        }

        private void DropReplayBonus()
        {
            Exec.AsyncBlock(() => _gameApi.DropReplayBonus(GameId))
                .With(func => _executionStrategies.IgnoreException<System.Exception>(func))
                .Build();
        }

        public void ResetBonusResult()
        {
            BonusResult = 0;
        }
    }
}
