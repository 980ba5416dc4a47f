/*
 * Disposable holder that gives access to a view of type TView.
 */
using System;

namespace Core.UI
{
	public interface IViewContext<out TView> : IDisposable
	{
		TView View { get; }
	}
}
