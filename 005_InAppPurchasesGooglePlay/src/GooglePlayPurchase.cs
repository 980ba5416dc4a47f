/*
 * Holds a Google Play purchase's signed purchase data and signature, and exposes them under the
 * keys "signedData" and "signature", both as its unique keys and in its values map.
 */
using System.Collections.Generic;
using System.Text;

namespace InAppPurchases.GooglePlay
{
    public class GooglePlayPurchase : Purchase
    {
        public string PurchaseData;
        public string PurchaseSignature;
        public string OrderId;
        public string DeveloperPayload;

        /// <summary>
        /// The internal constructor limits creation to code in this assembly.
        /// </summary>
        internal GooglePlayPurchase() {}

        public override PurchaseType PurchaseType => PurchaseType.GooglePlay;

        /// <summary>
        /// Valid only when both data and signature are non-empty; OrderId and DeveloperPayload play
        /// no part here, in GetValues or in ToString.
        /// </summary>
        public override bool IsValid => !string.IsNullOrEmpty(PurchaseData) && !string.IsNullOrEmpty(PurchaseSignature);

        public override string[] GetUniqueKeys()
        {
            return new[] { "signedData", "signature" };
        }

        /// <summary>
        /// The keys match GetUniqueKeys; a null field is stored as a null value.
        /// </summary>
        public override IDictionary<string, string> GetValues()
        {
            var map = new Dictionary<string, string>();
            map.Add("signedData", PurchaseData);
            map.Add("signature", PurchaseSignature);
            return map;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append(base.ToString());

            // Null or empty fields are left out, so the output may be just base.ToString().
            if (!string.IsNullOrEmpty(PurchaseData))
            {
                builder.AppendFormat(", PurchaseData: {0}", PurchaseData);
            }

            if (!string.IsNullOrEmpty(PurchaseSignature))
            {
                builder.AppendFormat(", PurchaseSignature: {0}", PurchaseSignature);
            }

            return builder.ToString();
        }
    }
}
