/*
 * Inserts this object's own transform into the custom models it passes on, so descendants such as
 * ParticleSceneObject can read it as their reference position.
 */
using Evtero.Scene;
using Evtero.Models;

namespace Evtero.Scene.V2
{
	public class ReferenceModelSceneObject : SceneObject
	{
		private readonly AbstractModel[] _customModels;

		public ReferenceModelSceneObject(Game game)
			:base(game)
		{
			
			// One slot per model type the default registrator knows, allocated once and reused on
			// every call.
			_customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
			
		}
		
		protected override AbstractModel[] ProcessCustomModels(AbstractModel[] customModels)
		{
			// The incoming models are copied in first so that only the transform slot is replaced.
			_customModels.CopyFrom(customModels);
			_customModels[TransformModel.IntType] = TransformModel;
			
			return _customModels;
		}
	}
}
