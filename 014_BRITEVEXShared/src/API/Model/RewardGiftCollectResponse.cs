/*
 * Adds no members to its base type and lives one namespace above it, hence the using.
 */
using BRITEVEX.Shared.API.Model;

namespace BRITEVEX.Shared.API
{
	public class RewardGiftCollectResponse : LucyGiftCollectResponse
	{

	}
}
