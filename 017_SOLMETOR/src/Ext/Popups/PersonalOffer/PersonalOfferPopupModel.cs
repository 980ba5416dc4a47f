/*
 * Holds the popup's text values as string properties stored in the base Model under brace-wrapped
 * keys. Each property reads and writes exactly one key through Get and Set, so two properties
 * sharing a key would overwrite each other. The popup writes Timer from its countdown, Price and
 * Coins from the offer, and StatusPoints when TRS is enabled.
 */
using SOLMETOR.Resources.Core;
using Evtero.Scene.V2;

namespace Ext.Popups.PersonalOffer
{
	public partial class PersonalOfferPopup
	{
	    /// <summary>
	    /// Null until InitializeComponents assigns it.
	    /// </summary>
	    public PersonalOfferPopupModel DataModel;

        public class PersonalOfferPopupModel : Model
		{
		    /// <summary>
		    /// Key strings are passed to the base Get and Set; changing one changes which stored
		    /// value its property reads and writes.
		    /// </summary>
		    private static readonly string TimerKey = "{Timer}";
		    private static readonly string PackageCountKey = "{PackageCount}";
		    private static readonly string PriceKey = "{Price}";
		    private static readonly string CoinsKey = "{Coins}";
		    private static readonly string MoreCoinsPercentKey = "{MoreCoinsPercent}";
            private static readonly string WasCoinsKey = "{WasCoins}";
		    private static readonly string strikethroughKey = "{strikethrough}";
            private static readonly string StatusPointsKey = "{StatusPoints}";
            
            /// <summary>
            /// Binds the model to the popup that owns it.
            /// </summary>
            public PersonalOfferPopupModel(PersonalOfferPopup sceneObject) : base(sceneObject)
			{
			}

            /// <summary>
            /// Rewritten on every countdown tick and set to an empty string when the countdown
            /// completes.
            /// </summary>
            public string Timer
            {
                get { return Get(TimerKey); }
                set {Set(TimerKey, value);  }
             }

			public string PackageCount
			{
			    get { return Get(PackageCountKey); }
			    set { Set(PackageCountKey, value); }
            }

			public string Price
			{
			    get { return Get(PriceKey); }
			    set { Set(PriceKey, value); }
            }

			public string Coins
			{
			    get { return Get(CoinsKey); }
			    set { Set(CoinsKey, value); }
            }

			public string MoreCoinsPercent
			{
			    get { return Get(MoreCoinsPercentKey); }
			    set { Set(MoreCoinsPercentKey, value); }
            }

            public string WasCoins
            {
                get { return Get(WasCoinsKey); }
                set { Set(WasCoinsKey, value); }
            }

            public string strikethrough
            {
                get { return Get(strikethroughKey); }
                set { Set(strikethroughKey, value); }
            }

            /// <summary>
            /// Set to an empty string when the offer carries no GameOffer.
            /// </summary>
            public string StatusPoints
            {
                get { return Get(StatusPointsKey); }
                set { Set(StatusPointsKey, value); }
            }
        }
	}
}
