/*
 * Wraps a scene-loaded square close button and exposes its inner Button.
 */
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

using SF.Common.UI;

namespace BRITEVEX.Shared.InApp.Views
{
[SceneResource("Popups/LobbyPopups/sceneCloseButtonSquare.object", ScreenConstructor.DefaultNoNavBar)]
public class SquareCloseButton : UIControl
{
	#region Private

	private Button _closeBtn;
	#endregion

	public SquareCloseButton(Evtero.Scene.V2.SceneObject rootSceneObject,  Evtero.Content.IHierarchicContentManager contentManager)
		: base(rootSceneObject, contentManager)
	{
	}
	public Button Button { get { return _closeBtn; }}

	protected override void InitializeComponents()
	{
		// The inner button is looked up before base initialization, and Button returns null until
		// InitializeComponents has run.
		_closeBtn = _sceneObject.FindById<Button>("CloseBtn");

		base.InitializeComponents();
	}
}

}
