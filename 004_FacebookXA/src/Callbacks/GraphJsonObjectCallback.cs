/*
 * Same flow as the array callback but for a single JSON object: a response error fails the task
 * through the shared mapping, otherwise the object and its response complete it as a tuple.
 */
using System.Threading.Tasks;
using Org.Json;
using Xamarin.Facebook;

namespace Facebook.XA.Callbacks
{
	public class GraphJsonObjectCallback : Java.Lang.Object, GraphRequest.IGraphJSONObjectCallback, IFacebookCallback<System.Tuple<JSONObject, GraphResponse>>
	{
		readonly TaskCompletionSource<System.Tuple<JSONObject, GraphResponse>> _tcs = new TaskCompletionSource<System.Tuple<JSONObject, GraphResponse>>();

		public void OnCompleted(JSONObject obj, GraphResponse response)
		{
			var exception = response.GetExceptionFromResponse();
			if (exception != null)
			{
				_tcs.SetException(exception);
			}
			else
			{
				try
				{
					// Both parts are returned even if obj is null; no null check is made here.
					_tcs.SetResult(new System.Tuple<JSONObject, GraphResponse>(obj, response));
				}
				catch (System.Exception ex)
				{
					_tcs.SetException(ex);
				}
			}
		}

		public Task<System.Tuple<JSONObject, GraphResponse>> Result
		{
			get { return _tcs.Task; }
		}
	}
}
