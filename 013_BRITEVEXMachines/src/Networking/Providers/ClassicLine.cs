/*
 * A win line with extra flags for bonus, scatter and progressive wins, filled from NRE spin
 * results.
 */
using ReelsEngine.BaseGame.ReelNetAPI;

namespace BRITEVEX.Machines.Networking.Providers
{
    public class ClassicLine : Line
    {
        public bool IsBonus;
        public bool IsScater;
        public bool IsProgressive;
    }
}
