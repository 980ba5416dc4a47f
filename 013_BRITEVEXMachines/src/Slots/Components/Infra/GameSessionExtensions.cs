/*
 * A spin is a level-up only when the response's level is strictly above the session's stored
 * level.
 */
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Machines.Slots.Components.Infra
{
	public static class GameSessionExtensions
	{
		public static bool IsLevelUp(this GameSession gameSession, SpinResponseEx response) { return response.UserStatus.Level > gameSession.UserInfo.level; }
	}
}
