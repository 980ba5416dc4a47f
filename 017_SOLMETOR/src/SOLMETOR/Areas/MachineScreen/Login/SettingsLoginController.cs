/*
 * Runs the login flow started from settings and publishes the outcome through LoginResult.
 * OnInitialize creates a root scene object, its view context and the pending result. OnStart looks
 * up a standalone account for the device under a loading overlay, then logs in with it directly
 * when WasLogined is set, or runs a social-network login controller and falls back to the
 * standalone login if that yields no user. OnLogIn updates launch counters and completes the
 * result with the session; an exception in the flow completes it with a null session instead.
 */
using System;
using System.Threading.Tasks;
using Evtero;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using Core.Utils;
using BRITEVEX.Arena;
using BRITEVEX.Arena.Login;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Server.Model;
using BRITEVEX.Shared.Settings;
using Communicator.Core;
using BRITEVEX.Shared.API.Model.Lobby;

namespace SOLMETOR.Areas.MachineScreen.Login
{
	public class SettingsLoginController : ControllerBase
	{
		private readonly IOverlayFactory _overlayFactory;
		private readonly AuthenticationFacade _authenticationFacade;
		private readonly LobbyRawApi _lobbyRawApi;
		private readonly ISocialNetwork _socialNetwork;
		private readonly AppSettings _settings;
		private readonly ControllerFactory _controllerFactory;
		private readonly Lazy<GamerSettings> _gamerSettings;
		private readonly TelraniaSlotsGame _game;
		private readonly ViewContext.Factory _viewContextFactory;
		private readonly ExecutionStrategies _executionStrategies;
		/// <summary>
		/// Created in OnInitialize, so LoginResult must not be read before the controller is
		/// initialized.
		/// </summary>
		private TaskCompletionSource<LoginController.Result> _loginResultSource;
		private Evtero.Scene.V2.SceneObject _rootView;

		public Task<LoginController.Result> LoginResult
		{
			get { return _loginResultSource.Task; }
		}

		/// <summary>
		/// When set, the social-network step is skipped and the device's standalone account is
		/// used.
		/// </summary>
		public bool WasLogined { get; set; }

		public SettingsLoginController(IOverlayFactory overlayFactory, AuthenticationFacade authenticationFacade, LobbyRawApi lobbyRawApi, ISocialNetwork socialNetwork, AppSettings settings, ControllerFactory controllerFactory, Lazy<GamerSettings> gamerSettings, TelraniaSlotsGame game, ViewContext.Factory viewContextFactory, ExecutionStrategies executionStrategies)
		{
			_overlayFactory = overlayFactory;
			_authenticationFacade = authenticationFacade;
			_lobbyRawApi = lobbyRawApi;
			_socialNetwork = socialNetwork;
			_settings = settings;
			_controllerFactory = controllerFactory;
			_gamerSettings = gamerSettings;
			_game = game;
			_viewContextFactory = viewContextFactory;
			_executionStrategies = executionStrategies;
		}

		protected override void OnInitialize()
		{
			_rootView = new Evtero.Scene.V2.SceneObject(_game) {DrawOrder = 1000};
			ViewContext = _viewContextFactory(_rootView, "");

			_loginResultSource = new TaskCompletionSource<LoginController.Result>();
		}

		protected override async void OnStart()
		{
			// On any exception the strategy completes LoginResult with a null session through
			// TrySetResult, which leaves an already-set result unchanged.
			await Exec.AsyncBlock(async () =>
			{
			    ServerSession standaloneServerSession;
			    // Stays null when no standalone session exists, since user info is fetched only
			    // for an existing account.
			    GetUserInfoResponse standaloneUserInfo = null;

                using (_overlayFactory.Show(ViewContext))
				{
                    standaloneServerSession = await _authenticationFacade.TryGetStandaloneAccountForDevice();

                    if (standaloneServerSession != null)
                    {
                        standaloneUserInfo = await _lobbyRawApi.GetUserInfo(standaloneServerSession);
                    }
                }

			    GameSession session = null;
                
                if (WasLogined)
                {
                    session = await _authenticationFacade.LoginWithStandalone();
                }
                else
                {
                    var result = await this.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(_controllerFactory, _overlayFactory, (c) =>
                        {
                            // Receives the device's standalone account with its user info, or null
                            // when none was found.
                            c.StandaloneAccountInfo = standaloneServerSession != null ? new AccountInfo(standaloneServerSession, standaloneUserInfo) : null;
                            c.Source = "startup";
                        });
                    
                    // A result that is not completed or carries no user info falls back to the
                    // standalone login.
                    if (result.IsCompleted && result.Result != null)
                    {
                        using (_overlayFactory.Show(ViewContext))
                        {
                            session = await _authenticationFacade.LoginWithSocialNetwork(result.Result);
                        }
                    }
                    else
                    {
                        session = await _authenticationFacade.LoginWithStandalone();
                    }
                }

                // OnLogIn is async void and not awaited, so this block ends at its first await and
                // completion is observed only through LoginResult.
                OnLogIn(session);
				})
				.With(func => _executionStrategies.ExecuteOnException<Exception>(func,
					() => Task.Run(() => _loginResultSource.TrySetResult(new LoginController.Result(this, null))),
					ex => true))
				.Build();
		}

        private async void OnLogIn(GameSession session)
        {
            // The launch count goes up on every login that reaches this method, whatever the mode.
            _gamerSettings.Value.LaunchCount.Value++;

            try
            {
                // Only social-network logins move the permission counters; friends and email
                // granted but not publish raise two of the three.
                if (session.LoginMode == LoginMode.SocialNetwork)
                {
                    if (await _socialNetwork.HasPermission(SocialNetworkPermission.PublicProfile))
                    {
                        _gamerSettings.Value.LastLaunchWithFriendsPermission.Value++;
                    }
                    if (await _socialNetwork.HasPermission(SocialNetworkPermission.Email))
                    {
                        _gamerSettings.Value.LastLaunchWithEmailPermission.Value++;
                    }
                    if (await _socialNetwork.HasPermission(SocialNetworkPermission.Publish))
                    {
                        _gamerSettings.Value.LastLaunchWithPublishPermission.Value++;
                    }
                }
            }
            catch (Exception)
            {
                // Permission counters are best-effort; the login result is still published.
            }

            // Runs after the caught permission checks, so the flag and the result are published
            // even when a check throws.
            _settings.HasUserAlreadyLoggedIn = true;
            _loginResultSource.SetResult(new LoginController.Result(this, session));
        }

		protected override void OnStop()
		{
		}

		protected override void OnDispose()
		{
			// The root view is disposed before the view context that was created on it.
			_rootView.Dispose();
			ViewContext.Dispose();
		}
	}
}
