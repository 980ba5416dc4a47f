/*
 * Sends crashes gathered by a configured CrashCollector, with events reporting each send's start,
 * success or failure.
 */
using System;
using System.Threading.Tasks;

namespace Core.Crashes
{
	public interface ICrashSender
	{
		event Action<string> CrashSending;
		event Action<string> CrashSent;
		event Action<string, Exception> CrashSendFailed;
		ICrashSender Configure(CrashCollector crashCollector);
		Task<int> Send();
	}
}
