/*
 * Formats the message first, then writes it to the debug output with a "Debug:" prefix.
 */
namespace Evtero.Dev
{
    public class DebugLogOutput : ILogOuput
    {
        public void WriteLine(string format, params object[] args)
        {
            System.Diagnostics.Debug.WriteLine("Debug: {0}", string.Format(format, args));
        }
    }
}
