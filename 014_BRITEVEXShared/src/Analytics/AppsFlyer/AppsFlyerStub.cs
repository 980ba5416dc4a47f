/*
 * IAppsFlyer implementation that does no tracking: Initialize only logs and returns a completed
 * task, and AppsFlyerId always returns an empty string.
 */
using System.Threading.Tasks;

using Evtero.Ext;

using XLog;

namespace BRITEVEX.Shared.Analytics.AppsFlyer
{
    public class AppsFlyerStub : IAppsFlyer
    {
        /// <summary>
        /// The logger is named AdxStub rather than after this class, so its lines appear under that
        /// name.
        /// </summary>
        private static readonly Logger Log = LogManager.Default.GetLogger("AdxStub");

        public Task Initialize()
        {
            Log.Info("Initialize");

            return TaskUtils.CompletedTask;
        }

        public string AppsFlyerId
        {
            get { return string.Empty; }
        }
    }
}
