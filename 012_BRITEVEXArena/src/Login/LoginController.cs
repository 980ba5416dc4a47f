/*
 * Runs the startup login flow and completes LoginResult with the GameSession from whichever login
 * succeeds. OnInitialize must run before OnStart: it builds the root view, the view context, the
 * result source and the execution strategy that sends exceptions from login actions to recovery
 * handlers. OnStart picks a path from Mode: an automatic social login, a standalone login, or the
 * login screen with an error, connection or low-storage popup on top. The login screen is created
 * once, on first need, and its Facebook and Later buttons start further attempts through the same
 * strategy. Every successful attempt ends in OnLogIn, which records launch and permission
 * counters, marks the user as logged in and resolves the task.
 */
using Communicator.Core;
using Core;
using Evtero;
using Evtero.Scene.V2;
using Facebook.Common;
using Unit = Evtero.Unit;
using System;
using System.Threading.Tasks;
using XLog;
using SF.Common.Controllers.Infra;
using SF.Common.Env;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using Core.Utils;
using SF.Common.UI.ViewContext;
using SF.Common.Logging;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Common.Views;
using BRITEVEX.Arena.Arena;
using BRITEVEX.Arena.Login.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Analytics.SessionTracking;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Deeplinking;
using BRITEVEX.Shared.Notifications;
using BRITEVEX.Shared.Server.Model;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.UI;

namespace BRITEVEX.Arena.Login
{
    /**
     * Controller for login process
     */
    public partial class LoginController : ControllerBase
    {
        /// <summary>
        /// Carries the session from a successful login to whoever awaits LoginResult.
        /// </summary>
        public class Result : ControllerResultBase
        {
            public Result(ControllerBase controller, GameSession session)
                : base(controller)
            {
                Session = session;
            }

            public GameSession Session { get; private set; }
        }

        private readonly ILoginControllerUI _ui;
        private readonly INotificationConfig _notificationConfig;
        private readonly SessionTrackingService _sessionTrackingService;
        private readonly DeeplinkingService _deeplinkingService;
        private readonly IGenericPopupControllerUIFactory _genericPopupUiFactory;
        private readonly SoftUpdateReminderService _softUpdateReminderService;
        private readonly IFacebook _facebook;
        private readonly IOverlayFactory _overlayFactory;
        private readonly ExecutionStrategies _executionStrategies;

        private readonly ViewContext.Factory _viewContextFactory;
        private readonly ISocialNetwork _socialNetwork;
        private readonly IApplicationMarketplace _applicationMarketplace;
        private readonly TelraniaSlotsGame _game;
        private readonly ControllerFactory _controllerFactory;
        private readonly RenvatraAnalytics _analytics;
        private readonly AppSettings _settings;
        private readonly Lazy<GamerSettings> _gamerSettings;
        private readonly LobbyRawApi _lobbyRawApi;
        private readonly AuthenticationFacade _authenticationFacade;

        /// <summary>
        /// Pre-fetched social user data; only ForceSocialLogin reads it and passes it to
        /// LoginWithSocialNetwork.
        /// </summary>
        public SocialNetworkUserInfo SocialNetworkUser { get; set; }

        /// <summary>
        /// Created in OnInitialize, so LoginResult reads a null field if accessed before
        /// initialization.
        /// </summary>
        private TaskCompletionSource<Result> _loginResultSource;

        public Task<Result> LoginResult { get { return _loginResultSource.Task; } }

        /// <summary>
        /// Chooses the branch OnStart takes, so it has to be set before the controller starts.
        /// </summary>
        public LoginScreenMode Mode { get; set; }

        private static readonly Logger Log = LogManager.Default.GetLogger("LoginController");

        /// <summary>
        /// Wraps every login attempt so its exceptions reach the handlers set up in OnInitialize
        /// instead of escaping.
        /// </summary>
        private ExecStrategy _loginExecStrategy;

        /// <summary>
        /// Created on first need by ShowLoginScreen and stays null until then, which is why OnStop
        /// and OnDispose check it.
        /// </summary>
        private LoginScreenContract _loginScreen;
        private SceneObject _rootView;

        public LoginController(ISocialNetwork socialNetwork, 
                                IApplicationMarketplace applicationMarketplace,
                                TelraniaSlotsGame game,
                                ControllerFactory controllerFactory,
                                RenvatraAnalytics analytics,
                                AppSettings settings,
                                Lazy<GamerSettings> gamerSettings,
                                LobbyRawApi lobbyRawApi,
                                AuthenticationFacade authFacade,
                                IOverlayFactory overlayFactory,
                                ExecutionStrategies executionStrategies,
                                ViewContext.Factory viewContextFactory,
                                ILoginControllerUI ui,
                                INotificationConfig notificationConfig,
                                SessionTrackingService sessionTrackingService,
                                DeeplinkingService deeplinkingService,
                                IGenericPopupControllerUIFactory genericPopupUiFactory,
                                SoftUpdateReminderService softUpdateReminderService,
                                IFacebook facebook)
        {
            _socialNetwork = socialNetwork;
            _applicationMarketplace = applicationMarketplace;
            _game = game;
            _controllerFactory = controllerFactory;
            _analytics = analytics;
            _settings = settings;
            _gamerSettings = gamerSettings;
            _lobbyRawApi = lobbyRawApi;
            _authenticationFacade = authFacade;
            _overlayFactory = overlayFactory;
            _executionStrategies = executionStrategies;
            _viewContextFactory = viewContextFactory;
            _ui = ui;
            _notificationConfig = notificationConfig;
            _sessionTrackingService = sessionTrackingService;
            _deeplinkingService = deeplinkingService;
            _genericPopupUiFactory = genericPopupUiFactory;
            _softUpdateReminderService = softUpdateReminderService;
            _facebook = facebook;
        }

        public override bool HasFastInitialization { get { return true; } }

        protected override void OnInitialize()
        {            
            // The root view is attached to the Canvas in OnStart and backs ViewContext, which the
            // loading overlays are shown in.
            _rootView = new SceneObject(_game) { DrawOrder = 1000 };
            ViewContext = _viewContextFactory.Invoke(_rootView, "");

            // A new source per initialization; OnLogIn completes it with TrySetResult.
            _loginResultSource = new TaskCompletionSource<Result>();
            // Each wrapper maps one exception type to a handler: a SocialNetworkException whose
            // ErrorType is LoginCancelled reopens the login screen, BadResponse, NoResponse and
            // any other Exception show the connection-lost popup, ForceUpdateException shows the
            // mandatory update popup, ServerUnderMaintenanceException shows the maintenance
            // controller, and recoverable exceptions go to OnError.
            _loginExecStrategy = Exec.CreateStrategy(
                    action => _executionStrategies.ExecuteOnException<SocialNetworkException>(action, OpenLoginScreen, exceptions => exceptions.ErrorType == SocialErrorType.LoginCancelled),
                    action => _executionStrategies.ExecuteOnException<BadResponseException>(action, OnConnectionError),
                    action => _executionStrategies.ExecuteOnException<NoResponseException>(action, OnConnectionError),
                    action => _executionStrategies.ExecuteOnException<ForceUpdateException>(action, OnUpdateRequired),
                    action => _executionStrategies.ExecuteOnException<ServerUnderMaintenanceException>(action, OnMaintenance),
                    action => _executionStrategies.ExecuteOnRecoverableException(action, OnError),
                    action => _executionStrategies.ExecuteOnException<Exception>(action, OnConnectionError)
                );
        }

            

        #region AutoUpdate

        /// <summary>
        /// Mandatory update: keeps the login screen behind an update popup, shows the popup again
        /// after each dismissal, and leaves the loop once the user confirms or the controller
        /// stops.
        /// </summary>
        private async Task OnUpdateRequired()
        {   
            ShowLoginScreen();

            var reopenSuspend = false;
           
            do
            {
                var result = await this.CreateAndShowPopup(_overlayFactory, _ui.CreateUpdateAvailablePopup);
                // Only a completed popup whose result is true counts as confirmation; a dismissal
                // or false answer shows the popup again.
                if (result.IsCompleted && result.Result == true)
                {
                    reopenSuspend = true;
                }
                if (reopenSuspend) break;
            }
            while (!StopToken.IsCancellationRequested);

            // A controller stopped while the popup was open does not open the marketplace page.
            if (!StopToken.IsCancellationRequested)
            {
                _applicationMarketplace.OpenUpdatePage();
            }
        }


        /// <summary>
        /// Optional update offered by OnLogIn; the marketplace opens only on confirmation, and
        /// login finishes either way.
        /// </summary>
        private async Task ShowOptionalUpdateAvailablePopup()
        {
            var result = await this.CreateAndShowPopup(_overlayFactory, _ui.CreateOptionalUpdateAvailablePopup);
            if (result.IsCompleted && result.Result == true)
            {
                _applicationMarketplace.OpenUpdatePage();
            }
        }


        #endregion

        #region Popups

        private async Task OnMaintenance()
        {
            ShowLoginScreen();
            // The maintenance controller is shown over the login screen, and this handler waits
            // until it completes.
            await this.CreateAndAddController<MaintenanceModeController, Unit>(_controllerFactory, _overlayFactory, null, null, null, true);
        }

        #endregion

        #region Login screen

        /// <summary>
        /// Idempotent: the screen is built, wired to its buttons and added to the Canvas only once,
        /// so the splash is hidden and LoginScreenEvent is logged at most once per controller,
        /// however many handlers call this.
        /// </summary>
        private void ShowLoginScreen()
        {
            if (_loginScreen == null)
            {
                _loginScreen = _ui.CreateLoginScreen();
                _loginScreen.LaterClicked += OnLaterClicked;
                _loginScreen.FacebookClicked += OnFacebookClicked;
                Canvas.AddChild(_loginScreen);
                _game.HideSplash();
                _analytics.LogEvent(() => new LoginScreenEvent());
            }
        }

        /// <summary>
        /// Handler for a cancelled social login: returns the user to the login screen unless the
        /// controller is stopping.
        /// </summary>
        private async Task OpenLoginScreen()
        {

            if (StopToken.IsCancellationRequested) return;

            ShowLoginScreen();
        }

        /// <summary>
        /// Handler for recoverable exceptions, also called directly in LetUserChooseAfterError
        /// mode; it shows the login screen unless the controller is stopping.
        /// </summary>
        private async void OnError()
        {

            if (StopToken.IsCancellationRequested) return;

            ShowLoginScreen();

            await Task.FromResult(GenericPopupResult.Yes);
        }

        #endregion

        #region Connection error

        /// <summary>
        /// Shows the connection-lost popup over the login screen; the retry always goes through the
        /// Facebook flow, whatever login type failed.
        /// </summary>
        private async Task OnConnectionError()
        {

            if (StopToken.IsCancellationRequested) return;

            ShowLoginScreen();

            var result = await this.CreateAndShowPopup(_overlayFactory, _ui.CreateConnectionLostPopup);

            // Any completed popup triggers the retry; the popup's result value is not inspected.
            if (result.IsCompleted) // connection retry
            {
                OnFacebookClicked();
            }
        }
        #endregion

        #region Process deferred deep link

        /// <summary>
        /// Hands the link the app was installed through to the deep-link queue.
        /// </summary>
        private async Task ProcessDeferredDeepLink()
        {
            // Recoverable failures produce string.Empty, which the check below treats the same as
            // no link.
            var link = await ReturnOnRecoverableException(() => _facebook.FetchDeferredAppLinkData());
            if (!string.IsNullOrEmpty(link))
            {
                _deeplinkingService.AppendLink(link, LinkType.DeferredDeeplink);
            }
        }

        private Task<string> ReturnOnRecoverableException(Func<Task<string>> func)
        {
            return _executionStrategies.ReturnOnRecoverableException(func, string.Empty);
        }

        #endregion

        /// <summary>
        /// Order matters: the root view goes on the Canvas first so overlays and popups have a
        /// place to appear, and the notification prompt runs before the splash is shown and the
        /// login branch starts.
        /// </summary>
        protected override async void OnStart()
        {
            Canvas.AddChild(_rootView);
            Log.Info("Starting Login Flow in {0} mode",Mode);
                                
            // Deferred deep links are only fetched on the first launch, before any login attempt.
            if (_settings.IsFirstLaunch)
            {
                await ProcessDeferredDeepLink();
            }

            // The time-to-login-screen timing is logged only while no login has succeeded, since
            // OnLogIn sets HasUserAlreadyLoggedIn.
            if (!_settings.HasUserAlreadyLoggedIn)
            {
                _analytics.LogTiming("time-to-login-screen");
            }

            // The prompt appears only while the setting has no value; anything other than a
            // completed Yes is stored as false, so later launches skip it.
            if (!_settings.NotificationsEnabled.HasValue)
            {
                var result = await _notificationConfig.AllowNotifications(this);
                _settings.NotificationsEnabled.Value = result.IsCompleted && result.Result == YesNoPopupResult.Yes;                
            }
            // The splash stays visible during automatic logins; ShowLoginScreen is what hides it.
            _game.ShowSplash();
            switch (Mode)
            {
                case LoginScreenMode.ForceSocialLogin:
                    {                        
                        await _loginExecStrategy.Run(ForceSocialLogin);
                        break;
                    }
                case LoginScreenMode.LetUserChoose:
                    {                        
                        ShowLoginScreen();
                        break;
                    }
                case LoginScreenMode.LetUserChooseAfterError:
                    {                        
                        // OnError returns void, so this case does not wait for it before breaking
                        // out.
                        OnError();
                        break;
                    }
                case LoginScreenMode.LetUserChooseAfterConnectionError:
                    {                        
                        await OnConnectionError();
                        break;
                    }
                case LoginScreenMode.RemoteRsourceDownloadLowSpaceError:
                    {
                        await OnLowDiskSpaceError();
                        break;
                    }
                case LoginScreenMode.Normal:
                    {
                        // Normal mode resumes the previous login type without user input: Facebook
                        // runs the silent social login, Standalone logs in with the device
                        // account, and any other value falls back to the login screen.
                        if (_settings.LastLoginType.Value == LoginMode.Facebook) //last login was with facebook
                        {
                            await _loginExecStrategy.Run(NormalSocialLogin);
                        }
                        else if (_settings.LastLoginType.Value == LoginMode.Standalone) //last login was with standalone
                        {
                            await _loginExecStrategy.Run(async () =>
                            {
                                var session = await _authenticationFacade.LoginWithStandalone();
                                // Checked after the request returns, so a controller stopped in
                                // the meantime never completes the login.
                                if (StopToken.IsCancellationRequested) return;
                                OnLogIn(session);                               
                            });
                        }
                        else
                        {
                            ShowLoginScreen();
                        }
                        break;
                    }
            }
        }

        private async Task OnLowDiskSpaceError()
        {
            if (StopToken.IsCancellationRequested) return;

            ShowLoginScreen();
            
            
            // A generic popup over the login screen; this path awaits the popup but starts no
            // login.
            var popup = _genericPopupUiFactory.CreateGenericPopup("Oops!", "OK", "There's not enough storage on your device!", "Make some space to complete your download");

            var result = await this.CreateAndShowPopup(_overlayFactory, () => popup);
        }

        #region ForceSocialLogin

        /// <summary>
        /// Logs a start event, logs in with the pre-fetched SocialNetworkUser, then logs success
        /// with the granted permissions joined by commas (for example "email,friends").
        /// </summary>
        private async Task ForceSocialLogin()
        {
            try
            {
                if (StopToken.IsCancellationRequested) return;

                _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_PROCESS_STARTED", "startup",
                           string.Empty, string.Empty, "0", _authenticationFacade.Api));


                var session = await _authenticationFacade.LoginWithSocialNetwork(SocialNetworkUser);
                OnLogIn(session);


                _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_SUCCESS", "startup",
                            String.Join(",", _authenticationFacade.GrantedPermissions), string.Empty, "0", _authenticationFacade.Api));
            }
            catch (SocialNetworkException)
            {
                _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_DECLINE", "startup",
                           string.Empty, string.Empty, "0", _authenticationFacade.Api));

                // Rethrown after the decline event so the strategy can still react, for example
                // reopening the login screen when the login was cancelled.
                throw;
            }
        }
        #endregion
        #region NormalSocialLogin

        /// <summary>
        /// Same flow as ForceSocialLogin, but without pre-fetched user data, so the facade resolves
        /// the user itself.
        /// </summary>
        private async Task NormalSocialLogin()
        {
            try
            {
                if (StopToken.IsCancellationRequested) return;

                _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_PROCESS_STARTED", "startup",
                          string.Empty, string.Empty, "0", _authenticationFacade.Api));

                var session = await _authenticationFacade.LoginWithSocialNetwork();
                OnLogIn(session);

                _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_SUCCESS", "startup",
                        String.Join(",", _authenticationFacade.GrantedPermissions), string.Empty, "0", _authenticationFacade.Api));
            }
            catch (SocialNetworkException)
            {
                _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_DECLINE", "startup",
                           string.Empty, string.Empty, "0", _authenticationFacade.Api));

                throw;
            }
        }
              

        #endregion

        #region Login

        private void TrackSessionOnLoginComplete()
        {
            _sessionTrackingService.RemoveParams();
        }

        /// <summary>
        /// Returns void, so callers carry on at the first await here; LoginResult completes only
        /// after the optional update popup and the permission checks finish.
        /// </summary>
        private async void OnLogIn(GameSession session)
        {            
            if (StopToken.IsCancellationRequested) return;
            TrackSessionOnLoginComplete();

            if (Mode == LoginScreenMode.Normal)
            {
                _analytics.LogTiming("time-to-successful-login");
            }

            // The session itself reports whether an optional update exists; the popup blocks
            // completion until it closes.
            if (session.IsUpdatePossible)
            {
                await ShowOptionalUpdateAvailablePopup();
            }

            // Worked example: LaunchCount 4 becomes 5, and each permission found below then
            // records 5 as the launch on which it was last seen.
            _gamerSettings.Value.LaunchCount.Value += 1;
            // Permissions are only checked for Facebook sessions; standalone logins leave the
            // permission counters unchanged.
            if (session.LoginMode == LoginMode.Facebook)
            {
                var hasFriendsPermission = await _socialNetwork.HasPermission(SocialNetworkPermission.Friends);
                if (hasFriendsPermission)
                {
                    _gamerSettings.Value.LastLaunchWithFriendsPermission.Value = _gamerSettings.Value.LaunchCount;
                }

                var hasEmailPermission = await _socialNetwork.HasPermission(SocialNetworkPermission.Email);
                if (hasEmailPermission)
                {
                    _gamerSettings.Value.LastLaunchWithEmailPermission.Value = _gamerSettings.Value.LaunchCount;
                }

                var hasPublishPermission = await _socialNetwork.HasPermission(SocialNetworkPermission.Publish);
                if (hasPublishPermission)
                {
                    _gamerSettings.Value.LastLaunchWithPublishPermission.Value = _gamerSettings.Value.LaunchCount;
                }
            }

            _settings.HasUserAlreadyLoggedIn = true;
            // TrySetResult ignores later completions, so the first session to arrive is the one
            // handed out.
            _loginResultSource.TrySetResult(new Result(this, session));
        }
        #endregion

        /// <summary>
        /// Only detaches the screen from the Canvas; the button handlers stay subscribed until
        /// OnDispose.
        /// </summary>
        protected override void OnStop()
        {
            if (_loginScreen != null)
                Canvas.RemoveChild(_loginScreen);
        }

        /// <summary>
        /// Also used as the retry from the connection-lost popup; OnInvokeComplete runs after the
        /// strategy returns, whether the attempt succeeded or a handler dealt with its exception.
        /// </summary>
        private async void OnFacebookClicked()
        {
            Log.Info("User selected Facebook login");
            _analytics.LogEvent(() => new ALoginScreenButtonConnectEvent());
           
            await _loginExecStrategy.Run(LoginToFacebook);
           
            _loginScreen.OnInvokeComplete();
        }

        /// <summary>
        /// Looks up the device's standalone account and its user info under a loading overlay, so
        /// the social login controller can offer that account, then logs in with the social user
        /// that controller returns.
        /// </summary>
        private async Task LoginToFacebook()
        {      
            ServerSession standaloneServerSession = null;
            GetUserInfoResponse standaloneUserInfo = null;

            using (_overlayFactory.Show(ViewContext))
            {
                standaloneServerSession = await _authenticationFacade.TryGetStandaloneAccountForDevice();

                // User info is only requested when the device already has a standalone account;
                // otherwise both values stay null.
                if(standaloneServerSession != null)
                { 
                    standaloneUserInfo = await _lobbyRawApi.GetUserInfo(standaloneServerSession);     
                }
            }
           
            var result = await this.CreateAndAddController<SocialNetworkLoginController, SocialNetworkUserInfo>(_controllerFactory, _overlayFactory, c =>
            {
                // AccountInfo is built only when a standalone session exists; otherwise the
                // controller receives null.
                c.StandaloneAccountInfo = standaloneServerSession != null ? new AccountInfo(standaloneServerSession, standaloneUserInfo) : null;
                c.Source = "startup";

            }, null, null, true);

            // A cancelled controller or a null user ends the attempt without logging in, leaving
            // the login screen as it was.
            if (result.IsCompleted && result.Result != null)
            {
                GameSession session;
                using (_overlayFactory.Show(ViewContext))
                {
                    try
                    {
                        _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_PROCESS_STARTED", "startup",
                           string.Empty, string.Empty, "0", _authenticationFacade.Api));

                        session = await _authenticationFacade.LoginWithSocialNetwork(result.Result);

                        _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_SUCCESS", "startup",
                            String.Join(",", _authenticationFacade.GrantedPermissions), string.Empty, "0", _authenticationFacade.Api));
                    }
                    catch (SocialNetworkException)
                    {
                        _analytics.LogEvent(() => new FacebookLoginEvent("LOGIN_SCREEN_DECLINE", "startup",
                           string.Empty, string.Empty, "0", _authenticationFacade.Api));

                        // The using block disposes the overlay before the exception reaches the
                        // strategy's handlers.
                        throw;
                    }
                }

                // Called after the overlay is gone, so the optional update popup in OnLogIn is not
                // covered by it.
                OnLogIn(session);
            }
        }

        private async void OnLaterClicked()
        {
            Log.Info("User selected Standalone login");
            _analytics.LogEvent(() => new ALoginScreenButtonLaterEvent());

            // The overlay stays up for the whole strategy run, including any handler the strategy
            // invokes on failure.
            using (_overlayFactory.Show(ViewContext))
            {
                await _loginExecStrategy.Run(async () => 
                {
                    var session = await _authenticationFacade.LoginWithStandalone();
                    OnLogIn(session);
                });                
            }

            _loginScreen.OnInvokeComplete();
        }        

        #region WindowEvents

        /// <summary>
        /// Unsubscribes the button handlers before disposing the screen so disposal raises no login
        /// attempts, then disposes the view context created in OnInitialize.
        /// </summary>
        protected override void OnDispose()
        {
            if (_loginScreen != null)
            {
                _loginScreen.LaterClicked -= OnLaterClicked;
                _loginScreen.FacebookClicked -= OnFacebookClicked;

                _loginScreen.Dispose();
            }

            ((IDisposable)ViewContext).Dispose();
        }
        #endregion
    }
}
