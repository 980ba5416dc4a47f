/*
 * Bundles a request code, an Android Result and the Intent returned with it.
 */
using Android.App;
using Android.Content;

namespace Evtero.Platform.Android
{
  public struct ActivityResult
  {
    public int RequestCode;
    public Result ResultCode;
    public Intent Data;
  }
}
