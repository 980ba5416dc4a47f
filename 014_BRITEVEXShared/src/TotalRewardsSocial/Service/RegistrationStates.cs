/*
 * Registration state codes held as const strings, so they are copied into callers and compared as
 * exact text.
 */
namespace BRITEVEX.Shared.TotalRewardsSocial.Service
{
    public static class RegistrationStates
    {
        public const string NewRenvatraUser = "NEW_RENVATRA_USER";
        public const string NewTelraniaUser = "NEW_TELRANIA_USER";
        public const string ExistingUser = "EXISTING_USER";
    }
}
