/*
 * Stored in a byte. The values are 9, 11 and 14, and Canceled is an alias of CanceledByUser.
 */
namespace BRITEVEX.Shared.Payments.Model
{
    public enum TransactionStatusReason : byte
    {
        ApprovedByClearingCompany = 9,
        CanceledByUser = 11,
        ApprovedByServer = 14,
        Canceled = CanceledByUser
    }
}
