/*
 * Builds the level-up popup, fills it from the new level's data, and shows it until it is
 * collected or auto-closed. It returns the show result, whose boolean the collect button sets from
 * the share checkbox. Modes come from comparing the new info with the previous one, plus the Level
 * Blast promotion and the loyalty promotions. After the show, the auto-close is cancelled and
 * stopped, the sharing choice is saved, and the sound is stopped before the popup is disposed.
 */
using System.Threading;
using System.Threading.Tasks;
using Core;
using SOLMETOR.Core;
using SOLMETOR.Core.Extensions;
using Ext.Popups.LevelUp;
using Evtero;
using Evtero.Events;
using Evtero.Ext;
using SF.Common;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.LevelUp;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TotalRewardsSocial.UI;
using BRITEVEX.Shared.TrsPromo;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Areas.LevelUp
{
    public class ShowLevelUpCommand : CommandBase
    {
        private readonly UIFactory _uiFactory;
        private readonly LoyaltyService _loyaltyService;
        private readonly TrsService _trsService;
        private readonly GameSession _gameSession;
        private readonly ShareSettings _shareSettings;
        private readonly ISocialNetwork _socialNetwork;
        private readonly GamerSettings _gamerSettings;

        public ShowLevelUpCommand(UIFactory uiFactory, LoyaltyService loyaltyService, TrsService trsService, GameSession gameSession, ShareSettings shareSettings, ISocialNetwork socialNetwork, GamerSettings gamerSettings)
        {
            _uiFactory = uiFactory;
            _loyaltyService = loyaltyService;
            _trsService = trsService;
            _gameSession = gameSession;
            _shareSettings = shareSettings;
            _socialNetwork = socialNetwork;
            _gamerSettings = gamerSettings;
        }

        private async Task<OperationResult<bool>> ExecuteInternal(IViewContext viewContext, CancellationToken cancellationToken, LevelUpPopupInfo levelUpPopupInfo, LevelUpPopupInfo prevInfo, SlotStateProvider slotState, bool withSound)
        {
            // A token that is already cancelled returns a default OperationResult before any UI is
            // created.
            if (cancellationToken.IsCancellationRequested)
            {
                return new OperationResult<bool>();
            }

            var content = _uiFactory.CreateAndInitialize<Ext.Popups.LevelUp.LevelUp>();

            // When the checkbox is hidden, sharing is forced off, so a collect-close reports false
            // and false is what gets saved.
            if (levelUpPopupInfo.HideShareCheckbox)
            {
                content.IsSharingSelected = false;
                content.ShareCheckBox.Visible = false;
            }
            else
            {
                var isSharingSelected = await _shareSettings.ShouldBeShareCheckboxSelected();
                content.IsSharingSelected = isSharingSelected;
            }

            var popup = new PopupContract<bool>(content);

            content.CollectCommand += () => popup.DoClose(content.IsSharingSelected);

            content.DataModel.Level = levelUpPopupInfo.Level.ToShortenedString(6);
            content.DataModel.Prize = levelUpPopupInfo.CoinsGift.ToCommaSeparatedString();

            content.DataModel.MaxBet = levelUpPopupInfo.MaxBet.ToShortenedString(6);
            content.DataModel.SpecialBonus = levelUpPopupInfo.SpecialBonus.ToShortenedString(6);
            content.DataModel.BonanzaBonus = levelUpPopupInfo.MaxMegaBonus.ToShortenedString(6);
            content.DataModel.StatusPoints = levelUpPopupInfo.TrsPoints.ToShortenedString(6);

            // The default text mode is set only when the promotion is disabled; an enabled
            // promotion whose condition fails for this level leaves the text mode as created.
            if (_gameSession.Promotions.IsEnabled(GamePromotion.LevelBlast, "LEVEL_UP_SHIELD_INDICATOR"))
            {
                var levelBlastPromo = _gameSession.Promotions.Get(GamePromotion.LevelBlast);
                if (levelBlastPromo.IsLevelBlastCondition(levelUpPopupInfo.Level))
                {
                    content.Modes_TextsModes_LevelBuzz();
                    if (levelBlastPromo.data is LevelBlastData levelBlastData)
                    {
                        // The prize is shown before its multiplier, and the full gift is shown as
                        // the new prize; for example, CoinsGift 3,000,000 with multiplier 3 shows
                        // Prize from 1,000,000 and NewPrize from 3,000,000.
                        content.DataModel.Prize =
                            (levelUpPopupInfo.CoinsGift / levelBlastData.multiplier).ToShortenedString(6);
                        content.DataModel.Multiplier = levelBlastData.multiplier.ToString();         
                        content.DataModel.NewPrize = levelUpPopupInfo.CoinsGift.ToShortenedString(6);
                        content.PrizeText.StripeText9(content.StripeLine9);
                    }
                }
            }
            else
            {
                content.Modes_TextsModes_Default();
            }

            // Each comparison is strict, so a value equal to the previous level's value keeps the
            // mode the popup was created with.
            if (levelUpPopupInfo.MaxBet > prevInfo.MaxBet)
            {
                _gamerSettings.ShowMaxBetUI.Value = 0;

                content.Modes_MaxBetMode_Higher();
            }

            if (levelUpPopupInfo.SpecialBonus > prevInfo.SpecialBonus)
            {
                content.Modes_SpecialBonusMode_Higher();
            }

            if (levelUpPopupInfo.MaxMegaBonus > prevInfo.MaxMegaBonus)
            {
                content.Modes_BonanzaBonusMode_Higher();
            }

            // The loyalty section is shown only when status points were earned and both services
            // are enabled.
            if (levelUpPopupInfo.TrsPoints > 0 && _trsService.IsTrsAndLoyaltyEnabled)
            {
                content.Modes_Trs();
                content.TrsModes.PostTrsEvent(new ParamEvent<string>(_loyaltyService.SocialStatus.ToSolmetorState()));

                var loyaltyPromoted = false;
                if (_trsService.Promotions != null)
                {
                    // && binds tighter than ||, so any STATUS_BOOST promotion counts, while
                    // SP_MULTIPLIER counts only with description LVLUP or PURCHASE_LVLUP.
                    loyaltyPromoted = _trsService.Promotions.Exists(promo => promo.type == "STATUS_BOOST" ||
                                                                             promo.type == "SP_MULTIPLIER" && (promo.description == "LVLUP" || promo.description == "PURCHASE_LVLUP"));
                }

                content.BoostedLabel.PostStateMachineEvent(loyaltyPromoted ? "boosted" : "no_boosted");
            }

            if (withSound)
            {
                content.PlaySound();
            }

            // The auto-close token is cancelled by the caller's token, by any share-checkbox
            // click, or once the show ends.
            var autoCloseTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            // This is true in free spins from level 7 up: level 6 gives false and level 7 gives
            // true; autospins alone also set the requirement.
            bool shouldStopAutoClose = slotState.IsFreespins && !(levelUpPopupInfo.Level < 7);
            var hasAnotherStopRequirements = slotState.IsAutospins || shouldStopAutoClose;
            var autoClose = popup.StartAutoClose(needToCloseIf:hasAnotherStopRequirements, 
                possiblyComplete: b => b,
                shareablePopup: content,
                gameSession: _gameSession,
                socialNetwork:_socialNetwork, 
                cancellationToken: autoCloseTokenSource.Token);

            void EventHandler()
            {
                autoCloseTokenSource.Cancel();
            }

            content.ShareCheckBox.Clicked += EventHandler;

            // The show uses the caller's token rather than the linked one, so cancelling the
            // auto-close does not end the show itself.
            var showingResult = await viewContext.Show(popup, cancellationToken);
            autoCloseTokenSource.Cancel();
            // StartAutoClose may return null, hence the conditional Stop.
            autoClose?.Stop();
            
            // Sharing is enabled only when the show completed with a true result; a cancelled show
            // saves false.
            _shareSettings.SetSharingEnabled(showingResult.IsCompleted && showingResult.Result);

            if (withSound)
            {
                content.StopSound();
            }
            // The popup is disposed only after the sound has stopped and the result has been read.
            popup.Dispose();

            return showingResult;
        }

        /// <summary>
        /// Only forwards to ExecuteInternal with the same arguments.
        /// </summary>
        public Task<OperationResult<bool>> Execute(IViewContext viewContext, CancellationToken cancellationToken, LevelUpPopupInfo levelUpPopupInfo, LevelUpPopupInfo prevInfo, SlotStateProvider slotState, bool withSound)
        {
            return ExecuteInternal(viewContext, cancellationToken, levelUpPopupInfo, prevInfo, slotState, withSound);
        }
    }
}
