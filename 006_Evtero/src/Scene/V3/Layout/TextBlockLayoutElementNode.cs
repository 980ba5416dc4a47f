/*
 * A layout element node whose content is a MultilineTextRendererNode. Setting the content passes
 * that node's TextRenderer to the TextBlockLayoutElement as its TextBlockRenderer. A PreferredSize
 * property is exposed through a static map shared by all instances.
 */
using Evtero.Components;
using Evtero.Layouts;
using OpenTK;

namespace Evtero.Scene.V3.Layout
{
    public class TextBlockLayoutElementNode : LayoutElementContentNode<MultilineTextRendererNode, TextBlockLayoutElement>
    {
        #region Properties

        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        /// <summary>
        /// Adds only PreferredSize and then chains to
        /// LayoutElementNode&lt;TextBlockLayoutElement&gt;.RegisterProperties. Unlike the size
        /// element node, no RealSize or PrefferedFromReal entries are registered here.
        /// </summary>
        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<TextBlockLayoutElementNode, Size>(
                "PreferredSize",
                (o, v) => o.LayoutElement.PrefferedSize = v,
                o => o.LayoutElement.PrefferedSize, default(Size));

            return LayoutElementNode<TextBlockLayoutElement>.RegisterProperties(map);
        }

        #endregion

        public TextBlockLayoutElementNode(Game game, int capacity = 0)
            : base(game, new TextBlockLayoutElement(), capacity)
        {
        }

        protected override void SetContentInternal(MultilineTextRendererNode content)
        {
            LayoutElement.TextBlockRenderer = content.TextRenderer;
        }
    }
}
