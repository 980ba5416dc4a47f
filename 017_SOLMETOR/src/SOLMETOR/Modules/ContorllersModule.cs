/*
 * Registers controllers, commands and supporting services on an Autofac container builder.
 * Controller and command types are found by scanning the assembly that holds the root controller
 * for types assignable to ControllerBase or CommandBase. Controllers carrying the
 * skip-registration attribute are left out of that scan. Scanned types are exposed as themselves
 * and as every interface they implement. Lifetimes differ by registration: one per lifetime scope,
 * one for the whole container, one per lobby-screen scope, or a new instance on each resolve.
 * Externally owned components are never disposed by the container.
 */
using System.Linq;
using System.Reflection;
using Autofac;
using SF.Common;
using SF.Common.Controllers.Infra;

namespace SOLMETOR.Modules
{
    public static class ContorllersModule
    {
        public static void Load(ContainerBuilder builder)
        {
            builder.RegisterType<SOLMETOR.Controllers.Machine.MachineScreenController>().InstancePerLifetimeScope();
            // The root controller can be resolved only as the shared RootController type, not as
            // itself, and the container does not dispose it.
            builder.RegisterType<ClassicVegasSlotsRootController>().As<BRITEVEX.Arena.Init.RootController>().ExternallyOwned();


            // Controllers
            builder.RegisterTypes(typeof(ClassicVegasSlotsRootController).GetTypeInfo().Assembly.DefinedTypes
                .Where(t => typeof(ControllerBase).GetTypeInfo().IsAssignableFrom(t) &&
                    t.GetCustomAttribute<SOLMETOR.LobbyScreen.SkipAutoRegistrationAttribute>() == null)
                .Select(t => t.AsType()).ToArray())
                .AsImplementedInterfaces()
                .AsSelf()
                .ExternallyOwned();

            // Commands
            builder.RegisterTypes(typeof(ClassicVegasSlotsRootController).GetTypeInfo().Assembly.DefinedTypes
                .Where(t => typeof(CommandBase).GetTypeInfo().IsAssignableFrom(t))
                .Select(t => t.AsType()).ToArray())
                .AsImplementedInterfaces()
                .AsSelf()
                .ExternallyOwned();


            // A single resolver for the whole container, built from the assembly of the main game
            // type.
            builder.Register(c => new RemoteResourceTypeResolver(typeof(ClassicVegasSlotsGame).GetTypeInfo().Assembly))
                .SingleInstance();

            builder.RegisterType<RoomFeaturePathHelper>().InstancePerLifetimeScope();

            builder.RegisterType<BRITEVEX.Shared.ScreensManager>().InstancePerLifetimeScope();
            // Registrations with no lifetime call hand out a new instance on every resolve.
            builder.RegisterType<BRITEVEX.Arena.Arena.FriendsAndGifts.Views.DoubleOrNothingProcedure>();
            builder.RegisterType<SF.Common.UI.Sound.SoundController>();

            builder.RegisterType<SOLMETOR.Slots.Core.BonusGameExecutableApi>();
            builder.RegisterType<SOLMETOR.Slots.Core.BonusGameUI>();

            builder.RegisterType<SOLMETOR.Areas.Machine.Components.ComponentFactory>();

            // Registered both as itself and as the shared machine table interface, and both resolve
            // to the same instance within one lifetime scope.
            builder.RegisterType<VDS.Areas.MachineScreen.MachineTable>()
                .AsSelf()
                .As<BRITEVEX.Shared.Common.IMachineTable>()
                .InstancePerLifetimeScope();

            builder.RegisterType<SOLMETOR.Controllers.Slot.SlotPreloaderStrategy>();

            builder.RegisterType<SOLMETOR.LobbyScreen.UpdateLobbyCommand>().SingleInstance();

            // Resolvable only inside a lifetime scope tagged LobbyScreen or one nested in it, with
            // one instance shared per such scope; resolving it elsewhere fails.
            builder.RegisterType<VDS.Areas.LobbyScreen.HourlyBonusWidgetController>().InstancePerMatchingLifetimeScope(BRITEVEX.Shared.GameScope.LobbyScreen);


            // Externally owned, so whoever resolves this controller must dispose it.
            builder.RegisterType<SOLMETOR.Areas.MachineScreen.LevelUp.AquirePermissionController>().ExternallyOwned();

            builder.RegisterType<UI.UISoundController>()
                .InstancePerLifetimeScope();

            builder.RegisterType<Areas.EventTheme.EventThemeService>().SingleInstance();

            builder.RegisterType<LobbyScreen.LobbyController>().InstancePerLifetimeScope();

            // Like the hourly bonus widget, this is tied to the lobby-screen scope and shared
            // within it.
            builder.RegisterType<SOLMETOR.Arena.AuthAliveController>()
                .InstancePerMatchingLifetimeScope(BRITEVEX.Shared.GameScope.LobbyScreen);
        }
    }


}
