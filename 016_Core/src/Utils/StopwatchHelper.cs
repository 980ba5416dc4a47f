/*
 * Times a block of code. Profile returns a Measurement whose stopwatch starts on creation.
 * Disposing it stops the clock and sends one line of text to a writer, which defaults to debug
 * logging.
 */
using System;
using System.Diagnostics;
using XLog;

namespace Core.Utils
{
    public class StopwatchHelper
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("StopwatchHelper");

        public class Measurement : IDisposable
        {
            private readonly string _message;
            private readonly Stopwatch _stopWatch;
            private readonly Action<string> _writer;

            public Measurement(string message, Action<string> writer)
            {
                _writer = writer;
                _stopWatch = Stopwatch.StartNew();

                _message = message;
            }

            public long Timing => _stopWatch.ElapsedMilliseconds;

            public void Dispose()
            {
                _stopWatch.Stop();
                LogTime();
            }

            private void LogTime()
            {
                // {1} is the message and {0:N0} is the elapsed time rounded to whole milliseconds
                // with group separators, e.g. 1234.6 ms gives "Load took '1,235 ms'".
                _writer(string.Format("{1} took '{0:N0} ms'", _stopWatch.Elapsed.TotalMilliseconds, _message));
            }
        }

        public static Measurement Profile(string msg, Action<string> writer = null)
        {
            return new Measurement(msg, writer ?? (s => Log.Debug(s.EscapeFormattingBraces())));
        }

        public static Measurement Profile(string msg, Action<string, object[]> writer)
        {
            // Both branches double the braces in the text, and the custom writer gets an empty
            // argument array.
            Action<string> wr = writer != null
                ? (Action<string>) (s => writer(s.EscapeFormattingBraces(), new object[0]))
                : (s => Log.Debug(s.EscapeFormattingBraces()));

            return new Measurement(msg, wr);
        }
    }
}
