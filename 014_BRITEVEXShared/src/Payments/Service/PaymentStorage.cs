/*
 * Keeps payments in an in-memory list mirrored to a key-value store under their PaymentId. The
 * constructor loads every stored entry. Add, Update and Remove change the list and the store
 * together, and GetAll returns a snapshot.
 */
using System.Collections.Generic;
using InAppPurchases;
using Core.Settings;

namespace BRITEVEX.Shared.Payments.Service
{
    public class PaymentStorage<TPurchase> : IPaymentStorage<TPurchase, PaymentExtra>
        where TPurchase : Purchase
    {
        private readonly IKeyValueStorage _keyValueStorage;

        private readonly List<Payment<TPurchase, PaymentExtra>> _payments;

        public PaymentStorage(IKeyValueStorage keyValueStorage)
        {
            _keyValueStorage = keyValueStorage;
            _payments = new List<Payment<TPurchase, PaymentExtra>>();

            // Keys whose value reads back as null, such as those Remove overwrote with null, are
            // skipped.
            foreach (var paymentId in _keyValueStorage.GetAllKeys())
            {
                var payment = _keyValueStorage.Get<Payment<TPurchase, PaymentExtra>>(paymentId, null);
                if (payment != null)
                {
                    // A missing Extra is replaced so callers never see a null Extra. The debugger
                    // break only fires when a debugger is attached.
                    if (payment.Extra == null)
                    {
                        payment.Extra = new PaymentExtra();
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            System.Diagnostics.Debugger.Break();
                        }
                    }

                    _payments.Add(payment);
                }
            }
        }

        /// <summary>
        /// No check is made for an existing PaymentId. Adding the same id twice gives two list
        /// entries but only one stored value.
        /// </summary>
        public void Add(Payment<TPurchase, PaymentExtra> payment)
        {
            _payments.Add(payment);
            _keyValueStorage.Put(payment.PaymentId, payment);
        }

        public void Update(Payment<TPurchase, PaymentExtra> payment)
        {
            // A payment without an id is ignored entirely, in both the list and the store.
            if (string.IsNullOrEmpty(payment.PaymentId))
            {
                return;
            }

            // Works as an upsert: the first match is removed and the new payment is appended at
            // the end, so its position in GetAll changes.
            Payment<TPurchase, PaymentExtra> oldPayment = _payments.Find(p => p.PaymentId == payment.PaymentId);
            if (oldPayment != null)
            {
                _payments.Remove(oldPayment);
            }
            _payments.Add(payment);

            _keyValueStorage.Put(payment.PaymentId, payment);
        }

        public void Remove(Payment<TPurchase, PaymentExtra> payment)
        {
            // Nothing happens if the id is not in the list. Otherwise the key is overwritten with
            // null rather than deleted, and the constructor then skips it on load.
            Payment<TPurchase, PaymentExtra> oldPayment = _payments.Find(p => p.PaymentId == payment.PaymentId);
            if (oldPayment != null)
            {
                _payments.Remove(oldPayment);
                _keyValueStorage.Put<Payment<TPurchase, PaymentExtra>>(oldPayment.PaymentId, null);
            }
        }

        public Payment<TPurchase, PaymentExtra>[] GetAll()
        {
            // Returns a fresh array, so changing the array leaves the list untouched, but the
            // payment objects inside are shared.
            return _payments.ToArray();
        }
    }
}
