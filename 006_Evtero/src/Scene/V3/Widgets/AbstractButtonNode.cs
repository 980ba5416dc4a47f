using Evtero.Components;

namespace Evtero.Scene.V3.Widgets
{
    /// <summary>
    /// A widget base for buttons: "Down" is exposed by name as the Checked state, and DoClick
    /// raises the Clicked event when anyone has subscribed.
    /// </summary>
    public abstract class AbstractButtonNode : WidgetNode
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		public override PropertyMap GetPropertyMap () { return PropertyMap; }
		protected static new PropertyMap RegisterProperties (PropertyMap map) {
			map.Register<AbstractButtonNode, bool>("Down",
                (o,v)=>o.Checked = v,
                o=>o.Checked);
			return WidgetNode.RegisterProperties(map);
		}

        public event System.Action Clicked;

		protected AbstractButtonNode(Game game, int capacity = 0) : base(game, capacity) {}
		public void DoClick() { if (Clicked != null) Clicked(); }
    }
}
