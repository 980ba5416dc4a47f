/*
 * Renders every colored polyline through one quad batch with alpha blending and a vertex-color
 * effect. Each line is tinted by its own color multiplied by this object's color.
 */
using Evtero;
using Evtero.Graphics;
using Evtero.Graphics.Batching;
using Evtero.Graphics.Primitives;
using Evtero.Models;
using Evtero.Scene.V2;
using ReelsEngine.Lines;
using System.Collections.Generic;

namespace ReelsEngine.ReelsSceneObjects
{
    public class LinesSceneObject : SceneObject, IReelsLinesObject
    {
    	private const int QuadCount = 10;

        public List<ColoringLine> DrawableLines { get; set; }

        public Texture2D Texture;

        private readonly Effect _effect;

        public LinesSceneObject(Game game)
            : base(game)
        {
            _effect = new VertexColor(RenderSupport);
            DrawableLines = new List<ColoringLine>();
        }

        public override void Draw(GameTime time, RenderSupport renderSupport)
        {
            var colorCorrectionModel = TransformModel;

            if (DrawableLines != null && DrawableLines.Count > 0)
            {
                renderSupport.BatchStateManager.PushStates(this.RenderSupport.BlendStatesManager.AlphaBlend, _effect);
                QuadBatch quadBatch = renderSupport.VertexBasedQuadBatch;
                // Capacity is reserved at QuadCount quads per line, before the real quad counts
                // are known.
                quadBatch.BeginBatch(Texture, QuadCount * DrawableLines.Count);

                for (int i = 0; i < DrawableLines.Count; i++)
                {
                    Polyline polyline = DrawableLines[i].Line;
                    // Four vertices make one quad, so the shift divides by four; for example, 24
                    // vertices give 6 quads.
                    int numberOfQuads = polyline.Vertices.Length >> 2;
                    quadBatch.AddQuads(polyline.Vertices, numberOfQuads, colorCorrectionModel.WorldPosition, colorCorrectionModel.Origin, colorCorrectionModel.WorldTransform, DrawableLines[i].Color * colorCorrectionModel.Color);
                }

                // The states pushed above are popped once the lines are added; when the list is
                // null or empty, nothing is pushed or drawn.
                renderSupport.BatchStateManager.PopStates();
            }
        }
    }
}
