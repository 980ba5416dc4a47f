/*
 * Holder whose content is a multiline text renderer scene object. Setting the content passes that
 * object's text renderer, not the scene object itself, to the text block element. Its property map
 * adds a preferred size key before the generic layout element keys and the scene object keys.
 */
using Evtero.Components;
using Evtero.Layouts;

namespace Evtero.Scene.V2.Layout
{
    public class TextBlockLayoutElementSceneObject : LayoutElementContentSceneObject<MultilineTextRendererSceneObject, TextBlockLayoutElement>
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<TextBlockLayoutElementSceneObject, Size>
            (
                "PreferredSize",
                (o, v) => o.LayoutElement.PrefferedSize = v,
                o => o.LayoutElement.PrefferedSize
            );

            return LayoutElementSceneObject<TextBlockLayoutElement>.RegisterProperties(map);
        }

        public TextBlockLayoutElementSceneObject(Game game) : base(game, new TextBlockLayoutElement())
        {
        }

        protected override void SetContentInternal(MultilineTextRendererSceneObject content)
        {
            // A null content throws NullReferenceException here.
            LayoutElement.TextBlockRenderer = content.TextRenderer;
        }
    }
}
