/*
 * Game component that shows one texture filling the default parallel projection. The constructor
 * sizes the renderer from that projection. OnInitialize loads the texture named at construction if
 * that name is non-empty. Draw renders the texture between a matching push and pop of batch
 * states.
 */
using System;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Platform;
using Evtero.Renderers;
using OpenTK;

namespace Evtero.Components
{
	public class Splash : GameComponent
	{

		#region Fields
		readonly IContentManager _contentManager;
		readonly string _splashName;

		public readonly TextureRenderer TextureRenderer;
		public Vector2D Position;
		public String SplashName;

		#endregion Fields

		#region Constructors

		public Splash(Game game, IContentManager contentManager, string splashName)
			: base(game)
		{
			_splashName = splashName;
			_contentManager = contentManager;
			TextureRenderer = new TextureRenderer();
			TextureRenderer.StretchMode = StretchMode.Fit;
			RectangleF projection = RenderSupport.DefaultProjectionState.Description.ParallelProjection;
			Position.X = projection.X;
			Position.Y = projection.Y;
			// Width and height are truncated to integers, e.g. 1279.6 becomes 1279.
			TextureRenderer.Size.Width = (int) projection.Width;
			TextureRenderer.Size.Height = (int) projection.Height;
		}

		#endregion Constructors
		public override void Draw(GameTime time, RenderSupport renderSupport)
		{
			renderSupport.BatchStateManager.PushStates(null, null, null, null, null, null);
			TextureRenderer.Draw(Position, Vector2D.Zero, Matrix2D.Identity, Color.White, renderSupport.QuadBatch);

			renderSupport.BatchStateManager.PopStates();
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			// With no name, no texture is loaded, and Draw runs with a renderer whose Texture was
			// never set.
			if (!string.IsNullOrEmpty(_splashName))
			{
				TextureRenderer.Texture = _contentManager.Load<Texture2D>(_splashName);
			}
		}
	}
}
