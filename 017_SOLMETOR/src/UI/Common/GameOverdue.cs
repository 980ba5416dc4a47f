/*
 * Keeps a three-part text row (left text, a centre container holding one text line, right text)
 * centred in a popup while the texts change length. InitPopup must run first, while the texts hold
 * their baseline strings, because it stores the starting positions and scaled widths.
 * CenterContent then re-measures the texts and shifts the content, left and centre parts by half
 * the growth. It places the right text after the centre at its original gap. GameOverdueModel
 * carries the level value, and the back button raises BackCommand.
 */
using System;
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using SOLMETOR.Resources.Core;
using Evtero.Events;

namespace UI.Common
{
	[SceneResource("UI/Common/sceneGameOverdue@.object")]
	public class GameOverdue : UIControl
	{
		/// <summary>
		/// Baseline widths in scaled pixels, captured by InitPopup. They stay at zero if any of the
		/// three texts has no parent.
		/// </summary>
		private int _leftWidth;
		private int _centerWidth;
		private int _rightWidth;

		/// <summary>
		/// Starting positions captured by InitPopup. CenterContent always offsets from these, so
		/// calling it repeatedly does not pile up shifts.
		/// </summary>
		private Vector2D _contentPosition;
		private Vector2D _leftPosition;
		private Vector2D _centerPosition;
		private Vector2D _rightPosition;

		public void InitPopup()
		{
			var m_leftTextParent = _textLeft.Parent;
			var m_centerTextParent = _line0.Parent;
			var m_rightTextParent = _textRight.Parent;

			_contentPosition = _content.TransformModel.Position;
			_leftPosition = _textLeft.TransformModel.Position;
			_centerPosition = _textCenter.TransformModel.Position;
			_rightPosition = _textRight.TransformModel.Position;

			if (m_leftTextParent != null && m_centerTextParent != null && m_rightTextParent != null)
			{
				_leftWidth = (int)(_textLeft.TextLineRenderer.TextBounds.Width * _textLeft.TransformModel.Scale.X);
				_centerWidth = (int)(_line0.TextLineRenderer.TextBounds.Width * m_centerTextParent.TransformModel.Scale.X);
				_rightWidth = (int)(_textRight.TextLineRenderer.TextBounds.Width * _textRight.TransformModel.Scale.X);
			}
		}

		public void CenterContent()
		{
			var m_leftTextParent = _textLeft.Parent;
			var m_centerTextParent = _line0.Parent;
			var m_rightTextParent = _textRight.Parent;

			if (m_leftTextParent != null && m_centerTextParent != null && m_rightTextParent != null)
			{
				int leftTextWidth = (int)(_textLeft.TextLineRenderer.TextBounds.Width * _textLeft.TransformModel.Scale.X);
				int centerTextWidth = (int)(_line0.TextLineRenderer.TextBounds.Width * m_centerTextParent.TransformModel.Scale.X);
				int rightTextWidth = (int)(_textRight.TextLineRenderer.TextBounds.Width * _textRight.TransformModel.Scale.X);
				// The shift is half the change in total width. >> binds looser than + and -, so
				// the whole difference is halved. Example: baseline 40+60+40=140 and now
				// 40+100+40=180 gives (180-140)>>1=20, so at scale 1 everything moves 20 left. A
				// shrink gives a negative shift and moves the row right, and -5>>1 is -3.
				float deltaPos = (leftTextWidth + centerTextWidth + rightTextWidth - (_leftWidth + _centerWidth + _rightWidth) >> 1) * _textLeft.TransformModel.Scale.X;
				_content.TransformModel.Position = new Vector2D(_contentPosition.X - deltaPos, _contentPosition.Y);
				_textLeft.TransformModel.Position = new Vector2D(_leftPosition.X - deltaPos, _leftPosition.Y);
				_textCenter.TransformModel.Position = new Vector2D(_centerPosition.X - deltaPos, _centerPosition.Y);

				// The gap between the right text's original position and the end of the centre
				// part, measured from the baseline width.
				float rightDistance = _rightPosition.X - _centerWidth - _centerPosition.X;
				// Example: with the centre moved to 80, a new centre width of 100 and a gap of 10,
				// the right text lands at 190. It follows the centre's right edge instead of
				// moving by deltaPos.
				_textRight.TransformModel.Position = new Vector2D(_textCenter.TransformModel.Position.X + centerTextWidth + rightDistance, _rightPosition.Y);
			}
		}

		public class GameOverdueModel: Model
		{
			private static readonly string LevelKey = "{Level}";

			public GameOverdueModel(GameOverdue sceneObject): base(sceneObject)
			{
			}

			public string Level
			{
				get { return Get(LevelKey); }
				set { Set(LevelKey, value); }
			}
		}

		#region Generated Code
		private Button _backBtn;
		public Action BackCommand;
		private SceneObject _content;
		private NinePatchSceneObject _titleBg;
		private BitmapTextSceneObject _titleTxt;
		private BitmapTextSceneObject _textLeft;
		private BitmapTextSceneObject _textRight;
		private SceneObject _textCenter;
		private BitmapTextSceneObject _line0;

		public GameOverdueModel DataModel;

		public GameOverdue(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			_backBtn = _sceneObject.FindById<Button>("BackBtn");
			// BackCommand is read at click time, so it can be assigned after initialisation. If it
			// is null, a click does nothing.
			_backBtn.Clicked += () => 
			{
				if(BackCommand != null)
				{
					BackCommand();
				}
			};
			_content = _sceneObject.FindById<SceneObject>("Content");
			_titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
			_titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
			_textLeft = _content.FindById<BitmapTextSceneObject>("TextLeft");
			_textRight = _content.FindById<BitmapTextSceneObject>("TextRight");
			_textCenter = _content.FindById<SceneObject>("TextCenter");
			_line0 = _textCenter.FindById<BitmapTextSceneObject>("Line0");

			DataModel = new GameOverdueModel(this);
			base.InitializeComponents();
		}

		public void BackBtn_Up() 
		{
			_backBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}



		#endregion
	}
}
