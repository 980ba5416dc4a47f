/*
 * Wraps a bounds layout element whose content can be any scene object, and setting the content
 * hands that object to the element for measuring. Its property map exposes the element's preferred
 * size, preferred-from-real flag, stretch mode, stretch direction and both alignments by string
 * key. It then appends the generic layout element keys and the base scene object keys.
 */
using Evtero.Components;
using Evtero.Layouts;
using Evtero.Models;
using Evtero.Renderers;

namespace Evtero.Scene.V2.Layout
{
	public class BoundsLayoutElementSceneObject : LayoutElementContentSceneObject<SceneObject, BoundsLayoutElement>
	{
		/// <summary>
		/// Built once, at type initialization, by the registration chain below.
		/// </summary>
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		/// <summary>
		/// This static method hides the base method of the same name. Keys for this type are
		/// registered first, then
		/// LayoutElementSceneObject&lt;BoundsLayoutElement&gt;.RegisterProperties adds the shared
		/// keys.
		/// </summary>
		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<BoundsLayoutElementSceneObject, Size>
			(
				"PreferredSize",
				(o, v) => o.LayoutElement.PrefferedSize = v,
				o => o.LayoutElement.PrefferedSize
			);

            map.Register<BoundsLayoutElementSceneObject, bool>
			(
				"PreferredFromReal",
				(o, v) => o.LayoutElement.PrefferedFromReal = v,
				o => o.LayoutElement.PrefferedFromReal
			);

            // These four registrations pass an extra enum value after the getter, which the two
            // above do not.
            map.Register<BoundsLayoutElementSceneObject, StretchMode>
            (
                "StretchMode",
                (o, v) => o.LayoutElement.StretchMode = v,
                o => o.LayoutElement.StretchMode,
                StretchMode.None
            );

            map.Register<BoundsLayoutElementSceneObject, StretchDirection>
            (
                "StretchDirection",
                (o, v) => o.LayoutElement.StretchDirection = v,
                o => o.LayoutElement.StretchDirection,
                StretchDirection.Both
            );

            map.Register<BoundsLayoutElementSceneObject, HAlignment>
            (
                "HAlignment",
                (o, v) => o.LayoutElement.HAlignment = v,
                o => o.LayoutElement.HAlignment,
                HAlignment.None
            );

            map.Register<BoundsLayoutElementSceneObject, VAlignment>
            (
                "VAlignment",
                (o, v) => o.LayoutElement.VAlignment = v,
                o => o.LayoutElement.VAlignment,
                VAlignment.None
            );

            return LayoutElementSceneObject<BoundsLayoutElement>.RegisterProperties(map);
		}


		public BoundsLayoutElementSceneObject(Game game) : base(game, new BoundsLayoutElement())
		{
		}

        protected override void SetContentInternal(SceneObject content)
        {
            LayoutElement.SceneObject = content;
        }
	}
}
