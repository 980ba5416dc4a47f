/*
 * Base for all events, carrying an acceptance flag. Accept sets the flag and can also record the
 * accepting listener. Ignore clears the flag but keeps any Accepter already recorded.
 */
namespace Evtero.Events
{
	public abstract class Event
	{
		private IEventListener _accepter;
		private bool _accept;

		public bool IsAccepted
		{
			get
			{
				return _accept;
			}
		}

		public IEventListener Accepter
		{
			get
			{
				return _accepter;
			}
		}

		public void Accept()
		{
			_accept = true;
		}

		public void Accept(IEventListener accepter)
		{
			_accepter = accepter;
			_accept = true;
		}

		public void Ignore()
		{
			_accept = false;
		}
	}
}
