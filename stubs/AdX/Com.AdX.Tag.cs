// Stand-in for the AdX tracking SDK binding (Com.AdX.Tag), which no registry serves.
// The tracking service is not reachable here, so a received install referrer is sent nowhere.
using Android.Content;

namespace Com.AdX.Tag
{
	public class AdXAppTracker : BroadcastReceiver
	{
		public override void OnReceive (Context context, Intent intent)
		{
		}
	}
}
