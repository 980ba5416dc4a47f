/*
 * Hands the NRE bonus response back as the common bonus model with no field mapping, relying on
 * the conversion that the return needs.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Shared.API.Model.GameNRE;

namespace BRITEVEX.Machines.Networking.Providers
{
    internal class NreBonusResponseProvider : IProvider<NreBonusGameResponse, CommonResponse>
    {
        public CommonResponse ConvertObject(NreBonusGameResponse obj)
        {
            return obj;
        }
    }
}
