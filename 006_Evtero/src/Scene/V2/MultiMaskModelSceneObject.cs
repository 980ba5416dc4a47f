/*
 * Scene object that adds its own mask to the stack of masks that pass down the scene tree. It owns
 * one MaskModel, which fills slot 0 of its MultiMaskModel. For each update it copies the incoming
 * custom models into its own array and rebuilds the multi-mask from its own mask plus any masks
 * inherited from above. Children then receive that array.
 */
using System;
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;

namespace Evtero.Scene.V2
{
    public class MultiMaskModelSceneObject : SceneObject
    {
        /// <summary>
        /// Sized to the default registrator's model count, so every model type index fits.
        /// </summary>
        private readonly AbstractModel[] _customModels;

        public readonly MultiMaskModel MultiMaskModel;
        public readonly MaskModel MaskModel;

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<MultiMaskModelSceneObject, float>("MaskAngle", (o, v) => o.MaskModel.Angle = v, o => o.MaskModel.Angle);
            // The getters for origin, position, skew and scale read lowercase members, while the
            // setters write properties.
            map.Register<MultiMaskModelSceneObject, Vector2D>("MaskOrigin", (o, v) => o.MaskModel.Origin = v, o => o.MaskModel.origin);
            map.Register<MultiMaskModelSceneObject, Vector2D>("MaskPosition", (o, v) => o.MaskModel.Position = v, o => o.MaskModel.position);
            map.Register<MultiMaskModelSceneObject, Vector2D>("MaskSkew", (o, v) => o.MaskModel.Skew = v, o => o.MaskModel.skew);
            map.Register<MultiMaskModelSceneObject, Vector2D>("MaskScale", (o, v) => o.MaskModel.Scale = v, o => o.MaskModel.scale, Vector2D.One);
            // The int is cast to MaskMode without checking that it is a defined member.
            map.Register<MultiMaskModelSceneObject, Int32>("MaskMode", (o, v) => o.MultiMaskModel.MaskMode = (MaskMode)v, o => (Int32)o.MultiMaskModel.MaskMode);
            map.Register<MultiMaskModelSceneObject, Boolean>("MaskEnable", (o, v) => o.MaskModel.Enable = v, o => o.MaskModel.Enable);
            map.Register<MultiMaskModelSceneObject, Boolean>("MaskNearest", (o, v) => o.MaskModel.Nearest = v, o => o.MaskModel.Nearest);
            return SceneObject.RegisterProperties(map);
        }

        public static readonly PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());

        public MultiMaskModelSceneObject(Game game) : base(game)
        {
            _customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
            MaskModel = new MaskModel();
            MultiMaskModel = new MultiMaskModel();
            MultiMaskModel.MaskModels[0] = MaskModel;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Marks the mask dirty so that its world parameters are rebuilt after initialization.
            MaskModel.Flags |= MaskModelFlags.Dirty;
        }

        protected override void OnActiveChanged()
        {
            // An activity change also marks the mask dirty.
            MaskModel.Flags |= MaskModelFlags.Dirty;
            base.OnActiveChanged();
        }

        /// <summary>
        /// Computes the mask's world parameters from this object's transform before it merges the
        /// masks.
        /// </summary>
        protected override AbstractModel[] ProcessCustomModels(AbstractModel[] customModels)
        {
            MaskModel.CalculateWorldParams(TransformModel);

            _customModels.CopyFrom(customModels);
            // Resetting the count to 1 keeps only the own mask, so masks appended on earlier calls
            // do not pile up.
            MultiMaskModel.ModelsCount = 1;
            // Slot IntType holds the inherited multi-mask, which is null when no ancestor adds
            // one.
            MultiMaskModel cMultiMaskModel = (MultiMaskModel)_customModels[MultiMaskModel.IntType];
            if (cMultiMaskModel != null)
            {
                MultiMaskModel.AppendFrom(cMultiMaskModel);
            }
            // The replacement is written into this object's own array, not into the array that was
            // passed in.
            _customModels[MultiMaskModel.IntType] = MultiMaskModel;

            return _customModels;
        }
    }
}
