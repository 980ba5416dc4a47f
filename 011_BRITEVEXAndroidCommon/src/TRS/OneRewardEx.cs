/*
 * Subclass of the SDK's OneReward that splits its single event dispatch into four typed C# events,
 * chosen by the event's Type string; AndroidOneReward subscribes to these. The typed event fires
 * before the base dispatch, and types not listed here go only to the base.
 */
using System;
using Com.Cie;
using Com.Cie.Events;
using Com.Cie.One.Reward;

namespace BRITEVEX.Android.Common.TRS
{
    public class OneRewardEx : OneReward
    {
        public override void DispatchEvent( Event e )
        {
            switch ( e.Type ) {
                case "OneRewardEvent.received":
                    DataReceived( e );
                    break;
                case "OneRewardEvent.error":
                    ErrorOccured( e );
                    break;
                case "OneRewardEvent.statusChange":
                    StatusChanged( e );
                    break;
                case "OneRewardPopupEvent.dataReceived":
                    PopupDataReceived( e );
                    break;
            }
            base.DispatchEvent( e );
        }

        /// <summary>
        /// Each event starts with an empty handler, so dispatch never invokes a null delegate.
        /// </summary>
        public event Action<Event> DataReceived = c => {};
        public event Action<Event> ErrorOccured = c => {};
        public event Action<Event> PopupDataReceived = c => {};
        public event Action<Event> StatusChanged = c => {};
    }
}
