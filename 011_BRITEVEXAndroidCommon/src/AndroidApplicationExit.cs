using System.Threading.Tasks;
using Android.App;
using SF.Common.Resources;
using BRITEVEX.Android.Common.Callbacks;

namespace BRITEVEX.Android.Common
{
    /// <summary>
    /// Asks in a dialog on the activity; cancelling the dialog counts as staying.
    /// </summary>
    public class AndroidApplicationExit : IApplicationExit
    {
        private readonly Activity _activity;

        public AndroidApplicationExit(Activity activity)
        {
            _activity = activity;
        }

        public Task<bool> PromptExit()
        {
            var result = new TaskCompletionSource<bool>();
            _activity.RunOnUiThread(() =>
            {
                var stay = new DialogEventListener(() => result.TrySetResult(false));
                new AlertDialog.Builder(_activity)
                    .SetMessage("Do you want to exit the game?")
                    .SetCancelable(true)
                    .SetPositiveButton("Yes", new DialogEventListener(() => result.TrySetResult(true)))
                    .SetNegativeButton("No", stay)
                    .SetOnCancelListener(stay)
                    .Create()
                    .Show();
            });
            return result.Task;
        }
    }
}
