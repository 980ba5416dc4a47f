using System;
using System.Threading;
using System.Threading.Tasks;
using InAppPurchases;
using XLog;

namespace BRITEVEX.Shared.Payments.Service
{
    /// <summary>
    /// Background check of payments: while enabled, runs the payment service's recovery once per
    /// interval, from creation until disposed.
    /// </summary>
    public class PaymentRecoveryService : IDisposable
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("PaymentRecoveryService");

        private readonly IPaymentService<PaymentExtra> _paymentService;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public PaymentRecoveryService(IPaymentService<PaymentExtra> paymentService, PaymentRecoverySettings settings)
        {
            _paymentService = paymentService;
            if (settings.IsEnabled)
            {
                Run(settings.Interval, _cancellation.Token);
            }
        }

        private async void Run(TimeSpan interval, CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay(interval, cancellationToken);
                    await _paymentService.RunRecovery(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception e)
                {
                    Log.Error("Continuous payment recovery failed", e);
                }
            }
        }

        public void Dispose()
        {
            _cancellation.Cancel();
        }
    }

    /// <summary>
    /// Whether payments are checked in the background, and how many seconds apart.
    /// </summary>
    public class PaymentRecoverySettings
    {
        public readonly bool IsEnabled;
        public readonly TimeSpan Interval;

        public PaymentRecoverySettings(bool isEnabled, int intervalSeconds)
        {
            IsEnabled = isEnabled;
            Interval = TimeSpan.FromSeconds(intervalSeconds);
        }
    }
}
