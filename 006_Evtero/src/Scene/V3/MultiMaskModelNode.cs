/*
 * Combines this node's own mask with any masks inherited from ancestors and passes the result down
 * as a MultiMaskModel. The node's MaskModel always sits in slot 0. Update resets the count to that
 * one mask, appends the inherited masks, places the combined model in the custom model array,
 * updates children, then recomputes the mask's world parameters. Initialization and activation
 * changes mark the mask dirty.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;

namespace Evtero.Scene.V3
{
    public class MultiMaskModelNode : RenderStatesNode
    {
        private readonly AbstractModel[] _customModels;

        public readonly MultiMaskModel MultiMaskModel;
        public readonly MaskModel MaskModel;

        public override PropertyMap GetPropertyMap ()
        {
            return PropertyMap;
        }

        /// <summary>
        /// Geometry properties go to the single MaskModel, and the mode is stored as an int and
        /// cast to the MaskMode enum.
        /// </summary>
        protected static PropertyMap RegisterProperties (PropertyMap map)
        {
            map.Register<MultiMaskModelNode, float> ("MaskAngle",
                (o, v) => o.MaskModel.Angle = v, o => o.MaskModel.Angle, 0f);
            map.Register<MultiMaskModelNode, Vector2D> ("MaskOrigin",
                (o, v) => o.MaskModel.Origin = v, o => o.MaskModel.origin, default(Vector2D));
            map.Register<MultiMaskModelNode, Vector2D> ("MaskPosition",
                (o, v) => o.MaskModel.Position = v, o => o.MaskModel.position, default(Vector2D));
            map.Register<MultiMaskModelNode, Vector2D> ("MaskSkew",
                (o, v) => o.MaskModel.Skew = v, o => o.MaskModel.skew, default(Vector2D));
            map.Register<MultiMaskModelNode, Vector2D> ("MaskScale",
                (o, v) => o.MaskModel.Scale = v, o => o.MaskModel.scale, Vector2D.One);
            map.Register<MultiMaskModelNode, int> ("MaskMode",
                (o, v) => o.MultiMaskModel.MaskMode = (MaskMode)v, o => (int)o.MultiMaskModel.MaskMode, 0);
            map.Register<MultiMaskModelNode, bool> ("MaskEnable",
                (o, v) => o.MaskModel.Enable = v, o => o.MaskModel.Enable, false);
            map.Register<MultiMaskModelNode, bool> ("MaskNearest",
                (o, v) => o.MaskModel.Nearest = v, o => o.MaskModel.Nearest, false);

            return AbstractNode.RegisterProperties (map);
        }

        public static readonly PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());

        public MultiMaskModelNode (Game game, int capacity = 0)
            : base (game, capacity)
        {
            _customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];

            // The mask is installed once at slot 0 of the multi-mask. Update relies on this when
            // it resets ModelsCount to 1.
            MaskModel = new MaskModel ();
            MultiMaskModel = new MultiMaskModel ();
            MultiMaskModel.MaskModels[0] = MaskModel;
        }

        /// <summary>
        /// Marking the mask dirty makes it be recomputed after initialization and after each
        /// activity change.
        /// </summary>
        protected override void OnInitialize ()
        {
            base.OnInitialize ();
            MaskModel.Flags |= MaskModelFlags.Dirty;
        }

        protected override void OnActiveChanged ()
        {
            MaskModel.Flags |= MaskModelFlags.Dirty;
            base.OnActiveChanged ();
        }

        /// <summary>
        /// For example, if the parent passes a multi-mask holding 2 masks, the count goes to 1,
        /// AppendFrom adds the parent's masks, and children receive one combined model with this
        /// node's mask first.
        /// </summary>
        public override void Update (GameTime time, TransformModel transformModel, AbstractModel[] customModels)
        {
            _customModels.CopyFrom (customModels);

            // The reset is needed because the same MultiMaskModel is reused every frame. Without
            // it, inherited masks would pile up on each update.
            MultiMaskModel.ModelsCount = 1;

            var customMask = (MultiMaskModel)_customModels[MultiMaskModel.IntType];
            if (null != customMask)
                MultiMaskModel.AppendFrom (customMask);

            // The combined mask replaces the inherited one in the private copy, so the parent's
            // array keeps its own model.
            _customModels[MultiMaskModel.IntType] = MultiMaskModel;
            base.Update (time, transformModel, _customModels);

            // Runs after base.Update, so it uses the TransformModel as updated during this frame.
            MaskModel.CalculateWorldParams (TransformModel);
        }
    }
}
