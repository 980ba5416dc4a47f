/*
 * Store ids. Some names share a number, so WindowsPhoneStore equals WindowsStore (18) and Appland
 * equals GooglePlayMarket (8).
 */
namespace BRITEVEX.Shared.Payments.Model
{
    public enum PaymentMethods
    {
        Default = 0,
        AppStore = 5,
        AppStoreIPad = 6,
        GooglePlayMarket = 8,
        AmazonAppStore = 12,
        WindowsPhoneStore = 18,
        WindowsStore = 18,
        Appland = 8,
        GooglePlay_VDS = GooglePlayMarket,
    }
}
