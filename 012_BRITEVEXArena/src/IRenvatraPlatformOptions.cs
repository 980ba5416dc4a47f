/*
 * Platform options, where one flag controls whether the tournaments policy page is shown.
 */
namespace BRITEVEX.Arena
{
    public interface IRenvatraPlatformOptions
    {
        bool ShowTournamentsPolicyPage { get; }
    }
}
