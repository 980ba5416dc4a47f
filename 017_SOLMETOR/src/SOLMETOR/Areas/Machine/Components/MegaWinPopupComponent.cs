/*
 * Adds a mega-win popup step to the state machine's bonus-to-idle and regular-spin-to-idle
 * transitions. Each transition lazily builds a two-part sequence: an async function that
 * classifies the win and shows the popup, then a wait action that is released only when that
 * function ends. This holds the transition until the popup task completes. HandleEvent does
 * nothing here. Win classification is a virtual hook, and sharing is allowed only when the
 * five-in-row popup would not fire for the same response.
 */
using System.Threading.Tasks;
using SOLMETOR.Controllers.MegaWin;
using ReelsEngine.BaseGame.StateMachine.Transitions;
using SOLMETOR.Core.Extensions;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using ReelsEngine.BaseGame;
using Evtero.Ext;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Views.Overlays;

namespace SOLMETOR.Areas.Machine.Components
{
    internal class MegaWinPopupComponent : SlotComponentBase, IEventHandler
    {
        protected readonly ComponentFactory _componentFactory;
        private readonly ControllerFactory _controllerFactory;
        private readonly IOverlayFactory _loadingOverlayFactory;

        public MegaWinPopupComponent(ComponentFactory componentFactory, ControllerFactory controllerFactory, InvisibleOverlayFactory loadingOverlayFactory)
        {
            _componentFactory = componentFactory;
            _controllerFactory = controllerFactory;
            _loadingOverlayFactory = loadingOverlayFactory;
        }

        protected override void OnStart()
        {
            // Both transitions use the same factory, so the popup runs in sequence after whatever
            // animations precede it at order 10.
            StateMachine.BonusToIdle.SetLazyAnimationInOrder(CreateExtraWinAnimation, 10, ActionOrderType.Sequence);
            StateMachine.RegularSpinToIdle.SetLazyAnimationInOrder(CreateExtraWinAnimation, 10, ActionOrderType.Sequence);
        }

        private AbstractIntervalAction CreateExtraWinAnimation(SpinResponseEx r)
        {
            // The wait keeps the sequence from finishing until Skip is set.
            var popupWaitAction = new WaitAction();
            return new SequenceInterval(
                new FuncIntervalAction(async () =>
                {
                    try
                    {
                        await OnExtraWinEntered(r);
                    }
                    finally
                    {
                        // Setting Skip in finally releases the wait even if the popup throws;
                        // otherwise the transition would never reach idle.
                        popupWaitAction.Skip = true;
                    }
                }, true),
                popupWaitAction);
        }

        private Task OnExtraWinEntered(SpinResponseEx current)
        {
            // CheckWinType may adjust WinType. The base version does nothing, so the response's
            // own value is used.
            CheckWinType(current);
            if (current.WinType == WinType.None)
            {
                return TaskUtils.CompletedTask;
            }
            return ShowPopup(current.WinType, current.WinAmount, CanShare(current));
        }

        public virtual Task HandleEvent(SpinResponseEx current, SpinResponseEx previous)
        {
            return Task.FromResult(false);
        }

        protected virtual void CheckWinType(SpinResponseEx current)
        {
        }

        public virtual Task ShowPopup(WinType winType, double winAmount, bool canShare)
        {
            if (winType == WinType.None)
            {
                return TaskUtils.CompletedTask;
            }
            // The returned task, tied to the MegaWinController, is what the wait action ultimately
            // depends on. Its properties are set in the configuration callback, which also passes
            // the current slot state.
            return this.CreateAndAddController<MegaWinController, Unit>(_controllerFactory, _loadingOverlayFactory, c =>
                {
                    c.WinType = winType;
                    c.Amount = winAmount;
                    c.Share = canShare;
                    c.SlotState = GameEnvironment.SlotState;
                });
        }

        protected bool CanShare(SpinResponseEx response)
        {
            // Sharing is allowed if FiveInRowPopupComponent is not registered. Otherwise a fresh
            // instance is created, and sharing is allowed only if it finds no qualifying icon.
            return !_componentFactory.IsRegistered<FiveInRowPopupComponent>() || _componentFactory.Create<FiveInRowPopupComponent>().GetIconId(response) == FiveInRowPopupComponent.EmptyIconId;
        }
    }
}
