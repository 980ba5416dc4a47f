/*
 * Gives a scene object its own SoundModel and passes it down to children in place of the parent's
 * sound model. Its world volume combines the local Volume with the volume inherited through the
 * custom models array.
 */
namespace Evtero.Scene.V2 {
	using Evtero.Components;
	using Evtero.Graphics;
	using Evtero.Models;
	using Evtero.Utils;

	public class SoundModelSceneObject : SceneObject {

		public readonly SoundModel SoundModel;
		private readonly AbstractModel[] _customModels;

		public readonly static PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap() {
			return PropertyMap;
		}

		protected static new PropertyMap RegisterProperties(PropertyMap map) {
			map.Register<SoundModelSceneObject, float>("Volume", (o, v) => o.SoundModel.Volume = v, o => o.SoundModel.Volume, 1);
			return SceneObject.RegisterProperties(map);
		}


		public SoundModelSceneObject(Game game) : base(game) {
			SoundModel = new SoundModel();
			// Sized to the number of registered model types, so any model can be indexed by its
			// IntType.
			_customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
		}


		protected override AbstractModel[] ProcessCustomModels(AbstractModel[] customModels) {
			// Copying into a private array leaves the parent's array untouched.
			// SoundModel.Identity stands in when no ancestor supplied a sound model, and the slot
			// is then replaced so children see this object's model.
			_customModels.CopyFrom(customModels);
			SoundModel.CalculateWorldParams((SoundModel) _customModels[SoundModel.IntType] ?? SoundModel.Identity);
			_customModels[SoundModel.IntType] = SoundModel;
			return _customModels;
		}
	}
}
