/*
 * Launches child controllers, popups and background-built objects inside a locked or child view
 * context of a ControllerBase, checking the controller's StopToken around each await and turning
 * stops into an empty OperationResult. Alongside these are small services. Predicates test server
 * error codes. A log line formatter draws on a cached number-string table and a rotating
 * StringBuilder pool. A UI factory loads a scene object for the closest screen aspect ratio and
 * lets Autofac build the typed view around it. The rest are a URL builder fed from dynamic config
 * keys, push notification settings and an Rx subscription that holds its target only weakly.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using ContentSystem;
using Core;
using DynamicConfig;
using Evtero;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.Controllers;
using SF.Common.Controllers.Infra;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Infra.Communicators;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.OneSignal;
using BRITEVEX.Shared.Settings;
using XLog;
using System.IO;
namespace BRITEVEX.Shared
{
    /// <summary>
    /// The lock-taking helpers share one order: return early if stopped, take the view context,
    /// check the stop token again, do the work, and release the context in a using block, so it is
    /// freed on return and on exceptions alike.
    /// </summary>
    public static class ControllerExtensions
    {
        /// <summary>
        /// Creates a child controller in a locked or child view context, shows an overlay while it
        /// builds, runs it until its Result completes and then removes it. An empty OperationResult
        /// means the parent was stopped at one of several points, or an OperationCanceledException
        /// happened. The overlay shows only with showLoadingOverlay; nothing here depends on
        /// forceUseAccount or showGameUI, which some callers pass.
        /// </summary>
        public static async Task<OperationResult<TResult>> CreateAndAddController<T, TResult>(this ControllerBase thisController, ControllerFactory controllerContext, IOverlayFactory overlayFactory, Action<T> prepareAction = null, Action addAction = null, IViewContext viewContext = null, bool useLockedContext = true, bool showLoadingOverlay = true, bool forceUseAccount = false, bool showGameUI = false, bool addInSameLayer = false) where T : ControllerWithResultBase<TResult>
        {
            // A same-layer add overrides useLockedContext, so the controller gets a child context
            // of the target instead of waiting for a lock on it.
            useLockedContext &= !addInSameLayer;
            CancellationToken stopToken = thisController.StopToken;
            try
            {
                if (stopToken.IsCancellationRequested)
                {
                    return new OperationResult<TResult>();
                }

                // An explicit viewContext wins; otherwise the caller's own context is used.
                IViewContext targetContext = viewContext ?? thisController.ViewContext;
                IViewContext acquiredContext;
                if (useLockedContext)
                {
                    acquiredContext = await targetContext.Lock(stopToken);
                }
                else
                {
                    acquiredContext = targetContext.CreateChild(stopToken);
                }
                // Whichever context was acquired is disposed on every exit from here, including
                // the early stop returns and exceptions.
                using (IViewContext lockedContext = acquiredContext)
                {
                    if (stopToken.IsCancellationRequested)
                    {
                        return new OperationResult<TResult>();
                    }

                    IDisposable overlay = null;
                    T controller;
                    try
                    {
                        // Both conditions are needed: a null overlayFactory skips the overlay even
                        // when showLoadingOverlay is true.
                        if (overlayFactory != null && showLoadingOverlay)
                        {
                            overlay = overlayFactory.Show(lockedContext);
                        }

                        try
                        {
                            ControllerBuilder<T> controllerBuilder = controllerContext.CreateEx<T>();
                            controllerBuilder.WithContext(lockedContext);
                            if (prepareAction != null)
                            {
                                // prepareAction reaches the controller only through the builder's
                                // Set, before BuildAsync runs.
                                controllerBuilder.Set(prepareAction);
                            }

                            controller = await controllerBuilder.BuildAsync();
                        }
                        catch (Exception)
                        {
                            // A build failure after the parent stopped is reported as an empty
                            // result; the same failure while the parent is still running is
                            // rethrown to the caller.
                            if (stopToken.IsCancellationRequested)
                            {
                                return new OperationResult<TResult>();
                            }

                            throw;
                        }
                    }
                    finally
                    {
                        // The overlay covers only the build; it is gone before the controller is
                        // added and its Result awaited.
                        overlay?.Dispose();
                    }

                    // The parent may have stopped during BuildAsync; the finished controller is
                    // then disposed without ever being added.
                    if (stopToken.IsCancellationRequested)
                    {
                        controller.Dispose();
                        return new OperationResult<TResult>();
                    }

                    try
                    {
                        // Order matters here. The controller is added before addAction runs and
                        // before Result is awaited. It is removed once Result settles, whether or
                        // not it faulted, and the outer finally disposes it last.
                        thisController.AddController(controller);
                        addAction?.Invoke();
                        try
                        {
                            return new OperationResult<TResult>(await controller.Result);
                        }
                        finally
                        {
                            thisController.RemoveController(controller);
                        }
                    }
                    finally
                    {
                        if (controller != null)
                        {
                            controller.Dispose();
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // If any await above throws OperationCanceledException, including the ones on
                // Lock, BuildAsync or Result, it ends here as an empty result.
                return new OperationResult<TResult>();
            }
        }
        
        /// <summary>
        /// Runs the controller with contextToLock locked. With handleExceptions, a failure is logged
        /// and ends in an empty result instead of reaching the caller.
        /// </summary>
        public static async Task<OperationResult<TResult>> CreateAndAddController<T, TResult>(this ControllerBase thisController, ControllerFactory controllerContext, IOverlayFactory overlayFactory, Action<T> prepareAction, IViewContext contextToLock, bool handleExceptions) where T : ControllerWithResultBase<TResult>
        {
            try
            {
                // Only viewContext is passed on, so the defaults apply: a locked context, the
                // loading overlay when overlayFactory is non-null, and no addAction.
                // OperationCanceledException does not reach this catch, because the inner method
                // already turns it into an empty result.
                return await thisController.CreateAndAddController<T, TResult>(controllerContext, overlayFactory, prepareAction, viewContext: contextToLock);
            }
            catch (Exception ex) when (handleExceptions)
            {
                // Because of the when filter, with handleExceptions false the exception passes up
                // unlogged and unchanged.
                LogManager.Default.GetLogger("ControllerExtensions").Error(ex.ToString());
                return new OperationResult<TResult>();
            }
        }

        /// <summary>
        /// Adds the controller to parentController, not to the receiver: the same as
        /// parentController.CreateAndAddController.
        /// </summary>
        public static Task<OperationResult<TResult>> CreateAndAddController<T, TResult>(this ControllerBase thisController, ControllerBase parentController, ControllerFactory controllerContext, IOverlayFactory overlayFactory, Action<T> prepareAction = null) where T : ControllerWithResultBase<TResult>
        {
            // thisController is ignored; the stop token, view context and child list all come from
            // parentController.
            return parentController.CreateAndAddController<T, TResult>(controllerContext, overlayFactory, prepareAction);
        }

        /// <summary>
        /// The same as thisController.CreateAndAddController, called through the factory.
        /// </summary>
        public static Task<OperationResult<TResult>> CreateAndAddController<T, TResult>(this ControllerFactory factory, ControllerBase thisController, ControllerFactory controllerContext, IOverlayFactory overlayFactory, Action<T> prepareAction = null) where T : ControllerWithResultBase<TResult>
        {
            // The factory receiver is ignored; only thisController and the other arguments are
            // used.
            return thisController.CreateAndAddController<T, TResult>(controllerContext, overlayFactory, prepareAction);
        }

        /// <summary>
        /// With lockContext the popup goes through ShowPopup, which locks the context, checks the
        /// stop token, calls NotifyShown and disposes the popup. Without it the popup is shown
        /// directly on the context with Show, with no lock, no early stop check and no disposal
        /// here.
        /// </summary>
        public static async Task<OperationResult<T>> ShowPopupWithCloseSound<T>(this ControllerBase thisController, Popup<T> popup, AppEventAggregator eventAggregator, IViewContext viewContext = null, IShowingBehavior showingBehavior = null, bool lockContext = true)
        {
            OperationResult<T> operationResult;
            if (lockContext)
            {
                operationResult = await thisController.ShowPopup<T>(popup, viewContext, showingBehavior);
            }
            else
            {
                operationResult = await (viewContext ?? thisController.ViewContext).Show<T>(popup, thisController.StopToken, showingBehavior);
            }
            return operationResult;
        }

        /// <summary>
        /// Builds a popup with func while an overlay is shown, then shows it modally in the same
        /// locked context. overlayFactory must be non-null, since Show is called on it
        /// unconditionally.
        /// </summary>
        public static async Task<OperationResult<T>> CreateAndShowPopup<T>(this ControllerBase thisController, IOverlayFactory overlayFactory, Func<Popup<T>> func, IViewContext viewContext = null, IShowingBehavior showingBehavior = null)
        {
            CancellationToken stopToken = thisController.StopToken;
            if (stopToken.IsCancellationRequested)
            {
                return new OperationResult<T>();
            }

            IViewContext targetContext = viewContext ?? thisController.ViewContext;
            // The lock is awaited with the default token, so the stop token plays no part in the
            // wait; it is checked right after the lock is held.
            stopToken = default(CancellationToken);
            using (IViewContext lockedContext = await targetContext.Lock(stopToken))
            {
                stopToken = thisController.StopToken;
                if (stopToken.IsCancellationRequested)
                {
                    return new OperationResult<T>();
                }

                Popup<T> popup;
                using (overlayFactory.Show(lockedContext))
                {
                    try
                    {
                        stopToken = default(CancellationToken);
                        // func is run with the default token as well, so a stop is only noticed
                        // once func returns or throws.
                        popup = await TaskUtils.Run<Popup<T>>(func, stopToken);
                    }
                    catch (Exception)
                    {
                        stopToken = thisController.StopToken;
                        if (stopToken.IsCancellationRequested)
                        {
                            return new OperationResult<T>();
                        }

                        throw;
                    }
                }
                // By now the overlay is disposed; the popup is disposed when the modal finishes,
                // and the context is unlocked after that.
                using (popup)
                {
                    return await lockedContext.ShowModal<T>(popup, thisController.StopToken, showingBehavior);
                }
            }
        }

        /// <summary>
        /// Shows a caller-made popup modally in a locked context and disposes it afterwards. If the
        /// stop token is set before or right after the lock, the method returns before the using
        /// block and the popup is left with the caller.
        /// </summary>
        public static async Task<OperationResult<T>> ShowPopup<T>(this ControllerBase thisController, Popup<T> popup, IViewContext viewContext = null, IShowingBehavior showingBehavior = null)
        {
            CancellationToken stopToken = thisController.StopToken;
            if (stopToken.IsCancellationRequested)
            {
                return new OperationResult<T>();
            }

            IViewContext targetContext = viewContext ?? thisController.ViewContext;
            stopToken = default(CancellationToken);
            using (IViewContext lockedContext = await targetContext.Lock(stopToken))
            {
                stopToken = thisController.StopToken;
                if (stopToken.IsCancellationRequested)
                {
                    return new OperationResult<T>();
                }

                using (popup)
                {
                    Task<OperationResult<T>> shown = lockedContext.ShowModal<T>(popup, thisController.StopToken, showingBehavior);
                    // NotifyShown runs after ShowModal has been called but before its result is
                    // awaited.
                    thisController.NotifyShown();
                    return await shown;
                }
            }
        }

        /// <summary>
        /// Follows the same lock, overlay and stop-check pattern as CreateAndShowPopup, but returns
        /// what func produces wrapped in an OperationResult instead of showing it. The context
        /// stays locked only while func runs. overlayFactory must be non-null here too.
        /// </summary>
        public static async Task<OperationResult<T>> Create<T>(this ControllerBase thisController, IOverlayFactory overlayFactory, Func<T> func, IViewContext viewContext = null)
        {
            CancellationToken stopToken = thisController.StopToken;
            if (stopToken.IsCancellationRequested)
            {
                return new OperationResult<T>();
            }

            IViewContext targetContext = viewContext ?? thisController.ViewContext;
            stopToken = default(CancellationToken);
            using (IViewContext lockedContext = await targetContext.Lock(stopToken))
            {
                stopToken = thisController.StopToken;
                if (stopToken.IsCancellationRequested)
                {
                    return new OperationResult<T>();
                }

                T creation;
                using (overlayFactory.Show(lockedContext))
                {
                    try
                    {
                        stopToken = default(CancellationToken);
                        creation = await TaskUtils.Run<T>(func, stopToken);
                    }
                    catch (Exception)
                    {
                        stopToken = thisController.StopToken;
                        if (stopToken.IsCancellationRequested)
                        {
                            return new OperationResult<T>();
                        }

                        throw;
                    }
                }
                // The context is unlocked as this return leaves the using block, before the caller
                // sees the result.
                return new OperationResult<T>(creation);
            }
        }
    }
}

namespace BRITEVEX.Shared
{
	/// <summary>
	/// Maps raw server error codes to named conditions by exact match; any code not listed gives
	/// false. The sets overlap: -2, -3 and -9 count both as bonus and as lucky spin already
	/// collected, while -8 counts only for the bonus check.
	/// </summary>
	public static class ServerErrorRegistry
	{
		public static bool IsBonusAlreadyCollectedError(long errorCode)
		{
			return errorCode == -2 || errorCode == -3 || errorCode == -8 || errorCode == -9;
		}

		public static bool IsLuckySpinAlreadyCollectedError(long errorCode)
		{
			return errorCode == -2 || errorCode == -3 || errorCode == -9;
		}

		public static bool IsCouponAlreadyCollectedError(long errorCode)
		{
			return errorCode == 1009 || errorCode == 1007 || errorCode == 1005 || errorCode == 889;
		}

		public static bool IsCouponCollectLimitExceeded(long errorCode)
		{
			return errorCode == 1012;
		}

		public static bool IsCouponExpired(long errorCode)
		{
			return errorCode == 1002 || errorCode == 1003;
		}

		public static bool IsCouponServerUnderMaintenance(long errorCode)
		{
			return errorCode == 1200 || errorCode == 1004;
		}

		public static bool IsGiftCouldNotBeCollectedError(long errorCode)
		{
			return errorCode == 1001;
		}

		public static bool IsCouponSendLimitExceeded(long errorCode)
		{
			return errorCode == 1008;
		}
	}
}

namespace BRITEVEX.Shared
{
	/// <summary>
	/// Produces one log line from five pipe-separated fields: time with milliseconds, level, thread
	/// id, tag and unescaped message. When an exception is present, its text is appended after "
	/// --&gt; ".
	/// </summary>
	public class RenvatraLogFormatter : IFormatter
	{
		public string Format(Entry entry)
		{
			StringBuilder builder = StringBuilderPool.Get();
			// The pattern has no date part and puts a colon before the milliseconds, so 09:05:03
			// plus 7 ms prints as 09:05:03:007.
			builder.Append(entry.TimeStamp.ToString("HH:mm:ss:fff"));
			builder.Append("|");
			builder.Append(entry.LevelStr);
			builder.Append("|");
			// The id is that of the thread calling Format, not one stored in the entry;
			// NumberStrings avoids a new string for ids below 100.
			builder.Append(NumberStrings.Get(System.Environment.CurrentManagedThreadId));
			builder.Append("|");
			builder.Append(entry.Tag);
			builder.Append("|");
			builder.Append(LogFormatter.Unescape(entry.Message));
			if (entry.Exception != null)
			{
				builder.Append(" --> ");
				// Append(object) writes the exception's ToString, which includes its stack trace.
				builder.Append(entry.Exception);
			}
			// ToString copies the text out, so the pooled builder can be cleared and handed out
			// again by a later Get.
			return builder.ToString();
		}
	}
}

namespace BRITEVEX.Shared
{
	/// <summary>
	/// Caches the decimal strings of 0 to 99 so small numbers don't allocate a new string on each
	/// call.
	/// </summary>
	public static class NumberStrings
	{
		private const int NumbersCount = 100;

		private static readonly string[] Numbers;

		static NumberStrings()
		{
			Numbers = new string[NumbersCount];
			for (int i = 0; i < NumbersCount; i++)
			{
				Numbers[i] = i.ToString();
			}
		}

		public static string Get(int number)
		{
			// Numbers from 100 up are formatted fresh each time, while 42 returns the cached "42"
			// instance.
			if (number >= NumbersCount)
			{
				return number.ToString();
			}
			return Numbers[number];
		}
	}
}

namespace BRITEVEX.Shared
{
	/// <summary>
	/// Hands out ten preallocated builders in turn, each with initial capacity 1000, instead of
	/// allocating one per call. A builder comes back, cleared, ten calls later, so a caller must be
	/// done with it by then; all threads share that count.
	/// </summary>
	public static class StringBuilderPool
	{
		private const int BuildersCount = 10;

		private const int BuilderLength = 1000;

		private static readonly StringBuilder[] Builders;

		private static int _index;

		static StringBuilderPool()
		{
			// Starting at -1 makes the first Increment return 0, so the first call gets
			// Builders[0].
			StringBuilderPool._index = -1;
			StringBuilderPool.Builders = new StringBuilder[BuildersCount];
			for (int i = 0; i < BuildersCount; i++)
			{
				StringBuilderPool.Builders[i] = new StringBuilder(BuilderLength);
			}
		}

		public static StringBuilder Get()
		{
			int callIndex = System.Threading.Interlocked.Increment(ref StringBuilderPool._index);
			// The counter keeps growing, so after int.MaxValue calls Increment wraps to a negative
			// number and callIndex % 10 gives a negative index.
			StringBuilder stringBuilder = StringBuilderPool.Builders[callIndex % BuildersCount];
			// Clearing happens on checkout, so callers never give builders back. For example, the
			// 12th call gets index 11 % 10 = 1 and wipes whatever the 2nd call left there.
			stringBuilder.Clear();
			return stringBuilder;
		}
	}
}

namespace BRITEVEX.Shared
{
    /// <summary>
    /// Loads a scene object for a type's SceneResource path, trying aspect ratio variants in order
    /// of closeness to the screen, and has Autofac construct the type around it.
    /// </summary>
    public class UIFactory
    {
        private readonly SceneFactory _sceneFactory;
        private readonly IResourceManager _resMgr;
        private readonly ScreenSettings _screenSettings;
        private IComponentContext _serviceLocator;

        public UIFactory(SceneFactory sceneFactory, IResourceManager resMgr, ScreenSettings screenSettings, IComponentContext serviceLocator)
        {
            _sceneFactory = sceneFactory;
            _resMgr = resMgr;
            _screenSettings = screenSettings;
            _serviceLocator = serviceLocator;
        }

        public T CreateAndInitialize<T>()
        {
            // GetControlResourcePath throws when T has no SceneResourceAttribute, before any
            // loading starts.
            string resourcePath = GetControlResourcePath<T>();
            // The content manager is chosen from the folder part of the path, while
            // ResolveAllPaths keeps only the file name; together they locate each variant.
            IHierarchicContentManager hierarchicContentManager = _resMgr.GetContentManager(PathUtils.GetFolderPath(resourcePath));
            string[] paths = ResolveAllPaths(resourcePath);
            // All candidate paths go to the scene factory in one call; a null result becomes a
            // ResourceException naming the first candidate.
            SceneObject sceneObject = _sceneFactory.CreateAndInitialize(hierarchicContentManager, paths);
            if (sceneObject == null)
            {
                throw new ResourceException("Couldn't load " + paths[0]);
            }

            // Autofac fills T's first constructor argument with the scene object and any
            // IHierarchicContentManager parameter with the same content manager; other arguments
            // come from the container.
            return _serviceLocator.Resolve<T>(new PositionalParameter(0, sceneObject), new TypedParameter(typeof(IHierarchicContentManager), hierarchicContentManager));
        }

        /// <summary>
        /// Performs the same load as CreateAndInitialize, but from an explicit path, and returns
        /// the bare scene object with no type resolved around it.
        /// </summary>
        public SceneObject GetSceneObjectByPath(string resPath)
        {
            IHierarchicContentManager hierarchicContentManager = _resMgr.GetContentManager(PathUtils.GetFolderPath(resPath));
            string[] paths = ResolveAllPaths(resPath);
            SceneObject sceneObject = _sceneFactory.CreateAndInitialize(hierarchicContentManager, paths);
            if (sceneObject == null)
            {
                throw new ResourceException("Couldn't load " + paths[0]);
            }

            return sceneObject;
        }

        public T Create<T>()
        {
            string resourcePath = GetControlResourcePath<T>();
            IHierarchicContentManager hierarchicContentManager = _resMgr.GetContentManager(PathUtils.GetFolderPath(resourcePath));
            string[] paths = ResolveAllPaths(resourcePath);
            // Differs from CreateAndInitialize only in calling the scene factory's Create instead
            // of CreateAndInitialize.
            SceneObject sceneObject = _sceneFactory.Create(hierarchicContentManager, paths);
            if (sceneObject == null)
            {
                throw new ResourceException("Couldn't load " + paths[0]);
            }

            return _serviceLocator.Resolve<T>(new PositionalParameter(0, sceneObject), new TypedParameter(typeof(IHierarchicContentManager), hierarchicContentManager));
        }

        /// <summary>
        /// Being virtual, this can be overridden by a subclass to supply the path some other way
        /// than the attribute.
        /// </summary>
        protected virtual string GetControlResourcePath<T>()
        {
            TypeInfo typeInfo = typeof(T).GetTypeInfo();
            SceneResourceAttribute customAttribute = typeInfo.GetCustomAttribute<SceneResourceAttribute>();
            if (customAttribute == null)
            {
                throw new InvalidOperationException(string.Format("Type \"{0}\" has no SceneResourceAttribute defined", typeInfo.Name));
            }

            return customAttribute.SceneObjectResourcePath;
        }

        private string[] ResolveAllPaths(string resourceName)
        {
            // The paths are ordered from the aspect ratio closest to the screen to the farthest,
            // so paths[0] is the preferred variant. That is why it is the one named when loading
            // fails.
            AspectType[] supportedAspectTypesByProximity = _screenSettings.SupportedAspectTypesByProximity;
            // Builds one path per supported aspect type, in the same order. An aspect type that
            // ResolvePath does not handle makes it throw NotSupportedException, and the whole load
            // fails.
            string[] paths = new string[supportedAspectTypesByProximity.Length];
            for (int i = 0; i < supportedAspectTypesByProximity.Length; i++)
            {
                AspectType ratio = supportedAspectTypesByProximity[i];
                paths[i] = ResolvePath(resourceName, ratio);
            }

            return paths;
        }

        private string ResolvePath(string resourceName, AspectType ratio)
        {
            string aspectRatioString;
            switch (ratio)
            {
                default:
                    throw new NotSupportedException();
                case AspectType.RefWidescreen:
                    aspectRatioString = "16x9";
                    break;
                case AspectType.Metric:
                    aspectRatioString = "5x3";
                    break;
                case AspectType.Square:
                    aspectRatioString = "4x3";
                    break;
                case AspectType.Large:
                    aspectRatioString = "3x2";
                    break;
            }

            // Only the file name is kept and every '@' in it becomes the ratio, so "Popups/Shop@"
            // with RefWidescreen gives "Shop16x9". A name without '@' yields the same string for
            // every ratio.
            return Path.GetFileName(resourceName).Replace("@", aspectRatioString);
        }
    }
}

namespace BRITEVEX.Shared
{
	/// <summary>
	/// Builds URLs from dynamic config: server endpoints per communicator, and asset, icon and data
	/// paths tagged with a cache id query.
	/// </summary>
	public class UriResolver
	{
		private readonly IDynamicConfig _dynamicConfig;

		private readonly string _dataPath;

		private string _resPath;

		private string _iconPath;

		private string _machineUnlockBackgroundPath;

		private string _zipPath;

		private string _cacheId;

		public readonly string AssetsPath;

		public string ResPath => _resPath;

		public UriResolver(IDynamicConfig dynamicConfig, IResourceManager resourceManager, IDeviceInfo deviceInfo)
		{
			// Appended to asset URLs as ?cache_id=, so a new config value gives every such URL a
			// new query string.
			_cacheId = dynamicConfig.Get<string>("other:assets_cache_id");
			_dynamicConfig = dynamicConfig;
			// The resolution folder is the coordinate system height as text, so 720 becomes "720".
			// It is used in the zip path and as argument {0} of the icon and unlock background
			// patterns.
			_resPath = $"{resourceManager.CoordinateSystemHeight}";
			_dataPath = dynamicConfig.Get<string>("stage_data:data_path");
			_iconPath = _dataPath + dynamicConfig.Get<string>("stage_data:icons_path");
			_machineUnlockBackgroundPath = _dataPath + dynamicConfig.Get<string>("stage_data:machine_unlock_background_path");
			// These paths are fixed once here by plain concatenation, so later config changes
			// don't reach them. Each config piece must bring its own separators, apart from the
			// trailing slash added here.
			_zipPath = _dataPath + dynamicConfig.Get<string>("stage_data:remote_resources_path") + _resPath + "/";
			AssetsPath = _zipPath + "external/";
		}

		/// <summary>
		/// Server paths are read from config on every call, unlike the asset paths. Coupon and
		/// CouponNew share one server path, and any other communicator throws
		/// NotSupportedException.
		/// </summary>
		public string Resolve(RpcAddress rpcAddress)
		{
			if (rpcAddress.ServerCommunicator == ServerCommunicator.Main)
			{
				return _dynamicConfig.Get<string>("stage_data:vs_server_path") + rpcAddress.RpcMethod;
			}
			if (rpcAddress.ServerCommunicator == ServerCommunicator.Infrastructure)
			{
				return _dynamicConfig.Get<string>("stage_data:capi_server_path") + rpcAddress.RpcMethod;
			}
			if (rpcAddress.ServerCommunicator == ServerCommunicator.Coupon || rpcAddress.ServerCommunicator == ServerCommunicator.CouponNew)
			{
				return _dynamicConfig.Get<string>("stage_data:coupon_server_path") + rpcAddress.RpcMethod;
			}
			throw new NotSupportedException();
		}

		public string ResolveSplashBgPath(int resolution = 720)
		{
			int imageId = _dynamicConfig.Get<int>("preloader:preloader_image_cid_720");
			// The two config strings are joined and used as one format pattern, with {0} the image
			// id and {1} the resolution.
			return string.Format(_dynamicConfig.Get<string>("stage_data:path") + _dynamicConfig.Get<string>("preloader:path"), imageId, resolution);
		}

		public string ResolveBannerIconPath(string icon)
		{
			return _dynamicConfig.Get<string>("stage_data:banner_asset_path") + icon;
		}

		public string GetOgComposerPath()
		{
			return _dynamicConfig.Get<string>("stage_data:og_composer_url");
		}

		public string ResolveIcon(int gameId)
		{
			// The icons pattern gets {0} the resolution folder and {1} the game id. With pattern
			// "icons/{0}/{1}.png", folder "720" and game 42, it yields the data path, then
			// "icons/720/42.png?cache_id=", then the cache id.
			return string.Format(_iconPath, _resPath, gameId) + "?cache_id=" + _cacheId;
		}

		public string ResolveResource(string resourceFile)
		{
			// Resources live under the resolution folder, and assets under its external/
			// subfolder.
			return _zipPath + resourceFile + "?cache_id=" + _cacheId;
		}

		public string ResolveAssets(string resourceFile)
		{
			return AssetsPath + resourceFile + "?cache_id=" + _cacheId;
		}

		public string ResolveMachineUnlockBackground(int gameId)
		{
			return string.Format(_machineUnlockBackgroundPath, _resPath, gameId) + "?cache_id=" + _cacheId;
		}

		public string ResolveDataPath(string path)
		{
			return _dataPath + path + "?cache_id=" + _cacheId;
		}
	}
}
namespace BRITEVEX.Shared.OneSignal
{
	public class OneSignalSettings
	{
		public readonly string SdkKey;

		public readonly string GoogleId;

		public readonly SettingProperty<bool> NotificationsEnabled;

		/// <summary>
		/// Both push ids are read once through TryGet; its result is not checked, so each field
		/// holds whatever TryGet writes for an absent key.
		/// </summary>
		public OneSignalSettings(AppSettings settings, IDynamicConfig dynamicConfig)
		{
			dynamicConfig.TryGet<string>("push_notifications:one_signal_sdk_key", out SdkKey);
			dynamicConfig.TryGet<string>("push_notifications:one_signal_google_id", out GoogleId);
			NotificationsEnabled = settings.NotificationsEnabled;
		}
	}
}

namespace BRITEVEX.Shared.Utils
{
    /// <summary>
    /// Subscribes a callback without the subscription keeping its target alive. The observable
    /// holds a WeakSubscription, which holds a WeakObserver, which reaches the holder only through
    /// a WeakReference.
    /// </summary>
    public static class RxExtensions
    {
        /// <summary>
        /// onNext receives the holder as a parameter, so a lambda that captured holder instead
        /// would keep it reachable through _onNext. The returned IDisposable ends the subscription
        /// early.
        /// </summary>
        public static IDisposable WeakSubscribe<THolder, TData>(this IObservable<TData> observable, THolder holder, Action<THolder, TData> onNext)
        {
            return new WeakSubscription<TData>(observable, new WeakObserver<THolder, TData>(holder, onNext));
        }

        private class WeakSubscription<T> : IDisposable, IObserver<T>
        {
            private readonly IDisposable subscription;

            private bool disposed;

            private WeakObserver<T> reference;

            public WeakSubscription(IObservable<T> observable, WeakObserver<T> observer)
            {
                reference = observer;
                // Subscribing with this places the wrapper, not the weak observer, between the
                // observable and the holder.
                subscription = observable.Subscribe(this);
            }

            void IObserver<T>.OnCompleted()
            {
                reference.OnCompleted();
                // Completion is forwarded, though WeakObserver ignores it; the check after it
                // disposes only when the holder is gone.
                if (!reference.IsAlive)
                {
                    Dispose();
                }
            }

            void IObserver<T>.OnError(Exception error)
            {
                reference.OnError(error);
                if (!reference.IsAlive)
                {
                    Dispose();
                }
            }

            void IObserver<T>.OnNext(T value)
            {
                // The source subscription is dropped only when a notification arrives and finds
                // the holder collected; until then the observable keeps this wrapper alive.
                reference.OnNext(value);
                if (!reference.IsAlive)
                {
                    Dispose();
                }
            }

            public void Dispose()
            {
                if (!disposed)
                {
                    // The flag makes repeated Dispose calls, from the caller or from a
                    // notification, release the source subscription only once.
                    disposed = true;
                    subscription.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Keeps the holder in a WeakReference and passes it to onNext while it is alive; completion
    /// and errors are dropped.
    /// </summary>
    public class WeakObserver<THolder, TData> : WeakObserver<TData>
    {
        private WeakReference _holder;

        private Action<THolder, TData> _onNext;

        public override bool IsAlive => _holder.IsAlive;

        public WeakObserver(THolder holder, Action<THolder, TData> onNext)
        {
            _holder = new WeakReference(holder);
            _onNext = onNext;
        }

        public override void OnCompleted()
        {
        }

        public override void OnError(Exception error)
        {
        }

        public override void OnNext(TData value)
        {
            // Target is read once into a local, so the holder stays reachable between the null
            // check and the call.
            THolder target = (THolder)_holder.Target;
            if (target != null)
            {
                _onNext(target, value);
            }
        }
    }

    /// <summary>
    /// Gives WeakSubscription a liveness check and the observer calls without it knowing the holder
    /// type.
    /// </summary>
    public abstract class WeakObserver<TData> : IObserver<TData>
    {
        public abstract bool IsAlive { get; }

        public abstract void OnCompleted();

        public abstract void OnError(Exception error);

        public abstract void OnNext(TData value);
    }
}
