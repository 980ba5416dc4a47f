namespace BRITEVEX.Arena
{
    using Autofac;
    using Autofac.Builder;

    using BRITEVEX.Shared.API.Model.Lobby;
    using BRITEVEX.Shared.Common.Model;

    using System;

    using XLog;

    /// <summary>
    /// Autofac container extensions.
    /// </summary>
    public static class AutofacExtensions
    {
        /// <summary>
        /// Registers the specified action within container.
        /// </summary>
        /// <param name="context">Container.</param>
        /// <param name="regAction">Registration action.</param>
        public static void Register(this IComponentContext context, Action<ContainerBuilder> regAction)
        {
            var builder = new ContainerBuilder();
            // Registrations go into a fresh builder, then are merged into the existing registry
            // below.
            regAction(builder);
            // This changes the live registry, so later resolves from the context see the new
            // components.
            builder.Update(context.ComponentRegistry);
        }

        /// <summary>
        /// Registers the based on feature.
        /// </summary>
        /// <returns>The based on feature.</returns>
        /// <param name="builder">Builder.</param>
        /// <param name="feature">Feature.</param>
        /// <typeparam name="T">Registration base type parameter.</typeparam>
        /// <typeparam name="TEnabled">Enabled type parameter.</typeparam>
        /// <typeparam name="TDisabled">Disabled type parameter.</typeparam>
        public static IRegistrationBuilder<T, SimpleActivatorData, SingleRegistrationStyle> RegisterBasedOnFeature<T, TEnabled, TDisabled>(this ContainerBuilder builder, GameFeature feature) where TEnabled : T where TDisabled : T
        {
            // Both concrete types are registered so the delegate below can resolve them;
            // ExternallyOwned means the container never disposes these instances.
            builder.RegisterType<TEnabled>().ExternallyOwned();
            builder.RegisterType<TDisabled>().ExternallyOwned();
            // The flag is read on every resolve of T, not at registration, so a GameSession must
            // be resolvable by then and a flag change affects later resolves.
            return builder.Register<T>(ctx => ctx.Resolve<GameSession>().IsFeatureEnabled(feature) ? (T)ctx.Resolve<TEnabled>() : (T)ctx.Resolve<TDisabled>());
        }

        /// <summary>
        /// Registers the based on condition.
        /// </summary>
        /// <returns>The based on condition.</returns>
        /// <param name="builder">Builder.</param>
        /// <param name="condition">Condition.</param>
        /// <typeparam name="T">Resolving type parameter.</typeparam>
        /// <typeparam name="TTrue">The 1st type parameter.</typeparam>
        /// <typeparam name="TFalse">The 2nd type parameter.</typeparam>
        public static IRegistrationBuilder<T, SimpleActivatorData, SingleRegistrationStyle> RegisterBasedOnCondition<T, TTrue, TFalse>(this ContainerBuilder builder, Func<IComponentContext, bool> condition) where TTrue : T where TFalse : T
        {
            // Both branch types are registered so either can be resolved; the container never
            // disposes them.
            builder.RegisterType<TTrue>().ExternallyOwned();
            builder.RegisterType<TFalse>().ExternallyOwned();
            return builder.Register<T>(ctx =>
                {
                    // Stays false when the condition throws, so a failing condition resolves
                    // TFalse instead of failing the whole resolve.
                    bool result = false;
                    try
                    {
                        result = condition(ctx);
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and swallowed rather than rethrown.
                        LogManager.Default.GetLogger(nameof(AutofacExtensions)).Error(ex.ToString());
                    }

                    return result ? (T)ctx.Resolve<TTrue>() : (T)ctx.Resolve<TFalse>();
                });
        }
    }
}
