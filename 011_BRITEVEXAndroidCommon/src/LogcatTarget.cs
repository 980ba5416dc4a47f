/*
 * An XLog target that writes formatted log entries to Android logcat under the tag given at
 * construction, mapping each XLog level to the matching logcat priority.
 */
using System;
using global::Android.Util;
using XLog;

namespace BRITEVEX.Android.Common
{
    public class LogcatTarget : Target
    {
        private readonly string _tag;

        public LogcatTarget(string tag)
            : this(null, tag)
        {
        }

        public LogcatTarget(IFormatter formatter, string tag)
            : base(formatter)
        {
            _tag = tag;
        }

        public override void Write(Entry entry, IFormatter formatter)
        {
            // A formatter given to the constructor takes precedence over the one passed with each
            // call; the one-argument constructor passes null, so the caller's formatter is used.
            var message = (Formatter ?? formatter).Format(entry);

            switch (entry.Level)
            {
                case LogLevel.Verbose:
                    Log.Verbose(_tag, message);
                    break;

                case LogLevel.Debug:
                    Log.Debug(_tag, message);
                    break;

                case LogLevel.Info:
                    Log.Info(_tag, message);
                    break;

                case LogLevel.Warning:
                    Log.Warn(_tag, message);
                    break;

                case LogLevel.Error:
                    Log.Error(_tag, message);
                    break;

                case LogLevel.Fatal:
                    // Fatal has no dedicated Log helper, so it is written at the Assert priority,
                    // the highest logcat level.
                    Log.WriteLine(LogPriority.Assert, _tag, message);
                    break;

                default:
                    // Any level outside the six mapped here throws instead of being dropped.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override void Write(string content)
        {
        }
    }
}
