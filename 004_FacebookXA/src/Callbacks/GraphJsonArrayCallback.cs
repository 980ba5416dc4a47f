/*
 * Completes a task when a Graph JSON-array request finishes. An error in the response fails the
 * task with the mapped exception; otherwise the array and the full response are returned together
 * as a tuple.
 */
using System.Threading.Tasks;
using Org.Json;
using Xamarin.Facebook;
using Xamarin.Facebook.AppLinks;

namespace Facebook.XA.Callbacks
{
	public class GraphJsonArrayCallback : Java.Lang.Object, GraphRequest.IGraphJSONArrayCallback, IFacebookCallback<System.Tuple<JSONArray, GraphResponse>>
	{
		readonly TaskCompletionSource<System.Tuple<JSONArray, GraphResponse>> _tcs = new TaskCompletionSource<System.Tuple<JSONArray, GraphResponse>>();

		public void OnCompleted(JSONArray array, GraphResponse response)
		{
			var exception = response.GetExceptionFromResponse();
			if (exception != null)
			{
				// The array is ignored when the response carries an error.
				_tcs.SetException(exception);
			}
			else
			{
				try
				{
					_tcs.SetResult(new System.Tuple<JSONArray, GraphResponse>(array, response));
				}
				catch (System.Exception ex)
				{
					_tcs.SetException(ex);
				}
			}
		}

		public Task<System.Tuple<JSONArray, GraphResponse>> Result
		{
			get { return _tcs.Task; }
		}
	}
}
