// Stand-in for the game's server, which is not rebuilt here: its payment service. A payment page
// offers the options of one page type; a created transaction gets a ticket; an update finds it by
// ticket (or by the purchase's developer payload) and user, needs the store's signed data and
// signature for the option's product, and credits the option's coins once (a golden spin page's
// option: one paid golden spin). The store's signature can't be checked here: Google's key is not
// on this machine. A cancel (the update with the user's cancel reason and no ticket) closes the
// user's last open transaction.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private const int CoinsPage = 1;
        private const int GoldenSpinPage = 4;
        private const string CanceledByUser = "11";

        private static readonly double[] CoinsCosts = { 1.99, 4.99, 9.99, 19.99, 49.99, 99.99 };

        private enum TransactionState
        {
            Open,
            Credited,
            Canceled
        }

        private class Transaction
        {
            public string Ticket;
            public int PageType;
            public Option Option;
            public int SourceType;
            public TransactionState State;
        }

        private class Option
        {
            public int optionId;
            public double cost;
            public string mobileProductName;
            public int basicCoins;
            public int quantity;
            public double totalRewards;
            public double discountPercentage;
            public bool defaultOption;
            public object skuData;
        }

        /// <summary>
        /// The page of a type: six coin packs for coins, one option for any other type. Page ids
        /// are the type's number.
        /// </summary>
        private static List<Option> PageOptions(int pageType)
        {
            var costs = pageType == CoinsPage ? CoinsCosts : new[] { 1.99 };
            return costs.Select((cost, i) =>
            {
                var coins = pageType == CoinsPage ? (int) Math.Round(cost) * 50000 : 0;
                var product = string.Format(CultureInfo.InvariantCulture, "page{0}_option{1}", pageType, i + 1);
                return new Option
                {
                    optionId = pageType * 100 + i + 1,
                    cost = cost,
                    mobileProductName = product,
                    basicCoins = coins,
                    quantity = coins,
                    totalRewards = coins,
                    defaultOption = i == 0,
                    skuData = new { id = i + 1, name = product, pageType = pageType.ToString(CultureInfo.InvariantCulture) }
                };
            }).ToList();
        }

        private object PaymentPage(Dictionary<string, string> f)
        {
            PaymentUser(f);
            var pageType = IntField(f, "paymentPageType");
            return new
            {
                paymentPageType = pageType,
                paymentPage = new { pageId = pageType, status = "ACTIVE", options = PageOptions(pageType) },
                paymentPageHash = pageType.ToString(CultureInfo.InvariantCulture)
            };
        }

        private object CreateTransaction(Dictionary<string, string> f)
        {
            var user = PaymentUser(f);
            var pageType = IntField(f, "paymentPageId");
            var option = PageOptions(pageType).FirstOrDefault(o => o.optionId == IntField(f, "paymentOptionId"));
            if (option == null)
                return new { status = "INVALID_REQUEST", message = "no such option" };
            var transaction = new Transaction
            {
                Ticket = Guid.NewGuid().ToString("N"),
                PageType = pageType,
                Option = option,
                SourceType = IntField(f, "transactionSourceTypeId")
            };
            user.Transactions.Add(transaction);
            return TransactionStatus(user, transaction, "OK");
        }

        private object UpdateTransaction(Dictionary<string, string> f)
        {
            var user = PaymentUser(f);
            if (Field(f, "statusReasonId") == CanceledByUser)
            {
                var open = user.Transactions.LastOrDefault(t => t.State == TransactionState.Open);
                if (open == null)
                    return new { status = "TRANSACTION_NOT_FOUND" };
                open.State = TransactionState.Canceled;
                return TransactionStatus(user, open, "OK");
            }

            var signedData = Field(f, "signedData");
            if (string.IsNullOrEmpty(signedData) || string.IsNullOrEmpty(Field(f, "signature")))
                return new { status = "INVALID_REQUEST", message = "no signed data or signature" };
            var purchase = JObject.Parse(signedData);
            var ticket = Field(f, "transactionTicket") ?? (string) purchase["developerPayload"];
            var transaction = user.Transactions.FirstOrDefault(t => t.Ticket == ticket);
            if (transaction == null)
                return new { status = "TRANSACTION_NOT_FOUND", transactionTicket = ticket };
            if ((string) purchase["productId"] != transaction.Option.mobileProductName)
                return TransactionStatus(user, transaction, "RECEIPT_VALIDATION_FAILED");
            switch (transaction.State)
            {
                case TransactionState.Credited:
                    return TransactionStatus(user, transaction, "ALREADY_PROVIDED");
                case TransactionState.Canceled:
                    return TransactionStatus(user, transaction, "TRANSACTION_REJECTED");
            }
            transaction.State = TransactionState.Credited;
            user.Balance += transaction.Option.basicCoins;
            if (transaction.PageType == GoldenSpinPage)
                user.GoldenSpinsPaid++;
            return TransactionStatus(user, transaction, "OK");
        }

        private object GetTransactionStatus(Dictionary<string, string> f)
        {
            var user = PaymentUser(f);
            var transaction = user.Transactions.FirstOrDefault(t => t.Ticket == Field(f, "transactionTicket"));
            if (transaction == null)
                return new { status = "TRANSACTION_NOT_FOUND" };
            var status = transaction.State == TransactionState.Open ? "IN_PROCESS"
                : transaction.State == TransactionState.Credited ? "OK"
                : "TRANSACTION_REJECTED";
            return TransactionStatus(user, transaction, status);
        }

        /// <summary>
        /// For a coins page the client adds the coins to the balance it is given, so that balance
        /// is the one before them.
        /// </summary>
        private static object TransactionStatus(User user, Transaction transaction, string status)
        {
            var coins = transaction.State == TransactionState.Credited ? transaction.Option.basicCoins : 0;
            return new
            {
                status,
                transactionTicket = transaction.Ticket,
                transactionSourceTypeId = transaction.SourceType,
                paymentPageId = transaction.PageType,
                paymentOptionId = transaction.Option.optionId,
                userId = user.Id.ToString(CultureInfo.InvariantCulture),
                cost = transaction.Option.cost,
                paymentPageTypeId = transaction.PageType,
                purchaseSpecificInfo = new
                {
                    coinsAdded = (double) coins,
                    multiplier = 1.0,
                    currentBalance = transaction.PageType == CoinsPage ? user.Balance - coins : user.Balance
                }
            };
        }

        /// <summary>The session's user, who must be the user the request names.</summary>
        private User PaymentUser(Dictionary<string, string> f)
        {
            var user = SessionUser(f);
            if (Field(f, "userId") != user.Id.ToString(CultureInfo.InvariantCulture))
                throw new ServerError(GenericError, "wrong user");
            return user;
        }
    }
}
