
/*
 * Sound type marker for the lobby, with no members of its own.
 */
namespace BRITEVEX.Shared.Common.Model
{
	public class LobbySound : ICustomSoundType
	{
	}
}
