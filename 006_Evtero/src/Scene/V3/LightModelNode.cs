/*
 * Injects a LightModel into the custom models that this node passes down to its subtree.
 * Properties forward to the model's lighting parameters. Update copies the inherited model array
 * into a private buffer and swaps in this node's light. Draw syncs the light's position from an
 * optional transform before drawing.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;

namespace Evtero.Scene.V3
{
    public class LightModelNode : RenderStatesNode
    {
        /// <summary>
        /// Private per-node buffer sized to the number of registered model types, so the array
        /// received from the parent is never written.
        /// </summary>
        private readonly AbstractModel[] _customModels;

        public readonly LightModel LightModel;
        /// <summary>
        /// Optional transform whose world position moves the light. When it is null, the light
        /// keeps its last WorldPosition.
        /// </summary>
        public TransformModel LightTransform;

        public override PropertyMap GetPropertyMap ()
        {
            return PropertyMap;
        }

        protected static PropertyMap RegisterProperties (PropertyMap map)
        {
            map.Register<LightModelNode, float> ("WorldHeight",
                (o, v) => o.LightModel.WorldHeight = v, o => o.LightModel.WorldHeight, 0.0f);
            map.Register<LightModelNode, bool> ("Reflect",
                (o, v) => o.LightModel.Reflect = v, o => o.LightModel.Reflect, true);
            map.Register<LightModelNode, Color> ("AmbientColor",
                (o, v) => o.LightModel.AmbientColor = v, o => o.LightModel.AmbientColor, Color.Black);
            map.Register<LightModelNode, float> ("AmbientStrength",
                (o, v) => o.LightModel.AmbientStrength = v, o => o.LightModel.AmbientStrength, 1.0f);
            map.Register<LightModelNode, Color> ("DiffuseColor",
                (o, v) => o.LightModel.DiffuseColor = v, o => o.LightModel.DiffuseColor, Color.White);
            map.Register<LightModelNode, float> ("DiffuseStrength",
                (o, v) => o.LightModel.DiffuseStrength = v, o => o.LightModel.DiffuseStrength, 1.0f);
            map.Register<LightModelNode, float> ("DiffuseSpot",
                (o, v) => o.LightModel.DiffuseSpot = v, o => o.LightModel.DiffuseSpot, 1.0f);
            map.Register<LightModelNode, Color> ("SpecularColor",
                (o, v) => o.LightModel.SpecularColor = v, o => o.LightModel.SpecularColor, Color.White);
            map.Register<LightModelNode, float> ("SpecularStrength",
                (o, v) => o.LightModel.SpecularStrength = v, o => o.LightModel.SpecularStrength, 1.0f);
            map.Register<LightModelNode, float> ("SpecularSpot",
                (o, v) => o.LightModel.SpecularSpot = v, o => o.LightModel.SpecularSpot, 1.0f);
            return AbstractNode.RegisterProperties (map);
        }

        public static readonly PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());

        public LightModelNode (Game game, int capacity = 0)
            : base (game, capacity)
        {
            // Sized from the default registrator's count, so every model type's IntType index
            // fits.
            _customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];

            LightModel = new LightModel ();
        }

        /// <summary>
        /// This node's LightModel replaces any inherited model in its type slot, and the base
        /// update passes that array on, so this light replaces an inherited one of the same type.
        /// </summary>
        public override void Update (
            GameTime time, TransformModel transformModel, AbstractModel[] customModels)
        {
            _customModels.CopyFrom (customModels);
            _customModels[LightModel.IntType] = LightModel;
            base.Update (time, transformModel, _customModels);
        }

        /// <summary>
        /// The position is copied at draw time, so it reflects LightTransform's world position as
        /// it stands then, not a value captured during Update.
        /// </summary>
        public override void Draw (GameTime time, RenderSupport renderSupport)
        {
            if (LightTransform != null)
                LightModel.WorldPosition = LightTransform.worldPosition;
            base.Draw (time, renderSupport);
        }
    }
}
