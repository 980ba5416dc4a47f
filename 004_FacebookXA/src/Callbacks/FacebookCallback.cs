/*
 * Adapts the platform's success, cancel and error callbacks to a task: the first callback to
 * arrive settles Result, and later ones are ignored because each uses TrySet.
 */
using System.Threading.Tasks;
using Android.Runtime;
using Xamarin.Facebook;

namespace Facebook.XA.Callbacks
{
	public class FacebookCallback<TResult> : Java.Lang.Object, IFacebookCallback, IFacebookCallback<TResult>
		where TResult : Java.Lang.Object
	{
		readonly TaskCompletionSource<TResult> _tcs = new TaskCompletionSource<TResult>();

		public void OnCancel()
		{
            _tcs.TrySetException(new Facebook.Common.Exceptions.FacebookUserCancelledException("Request canceled."));
		}

		public void OnError(FacebookException error)
		{
			_tcs.TrySetException(error.ToFacebookException());
		}

		public void OnSuccess(Java.Lang.Object result)
		{
			// JavaCast converts the Java result to TResult before it completes the task.
			_tcs.TrySetResult(result.JavaCast<TResult>());
		}

		public Task<TResult> Result
		{
			get { return _tcs.Task; }
		}
	}
}
