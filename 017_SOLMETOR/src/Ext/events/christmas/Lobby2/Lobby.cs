using SF.Common.UI;

namespace Ext.events.christmas.Lobby2
{
	/// <summary>
	/// Christmas theme 2 of the lobby: its scene's children replace the same-id children of
	/// UI.Lobby.Lobby (see EventThemeService).
	/// </summary>
	[SceneResource("Ext/events/christmas/Lobby2/sceneLobby@.object")]
	public class Lobby
	{
	}
}
