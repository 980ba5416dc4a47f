/*
 * Holds a coupon token read from a link's query, next to the full parameter map that the base
 * class keeps.
 */
using System.Collections.Generic;

namespace BRITEVEX.Shared.Deeplinking
{
    public class CouponDeeplink : DeeplinkBase
    {
        private readonly string _couponToken;

        public CouponDeeplink(string couponToken, Dictionary<string, string> parameters)
            : base(parameters)
        {
            _couponToken = couponToken;
        }

        public string CouponToken { get { return _couponToken; } }
    }
}
