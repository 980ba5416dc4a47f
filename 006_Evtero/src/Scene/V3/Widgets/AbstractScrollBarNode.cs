using Evtero.Components;
using Evtero.Models;
using Evtero.Utils;

namespace Evtero.Scene.V3.Widgets
{
    /// <summary>
    /// Drives a scroll bar from a NumericBar. Value changes move the node along its Direction and,
    /// under the DependsContent style, show or hide it depending on whether the content scrolls.
    /// Initialize sizes the bar's virtual content from the node's and the parent's bounds. Hiding
    /// works through the color-alpha behavior, which is driven by a ManualFramePulse that is added
    /// to the game's pulser pass on every update.
    /// </summary>
    public abstract class AbstractScrollBarNode : AbstractNode
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		public override PropertyMap GetPropertyMap () { return PropertyMap; }
		protected static new PropertyMap RegisterProperties (PropertyMap map) {
            map.Register<AbstractScrollBarNode, int>("Direction",
                (o,v)=>o.Direction = (Direction)v,
                o=>(int)o.Direction);

			// The integer is an index into the default strategy collection; the getter returns the
			// current strategy's IntType.
			map.Register<AbstractScrollBarNode, int>("Strategy",
                (o,v)=>o.NumericBar.Strategy = BarStrategyCollection.DefaultStrategyCollection[v],
                o=>o.NumericBar.Strategy.IntType);
			return AbstractNode.RegisterProperties(map);
		}

		public readonly ManualFramePulse ManualFramePulse;
		public readonly NumericBar NumericBar;

		public Direction Direction;
		public ScrollBarHideBehavior HideBehavior;
		public ScrollBarStyle Style;

		protected AbstractScrollBarNode(Game game, AbstractBarStrategy strategy, Direction direction) : base(game) {
			ManualFramePulse = new ManualFramePulse();
			NumericBar = new NumericBar(strategy);
			Direction = direction;
			HideBehavior = new ColorAlphaScrollBarHideBehavior(this, TransformModel, ManualFramePulse);

			NumericBar.ValueChange += OnValueChange;
		}

		/// <summary>
		/// The position becomes the X or Y translation depending on Direction; any other direction
		/// leaves the position unchanged.
		/// </summary>
		protected virtual void OnValueChange(float position, int pageSize, int contentSize)
		{
			switch (Direction)
			{
				case Direction.Horizontal:
					TransformModel.Position = new Vector2D(position, 0);
				break;
				case Direction.Vertical:
					TransformModel.Position = new Vector2D(0, position);
				break;
			}
			if (Style == ScrollBarStyle.DependsContent)
			{
				if (NumericBar.HasScrollingContent ()) HideBehavior.Show ();
				else HideBehavior.Hide ();
			}
		}

		protected override void OnInitialize ()
		{
			base.OnInitialize ();
			if (Style == ScrollBarStyle.AlwaysVisible) HideBehavior.Show ();
			// Without a parent, the virtual content size is not set here. With one, the node's
			// extent along its axis and the parent's extent on the same axis are passed to the
			// bar.
			if (Parent != null) {
				switch (Direction)
				{
					case Direction.Horizontal:
						NumericBar.SetVirtualContentSize(BoundingRect.Width, Parent.BoundingRect.Width);
					break;
					case Direction.Vertical:
						NumericBar.SetVirtualContentSize(BoundingRect.Height, Parent.BoundingRect.Height);
					break;
				}
			}
		}

		public void Show() {
			// Manual-style bars are shown only when there is content to scroll; the other styles
			// ignore Show and Hide.
			if (Style == ScrollBarStyle.Manual && NumericBar.HasScrollingContent())
				HideBehavior.Show ();
		}
		public void Hide() { if (Style == ScrollBarStyle.Manual) HideBehavior.Hide (); }

		public override void Update (GameTime time, TransformModel transformModel, AbstractModel[] customModels)
		{
			base.Update (time, transformModel, customModels);
			// The pulse is queued again on every update so the hide behavior keeps advancing.
			Game.PulserPass.Add (ManualFramePulse);
		}
    }
}
