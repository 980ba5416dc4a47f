/*
 * Converts an ORE mini-game win response, whose possible_wins is an untyped object array, into the
 * shared model with wins stored as doubles. Reflection on the runtime type of the first element
 * decides how every entry is read. If that type has a Count or Length property, the first item of
 * each entry is taken. If it is a value type, the entry is converted directly. The free-spin
 * count, multiplier and bet are then copied across.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared.API.Model.Game;

namespace BRITEVEX.Machines.Networking.Providers
{
    internal class OreSpinMiniGameWinResponseProvider : IProvider<OreSpinMiniGameWinResponse, SpinMiniGameWinResponse>
    {
        public SpinMiniGameWinResponse ConvertObject(OreSpinMiniGameWinResponse obj)
        {
            var ret = new SpinMiniGameWinResponse();
            ret.RawResponse = obj;
            // possible_wins must cast to object[], and it must be non-empty, because First throws
            // on an empty array.
            ret.PossibleWins = new double[((object[])obj.possible_wins).Length];

            var possibleWinType = ((object[])obj.possible_wins).First().GetType();
            var hasCountProperty = possibleWinType.GetRuntimeProperties().Any(p => p.Name.Equals("Count") || p.Name.Equals("Length"));
            var couldBeDouble = possibleWinType.GetTypeInfo().IsValueType;

            for (int i = 0; i < ((object[])obj.possible_wins).Length; i++)
            {
                if (hasCountProperty)
                {
                    // Example: an entry of [5, 1] gives 5. Every value passes through int, so
                    // fractions are lost. If neither check matches, the entry stays 0.
                    ret.PossibleWins[i] = Convert.ToInt32((((object[])obj.possible_wins)[i] as IEnumerable<object>).First());
                }

                if (couldBeDouble)
                {
                    ret.PossibleWins[i] = Convert.ToInt32(((object[])obj.possible_wins)[i]);
                }
            }

            ret.WinFreeSpinsCount = obj.free_spins_count;
            ret.WinFreeSpinsMultiplier = obj.multiplier;
            // The prize pool is filled from the bet value.
            ret.ProgressivePrizePool = obj.bet;

            return ret;
        }
    }
}
