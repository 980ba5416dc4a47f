using System.Threading.Tasks;
using Communicator.Core;
using Core;
using Evtero;
using SF.Common;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Gifts;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Facade;

namespace BRITEVEX.Arena.Arena
{
    /// <summary>
    /// Collects one coupon by its token: a coins coupon shows the collected coins, a spins coupon
    /// is passed back as free spins, and a coupon the server no longer gives shows the
    /// already-collected popup. Coupons are Facebook gifts, so other players collect nothing.
    /// </summary>
    public class CollectCouponCommand : CommandBase
    {
        public enum Result
        {
            None,
            Collected,
            Success = Collected,
            NotCollectable,
            CouponAlreadyCollected,
            CouponForUnconnectedPlayer
        }

        public class CollectCouponResult
        {
            public Result Result;
            public int FreeSpinsAmount;
        }

        private readonly GiftManager _giftManager;
        private readonly GameSession _gameSession;
        private readonly ICouponUIFactory _couponUIFactory;
        private readonly IOverlayFactory _overlayFactory;

        public CollectCouponCommand(GiftManager giftManager, GameSession gameSession, ICouponUIFactory couponUIFactory, IOverlayFactory overlayFactory)
        {
            _giftManager = giftManager;
            _gameSession = gameSession;
            _couponUIFactory = couponUIFactory;
            _overlayFactory = overlayFactory;
        }

        public async Task<CollectCouponResult> Execute(ControllerBase controller, string couponToken)
        {
            if (_gameSession.LoginMode != LoginMode.Facebook)
            {
                return new CollectCouponResult { Result = Result.CouponForUnconnectedPlayer };
            }

            var info = await _giftManager.CollectGift(couponToken);
            if (info == null)
            {
                await controller.CreateAndShowPopup(_overlayFactory, _couponUIFactory.CreateAndInitialize_AlreadyCollectedPopup);
                return new CollectCouponResult { Result = Result.CouponAlreadyCollected };
            }

            if (info.giftTypeId != (int)CouponType.Coins)
            {
                return new CollectCouponResult { Result = Result.Collected, FreeSpinsAmount = (int)info.quantity };
            }

            var multiplier = info.multiplier ?? 1;
            await controller.CreateAndShowPopup(_overlayFactory,
                () => _couponUIFactory.CreateAndInitialize_CoinsCollectedPopup(info.quantity * multiplier, string.Empty, multiplier));
            return new CollectCouponResult { Result = Result.Collected };
        }
    }
}
