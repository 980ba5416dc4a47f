/*
 * Getter-only spin settings. IGameConfig exposes three instances of this shape, so regular, free
 * and gift spins can each be tuned independently.
 */
namespace ReelsEngine.BaseGame.Config
{
    public interface ISpinConfig
    {        
        int[][] SpinedReels { get;}
        int SpinSpeed { get;}       
        bool UseAnticipation { get;}
        int[] Directions { get;}
        int AccelerationDuration { get;}
        int SpinStartDelay { get;}
        int SpinStopDelay { get;}
        int ContinueDuration { get;}
        int NoWinDelay { get;}
        int BlinkDuration { get;}
        int BlinkIterations { get;}
        int[] SymbolReels { get;}
    }
}
