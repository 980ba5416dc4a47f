/*
 * Wraps the generic pop-up scene. InitializeComponents finds the close button, a text container
 * with title and line labels, and a button group holding single, first and second buttons, then
 * sends each button's click to a matching public command. GenericPopUpModel holds eight strings:
 * two titles, three lines and three button names. Each is stored in the base Model under its own
 * key. The public methods send named events to the state machines of the text container, the
 * button group or one button, which lets callers choose a text layout and a one- or two-button
 * arrangement. Every one of them needs InitializeComponents to have run first.
 */
using System;
using System.Collections.Generic;
using Evtero;
using Evtero.Content;
using Evtero.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Audio;
using SF.Common.UI;
using SOLMETOR.Resources.Core;
using Evtero.Events;
using Newtonsoft.Json;

namespace UI.Common
{
	[SceneResource("UI/Common/sceneGenericPopUp@.object", ScreenConstructor.SceneObjectAndContentManager)]
	public class GenericPopUp : UIControl
	{
		private Button _closeBtn;
		/// <summary>
		/// Public Action fields rather than events, so assigning one replaces any earlier handler
		/// instead of adding to it.
		/// </summary>
		public System.Action CloseCommand;
		private SceneObject _textContainer;
		private SceneObject _buttons;
		private BitmapTextSceneObject _title0Text;
		private BitmapTextSceneObject _line1Text;
		private BitmapTextSceneObject _line2Text;
		private BitmapTextSceneObject _title1Text;
		/// <summary>
		/// Several objects under the text container share the id Line0Text, so all of them are kept
		/// as one collection instead of a single label.
		/// </summary>
		private IReadOnlyCollection<BitmapTextSceneObject> _textContainerLine0Text;
		private Button _singleBtn;
		public System.Action SingleCommand;
		private Button _firstBtn;
		public System.Action FirstCommand;
		private Button _secondBtn;
		public System.Action SecondCommand;
		private BitmapTextSceneObject _singleBtnBtnName;
		private BitmapTextSceneObject _firstBtnBtnName;
		private BitmapTextSceneObject _secondBtnBtnName;

		public GenericPopUpModel DataModel;

		/// <summary>
		/// Each property reads and writes one entry of the base Model through a static key, so the
		/// getter and setter of a property always use the same key on every instance.
		/// </summary>
		public class GenericPopUpModel : Model
		{
			public GenericPopUpModel(GenericPopUp sceneObject) : base(sceneObject)
			{
			}

			private static readonly string Title0TextKey = "{Title0Text}";
			public string Title0Text
			{
				get
				{
					return Get<string>(Title0TextKey);
				}
				set
				{
					Set(Title0TextKey, value);
				}
			}

			private static readonly string Line0TextKey = "{Line0Text}";
			public string Line0Text
			{
				get
				{
					return Get<string>(Line0TextKey);
				}
				set
				{
					Set(Line0TextKey, value);
				}
			}

			private static readonly string Line1TextKey = "{Line1Text}";
			public string Line1Text
			{
				get
				{
					return Get<string>(Line1TextKey);
				}
				set
				{
					Set(Line1TextKey, value);
				}
			}

			private static readonly string Line2TextKey = "{Line2Text}";
			public string Line2Text
			{
				get
				{
					return Get<string>(Line2TextKey);
				}
				set
				{
					Set(Line2TextKey, value);
				}
			}

			private static readonly string Title1TextKey = "{Title1Text}";
			public string Title1Text
			{
				get
				{
					return Get<string>(Title1TextKey);
				}
				set
				{
					Set(Title1TextKey, value);
				}
			}

			private static readonly string SingleBtnNameKey = "{SingleBtnName}";
			public string SingleBtnName
			{
				get
				{
					return Get<string>(SingleBtnNameKey);
				}
				set
				{
					Set(SingleBtnNameKey, value);
				}
			}

			private static readonly string FirstBtnNameKey = "{FirstBtnName}";
			public string FirstBtnName
			{
				get
				{
					return Get<string>(FirstBtnNameKey);
				}
				set
				{
					Set(FirstBtnNameKey, value);
				}
			}

			private static readonly string SecondBtnNameKey = "{SecondBtnName}";
			public string SecondBtnName
			{
				get
				{
					return Get<string>(SecondBtnNameKey);
				}
				set
				{
					Set(SecondBtnNameKey, value);
				}
			}
		}

		/// <summary>
		/// The constructor only passes its arguments to the base class, so every widget field stays
		/// null until InitializeComponents runs.
		/// </summary>
		public GenericPopUp(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
					: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			// The command field is read when the click happens, so it can be set or changed after
			// initialization, and a click with no command assigned does nothing.
			_closeBtn.Clicked += () => 
			{
				if (CloseCommand != null)
				{
					CloseCommand();
				}
			};
			

			_textContainer = _sceneObject.FindById<SceneObject>("TextContainer");
			// The button group and the text labels are searched from the text container rather
			// than the root, so in the scene they must sit inside it.
			_buttons = _textContainer.FindById<SceneObject>("Buttons");
			_title0Text = _textContainer.FindById<BitmapTextSceneObject>("Title0Text");
			_line1Text = _textContainer.FindById<BitmapTextSceneObject>("Line1Text");
			_line2Text = _textContainer.FindById<BitmapTextSceneObject>("Line2Text");
			_title1Text = _textContainer.FindById<BitmapTextSceneObject>("Title1Text");
			_textContainerLine0Text = _textContainer.FindAllById<BitmapTextSceneObject>("Line0Text");
			_singleBtn = _buttons.FindById<Button>("SingleBtn");
			_singleBtn.Clicked += () => 
			{
				if (SingleCommand != null)
				{
					SingleCommand();
				}
			};
			

			_firstBtn = _buttons.FindById<Button>("FirstBtn");
			_firstBtn.Clicked += () => 
			{
				if (FirstCommand != null)
				{
					FirstCommand();
				}
			};
			

			_secondBtn = _buttons.FindById<Button>("SecondBtn");
			_secondBtn.Clicked += () => 
			{
				if (SecondCommand != null)
				{
					SecondCommand();
				}
			};
			

			// Every button holds a label with the same id BtnName, so the lookup is made on each
			// button in turn to get that button's own label.
			_singleBtnBtnName = _singleBtn.FindById<BitmapTextSceneObject>("BtnName");
			_firstBtnBtnName = _firstBtn.FindById<BitmapTextSceneObject>("BtnName");
			_secondBtnBtnName = _secondBtn.FindById<BitmapTextSceneObject>("BtnName");
			// The model is built only after every lookup, and the base initializer runs last, so
			// all fields are already assigned when base.InitializeComponents runs.
			DataModel = new GenericPopUpModel(this);
			base.InitializeComponents();
		}

		/// <summary>
		/// Sends the event named up to the close button's state machine; like every method below,
		/// this throws NullReferenceException if called before InitializeComponents.
		/// </summary>
		public void CloseBtn_Up()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void CloseBtn_Hide()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}
		

		/// <summary>
		/// Each text-layout method sends one named event to the text container. For example,
		/// TextContainer_Title2line sends title_2line; what each event changes is defined by the
		/// container's state machine.
		/// </summary>
		public void TextContainer_Title1line()
		{
			_textContainer.StateMachine.SendEvent(new ParamEvent<string>("title_1line"));
		}
		
		public void TextContainer_Title2line()
		{
			_textContainer.StateMachine.SendEvent(new ParamEvent<string>("title_2line"));
		}
		
		public void TextContainer_Title3line()
		{
			_textContainer.StateMachine.SendEvent(new ParamEvent<string>("title_3line"));
		}
		
		public void TextContainer_Only1line()
		{
			_textContainer.StateMachine.SendEvent(new ParamEvent<string>("only_1line"));
		}
		
		public void TextContainer_Only2line()
		{
			_textContainer.StateMachine.SendEvent(new ParamEvent<string>("only_2line"));
		}
		
		public void TextContainer_Only3line()
		{
			_textContainer.StateMachine.SendEvent(new ParamEvent<string>("only_3line"));
		}
		
		public void TextContainer_2title3line()
		{
			_textContainer.StateMachine.SendEvent(new ParamEvent<string>("2title_3line"));
		}
		
		public void TextContainer_TitleMultiline()
		{
			_textContainer.StateMachine.SendEvent(new ParamEvent<string>("title_multiline"));
		}
		

		/// <summary>
		/// Sends one or two to the button group; all three buttons are wired either way, so a shown
		/// button whose command is null just ignores clicks.
		/// </summary>
		public void TextContainer_Buttons_One()
		{
			_buttons.StateMachine.SendEvent(new ParamEvent<string>("one"));
		}
		
		public void TextContainer_Buttons_Two()
		{
			_buttons.StateMachine.SendEvent(new ParamEvent<string>("two"));
		}
		

		/// <summary>
		/// Each of these sends up to the state machine of one button only, leaving the other
		/// buttons untouched.
		/// </summary>
		public void TextContainer_Buttons_SingleBtn_Up()
		{
			_singleBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void TextContainer_Buttons_FirstBtn_Up()
		{
			_firstBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void TextContainer_Buttons_SecondBtn_Up()
		{
			_secondBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
	}
}
