/*
 * Forms the base for scroll bars. UpdateSize stores the viewport and content sizes and passes
 * them, together with the parent's bounding size, to the abstract UpdateScrollBarParams.
 * Visibility is driven through HideBehavior according to Style: AlwaysVisible shows the bar at
 * initialization, DependsContent toggles it on every UpdateSize, and Show and Hide act only for
 * the default style. Direction selects whether widths or heights are compared when deciding if
 * content scrolls.
 */
namespace Evtero.Scene.V2.Widgets
{
	using Evtero;
	using Evtero.Events;
	using Evtero.Graphics;
	
	/// <summary>
	/// Represents a scroll bar.
	/// </summary>
	public abstract class AbstractScrollBar : SceneObject, IScrollBar
	{
		protected AbstractScrollBar(Game game, Direction direction) : base(game)
		{
			this.Direction = direction;
			HideBehavior = new ColorAlphaScrollBarHideBehavior(this, TransformModel, FramePulse);
			Effect = new VertexColor(RenderSupport);
		}
		
		protected override void OnInitialize()
		{
			base.OnInitialize();
			// An unsized bar takes the parent's bounding rectangle, so the parent must exist by
			// initialization.
			if (this.BoundingRect.IsEmpty)
				this.BoundingRect = Parent.BoundingRect;

			if (Style == ScrollBarStyle.AlwaysVisible)
				HideBehavior.Show();
		}

		public void Show()
		{
			// Show additionally requires content larger than the viewport, so a call with fitting
			// content does nothing.
			if (this.Style == default(ScrollBarStyle) && HasScrollingContent())
				HideBehavior.Show();
		}
		
		public void Hide()
		{
			if (this.Style == default(ScrollBarStyle))
				HideBehavior.Hide();
		}
		
		Size viewPortSize;
		Size contentSize;
		
		public void UpdateSize(Size viewPortSize, Size contentSize)
		{
			this.viewPortSize = viewPortSize;
			this.contentSize = contentSize;

			UpdateScrollBarParams(Parent.BoundingRect.Size, contentSize, viewPortSize);

			if (Style == ScrollBarStyle.DependsContent)
			{
				if (HasScrollingContent())
				{
					HideBehavior.Show();
				}
				else
				{
					HideBehavior.Hide();
				}
			}
		}
		
		protected void Update()
		{
			// This reruns the calculation with the sizes stored by the last UpdateSize, for
			// example after the parent's bounds change.
			UpdateScrollBarParams(Parent.BoundingRect.Size, this.contentSize, this.viewPortSize);
		}
		
		public readonly Direction Direction;
		
		public ScrollBarStyle Style;
		
		public ScrollBarHideBehavior HideBehavior;
		
		public abstract void UpdatePosition(Vector2D contentPosition);
		
		protected abstract void UpdateScrollBarParams(Size scrollSliderSize, Size contentSize, Size viewPortSize);
		
		protected bool HasScrollingContent()
		{
			bool horizontal = this.Direction == Direction.Horizontal;
			var viewSize = horizontal ? viewPortSize.Width : viewPortSize.Height;
			var scrollSize = horizontal ? contentSize.Width : contentSize.Height;
			
			// For example, a vertical bar with a viewport height of 400 and a content height of
			// 1200 returns true, while equal sizes return false.
			return scrollSize > viewSize;
		}
	}
}
