/*
 * Builds coupon and gift popups through the injected UIFactory. Each popup's content is wrapped in
 * a PopupContract, which is returned to the caller, and the content's buttons close or cancel that
 * contract. The generic info popup turns text into one green line view per piece returned by
 * Break, with a single OK button. The TRS variant switches the success view into its TRS mode,
 * picks the boosted or plain label and fills in totals derived from the multiplier.
 */
using SOLMETOR.LobbyScreen;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.TotalRewardsSocial;
using BRITEVEX.Shared.TotalRewardsSocial.UI;
using System;
using System.Linq;
using BRITEVEX.Arena.Arena;
using UI.Common;
using SOLMETOR.Areas.Generic;
using SF.Common.Utils;
using Evtero.Ext;
using Evtero.Scene.V2;

namespace SOLMETOR.UI
{
    public class SOLMETORCouponUIFactory : ICouponUIFactory
    {
        private readonly UIFactory _uiFactory;

        public SOLMETORCouponUIFactory(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        public Popup<Evtero.Unit> CreateAndInitialize_CoinsCollectedPopup(double coins, string status, double multiplier)
        {
            var popupContent = _uiFactory.CreateAndInitialize<FBConnectSuccess>();
            var contract = new PopupContract<Evtero.Unit>(popupContent);
            // The OK command closes the contract with Unit.Nothing as its result.
            popupContent.OkCommand = () => contract.DoClose(Evtero.Unit.Nothing);
            popupContent.DataModel.Coins = coins.ToCommaSeparatedString();
            return contract;
        }

        public Popup<Evtero.Unit> CreateAndInitialize_GenericInfoPopup(string button, string caption, string text)
        {
            var generic = _uiFactory.CreateAndInitialize<Generic>();
            var contract = new PopupContract<Evtero.Unit>(generic);

            var okButton = _uiFactory.CreateAndInitialize<GenericBtn>();
            okButton.DataModel.NameBtn = button;
            // The OK button cancels the contract rather than closing it with a result.
            okButton.GenericCommand = contract.Cancel;

            // Each piece from Break becomes a green GenericLine view. Select is lazy, so the views
            // are created only when the sequence is enumerated, and again on each enumeration.
            var generics = text.Break().Select(x =>
            {
                var lineView = _uiFactory.CreateAndInitialize<GenericLine>();
                lineView.Mode_Green();
                lineView.DataModel.Line = x;
                return lineView;
            });

            generic.WithData(new GenericPopupConstructionParemeterInfo(caption, generics, new SceneObject[] { okButton }, contract.Cancel));

            return contract;
        }

        public Popup<Evtero.Unit> CreateAndInitialize_AlreadyCollectedPopup()
        {
            // A fixed-text case of the generic info popup.
            return CreateAndInitialize_GenericInfoPopup(
                "OK",
                "Aw, Shucks",
                "The gift was already collected.");
        }

        public Popup<Evtero.Unit> CreateAndInitialize_CoinsCollectedTRSPopup(double total, LoyaltyStatus status, bool isBoosted, double multiplier)
        {
            var popupContent = _uiFactory.CreateAndInitialize<FBConnectSuccess>();
            var contract = new PopupContract<Evtero.Unit>(popupContent);

            popupContent.OkCommand = () => contract.DoClose(Evtero.Unit.Nothing);

            popupContent.Mode_Trs();
            if (isBoosted) popupContent.Mode_TRSMode_BoostedLabel_Boosted();
            else popupContent.Mode_TRSMode_BoostedLabel_NoBoosted();
            // The loyalty status is converted to a state name and posted as a parameter event to
            // the TRS mode view.
            popupContent.TrsMode.PostTrsEvent(new Evtero.Events.ParamEvent<string>(status.ToSolmetorState()));

            popupContent.DataModel.Total = total.ToCommaSeparatedString();
            // Base coins are the total divided by the multiplier, truncated toward zero. A total
            // of 2500 with multiplier 2 gives 1250; a total of 1001 with multiplier 2 gives 500.
            popupContent.DataModel.Coins = ((int)(total / multiplier)).ToCommaSeparatedString();
            popupContent.DataModel.StatusMultiplier = multiplier.ToCommaSeparatedString();
            popupContent.DataModel.StatusBonus = multiplier.ToCommaSeparatedString();
            
            return contract;
        }
    }
}
