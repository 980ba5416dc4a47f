/*
 * Gathers recent log chunks from every XLog file target and uploads them, with a short device
 * description, through a LogSender created for a fixed collector URL. The controller lifecycle
 * hooks do nothing.
 */
using System.Linq;
using System.Threading.Tasks;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared.Common;
using XLog;

namespace BRITEVEX.Arena.Dev
{
    public class SendLogsController : ControllerWithResultBase
    {
        #region Constants

        protected const string URL = "http://logcollector.example/logs/collect";
        #endregion

        #region Fields

        private readonly IDeviceInfo _deviceInfo;
        private readonly LogSender.Factory _createLogSender;
        #endregion

        public SendLogsController(IDeviceInfo deviceInfo, LogSender.Factory createLogSender)
        {
            _deviceInfo = deviceInfo;
            _createLogSender = createLogSender;
        }
        protected override void OnInitialize()
        {
        }
        protected override void OnStart()
        {
        }
        protected override void OnStop()
        {
        }
        protected override void OnDispose()
        {
        }
        protected byte[][] GetLastLogs()
        {
            // Takes the last 2 chunks from each file target, so three targets give up to six byte
            // arrays.
            return LogExtensions.GetFileTargets(LogManager.Default.Config)
                .SelectMany(t => t.CollectLastLogs(2)).ToArray();
        }
        public async Task<string> SendLogsAsync()
        {
            var serverResponse = string.Empty;
            try
            {
                var lastLogs = GetLastLogs();
                // Header of four newline-separated lines: device name, OS name, OS version and
                // full app version.
                var t = $"{_deviceInfo.DeviceName}\n{_deviceInfo.OsName}\n{_deviceInfo.OsVersion}\n{_deviceInfo.GetFullVersion()}";
                serverResponse = await _createLogSender(URL).SendLogs(lastLogs, t);
            }
            catch
            {
            }

            // Any exception while collecting or sending is swallowed, so the caller gets an empty
            // string on failure.
            return serverResponse;
        }
    }
}
