namespace BRITEVEX.Android.Common.Notifications
{
    using System.Threading.Tasks;
    using Core;
    using SF.Common.Controllers.Infra;
    using BRITEVEX.Shared.Common.Views;
    using BRITEVEX.Shared.Notifications;

    /// <summary>
    /// <para> Android notification configuration. </para>
    /// </summary>
    public class AndroidNotificationConfig : INotificationConfig
    {
        /// <summary>
        /// <para> Request notification permission from user. </para>
        /// </summary>
        /// <param name="controller"> Controller for UI send. </param>
        /// <returns> True if notification should be send. </returns>
        public Task<OperationResult<YesNoPopupResult>> AllowNotifications(ControllerBase controller)
        {
            // Always completes synchronously with Yes. No popup is shown, and the controller is
            // not used on Android.
            return Task.FromResult(new OperationResult<YesNoPopupResult>(YesNoPopupResult.Yes));
        }
    }
}
