/*
 * Binds the scroll-bar slider scene to a control that adds nothing to UIControl: the constructor
 * passes its arguments on, and InitializeComponents only calls the base version.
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
	[SceneResource("UI/Common/sceneScrollBarSlider.object", ScreenConstructor.SceneObjectAndContentManager)]
	public class ScrollBarSlider : UIControl
	{
		public ScrollBarSlider(SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
					: base(rootSceneObject, contentManager)
		{
		}

		protected override void InitializeComponents()
		{
			base.InitializeComponents();
		}
	}
}
