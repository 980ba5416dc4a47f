/*
 * Holds a message text together with the state and priority an info panel uses to show it.
 */
namespace BRITEVEX.Shared.InfoPanel
{

    public class InfoPanelMessage
    {
        /// <summary>
        /// The single-argument form falls back to the Default state and priority.
        /// </summary>
        public InfoPanelMessage(string message) : this(message, InfoPanelState.Default, InfoPanelPriority.Default)
        {
        }

        public InfoPanelMessage(string message, InfoPanelState state, InfoPanelPriority priority)
        {
            Message = message;
            State = state;
            Priority = priority;
        }

        public string Message { get; set; }

        public InfoPanelPriority Priority { get; set; }

        public InfoPanelState State { get; set; }
    }

}
