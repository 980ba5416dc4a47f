/*
 * Wraps the lobby banner's indicator scene object and switches its state machine between on and
 * off with string events; Index is only stored here for callers.
 */
using System;

using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

using SF.Common.UI;

namespace UI.Lobby
{
	[SceneResource("UI/Lobby/sceneBannerIndicator.object", ScreenConstructor.OnInit)]
	public class BannerIndicator : UIControl
	{
		#region Properties

		private SceneObject _indicator;

		public SceneObject Indicator { get { return _indicator; } }

		public int Index { get; set; }

		#endregion Properties

		public BannerIndicator(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager) { }

		protected override void InitializeComponents()
		{
			// _indicator stays null until this lookup runs, so both show methods may only be
			// called after initialization.
			_indicator = _sceneObject.FindById<SceneObject>("Indicator");
			base.InitializeComponents();
		}

		public void Indicator_ShowOff()
		{
			_indicator.StateMachine.SendEvent(new ParamEvent<string>("ShowOff"));
		}

		public void Indicator_ShowOn()
		{
			_indicator.StateMachine.SendEvent(new ParamEvent<string>("ShowOn"));
		}
	}
}
