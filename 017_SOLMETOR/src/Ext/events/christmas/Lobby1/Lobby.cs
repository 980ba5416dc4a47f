using SF.Common.UI;

namespace Ext.events.christmas.Lobby1
{
	/// <summary>
	/// Christmas theme 1 of the lobby: its scene's children replace the same-id children of
	/// UI.Lobby.Lobby (see EventThemeService).
	/// </summary>
	[SceneResource("Ext/events/christmas/Lobby1/sceneLobby@.object")]
	public class Lobby
	{
	}
}
