/*
 * Sink for the formatted lines that Log.WriteLine forwards.
 */
namespace Evtero.Dev
{
    public interface ILogOuput
    {
        void WriteLine(string format, params object[] args);
    }
}
