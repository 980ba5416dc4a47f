/*
 * Data holders for a preloaded bonus game: the start response, extra parameters and resource
 * manager, all assigned by callers.
 */
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Resources;
using BRITEVEX.Shared.API.Model.GameNRE;

namespace BRITEVEX.Machines.Controllers.PreloaderResults
{
    public abstract class BonusPreloaderResultBase
    {
        public CommonResponse StartResponse { get; set; }
        public AdditionalBonusGameParams AdditionalParams { get; set; }
        public IResourceManager ResourceManager { get; set; }
    }

    public class AdditionalBonusGameParams
    {
        /// <summary>
        /// Spin response tied to the bonus; null until assigned.
        /// </summary>
        public SpinResponseEx SpinResponse;
    }
}
