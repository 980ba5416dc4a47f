/*
 * Wraps the merge-accounts pop-up. InitializeComponents finds the close, login and generic buttons
 * with their text and background pieces, and sends each button click to a public command field.
 * MergeAccoutsPopupModel holds two strings, Name and BtnName, stored in the base Model under fixed
 * keys. The remaining methods send up or dis events to button state machines and need
 * InitializeComponents to have run first.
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
	[SceneResource("UI/Common/sceneMergeAccoutsPopup@.object", ScreenConstructor.SceneObjectAndContentManager)]
	public class MergeAccoutsPopup : UIControl
	{
		private Button _closeBtn;
		public System.Action CloseCommand;
		private NinePatchSceneObject _titleBg;
		private BitmapTextSceneObject _line1Text;
		private BitmapTextSceneObject _line4Txt;
		private Button _loginBtn;
		public System.Action LoginCommand;
		private Button _genericBtn;
		public System.Action GenericCommand;
		private TtfTextSceneObject _greetingsTxt;
		/// <summary>
		/// Several objects share the id Line2Text, so they are gathered into one collection rather
		/// than a single label.
		/// </summary>
		private IReadOnlyCollection<BitmapTextSceneObject> _line2Text;
		private BitmapTextSceneObject _line3Txt;
		private NinePatchSceneObject _btnBg;
		private BitmapTextSceneObject _nameBtnText;

		public MergeAccoutsPopupModel DataModel;

		/// <summary>
		/// Each property gets and sets one base Model entry through its static key, so reads and
		/// writes of a property use the same key.
		/// </summary>
		public class MergeAccoutsPopupModel : Model
		{
			public MergeAccoutsPopupModel(MergeAccoutsPopup sceneObject) : base(sceneObject)
			{
			}

			private static readonly string NameKey = "{Name}";
			public string Name
			{
				get
				{
					return Get<string>(NameKey);
				}
				set
				{
					Set(NameKey, value);
				}
			}

			private static readonly string BtnNameKey = "{BtnName}";
			public string BtnName
			{
				get
				{
					return Get<string>(BtnNameKey);
				}
				set
				{
					Set(BtnNameKey, value);
				}
			}
		}

		public MergeAccoutsPopup(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
					: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			// The command field is read at click time, so it can be assigned after initialization;
			// while it is null, the click is ignored.
			_closeBtn.Clicked += () => 
			{
				if (CloseCommand != null)
				{
					CloseCommand();
				}
			};
			

			_titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
			_line1Text = _sceneObject.FindById<BitmapTextSceneObject>("Line1Text");
			_line4Txt = _sceneObject.FindById<BitmapTextSceneObject>("Line4Txt");
			_loginBtn = _sceneObject.FindById<Button>("LoginBtn");
			_loginBtn.Clicked += () => 
			{
				if (LoginCommand != null)
				{
					LoginCommand();
				}
			};
			

			_genericBtn = _sceneObject.FindById<Button>("GenericBtn");
			_genericBtn.Clicked += () => 
			{
				if (GenericCommand != null)
				{
					GenericCommand();
				}
			};
			

			_greetingsTxt = _sceneObject.FindById<TtfTextSceneObject>("GreetingsTxt");
			_line2Text = _sceneObject.FindAllById<BitmapTextSceneObject>("Line2Text");
			// These lookups start from the buttons, so in the scene Line3Txt must sit inside
			// LoginBtn, and BtnBg and NameBtnText inside GenericBtn.
			_line3Txt = _loginBtn.FindById<BitmapTextSceneObject>("Line3Txt");
			_btnBg = _genericBtn.FindById<NinePatchSceneObject>("BtnBg");
			_nameBtnText = _genericBtn.FindById<BitmapTextSceneObject>("NameBtnText");
			// The model is built after every lookup, and the base initializer runs last, with all
			// fields already set.
			DataModel = new MergeAccoutsPopupModel(this);
			base.InitializeComponents();
		}

		public void CloseBtn_Up()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		/// <summary>
		/// Sends dis to the close button's state machine; in this class the login and generic
		/// buttons only ever receive up.
		/// </summary>
		public void CloseBtn_Dis()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}
		

		public void LoginBtn_Up()
		{
			_loginBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		

		public void GenericBtn_Up()
		{
			_genericBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
	}
}
