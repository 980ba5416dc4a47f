/*
 * Container that scales the volume of the sounds beneath it. It chains its SoundModel onto any
 * SoundModel supplied by its ancestors, then passes itself down in that model slot.
 */
using Evtero.Components;
using Evtero.Models;

namespace Evtero.Scene.V3
{
    public class SoundModelNode : ContainerNode
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public readonly SoundModel SoundModel;
        private readonly AbstractModel[] _customModels;

        public override PropertyMap GetPropertyMap() { return PropertyMap; }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<SoundModelNode, float>(
                "Volume",
                (o, v) => o.SoundModel.Volume = v,
                o => o.SoundModel.Volume,
                1f
            );
            return AbstractNode.RegisterProperties(map);
        }

        public SoundModelNode(Game game, int capacity = 0)
            : base(game, capacity)
        {
            SoundModel = new SoundModel();
            // Sized to the registrator's model count, so every custom model type has a slot.
            _customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
        }

        public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
        {
            // Works on a private array, so the caller's customModels array, which sibling nodes
            // also receive, is never written to.
            _customModels.CopyFrom(customModels);
            // When no ancestor supplied a SoundModel, SoundModel.Identity is used as the parent.
            SoundModel.CalculateWorldParams((SoundModel)_customModels[SoundModel.IntType] ?? SoundModel.Identity);
            _customModels[SoundModel.IntType] = SoundModel;

            base.Update(time, transformModel, _customModels);
        }
    }
}
