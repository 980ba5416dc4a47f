/*
 * Applies a scissor rectangle and viewport to its subtree through a rasterizer context. Update
 * computes the RasterizerModel from the node's transform. Draw combines that model with the
 * viewport and projection currently active in the batch state, and rebuilds the rasterizer context
 * only when the resulting description differs from the last one used.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Models;

namespace Evtero.Scene.V3
{
    public class RasterizerNode : RenderStatesNode
    {
        /// <summary>
        /// The last description used to build RasterizerContext. Draw compares against it to avoid
        /// rebuilding the context every frame.
        /// </summary>
        private RasterizerContextDescription _description;

        public readonly RasterizerModel RasterizerModel;

        public override PropertyMap GetPropertyMap ()
        {
            return PropertyMap;
        }

        protected static PropertyMap RegisterProperties (PropertyMap map)
        {
            map.Register<RasterizerNode, bool> ("ScissorEnable",
                (o, v) => o.RasterizerModel.ScissorEnable = v, o => o.RasterizerModel.ScissorEnable, false);
            map.Register<RasterizerNode, Rectangle> ("Scissor",
                (o, v) => o.RasterizerModel.Scissor = v, o => o.RasterizerModel.Scissor, default(Rectangle));
            return AbstractNode.RegisterProperties (map);
        }

        public static readonly PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());

        public RasterizerNode (Game game, int capacity = 0) : base (game, capacity)
        {
            RasterizerModel = new RasterizerModel ();
            // Builds an initial context from the field's starting value, so RasterizerContext
            // exists before the first Draw.
            RasterizerContext = RenderSupport.RasterizerContextBuilder.Build (_description);
        }

        public override void Update (GameTime time, TransformModel transformModel, AbstractModel[] customModels)
        {
            base.Update (time, transformModel, customModels);
            RasterizerModel.Calculate (TransformModel);
        }

        public override void Draw (GameTime time, RenderSupport renderSupport)
        {
            // Inherited states win. When no ancestor set a projection or rasterizer context, the
            // render support defaults are used instead.
            var peekState = renderSupport.BatchStateManager.PeekStates ();
            var projectionState = peekState.ProjectionState ?? renderSupport.DefaultProjectionState;
            var rasterizerContext = peekState.RasterizerContext != null
                ? peekState.RasterizerContext : renderSupport.DefaultRasterizerContext;
            var rasterizerDesc = new RasterizerContextDescription {
                ViewPort = rasterizerContext.ViewPort,
                ViewPortEnable = rasterizerContext.State.Description.ViewPortEnable
            };

            // With the viewport disabled, the full current render target is used. For example, an
            // 800x600 target gives ViewPort (0, 0, 800, 600).
            if (!rasterizerDesc.ViewPortEnable)
            {
                TargetDescription target = renderSupport.GraphicsDevice.CurrentTargetView.Description;
                rasterizerDesc.ViewPort = new ViewPort (0, 0, target.Width, target.Height);
            }

            RasterizerModel.ApplyToDescription (projectionState.Description.ParallelProjection, ref rasterizerDesc);

            // A new context is built only on a change, so a static scissor costs one build rather
            // than one per frame.
            if (!rasterizerDesc.Equals (_description))
            {
                _description = rasterizerDesc;
                RasterizerContext = RenderSupport.RasterizerContextBuilder.Build (_description);
            }

            base.Draw (time, renderSupport);
        }
    }
}
