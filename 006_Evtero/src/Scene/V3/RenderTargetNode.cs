/*
 * Draws a node's children into an offscreen target outside the normal draw pass, and exposes the
 * result as a texture source. The DrawableCollectionRenderer is built over SortedChildren. Each
 * Update refreshes the child transforms, copies the blend state and effect onto the renderer, and
 * queues it on Game.RenderTargetPass, while Draw stays empty. Adding or removing a child, or
 * calling the scripted Invalidate, sets Renderer.Dirty. Renderer setup and teardown run on the
 * loading thread, and the renderer is queued again whenever the graphics context reports ready.
 */
using OpenTK;
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.AudioPlayers;
using Evtero.Models;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
    public class RenderTargetNode : RenderStatesNode, ITextureSourceHolder
    {
        /// <summary>
        /// Built once per type during static initialization. GetPropertyMap returns this map, so
        /// lookups for this class see these entries plus those added by
        /// AbstractNode.RegisterProperties.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
        public static readonly MethodMap MethodMap = RegisterMethods(new MethodMap());

        private readonly TransformModel _transformModel;
        public readonly DrawableCollectionRenderer<AbstractNode> Renderer;

        public override PropertyMap GetPropertyMap() { return PropertyMap; }
        public override MethodMap GetMethodMap() { return MethodMap; }

        /// <summary>
        /// Each property reads and writes Renderer directly, so the node keeps no copy of these
        /// values. Mode and ClearMode are exposed as ints and cast to their enums without a range
        /// check.
        /// </summary>
        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<RenderTargetNode, Rectangle>(
                "CoordinateSystem",
                (o, v) => o.Renderer.CoordinateSystem = v,
                o => o.Renderer.CoordinateSystem
            );
            map.Register<RenderTargetNode, Size>(
                "Size",
                (o, v) => o.Renderer.Size = v,
                o => o.Renderer.Size
            );
            map.Register<RenderTargetNode, bool>(
                "Premultiplied",
                (o, v) => o.Renderer.Premultiplied = v,
                o => o.Renderer.Premultiplied,
                true
            );
            map.Register<RenderTargetNode, int>(
                "Mode",
                (o, v) => o.Renderer.Mode = (RenderTargetRendererMode)v,
                o => (int)o.Renderer.Mode,
                0
            );
            map.Register<RenderTargetNode, int>(
                "ClearMode",
                (o, v) => o.Renderer.ClearMode = (ClearMode)v,
                o => (int)o.Renderer.ClearMode,
                0
            );
            map.Register<RenderTargetNode, Color>(
                "ClearColor",
                (o, v) => o.Renderer.ClearColor = v,
                o => o.Renderer.ClearColor
            );

            return AbstractNode.RegisterProperties(map);
        }

        /// <summary>
        /// Clear only raises Renderer.ClearFrame and does no clearing itself.
        /// </summary>
        protected static MethodMap RegisterMethods(MethodMap map)
        {
            map.Register<RenderTargetNode>("Invalidate", node => node.Invalidate());
            map.Register<RenderTargetNode>("Clear", node => node.Renderer.ClearFrame = true);
            return AbstractNode.RegisterMethods(map);
        }

        public RenderTargetNode(Game game, int capacity = 0)
            : base(game, capacity)
        {
            _transformModel = new TransformModel();
            _transformModel.CalculateWorldParams();
            // The renderer is handed SortedChildren, the same collection that Update walks to
            // refresh the children.
            this.Renderer = new DrawableCollectionRenderer<AbstractNode>(RenderSupport, SortedChildren);
            GraphicsDevice.GraphicsContextualReady += GraphicsDevice_GraphicsContextualReady;
        }

        /// <summary>
        /// Queues the renderer again once the graphics context is ready, but only when this node's
        /// root is in the game.
        /// </summary>
        private void GraphicsDevice_GraphicsContextualReady()
        {
            if (Root.InGame())
            {
                Game.RenderTargetPass.Add(Renderer);
            }
        }

        public void Invalidate() { this.OnInvalidate(); }
        /// <summary>
        /// Every invalidation path here goes through this method: Invalidate, child added and child
        /// removed.
        /// </summary>
        protected virtual void OnInvalidate() { this.Renderer.Dirty = true; }

        protected override void OnChildAdded(AbstractNode node)
        {
            base.OnChildAdded(node);
            this.OnInvalidate();
        }

        protected override void OnChildRemoved(AbstractNode node, ComponentRemoveMode mode)
        {
            base.OnChildRemoved(node, mode);
            this.OnInvalidate();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Renderer.Initialize is marshalled to the loading thread environment rather than run
            // on the calling thread.
            Game.Platform.LoadingThreadEnvironment.Marshal(Renderer.Initialize);
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();

            // The renderer is removed from the pass through ContextMarshaller first, and only then
            // deinitialized on the loading thread.
            ContextMarshaller.Marshal(Game, Game.RenderTargetPass.Remove, Renderer);
            Game.Platform.LoadingThreadEnvironment.Marshal(Renderer.Deinitialize);
        }

        public override void Update(GameTime time, TransformModel transform, AbstractModel[] customModels)
        {
            // Combines the node's own TransformModel with ParentTransformModel when there is one,
            // and with the incoming transform otherwise.
            this.TransformModel.CalculateWorldParams(ParentTransformModel ?? transform);

            var components = SortedChildren.ActiveComponents;
            var comp = components.Collection;
            for (int i = 0; i < components.Count; ++i)
            {
                // Children receive _transformModel, which is built in the constructor, instead of
                // the incoming transform. They also get AbstractNode.EmptyModelCollection instead
                // of customModels, so ancestor custom models are not passed further down.
                comp[i].Update(time, this._transformModel, AbstractNode.EmptyModelCollection);
            }
            // WorldDirty is cleared only after every active child has been updated with it.
            this._transformModel.WorldDirty = 0;

            Renderer.BlendState = BlendState;
            Renderer.Effect = Effect;
            // Queued again on every Update. Draw below is empty, so this node draws nothing in the
            // normal draw pass.
            Game.RenderTargetPass.Add(Renderer);
        }
        public override void Draw(GameTime time, RenderSupport renderSupport) { }
        /// <summary>
        /// The renderer itself serves as the texture source that other nodes sample.
        /// </summary>
        public ITextureSource TextureSource { get { return this.Renderer; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing removes the device's reference to this node's handler.
                GraphicsDevice.GraphicsContextualReady -= GraphicsDevice_GraphicsContextualReady;
            }
            base.Dispose(disposing);            
        }
    }
}
