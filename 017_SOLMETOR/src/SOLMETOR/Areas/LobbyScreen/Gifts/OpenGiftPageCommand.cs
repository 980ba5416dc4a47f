/*
 * Opens the gifts screen from the lobby and then the rate-us screen, with lobby sound lowered
 * while they are shown. Execute marks the send-gift tutorial as seen and drops the lobby volume to
 * 0.2. It awaits the gifts controller for the requested page and then the rate-us controller. It
 * then restores full volume and reports the default result.
 */
using System.Threading.Tasks;
using SOLMETOR.Areas.RateUs;
using SOLMETOR.LobbyScreen.Gifts;
using SF.Common;
using SF.Common.Controllers.Infra;
using BRITEVEX.Arena.Arena;
using BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Navigation.Events;

namespace SOLMETOR.Areas.LobbyScreen.Gifts
{
	public class OpenGiftPageCommand : CommandBase
	{
	
	    private readonly GamerSettings _gamerSettings;
		private readonly ControllerFactory _controllerFactory;
        private readonly IOverlayFactory _overlayFactory;
        private readonly AppEventAggregator _appEventAggregator;

	    public OpenGiftPageCommand(GamerSettings gamerSettings, ControllerFactory controllerFactory, IOverlayFactory overlayFactory, AppEventAggregator appEventAggregator)
	    {
	        _gamerSettings = gamerSettings;
	        _controllerFactory = controllerFactory;
	        _overlayFactory = overlayFactory;
	        _appEventAggregator = appEventAggregator;
	    }

        public async Task<OpenGiftPageResult> Execute(ControllerBase controller, GiftPageType pageType = default(GiftPageType))
		{
		    // The OR adds the SendGift flag without clearing tutorial flags already recorded.
		    _gamerSettings.HasSeenTutorial |= Tutorial.SendGift;

            _appEventAggregator.SetLobbySoundVolume.OnNext(0.2f);

            // Each controller is awaited in turn, so rate-us opens only after the gifts controller
            // finishes, and volume returns to 1.0 only after both.
            await controller.CreateAndAddController<GiftsController, GiftsControllerResultBase>(_controllerFactory, _overlayFactory,
				c => { c.PageType = pageType; }, null, null, true);
            
			await controller.CreateAndAddController<RateUsController, RateUsResult>(_controllerFactory, _overlayFactory, null, null, null, true);

		    _appEventAggregator.SetLobbySoundVolume.OnNext(1.0f);
		    // Result is always Default here; this command produces neither of the other enum
		    // values.
		    return new OpenGiftPageResult
            {
                Result = Result.Default
            };
		    
        }

		public class OpenGiftPageResult
		{
            public Result Result;
            
            public int FreeSpinsAmount;
        }

        public enum Result
        {
            Default,
            GiftsCollected,
            OpenFreeSpins
        }
	}
}
