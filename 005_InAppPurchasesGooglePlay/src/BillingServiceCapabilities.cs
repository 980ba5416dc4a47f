/*
 * Bit flags for which billing item kinds the service supports.
 */
using System;

namespace InAppPurchases.GooglePlay
{
    [Flags]
    public enum BillingServiceCapabilities
    {
        None = 0,
        InApps = 1,
        Subscriptions = 2,
    }
}
