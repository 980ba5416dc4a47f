/*
 * Wraps a notification scene whose content lives under a Mode object. InitializeComponents finds
 * Mode, its nine-patch background and every ShareText label, then builds the data model.
 * NotificationModel keeps one string, Share, in the base Model under its key. Mode_Hide, Mode_Show
 * and Mode_NextMachineLocked send named events to Mode's state machine, so showing and hiding go
 * through that state machine.
 */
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
	[SceneResource("UI/Common/sceneNotification.object", ScreenConstructor.SceneObjectAndContentManager)]
	public class Notification : UIControl
	{
		private SceneObject _mode;
		private NinePatchSceneObject _bg;
		private IReadOnlyCollection<BitmapTextSceneObject> _modeShareText;

		public NotificationModel DataModel;

		public class NotificationModel : Model
		{
			public NotificationModel(Notification sceneObject) : base(sceneObject)
			{
			}

			private static readonly string ShareKey = "{Share}";
			public string Share
			{
				get
				{
					return Get<string>(ShareKey);
				}
				set
				{
					Set(ShareKey, value);
				}
			}
		}

		public Notification(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
					: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			_mode = _sceneObject.FindById<SceneObject>("Mode");
			_bg = _mode.FindById<NinePatchSceneObject>("Bg");
			// Several labels under Mode share the id ShareText, so all of them are collected
			// rather than only one.
			_modeShareText = _mode.FindAllById<BitmapTextSceneObject>("ShareText");
			DataModel = new NotificationModel(this);
			base.InitializeComponents();
		}

		public void Mode_Hide()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("hide"));
		}
		
		public void Mode_Show()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("show"));
		}
		
		public void Mode_NextMachineLocked()
		{
			_mode.StateMachine.SendEvent(new ParamEvent<string>("next_machine_locked"));
		}
		
	}
}
