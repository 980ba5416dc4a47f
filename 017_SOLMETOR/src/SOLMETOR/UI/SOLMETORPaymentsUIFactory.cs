/*
 * Builds the payment popups. Success popups use the PurchaseSuccessful view: its data model gets
 * coins, price and comma-formatted points, and its TRS mode is set up only outside maintenance.
 * Result popups use the Error view in different modes, each closed with Unit.Nothing by its OK
 * command. The buy-coins popup is returned as created.
 */
using System;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Payments.Controller;
using SF.Common.UI;
using UI.Common;
using Ext.Popups.PaymentPage;
using Evtero;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.TotalRewardsSocial.UI;
using BRITEVEX.Shared.Loyalty;
using Evtero.Ext;

namespace SOLMETOR.UI
{
	public class SOLMETORPaymentsUIFactory : IPaymentsUIFactory
	{
		readonly UIFactory _uiFactory;

		public SOLMETORPaymentsUIFactory(UIFactory uiFactory)
		{
			_uiFactory = uiFactory;
		}

		public Popup<Unit> CreateAndInitialize_PaymentResultPopup_AsSuccess(string coins, string price)
		{
			// This short success path passes Bronze, zero points and isMaintenance true, so the
			// TRS branch below is skipped.
			return CreateAndInitialize_SuccessPaymentPopup(coins,price,LoyaltyStatus.Bronze,0,true,false,null);
		}
		public Popup<Unit> CreateAndInitialize_PaymentResultPopup_AsMediumOops(string title, string body, string button)
		{
			var popup = _uiFactory.CreateAndInitialize<Error>();
			popup.Mode_Mode0();
			var popupContract = new PopupContract<Unit>(popup);
			popup.OkCommand = () => popupContract.DoClose(Unit.Nothing);
			return popupContract;
		}

		public IBuyCoinsPopup CreateAndInitialize_BuyCoinsPopup()
		{
			var popup = _uiFactory.CreateAndInitialize<BuyCoinsPopup>();
			return popup;
		}

		public Popup<Unit> CreateAndInitialize_SuccessPaymentPopup(string coins, string cost, LoyaltyStatus socialStatus,  int srPoints, bool isMaintenance, bool isTrsBoosted, Action action)
		{
			var popup = _uiFactory.CreateAndInitialize<PurchaseSuccessful>();
			popup.DataModel.Coins = coins;
			popup.DataModel.Price = cost;
			popup.DataModel.Points = srPoints.ToCommaSeparatedString();
			if (!isMaintenance) {
				popup.Modes_CoinsTrs();
				// The loyalty status is converted with ToSolmetorState and posted to the TRS mode
				// as a string event. Then the boosted label is chosen from isTrsBoosted.
				popup.TrsMode.PostTrsEvent(new Evtero.Events.ParamEvent<string>(socialStatus.ToSolmetorState()));
				if (isTrsBoosted)
				{
					popup.Modes_TRSMode_BoostedLabel_Boosted();
				}
				else
				{
					popup.Modes_TRSMode_BoostedLabel_NoBoosted();
				}

			}
			// Success popups are wrapped in PopupWithBenefitContainer instead of the plain
			// PopupContract used for the Error-view results.
			var popupContract = new PopupWithBenefitContainer<Unit>(popup);
			popup.OkCommand = () => popupContract.DoClose(Unit.Nothing);
			return popupContract;		
		}

		public Popup<Unit> CreateAndInitialize_PaymentResultPopup_AlmostThere(string title, string body, string button)
		{
			var popup = _uiFactory.CreateAndInitialize<Error>();
			popup.Mode_Mode1();
			var popupContract = new PopupContract<Unit>(popup);
			popup.OkCommand = () => popupContract.DoClose(Unit.Nothing);
			return popupContract;
		}
	}
}
