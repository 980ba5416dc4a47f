/*
 * Ties an abstract layout group to a scene object so that the group is laid out inside this
 * object's bounding rect. On each update, a group marked Dirty first has its element info
 * refreshed. It is then given the bounding rect's position and size, and only after that does the
 * base scene object update run.
 */
using Evtero.Layouts;
using Evtero.Models;
using Evtero.Renderers;

namespace Evtero.Scene.V2.Layout
{
	public abstract class AbstractLayoutGroupSceneObject : SceneObject, ILayoutElementHolder
	{
		public readonly AbstractLayoutGroup AbstractLayoutGroup;

		protected AbstractLayoutGroupSceneObject(Game game, AbstractLayoutGroup abstractLayoutGroup) : base(game)
		{
			AbstractLayoutGroup = abstractLayoutGroup;
		}

		public void UpdateLayout()
		{
			AbstractLayoutGroup.UpdateElementInfo();
			AbstractLayoutGroup.SetElementRect(BoundingRect.Position, new SizeF(BoundingRect.Size));
		}

		public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
		{
            if (AbstractLayoutGroup.Dirty)
            {
                UpdateLayout();
                AbstractLayoutGroup.Dirty = true;
            }
			base.Update(time, transformModel, colorModel, customModels);
		}

		public ILayoutElement LayoutElementInterface
		{
			get { return AbstractLayoutGroup; }
		}
	}
}
