/*
 * On a Dispose(true) call, raises Disposed with this resource if any handler is attached.
 */
using System;

namespace Evtero
{
	public abstract class DisposableResource : Disposable
	{
		public ResourceInfo ResourceInfo;

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				if (Disposed != null)
				{
					Disposed (this);
				}
			}
		}

		public event Action<DisposableResource> Disposed;
	}
}
