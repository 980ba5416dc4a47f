/*
 * Log sink that passes the format and arguments straight to Console.WriteLine.
 */
namespace Evtero.Dev
{
    using System;

    public class ConsoleLogOutput : ILogOuput
    {
        public void WriteLine(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }
    }
}
