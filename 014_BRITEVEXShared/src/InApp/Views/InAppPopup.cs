/*
 * Popup that shows one web image scaled to fit the screen, with a square close button near its
 * top-right corner. The caller sets StreamImageData. When WebImageSceneObject raises Loaded, the
 * image is sized and centred and the button is revealed; on failure the popup cancels. The button
 * closes with Closed, and a tap on the image closes with Action only when CloseOnTap is set.
 */
using System.IO;

using Evtero;
using Evtero.Events;
using Evtero.Scene.V2;

using SF.Common.Network;
using SF.Common.Screen;
using SF.Common.UI;
using SF.Common.UI.Controls;

namespace BRITEVEX.Shared.InApp.Views
{


public class InAppPopup : Popup<InAppPopupResult>
{
	#region Private Fields
	WebImageSceneObject _imageObject;
	readonly Rectangle _coordinateSystem;

	SquareCloseButton _closeBtn;
	#endregion

	#region Constructor & Destructor
	public InAppPopup(Evtero.Game game, UIFactory uiFactory, WebImageLoader webImageLoader, ScreenManager screenManager)
		: base(new SceneObject(game), null)
	{
		_coordinateSystem = screenManager.CoordinateSystem;

		_imageObject = new WebImageSceneObject(game, webImageLoader, true);
		_imageObject.TouchEvent += OnTap;
		_imageObject.IsTouchable = true;
		_imageObject.Loaded += OnImageLoaded;

		_closeBtn = uiFactory.CreateAndInitialize<SquareCloseButton>();

		_closeBtn.Button.Clicked += () => DoClose(InAppPopupResult.Closed);

		_closeBtn.Hidden = true;

		// The button is a child of the image, so its position set on load is relative to the
		// image.
		_imageObject.AddChild(_closeBtn);

		_sceneObject.AddChild(_imageObject);

		_sceneObject.Id = GetType().Name;

	}



	#endregion

	#region Public Methods
	public Stream StreamImageData
	{
		get { return _imageObject.Stream; }
		set { _imageObject.Stream = value; }
	}

	public System.Action OnShowAction { get; set; }

	public bool CloseOnTap { get; set; }

	#endregion

	#region Private Methods
	void OnImageLoaded(bool success)
	{
		if (success)
		{
			Evtero.Graphics.Texture2D texture = _imageObject.SpriteFrameSheetReference.Texture;
			Size textureSize = new Size(texture.Width, texture.Height);
			float coordinateSystemWidth = _coordinateSystem.Width*0.9f;
			float coordinateSystemHeight = _coordinateSystem.Height*0.9f;
			float widthScale = coordinateSystemWidth/textureSize.Width;
			float heightScale = coordinateSystemHeight/textureSize.Height;
			// Taking the smaller scale fits the image inside 90% of the coordinate system while
			// keeping its aspect ratio. For example, a 2000x1000 texture on a 1000x800 system
			// gives scales of 0.45 and 0.72, so 0.45 is used and the image becomes 900x450.
			float scaleKoeff = System.Math.Min(widthScale, heightScale);

			_imageObject.Size = new Size((int) (textureSize.Width*scaleKoeff), (int) (textureSize.Height*scaleKoeff));

			// Placing the origin at the image centre lets the position below put the image in the
			// middle of the coordinate system.
			_imageObject.TransformModel.Origin = new Vector2D(_imageObject.Size.Width/2f, _imageObject.Size.Height/2f);
			_imageObject.TransformModel.Position = new Vector2D(_coordinateSystem.Left + (_coordinateSystem.Width/2f),
				_coordinateSystem.Top + (_coordinateSystem.Height/2f));

			_imageObject.TouchableArea = new Rectangle(0, 0, _imageObject.Size.Width, _imageObject.Size.Height);

			_closeBtn.TransformModel.Position = new Vector2D(_imageObject.Size.Width - _closeBtn.Size.Width/2f + 11f, _closeBtn.Size.Height/2f);
			_closeBtn.Hidden = false;
		}
		else
		{
			Cancel();
		}
	}

	public override void OnShow()
	{
		if (OnShowAction != null)
		{
			OnShowAction();
		}
	}

	void OnTap(SceneObject sceneObject, AbstractTouchEvent abstractTouchEvent)
	{
		if (!(abstractTouchEvent is TapEvent))
		{
			return;
		}
		if (CloseOnTap)
		{
			DoClose(InAppPopupResult.Action);
		}

	}
	#endregion
}

}
