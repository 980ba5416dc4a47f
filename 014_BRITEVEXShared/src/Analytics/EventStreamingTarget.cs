/*
 * Turns log entries into ErrorEvent records for event streaming. Entries written before an
 * IEventStreaming instance is provided are buffered, and ProvideEventStreaming sends them in
 * arrival order and clears the buffer. After that, each entry is sent immediately.
 */
using SF.Common.EventStreaming;
using SF.Common.Utils;
using BRITEVEX.Shared.Analytics.EventStreaming;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using System.Collections.Generic;
using XLog;
namespace BRITEVEX.Shared.Analytics
{
	public class EventStreamingTarget : Target
	{
		private IEventStreaming _analytics;

		private readonly List<EventBase> _errors = new List<EventBase>();

		public EventStreamingTarget( ) : base( null )
		{
		}

		public void ProvideEventStreaming( IEventStreaming analytics )
		{
			_analytics = analytics;
			foreach(var error in _errors) {
				_analytics.SendEvent( error );
			}
			_errors.Clear();
		}

		public override void Write( Entry entry, IFormatter formatter )
		{
			// A null exception becomes an empty string, so ErrorEvent always gets a text value.
			var exception = entry.Exception != null ? entry.Exception.ToString() : string.Empty;
			var error = new ErrorEvent( LogFormatter.Escape( entry.Message ), exception, entry.Tag, (int) GetLevel( entry.Level ) );
			if( _analytics != null )
			{
				_analytics.SendEvent( error );
			}
			else
			{
				_errors.Add( error );
			}
		}
		/// <summary>
		/// The raw-string overload does nothing; only the Entry overload produces events.
		/// </summary>
		public override void Write(string content)
		{}

		/// <summary>
		/// Values 1 through 5 map in order to Debug, Info, Warning, Error and Emergency, and any
		/// other value falls back to Debug.
		/// </summary>
		private EventStreaminLogLevel GetLevel( LogLevel level )
		{
			switch(level) {
				case (LogLevel) 1: return EventStreaminLogLevel.Debug;
				case (LogLevel) 2: return EventStreaminLogLevel.Info;
				case (LogLevel) 3: return EventStreaminLogLevel.Warning;
				case (LogLevel) 4: return EventStreaminLogLevel.Error;
				case (LogLevel) 5: return EventStreaminLogLevel.Emergency;
			}
			return EventStreaminLogLevel.Debug;
		}
	}
}
