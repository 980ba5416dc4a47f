/*
 * Static logging entry point that holds one ILogOuput. WriteLine forwards to it, and lines are
 * dropped until SetDefaultOutput receives a non-null sink, or after it receives null.
 */
namespace Evtero.Dev
{
    public static class Log
    {
        private static ILogOuput _logOutput;

        public static bool IsOutputConfigured
        {
            get { return _logOutput != null; }
        }

        public static void SetDefaultOutput(ILogOuput output)
        {
            _logOutput = output;
        }

        public static void WriteLine(string format, params object[] args)
        {
            if (_logOutput != null)
                _logOutput.WriteLine(format, args);
        }
    }
}
