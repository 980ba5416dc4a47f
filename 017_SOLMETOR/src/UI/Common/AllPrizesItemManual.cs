/*
 * Renders one row of a prize distribution list. The row shows a place range and a shortened prize
 * amount through a bound text model, and alternates a background from row to row.
 * InitializeComponents must run before SetData, because it finds the "Bg" object and creates
 * DataModel. SetData writes both strings through the model and picks the background state from the
 * row index.
 */
using System;
using SF.Common.UI;
using SF.Common.UI.ModelView;
using Evtero;
using Evtero.Scene.V2;
using Evtero.Content;
using Evtero.Scene.V2.Widgets;
using BRITEVEX.Shared.Tournamania.Views;
using BRITEVEX.Shared.API.Model;
using SF.Common;
using Evtero.Ext;
using SF.Common.Utils;
using Evtero.Events;
using BRITEVEX.Shared.Tournamania.Model;

namespace UI.Common {
    /// <summary>
    /// Item of the prize distribution list
    /// </summary>
    [SceneResource("UI/Common/sceneAllPrizesItem.object", ScreenConstructor.Direct)]
	public class AllPrizesItemManual : ScrollSceneItem, IDataView<BRITEVEX.Shared.Tournamania.Model.ContestDistributionModel>
	{
		private SceneObject _bg;

		public AllPrizesItemModel DataModel;
		
		public AllPrizesItemManual(SceneObject allPrizesItem, IHierarchicContentManager contentManager)
			: base(allPrizesItem, contentManager)
		{
		}

		#region IItemView Members

		/// <summary>
		/// The place text is "#5" when From equals To. For From 1 and To 3 it is "#1 to 3", with
		/// the '#' only on the first number. An even Index sends "show" to the background and an
		/// odd Index sends "hide", so rows 0, 2 and 4 get it.
		/// </summary>
		public void SetData(ContestDistributionModel model, int tag)
		{
			DataModel.UserPrize = model.Prize.ToShortenedString(6, "#,0", true);
			if(model.From == model.To) {
				DataModel.UserPlace = "#"+model.From;
			} else {
				DataModel.UserPlace = string.Format("#{0} to {1}",model.From, model.To);
			}
			if(model.Index%2 == 0) {
				Bg_Show();
			} else {
				Bg_Hide();
			}
		}

		#endregion

		protected override void InitializeComponents()
		{
			_bg = _sceneObject.FindById<SceneObject>("Bg");
			
			DataModel = new AllPrizesItemModel(_sceneObject);
			base.InitializeComponents();
		}

		public void Bg_Hide() {
			_bg.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}
		public void Bg_Show() {
			_bg.StateMachine.SendEvent(new ParamEvent<string>("show"));
		}
	
		/// <summary>
		/// Model for binding with prize item data
		/// </summary>
		public class AllPrizesItemModel : SOLMETOR.Resources.Core.Model
		{
			public AllPrizesItemModel(SceneObject sceneObject)
				: base(sceneObject)
			{
			}

			/// <summary>
			/// Each property reads and writes through the base Model's Get and Set under its
			/// placeholder key, so no value is held in a field here.
			/// </summary>
			private static readonly string UserPrizeKey = "{UserPrize}";
			public string UserPrize
			{
				get { return Get(UserPrizeKey); }
				set { Set(UserPrizeKey, value); }
			}
			private static readonly string UserPlaceKey = "{UserPlace}";
			public string UserPlace
			{
				get { return Get(UserPlaceKey); }
				set { Set(UserPlaceKey, value); }
			}
		}
    }
}
