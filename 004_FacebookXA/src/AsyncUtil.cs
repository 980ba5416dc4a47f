/*
 * Wraps callback-based platform calls as tasks. func starts the call with the callback, and the
 * callback's Result task is then awaited. The timeout variant races that task against a delay.
 * DisposableSource runs the given action each time Dispose is called.
 */
using System;
using System.Threading.Tasks;
using Facebook.Common.Exceptions;
using Facebook.XA.Callbacks;
using Xamarin.Facebook.AppLinks;

namespace Facebook.XA
{
	public static class AsyncUtil
	{
		public static async Task<TResponse> Asynchronize<TCallback, TResponse>(TCallback clb, Action<TCallback> func)
			where TCallback : IFacebookCallback<TResponse>
		{
			func(clb);
			return await clb.Result;
		}

		public static async Task<TResponse> AsynchronizeWithTimeout<TCallback, TResponse>(TimeSpan timeout, TCallback clb,
			Action<TCallback> func)
			where TCallback : IFacebookCallback<TResponse>
		{
			func(clb);
			var timeoutTask = Task.Delay(timeout);
			// If the delay finishes first, a no-internet exception is thrown, and the callback
			// task is left running unobserved.
			if (await Task.WhenAny(timeoutTask, clb.Result) == timeoutTask)
			{
				throw new FacebookNoInternetException("Surrogate hack timeout.");
			}
			return await clb.Result;
		}
	}

	public sealed class DisposableSource : IDisposable
	{
		readonly Action _action;

		public DisposableSource(Action action)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			_action = action;
		}

		public void Dispose()
		{
			_action();
		}
	}
}
