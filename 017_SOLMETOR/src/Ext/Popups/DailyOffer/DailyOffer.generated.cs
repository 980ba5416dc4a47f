/*
 * Wraps a popup offering three purchase slots, each with a buy button, a discount panel and a
 * loyalty-benefits button, plus a close button and a benefits panel. InitializeComponents finds
 * these objects and their text labels by id, wires each button click to a public Command delegate,
 * and then creates DataModel. InitializeComponentsManual creates a second model,
 * DailySpecialOffer_DataModel. Both models write placeholder keys such as "{Coins0}" through
 * Model.Set: one formats numbers given a slot index, the other exposes one string property per
 * key. The remaining public methods send named events to the state machines of single objects to
 * switch how they look.
 */
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SOLMETOR.Resources.Core;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using SF.Common.Resources;

using SF.Common.UI;

namespace Ext.Popups.DailyOffer
{
	/// <summary>
	/// group
	///  └sceneDailyOffer_@
	///    └──mode [default]
	///     └───globalElements [default]
	///      └────Background [default]
	///     └───controls [default]
	///      └────LoyaltyBenefits [group]
	///            └Benefits0 [default]
	///             └LoyaltyBenefits0Btn [button]
	///            └Benefits1 [default]
	///             └LoyaltyBenefits1Btn [button]
	///            └Benefits2 [default]
	///             └LoyaltyBenefits2Btn [button]
	///      └────Buy0Btn [button]
	///      └────Buy1Btn [button]
	///      └────Buy2Btn [button]
	///      └────Discount0 [default]
	///      └────Discount1 [default]
	///      └────Discount2 [default]
	///      └────CloseBtn [button]
	/// </summary>
	[SceneResource("Ext/Popups/DailyOffer/sceneDailyOffer_@.object", ScreenConstructor.Persistent)]
	public class DailyOffer_ : SF.Common.UI.UIControl
	{
		/// <summary>
		/// Runs the base manual setup before building the formatting model, which is handed this
		/// control.
		/// </summary>
		protected override void InitializeComponentsManual ()
		{
			base.InitializeComponentsManual ();
			DailySpecialOffer_DataModel = new DailySpecialOffer_Model (this);
		}
		
		private SceneObject _background;
		/// <summary>
		/// Unlike the other objects, this one has a public setter, so outside code can replace what
		/// InitializeComponents found.
		/// </summary>
		private SceneObject _backgroundDefault;
		private Button _loyaltyBenefits0Btn;
		/// <summary>
		/// Each Command delegate is invoked when its matching button is clicked, and only if it is
		/// not null at that moment.
		/// </summary>
		public System.Action Loyaltybenefits0Command;
		private Button _loyaltyBenefits1Btn;
		public System.Action Loyaltybenefits1Command;
		private Button _loyaltyBenefits2Btn;
		public System.Action Loyaltybenefits2Command;
		private Button _buy0Btn;
		public System.Action Buy0Command;
		private Button _buy1Btn;
		public System.Action Buy1Command;
		private Button _buy2Btn;
		public System.Action Buy2Command;
		private SceneObject _discount0;
		private SceneObject _discount1;
		private SceneObject _discount2;
		private Button _closeBtn;
		public System.Action CloseCommand;
		/// <summary>
		/// Exposed publicly and also driven by the Benefits0_* event methods at the end of the
		/// class.
		/// </summary>
		private SceneObject _benefits0;
		public SceneObject Benefits0 { get { return _benefits0; } }
		
		/// <summary>
		/// Labels found under their discount panel or buy button; this class fills the fields but
		/// never writes to them itself.
		/// </summary>
		private BitmapTextSceneObject _coins0Text;
		private BitmapTextSceneObject _wasCoins0Text;
		private BitmapTextSceneObject _coins1Text;
		private BitmapTextSceneObject _wasCoins1Text;
		private BitmapTextSceneObject _coins2Text;
		private BitmapTextSceneObject _wasCoins2Text;
		private BitmapTextSceneObject _buy0BtnPriceText;
		private BitmapTextSceneObject _buy1BtnPriceText;
		private BitmapTextSceneObject _buy2BtnPriceText;
		private BitmapTextSceneObject _discount0PercentText;
		private BitmapTextSceneObject _discount1PercentText;
		private BitmapTextSceneObject _discount2PercentText;
		
		public SceneObject BackgroundDefault { get { return _backgroundDefault; } set { _backgroundDefault = value; } }
		public SceneObject Background { get { return _background; } }
		
		/// <summary>
		/// Public field, null until InitializeComponents reaches its last step.
		/// </summary>
		public DailyOffer_.DailyOffer_Model DataModel;
		public DailySpecialOffer_Model DailySpecialOffer_DataModel { get; private set; }
		
		public DailyOffer_ (SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base (rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			// These objects are searched from the root object, not from the group objects listed
			// in the summary tree.
			_background = _sceneObject.FindById<SceneObject> ("Background");
			_backgroundDefault = _sceneObject.FindById<SceneObject> ("BackgroundDefault");
			_loyaltyBenefits0Btn = _sceneObject.FindById<Button> ("LoyaltyBenefits0Btn");
			_loyaltyBenefits0Btn.Clicked += () => { if (Loyaltybenefits0Command != null) { Loyaltybenefits0Command(); } };
			_loyaltyBenefits1Btn = _sceneObject.FindById<Button> ("LoyaltyBenefits1Btn");
			_loyaltyBenefits1Btn.Clicked += () => { if (Loyaltybenefits1Command != null) { Loyaltybenefits1Command(); } };
			_loyaltyBenefits2Btn = _sceneObject.FindById<Button> ("LoyaltyBenefits2Btn");
			_loyaltyBenefits2Btn.Clicked += () => { if (Loyaltybenefits2Command != null) { Loyaltybenefits2Command(); } };
			_buy0Btn = _sceneObject.FindById<Button> ("Buy0Btn");
			_buy0Btn.Clicked += () => { if (Buy0Command != null) { Buy0Command(); } };
			_buy1Btn = _sceneObject.FindById<Button> ("Buy1Btn");
			_buy1Btn.Clicked += () => { if (Buy1Command != null) { Buy1Command(); } };
			_buy2Btn = _sceneObject.FindById<Button> ("Buy2Btn");
			_buy2Btn.Clicked += () => { if (Buy2Command != null) { Buy2Command(); } };
			_discount0 = _sceneObject.FindById<SceneObject> ("Discount0");
			_discount1 = _sceneObject.FindById<SceneObject> ("Discount1");
			_discount2 = _sceneObject.FindById<SceneObject> ("Discount2");
			_closeBtn = _sceneObject.FindById<Button> ("CloseBtn");
			_closeBtn.Clicked += () => { if (CloseCommand != null) { CloseCommand(); } };
			_benefits0 = _sceneObject.FindById<SceneObject> ("Benefits0");
			// Searched inside the discount panels, so these lookups must follow the lines that
			// fill _discount0 to _discount2.
			_coins0Text = _discount0.FindById<BitmapTextSceneObject> ("Coins0Text");
			_wasCoins0Text = _discount0.FindById<BitmapTextSceneObject> ("WasCoins0Text");
			_coins1Text = _discount1.FindById<BitmapTextSceneObject> ("Coins1Text");
			_wasCoins1Text = _discount1.FindById<BitmapTextSceneObject> ("WasCoins1Text");
			_coins2Text = _discount2.FindById<BitmapTextSceneObject> ("Coins2Text");
			_wasCoins2Text = _discount2.FindById<BitmapTextSceneObject> ("WasCoins2Text");
			// All three buy buttons hold a child with the same id "PriceText"; scoping each lookup
			// to its own button is what tells them apart.
			_buy0BtnPriceText = _buy0Btn.FindById<BitmapTextSceneObject> ("PriceText");
			_buy1BtnPriceText = _buy1Btn.FindById<BitmapTextSceneObject> ("PriceText");
			_buy2BtnPriceText = _buy2Btn.FindById<BitmapTextSceneObject> ("PriceText");
			_discount0PercentText = _discount0.FindById<BitmapTextSceneObject> ("PercentText");
			_discount1PercentText = _discount1.FindById<BitmapTextSceneObject> ("PercentText");
			_discount2PercentText = _discount2.FindById<BitmapTextSceneObject> ("PercentText");
			// Created after every lookup, so it exists only once the scene objects have been
			// found.
			DataModel = new DailyOffer_.DailyOffer_Model (this);

			// The base call comes last, after the fields and DataModel are set.
			base.InitializeComponents();
		}

		/// <summary>
		/// Turns numbers into display text and stores it under a key built from a name and a slot
		/// index; the index is not checked, so any int yields a key.
		/// </summary>
		public class DailySpecialOffer_Model : Model
		{
			public DailySpecialOffer_Model(DailyOffer_ sceneObject) : base (sceneObject) {}
			
			
			/// <summary>
			/// Example: SetCoins(1, 2500f) builds the key "{Coins1}" and stores the comma-separated
			/// text of 2500 under it. This method calls the extension as a static method because
			/// its value is a float.
			/// </summary>
			public void SetCoins(int index, float value)
			{
				this.Set("{Coins" + index + "}", Evtero.Ext.TypeExtensions.ToCommaSeparatedString(value));
			}
			public void SetPrice(int index, double value)
			{
				// The only setter that uses the fractional formatting variant, e.g. SetPrice(0,
				// 4.99) stores that variant's text of 4.99 under "{Price0}".
				this.Set("{Price" + index + "}", value.ToCommaSeparatedStringWithFractional());
			}
			public void SetDiscount(int index, double value)
			{
				// Writes the same "{Percent" keys that DailyOffer_Model's Percent0 to Percent2
				// properties use.
				this.Set("{Percent" + index + "}", value.ToCommaSeparatedString());
			}
			public void SetWasCoins(int index, double value)
			{
				this.Set("{WasCoins" + index + "}", value.ToCommaSeparatedString());
			}
			public void SetWasHR(int index, int value)
			{
				this.Set("{WasHR" + index + "}", value.ToCommaSeparatedString());
			}
			public void SetHR(int index, int value)
			{
				this.Set("{HR" + index + "}", value.ToCommaSeparatedString());
			}
			public void SetDay(int index, int value)
			{
				this.Set("{Day" + index + "}", value.ToCommaSeparatedString());
			}
			/// <summary>
			/// Despite the method name, the key written is "{StatusPoints" plus the index, matching
			/// DailyOffer_Model's StatusPoints properties.
			/// </summary>
			public void SetStatusPoins(int index, int value)
			{
				this.Set("{StatusPoints" + index + "}", value.ToCommaSeparatedString());
			}
		}

		/// <summary>
		/// Gives plain string access, one property per placeholder, with no formatting. Each key is
		/// the same string DailySpecialOffer_Model builds, e.g. Coins1 uses "{Coins1}" as
		/// SetCoins(1, ...) does.
		/// </summary>
		public class DailyOffer_Model : Model
		{
			public DailyOffer_Model(DailyOffer_ sceneObject) : base (sceneObject) {}

			/// <summary>
			/// Key strings are static, so every instance reads and writes the same key names.
			/// </summary>
			static readonly string Price0Key = "{Price0}";
			public string Price0
			{
				get { return Get(Price0Key); }
				set { Set(Price0Key, value); }
			}
			
			static readonly string Price1Key = "{Price1}";
			public string Price1
			{
				get { return Get(Price1Key); }
				set { Set(Price1Key, value); }
			}
			
			static readonly string Price2Key = "{Price2}";
			public string Price2
			{
				get { return Get(Price2Key); }
				set { Set(Price2Key, value); }
			}
			
			static readonly string Coins0Key = "{Coins0}";
			public string Coins0
			{
				get { return Get(Coins0Key); }
				set { Set(Coins0Key, value); }
			}
			
			static readonly string Percent0Key = "{Percent0}";
			public string Percent0
			{
				get { return Get(Percent0Key); }
				set { Set(Percent0Key, value); }
			}
			
			static readonly string WasCoins0Key = "{WasCoins0}";
			public string WasCoins0
			{
				get { return Get(WasCoins0Key); }
				set { Set(WasCoins0Key, value); }
			}
			
			static readonly string Coins1Key = "{Coins1}";
			public string Coins1
			{
				get { return Get(Coins1Key); }
				set { Set(Coins1Key, value); }
			}
			
			static readonly string Percent1Key = "{Percent1}";
			public string Percent1
			{
				get { return Get(Percent1Key); }
				set { Set(Percent1Key, value); }
			}
			
			static readonly string WasCoins1Key = "{WasCoins1}";
			public string WasCoins1
			{
				get { return Get(WasCoins1Key); }
				set { Set(WasCoins1Key, value); }
			}
			
			static readonly string Coins2Key = "{Coins2}";
			public string Coins2
			{
				get { return Get(Coins2Key); }
				set { Set(Coins2Key, value); }
			}
			
			static readonly string Percent2Key = "{Percent2}";
			public string Percent2
			{
				get { return Get(Percent2Key); }
				set { Set(Percent2Key, value); }
			}
			
			static readonly string WasCoins2Key = "{WasCoins2}";
			public string WasCoins2
			{
				get { return Get(WasCoins2Key); }
				set { Set(WasCoins2Key, value); }
			}
			
			static readonly string StatusPoints0Key = "{StatusPoints0}";
			public string StatusPoints0
			{
				get { return Get(StatusPoints0Key); }
				set { Set(StatusPoints0Key, value); }
			}
			
			static readonly string StatusPoints1Key = "{StatusPoints1}";
			public string StatusPoints1
			{
				get { return Get(StatusPoints1Key); }
				set { Set(StatusPoints1Key, value); }
			}
			
			static readonly string StatusPoints2Key = "{StatusPoints2}";
			public string StatusPoints2
			{
				get { return Get(StatusPoints2Key); }
				set { Set(StatusPoints2Key, value); }
			}
			
			static readonly string HR0Key = "{HR0}";
			public string HR0
			{
				get { return Get(HR0Key); }
				set { Set(HR0Key, value); }
			}
			
			static readonly string Day0Key = "{Day0}";
			public string Day0
			{
				get { return Get(Day0Key); }
				set { Set(Day0Key, value); }
			}
			
			static readonly string WasHR0Key = "{WasHR0}";
			public string WasHR0
			{
				get { return Get(WasHR0Key); }
				set { Set(WasHR0Key, value); }
			}
			
			static readonly string HR1Key = "{HR1}";
			public string HR1
			{
				get { return Get(HR1Key); }
				set { Set(HR1Key, value); }
			}
			
			static readonly string Day1Key = "{Day1}";
			public string Day1
			{
				get { return Get(Day1Key); }
				set { Set(Day1Key, value); }
			}
			
			static readonly string WasHR1Key = "{WasHR1}";
			public string WasHR1
			{
				get { return Get(WasHR1Key); }
				set { Set(WasHR1Key, value); }
			}
			
			static readonly string HR2Key = "{HR2}";
			public string HR2
			{
				get { return Get(HR2Key); }
				set { Set(HR2Key, value); }
			}
			
			static readonly string Day2Key = "{Day2}";
			public string Day2
			{
				get { return Get(Day2Key); }
				set { Set(Day2Key, value); }
			}
			
			static readonly string WasHR2Key = "{WasHR2}";
			public string WasHR2
			{
				get { return Get(WasHR2Key); }
				set { Set(WasHR2Key, value); }
			}
		}

		/// <summary>
		/// Loyalty-benefits buttons accept "up" and "hide"; the event names must match the button's
		/// state machine in the scene.
		/// </summary>
		public void LoyaltyBenefits0Btn_Up ()
		{
			_loyaltyBenefits0Btn.StateMachine.SendEvent(new ParamEvent<string> ("up"));
		}
		
		public void LoyaltyBenefits0Btn_Hide ()
		{
			_loyaltyBenefits0Btn.StateMachine.SendEvent(new ParamEvent<string> ("hide"));
		}
		public void LoyaltyBenefits1Btn_Up ()
		{
			_loyaltyBenefits1Btn.StateMachine.SendEvent(new ParamEvent<string> ("up"));
		}
		
		public void LoyaltyBenefits1Btn_Hide ()
		{
			_loyaltyBenefits1Btn.StateMachine.SendEvent(new ParamEvent<string> ("hide"));
		}
		public void LoyaltyBenefits2Btn_Up ()
		{
			_loyaltyBenefits2Btn.StateMachine.SendEvent(new ParamEvent<string> ("up"));
		}
		
		public void LoyaltyBenefits2Btn_Hide ()
		{
			_loyaltyBenefits2Btn.StateMachine.SendEvent(new ParamEvent<string> ("hide"));
		}
		public void Buy0Btn_Up ()
		{
			_buy0Btn.StateMachine.SendEvent(new ParamEvent<string> ("up"));
		}
		
		/// <summary>
		/// Buy buttons accept a third event, "dis", in addition to "up" and "hide".
		/// </summary>
		public void Buy0Btn_Dis ()
		{
			_buy0Btn.StateMachine.SendEvent(new ParamEvent<string> ("dis"));
		}
		
		public void Buy0Btn_Hide ()
		{
			_buy0Btn.StateMachine.SendEvent(new ParamEvent<string> ("hide"));
		}
		public void Buy1Btn_Up ()
		{
			_buy1Btn.StateMachine.SendEvent(new ParamEvent<string> ("up"));
		}
		
		public void Buy1Btn_Dis ()
		{
			_buy1Btn.StateMachine.SendEvent(new ParamEvent<string> ("dis"));
		}
		
		public void Buy1Btn_Hide ()
		{
			_buy1Btn.StateMachine.SendEvent(new ParamEvent<string> ("hide"));
		}
		public void Buy2Btn_Up ()
		{
			_buy2Btn.StateMachine.SendEvent(new ParamEvent<string> ("up"));
		}
		
		public void Buy2Btn_Dis ()
		{
			_buy2Btn.StateMachine.SendEvent(new ParamEvent<string> ("dis"));
		}
		
		public void Buy2Btn_Hide ()
		{
			_buy2Btn.StateMachine.SendEvent(new ParamEvent<string> ("hide"));
		}
		public void Discount0_Hide ()
		{
			_discount0.StateMachine.SendEvent(new ParamEvent<string> ("hide"));
		}
		
		public void Discount0_Show ()
		{
			_discount0.StateMachine.SendEvent(new ParamEvent<string> ("show"));
		}
		public void Discount1_Hide ()
		{
			_discount1.StateMachine.SendEvent(new ParamEvent<string> ("hide"));
		}
		
		public void Discount1_Show ()
		{
			_discount1.StateMachine.SendEvent(new ParamEvent<string> ("show"));
		}
		public void Discount2_Hide ()
		{
			_discount2.StateMachine.SendEvent(new ParamEvent<string> ("hide"));
		}
		
		public void Discount2_Show ()
		{
			_discount2.StateMachine.SendEvent(new ParamEvent<string> ("show"));
		}
		public void CloseBtn_Up ()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string> ("up"));
		}
		
		/// <summary>
		/// The close button has a second up event, "up2", besides "up" and "dis".
		/// </summary>
		public void CloseBtn_Up2 ()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string> ("up2"));
		}
		
		public void CloseBtn_Dis ()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string> ("dis"));
		}
		
		
		/// <summary>
		/// The benefits panel takes "hide", "show0" to "show2", and "_trs_off" forms of each show
		/// event.
		/// </summary>
		public void Benefits0_Hide ()
		{
			_benefits0.StateMachine.SendEvent(new ParamEvent<string> ("hide"));
		}
		
		public void Benefits0_Show0 ()
		{
			_benefits0.StateMachine.SendEvent(new ParamEvent<string> ("show0"));
		}
		
		public void Benefits0_Show1 ()
		{
			_benefits0.StateMachine.SendEvent(new ParamEvent<string> ("show1"));
		}
		
		public void Benefits0_Show2 ()
		{
			_benefits0.StateMachine.SendEvent(new ParamEvent<string> ("show2"));
		}
		
		
		/// <summary>
		/// Same slot as Benefits0_Show0, but it sends the separate event "show0_trs_off".
		/// </summary>
		public void Benefits0_Show0TrsOff ()
		{
			_benefits0.StateMachine.SendEvent(new ParamEvent<string> ("show0_trs_off"));
		}
		
		public void Benefits0_Show1TrsOff ()
		{
			_benefits0.StateMachine.SendEvent(new ParamEvent<string> ("show1_trs_off"));
		}
		
		public void Benefits0_Show2TrsOff ()
		{
			_benefits0.StateMachine.SendEvent(new ParamEvent<string> ("show2_trs_off"));
		}
	}
}
