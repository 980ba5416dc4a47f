/*
 * Collects campaign and link tracking values from data published on the root event aggregator,
 * stores them in SessionTrackingParameters and copies them into authentication requests.
 * HandleData is subscribed in the constructor and removed in Dispose; it reads the keys from each
 * dictionary, rebuilds the link with the app schema, and for numeric message types overrides the
 * campaign values before storing. SetParams and RemoveParams write the same storage directly, and
 * every write goes through SetParamsInternal, which ignores an all-empty set unless removal is
 * asked for.
 */
namespace BRITEVEX.Shared.Analytics.SessionTracking {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Core.Http;

    using DynamicConfig;

    using Evtero.Ext;

    using BRITEVEX.Shared.API.Model.Auth;
    using BRITEVEX.Shared.Notifications;

    using SF.Common.Logging;

    using XLog;

    /// <summary>
    /// Service encapsulate session tracking functionality.
    /// Handle incoming data, saves it to common place and setups parameter  in <see cref="AuthRequestBase"/>.
    /// </summary>
    public class SessionTrackingService : IDisposable {
        #region Static Fields

        private static readonly Logger Log = LogManager.Default.GetLogger("SessionTrackingService");

        #endregion

        #region Constants

        /// <summary>
        /// Default value for ch key.
        /// </summary>
        private const string NoneKey = "none";

        #endregion

        #region Fields

        /// <summary>
        /// The tracking settings.
        /// </summary>
        private readonly SessionTrackingParameters _parameters;

        /// <summary>Event aggregator.</summary>
        private readonly RootEventAggregator _rootEventAggregator;

        /// <summary>The analytics.</summary>
        private readonly RenvatraAnalytics _analytics;

        /// <summary>The url schema.</summary>
        private readonly string _urlSchema;

        #endregion

        #region Constructors and Destructors

        public SessionTrackingService(
            SessionTrackingParameters parameters, RootEventAggregator rootEventAggregator, RenvatraAnalytics analytics, 
            IDynamicConfig dynamicConfig) {
            this._parameters = parameters;
            this._rootEventAggregator = rootEventAggregator;
            this._analytics = analytics;

            // The schema is fixed here and handed to UriUtil each time an incoming link is
            // rebuilt.
            this._urlSchema =
                "classicvegasslots://";

            // Done last, once every field HandleData reads is assigned, since the handler may run
            // as soon as it is subscribed.
            rootEventAggregator.DataReceived.SubscribeWithReplay(this.HandleData);
        }

        #endregion
        #region Public Methods and Operators

        /// <summary>
        /// Fill <see cref="AuthRequestBase"/> with tracking data.
        /// </summary>
        /// <param name="request">
        /// Query which need to be filled.
        /// </param>
        public void FillAuthenticationRequest(AuthRequestBase request) {
            // Campaign fields are copied only when at least one of ch through p3 holds a value;
            // otherwise the request's campaign fields are left as they were.
            if (!this._parameters.IsAllEmpty()) {
                // An empty ch is sent as "none" whenever another campaign value is set, e.g. only
                // src stored gives ch "none" plus that src.
                request.ch = !string.IsNullOrEmpty(this._parameters.Ch.Value) ? this._parameters.Ch.Value : NoneKey;
                request.src = this._parameters.Src.Value;
                request.cmp = this._parameters.Cmp.Value;
                request.afp = this._parameters.Afp.Value;
                request.crt = this._parameters.Crt.Value;

                request.p1 = this._parameters.P1.Value;
                request.p2 = this._parameters.P2.Value;
                request.p3 = this._parameters.P3.Value;
            }

            // Link and link type travel as a pair: both must be non-blank, so a link stored
            // without a type is not sent.
            if (!string.IsNullOrWhiteSpace(this._parameters.Link) && !string.IsNullOrWhiteSpace(this._parameters.LinkType)) {
                request.link = this._parameters.Link.Value;
                request.link_type = this._parameters.LinkType.Value;
            }
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose() {
            // Removes the handler subscribed in the constructor.
            this._rootEventAggregator.DataReceived.Unsubscribe(this.HandleData);
        }

        /// <summary>
        /// Setup parameters. Can be used manually, data doesn't override by remote.
        /// </summary>
        /// <param name="info">
        /// Session tracking info.
        /// </param>
        public void SetParams(SessionTrackingInfo info) {
            // Takes the same path as incoming data, so an all-empty info leaves the stored values
            // unchanged.
            this.SetParamsInternal(info);
        }

        /// <summary>
        /// Removes all params.
        /// </summary>
        public void RemoveParams() {
            // Empty has every value null and isRemove forces the write, so all ten settings are
            // set to null.
            this.SetParamsInternal(SessionTrackingInfo.Empty, true);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Handle finished remote request and setup parameters.
        /// </summary>
        /// <param name="dict">
        /// The dict.
        /// </param>
        private void HandleData(Dictionary<string, string> dict) {
            // Each missing key yields the null default instead of failing.
            string ch = dict.GetWithDefault(Keys.ChKey, null);
            string src = dict.GetWithDefault(Keys.SrcKey, null);
            string cmp = dict.GetWithDefault(Keys.CmpKey, null);
            string afp = dict.GetWithDefault(Keys.AfpKey, null);
            string crt = dict.GetWithDefault(Keys.CrtKey, null);

            string p1 = dict.GetWithDefault(Keys.P1Key, null);
            string p2 = dict.GetWithDefault(Keys.P2Key, null);
            string p3 = dict.GetWithDefault(Keys.P3Key, null);

            string link = dict.GetWithDefault(Keys.Link, null);
            string linkType = dict.GetWithDefault(Keys.LinkType, null);

            // UriUtil receives every other data entry (all but linkUrl and linkType), the raw link
            // and the app schema, and its result replaces link.
            link = UriUtil.LinkWithSchemaFromDict(
                    dict.Where(d => d.Key != Keys.Link && d.Key != Keys.LinkType).ToDictionary(d => d.Key, d => d.Value),
                    link, this._urlSchema);
           
            // The "messagetype" entry is cast to LocalMessageTypes below; when it is absent or not
            // an integer, the override block is skipped and the dictionary's values stay.
            string messageType = dict.GetWithDefault("messagetype", null);

            int messageTypeNumber;

            if (messageType != null && int.TryParse(messageType, out messageTypeNumber)) {
                Log.Info(LogCategory.ServiceIntegration, string.Format("Message Type = {0}", messageTypeNumber));

                // Fixed channel and afp values, set before the switch; the default branch clears
                // them again.
                ch = "push_mobile";
                afp = "3256";

                // Параметры существенно влияют на ответы от сервера, поэтом в случае не обходимости не трогать
                switch ((LocalMessageTypes)messageTypeNumber) {
                    case LocalMessageTypes.CollectSpecialBonusNow:
                        src = "internal_hourly";
                        cmp = "bonus_collectors";
                        break;
                    case LocalMessageTypes.CollectStarDiceBonusNow:
                        src = "boosted_hourly";
                        cmp = "dice_collectors";
                        break;
                    case LocalMessageTypes.PlayLottoBonus:
                    case LocalMessageTypes.LastChancePlayLottoBonus:
                        src = "internal_lotto";
                        cmp = "bonus_collectors";
                        break;
                    case LocalMessageTypes.BoosterTakeAdvantage:
                        src = "internal_booster";
                        cmp = "purchase_booster";
                        break;
                    // An unlisted number nulls ch and afp, discarding whatever the dictionary had
                    // for them, while src and cmp keep the dictionary's values;
                    // ExtendLinkWithParams then returns the link unchanged because ch is blank.
                    default:
                        ch = null;
                        afp = null;
                        break;
                }

                // Example: CollectSpecialBonusNow turns link L into
                // L&ch=push_mobile&afp=3256&src=internal_hourly&cmp=bonus_collectors.
                link = ExtendLinkWithParams(link, ch, afp, src, cmp);
            }

            // Built from the possibly overridden values; if all ten are empty, SetParamsInternal
            // drops it and the stored values remain.
            SessionTrackingInfo info = new SessionTrackingInfo(ch, src, cmp, afp, crt, p1, p2, p3, link, linkType);

            this.SetParamsInternal(info);
        }

        /// <summary>
        /// Extended link with params.
        /// </summary>
        /// <param name="link">Входная ссылка.</param>
        /// <param name="ch">Параметр.</param>
        /// <param name="afp">Параметр.</param>
        /// <param name="src">Параметр.</param>
        /// <param name="cmp">Параметр.</param>
        /// <returns>Ссылка.</returns>
        private static string ExtendLinkWithParams(string link, string ch, string afp, string src, string cmp) {
            // Both ch and afp must be non-blank; src and cmp are appended even when null, giving
            // for example "&src=".
            if (!string.IsNullOrWhiteSpace(ch) && !string.IsNullOrWhiteSpace(afp)) {
                // A null link starts an empty builder, so the result then begins with "&ch=".
                var builder = new StringBuilder(link);

                builder.Append(string.Format("&{0}={1}", Keys.ChKey, ch));
                builder.Append(string.Format("&{0}={1}", Keys.AfpKey, afp));
                builder.Append(string.Format("&{0}={1}", Keys.SrcKey, src));
                builder.Append(string.Format("&{0}={1}", Keys.CmpKey, cmp));

                return builder.ToString();
            }
            return link;
        }

        /// <summary>
        /// The log line shows only the first four values; null ones print as empty text.
        /// </summary>
        private void SetParamsInternal(SessionTrackingInfo info, bool isRemove = false) {
            Log.Info(LogCategory.Config, string.Format("Set params {0}, {1}, {2}, {3}, ...", info.Ch, info.Src, info.Cmp, info.Afp));

            // Skipping an all-empty set keeps earlier stored values when data arrives without any
            // tracking keys; isRemove bypasses this so RemoveParams can clear them.
            if (info.IsAllEmpty && !isRemove) {
                return;
            }

            // Every value is overwritten, null included, so a new set replaces fields it does not
            // carry, e.g. data with only src clears a previously stored ch.
            this._parameters.Ch.Value = info.Ch;
            this._parameters.Src.Value = info.Src;
            this._parameters.Cmp.Value = info.Cmp;
            this._parameters.Afp.Value = info.Afp;
            this._parameters.Crt.Value = info.Crt;

            this._parameters.P1.Value = info.P1;
            this._parameters.P2.Value = info.P2;
            this._parameters.P3.Value = info.P3;
            this._parameters.Link.Value = info.Link;
            this._parameters.LinkType.Value = info.LinkType;
        }
        #endregion
    }
}
