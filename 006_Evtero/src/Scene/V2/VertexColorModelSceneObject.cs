/*
 * Places its own VertexColorModel into the custom-model array this object processes.
 * ProcessCustomModels copies the incoming models into an array owned by this instance, sized from
 * the default models registrator, and overwrites the slot at VertexColorModel.IntType.
 * TextureFunction is exposed as an int property.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;
namespace Evtero.Scene.V2
{
    public class VertexColorModelSceneObject : SceneObject
    {
        readonly AbstractModel[] _customModels;
        public readonly VertexColorModel VertexColorModel;
        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }
        public static readonly PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());
        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            // The int is cast to TextureFunction on write and back on read; 1 is the registered
            // default.
            map.Register<VertexColorModelSceneObject, int>("TextureFunction",
                                                          (o, v) => o.VertexColorModel.TextureFunction = (TextureFunction)v,
                                                           o => (int)o.VertexColorModel.TextureFunction,
                                                          1);
            return SceneObject.RegisterProperties(map);
        }
        #region lifecycle
        public VertexColorModelSceneObject(Game game)
            : base(game)
        {
            VertexColorModel = new VertexColorModel();
            // Allocated once and reused on every call, so each ProcessCustomModels overwrites the
            // previous result.
            _customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
        }
        #endregion
        protected override AbstractModel[] ProcessCustomModels(AbstractModel[] customModels)
        {
            _customModels.CopyFrom(customModels);
            // The caller's array is not changed; only this copy carries the replacement model at
            // its type index.
            _customModels[VertexColorModel.IntType] = VertexColorModel;
            return _customModels;
        }
    }
}
