namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
    /// <summary>
    /// Only 0 and 3 are known server values; other values cast to this enum have no name. The
    /// server's number of Unknown is not known here; 4 only keeps it apart.
    /// </summary>
    public enum CredentialType
    {
        Standalone = 0,
        SocialNetwork = 3,
        Unknown = 4,
        Facebook = SocialNetwork
    }
}
