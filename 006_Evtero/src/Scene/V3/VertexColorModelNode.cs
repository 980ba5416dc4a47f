/*
 * A render-states node that carries its own VertexColorModel and puts it into the custom model
 * array passed down during Update, so the subtree receives this model alongside the models handed
 * in from above.
 */
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Components;

namespace Evtero.Scene.V3
{
	public class VertexColorModelNode : RenderStatesNode
	{
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		private readonly AbstractModel[] _customModels;

		public readonly VertexColorModel VertexColorModel;

		public override PropertyMap GetPropertyMap() { return PropertyMap; }

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			// TextureFunction is exposed as an int and cast to and from the enum, with a default
			// of 1.
			map.Register<VertexColorModelNode, int>(
				"TextureFunction",
				(o, v) => o.VertexColorModel.TextureFunction = (TextureFunction)v, o => (int)o.VertexColorModel.TextureFunction, 1);
			return AbstractNode.RegisterProperties(map);
		}

		public VertexColorModelNode(Game game, int capacity = 0)
			: base(game, capacity)
		{
			VertexColorModel = new VertexColorModel();
			_customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
		}

		public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
		{
			// Copying into this node's own array leaves the caller's array untouched by the slot
			// assignment below.
			_customModels.CopyFrom(customModels);
			_customModels[VertexColorModel.IntType] = VertexColorModel;
			base.Update(time, transformModel, _customModels);
		}
	}
}
