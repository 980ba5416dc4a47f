/*
 * Base for layout element holders that wrap one content scene object of type T. The constructor
 * shares this object's transform model with the element, and content set by either method reaches
 * the subclass through SetContentInternal.
 */
using Evtero.Components;
using Evtero.Layouts;

namespace Evtero.Scene.V2.Layout
{
	public abstract class LayoutElementContentSceneObject<T, U> : LayoutElementSceneObject<U>, ILayoutElementContentHolder where T : SceneObject where U : TransformLayoutElement
	{
		protected T Content;

		protected LayoutElementContentSceneObject(Game game, U layoutElement) : base(game, layoutElement)
		{
			LayoutElement.TransformModel = TransformModel;
		}

		public void SetContentAsChild(T content)
		{
			if (content == null)
			{
				throw new System.InvalidOperationException();
			}

			RemoveChild(Content, ComponentRemoveMode.Deinitialize);
			Content = content;
			AddChild(Content);
			SetContent(Content);
		}

		/// <summary>
		/// The cast throws InvalidCastException for an object that is not a T, while a null
		/// argument passes through as null.
		/// </summary>
		public void SetContent(SceneObject sceneObject)
		{
			Content = (T) sceneObject;
			SetContentInternal(Content);
		}

		protected abstract void SetContentInternal(T content);
	}
}
