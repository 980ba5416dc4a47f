/*
 * Concrete game type that passes the platform, exit handler and bootstrapper to TelraniaSlotsGame
 * and supplies its abstract hooks.
 */
using System.Reactive;
using Autofac;
using Core;
using Evtero;
using Evtero.Components;
using Evtero.Ext;
using Evtero.Platform;
using Evtero.Scene.V2;
using RemoteResources;
using SF.Common;
using SF.Common.EventStreaming;
using SF.Common.Resources;
using SF.Common.Screen;
using BRITEVEX.Arena.Init;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Deeplinking;
using BRITEVEX.Shared.Settings;
using Game = Evtero.Game;

namespace BRITEVEX.Arena
{
    public class RenvatraGame : TelraniaSlotsGame
    {
        private RootController _rootController;

        public RenvatraGame(IPlatform platform, IApplicationExit applicationExit, BootstrapperBase bootstrapper)
            : base(platform, applicationExit, bootstrapper)
        {
        }

        public override void RegisterGameModules(ContainerBuilder builder)
        {
        }

        protected override void Start()
        {
        }

        protected override void Stop()
        {
        }

        protected override IResourceManager CreateResourceManager()
        {
            return null;
        }

        /// <summary>
        /// MakeSplash returns early on a null splash, so with this override no splash component is
        /// added or tracked.
        /// </summary>
        protected override Splash CreateSplash()
        {
            return null;
        }
    }
}
