/*
 * Base for IDisposable types: Dispose runs the subclass's Dispose(true) only once, then sets the
 * flag read by IsDisposed; later calls just log. VerifyIsDisposed throws once that flag is set.
 */
using System;
using System.Diagnostics;
using Evtero.Dev;

namespace Evtero
{
	public abstract class Disposable : IDisposable
	{
		private bool _disposed;

		protected abstract void Dispose (bool disposing);

		public bool IsDisposed
		{
			get { return _disposed; }
		}

		/// <summary>
		/// Calls to this method are dropped from builds without DEBUG defined.
		/// </summary>
		[Conditional ("DEBUG")]
		public void ConditionalDebugVerifyIsDisposed ()
		{
			VerifyIsDisposed ();
		}

		public void VerifyIsDisposed ()
		{
			if (IsDisposed)
			{
				throw new InvalidOperationException ("Use of Disposed object");
			}
		}

		public void Dispose ()
		{
			if (!_disposed)
			{
				GC.SuppressFinalize (this);
				Dispose (true);
				_disposed = true;
			}
			else
			{
				Log.WriteLine ("Double dispose");
			}
		}
	}
}
