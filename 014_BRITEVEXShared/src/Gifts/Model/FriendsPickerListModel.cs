namespace BRITEVEX.Shared.Gifts.Model
{
    using System;

    using SF.Common.SocialNetwork;

    using Evtero;

    /// <summary>
    ///  Friends picker model
    /// </summary>
    public class FriendsPickerListModel
    {
        /// <summary>
        ///  User avatar uri func
        /// </summary>
        private readonly UserAvatarUriDelegate _avatarUriFunc;

        /// <summary>
        /// First name
        /// </summary>
        public string FirstName;

        /// <summary>
        /// Last name
        /// </summary>
        public string LastName;

        /// <summary>
        /// Level
        /// </summary>
        public long Level;

        /// <summary>
        /// Place
        /// </summary>
        public int Place;

        /// <summary>
        /// Id
        /// </summary>
        public string Id;

        /// <summary>
        /// Gets or sets a value indicating whether odd
        /// </summary>
        public bool Odd { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is already sent
        /// </summary>
        public bool IsAlreadySent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is disabled
        /// </summary>
        public bool IsDisabled { get; set; }

        /// <summary>
        /// Is over limit
        /// </summary>
        public bool IsOverLimit;

        /// <summary>
        /// State
        /// </summary>
        public bool IsChecked;

        /// <summary>
        /// Is self
        /// </summary>
        public bool MySelf;

        /// <summary>
        /// This event has no default handler, unlike the two events below. FireChecked must
        /// therefore test it for null before raising it.
        /// </summary>
        public event Action<bool> OnUserChecked;

        /// <summary>
        /// Starts with an empty handler so FireSendGift can raise it without a null check, even
        /// when nobody has subscribed.
        /// </summary>
        public event Action SendGift = () => { };

        /// <summary>
        /// Starts with an empty handler for the same reason, so FireSendInvite never meets a null
        /// delegate.
        /// </summary>
        public event Action SendInvite = () => { }; 

        /// <summary>
        /// Initializes a new instance of the <see cref="FriendsPickerListModel"/> class.
        /// </summary>
        /// <param name="avatarUriFunc">The avatar uri func</param>
        public FriendsPickerListModel(UserAvatarUriDelegate avatarUriFunc) 
        {
            // The delegate is stored as given and is only called from GetAvatarUri.
            _avatarUriFunc = avatarUriFunc;
        }

        /// <summary>
        /// Gets the avatar uri
        /// </summary>
        /// <param name="size">The size</param>
        /// <returns>The System.String</returns>
        public string GetAvatarUri(Size size)
        {
            // Passes this entry's Id, so Id must be assigned before an avatar is requested. What
            // happens for a null Id depends on the supplied delegate.
            return _avatarUriFunc(this.Id, size.Width, size.Height);
        }

        /// <summary>
        /// Fires the checked
        /// </summary>
        /// <param name="newState">The new state</param>
        public void FireChecked(bool newState)
        {
            // When no handler is attached, the new state is silently dropped.
            if (OnUserChecked != null)
                OnUserChecked(newState);
        }

        /// <summary>
        /// Fires the send gift
        /// </summary>
        public void FireSendGift()
        {
            SendGift();
        }

        /// <summary>
        /// Fires the send invite
        /// </summary>
        public void FireSendInvite() 
        { 
            SendInvite(); 
        }        
    }
}
