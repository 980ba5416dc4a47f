/*
 * Builds the lookup that pairs each server response type, from both the NRE and ORE families, with
 * the converter that turns it into a client model. All registration happens once, from the
 * constructor. Three converter instances are shared rather than created twice. The NRE spin
 * converter is both registered and passed to the NRE start-game converter, so the spin result
 * recorded while restoring a game is the one the next live spin is compared against. The ORE spin
 * converter and the ORE multiply-win start converter are likewise both registered and handed to
 * the ORE start-game converter.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Networking.Providers;
using BRITEVEX.Shared.API.Model.Game;
using BRITEVEX.Shared.API.Model.GameNRE;
using SpinResponse = BRITEVEX.Shared.API.Model.Game.SpinResponse;

namespace BRITEVEX.Machines.Networking
{
    public class MachinesProviderFactory : ProviderFactory
    {
        public MachinesProviderFactory()
        {
            RegisterProviders();
        }

        private void RegisterProviders()
        {
            // Kept in locals so the registered instance and the injected instance are the same
            // object; a second instance would keep its own separate previous-spin state.
            var nreSpinResponseProvider = new NreSpinResponseProvider();
            var oreSpinResponseProvider = new OreSpinResponseProvider();

            var oreMultiplyWinStartProvider = new OreMultiplyWinStartProvider();

            Register<NreStartGameResponse, StartGameResponseEx>(new NreStartGameResponseProvider(nreSpinResponseProvider));
            Register<StartGameResponse, StartGameResponseEx>(new OreStartGameResponseProvider(oreSpinResponseProvider, oreMultiplyWinStartProvider));

            Register<NreSpinResponse, SpinResponseEx>(nreSpinResponseProvider);
            Register<SpinResponse, SpinResponseEx>(oreSpinResponseProvider);

            Register<NreBonusGameResponse, CommonResponse>(new NreBonusResponseProvider());
            Register<BonusGameResponse, CommonResponse>(new OreBonusResponseProvider());

            Register<NreSpinMiniGameWinResponse, SpinMiniGameWinResponse>(new NreSpinMiniGameWinResponseProvider());
            Register<OreSpinMiniGameWinResponse, SpinMiniGameWinResponse>(new OreSpinMiniGameWinResponseProvider());

            Register<DonStartResponse, MultiplyWinResponse>(oreMultiplyWinStartProvider);
            Register<DonNextResponse, MultiplyWinResponse>(new OreMultiplyWinNextProvider());
            Register<DonCollectResponse, MultiplyWinResponse>(new OreMultiplyWinCollectProvider());
        }

        public void Dispose()
        {

        }
    }
}
