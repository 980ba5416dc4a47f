/*
 * Binds the scroll-bar background scene to a control with no fields, commands or events of its
 * own; InitializeComponents only calls the base version, so its behavior comes from UIControl and
 * the scene.
 */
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
	[SceneResource("UI/Common/sceneScrollBarBg.object", ScreenConstructor.SceneObjectAndContentManager)]
	public class ScrollBarBg : UIControl
	{
		public ScrollBarBg(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
					: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			base.InitializeComponents();
		}
	}
}
