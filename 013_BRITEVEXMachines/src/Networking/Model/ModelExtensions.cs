/*
 * Extension methods that recover the raw server response behind a SpinResponseEx or
 * StartGameResponseEx by casting RawResponse to the NRE or ORE type, plus a helper that finds the
 * paying icon of a five-icon win line.
 */
using System.Linq;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Shared.API.Model.GameNRE;

namespace BRITEVEX.Machines.Networking.Model
{
	public static class ModelExtensions
	{
		public static NreSpinResponse AsNre(this SpinResponseEx @this)
		{
			// A start-game result holds a start-game response as its raw object, so a spin
			// response is rebuilt from its last spin result, user status and level instead of
			// being cast.
			if (@this is StartGameResponseEx)
			{
				var orRes = (NreStartGameResponse)@this.RawResponse;
				return new NreSpinResponse
				{
					spinResult = orRes.lastSpinResult,
					userStatus = orRes.userStatus,
					userLevel = orRes.userLevel
                };
			}
			else
			{
				return (NreSpinResponse)@this.RawResponse;
			}
		}

		public static NreStartGameResponse AsNre(this StartGameResponseEx @this)
		{
			return (NreStartGameResponse)@this.RawResponse;
		}

		public static Shared.API.Model.Game.SpinResponse AsOre(this SpinResponseEx @this)
		{
			if (@this is StartGameResponseEx)
			{
				// Only user_bet is copied into the new ORE spin response; other fields keep their
				// defaults.
				var orRes = (Shared.API.Model.Game.StartGameResponse)@this.RawResponse;
				return new Shared.API.Model.Game.SpinResponse
				{
					user_bet = orRes.user_bet
				};
			}
			else
			{
				return (Shared.API.Model.Game.SpinResponse)@this.RawResponse;
			}
		}

		public static Shared.API.Model.Game.StartGameResponse AsOre(this StartGameResponseEx @this)
		{
			return (Shared.API.Model.Game.StartGameResponse)@this.RawResponse;
		}

	    /// <summary>
	    /// Scans five-icon lines with a positive win, largest win first, and returns the first icon
	    /// on such a line that is not in wildIcons, or -1 when no line qualifies.
	    /// </summary>
	    public static int FiveInRowIconId(this SpinResponseEx response, System.Collections.Generic.List<int> wildIcons)
	    {
	        if (response.WinLines.Count > 0)
	        {
	            foreach (var line in response.WinLines.Where(p => p.IconsIndexes.Count == 5 && p.WinAmount > 0).OrderByDescending(p => p.WinAmount))
	            {
	                // Each index p reads column p%5 and row p/5, so index 7 reads ViewReels[2][1].
	                var removed = line.IconsIndexes.Select(p => response.ViewReels[p%5][p/5]).Except(wildIcons).ToList();
                    if (removed.Count > 0)
	                    return removed[0];
	            }
	        }
            
	        return -1;
	    }
	}
}
