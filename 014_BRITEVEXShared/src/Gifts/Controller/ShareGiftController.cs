/*
 * Controller that passes a caller-assigned Sharing to GiftSharingManager.Share and logs failures
 * instead of letting them escape. Its lifecycle overrides do nothing, so sharing runs only when a
 * derived class calls ShareSafe. The view context and stop token of this controller go along with
 * the request.
 */
using System;
using System.Threading.Tasks;
using Core;
using SF.Common.Controllers.Infra;
using SF.Common.Logging;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Facade;
using BRITEVEX.Shared.Gifts.Model;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using XLog;

namespace BRITEVEX.Shared.Gifts.Controller
{
    public class ShareGiftController : ControllerWithResultBase
    {
        private readonly IOverlayFactory _loadingOverlayFactory;
        private readonly GiftSharingManager _sharingManager;
        private readonly GameSession _gameSession;
        private readonly ControllerFactory _controllerContext;

        /// <summary>
        /// Must be assigned before ShareSafe runs, because it is handed to the manager as-is.
        /// </summary>
        public SharingBase Sharing { get; set; }

        public ShareGiftController(IOverlayFactory loadingOverlayFactory,
            GiftSharingManager sharingManager,
            GameSession gameSession,
            ControllerFactory controllerContext)
        {
            _loadingOverlayFactory = loadingOverlayFactory;
            _sharingManager = sharingManager;
            _gameSession = gameSession;
            _controllerContext = controllerContext;
        }

        protected override void OnInitialize()
        {
        }

        protected override void OnStart()
        {
        }

        /// <summary>
        /// Swallows every exception, so awaiting callers always see normal completion, even when
        /// sharing fails.
        /// </summary>
        protected async Task ShareSafe()
        {
            try
            {
                await _sharingManager.Share(this.ViewContext, this.StopToken, Sharing);
            }
            catch (AppException ex)
            {
                // AppException is logged at warning level.
                Log.Warn("Sharing failed", ex);
            }
            catch (Exception ex)
            {
                // Any other exception, including a cancellation raised through StopToken, is
                // logged as an error.
                Log.Error("Sharing failed", ex);
            }
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
        }

        private static readonly Logger Log = LogManager.Default.GetLogger("ShareGiftController");
    }
}
