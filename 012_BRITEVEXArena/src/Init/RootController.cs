/*
 * Base controller that takes the app from startup to login. It builds a root scene with a popup
 * layer on top and runs an initialize controller. On that controller's result it shows age gate
 * screens until access is granted, then shows a login screen. Subclasses handle each login result
 * in Process. Autofac lifetime scopes nest as root, then auth, then game.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using Evtero;
using Evtero.Input;
using Evtero.Scene.V2;
using SF.Common.Controllers.Infra;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using SF.Common.UI.ViewContext;
using BRITEVEX.Arena.Arena.AgeGate;
using BRITEVEX.Arena.Load;
using BRITEVEX.Arena.Login;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Settings;
using XLog;

namespace BRITEVEX.Arena.Init
{
  public abstract class RootController : ControllerBase
  {
    protected static readonly Logger Log = LogManager.Default.GetLogger(typeof(RootController).Name);

    protected readonly ControllerFactory _controllerContext;
    protected readonly IOverlayFactory _loadingOverlayFactory;
    /// <summary>
    /// Holds the popup shell and the canvases of child controllers. It is added to Canvas on start
    /// and removed on stop.
    /// </summary>
    protected SceneObject _rootScene;
    protected readonly AppSettings _appSettings;
    protected readonly ApplicationSettingsProvider _appSettingsProvider;

    private readonly TelraniaSlotsGame _game;
    private readonly ViewContext.Factory _viewContextFactory;
    private InitializeController _initializeController;

    /// <summary>
    /// Auth scopes are children of _rootScope and game scopes are children of _authScope;
    /// StartNewScope creates them.
    /// </summary>
    protected ILifetimeScope _rootScope;
    protected ILifetimeScope _authScope;
    protected ILifetimeScope _gameScope;

    protected abstract Task Process(LoginController.Result result);

    public RootController(TelraniaSlotsGame game, ILifetimeScope rootScope,
        ControllerFactory controllerContext,
        IOverlayFactory loadingOverlayFactory, AppSettings appSettings,
        ViewContext.Factory viewContextFactory, ApplicationSettingsProvider appSettingsProvider)
    {
      _game = game;
      _rootScope = rootScope;
      _controllerContext = controllerContext;
      _loadingOverlayFactory = loadingOverlayFactory;
      _appSettings = appSettings;

      _viewContextFactory = viewContextFactory;

      _appSettingsProvider = appSettingsProvider;
    }

    protected TelraniaSlotsGame Game
    {
      get { return _game; }
    }

    protected override void OnInitialize()
    {
      _rootScene = new SceneObject(_game)
      {
        Id = "RootControllerScene"
      };

      // The popup shell gets DrawOrder int.MaxValue so views in the root view context draw above
      // sibling scenes.
      var rootPopupShell = new SceneObject(_game)
      {
        DrawOrder = int.MaxValue
      };
      _rootScene.AddChild(rootPopupShell);
      ViewContext = _viewContextFactory(rootPopupShell, "");

      // Built with a null scope because no auth scope exists yet. It is added and awaited in
      // OnStart.
      _initializeController = _controllerContext
          .CreateEx<InitializeController>(null)
          .WithCanvas(_rootScene)
          .Build();
    }

    /// <summary>
    /// Because this is async void, it returns to the caller at the first await. The long-tap
    /// handler is attached only after initialization finishes.
    /// </summary>
    protected override async void OnStart()
    {
      Canvas.AddChild(_rootScene);
      AddController(_initializeController);
      var result = await _initializeController.Result;
      HandleInitializationFinish(result);
      _game.TouchTranslator.GesturesGroup.LongTap.Listener.LongTap += TouchPanelOnLongTap;
    }

    protected override void OnStop()
    {
      Canvas.RemoveChild(_rootScene);
      _game.TouchTranslator.GesturesGroup.LongTap.Listener.LongTap -= TouchPanelOnLongTap;
    }

    protected override void OnDispose()
    {
      _rootScene.Dispose();
      ViewContext.Dispose();
    }

    public ILifetimeScope GetAuthScope()
    {
      return _authScope;
    }

    private async void TouchPanelOnLongTap(Touch touch)
    {
      var isInBtmLeftCornerOfScreen = touch.Location.X < Game.Platform.GameView.CurrentDisplayMode.Width / 4 &&
          touch.Location.Y < Game.Platform.GameView.CurrentDisplayMode.Height / 4;
    }

    /// <summary>
    /// Game scopes are children of the current auth scope and every other scope is a child of the
    /// root scope. The new scope is registered as its own ILifetimeScope and IComponentContext.
    /// Components resolved in it therefore receive this scope, not its parent.
    /// </summary>
    protected ILifetimeScope StartNewScope(GameScope scope)
    {
      var parentScope = scope == GameScope.Game ? _authScope : _rootScope;
      var currentScope = parentScope.BeginLifetimeScope(scope);
      var builder = new ContainerBuilder();
      builder.RegisterInstance(currentScope).As<ILifetimeScope>().As<IComponentContext>();
      builder.Update(currentScope.ComponentRegistry);

      return currentScope;
    }

    /// <summary>
    /// Rethrows any exception unless StopToken has been cancelled. In that case the exception is
    /// logged at info level and dropped, so tearing the controller down mid-flow raises no error.
    /// </summary>
    protected async Task RunSafe(Func<Task> task)
    {
      try
      {
        await task();
      }
      catch (Exception ex)
      {
        if (StopToken.IsCancellationRequested)
        {
          Log.Info("UNHANDLED EXCEPTION", ex);
          return;
        }
        throw;
      }
    }

    private static DateTime _lastSendTime = DateTime.Now.AddMinutes(-1);
    /// <summary>
    /// The age gate is skipped only when the app has been launched more than once and no
    /// "AppSettingsAgeGateValidateCount" property is stored. Example: LaunchCount 2 with no stored
    /// property grants access, while LaunchCount 1 always goes through the gate.
    /// </summary>
    private async void HandleInitializationFinish(ControllerResultBase result)
    {
      await RunSafe(async () =>
      {
        _authScope = StartNewScope(GameScope.Auth);
        AgeGateResult ageGateResult = AgeGateResult.AccessDenied;

        // Starts as the controller from the init result, so the first RemoveAndAdd swaps it out
        // for the age gate or the login screen.
        var ageGateController = result.Controller;

        if (_appSettings.LaunchCount > 1
            && !_appSettingsProvider.HasProperty<int>("AppSettingsAgeGateValidateCount"))
          ageGateResult = AgeGateResult.AccessGranted;

        while (ageGateResult == AgeGateResult.AccessDenied)
        {
          var generalAgeGateController =
            await
              _controllerContext.CreateEx<AgeGateControllerBase>(_authScope)
                .WithContext(ViewContext)
                .WithCanvas(_rootScene)
                .BuildAsync();
          RemoveAndAdd(ageGateController, generalAgeGateController);
          ageGateController = generalAgeGateController;
          ageGateResult = await generalAgeGateController.Result;
        }

        var loginController = await
          _controllerContext.CreateEx<LoginController>(_authScope).WithCanvas(_rootScene).BuildAsync();
        RemoveAndAdd(ageGateController, loginController);
        _initializeController = null;
        await Process(await loginController.LoginResult);
      });
    }

    /// <summary>
    /// Reopens login in a fresh auth scope. The mode is ErrorStrict for an unknown error,
    /// InitiatingGame for a remote resource error and Standard otherwise.
    /// </summary>
    protected async Task OpenLoginAfterLoading(LoadResult result)
    {
      var newAuthScope = StartNewScope(GameScope.Auth);
      var prevScope = _authScope;
      LoginController login;

      using (_loadingOverlayFactory.Show(ViewContext))
      {
        login = await _controllerContext.CreateEx<LoginController>(newAuthScope)
            .Set(_ =>
            {
              _.Mode = result.Result == LoadingResult.UnknownError
                  ? LoginScreenMode.ErrorStrict
                  : result.Result == LoadingResult.RemoteResourceError
                      ? LoginScreenMode.InitiatingGame
                      : LoginScreenMode.Standard;
            })
            .WithCanvas(_rootScene)
            .BuildAsync();
        // The old auth scope is disposed only after _authScope points to the new one, so later
        // game scopes are created under the new scope.
        RemoveController(result.Controller);
        _authScope = newAuthScope;
        prevScope.Dispose();
        AddController(login);
      }

      await Process(await login.LoginResult);
    }

    protected async Task Logout()
    {
      await _rootScope.Resolve<ISocialNetwork>().LogoutAsync();
    }
  }
}
