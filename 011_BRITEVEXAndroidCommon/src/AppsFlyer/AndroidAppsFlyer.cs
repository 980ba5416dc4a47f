namespace BRITEVEX.Android.Common.AppsFlyer
{
    using System;
    using System.Threading.Tasks;
    using Com.Appsflyer;
    using global::Android.App;
    using global::Android.Content;
    using BRITEVEX.Shared.Analytics.AppsFlyer;
    using XLog;

    /// <summary>
    /// <para> Forwards events through to the Android AppsFlyer API. </para>
    /// </summary>
    public class AndroidAppsFlyer : IAppsFlyer
    {
        /// <summary>
        /// <para> Instance of <see cref="Logger"/>. </para>
        /// </summary>
        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(AndroidAppsFlyer));

        /// <summary>
        /// <para> The instance of <see cref="Activity"/>. </para>
        /// </summary>
        private readonly Activity _activity;

        /// <summary>
        /// <para> Instance of <see cref="AndroidAppsFlyerSettings"/>. </para>
        /// </summary>
        private readonly AndroidAppsFlyerSettings _settings;

        /// <summary>
        /// <para> Instance of <see cref="Task"/>. </para>
        /// </summary>
        private Task _initializeTask;

        /// <summary>
        /// <para> Initializes a new instance of the <see cref="AndroidAppsFlyer"/> class. </para>
        /// </summary>
        /// <param name="activity"> The instance of <see cref="Activity"/>. </param>
        /// <param name="settings"> Instance of <see cref="AndroidAppsFlyerSettings"/>. </param>
        public AndroidAppsFlyer(
            Activity activity,
            AndroidAppsFlyerSettings settings)
        {
            _activity = activity;
            _settings = settings;
        }

        /// <summary>
        /// <para> Runs asynchronous initialization of all underlying services. </para>
        /// This method won't get executed twice even if called second time.
        /// </summary>
        /// <returns> An awaitable task. </returns>
        public Task Initialize()
        {
            // The first call stores the task and every later call returns that same task, so the
            // SDK setup and SendTracking run once per instance, whether the first run succeeded or
            // not.
            return _initializeTask = _initializeTask ?? InitializeOnce();
        }

        /// <summary>
        /// <para> Gets AppsFlyerId. </para>
        /// </summary>
        public string AppsFlyerId
        {
            get
            {
                // Read from the SDK on every access, never cached here.
                return AppsFlyerLib.GetAppsFlyerUID(_activity);
            }
        }

        /// <summary>
        /// <para> Initializes underlying services. Guaranteed to be executed only one. </para>
        /// </summary>
        /// <returns> Awaitable task.</returns>
        private Task InitializeOnce()
        {
            // Runs on a thread-pool task, so the caller is not blocked while the SDK is
            // configured.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    Log.Info("Send tracking...");
                    // Key, user id and collection flags are set before the listener is registered
                    // and SendTracking is called, so the first tracking call already carries them.
                    AppsFlyerLib.SetAppsFlyerKey(_settings.AppsFlyerKey);
                    AppsFlyerLib.AppUserId = _settings.CustomerUserId;
                    AppsFlyerLib.SetCollectIMEI(_settings.SendIMEI);
                    AppsFlyerLib.SetCollectAndroidID(_settings.SendAndroidId);
                    AppsFlyerLib.RegisterConversionListener(_activity, new AppsFlyerConversionListener());
                    AppsFlyerLib.SendTracking(_activity);
                    Log.Info("Send tracking completed.");
                }
                catch (Exception ex)
                {
                    // Failures are only logged. The task still completes normally, and since it is
                    // cached, Initialize never retries.
                    Log.Error("Send tracking failed.", ex);
                }
            });
        }
    }
}
