namespace BRITEVEX.Shared.Gifts.Model
{
    using BRITEVEX.Shared.API.Model.Gifts;

    /// <summary>
    ///  Gift model class
    /// </summary>
    public class GiftModel
    {
        /// <summary>
        /// Token
        /// </summary>
        public string Token;

        /// <summary>
        /// Type
        /// </summary>
        public CouponKind Type;

        /// <summary>
        /// Id
        /// </summary>
        public long Id;

        /// <summary>
        /// Initializes a new instance of the <see cref="GiftModel"/> class.
        /// </summary>
        /// <param name="token">The token</param>
        /// <param name="type">The type</param>
        /// <param name="id">The id</param>
        public GiftModel(string token, CouponKind type, long id)
        {
            // Stores the three values exactly as given. There is no validation, so a null token,
            // an unknown coupon kind or an id of 0 is kept unchanged.
            Token = token;
            Type = type;
            Id = id;
        }
    }
}
