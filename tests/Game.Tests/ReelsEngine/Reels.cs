using System;
using System.Collections.Generic;
using System.Diagnostics;
using Evtero;
using Evtero.Graphics;
using Evtero.Platform.Null;
using Evtero.Scene.V2;
using Game.Tests.Evtero;
using ReelsEngine;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.Lines;
using ReelsEngine.ReelsSceneObjects;

namespace Game.Tests.ReelsEngine
{
    /// <summary>
    /// Three reels of four 100 px symbols (three rows shown) on the engine's null platform, run in
    /// fixed frames of 1/60 s.
    /// </summary>
    internal sealed class Reels : IDisposable, IReelsConfig, IIconModel, IReelSoundModel, ISpinConfig
    {
        public const int FrameMs = 1000 / 60;
        public readonly NullPlatform Platform = NullPlatformTests.Platform();
        public readonly global::Evtero.Game Game;
        public readonly ReelEngine Engine;
        public readonly LinesObject Lines = new LinesObject();
        public readonly DefaultLineModel LineModel;
        public int Frames;

        public Reels()
        {
            Game = new NullPlatformTests.TestGame(Platform) { IsFixedTimeStep = true };
            var strip = new List<int> { 7, 8, 9, 7, 8, 9 };
            var enumerator = new SymbolEnumerator(3, 4, new Symbol[0], reel => 9);
            enumerator.SetSpinedReels(new List<List<int>> { strip, strip, strip });
            Engine = new ReelEngine(Game, new IconsObject(), new IconsObject(), this, this, enumerator);
            Engine.Initialize();
            Engine.Configure();
            // One pay line through the middle row, and a box around each of the nine shown cells.
            var boxes = new List<PolylineData>();
            for (var cell = 0; cell < 9; cell++)
                boxes.Add(Box(cell % 3 * 100, cell / 3 * 100));
            LineModel = new DefaultLineModel(new PolylineSheet(Line(new Vector2D(0, 150), new Vector2D(300, 150))), new PolylineSheet(boxes.ToArray()), new PolylineSheet(), 2);
        }

        public void Frame()
        {
            ((NullGameView)Platform.GameView).RunOneFrame();
            Engine.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(FrameMs)));
            Frames++;
        }

        public bool RunUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(10))
                Frame();
            return done();
        }

        public int[] Shown(int reel)
        {
            return new[] { Engine.GetStopedIconIndex(reel, 0), Engine.GetStopedIconIndex(reel, 1), Engine.GetStopedIconIndex(reel, 2) };
        }

        public void Dispose()
        {
            Engine.Dispose();
            Game.Dispose();
            Platform.Dispose();
        }

        private static PolylineData Line(params Vector2D[] points)
        {
            return new PolylineData(Array.ConvertAll(points, p => new PolylineDataItem(p)));
        }

        private static PolylineData Box(float x, float y)
        {
            return Line(new Vector2D(x, y), new Vector2D(x + 100, y), new Vector2D(x + 100, y + 100), new Vector2D(x, y + 100), new Vector2D(x, y));
        }

        internal sealed class IconsObject : IReelsIconsObject
        {
            public List<IconsInfo> DrawableIcons { get; set; } = new List<IconsInfo>();
        }

        internal sealed class LinesObject : IReelsLinesObject
        {
            public List<ColoringLine> DrawableLines { get; set; } = new List<ColoringLine>();
        }

        // IReelsConfig
        public Vector2D SlotSize => new Vector2D(300, 300);
        public Vector2D SymbolSize => new Vector2D(100, 100);
        public Vector2D Offset => Vector2D.Zero;
        public float FPS => 60;
        public int ReelCount => 3;
        public int LineCount => 4;
        public float SinScaleX => 0;
        public float SinScaleY => 0;
        public float SinOffset => 0;
        public float BrakeVelocityMultiplier => 1;
        public Func<float, float, float, float> GetStartEasing(int reelIndex) => (t, b, c) => b + c * t;
        public Func<float, float, float, float> GetStopEasing(int reelIndex) => (t, b, c) => b + c * t;
        public Func<float, float, float, float> GetStartTimeFunction(int reelIndex) => GetStartEasing(reelIndex);
        public Func<float, float, float, float> GetStopTimeFunction(int reelIndex) => GetStopEasing(reelIndex);

        // IIconModel: no icon objects or sounds
        public int IconCount(int reelIndex) => 10;
        public SceneObject Icon(int reelIndex, int iconIndex, bool animated) => null;
        public SoundPlayerSceneObject GetIconSound(int iconIndex) => null;
        public Dictionary<int, int> StaticIconsMapping { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> AnimatedIconsMapping { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> SoundsMapping { get; } = new Dictionary<int, int>();

        // IReelSoundModel: silent
        public SoundPlayerSceneObject[] GetStopReelSounds() => new SoundPlayerSceneObject[3];
        public SoundPlayerSceneObject GetStopReelSound(int reel) => null;
        public SoundPlayerSceneObject GetStartSpinSound() => null;
        public SoundPlayerSceneObject GetWinSound() => null;
        public SoundPlayerSceneObject GetAnticipatorSound(int reel, int anticipator) => null;
        public SoundPlayerSceneObject GetReelAccelerationSound() => null;

        // ISpinConfig
        public int[][] SpinedReels => null;
        public int SpinSpeed => 1200;
        public bool UseAnticipation => false;
        public int[] Directions => null;
        public int AccelerationDuration => 100;
        public int SpinStartDelay => 50;
        public int SpinStopDelay => 200;
        public int ContinueDuration => 0;
        public int NoWinDelay => 0;
        public int BlinkDuration => 100;
        public int BlinkIterations => 1;
        public int[] SymbolReels => null;
    }
}
