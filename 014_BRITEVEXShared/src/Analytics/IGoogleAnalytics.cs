/*
 * Google Analytics logging: screens, events with an optional label and value, timings, errors and
 * exceptions, custom variables by index, and payment transactions.
 */
using System;
using InAppPurchases;
using BRITEVEX.Shared.Payments.Service;

namespace BRITEVEX.Shared.Analytics
{
    public interface IGoogleAnalytics
    {
        void LogScreen(string screen);
        void LogEvent(string category, string name);
        void LogEvent(string category, string name, string label);
        /// <summary>
        /// Each overload adds one parameter to the one before it, first label and then value.
        /// </summary>
        void LogEvent(string category, string name, string label, int value);
        void LogTiming(TimeSpan time, string category, string variable, string label);
        void LogError(string message);
        void LogException(Exception ex);
        void SetVariable(int index, string value);
        /// <summary>
        /// The cost and a product type string are passed alongside the payment.
        /// </summary>
        void SendTransaction(IPayment<PaymentExtra> payment, string productType, double cost);
    }
}
