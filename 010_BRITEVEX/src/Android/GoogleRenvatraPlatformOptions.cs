/*
 * Google Play platform options: the tournaments policy page is never shown.
 */
using BRITEVEX.Arena;

namespace BRITEVEX.Android
{
	public class GoogleRenvatraPlatformOptions : IRenvatraPlatformOptions
	{
		public bool ShowTournamentsPolicyPage => false;
	}
}
