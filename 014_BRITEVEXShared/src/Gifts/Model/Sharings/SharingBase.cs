namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    ///  Sharing base
    /// </summary>
    public abstract class SharingBase
    {
        /// <summary>
        /// Gets the event
        /// </summary>
        public abstract SharingEvent Event { get; }
    }
}
