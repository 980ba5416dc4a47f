/*
 * Base for bonus-game controllers that finish with a double result. OnInitialize creates a holder
 * around the canvas hide and show pair and subscribes to the root aggregator's lock, unlock and
 * space-key events. OnStart and OnStop attach and detach the view context's lock events to that
 * holder, and OnDispose drops the aggregator subscriptions. Locking deactivates the canvas and
 * unlocking activates it again.
 */
using System;
using System.Threading.Tasks;
using XLog;

using Evtero.Scene.V2;

using SF.Common.Controllers.Infra;

using BRITEVEX.Machines;
using BRITEVEX.Machines.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Utils;

using SOLMETOR.LobbyScreen;

namespace SOLMETOR.Slots.Core
{
    public abstract class BonusGameControllerBase : ControllerWithResultBase<double>
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("BonusGameControllerBase");

        public int GameId { get; set; }

        public bool IsRestored { get; set; }
        
        
        public SceneObject Sounds { get; set; }

        private readonly CommandFactory _commandFactory;
        private readonly RootEventAggregator _rootEventAggregator;

        private HoldAction _activeSceneHolder;

        protected BonusGameControllerBase(CommandFactory commandFactory, RootEventAggregator rootEventAggregator)
        {
            _commandFactory = commandFactory;
            _rootEventAggregator = rootEventAggregator;
        }

        /// <summary>
        /// A non-null response is left to the caller and yields false. A null one sends the player
        /// back to the lobby and only logs a failure of that command. It then still completes the
        /// controller with -1 and returns true.
        /// </summary>
        protected virtual async Task<bool> HandleException(CommonResponse response)
        {
            if (response != null)
                return false;

            try
            {
                _commandFactory.Get<BackToLobbyCommand>().Execute();
            }
            catch (Exception ex)
            {
                Log.Error("BonusGameControllerBase.HandleException(...) -> BackToLobbyCommand.Execute()", ex);
            }

            Complete(-1);
            return true;
        }

        protected override void OnInitialize()
        {
            // The holder must exist before OnStart, which wires its Hold and Release to the view
            // context's events.
            _activeSceneHolder = new HoldAction(OnContextLocked, OnContextUnlocked, false);

            // Aggregator lock and unlock events bypass the holder and toggle the canvas directly.
            _lockContextSubsciption = _rootEventAggregator.LockSlotContext.WeakSubscribe(this, (o, v) => OnContextLocked());
            _unlockContextSubsciption = _rootEventAggregator.UnlockSlotContext.WeakSubscribe(this, (o, v) => OnContextUnlocked());
            _onSpaceKeyDownSubsciption = _rootEventAggregator.SpaceKeyDown.WeakSubscribe(this, (o, v) => OnSpaceKeyDown());
        }

        /// <summary>
        /// Empty hook run on each space-key event from the aggregator; subclasses override it.
        /// </summary>
        protected virtual void OnSpaceKeyDown()
        {
        }

        protected override void OnDispose()
        {
            // Null-conditional disposal tolerates OnDispose running without a prior OnInitialize.
            _lockContextSubsciption?.Dispose();
            _unlockContextSubsciption?.Dispose();
            _onSpaceKeyDownSubsciption?.Dispose();
        }

        protected override void OnStart()
        {
            if(ViewContext is MachinesViewContext vc)
            {
                vc.ContextLocked += _activeSceneHolder.Hold;
                vc.ContextUnlocked += _activeSceneHolder.Release;
            }
        }

        protected override void OnStop()
        {
            if(ViewContext is MachinesViewContext vc)
            {
                // Removing the same method groups on the same holder instance detaches exactly the
                // handlers OnStart added.
                vc.ContextLocked -= _activeSceneHolder.Hold;
                vc.ContextUnlocked -= _activeSceneHolder.Release;
            }
        }

        private IDisposable _lockContextSubsciption;
        private IDisposable _unlockContextSubsciption;
        private IDisposable _onSpaceKeyDownSubsciption;

        private void OnContextUnlocked()
        {
            Canvas.Active = true;
        }

        private void OnContextLocked()
        {
            Canvas.Active = false;
        }
    }
}
