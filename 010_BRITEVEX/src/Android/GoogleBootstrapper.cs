/*
 * Android Google Play bootstrapper that adds platform services to the container after awaiting the
 * base registrations. It registers device, id, marketplace, full-screen and platform-option
 * services, an ad-tracking stub and a push-notification service chosen from dynamic config when
 * first resolved. The Google payments module is registered last. The activity is kept so that the
 * Galmeria notification service can be built with it.
 */
using System;
using Android.App;
using Autofac;
using DynamicConfig;
using InAppPurchases.GooglePlay;
using SF.Common.Env;
using BRITEVEX.Android.Galmeria;
using BRITEVEX.Android.BootstrapperModules;
using BRITEVEX.Android.Common;
using BRITEVEX.Android.Payments;
using BRITEVEX.Arena;
using BRITEVEX.Arena.BootstrapperModules;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Deeplinking;
using BRITEVEX.Shared.Notifications;
using BRITEVEX.Shared.OneSignal;
using BRITEVEX.Shared.Payments.Service;
using BRITEVEX.Shared.Settings;
using SOLMETOR.LobbyScreen;
using XLog;

namespace BRITEVEX.Android
{
	public class GoogleBootstrapper : AndroidBootstrapperBase
	{
		private readonly MainActivity _activity;
		private static readonly Logger Log = LogManager.Default.GetLogger("GoogleBootstrapper");

		public GoogleBootstrapper(MainActivity activity)
			: base(activity)
		{
			_activity = activity;
		}

		protected override async System.Threading.Tasks.Task RegisterGlobalServices(ContainerBuilder builder)
		{
			await base.RegisterGlobalServices(builder);

			builder.RegisterType<AndroidIdService>().As<IIdService>().SingleInstance();
			builder.RegisterType<GoogleDeviceInfo>().As<AndroidDeviceInfo>().As<IDeviceInfo>().SingleInstance();
			// No SingleInstance here, so Autofac builds a new marketplace object on every resolve;
			// the same holds for the platform options below.
			builder.RegisterType<GoogleApplicationMarketplace>().As<IApplicationMarketplace>();
			builder.RegisterType<AndroidFullScreen>().As<IFullScreen>().SingleInstance();
			builder.RegisterType<GoogleRenvatraPlatformOptions>().As<IRenvatraPlatformOptions>();

			// Built once per container; whatever the config holds, the result is an AdxStub.
			builder.Register<IAdx>(ctx =>
			{
				bool adxEnabled;
				ctx.Resolve<IDynamicConfig>().TryGet("adx:enabled", out adxEnabled);

				return new AdxStub();
			}).SingleInstance();

			builder.RegisterType<GalmeriaSettings>().SingleInstance();
			builder.RegisterType<OneSignalSettings>().SingleInstance();

			// NOTE: setup OneSignal push-notification service
			builder.Register<INotificationService>(ctx =>
			{
				try
				{
					var oneSignalSettings = ctx.Resolve<OneSignalSettings>();

					bool useOneSignal;
					// A missing or unparsable key counts as false, so Galmeria is the default
					// provider.
					if (ctx.Resolve<IDynamicConfig>().TryGet("push_notifications:use_one_signal", out useOneSignal) && useOneSignal)
					{
						var oneSignal = new OneSignalService(
							Game.Platform.GameThreadEnvironment, oneSignalSettings,
							ctx.Resolve<ApplicationSettingsProvider>(),
							ctx.Resolve<IDeviceInfo>(),
							ctx.Resolve<DeeplinkingService>()
						);

						oneSignal.OnRegisteredForPushNotifications += () => {};
						oneSignal.OnUnregisteredFromPushNotifications += () => {};

						// Each coupon that arrives through a push is passed straight back to the
						// same service's ProcessCoupon.
						oneSignal.OnCouponRecieved += coupon =>
						{
							oneSignal.ProcessCoupon(coupon, false);
						};

						return oneSignal;
					}

					// NOTE: just be sure that OneSignal push-service is unregistered
					OneSignalService.Unregister(oneSignalSettings.SdkKey, oneSignalSettings.GoogleId);

					// Galmeria service
					return new AndroidGalmeriaService(_activity,
						ctx.Resolve<GalmeriaSettings>(),
						_activity.EventAggregator, Game.EventAggregator,
						ctx.Resolve<IDeviceInfo>(),
						ctx.Resolve<DeeplinkingService>()
					);
				}
				catch (Exception)
				{
					return new NotificationServiceStub();
				}
			}).SingleInstance();

			// Registered after every service above.
			builder.RegisterModule(new GooglePaymentsModule());
		}
	}
}
