/*
 * Sends formatted log lines to Google Analytics as errors. Lines written before
 * ProvideGoogleAnalytics is called are held in a list, then sent in order and cleared.
 * GoogleAnalyticsFormatter builds each line as level|tag|message, with any exception appended
 * after an arrow.
 */
using System.Collections.Generic;
using SF.Common.Utils;
using XLog;

namespace BRITEVEX.Shared.Analytics
{
	public class GoogleAnalyticsTarget : Target
	{
		private IGoogleAnalytics _analytics;

		private readonly List<string> _errors = new List<string>();
		
		/// <summary>
		/// The filter compares the whole line exactly, so any change in spacing, line endings or
		/// the formatter's output lets this line through.
		/// </summary>
		const string ContestEndedError = "ERROR|ApiRequestManager|API response from [contests/get_contest_info.do - GetContestsInfoRequest]. FAIL \r\n{\r\n\tData: (ContestInfoResponse)null,\r\n\tIsSuccessful: False,\r\n\tErrorCode: 3 \r\n}";

		public GoogleAnalyticsTarget( IFormatter layout ) : base( layout )
		{
		}

		public void ProvideGoogleAnalytics( IGoogleAnalytics analytics )
		{
			_analytics = analytics;
			foreach(var error in _errors)
				_analytics.LogError( error );
			_errors.Clear();
		}

		public override void Write(string content)
		{
			if (ShouldLog(content))
			{
				if (_analytics != null)
				{
					_analytics.LogError(content);
				}
				else
				{
					_errors.Add(content);
				}
			}
		}

		private bool ShouldLog( string content )
		{
			// The leading true lets further exclusions be added as more & terms; only the one
			// exact line is dropped today.
			return true
				& !ContestEndedError.Equals(content)
				;
		}
	}

	public class GoogleAnalyticsFormatter : IFormatter
	{
		public string Format( Entry info )
		{
			var builder = StringBuilderPool.Get();
			builder.Append( info.LevelStr );
			builder.Append( "|" );
			builder.Append( info.Tag );
			builder.Append( "|" );
			builder.Append( LogFormatter.Remove( info.Message ) );
			// The exception is appended through its ToString, so the line includes its type,
			// message and stack text.
			if( info.Exception != null )
			{
				builder.Append( " --> " );
				builder.Append( info.Exception );
			}
			return builder.ToString();
		}
	}
}
