/*
 * Republishes this node's transform to its subtree: each update copies the incoming model array
 * into a reusable buffer sized to the registered model count, puts its own TransformModel in the
 * transform slot, and passes that buffer to the children.
 */
using Evtero.Graphics;
using Evtero.Models;

namespace Evtero.Scene.V3
{
	public class ReferenceModelNode : ContainerNode
	{
		private readonly AbstractModel[] _customModels;

		public ReferenceModelNode(Game game, int capacity = 0)
			: base(game, capacity)
		{
			_customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
		}

		public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
		{
			_customModels.CopyFrom(customModels);
			_customModels[TransformModel.IntType] = TransformModel;
			base.Update(time, transformModel, _customModels);
		}
	}
}
