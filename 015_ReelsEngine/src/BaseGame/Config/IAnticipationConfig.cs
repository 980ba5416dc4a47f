/*
 * Getter-only anticipation settings. They cover a spin speed, several durations, reel and
 * combination tables as jagged arrays, icon lists, per-entry minimum win counts and a
 * sound-indexing flag.
 */
namespace ReelsEngine.BaseGame.Config
{
    public interface IAnticipationConfig
    {
        int AnticipatedSpinSpeed { get;}
        int AcceleratedDuration { get;}
        int[][] AnticipationReels { get;}
        int[][] AnticipationCombinations { get;}
        bool AnticipationSoundIndexByAppear { get;}
        int[] AnticipationIcons { get;}
        int[][] AdditionalAnticipationIcons { get;}
        int[] MinIconsForWin { get;}
        int ContinueDurationAnticipating { get;}
        int ContinueDurationNotAnticipating { get;}
    }
}
