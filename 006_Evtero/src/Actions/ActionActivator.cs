/*
 * Drives one action from a frame pulse. Start begins the action and subscribes OnUpdate, and each
 * pulse steps the action unless it is paused. The subscription is dropped when the action reports
 * done or Stop is called. Stop does not end the action, and a later Start calls Begin again, so
 * the action restarts from zero.
 */
namespace Evtero.Actions
{
	public class ActionActivator
	{
		readonly IFramePulse _pulse;

		AbstractAction _action;
		bool _started;

		public bool Pause { get; set; }

		public AbstractAction Action
		{
			get { return _action; }
			set
			{
				// Replacing the action detaches the old one without calling its End.
				Stop();
				_action = value;
			}
		}

		public ActionActivator(IFramePulse pulse): this(pulse, null)
		{
		}

		public ActionActivator(IFramePulse pulse, AbstractAction action)
		{
			_pulse = pulse;
			_action = action;
		}

		public bool Started
		{
			get
			{
				return _started;
			}
		}

		public void Start()
		{
			if(!_started && _action != null)
			{
				_action.Begin();
				_pulse.FramePulsate += OnUpdate;
				_started = true;
			}
		}

		public void Stop()
		{
			if(_started)
			{
				_pulse.FramePulsate -= OnUpdate;
				_started = false;
			}
		}

		public void End()
		{
			_action.End();
			Stop();
		}

		protected void OnUpdate(float frameTime)
		{
			// Paused frames are not stepped at all, so their time is dropped rather than added
			// later.
			if(_started && !Pause && _action.Step(frameTime))
			{
				Stop();
			}
		}
	}
}
