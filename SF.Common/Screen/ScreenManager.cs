using System;
using Evtero;
using Evtero.Platform;

namespace SF.Common.Screen
{
    public enum GameOrientation
    {
        Single,
    }

    /// <summary>
    /// The game's coordinate system: the chosen proportion at the resources' height. It is worked
    /// out again when the display mode changes, and ProjectionChanged tells of the new one.
    /// </summary>
    public class ScreenManager
    {
        private readonly ScreenSettings _screenSettings;
        private readonly int _coordinateSystemHeight;

        public event Action<RectangleF> ProjectionChanged = r => { };

        public ScreenManager(IGameView gameView, ScreenSettings screenSettings, int coordinateSystemHeight)
        {
            _screenSettings = screenSettings;
            _coordinateSystemHeight = coordinateSystemHeight;
            Orientation = GameOrientation.Single;
            Update(gameView.CurrentDisplayMode);
            gameView.DisplayModeChange += OnDisplayModeChange;
        }

        public GameOrientation Orientation { get; }

        public Size NormalizedScreenSize { get; private set; }

        public Rectangle CoordinateSystem { get; private set; }

        private void OnDisplayModeChange(DisplayMode mode)
        {
            Update(mode);
            ProjectionChanged(new RectangleF(0, 0, CoordinateSystem.Width, CoordinateSystem.Height));
        }

        private void Update(DisplayMode mode)
        {
            var ratio = _screenSettings.ScreenRatio;
            var width = _coordinateSystemHeight * ratio.Width / ratio.Height;
            NormalizedScreenSize = new Size(width, _coordinateSystemHeight);
            CoordinateSystem = new Rectangle(0, 0, width, _coordinateSystemHeight);
        }
    }
}
