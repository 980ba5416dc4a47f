using System;
using Evtero;
using Evtero.Events;
using Evtero.Platform;
using SF.Common.EventStreaming;
using SF.Common.Resources;
using SF.Common.Screen;

namespace SF.Common
{
    /// <summary>
    /// The game with the framework's services: resources, screen, scene root, back-key stack,
    /// event streaming and the touch translator that feeds the scene.
    /// </summary>
    public abstract class SlotsGame : Game
    {
        protected SlotsGame(IPlatform platform) : base(platform)
        {
            GameCreateTime = DateTime.Now;
            NavigationStack = new NavigationStack();
            EventStreaming = new EventStreaming.EventStreaming();
        }

        public DateTime GameCreateTime { get; }

        public IResourceManager ResourceManager { get; private set; }

        public Navigator Navigator { get; private set; }

        public NavigationStack NavigationStack { get; }

        public ScreenSettings ScreenSettings { get; private set; }

        public ScreenManager ScreenManager { get; private set; }

        public IEventStreaming EventStreaming { get; }

        public SlotsTouchTranslator TouchTranslator { get; private set; }

        protected abstract IResourceManager CreateResourceManager();

        protected override void OnInitialize()
        {
            var mode = Platform.GameView.CurrentDisplayMode;
            ScreenSettings = new ScreenSettings(mode.Width, mode.Height);
            ResourceManager = CreateResourceManager();
            ScreenManager = new ScreenManager(Platform.GameView, ScreenSettings, ResourceManager.CoordinateSystemHeight);
            Navigator = new Navigator(this);
            AddComponent(Navigator.Root);
            var system = ScreenManager.CoordinateSystem;
            TouchTranslator = new SlotsTouchTranslator(Platform.TouchPanel, new RectangleF(system.X, system.Y, system.Width, system.Height), new Evtero.Graphics.ViewPort(0, 0, mode.Width, mode.Height));
            TouchTranslator.Translated += OnTranslated;
        }

        protected virtual void OnTranslated(Event @event)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (TouchTranslator != null)
                {
                    TouchTranslator.Translated -= OnTranslated;
                    TouchTranslator.Dispose();
                }
                ResourceManager?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
