/*
 * Scene object that applies scissoring to its subtree through its own rasterizer context. During
 * Update, the RasterizerModel is computed from the transform. During Draw, a context description
 * is derived from the current viewport and the model, and the context is rebuilt only when that
 * description changes.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Graphics.Batching;
using Evtero.Graphics.States;
using Evtero.Models;

namespace Evtero.Scene.V2
{
    public class RasterizerSceneObject : SceneObject
    {
        /// <summary>
        /// Last description used to build RasterizerContext; comparing against it avoids rebuilding
        /// every frame.
        /// </summary>
        private RasterizerContextDescription _description;

        public readonly RasterizerModel RasterizerModel;

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<RasterizerSceneObject, bool>("ScissorEnable", (o, v) => o.RasterizerModel.ScissorEnable = v, o => o.RasterizerModel.ScissorEnable);
            map.Register<RasterizerSceneObject, Rectangle>("Scissor", (o, v) => o.RasterizerModel.Scissor = v, o => o.RasterizerModel.Scissor);
            return SceneObject.RegisterProperties(map);
        }

        public static readonly PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());

        public RasterizerSceneObject(Game game) : base(game)
        {
            RasterizerModel = new RasterizerModel();
            // Gives the object an initial context, built from the default description, before its
            // first Draw.
            RasterizerContext = RenderSupport.RasterizerContextBuilder.Build(_description);
        }

        public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
        {
            // base.Update runs first so that TransformModel is current when
            // RasterizerModel.Calculate reads it.
            base.Update(time, transformModel, colorModel, customModels);
            RasterizerModel.Calculate(TransformModel);
        }

        public override void Draw(GameTime time, RenderSupport renderSupport)
        {
            BatchStates batchStates = renderSupport.BatchStateManager.PeekStates();
            // Falls back to the defaults when no batch state supplies a projection or a rasterizer
            // context.
            ProjectionState projectionState = batchStates.ProjectionState ?? renderSupport.DefaultProjectionState;
            RasterizerContext rasterizerContext = batchStates.RasterizerContext ?? renderSupport.DefaultRasterizerContext;
            RasterizerContextDescription newDescription = new RasterizerContextDescription
            {
                ViewPort = rasterizerContext.ViewPort,
                ViewPortEnable = rasterizerContext.State.Description.ViewPortEnable
            };
            // Example: with the viewport disabled and a 1024x768 target, the viewport becomes
            // (0,0,1024,768).
            if (!newDescription.ViewPortEnable)
            {
                TargetDescription targetDescription = renderSupport.GraphicsDevice.CurrentTargetView.Description;
                newDescription.ViewPort = new ViewPort(0, 0, targetDescription.Width, targetDescription.Height);
            }
            // The model adjusts the description, such as the scissor, using the current parallel
            // projection.
            RasterizerModel.ApplyToDescription(projectionState.Description.ParallelProjection, ref newDescription);
            if (!newDescription.Equals(_description))
            {
                _description = newDescription;
                RasterizerContext = RenderSupport.RasterizerContextBuilder.Build(_description);
            }
            // Runs after RasterizerContext has been updated.
            base.Draw(time, renderSupport);
        }
    }
}
