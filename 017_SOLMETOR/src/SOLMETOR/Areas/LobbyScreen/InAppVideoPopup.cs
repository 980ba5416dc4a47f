/*
 * Shows a video scene object as a popup that is scaled to fit within 90% of the screen's
 * coordinate system, centered, with a close button pinned to its top-right corner. The constructor
 * creates the close button hidden. Assigning StreamVideoSceneObject attaches the video and the
 * button, sizes and positions both, and only then reveals the button. The button closes the popup
 * with no result argument, while a tap on the video closes it with InAppPopupResult.Action, but
 * only when CloseOnTap is set.
 */
using System;
using Evtero;
using Evtero.Scene.V2;
using SF.Common.Screen;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.InApp.Views;

namespace SOLMETOR.Areas.LobbyScreen
{
    public class InAppVideoPopup : Popup<InAppPopupResult>
	{

		private readonly Game _game;
		private Rectangle _coordinateSystem;

		private readonly SquareCloseButton _closeBtn;

		public InAppVideoPopup (Game game, UIFactory uiFactory, ScreenManager screenManager) : base(new Evtero.Scene.V2.SceneObject(game))
		{
			_game = game;
			_coordinateSystem = screenManager.CoordinateSystem;
			_closeBtn = uiFactory.CreateAndInitialize<SquareCloseButton> ();
			_closeBtn.Button.Clicked += () =>
			{
				DoClose ();
			};
			_closeBtn.Hidden = true;
		}

		public VideoSyncStreamingSceneObject StreamVideoSceneObject
		{
			set
			{
				var streamingSceneObject = value;
				// A null value is ignored, so the popup has no video and its close button stays
				// hidden.
				if (streamingSceneObject == null)
				{
					return;
				}
				streamingSceneObject.AddChild (_closeBtn);
				_sceneObject.AddChild (streamingSceneObject);
				streamingSceneObject.TouchEvent += OnTap;
				streamingSceneObject.IsTouchable = true;

				var size = streamingSceneObject.Size;

				// This is fit-inside scaling that keeps the aspect ratio. With a 1000x600 area the
				// target box is 900x540. For a 640x360 video wRatio is 1.40625 and hRatio is 1.5,
				// so the smaller value wins and the video becomes 900x506.
				var width = _coordinateSystem.Width * 0.9f;
				var height = _coordinateSystem.Height * 0.9f;

				var wRatio = width / size.Width;
				var hRatio = height / size.Height;
				var ratio = Math.Min (wRatio, hRatio);

				streamingSceneObject.Size = new Size ((int)(size.Width * ratio), (int)(size.Height * ratio));
				// The origin sits at the video's center, so the Position set next places that
				// center in the middle of the area.
				streamingSceneObject.TransformModel.Origin = new Vector2D (streamingSceneObject.Size.Width / 2.0f, streamingSceneObject.Size.Height / 2.0f);
				streamingSceneObject.TransformModel.Position = new Vector2D (_coordinateSystem.Left + _coordinateSystem.Width / 2.0f, _coordinateSystem.Top + _coordinateSystem.Height / 2.0f);

				// The touchable area is in the video's local coordinates and covers the whole
				// scaled frame, so a tap anywhere on it reaches OnTap.
				streamingSceneObject.TouchableArea = new Rectangle (0, 0, streamingSceneObject.Size.Width, streamingSceneObject.Size.Height);
                
				// The button is a child of the video, so this position is local. Its top lines up
				// with the video's top edge, and its right side overhangs the video's right edge
				// by 11 units.
				_closeBtn.TransformModel.Position = new Vector2D(streamingSceneObject.Size.Width - _closeBtn.Size.Width / 2.0f + 11, _closeBtn.Size.Height / 2.0f);
				_closeBtn.Hidden = false;
			}
		}

		private void OnTap (SceneObject arg1, Evtero.Events.AbstractTouchEvent arg2)
		{
			if (CloseOnTap && arg2 is Evtero.Events.TapEvent)
			{
				DoClose (InAppPopupResult.Action);
			}
		}

		public Action OnShowAction { get; set; }

		public bool CloseOnTap { get; set; }

		public override void OnShow ()
		{
			OnShowAction.Invoke ();
		}
	}
}
