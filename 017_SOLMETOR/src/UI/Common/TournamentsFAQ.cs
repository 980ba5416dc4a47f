/*
 * Drives a four-page FAQ dialog in which the visible page is a state of the Pages object (p0 to
 * p3). Next and Back buttons step through the pages. InitializeComponentsManual keeps the current
 * page index in a closure shared by the Back and Next commands, and disables a button at the
 * matching end. InitializeComponents finds the children and routes their clicks to those commands.
 */
using System;
using SF.Common.UI;
using Evtero;
using Evtero.Scene.V2;
using Evtero.Content;
using Evtero.Scene.V2.Widgets;
using Evtero.Events;

namespace UI.Common {
    [SceneResource("UI/Common/sceneTournamentsFAQ@.object", ScreenConstructor.Direct)]
	public class TournamentsFAQ : UIControl
	{
		private Button _closeBtn;
		public Action CloseCommand;

		private SceneObject _pages;
		
		private Button _nextBtn;
		public Action NextCommand;

		private Button _backBtn;
		public Action BackCommand;

		private NinePatchSceneObject _titleBg;
		
		private BitmapTextSceneObject _titleTxt;
		

		/// <summary>
		/// BackBtn_Dis uses _backBtn, so this needs InitializeComponents to have found the buttons.
		/// Only Back is disabled at the start. No page event is sent here, and Next keeps whatever
		/// state the scene gives it.
		/// </summary>
		protected override void InitializeComponentsManual() {
			Action[] pages = {Pages_P0, Pages_P1, Pages_P2, Pages_P3};
			//current page, max page
			int current = 0, max  = pages.Length;
			BackBtn_Dis();
			// Stepping back from page 2 gives (2 + 4 - 1) % 4 = 1. From page 0 it would wrap to 3.
			// Next is re-enabled on every step back, and Back is disabled again on reaching page
			// 0.
			BackCommand = () => {
				//mod so no need to check underflow
				current = (current  + max - 1) % max;
				//actually run page change
				pages[current]();
				
				NextBtn_Up();
				//1st page
				if(current == 0) {
					BackBtn_Dis();
				}
			};
			// From page 3 the modulo wraps to 0. Each step forward re-enables Back, and Next is
			// disabled once current reaches max - 1, which is 3.
			NextCommand = () => {
				//mod so no need to check overflow
				current = (current + 1) % max;
				//actually run page change
				pages[current]();
				
				//redo back btn
				BackBtn_Up();
				//last page
				if(current == max - 1) {
					NextBtn_Dis();
				}
			};
		}
		public TournamentsFAQ(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			_closeBtn = _sceneObject.FindById<Button>("CloseBtn");
			_closeBtn.Clicked += () => { if (CloseCommand != null) CloseCommand(); };

			_pages = _sceneObject.FindById<SceneObject>("Pages");

			_nextBtn = _sceneObject.FindById<Button>("NextBtn");
			_nextBtn.Clicked += () => { if (NextCommand != null) NextCommand(); };

			_backBtn = _sceneObject.FindById<Button>("BackBtn");
			_backBtn.Clicked += () => { if (BackCommand != null) BackCommand(); };

			_titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");

			_titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
			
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
		
		public void Pages_P0()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("p0"));
		}
		
		public void Pages_P1()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("p1"));
		}
		
		public void Pages_P2()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("p2"));
		}
		
		public void Pages_P3()
		{
			_pages.StateMachine.SendEvent(new ParamEvent<string>("p3"));
		}
		
		public void NextBtn_Up()
		{
			_nextBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void NextBtn_Dis()
		{
			_nextBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}
		
		public void BackBtn_Up()
		{
			_backBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
		}
		
		public void BackBtn_Dis()
		{
			_backBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
		}
    }
}
