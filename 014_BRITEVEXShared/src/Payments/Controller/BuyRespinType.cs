/*
 * Respin purchase kinds; None is zero and therefore the default.
 */
namespace BRITEVEX.Shared.Payments.Controller
{
   public enum BuyRespinType
   {
        None,
        Respin,
        GoldenSpin
    }
}
