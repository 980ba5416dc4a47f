/*
 * Promotions is the list reply, and it carries a ServiceMessage through IPlainResponse. Every
 * PromotionInfo in it is read by PromotionInfoConverter, which picks the data subtype from the id.
 * GetData lets callers take that data as a specific subtype.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BRITEVEX.Shared.API.Infra;
using BRITEVEX.Shared.API.Model.Lobby.Promotions.Converters;

namespace BRITEVEX.Shared.API.Model.Lobby.Promotions
{
    public class Promotions : List<PromotionInfo>, IPlainResponse
    {
        #region Responce
        public ServiceMessage ServiceMessage { get; set; }
        #endregion
    }

    [JsonConverter(typeof(PromotionInfoConverter))]
    public class PromotionInfo
    {
        public GamePromotion id;
        public string type;
        public int segment_id;
        public bool active;
        public long due;
        public string description;
        public PromotionDataBase data;

        /// <summary>
        /// Returns null both when data is null and when it is not a TData, for example when asking
        /// MultiplyXpData from a LevelBlast promotion.
        /// </summary>
        public TData GetData<TData>() where TData : PromotionDataBase
        {
            return this.data as TData;
        }
    }
}
