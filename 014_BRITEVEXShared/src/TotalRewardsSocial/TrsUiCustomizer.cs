/*
 * Adds the social rewards view to several purchase popups when the rewards service is enabled.
 * Maintenance counts when either the loyalty service or the rewards service reports it. Two cases,
 * the personal offer popup and the piggy bank popup after breaking, are skipped entirely during
 * maintenance. The other three still get the view, and IsMaintenance is passed along for them to
 * handle.
 */
using Evtero.Graphics;
using BRITEVEX.Shared.Payments.View;
using BRITEVEX.Shared.PersonalOffers.View;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.PiggyBank.View;

namespace BRITEVEX.Shared.TotalRewardsSocial
{
	public class TrsUiCustomizer
	{
		private readonly TrsService _trsService;
		private readonly LoyaltyService _loyaltyService;

		public TrsUiCustomizer(TrsService trsService, LoyaltyService loyaltyService)
		{
			_trsService = trsService;
			_loyaltyService = loyaltyService;
		}

		private bool IsMaintenance => _loyaltyService.IsMaintenance || _trsService.IsMaintenance;

		/// <summary>
		/// This overload has no maintenance parameter, so during maintenance the view is not
		/// applied at all.
		/// </summary>
		public void Customize(BuyPersonalOfferPopup popup, int srPoints)
		{
			if (_trsService.Enabled && !IsMaintenance)
			{
                popup.ApplyTotalRewardsSocialView(_loyaltyService.SocialStatus, srPoints);
			}
		}

        /// <summary>
        /// Applied whenever the service is enabled; maintenance is handed to the popup as a flag
        /// instead of blocking the call.
        /// </summary>
        public void Customize(BuyMachineUnlockPopup popup, int srPoints)
        {
            if (_trsService.Enabled)
            {
                popup.ApplyTotalRewardsSocialView(_loyaltyService.SocialStatus, srPoints, IsMaintenance);
            }
        }

	    public void Customize(BuyReplayBonusPopup popup, int srPoints)
	    {
	        if (_trsService.Enabled)
	        {
	            popup.ApplyTotalRewardsSocialView(_loyaltyService.SocialStatus, srPoints, IsMaintenance);
	        }
	    }

		/// <summary>
		/// Runs before the piggy bank is broken, and it shows the view even in maintenance, passing
		/// the flag along.
		/// </summary>
		public void CustomizeBefore(BuyBreakPiggyBankPopup popup, int srPoints)
		{
			if (_trsService.Enabled)
			{
				popup.ApplyTotalRewardsSocialView(_loyaltyService.SocialStatus, srPoints, IsMaintenance);
			}
		}

		/// <summary>
		/// The counterpart after breaking, which is skipped in maintenance, unlike CustomizeBefore.
		/// </summary>
		public void CustomizeAfter(BuyBreakPiggyBankPopup popup)
        {
			if (_trsService.Enabled && !IsMaintenance)
			{
				popup.ApplyTotalRewardsSocialViewOnBreak();
			}
		}

	}
}
