/*
 * Autofac module that registers payment services, most of them once per scope tagged
 * GameScope.Authenticated. Each authenticated session therefore gets its own payment system, flow,
 * popups, settings and recovery objects, and resolving them outside such a scope fails. Only the
 * recovery settings are shared across the whole container.
 */
using Autofac;
using DynamicConfig;
using InAppPurchases;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Payments.Controller;
using BRITEVEX.Shared.Payments.Service;

namespace BRITEVEX.Arena.BootstrapperModules
{
    public class PaymentsModule : Module
    {

        protected override void Load( ContainerBuilder builder )
        {
            builder.RegisterType<PaymentRecoveryService>().InstancePerMatchingLifetimeScope( GameScope.Authenticated );

            // The monitor's key-value storage sits in a per-user subdirectory of the game
            // directory, so user id 42 gives "Payments_42" and recovery data of different users
            // stays apart.
            builder.Register( ctx => new PaymentRecoverMonitor(
                ctx.Resolve<IPaymentService<PaymentExtra>>(),
                ctx.Resolve<Core.Settings.IKeyValueStorage>( new TypedParameter( typeof ( Core.Storage.IDirectory ), ctx.ResolveNamed<Core.Storage.IDirectory>( "GameDirectory" ).Subdirectory( "Payments_" + ctx.Resolve<BRITEVEX.Shared.Common.Model.GameSession>().Session.UserId ) ) ),
                ctx.Resolve<BRITEVEX.Shared.Analytics.RenvatraAnalytics>() ) ).InstancePerMatchingLifetimeScope( GameScope.Authenticated );

            builder.RegisterType<PaymentSystem>().InstancePerMatchingLifetimeScope( GameScope.Authenticated );
            builder.RegisterType<PaymentFlow>().InstancePerMatchingLifetimeScope( GameScope.Authenticated );
            builder.RegisterType<PaymentSettings>().AsSelf().InstancePerMatchingLifetimeScope( GameScope.Authenticated );
            builder.RegisterType<PaymentPopups>().InstancePerMatchingLifetimeScope( GameScope.Authenticated );

            // Both config values are read once, on first resolution, and kept for the container's
            // lifetime.
            builder.Register( c => new PaymentRecoverySettings( c.Resolve<IDynamicConfig>().Get<bool>( "payments:continuous_recovery_enabled" ), c.Resolve<IDynamicConfig>().Get<int>( "payments:continuous_recovery_interval" ) ) ).SingleInstance();
        }
    }
}
