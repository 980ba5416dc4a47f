/*
 * Draws every visible component of a collection into the render target in one batch, using the
 * caller's `BlendState` and `Effect`. `ClearMode.Immediately` clears on every frame; otherwise
 * `ClearFrame` is a one-shot request that `DoRender` resets after clearing. Setting `ClearMode`
 * also requests one clear. The projection starts as the render support's default and is replaced
 * only when `CoordinateSystemF` is given a different rectangle.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Graphics.States;

namespace Evtero.Renderers
{
	public class DrawableCollectionRenderer<T> : RenderTargetRenderer where T : GameComponent
	{
		private readonly GameComponentCollection<T> _drawableCollection;
		private ProjectionState _projectionState;
		private ClearMode _clearMode;

		public Color ClearColor;
		public bool ClearFrame;
		public BlendState BlendState;
		public Effect Effect;

		public DrawableCollectionRenderer(RenderSupport renderSupport, GameComponentCollection<T> drawableCollection)
			: base(renderSupport)
		{
			ClearFrame = true;
			ClearColor = Color.Transparent;
			_drawableCollection = drawableCollection;
			_projectionState = renderSupport.DefaultProjectionState;
		}

		public ClearMode ClearMode
		{
			get { return _clearMode; }
			set
			{
				_clearMode = value;
				ClearFrame = true;
			}
		}

		public Rectangle CoordinateSystem
		{
			get { return CoordinateSystemF.ToRectangle(); }
			set { CoordinateSystemF = new RectangleF(value); }
		}

		public RectangleF CoordinateSystemF
		{
			get
			{
				return _projectionState.Description.ParallelProjection;
			}
			set
			{
				ProjectionDescription description = _projectionState.Description;

				if (!description.ParallelProjection.Equals(value))
				{
					// A new projection state is created only when the rectangle actually changes,
					// so repeated identical assignments cost nothing.
					_projectionState = Device.CreateState<ProjectionState>(ProjectionDescription.TwoDimensional(value));
				}
			}
		}

		protected override void DoRender(GameTime time)
		{
			Device.SetRenderTarget(RenderTarget);

			if (_clearMode == ClearMode.Immediately || ClearFrame)
			{
				Device.Clear(ClearColor);
				ClearFrame = false;
			}

			RenderSupport.BatchStateManager.Begin();
			RenderSupport.BatchStateManager.PushStates(BlendState, RenderSupport.SamplerStatesManager.LinearClamp, RenderSupport.RasterizerContextBuilder.Disabled, RenderSupport.StencilStatesManager.Disabled, _projectionState, Effect);

			Components<T> visibleComponents = _drawableCollection.VisibleComponents;
			// The backing array can be longer than `Count`, so the loop uses `Count` rather than
			// the array length.
			T[] collection = visibleComponents.Collection;

			for (int i = 0; i < visibleComponents.Count; i++)
			{
				collection[i].Draw(time, RenderSupport);
			}

			RenderSupport.BatchStateManager.End();
			Device.SetRenderTarget(null);
		}
	}
}
