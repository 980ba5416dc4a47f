/*
 * Exception type thrown by the content classes for missing, duplicate or unloadable content.
 */
using System;

namespace ContentSystem
{
	public class ContentException : Exception
	{
		public ContentException()
		{
		}

		public ContentException(string message)
			: base(message)
		{
		}

		public ContentException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
