/*
 * Registers the classic slots client's types with an Autofac container builder. The resource cache
 * and overlay factories are singletons. The UI controllers and factories are exposed through their
 * implemented interfaces with Autofac's default lifetime, a new instance per resolve. The
 * share-gift and age-gate controllers are bound to their base types and are externally owned, so
 * the container never disposes them. Cooldown settings are built from dynamic config each time
 * they are resolved, with fallback values for missing keys.
 */
using Autofac;
using SOLMETOR.Areas.LobbyScreen;
using SOLMETOR.Areas.Settings;
using SOLMETOR.Areas.TopPanel.FeatureWidget;
using SOLMETOR.Controllers.Game;
using SOLMETOR.Controllers.Slot;
using SOLMETOR.LobbyScreen;
using SOLMETOR.UI;
using DynamicConfig;
using SF.Common.UI;
using BRITEVEX.Arena.Arena.AgeGate;
using BRITEVEX.Arena.Load;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Controller;
using BRITEVEX.Shared.Settings;
using VDS.Core.Cooldown;
using UI.Common;

namespace SOLMETOR.Modules
{
	public static class ClassicVegasSlotsModule
	{
		public static void Load(ContainerBuilder builder)
		{
			builder.RegisterType<MachineResourceFactoryCache>().SingleInstance();

			// Consumers asking for IOverlayFactory get the spinner factory. The invisible factory
			// can only be resolved as its own type.
			builder.RegisterType<SpinnerOverlayFactory<Preloader>>().As<IOverlayFactory>().SingleInstance();
			builder.RegisterType<InvisibleOverlayFactory>().AsSelf().SingleInstance();

			//Special case, should be defined for externally owned controller
			builder.RegisterType<LoadJob>();

			builder.RegisterType<SOLMETORLoginControllerUI>().AsImplementedInterfaces();
			builder.RegisterType<SOLMETORSocialNetworkLoginControllerUI>().AsImplementedInterfaces();
			builder.RegisterType<SOLMETORLoadingUI>().AsImplementedInterfaces();
			builder.RegisterType<SOLMETORErrorsUIFactory>().AsImplementedInterfaces();
			builder.RegisterType<SOLMETORPaymentsUIFactory>().AsImplementedInterfaces();
			builder.RegisterType<SOLMETORPersonalOfferUIFactory>().AsImplementedInterfaces();
			builder.RegisterType<SOLMETORMachinesUIFactory>().AsImplementedInterfaces();
			builder.RegisterType<SOLMETORGenericPopupControllerUI>().AsImplementedInterfaces();
			builder.RegisterType<SOLMETORGiftsPopupControllerUI>().AsImplementedInterfaces();
			builder.RegisterType<SOLMETORUnderMaintanancePopupControllerUI>().AsImplementedInterfaces();
			builder.RegisterType<SOLMETORUpdatePopupControllerUI>().AsImplementedInterfaces();
			builder.RegisterType<SOLMETORCouponUIFactory>().AsImplementedInterfaces();

			// ExternallyOwned means Autofac does not dispose these instances when their scope
			// ends; whoever resolves them has to.
			builder.RegisterType<SOLMETORShareGiftController>().As<ShareGiftController>().ExternallyOwned();
			builder.RegisterType<SOLMETORAgeGateController>().As<AgeGateControllerBase>().ExternallyOwned();

			// These resolve once per lifetime scope tagged GameScope.Authenticated and fail to resolve
			// outside one.
			builder.RegisterType<BannerFactory>().InstancePerMatchingLifetimeScope(GameScope.Authenticated);
			// This registration sits among the authenticated-scope ones but sets no lifetime, so
			// each resolve of AppSettings or ClassicAppSettings creates a new instance and works
			// outside such a scope.
			builder.RegisterType<ClassicAppSettings>().As<AppSettings>().AsSelf();

			builder.RegisterType<FeatureWidget>().InstancePerMatchingLifetimeScope(GameScope.Authenticated);
			builder.RegisterType<ClassicExecutionStrategies>();

			// IPiggyUpdater gives a fresh command per resolve, while the top-panel controller
			// below is shared within an authenticated scope.
			builder.RegisterType<UpdatePiggyCommand>().As<IPiggyUpdater>();
			builder.RegisterType<PiggyTopPanelController>().InstancePerMatchingLifetimeScope(GameScope.Authenticated);
			builder.RegisterType<TooltipNotificationController>().InstancePerMatchingLifetimeScope(GameScope.Authenticated);
			// Registered twice: once as itself and once below as ICustomSoundModel. The two
			// registrations give separate instances within an authenticated scope.
			builder.RegisterType<LobbyCustomBgSound>().InstancePerMatchingLifetimeScope(GameScope.Authenticated);

			//Cooldown
			builder.Register(c =>
			{
				IDynamicConfig config = c.Resolve<IDynamicConfig>();

				double backToLobbyCd;
				// TryGet fails when the key is absent, and the value then falls back to 5.
				if (!config.TryGet("cooldown:back_to_lobby", out backToLobbyCd))
				{
					backToLobbyCd = 5;
				}

				double notEnoughFundsCd;
				if (!config.TryGet("cooldown:not_enough_funds", out notEnoughFundsCd))
				{
					notEnoughFundsCd = 5;
				}

				// Each resolve builds new settings, because this registration sets no lifetime.
				// With neither config key present, BackToLobby and NotEnoughFunds both get 5.
				var settings = new CooldownSettings<TriggerType>();
				settings.Register(TriggerType.BackToLobby, backToLobbyCd);
				settings.Register(TriggerType.NotEnoughFunds, notEnoughFundsCd);
				return settings;
			});

			builder.RegisterType<LobbyCustomBgSound>().As<ICustomSoundModel<LobbySound>>().InstancePerMatchingLifetimeScope(GameScope.Authenticated);
		}
	}
}
