/*
 * Builds the lobby banner control and keeps it in step with the banner service. Create starts the
 * service watching, subscribes to LobbyBannersChanged, then builds and fills the control from the
 * injected repository and applies the session's earthquake state. Later change events repeat those
 * two updates on the same control, using the repository carried by the event. Destroy only removes
 * the handler; it neither stops the watch nor releases the control.
 */
using System.Reactive.Linq;
using Evtero;
using Evtero.Content;
using Evtero.Components;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Facade;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Machines.Logic;
using BRITEVEX.Shared.Settings;
using SOLMETOR.Resources;
using SOLMETOR.Resources.Core;
using RemoteResources;
using UI.Lobby;
using BRITEVEX.Shared.Analytics;
using XLog;
using SOLMETOR.Sharing;
using static SOLMETOR.Areas.Social.SocialEvents;
using SOLMETOR.Areas.EarthQuake;
using BRITEVEX.Shared.API.Model.Lobby.Banner;
using BRITEVEX.Shared.Common;

namespace UI.Common
{
    public class BannerFactory
    {
        private readonly BannersRepository<LobbyBanner> _bannersRepository;

        /// <summary>
        /// Set by Create and read by the change handler, so it stays null until Create has run.
        /// </summary>
        private Banner _banner;

        private readonly UIFactory _uiFactory;
        private readonly BannerService _bannerService;
        private readonly GameSession _gameSession;

        public BannerFactory(BannersRepository<LobbyBanner> bannersRepository, UIFactory uiFactory, BannerService bannerService, GameSession gameSession)
        {
            _bannersRepository = bannersRepository;
            _uiFactory = uiFactory;
            _bannerService = bannerService;
            _gameSession = gameSession;
        }

        /// <summary>
        /// Each call adds one more handler and replaces the stored control, so a single Destroy
        /// balances exactly one Create.
        /// </summary>
        public Banner Create()
        {
            _bannerService.WatchBanners();
            _bannerService.LobbyBannersChanged += OnLobbyBannersChanged;

            _banner = _uiFactory.CreateAndInitialize<Banner>();
            _banner.Init();
            // The first fill uses the repository given to the constructor; refreshes use the one
            // passed with each event.
            _banner.UpdateBannersView(_bannersRepository);
            _banner.WithEarthQuake(_gameSession);
            return _banner;
        }

        public void Destroy()
        {
            _bannerService.LobbyBannersChanged -= OnLobbyBannersChanged;
        }

        private void OnLobbyBannersChanged(BannersRepository<LobbyBanner> bannersRepository)
        {
            // Earthquake state is applied before the refresh here, which is the reverse of the
            // order in Create.
            _banner.WithEarthQuake(_gameSession);
            _banner.UpdateBannersView(bannersRepository);
        }
    }
}
