/*
 * Reads the payment on/off switch and the timing limits once from dynamic config when constructed.
 * The values cannot change afterwards. Interval keys are read as whole seconds and converted to
 * TimeSpan, and the retry count is used as it is.
 */
using System;
using DynamicConfig;

namespace BRITEVEX.Shared.Payments.Service
{
    public class PaymentSettings
    {
        public readonly bool IsDisabled;

        public readonly TimeSpan PaymentNeedRetryTimeout;
        public readonly TimeSpan PaymentUnrecoverableTimeout;
        public readonly TimeSpan HttpTimeout;
        public readonly int InProcessRetryCount;
        public readonly TimeSpan InProcessRetryTimeout;

        public PaymentSettings(IDynamicConfig dynamicConfig)
        {
            // TryGet tolerates a missing disabled key, while every other key is read with Get and
            // has no fallback.
            dynamicConfig.TryGet("payments:disabled", out IsDisabled);
            PaymentUnrecoverableTimeout = TimeSpan.FromSeconds(dynamicConfig.Get<long>("payments:payment_unrecoverable_state_interval"));
            PaymentNeedRetryTimeout = TimeSpan.FromSeconds(dynamicConfig.Get<long>("payments:payment_need_retry_state_interval"));
            HttpTimeout = TimeSpan.FromSeconds(dynamicConfig.Get<long>("payments:http_timeout"));
            InProcessRetryCount = dynamicConfig.Get<int>("payments:in_process_retry_count");
            InProcessRetryTimeout = TimeSpan.FromSeconds(dynamicConfig.Get<long>("payments:in_process_retry_timeout"));
        }
    }
}
