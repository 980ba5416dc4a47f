/*
 * A popup with four speed checkboxes (1x, 2x, 4x and 8x) that act as a single choice, a reset
 * button, and a scroll area hosting a ServicePopupContent. Clicks become the ResetClicked and
 * TimeMultiplicatorChanged events. CurrentTimeMultiplicator lets a caller change the selection
 * without raising either event. InitializeComponents finds the widgets by id, the constructor
 * labels and wires them and builds the scrolled content, and Dispose unloads the content manager.
 */
using System;
using System.Linq;
using BRITEVEX.Shared;
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using BRITEVEX.Shared.Gifts.View;
using BRITEVEX.Shared.Utils;

namespace BRITEVEX.Arena.Dev.UI
{
	[SceneResource("Popups/ServicePopup/sceneServicePopup@.object")]
	public class ServicePopup : Popup<Unit>
	{

		/// <summary>
		/// Both events start with an empty handler, so they can be raised without a null check.
		/// </summary>
		public event Action ResetClicked = ()=>{};
		public event Action<int> TimeMultiplicatorChanged = b => { };

		public ServicePopup(SceneObject rootSceneObject, UIFactory uiFactory, IHierarchicContentManager contentManager) 
			: base(rootSceneObject, contentManager)
		{
			_uiFactory = uiFactory;
			// The constructor body uses fields that are only assigned in InitializeComponents, so
			// those lookups must already have run when it executes.
			HandleCloseButton(_closeBtn);

		
			_resetBtn.Clicked += ResetBtnOnClicked;
			_speedCheckbox0BtnName.Text = "1X >";
			_speedCheckbox1BtnName.Text = "2X >>";
			_speedCheckbox2BtnName.Text = "4X >>";
			_speedCheckbox3BtnName.Text = "8X >>";
			// Each box passes its own multiplier, and CheckBoxClick uses it to decide the
			// resulting speed.
			_speedCheckbox0.Clicked += () => CheckBoxClick(_speedCheckbox0, 1);
			_speedCheckbox1.Clicked += () => CheckBoxClick(_speedCheckbox1, 2);
			_speedCheckbox2.Clicked += () => CheckBoxClick(_speedCheckbox2, 4);
			_speedCheckbox3.Clicked += () => CheckBoxClick(_speedCheckbox3, 8);
			_resetBtnBtnName.Text = "Reset";

			// Content is exposed so that callers can subscribe to its events and call SetOptions.
			Content = uiFactory.CreateAndInitialize<ServicePopupContent>();

			SetContent(Content);
		}

		private void SetContent(ServicePopupContent content)
		{
			// The scroll area is sized to the content's own size. The slider is sized to its
			// container and added beside it.
			var scrollArea = new ScrollArea(Game, content.Size);
			scrollArea.AddContent(content);
			
			var slider = MvcUtils.CreateSliderForScroll(_uiFactory, scrollArea, _scrollBarContainer.Size, ContentManager);
			_scrollBarContainer.AddChild(slider);
			_placeItem.AddChild(scrollArea);
		}

		public ServicePopupContent Content { get; private set; }

		private void ResetBtnOnClicked()
		{
			ResetClicked();
		}

		void CheckBoxClick(CheckBox sender, int speed)
		{
			var checkBoxes = new[]
			{
				_speedCheckbox0,
				_speedCheckbox1,
				_speedCheckbox2,
				_speedCheckbox3,
			};

			// If the clicked box reads Down, it becomes the choice: the other three boxes are
			// cleared and its speed is raised. Clicking 4x while 2x is down clears 2x and raises
			// 4.
			if (sender.Down)
			{
				foreach (var checkBox in checkBoxes.Where(x=> x != sender))
				{
					checkBox.Down = false;
				}
				TimeMultiplicatorChanged(speed);
			}
			else
			{
				// If the click left its box up, no box would remain selected, so the 1x box is
				// pressed and 1 is raised. This also applies when the 1x box itself is released.
				_speedCheckbox0.Down = true;
				TimeMultiplicatorChanged(1);
			}
		}

		/// <summary>
		/// The getter returns the lowest multiplier whose box is down and 1 when none is. The
		/// setter clears every box and then sets one box down, and it raises no event.
		/// </summary>
		public int CurrentTimeMultiplicator
		{
			get
			{
				if (_speedCheckbox0.Down) return 1;
				if (_speedCheckbox1.Down) return 2;
				if (_speedCheckbox2.Down) return 4;
				if (_speedCheckbox3.Down) return 8;
				return 1;
			}
			set
			{
				_speedCheckbox0.Down = _speedCheckbox1.Down = _speedCheckbox2.Down = _speedCheckbox3.Down = false;
				switch (value)
				{
					case 8:
						_speedCheckbox3.Down = true;
						break;
					case 4:
						_speedCheckbox2.Down = true;
						break;
					case 2:
						_speedCheckbox1.Down = true;
						break;
					default:
						_speedCheckbox0.Down = true;
						break;
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			// The content manager is unloaded only on the disposing path, after the base class has
			// finished its own disposal.
			base.Dispose( disposing );
			if( disposing )
			{
				ContentManager.UnLoad();				
			}
		}

		/// <summary>
		/// These methods send a named state event to one checkbox's state machine. They raise no
		/// popup event and do not touch the other boxes.
		/// </summary>
		public void SpeedCheckbox3_Disabled()
		{
			_speedCheckbox3.StateMachine.SendEvent(new ParamEvent<string>("disabled"));
		}

		public void SpeedCheckbox3_Up()
		{
			_speedCheckbox3.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void SpeedCheckbox2_Disabled()
		{
			_speedCheckbox2.StateMachine.SendEvent(new ParamEvent<string>("disabled"));
		}

		public void SpeedCheckbox2_Up()
		{
			_speedCheckbox2.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void SpeedCheckbox1_Disabled()
		{
			_speedCheckbox1.StateMachine.SendEvent(new ParamEvent<string>("disabled"));
		}

		public void SpeedCheckbox1_Up()
		{
			_speedCheckbox1.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		public void SpeedCheckbox0_Disabled()
		{
			_speedCheckbox0.StateMachine.SendEvent(new ParamEvent<string>("disabled"));
		}

		public void SpeedCheckbox0_Up()
		{
			_speedCheckbox0.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}

		protected override void InitializeComponents()
		{
			// The ids must match the objects in the scene resource. Each BtnName label is searched
			// inside its own widget, so the widgets are found first, and the base call comes last.
			_speedCheckbox3 = _sceneObject.FindById<CheckBox>("SpeedCheckbox3");
			_speedCheckbox2 = _sceneObject.FindById<CheckBox>("SpeedCheckbox2");
			_speedCheckbox1 = _sceneObject.FindById<CheckBox>("SpeedCheckbox1");
			_speedCheckbox0 = _sceneObject.FindById<CheckBox>("SpeedCheckbox0");
			_scrollBarContainer = _sceneObject.FindById<SceneObject>("ScrollBarContainer");
			_placeItem = _sceneObject.FindById<SceneObject>("PlaceItem");
			_titleText = _sceneObject.FindById<TextRendererSceneObject>("TitleText");
			_resetBtn = _sceneObject.FindById<Button>("ResetBtn");
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			_speedCheckbox3BtnName = _speedCheckbox3.FindById<TextRendererSceneObject>("BtnName");
			_speedCheckbox2BtnName = _speedCheckbox2.FindById<TextRendererSceneObject>("BtnName");
			_speedCheckbox1BtnName = _speedCheckbox1.FindById<TextRendererSceneObject>("BtnName");
			_speedCheckbox0BtnName = _speedCheckbox0.FindById<TextRendererSceneObject>("BtnName");
			_resetBtnBtnName = _resetBtn.FindById<TextRendererSceneObject>("BtnName");
			base.InitializeComponents();
		}

		private readonly UIFactory _uiFactory;

		private CheckBox _speedCheckbox3;

		private CheckBox _speedCheckbox2;

		private CheckBox _speedCheckbox1;

		private CheckBox _speedCheckbox0;

		private SceneObject _scrollBarContainer;

		private SceneObject _placeItem;

		private TextRendererSceneObject _titleText;

		private Button _resetBtn;

		private Button _closeBtn;

		private TextRendererSceneObject _speedCheckbox3BtnName;

		private TextRendererSceneObject _speedCheckbox2BtnName;

		private TextRendererSceneObject _speedCheckbox1BtnName;

		private TextRendererSceneObject _speedCheckbox0BtnName;

		private TextRendererSceneObject _resetBtnBtnName;
	}
}
