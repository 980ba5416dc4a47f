/*
 * Draws a text overlay of performance metrics: each title is paired with a data line, and a line
 * is shown only when its bit in DisplayMask is set. OnInitialize loads the glyph map named by
 * FontName, builds the title glyphs and fills the graphics and audio API lines once, so it must
 * run before Draw. Draw refreshes the Fps line when the sampler reports a finished interval. It
 * then renders every shown line in one quad batch under an alpha-blend state.
 */
using Evtero.Audio;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Renderers;
using Evtero.Text;
using Evtero.Utils;

namespace Evtero.Components
{
    public class PerformanceMeterComponent : GameComponent
    {
        private static readonly string[] MetricsTitle = CreateMetricNames();
        private const double ToMb = 1d/(1024*1024);
        private readonly IContentManager _contentManager;
        private readonly Sampler _sampler;
        private readonly RenderGlyphLine[] _titleGlyphs = new RenderGlyphLine[MetricsTitle.Length];
        private readonly TextLineRenderer[] _dataGlyphs = new TextLineRenderer[MetricsTitle.Length];
        private AbstractGlyphMap _glyphMap;
        private BlendState _blendState;
        public uint DisplayMask;
        public Vector2D Position;
        public Vector2D Origin;
        public Matrix2D Transform;
        public Evtero.Color Color;
        public string FontName;
        public int ServiceBatchesCount;

        public PerformanceMeterComponent(Game game, IContentManager contentManager, string fontName)
            : base(game)
        {
            // The interval setter converts seconds at ten million ticks per second, so the default
            // of 0.2 s becomes 2,000,000 ticks.
            _sampler = new Sampler(10 * 1000 * 1000);
            MeasureIntervalInSeconds = 0.2f;
            FontName = fontName;
            _contentManager = contentManager;
            Color = Color.White;
            Transform = Matrix2D.Identity;
            // By default, only the line whose index equals the value of Metrics.FramesPerSeconds
            // is shown.
            DisplayMask = GetDisplayMask(Metrics.FramesPerSeconds);
        }

        public float MeasureIntervalInSeconds
        {
            // Write-only. The cast truncates, so 0.25 s gives 2,500,000 ticks.
            set { _sampler.MeasureIntervalInTicks = (long)(value * (1000 * 1000 * 10)); }
        }

        private static string[] CreateMetricNames()
        {
            return new[]
            {
                "Fps: ",
                "Batches: ",
                "GraphicsApi: ",
                "AudioApi: ",
                "Gpu: ",
                "Capabilities: ",
                "MaxTextureSize: ",
                "MaxTextureUnits: ",
                "Screen: ",
                "TotalFrames: ",
                "TotalSeconds: ",
                "AverageFps: ",
                "UpdateTime: ",
                "RenderTime: ",
                "Overdraw: ",
                "Vertices: ",
                "ThreadsCount: ",
                "TextureMemory: ",
                "BinkMemory: ",
                "AudioBufferMemory: ",
                "FreeTypeMemory: ",
                "UpdatedNode: ",
                "SpriteNode: ",
                "TextNode: ",
                "MaskNode: ",
                "RenderTargetNode: ",
                "Particles: ",
                "UsedVoices: ",
                "ManagedVoices: ",
            };
        }

        protected override void OnInitialize()
        {
            if (!string.IsNullOrEmpty(FontName))
            {
                _glyphMap = _contentManager.Load<AbstractGlyphMap>(FontName);
                _glyphMap.AddReference();
                _blendState = RenderSupport.BlendStatesManager.AlphaBlend;
                for (int i = 0; i < _titleGlyphs.Length; i++)
                {
                    _titleGlyphs[i] = TextUtils.StringToRenderGlyphLine(MetricsTitle[i], _glyphMap);
                    _dataGlyphs[i] = new TextLineRenderer { GlyphMap = _glyphMap };
                }

                // Indices 2 and 3 are the GraphicsApi and AudioApi lines; they are set once here
                // and never changed by Draw.
                var info = GraphicsDevice.Info;
                var api = info.RenderingApi + " " + GraphicsDevice.Info.Version;
                _dataGlyphs[2].Text = api;

                _dataGlyphs[3].Text = Game.AudioDevice.Info.RenderingApi.ToString();
            }
        }

        protected override void OnDeinitialize()
        {
            _glyphMap.Release();
        }

        public override void Draw(GameTime time, RenderSupport renderSupport)
        {
            // Only the Fps line is refreshed while drawing, and only when Sample returns true. It
            // is formatted with one decimal, such as 59.8.
            if (_sampler.Sample(time.ElapsedTime.Ticks))
            {
                _dataGlyphs[0].Text = string.Format("{0:N1}", _sampler.SamplesPerInterval);
            }

            var lineHeight = _glyphMap.LineHeight;
            int currentHeight = 0;
            int glypsCount = 0;
            // The capacity counts the glyphs of every line, shown or not, so it is an upper bound
            // on what is drawn.
            for (int i = 0; i < _titleGlyphs.Length; i++)
            {
                glypsCount += _titleGlyphs[i].Count + _dataGlyphs[i].RenderGlyphLine.Count;
            }

            renderSupport.BatchStateManager.PushStates(_blendState);

            var quadBatch = renderSupport.QuadBatch;
            // The whole batch is begun with the first title's texture, and every line is built
            // from the same glyph map.
            quadBatch.BeginBatch(_titleGlyphs[0].Texture, glypsCount);
            for (int i = 0; i < _titleGlyphs.Length; i++)
            {
                // Hidden lines take no vertical space, since currentHeight grows only for shown
                // lines. The data text starts where its title's bounds end.
                if (((1 << i) & DisplayMask) != 0)
                {
                    var render = _titleGlyphs[i];
                    RenderGlyphLineRenderer.Render(
                        render,
                        0,
                        render.Count,
                        0,
                        Position + new Vector2D(0, currentHeight),
                        Origin,
                        Transform,
                        Color,
                        renderSupport.QuadBatch);

                    render = _dataGlyphs[i].RenderGlyphLine;
                    RenderGlyphLineRenderer.Render(
                        render,
                        0,
                        render.Count,
                        0,
                        Position + new Vector2D(_titleGlyphs[i].Bounds.Width, currentHeight),
                        Origin,
                        Transform,
                        Color,
                        renderSupport.QuadBatch);
                    currentHeight += lineHeight;
                }
            }

            // Pops the blend state pushed before the batch.
            renderSupport.BatchStateManager.PopStates();
        }

        public static uint GetDisplayMask(params Metrics[] metrics)
        {
            uint mask = 0;
            for (int i = 0; i < metrics.Length; i++)
            {
                mask |= (uint)(1 << (int)metrics[i]);
            }
            return mask;
        }
    }
}
