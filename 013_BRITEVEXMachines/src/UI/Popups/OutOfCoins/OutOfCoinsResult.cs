/*
 * Two outcomes; Ok, GoToStore and BuyMoreCoins all alias BuyCoins.
 */
namespace BRITEVEX.Machines.UI.Popups.OutOfCoins
{
	public enum OutOfCoinsResult
	{
        Close,
        BuyCoins,
        Ok = BuyCoins,
        GoToStore = BuyCoins,
        BuyMoreCoins = BuyCoins
    }
}
