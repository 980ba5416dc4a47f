using SF.Common.UI;

namespace Ext.events.OneYearAnniversary.Start
{
	/// <summary>
	/// Anniversary theme of the start screen: its scene's children replace the same-id children of
	/// UI.Start.StartScreen (see EventThemeService).
	/// </summary>
	[SceneResource("Ext/events/OneYearAnniversary/Start/sceneStartScreen@.object")]
	public class StartScreen
	{
	}
}
