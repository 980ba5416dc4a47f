using System;

namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    ///  SharingThroughSendingGifts sharing model
    /// </summary>
    public class SharingThroughSendingGifts : SharingBase
    {
        /// <summary>
        /// The private constructor means Instance is the only object of this type.
        /// </summary>
        private SharingThroughSendingGifts() 
        { 
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static readonly SharingThroughSendingGifts Instance = new SharingThroughSendingGifts();

        /// <summary>
        /// Gets the event
        /// </summary>
        public override SharingEvent Event
        {
            // Reading Event always throws NotSupportedException. Code that dispatches on Event
            // must handle this instance before reading the property.
            get { throw new NotSupportedException();  }
        }
    }
}
