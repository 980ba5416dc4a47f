/*
 * Billing exception types that carry the context of a failed call: a Bundle for request and SKU
 * detail failures, and the result Intent plus activity Result for purchase response failures.
 * GooglePlayPurchaseService.Purchase catches the cancel and purchase response types to set the
 * purchase status and error. Any other BillingException falls to its generic failure branch.
 */
using System;
using Android.OS;
using Android.Content;
using Android.App;
using InAppPurchases.GooglePlay.Model;

namespace InAppPurchases.GooglePlay
{
    public class PurchaseCanceledException : BillingException
    {
        /// <summary>
        /// The parameterless form supplies a fixed message, so a user cancel can be raised without
        /// any text.
        /// </summary>
        public PurchaseCanceledException() : base("Operation canceled.")
        {
        }

        public PurchaseCanceledException(string message) : base(message)
        {
        }

        public PurchaseCanceledException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class PurchaseRequestException : BillingException
    {
        /// <summary>
        /// Holds the bundle returned by the billing call. It stays null when one of the
        /// message-only constructors is used.
        /// </summary>
        private readonly Bundle _bundle;

        public PurchaseRequestException(string message) : base(message)
        {
        }

        public PurchaseRequestException(string message, Exception inner) : base(message, inner)
        {
        }

        public PurchaseRequestException(string message, Bundle bundle) : base(message)
        {
            _bundle = bundle;
        }

        public PurchaseRequestException(string message, Bundle bundle, Exception inner) : base(message, inner)
        {
            _bundle = bundle;
        }

        public Bundle Bundle => _bundle;
    }

    public class PurchaseResponseException : BillingException
    {
        /// <summary>
        /// Intent and Result keep their default values when a constructor without them is used.
        /// Purchase therefore checks Intent for null before reading a response code from it.
        /// </summary>
        private readonly Intent _intent;
        private readonly Result _result;

        public PurchaseResponseException(string message) : base(message)
        {
        }

        public PurchaseResponseException(string message, Exception inner) : base(message, inner)
        {
        }

        public PurchaseResponseException(string message, Intent intent, Result result) : base(message)
        {
            _intent = intent;
            _result = result;
        }

        public PurchaseResponseException(string message, Intent intent, Result result, Exception inner) :
            base(message, inner)
        {
            _intent = intent;
            _result = result;
        }

        /// <summary>
        /// Purchase reads the Code extra from this intent to tell an already-owned item apart from
        /// other purchase failures.
        /// </summary>
        public Intent Intent => _intent;

        public Result Result => _result;
    }

    public class SkuDetailRequestException : BillingException
    {
        public SkuDetailRequestException(string message) : base(message)
        {
        }

        public SkuDetailRequestException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class SkuDetailResponseException : BillingException
    {
        /// <summary>
        /// A SKU detail response failure always receives a bundle, because no constructor here
        /// omits it.
        /// </summary>
        private readonly Bundle _bundle;

        public SkuDetailResponseException(string message, Bundle bundle) : base(message)
        {
            _bundle = bundle;
        }

        public SkuDetailResponseException(string message, Bundle bundle, Exception inner) : base(message, inner)
        {
            _bundle = bundle;
        }

        public Bundle Bundle => _bundle;
    }
}
