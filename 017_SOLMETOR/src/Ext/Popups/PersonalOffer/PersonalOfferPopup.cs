/*
 * Runs a popup that presents one personal offer with a live countdown, a price, a coin amount, how
 * many packages are left and optional media. Init wires the buttons, stores the loader and
 * services, and builds a countdown that writes the remaining time into DataModel.Timer and raises
 * PersonalOfferEnded when it finishes. Initialize fills the texts through UpdatePersonalOffer,
 * then starts the background, discount and cross-out media loads together and awaits all of them.
 * Each load tries a video first and falls back to a web image, and SetCustomImage swaps the result
 * into its container on the game thread. Init has to run before Initialize, because
 * UpdatePersonalOffer reads _trsService and the loads use _webImageLoader.
 */
using System;
using System.Collections.Generic;
using SOLMETOR.Core.Extensions;
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Models;
using Evtero.Renderers;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.Network;
using SF.Common.UI;
using SF.Common.UI.Controls;
using SF.Common.Utils;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.PersonalOffers.Controller;
using BRITEVEX.Shared.PersonalOffers.Model;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TotalRewardsSocial.UI;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using SOLMETOR.Areas.LobbyScreen;

namespace Ext.Popups.PersonalOffer
{
	using PersonalOffer = BRITEVEX.Shared.PersonalOffers.Model.PersonalOffer;

	[SceneResource("Ext/Popups/PersonalOffer/scenePersonalOfferPopup@.object", ScreenConstructor.Popup)]
	public partial class PersonalOfferPopup : IBuyPersonalOfferPopup
	{
        /// <summary>
        /// Created in Init; its time source reads _po, so Update ticks it only once an offer has
        /// been set.
        /// </summary>
        private Countdown _poCountdown;
	    private PersonalOffer _po;
		/// <summary>
		/// Returned by GetPopup; the close button completes it with Unit.Nothing.
		/// </summary>
		private Popup<Unit> _popup;
	    private TrsService _trsService;
	    private LoyaltyService _loyaltyService;
	    private WebImageLoader _webImageLoader;

	    /// <summary>
	    /// These Clicked handlers are added alongside the ones from InitializeComponents, so one
	    /// close click runs both CloseCommand, if set, and DoClose.
	    /// </summary>
	    public void Init(WebImageLoader webImageLoader, TrsService trsService, LoyaltyService loyaltyService)
	    {
            _popup = new PersonalOfferPopupContract(this);
	        _webImageLoader = webImageLoader;

            _closeBtn.Clicked += () => _popup.DoClose(Unit.Nothing);
            _buyCoinsBtn.Clicked += () => BuyPersonalOfferClicked();

	        _trsService = trsService;
	        _loyaltyService = loyaltyService;

            // Remaining time is the offer's EndTime minus the local clock; the text shows total
            // hours padded to two digits, then minutes:seconds, e.g. 26h 5m 9s gives "26:05:09"
            // and 45m 3s gives "00:45:03".
            _poCountdown = new Countdown(() =>
	            {
	                return _po.EndTime - DateTime.Now;
	            },
	            t => { DataModel.Timer = string.Format("{0:00}:{1:mm\\:ss}", (int)t.TotalHours, t); },
	            () =>
	            {
	                // On completion the timer text is blanked before listeners are told the offer
	                // ended.
	                DataModel.Timer = string.Empty;
	                PersonalOfferEnded();
	            });
        }

	    public Popup<Unit> GetPopup()
	    {
	        return _popup;
	    }

	    /// <summary>
	    /// Both events start with an empty delegate, so they can be raised without a null check.
	    /// </summary>
	    public event Action BuyPersonalOfferClicked = () => { };
        public event Action PersonalOfferEnded = () => { };

		public async Task Initialize(PersonalOffer po, bool isCrossOutDiscountEnabled, bool isCrossOutQuantityEnabled)
		{
            UpdatePersonalOffer(po);

            // The background load is always queued; the badge loads below are added only when
            // their badges are shown.
            var loadTask = new List<Task>
			{
				TrySetCustomVideo(_webImageLoader, po.Offer.imageUrl,
					(videoSceneObject) => SetCustomImage(_background, _backgroundDefault, videoSceneObject),
					() => TrySetCustomImage(
						new WebImageSceneObject(Game, _webImageLoader, true)
						, po.Offer.imageUrl, (customBackground) => SetCustomImage(_background, _backgroundDefault, customBackground)))
			};

			// The discount badge needs the flag and a positive percent, otherwise Sale goes to its
			// empty state; with a badge but no image URL, the default sprite is removed and no
			// custom art is loaded.
			if (isCrossOutDiscountEnabled && po.Offer.discountPercent > 0)
			{
                UpdateDiscount();

                if (po.Offer.discountPercentImageUrl != null)
				{
					loadTask.Add(TrySetCustomVideo(_webImageLoader, po.Offer.discountPercentImageUrl,
						(videoSceneObject) => SetCustomImage(_contSale, _defaultSale, videoSceneObject, StretchMode.Stretch),
						() => TrySetCustomImage(new WebImageSceneObject(Game, _webImageLoader, true),
							po.Offer.discountPercentImageUrl,
							(customPercentBackground) => SetCustomImage(_contSale, _defaultSale, customPercentBackground,
								StretchMode.Stretch))));
				}
				else
				{
					_sceneObject.RemoveChild(_defaultSale);
				}
			}
			else
			{
                Sale_Empty();
			}

            // The "was" cross-out also needs a positive discount and a positive basic coin amount,
            // e.g. a 0% offer never shows it even with the flag on.
            if (isCrossOutQuantityEnabled && po.Offer.discountPercent > 0 && po.Offer.basicCoinsAmount > 0)
            {
                UpdateQuantity();

			    if (po.Offer.coinsAmountImageUrl != null)
				{
					loadTask.Add(TrySetCustomVideo(_webImageLoader, po.Offer.coinsAmountImageUrl,
						(videoSceneObject) => SetCustomImage(_contWas, _defaultWas, videoSceneObject),
						() => TrySetCustomImage(new WebImageSceneObject(Game, _webImageLoader, true),
							po.Offer.coinsAmountImageUrl,
							(customWasBackground) => SetCustomImage(_contWas, _defaultWas, customWasBackground))));
				}
				else
				{
					_sceneObject.RemoveChild(_defaultWas);
				}
			}
			else
			{
                Was_Empty();
			}


			// Completes when every queued load has finished; a fault in any of them is rethrown
			// here.
			await Task.WhenAll(loadTask.ToArray());
		}

		/// <summary>
		/// Loads the URL as a stream and tries to build a video from it; if that yields null,
		/// taskOnFail runs, which in Initialize loads the same URL again as an image.
		/// </summary>
		private async Task TrySetCustomVideo(WebImageLoader webImageLoader, string url,
			Action<SceneObject> onSuccess, Func<Task<bool>> taskOnFail)
		{
            Stream stream = await webImageLoader.Load(url);

            VideoSyncStreamingSceneObject videoSceneObject = VideoSceneObjectHelper.CreateVideoSceneObjectFromBinkStream(_sceneObject.Game, stream);
            if (videoSceneObject != null)
            {
                onSuccess(videoSceneObject);
            }
            else
            {
                await taskOnFail();
            }
        }

		/// <summary>
		/// Runs on the game thread through MarshalAsync because the loads finish asynchronously. It
		/// detaches the placeholder from its parent non-recursively, adds the new object to the
		/// container, applies the stretch mode to images and sizes videos to the container.
		/// </summary>
		private void SetCustomImage(SceneObject item, SceneObject itemToRemove, SceneObject itemToAdd,
			StretchMode dimensionSource = StretchMode.None)
		{
            _sceneObject.Game.Platform.GameThreadEnvironment.MarshalAsync(() =>
            {
                // The null checks make this a no-op when the placeholder was already removed or
                // never attached.
                itemToRemove?.Parent?.RemoveChild(itemToRemove, ComponentRemoveMode.NonRecursively);
				item.AddChild(itemToAdd);
                var sprite = itemToAdd as WebImageSceneObject;
                if (sprite != null)
                {
                    sprite.NormalSpriteRenderer.StretchMode = dimensionSource;
                }
                var video = itemToAdd as VideoStreamingSceneObject;
                if (video != null)
                    video.Size = item.Size;
            });
		}


		/// <summary>
		/// Drives the countdown once per frame, and only after an offer is set, since its time
		/// source dereferences _po.
		/// </summary>
		public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
		{
			base.Update(time, transformModel, colorModel, customModels);

            if (_po != null)
            {
                _poCountdown.Update();
            }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Releases content loaded through this popup's content manager only on explicit
				// disposal.
				ContentManager.UnLoad();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Can be called again to refresh an open popup. Packages left is the maximum transactions
		/// minus the current count, taken from GameOffer when present and from Offer otherwise,
		/// e.g. max 5 and count 2 gives "3 Packages left", and 4 gives "1 Package left".
		/// </summary>
		public void UpdatePersonalOffer(PersonalOffer po)
		{
			_po = po;

			DataModel.Price =  po.Offer.offerCoinsCost.ToCommaSeparatedString();
			DataModel.Coins = po.Offer.offerCoinsAmount.ToCommaSeparatedString();
            int packageCount = po.Offer.maxTransactionNumber - (po.GameOffer?.currentTransactionCount ?? po.Offer.currentTransactionCount);
			_packageText.Text = $"{packageCount} Package{(packageCount == 1 ? "" : "s")} left";


			if (_trsService.IsTrsAndLoyaltyEnabled)
			{
			    // GameOffer may be missing, as in the package count above.
			    DataModel.StatusPoints = _po.GameOffer?.srPoints.ToCommaSeparatedString() ?? string.Empty;
				// The loyalty status is converted and posted to the TRSMode object before TRS
				// switches to its "trs" state.
				_tRSMode.PostTrsEvent(new ParamEvent<string>(TotalRewardsSocialStatusExtension.ToSolmetorState(_loyaltyService.SocialStatus)));
				TRS_Trs();
			}
			else
			{
				TRS_TrsOff();
			}
		}

        private void UpdateDiscount()
        {
			Sale_SaleBadge();
			_saleTxt.Text = $"{_po.Offer.discountPercent}%";
        }

        private void UpdateQuantity()
        {
			Was_CrossBadge();
			CenterCrossLine(_po.Offer.basicCoinsAmount);
        }

        /// <summary>
        /// StripeText runs while the text holds only the formatted number, and only afterwards is
        /// the text replaced with the full "WAS … COINS" label.
        /// </summary>
        private void CenterCrossLine(double value)
        {
            _wasCoinsTxt.Text = string.Format(CultureInfo.InvariantCulture, "{0}", value.ToCommaSeparatedString());
            _wasCoinsTxt.StripeText(_strikethrough);
            _wasCoinsTxt.Text = string.Format(CultureInfo.InvariantCulture, "WAS {0} COINS", value.ToCommaSeparatedString());
        }

		/// <summary>
		/// Returns false and disposes the object for a null or empty URL or a failed load; on
		/// success the object is passed to onSuccess, which keeps it.
		/// </summary>
		private async Task<bool> TrySetCustomImage(WebImageSceneObject webImage, string url, Action<WebImageSceneObject> onSuccess)
		{
			if (string.IsNullOrEmpty(url))
			{
				webImage.Dispose();
				return false;
			}

			bool result = await webImage.LoadImageAsync(url);
			if (result)
			{
				onSuccess(webImage);
			}
			else
			{
				webImage.Dispose();
			}

			return result;
		}
    }
}
