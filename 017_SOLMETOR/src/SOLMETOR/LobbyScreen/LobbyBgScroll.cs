/*
 * Builds a horizontally scrolling strip from progress bars. Call AddContent for each item, then
 * Validate once before ScrollTo. Validate sorts the items by X and stores their positions in _arr.
 * It then sets each item's X to 0 and wraps the item in a BoundedProgressBar child, which clips
 * drawing to the item's on-screen bounds. ScrollTo slides a wrapper left once the scroll position
 * passes its item's stored X. SetVisibility shows two neighbouring items and hides the rest.
 */
using System.Linq;
using Evtero;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Models;
using Evtero.Platform;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using System;
using System.Collections.Generic;

namespace SOLMETOR.LobbyScreen
{
    public class LobbyBgScroll : SceneObject
    {
        public LobbyBgScroll(Game game) : base(game)
        {
            _movableItems = new List<ProgressBar>();
        }

        public Size ContentSize { get; set; }

        public void AddContent(ProgressBar sceneObject)
        {
            _movableItems.Add(sceneObject);
        }

        public void Validate()
        {
            // Sorting by X lets index i in _movableItems, _arr and _bpbs refer to the same item,
            // leftmost first.
            _movableItems = _movableItems.OrderBy(item => item.TransformModel.Position.X).ToList();
            int count = _movableItems.Count;
            var arr = new Vector2D[count];
            var bpbs = new BoundedProgressBar[count];
			for (int i = 0; i < count; i++)
			{
			    var mvi = _movableItems[i];
			    arr[i] = mvi.TransformModel.Position;
                // Only X is reset and Y is kept, so every item starts at the strip's left edge
                // until ScrollTo moves its wrapper.
                mvi.TransformModel.Position = new Vector2D(0,mvi.TransformModel.Position.Y);
			    // DrawOrder goes from count for the leftmost item down to 1 for the rightmost.
			    var obpb = new BoundedProgressBar(mvi) {DrawOrder = count - i};
                AddChild(obpb);
                bpbs[i] = obpb;
			}
            _arr = arr;
		    _bpbs = bpbs;
        }

		public void ScrollTo(Vector2D position)
		{
			for (int i = 0; i < _movableItems.Count; i++)
			{
				TransformModel tm = _bpbs[i].TransformModel;
				// Example: a stored X of 300 with position X 500 puts the wrapper at X -200, while
				// a stored X of 700 keeps it at 0.
				if (_arr[i].X < position.X)
				{
					tm.Position = new Vector2D(_arr[i].X - position.X, tm.Position.Y);
				}
				else
				{
					tm.Position = new Vector2D(0, tm.Position.Y);
				}
			}
		}

        public void SetVisibility(int index)
        {
            for (int i = 0; i < _movableItems.Count; i++)
            {
                // Works on the inner bars, not the wrappers; with five items, index 2 leaves only
                // items 2 and 3 visible.
                _movableItems[i].Hidden = i < index || i > index + 1;
            }
        }

        private List<ProgressBar> _movableItems;
        private Vector2D[] _arr;
		private BoundedProgressBar[] _bpbs;
	}

	public class BoundedProgressBar : ProgressBar
	{
		public BoundedProgressBar(ProgressBar sceneObject) : base(sceneObject.Game)
		{
			_sceneObject = sceneObject;
			AddChild(_sceneObject);
		    Game.Platform.GameView.DisplayModeChange += GameViewOnDisplayModeChange;
		    GameViewOnDisplayModeChange(Game.Platform.GameView.CurrentDisplayMode);
		    _rd = new RasterizerContextDescription
		    {
		        ScissorTestEnable = true,
		        ViewPortEnable = false
		    };
		}

	    /// <summary>
	    /// Recomputes the world-to-pixel mapping from the default viewport and projection; the
	    /// constructor calls it once and then on each display-mode change.
	    /// </summary>
	    private void GameViewOnDisplayModeChange(DisplayMode obj)
	    {
	        var vp = RenderSupport.DefaultRasterizerContext.ViewPort;
            var parallelProjection = RenderSupport.DefaultProjectionState.Description.ParallelProjection;
	        // Pixels per world unit: a 1920-wide viewport over a 960-wide projection gives an X
	        // ratio of 2.
	        _ratio = new Vector2D(vp.Width / parallelProjection.Width, vp.Height / parallelProjection.Height);
	        _offset = new Vector2D(parallelProjection.X, parallelProjection.Y);
	        _absoluteOffset = new Vector2D(vp.Left, vp.Top);
	    }

		public override void Draw(GameTime time, RenderSupport renderSupport)
		{
		    // Flushing first keeps drawing batched earlier outside this scissor state.
		    renderSupport.BatchStateManager.Flush();
			Vector2D worldPosition = _sceneObject.TransformModel.WorldPosition;
		    Size size = _sceneObject.Size;

			// The wrapped bar's world rectangle in pixels: world X 100, projection X 0, ratio 2
			// and viewport left 0 give pixel X 200.
			var r = new Rectangle(
			    (int)Math.Round((worldPosition.X - _offset.X)*_ratio.X + _absoluteOffset.X),
			    (int)Math.Round((worldPosition.Y - _offset.Y)*_ratio.Y + _absoluteOffset.Y),
			    (int) Math.Round(size.Width*_ratio.X),
			    (int) Math.Round(size.Height*_ratio.Y));
			var vp = RenderSupport.DefaultRasterizerContext.ViewPort;
			// Clamps the rectangle to the viewport's edges on all four sides.
			_rd.Scissor = new Rectangle(Math.Max(r.X, vp.Left), Math.Max(r.Y, vp.Top),
				Math.Min(r.X + r.Width, vp.Left + vp.Width) - Math.Max(r.X, vp.Left),
				Math.Min(r.Y + r.Height, vp.Top + vp.Height) - Math.Max(r.Y, vp.Top));
			var rc = RenderSupport.RasterizerContextBuilder.Build(_rd);

			renderSupport.BatchStateManager.PushStates(null, null, rc);
			base.Draw(time, renderSupport);
			// Flushing again draws the batched children under the scissor before PopStates
			// restores the earlier states.
			renderSupport.BatchStateManager.Flush();
			renderSupport.BatchStateManager.PopStates();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handler added in the constructor.
                Game.Platform.GameView.DisplayModeChange -= GameViewOnDisplayModeChange;
            }
            base.Dispose(disposing);
        }

        private readonly ProgressBar _sceneObject;
        private Vector2D _ratio;
        private Vector2D _offset;
	    private RasterizerContextDescription _rd;
	    private Vector2D _absoluteOffset;
	}
}
