/*
 * Registers the Google Play payment stack in the Autofac container on top of the base payments
 * module. The payment context, observer, extra provider, billing service and purchase service are
 * created once for the whole container. The payment service, factory, storage and verifier are
 * created once per Authenticated lifetime scope. Storage is built inside that scope from the
 * current session's user id, so it depends on GameSession being resolvable there.
 */
using Autofac;
using Core.Settings;
using Core.Storage;
using InAppPurchases;
using InAppPurchases.GooglePlay;
using BRITEVEX.GooglePlay;
using BRITEVEX.Android.Payments;
using BRITEVEX.Arena.BootstrapperModules;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Payments.Model;
using BRITEVEX.Shared.Payments.Service;

namespace BRITEVEX.Android.BootstrapperModules
{
	public class GooglePaymentsModule : PaymentsModule
	{
		protected override void Load(ContainerBuilder builder)
		{
			// Base registrations come first; Autofac treats the last registration of a service as
			// its default, so any service the base module also registers is overridden by the ones
			// below.
			base.Load(builder);

			builder.Register(
				(c) => new PaymentContext<GooglePlayPurchase, PaymentExtra>())
				.AsSelf()
				.SingleInstance();

			// A single registration with three As calls, so one shared observer instance answers
			// for all three interfaces.
			builder.Register(c => new GooglePlayPurchaseObserver())
				.As<IGooglePlayPurchaseObserver>()
				.As<IVerifyPurchaseObserver<GooglePlayPurchase, PaymentExtra>>()
				.As<IPaymentObserver<GooglePlayPurchase, PaymentExtra>>()
				.SingleInstance();

			builder.RegisterType<GooglePlayExtraProvider>()
				.As<IGooglePlayExtraProvider<PaymentExtra>>()
				.SingleInstance();

			builder.RegisterType<GooglePlayBillingService>().AsSelf().SingleInstance();

			builder.RegisterType<GooglePlayPurchaseService<PaymentExtra>>()
				.As<IPurchaseService<GooglePlayPurchase, PaymentExtra>>()
				.SingleInstance();

			// Payment services are created once per Authenticated lifetime scope and dropped with it;
			// resolving them outside that scope throws.
			builder.RegisterType<PaymentService<GooglePlayPurchase, PaymentExtra>>()
				.As<IPaymentService<PaymentExtra>>().As<IPaymentService>()
				.InstancePerMatchingLifetimeScope(GameScope.Authenticated);

			builder.RegisterType<PaymentFactory<GooglePlayPurchase>>()
				.As<IPaymentFactory<GooglePlayPurchase, PaymentExtra>>()
				.InstancePerMatchingLifetimeScope(GameScope.Authenticated);

			// Each user gets a separate key-value directory, e.g. user id 42 gives "Payments_42"
			// under the named "GameDirectory"; the TypedParameter supplies that directory as the
			// storage's IDirectory argument.
			builder.Register(ctx =>
				new PaymentStorage<GooglePlayPurchase>(
					ctx.Resolve<IKeyValueStorage>(
						new TypedParameter(typeof (IDirectory),
							ctx.ResolveNamed<IDirectory>("GameDirectory")
							   .Subdirectory("Payments_" + ctx.Resolve<GameSession>().Session.UserId)))))
				.As<IPaymentStorage<GooglePlayPurchase, PaymentExtra>>()
				.InstancePerMatchingLifetimeScope(GameScope.Authenticated);

			builder.RegisterType<PaymentVerifier<GooglePlayPurchase>>()
				.As<IPaymentVerifier<GooglePlayPurchase, PaymentExtra>>()
				.InstancePerMatchingLifetimeScope(GameScope.Authenticated);
		}
	}
}
