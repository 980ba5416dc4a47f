namespace BRITEVEX.Shared.API.Model.PersonalOffers
{
    /// <summary>
    /// Only 0 and 3 are defined; other values cast to this enum have no name.
    /// </summary>
    public enum CredentialType
    {
        Standalone = 0,
        SocialNetwork = 3
    }
}
