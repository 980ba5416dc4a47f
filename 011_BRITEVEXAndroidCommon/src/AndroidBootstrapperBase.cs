using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Autofac;
using Core;
using Core.Device.Sensors;
using Core.Network;
using Core.Storage;
using DynamicConfig;
using Facebook.Common;
using Facebook.XA;
using InAppPurchases.Android.Common;
using SF.Common.Device;
using SF.Common.Env;
using SF.Common.Network;
using SF.Common.OgOmg;
using SF.Common.Shared;
using BRITEVEX.Android.Common.AppsFlyer;
using BRITEVEX.Android.Common.FbEvent;
using BRITEVEX.Android.Common.Notifications;
using BRITEVEX.Android.Common.Sensors;
using BRITEVEX.Android.Common.TRS;
using BRITEVEX.Arena;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.AppsFlyer;
using BRITEVEX.Shared.Analytics.FbEvent;
using BRITEVEX.Shared.FbAppChecker;
using BRITEVEX.Shared.Notifications;
using BRITEVEX.Shared.RemoteResources;
using BRITEVEX.Shared.TotalRewardsSocial.Communicator;

namespace BRITEVEX.Android.Common
{
    /// <summary>
    /// Registers the activity and the Android implementations of the platform services, and the
    /// named storage directories, all under the app's files folder.
    /// </summary>
    public abstract class AndroidBootstrapperBase : BootstrapperBase
    {
        private readonly MainActivity _activity;

        protected AndroidBootstrapperBase(MainActivity activity)
        {
            _activity = activity;
        }

        protected override async Task RegisterGlobalServices(ContainerBuilder builder)
        {
            await base.RegisterGlobalServices(builder);

            builder.RegisterInstance(_activity).As<MainActivity>().As<Activity>().As<Context>().As<IActivity>().As<Facebook.XA.IActivityLifecycle>().ExternallyOwned();

            var gameDirectory = new XStorage().OpenDirectory(_activity.FilesDir.AbsolutePath);
            builder.RegisterInstance(gameDirectory).Named<IDirectory>("GameDirectory");
            foreach (var name in new[] { "SettingsDirectory", "SecureSettingsDirectory", "ImageCacheDirectory", "GameIconsSettingsDirectory", "RemoteResourcesDirectory", "RemoteResourcesOverrideDirectory", "RemoteResourcesSettingsDirectory", "RemoteAssetsDirectory", "RemoteAssetsSettingsDirectory" })
            {
                builder.RegisterInstance(gameDirectory.Subdirectory(name.Substring(0, name.Length - "Directory".Length))).Named<IDirectory>(name);
            }

            builder.RegisterType<AndroidConnectionManager>().As<INetworkConnectionManager>().SingleInstance();
            builder.RegisterType<AndroidProxyConfigurator>().As<IProxyConfigurator>().SingleInstance();
            builder.Register(ctx =>
            {
                string trackingId;
                ctx.Resolve<IDynamicConfig>().TryGet(ConfigConstants.Other_GaTrackingId, out trackingId);
                return new AndroidGoogleAnalytics(_activity, trackingId, ctx.Resolve<AndroidDeviceInfo>().VendorType);
            }).As<IGoogleAnalytics>().SingleInstance();
            builder.RegisterType<AndroidVibrationService>().As<IVibrationService>().SingleInstance();

            AndroidFacebookV4.Initialize(_activity);
            builder.Register(ctx =>
            {
                var config = ctx.Resolve<IDynamicConfig>();
                string appId, appNamespace;
                config.TryGet(ConfigConstants.StageData_FacebookAppId, out appId);
                config.TryGet(ConfigConstants.StageData_FacebookNamespace, out appNamespace);
                return new FacebookSettings(appId, appNamespace, TimeSpan.FromSeconds(30), 5000);
            }).SingleInstance();
            builder.RegisterType<AndroidFacebookApiV4>().As<IFacebookApi>().SingleInstance();
            builder.RegisterType<AndroidFacebookV4>().As<IFacebook>().SingleInstance();
            builder.RegisterType<AndroidFbSession>().As<IFbSession>().SingleInstance();
            builder.RegisterType<AndroidFbAppChecker>().As<IFacebookAppChecker>().SingleInstance();
            builder.RegisterType<AndroidFbEventLogger>().As<IFbEventLogger>().SingleInstance();

            builder.RegisterType<AndroidAppsFlyerSettings>().AsSelf().As<AppsFlyerSettings>().SingleInstance();
            builder.RegisterType<AndroidAppsFlyer>().As<IAppsFlyer>().SingleInstance();
            builder.Register(ctx => new AccelerometerFactory(_activity, ctx.Resolve<RootEventAggregator>(), Game.Platform.MainThreadEnvironment)).As<IAccelerometerFactory>().SingleInstance();
            builder.RegisterType<AndroidTextCommunicator>().As<ITextCommunicator>().SingleInstance();
            builder.RegisterType<AndroidBrowser>().As<IBrowser>().SingleInstance();
            builder.RegisterType<AndroidNotificationConfig>().As<INotificationConfig>().SingleInstance();
            builder.RegisterType<AndroidNotificationProcessor>().As<INotificationProcessor>().SingleInstance();
            builder.RegisterType<AndroidOneReward>().As<IOneReward>().SingleInstance();
            builder.RegisterType<AesHelper>().As<IAesHelper>().SingleInstance();
            builder.RegisterType<AndroidRemoteResourcesConfig>().As<IRemoteResourcesConfig>();
        }
    }
}
