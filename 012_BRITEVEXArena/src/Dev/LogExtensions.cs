/*
 * Reads the file targets out of an XLog LogConfig by reflection, then lets callers pull each
 * target's most recent log chunks as UTF-8 text.
 */
using System.Linq;
using System.Reflection;
using System.Text;
using XLog;

namespace BRITEVEX.Arena.Dev
{
    public static class LogExtensions
    {
        #region Extension methods

        public static System.Collections.Generic.IEnumerable<IFileTarget> GetFileTargets(this LogConfig @this)
        {
            try
            {
                // Reads the non-public TargetConfigs field, then each entry's Target field, and
                // keeps only targets that implement IFileTarget.
                return ((System.Collections.Generic.IEnumerable<object>)typeof(LogConfig)
                        .GetTypeInfo().GetDeclaredField("TargetConfigs")
                        .GetValue(@this))
                    .Select(x => x.GetType().GetTypeInfo().GetDeclaredField("Target").GetValue(x))
                    .OfType<IFileTarget>();
            }
            catch
            {
                // If the reflection lookup throws here, callers get no targets instead of an
                // exception.
                return System.Linq.Enumerable.Empty<IFileTarget>();
            }
        }
        #endregion
    }
    public static class LogProvider
    {
        #region Methods

        public static System.Collections.Generic.IEnumerable<string> GetLogs(int count)
        {
            // ToArray collects every target's last count chunks at once; only the UTF-8 decoding
            // stays deferred.
            return LogExtensions.GetFileTargets(LogManager.Default.Config)
                .SelectMany(t => t.CollectLastLogs(count)).ToArray()
                .Select(log => Encoding.UTF8.GetString(log, 0, log.Length));
        }
        #endregion
    }
}
