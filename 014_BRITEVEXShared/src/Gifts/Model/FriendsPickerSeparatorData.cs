namespace BRITEVEX.Shared.Gifts.Model
{
    /// <summary>
    ///  Friends picker separator data
    /// </summary>
    public class FriendsPickerSeparatorData
    {
        /// <summary>
        /// The private constructor keeps Instance as the only object, so a separator can be
        /// recognised by reference.
        /// </summary>
        private FriendsPickerSeparatorData() 
        { 
        }

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static readonly FriendsPickerSeparatorData Instance = new FriendsPickerSeparatorData();
    }
}
