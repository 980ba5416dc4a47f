/*
 * Generic base that pairs a scene object with a layout element of type U and exposes that element
 * through ILayoutElementHolder. Its property map adds the minimum size, free space part,
 * minimum-from-preferred and ignore keys, followed by the base scene object keys.
 */
using Evtero.Components;
using Evtero.Layouts;

namespace Evtero.Scene.V2.Layout
{
	public abstract class LayoutElementSceneObject<U> : SceneObject, ILayoutElementHolder where U : LayoutElement
	{
		public readonly U LayoutElement;

        protected LayoutElementSceneObject(Game game, U layoutElement) : base(game)
		{
			LayoutElement = layoutElement;
		}

		public ILayoutElement LayoutElementInterface
		{
			get { return LayoutElement; }
		}

		/// <summary>
		/// Because this is a static field of a generic class, one map is built for each closed type
		/// U.
		/// </summary>
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		/// <summary>
		/// Subclass maps call this after their own registrations, so their maps end with these keys
		/// and then the scene object keys.
		/// </summary>
		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<LayoutElementSceneObject<U>, Size>
			(
				"MinSize",
				(o, v) => o.LayoutElement.MinimumSize = v,
				o => o.LayoutElement.MinimumSize
			);

			map.Register<LayoutElementSceneObject<U>, Size>
            (
                "FreeSpacePart",
                (o, v) => o.LayoutElement.FreeSpacePart = v,
                o => o.LayoutElement.FreeSpacePart
            );

			map.Register<LayoutElementSceneObject<U>, bool>
			(
				"MinimumFromPref",
				(o, v) => o.LayoutElement.MinimumFromPreffered = v,
				o => o.LayoutElement.MinimumFromPreffered
			);

			map.Register<LayoutElementSceneObject<U>, bool>
			(
				"Ignore",
				(o, v) => o.LayoutElement.Ignore = v,
				o => o.LayoutElement.Ignore
			);

			return SceneObject.RegisterProperties(map);
		}
	}
}
