/*
 * Declares a UI control bound by its SceneResource attribute to the sceneGame1027_@ object
 * resource; it adds no fields or behaviour of its own.
 */
using Evtero.Content;
using Evtero.Scene.V2;
using SF.Common.UI;

using SF.Common;
using Evtero.Graphics;


namespace room0.SlotBorder
{
	/// <summary>
	/// Generated scene control
	/// </summary>
	[SceneResource("room0/SlotBorder/sceneGame1027_@.object", ScreenConstructor.UI)]
	public class Game1027_ : UIControl
	{
		public Game1027_(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
		}
		
		protected override void InitializeComponents()
		{
			// Finds no child objects here, so all setup is left to the base UIControl.
			base.InitializeComponents();
		}

		#region UIControl overrides
		#endregion

	}
}
