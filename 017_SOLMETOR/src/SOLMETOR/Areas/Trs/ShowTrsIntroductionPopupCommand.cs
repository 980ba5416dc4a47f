/*
 * Decides whether to show the rewards introduction popup, then builds it, shows it modally and
 * reports the showing to the server. Execute checks eligibility first. It then creates the popup
 * view with a tutorial arrow on its rewards button, sets the loyalty state and boost label, and
 * awaits the modal result. A completed result runs the widget-opening command with the same
 * controller. Notify is fire-and-forget and logs server failures instead of throwing them.
 */
using System.Threading.Tasks;
using Evtero;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TotalRewardsSocial.UI;

namespace SOLMETOR.Areas.Trs
{
    public class ShowTrsIntroductionPopupCommand : CommandBase
    {
        private readonly UIFactory _uiFactory;
        private readonly TrsService _trsService;
        private readonly LoyaltyService _loyaltyService;
        private readonly GamerSettings _gamerSettings;
        private readonly GameSession _gameSession;
        private readonly OpenTrsWidgetCommand _openTrsWidgetCommand;

        public ShowTrsIntroductionPopupCommand(UIFactory uiFactory, TrsService trsService, LoyaltyService loyaltyService, GamerSettings gamerSettings, CommandFactory commandFactory, GameSession gameSession)
        {
            _uiFactory = uiFactory;
            _trsService = trsService;
            _loyaltyService = loyaltyService;
            _gamerSettings = gamerSettings;
            _gameSession = gameSession;

            // The widget command is resolved once, here, and reused on every Execute.
            _openTrsWidgetCommand = commandFactory.Get<OpenTrsWidgetCommand>();
        }

        public async Task Execute(ControllerBase controller)
        {
            // Shown only when rewards and loyalty are both on, and either a session type below
            // Regular at user level 4, or an existing user in an Introduction session. The && binds
            // tighter than ||, so the two cases are separate alternatives.
            if (!(_trsService.IsTrsAndLoyaltyEnabled && (_gameSession.SessionType < SessionTypes.Regular && _gameSession.UserInfo.level == 4 || _gameSession.RegistrationState == "EXISTING_USER" && _gameSession.SessionType == SessionTypes.Introduction)))
                return;

            var viewContext = controller.ViewContext;
            // The controller's stop token is checked before any view is created and is also passed
            // to ShowModal.
            var cancellationToken = controller.StopToken;
            if (cancellationToken.IsCancellationRequested)
                return;
            var trs = _uiFactory.CreateAndInitialize<global::UI.Common.TRSGeneric>();

            var arrow = _uiFactory.CreateAndInitialize<global::UI.Tutorial.Arrow>();

            var popup = new PopupContract<Unit>(trs);
            // Both buttons close with the same Unit value, so the result does not show which one
            // was pressed. In either case a completed result leads to opening the widget.
            trs.OkCommand = () => popup.DoClose(Unit.Nothing);
            trs.TrsCommand = () => popup.DoClose(Unit.Nothing);
            var LoyaltyStatus = _trsService.IsTrsAndLoyaltyEnabled ? _loyaltyService.SocialStatus : BRITEVEX.Shared.Loyalty.LoyaltyStatus.STANDART;
            // The loyalty status is converted to the state string that both mode objects receive
            // as an event parameter.
            var LoyaltyState = BRITEVEX.Shared.TotalRewardsSocial.UI.TotalRewardsSocialStatusExtension.ToSolmetorState(LoyaltyStatus);
            bool hasPromosStatusBoost = false;
            if(_trsService.Promotions != null)
            {
                // When Promotions is null, the flag stays false and the no-boost label is used.
                hasPromosStatusBoost = _trsService.Promotions.Exists(promo => promo.type == "STATUS_BOOST");
            }
            trs.TrsMode.PostTrsEvent(new Evtero.Events.ParamEvent<string>(LoyaltyState));
            trs.TrsButtonMode.PostTrsEvent(new Evtero.Events.ParamEvent<string>(LoyaltyState));
            arrow.Modes_ShowToTop();
            trs.TrsButton.AddChild(arrow);

            if (hasPromosStatusBoost)
            {
                trs.TRSMode2_BoostedLabel_Boosted();
            }
            else
            {   
                trs.TRSMode2_BoostedLabel_NoBoosted();
            }
            trs.Prepare();

            var result = await viewContext.ShowModal(popup, cancellationToken);
            // The popup is disposed and the server notified whatever the result. Notify is not
            // awaited, so the widget command can start before the server call finishes.
            popup.Dispose();
            Notify();

            if (result.IsCompleted)
            {
                await _openTrsWidgetCommand.Execute(controller, uri: "", context: null);
            }
            
        }

        static readonly XLog.Logger Log = XLog.LogManager.Default.GetLogger("ShowTrsIntroductionPopupCommand");
        /// <summary>
        /// The server call happens only while rewards and loyalty are enabled. Its exceptions are
        /// caught and logged here, because an async void method has no caller that could observe
        /// them.
        /// </summary>
        private async void Notify()
        {
            if (_trsService.IsTrsAndLoyaltyEnabled)
            {
                try
                {
                    await _trsService.NotifyAboutIntroductionPopup();
                }
                catch
                {
                   Log.Error("Couldn't notify server about client event");
                }
            }
        }
    }

    
}
