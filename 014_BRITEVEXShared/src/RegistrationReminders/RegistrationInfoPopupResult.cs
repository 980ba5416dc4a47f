/*
 * Connect is 0. OpenDetails is 1, and the five names after it are all aliases of it.
 */
namespace BRITEVEX.Shared.RegistrationReminders
{
    public enum RegistrationInfoPopupResult
    {
        Connect = 0,
        OpenDetails,
        WhyConnect = OpenDetails,
        Whyconnect = OpenDetails,
        WhyConnectClick = OpenDetails,
        Features = OpenDetails,
        SeeMore = OpenDetails
    }
}
