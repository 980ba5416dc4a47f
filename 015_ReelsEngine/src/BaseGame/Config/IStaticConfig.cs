/*
 * Getter-only reel layout data: a jagged reel table and per-reel heights.
 */
namespace ReelsEngine.BaseGame.Config
{
    public interface IStaticConfig
    {
        int[][] SpinedReels { get;}
        int[] ReelsHeight { get;}

    }
}
