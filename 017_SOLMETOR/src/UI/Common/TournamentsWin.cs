/*
 * Wraps the tournament win dialog. It finds the buttons, texts and share checkbox, forwards close
 * and OK clicks to assignable actions, and binds rank and prize strings through
 * TournamentsWinModel. WithData fills that model from a history item and ticks the share checkbox,
 * so it must run after InitializeComponents has created DataModel. IsSharingSelected and
 * ShareClicked expose the checkbox's Down state and Clicked event directly.
 */
using System;
using SF.Common.UI;
using Evtero;
using Evtero.Scene.V2;
using Evtero.Content;
using Evtero.Scene.V2.Widgets;
using BRITEVEX.Shared.Tournamania.Views;
using BRITEVEX.Shared.API.Model;
using BRITEVEX.Shared.API.Model.Contest;
using SF.Common;
using Evtero.Ext;
using Evtero.Events;
using System.Globalization;

namespace UI.Common {
    [SceneResource("UI/Common/sceneTournamentsWin@.object", ScreenConstructor.Direct)]
	public class TournamentsWin : UIControl
	{
		private Button _closeBtn;
		public Action CloseCommand;

		private NinePatchSceneObject _titleBg;

		private Button _okBtn;
		public Action OkCommand;

		private BitmapTextSceneObject _rankText;

		private BitmapTextSceneObject _prizeText;

		private BitmapTextSceneObject _levelText;

		private CheckBox _shareChb;

		private BitmapTextSceneObject _titleTxt;

		private NinePatchSceneObject _btnBg;
		
		public TournamentsWinModel DataModel;

		/// <summary>
		/// Returns this so the call can be chained. Rank is formatted with the invariant culture,
		/// so its digits do not depend on the device locale. The prize uses ToCommaSeparatedString.
		/// Sharing is set to selected again on every call, whatever the user chose before.
		/// </summary>
		public TournamentsWin WithData(HistoryItemLight winInfo)
		{
			DataModel.Prize = winInfo.amount.ToCommaSeparatedString();
			DataModel.Rank = winInfo.rank.ToString(CultureInfo.InvariantCulture);
			IsSharingSelected = true;
			return this;
		}

		public bool IsSharingSelected {
			get { return _shareChb.Down; }
			set { _shareChb.Down = value; }
		}

		/// <summary>
		/// Handlers are added to and removed from the checkbox's Clicked event directly, with no
		/// wrapper held here.
		/// </summary>
		public event Action ShareClicked {
			add { _shareChb.Clicked += value; }
			remove { _shareChb.Clicked -= value; }
		}

		public TournamentsWin(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			_closeBtn.Clicked += () => { if (CloseCommand != null) CloseCommand(); };

			_titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");

			_okBtn = _sceneObject.FindById<Button>("OkBtn");
			_okBtn.Clicked += () => { if (OkCommand != null) OkCommand(); };

			_rankText = _sceneObject.FindById<BitmapTextSceneObject>("RankText");

			_prizeText = _sceneObject.FindById<BitmapTextSceneObject>("PrizeText");

			_levelText = _sceneObject.FindById<BitmapTextSceneObject>("LevelText");

			_shareChb = _sceneObject.FindById<CheckBox>("ShareChb");

			_titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");

			_btnBg = _okBtn.FindById<NinePatchSceneObject>("BtnBg");

			// The model is built from this control, not from the root scene object, before base
			// initialization runs.
			DataModel = new TournamentsWinModel(this);
			base.InitializeComponents();
		}
		
		public void CloseBtn_Up()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void CloseBtn_Dis()
		{
			_closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}
		
		public void OkBtn_Up()
		{
			_okBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		/// <summary>
		/// The OK button has several "up" looks (up, up_reload, up_lobby, up_great), each a
		/// separate state event.
		/// </summary>
		public void OkBtn_UpReload()
		{
			_okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_reload"));
		}
		
		public void OkBtn_UpLobby()
		{
			_okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_lobby"));
		}
		
		public void OkBtn_UpGreat()
		{
			_okBtn.StateMachine.SendEvent(new ParamEvent<string>("up_great"));
		}
		
		public void ShareChb_Up()
		{
			_shareChb.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void ShareChb_Dis()
		{
			_shareChb.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}
	
		/// <summary>
		/// Model for binding with WinScreen data
		/// </summary>
		public class TournamentsWinModel : SOLMETOR.Resources.Core.Model
		{
			public TournamentsWinModel(TournamentsWin sceneObject)
				: base(sceneObject)
			{
			}

			/// <summary>
			/// Rank and Prize are read and written through the base Model under these keys, so
			/// nothing here stores the values.
			/// </summary>
			private static readonly string RankKey = "{Rank}";
			public string Rank
			{
				get { return Get(RankKey); }
				set { Set(RankKey, value); }
			}

			private static readonly string PrizeKey = "{Prize}";
			public string Prize
			{
				get { return Get(PrizeKey); }
				set { Set(PrizeKey, value); }
			}
		}
    }
}
