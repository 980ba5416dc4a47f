/*
 * Turns incoming link URLs into query dictionaries. For links that are not deferred, it raises a
 * data-received event, and it turns recognised query keys into deeplink objects held in a
 * first-in, first-out queue. AppendLink fills the queue and fires DeeplinkAdded. ProcessLinks
 * later drains the queue through a handler the caller supplies, with a one-slot semaphore so only
 * one drain runs at a time. Links the handler does not accept are put back, in order, for the next
 * call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Http;
using Nito.AsyncEx;
using SF.Common.Logging;
using BRITEVEX.Shared.Common;
using XLog;

namespace BRITEVEX.Shared.Deeplinking
{
    public class DeeplinkingService
    {
        /// <summary>
        /// Starts with an empty handler, so raising it needs no subscribers.
        /// </summary>
        public event Action DeeplinkAdded = () => { };
        
        private readonly RootEventAggregator _rootEventAggregator;
        private const string Other = "other";
        private const string DeepLink = "deepLink";
        private const string DeferredDeepLink = "deferredDeepLink";
        
        /// <summary>
        /// Pending deeplinks in arrival order. AppendLink adds to it, and ProcessLinks removes from
        /// it and refills it.
        /// </summary>
        private readonly Queue<DeeplinkBase> _deeplinks;
        /// <summary>
        /// Count of 1, so overlapping ProcessLinks calls run one after another.
        /// </summary>
        private readonly AsyncSemaphore _semaphore = new AsyncSemaphore(1);
        private static readonly Logger Log = LogManager.Default.GetLogger("DeeplinkingService");

        public DeeplinkingService(RootEventAggregator rootEventAggregator)
        {
            _rootEventAggregator = rootEventAggregator;
            _deeplinks = new Queue<DeeplinkBase>();
        }

        protected bool TryRaiseDataReceivedEvent(Dictionary<string, string> dict, string link)
        {
            // A link counts as DeepLink only if it is non-blank and a valid URL; otherwise it is
            // Deferred. The overload below never raises for Deferred, so an empty link always
            // returns false.
            return TryRaiseDataReceivedEvent(dict, link, !string.IsNullOrWhiteSpace(link) && UriUtil.IsValidUrl(link) ? LinkType.DeepLink : LinkType.Deferred);
        }

        protected bool TryRaiseDataReceivedEvent(Dictionary<string, string> dict, string url, LinkType linkType)
        {
            // Raises only when the query has at least one pair and the type is not Deferred.
            // DeferredDeeplink is a separate member and does get raised.
            if (dict.Count > 0 && linkType != LinkType.Deferred)
            {
                // Runs before Raise, so subscribers see the added linkUrl and linkType entries.
                ProcessLinkType(dict, url, linkType);
                _rootEventAggregator.DataReceived.Raise(dict);
                return true;
            }
            return false;
        }

        private static void ProcessLinkType(Dictionary<string, string> dict, string url, LinkType linkType)
        {
            // Any type other than DeepLink or DeferredDeeplink is reported as "other".
            string linkTypeAsString = Other;
            switch(linkType)
            {
                case LinkType.DeepLink:
                    linkTypeAsString = DeepLink;
                    break;
                case LinkType.DeferredDeeplink:
                    linkTypeAsString = DeferredDeepLink;
                    break;
            }
            // Dictionary.Add throws if the query already carried a linkUrl or linkType key.
            dict.Add("linkUrl", url);
            dict.Add("linkType", linkTypeAsString);
        }

        public void AppendLink(string url, LinkType linkType)
        {
            Log.Info("AppendLink(string url = \"{0}\")", url);

            var dict = UriUtil.ParseQueryString(url);
            // The bool result is ignored. When an event is raised, this same dictionary has
            // already gained linkUrl and linkType, and so do the Parameters of any deeplink queued
            // below.
            TryRaiseDataReceivedEvent(dict, url, linkType);

            var deeplinkDetected = false;
            // The checks are independent, so one URL can queue several deeplinks that share one
            // dictionary. For example, a query with coupon_token and link queues a CouponDeeplink
            // and then an OpenThroughDeeplink. A query with both gift markers queues two
            // OpenGiftsDeeplinks.
            if (dict.ContainsKey("coupon_token"))
            {
                _deeplinks.Enqueue(new CouponDeeplink(dict["coupon_token"], dict));
                deeplinkDetected = true;
            }
            if (dict.ContainsKey("link"))
            {
                _deeplinks.Enqueue(new OpenThroughDeeplink(dict));
                deeplinkDetected = true;
            }
            if (dict.ContainsKey("fb_source") && dict["fb_source"] == "notification")
            {
                _deeplinks.Enqueue(new OpenGiftsDeeplink(dict));
                deeplinkDetected = true;
            }
            if (dict.ContainsKey("app_request_type") && dict["app_request_type"] == "user_to_user")
            {
                _deeplinks.Enqueue(new OpenGiftsDeeplink(dict));
                deeplinkDetected = true;
            }

            // Fires once per call, however many deeplinks were queued.
            if (deeplinkDetected)
            {
                DeeplinkAdded?.Invoke();
            }
        }

        /// <summary>
        /// The handler returns true to go on. Once it returns false, that link and every later one
        /// skip the handler and are kept. Example: with queue A, B, C, the handler accepts A and
        /// rejects B. C is never passed to the handler, and the queue ends as B, C.
        /// </summary>
        public async Task ProcessLinks(Func<DeeplinkBase, Task<bool>> process)
        {
            await _semaphore.WaitAsync();
            try
            {
                var unhandled = new List<DeeplinkBase>();
                bool rest = true;
                while (_deeplinks.Count > 0)
                {
                    var deeplink = _deeplinks.Dequeue();

                    if (rest)
                        rest = await process(deeplink);

                    if (!rest)
                        unhandled.Add(deeplink);
                }

                // Items are re-enqueued only after the loop ends. Adding them inside the loop
                // would keep the count above zero forever.
                foreach (var item in unhandled)
                {
                    _deeplinks.Enqueue(item);
                }
            }
            finally
            {
                // Released in finally so an exception from the handler does not hold the
                // semaphore. In that case the current link and any already collected in unhandled
                // are not re-enqueued.
                _semaphore.Release();
            }
        }
    }
}
