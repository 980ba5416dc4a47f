/*
 * Builds PromotionInfo objects from JSON by hand. It first reads the common fields, then uses the
 * promotion id to look up the concrete PromotionDataBase subtype and deserializes "data" into it.
 * It also splits the raw indicator string into the Indicators list. Writing is not supported.
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRITEVEX.Shared.API.Model.Lobby.Promotions.Converters
{
    public class PromotionInfoConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var value = JObject.Load(reader);

            var promo = new PromotionInfo();
            // The int is cast straight to GamePromotion, so an id that has no named enum member
            // still produces a value instead of failing.
            promo.id = (GamePromotion) value.Value<int>("id");
            promo.type = value.Value<string>("type");
            promo.segment_id = value.Value<int>("segment_id");
            promo.active = value.Value<bool>("active");
            promo.due = value.Value<long>("due");
            promo.description = value.Value<string>("description");

            Type promoDataType;
            // An id missing from PromotiosDataTypes leaves data null while active keeps the
            // server's value.
            if (PromotionDataBase.PromotiosDataTypes.TryGetValue(promo.id, out promoDataType))
            {
                // If the "data" key is absent, the ?. operator yields null instead of throwing.
                promo.data = (PromotionDataBase) value.GetValue("data")?.ToObject(promoDataType);

                if (promo.data == null)
                {
                    // A known promotion type with no data is switched off, so callers only see
                    // active entries that have data.
                    promo.active = false;
                }
                else
                {
                    if (!String.IsNullOrEmpty(promo.data.promotionIndicators))
                    {
                        // The string is split on commas without trimming. "LEVEL_BLAST,X" gives
                        // ["LEVEL_BLAST","X"], but "A, B" gives "A" and " B", and " B" will not
                        // match "B" in HasIndicator.
                        promo.data.Indicators = promo.data.promotionIndicators.Split(',').ToList();
                    }
                }
            }

            return promo;
        }

        public override bool CanConvert(Type objectType)
        {
            // IsSubclassOf is false for PromotionInfo itself. For that type the converter comes
            // into play through the JsonConverter attribute, which Json.NET applies without asking
            // CanConvert.
            return objectType.GetTypeInfo().IsSubclassOf(typeof (PromotionInfo));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// With CanWrite false, Json.NET serializes PromotionInfo in the default way and never
        /// calls the throwing WriteJson.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }
    }
}
