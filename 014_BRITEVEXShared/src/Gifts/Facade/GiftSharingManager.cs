/*
 * Turns an in-game sharing event into a social network post. Share checks the login mode and picks
 * a builder by the runtime type of the sharing. Each builder either writes a fixed wall message
 * and posts it at once, or assembles SharingDetails for the permission and posting chain. That
 * chain runs MakePostProcedure, which rations permission requests with a persisted counter, then
 * MakeSocialPost, which builds an Open Graph composer URL and picks a direct feed post, an Open
 * Graph action, or a feed dialog as the fallback. Feed posts take their title, image and text from
 * the meta tags of the page fetched from that URL.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Communicator.Core;
using Core;
using Core.Http;
using DynamicConfig;
using Evtero.Ext;
using Evtero;
using SF.Common.SocialNetwork;
using SF.Common.UI;
using Core.Utils;
using BRITEVEX.Machines.Controllers.Popups;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Gifts.Model.Sharings;
using BRITEVEX.Shared.Settings;
using XLog;
using UriQueryBuilder = Facebook.Common.UriQueryBuilder;

namespace BRITEVEX.Shared.Gifts.Facade
{
	public class GiftSharingManager
	{
		/// <summary>
		/// Format for the wall post's Action field: a JSON array holding one object with a link and
		/// a name. The doubled braces are String.Format escapes for literal braces, so a link "u"
		/// and a name "t" give [{"link": "u","name": "t"}]. Both values are inserted as they are.
		/// </summary>
		private const String FacebookActionData = "[{{\"link\": \"{0}\",\"name\": \"{1}\"}}]";
		private static readonly Logger Log = LogManager.Default.GetLogger("GiftSharingManager");

		/// <summary>
		/// Holds CountOfWallSharingsMade, the counter that decides when MakePostProcedure asks for
		/// sharing permission again. It is read and written in both permission paths.
		/// </summary>
		private readonly GamerSettings _gamerSettings;
		/// <summary>
		/// Its FacebookSharing stream gets the sharing object only after a post reports success.
		/// </summary>
		private readonly SessionEventAggregator _eventAggregator;
		private readonly GameSession _gameSession;
		private readonly ISocialNetwork _socialNetwork;
		private readonly UriResolver _uriResolver;
		private readonly HttpService _httpService;
		private readonly RenvatraAnalytics _analytics;
		private readonly AppSettings _appSettings;
		/// <summary>
		/// Source of the app link, the banner asset root and the share_via_feed switch. Every
		/// direct wall post reads the same two stage_data keys.
		/// </summary>
		private readonly IDynamicConfig _dynamicConfig;
		private readonly IOverlayFactory _overlayFactory;
		/// <summary>
		/// Wraps network calls so that a lost connection shows a retry popup; exceptions from the
		/// social network are mapped through IgnoreException.
		/// </summary>
		private readonly ExecutionStrategies _executionStrategies;
		private readonly IGiftApi _lobbyService;

		/// <summary>
		/// Only stores the collaborators it is given; no argument is checked here.
		/// </summary>
		public GiftSharingManager(GamerSettings gamerSettings, SessionEventAggregator eventAggregator,
			GameSession gameSession,
			ISocialNetwork socialNetwork, IGiftApi lobbyService, 
			UriResolver uriResolver, HttpService httpService, RenvatraAnalytics analytics,
			AppSettings appSettings, IDynamicConfig dynamicConfig, IOverlayFactory overlayFactory,
			ExecutionStrategies executionStrategies)
		{
			_gamerSettings = gamerSettings;
			_eventAggregator = eventAggregator;
			_gameSession = gameSession;
			_socialNetwork = socialNetwork;
			_lobbyService = lobbyService;
			_uriResolver = uriResolver;
			_httpService = httpService;
			_analytics = analytics;
			_appSettings = appSettings;
			_dynamicConfig = dynamicConfig;
			_overlayFactory = overlayFactory;
			_executionStrategies = executionStrategies;
		}

	    /// <summary>
	    /// Throws before doing anything unless the session is in social login mode. The if chain
	    /// uses runtime type tests, so the first matching branch wins. The three bonus types are
	    /// cast to pick the matching PostDailyBonusAsync overload.
	    /// </summary>
	    public async Task Share(IViewContext viewContext, CancellationToken cancellationToken,
	        SharingBase sharing)
	    {
	        if (_gameSession.LoginMode != LoginMode.Social)
	        {
	            throw new InvalidOperationException("Sharing works only in social mode");
	        }

	        Log.Info(String.Format("Sharing '{0}'...", sharing));

	        // Stays false when a builder reports that nothing was posted, for example because
	        // permission was refused. In that case no sharing event is published.
	        var isShared = false;
	        if (sharing is DailyBonusSharing)
	        {
	            isShared = await PostDailyBonusAsync(viewContext, cancellationToken, (DailyBonusSharing)sharing);
	        }
	        else if (sharing is RespinMegaBonusSharing)
	        {
	            isShared = await PostDailyBonusAsync(viewContext, cancellationToken, (RespinMegaBonusSharing)sharing);
	        }
            else if(sharing is GoldenSpinSharing)
            {
                isShared = await PostDailyBonusAsync(viewContext, cancellationToken, (GoldenSpinSharing)sharing);
            }
	        else if (sharing is LevelUpSharing)
	        {
	            isShared = await PostLevelUpAsync(viewContext, cancellationToken, (LevelUpSharing)sharing);
	        }
	        else if (sharing is NInRowSharing)
	        {
	            isShared = await PostNInRowAsync(viewContext, cancellationToken, (NInRowSharing)sharing);
	        }
	        else if (sharing is MiniBonusGameSharing)
	        {
	            isShared = await PostScatterAsync(viewContext, cancellationToken, (MiniBonusGameSharing)sharing);
	        }
	        else if (sharing is BonusGameSharing)
	        {
	            isShared = await PostBonusGameAsync(viewContext, cancellationToken, (BonusGameSharing)sharing);
	        }
            else if (sharing is ContestWinSharing)
            {
                isShared = await PostContestAsync(viewContext, cancellationToken, (ContestWinSharing)sharing);
            }
	        else if (sharing is MegaWinSharing)
	        {
	            isShared = await PostMegaWinAsync(viewContext, cancellationToken, (MegaWinSharing)sharing);
	        }
	        else if (sharing is MachineUnlockSharing)
	        {
	            isShared = await PostMachineUnlockedAsync(viewContext, cancellationToken, (MachineUnlockSharing)sharing);
	        }
	        else if (sharing is EnterCasinoSharing)
	        {
	            isShared = await PostEnterCasinoAsync(viewContext, cancellationToken, (EnterCasinoSharing)sharing);
	        }
            else if (sharing is JackpotSharing)
	        {
	            isShared = await ShareJackPot(cancellationToken, (JackpotSharing)sharing);
	        }
	        else
	        {
	            throw new NotSupportedException(String.Format("Sharing of type '{0}' is not supported",
	                sharing.GetType().Name));
	        }

	        if (isShared)
	        {
	            _eventAggregator.FacebookSharing.OnNext(sharing);
	        }

	        // This line is written whether or not isShared is true; only the published event
	        // depends on the outcome.
	        Log.Info(String.Format("Sharing '{0}' succeeded", sharing));
	    }

	    /// <summary>
	    /// Room ids 2 to 5 each get a fixed wall post through PostToWallDirectly and skip the Open
	    /// Graph chain. Any other id goes through ShareGift, with an "enter" action and an object
	    /// type that CasinoObjectType derives from the room id.
	    /// </summary>
	    private async Task<bool> PostEnterCasinoAsync(IViewContext viewContext, CancellationToken cancellationToken, EnterCasinoSharing sharing)
	    {
	        switch (sharing.RoomId)
	        {
	            case 2:
	                return await ShareBallyRoom(cancellationToken);
	            case 3:
	                return await ShareHorseShoeRoom(cancellationToken);
	            case 4:
	                return await ShareHarrahsRoom(cancellationToken);
	            case 5:
	                return await ShareRioRoom(cancellationToken);
	            default:
	                return await ShareGift(viewContext, cancellationToken,
	                    new SharingDetails(sharing.Event, "enter", CasinoObjectType.GetObjectType(sharing.RoomId),
	                        new Dictionary<string, string>
	                        {
	                            { "new", "1" }, {"user_name", _gameSession.PlayerName},
	                            {"name", _gameSession.PlayerName}, {"casino_name", sharing.CasinoName}
	                        }));
	        }
	    }
        
        /// <summary>
        /// Falls back to built-in title and description text when the sharing leaves them null or
        /// empty. The picture path is built from GameId: GameId 12 gives the asset root followed by
        /// common/img/og/jackpot/12_jackpot.jpg.
        /// </summary>
        private async Task<bool> ShareJackPot(CancellationToken cancellationToken,
            JackpotSharing sharing)
        {
            var appPath = _dynamicConfig.Get<string>("stage_data:facebook_app_path");
            var assetPath = _dynamicConfig.Get<string>("stage_data:banner_asset_path");

            var defaultTitle = "I won the JACKPOT high roller style!";
            var defaultDesc = String.Format(
                    "{0} just won the Jackpot! You could be the next lucky WINNER!", _gameSession.PlayerName);
            
            // Caption is three spaces and Action is empty, as in every direct wall message here.
            // LinkUrl points at the app path from config.
            var message = new PostToWallMessage
            {
                UserId = _gameSession.SocialNetworkProfile.Id,
                Title = String.IsNullOrEmpty(sharing.Title) ? defaultTitle : sharing.Title, 
                Description = String.IsNullOrEmpty(sharing.Description) ? defaultDesc : sharing.Description, 
                PictureUrl = assetPath + String.Format("common/img/og/jackpot/{0}_jackpot.jpg", sharing.GameId),
                LinkUrl = appPath,
                Caption = "   ",
                Action = "",
            };

            return await PostToWallDirectly(cancellationToken, message);
        }

        /// <summary>
        /// Builds a fixed message with a room-specific title, banner and text. The description
        /// embeds the player name, and the post goes through PostToWallDirectly.
        /// </summary>
        private async Task<bool> ShareRioRoom(CancellationToken cancellationToken)
        {
            var appPath = _dynamicConfig.Get<string>("stage_data:facebook_app_path");
            var assetPath = _dynamicConfig.Get<string>("stage_data:banner_asset_path");

            var message = new PostToWallMessage
            {
                UserId = _gameSession.SocialNetworkProfile.Id,
                Title = "Say hello to lady luck!",
                PictureUrl = assetPath + "common/img/og/casino/rio_feed.jpg",
                LinkUrl = appPath,
                Caption = "   ",
                Description = String.Format("Join {0} at the new and festive RIO Casino!", _gameSession.PlayerName),
                Action = "",
            };

            return await PostToWallDirectly(cancellationToken, message);

        } 

	    private async Task<bool> ShareHarrahsRoom(CancellationToken cancellationToken)
	    {
            var appPath = _dynamicConfig.Get<string>("stage_data:facebook_app_path");
            var assetPath = _dynamicConfig.Get<string>("stage_data:banner_asset_path");

            var message = new PostToWallMessage
            {
                UserId = _gameSession.SocialNetworkProfile.Id,
                Title = "Multiply Your Fun At Caldevik's Casino! for Free!",
                PictureUrl = assetPath + "common/img/og/casino/harrahs_feed.jpg",
                LinkUrl = appPath,
                Caption = "   ",
                Description = String.Format("{0} checked in at Caldevik's Casino. Hit the floor and take luck for a spin!", _gameSession.PlayerName),
                Action = "",
            };

            return await PostToWallDirectly(cancellationToken, message);
	    }

	    private async Task<bool> ShareHorseShoeRoom(CancellationToken cancellationToken)
	    {
	        var appPath = _dynamicConfig.Get<string>("stage_data:facebook_app_path");
	        var assetPath = _dynamicConfig.Get<string>("stage_data:banner_asset_path");

	        var message = new PostToWallMessage
	        {
	            UserId = _gameSession.SocialNetworkProfile.Id,
	            Title = "Greetings from the lobby of luck!",
	            PictureUrl = assetPath + "common/img/og/casino/horseshoe_feed.jpg",
	            LinkUrl = appPath,
	            Caption = "   ",
	            Description = String.Format("{0} checked in at Horseshoe's Casino! Join him and take luck for a spin!", _gameSession.PlayerName),
	            Action = "",
	        };

	        return await PostToWallDirectly(cancellationToken, message);
	    }

	    private async Task<bool> ShareBallyRoom(CancellationToken cancellationToken)
	    {
	        var appPath = _dynamicConfig.Get<string>("stage_data:facebook_app_path");
	        var assetPath = _dynamicConfig.Get<string>("stage_data:banner_asset_path");

	        var message = new PostToWallMessage
	        {
	            UserId = _gameSession.SocialNetworkProfile.Id,
	            Title = "Greetings from the center of the action!",
	            PictureUrl = assetPath + "common/img/og/casino/ballys_feed.png",
	            LinkUrl = appPath,
	            Caption = "   ",
	            Description = String.Format("{0} checked in at Bally's Casino! Come and take luck for a spin!", _gameSession.PlayerName),
	            Action = "",
	        };

	        return await PostToWallDirectly(cancellationToken, message);
	    }

	    /// <summary>
	    /// Unlike MakePostProcedure, this asks for permission on every call when it is missing,
	    /// with no rationing by the counter. A grant resets the counter to 0, and a refusal adds
	    /// one and returns false.
	    /// </summary>
	    private async Task<bool> PostToWallDirectly(CancellationToken cancellationToken, PostToWallMessage message)
	    {
	        var hasSharingPermissions =
	            await _socialNetwork.HasPermission(SocialNetworkPermission.UserPersonalizationAndSharingAllowed);

	        if (!hasSharingPermissions)
	        {
	            Log.Info("Asking sharing permission...");
	            var isPermissionGranted = await _socialNetwork.AcquirePermission("share",
	                new[] {SocialNetworkPermission.UserPersonalizationAndSharingAllowed});
	            if (isPermissionGranted)
	            {
	                _gamerSettings.CountOfWallSharingsMade.Value = 0;
	            }
	            else
	            {
	                _gamerSettings.CountOfWallSharingsMade.Value += 1;
	                return false;
	            }
	        }

	        // Errors from the post itself are swallowed. Once permission is held, the method
	        // reports true even if the wall post failed.
	        try
	        {
	            await _socialNetwork.PostToWall(message, false).ConfigureAwait(false);
	        }
	        catch
	        {
	        }
	        return true;
	    }

	    /// <summary>
	    /// The machine id is written with the invariant culture so that the URL value does not
	    /// depend on the device locale.
	    /// </summary>
	    private async Task<bool> PostMachineUnlockedAsync(IViewContext viewContext, CancellationToken cancellationToken,
			MachineUnlockSharing sharing)
		{
            return await ShareGift(viewContext, cancellationToken,
				new SharingDetails(sharing.Event, "unlock", "new_game",
					new Dictionary<string, string>
					{
                        {"m", sharing.MachineId.ToString(CultureInfo.InvariantCulture)},
                        {"user_name", _gameSession.PlayerName},
                        {"name", _gameSession.PlayerName},
						{"game", sharing.MachineName}
					}));
		}

		/// <summary>
		/// Carries the coins twice: "amount" in comma-separated display form and "coins" as plain
		/// invariant digits. The game id is also sent as both "machine_id" and "m". The parameters
		/// match PostBonusGameAsync exactly.
		/// </summary>
		private async Task<bool> PostScatterAsync(IViewContext viewContext, CancellationToken cancellationToken,
			MiniBonusGameSharing sharing)
		{
			return await ShareGift(viewContext, cancellationToken,
				new SharingDetails(sharing.Event, "master", "bonus_game",
					new Dictionary<string, string> { 
						{ "new", "1" },
						{ "amount", sharing.Coins.ToCommaSeparatedString() },
                        {"coins", sharing.Coins.ToString(CultureInfo.InvariantCulture) },
                        {"machine_id", sharing.GameId.ToString(CultureInfo.InvariantCulture) },
                        {"m", sharing.GameId.ToString() },
                        {"user_name", _gameSession.PlayerName},
                        {"name", _gameSession.PlayerName}
					}));
		}

		private async Task<bool> PostBonusGameAsync(IViewContext viewContext,
			CancellationToken cancellationToken, BonusGameSharing sharing)
		{
			return await ShareGift(viewContext, cancellationToken,
				new SharingDetails(sharing.Event, "master", "bonus_game",
					new Dictionary<string, string> { 
						{ "new", "1" },
						{ "amount", sharing.Coins.ToCommaSeparatedString() },
                        {"coins", sharing.Coins.ToString(CultureInfo.InvariantCulture) },
						{"machine_id", sharing.GameId.ToString(CultureInfo.InvariantCulture) },
						{"m", sharing.GameId.ToString() },
                        {"user_name", _gameSession.PlayerName},
                        {"name", _gameSession.PlayerName}
					}));
		}

		/// <summary>
		/// Maps the row count to the English word used in the Open Graph object name. Rows 7 gives
		/// count "seven" and action "seven_of_a_kind".
		/// </summary>
		private async Task<bool> PostNInRowAsync(IViewContext viewContext,
			CancellationToken cancellationToken, NInRowSharing sharing)
		{
			string count = null;
			switch (sharing.Rows)
			{
				case 5:
					{
						count = "five";
						break;
					}
				case 6:
					{
						count = "six";
						break;
					}
				case 7:
					{
						count = "seven";
						break;
					}
				case 8:
					{
						count = "eight";
						break;
					}
				case 9:
					{
						count = "nine";
						break;
					}
				case 10:
					{
						count = "ten";
						break;
					}
			}

			var action = count + "_of_a_kind";

			return await ShareGift(viewContext, cancellationToken,
				new SharingDetails(sharing.Event, "win", action,
					new Dictionary<string, string>
					{
						{"action", "win"},
						{"count", count},
                        {"user_name", _gameSession.PlayerName},
                        {"name", _gameSession.PlayerName}
					}));
		}

		/// <summary>
		/// Sends only "new" and "machine_id". No player name is added, unlike the other Open Graph
		/// builders.
		/// </summary>
		private async Task<bool> PostMegaWinAsync(IViewContext viewContext,
			CancellationToken cancellationToken, MegaWinSharing sharing)
		{
			return await ShareGift(viewContext, cancellationToken,
				new SharingDetails(sharing.Event, "grab", "mega_win",
					new Dictionary<string, string>
					{
						{"new", "1"}, {"machine_id", sharing.GameId.ToString(CultureInfo.InvariantCulture)}
					}));
		}

		/// <summary>
		/// Here "coins" is the comma-separated display form, whereas the bonus game builders put
		/// that form under "amount" and raw digits under "coins".
		/// </summary>
		private async Task<bool> PostLevelUpAsync(IViewContext viewContext,
			CancellationToken cancellationToken, LevelUpSharing sharing)
		{
			return await ShareGift(viewContext, cancellationToken,
				new SharingDetails(sharing.Event, "rise", "level_up",
					new Dictionary<string, string>
					{
						{"new", "1"}, {"level", sharing.Level.ToString(CultureInfo.InvariantCulture)},
						{"coins", sharing.Coins.ToCommaSeparatedString()}, {"user_name", _gameSession.PlayerName},
                        {"name", _gameSession.PlayerName}
					}));
		}

		/// <summary>
		/// This overload and the two below build identical details from BonusAmount. They differ
		/// only in the sharing type they accept, which Share selects through its casts.
		/// </summary>
		private async Task<bool> PostDailyBonusAsync(IViewContext viewContext,
			CancellationToken cancellationToken, DailyBonusSharing sharing)
		{
			return await ShareGift(viewContext, cancellationToken,
				new SharingDetails(sharing.Event, "score", "mega_bonus",
					new Dictionary<string, string>
					{
						{"amount", sharing.BonusAmount.ToCommaSeparatedString()}, 
                        {"user_name", _gameSession.PlayerName},
                        {"name", _gameSession.PlayerName}
					}));
		}

		private async Task<bool> PostDailyBonusAsync(IViewContext viewContext,
			CancellationToken cancellationToken, RespinMegaBonusSharing sharing)
		{
			return await ShareGift(viewContext, cancellationToken,
				new SharingDetails(sharing.Event, "score", "mega_bonus",
					new Dictionary<string, string>
					{
						{"amount", sharing.BonusAmount.ToCommaSeparatedString()}, 
                        {"user_name", _gameSession.PlayerName},
                        {"name", _gameSession.PlayerName}
					}));
		}

        private async Task<bool> PostDailyBonusAsync(IViewContext viewContext,
            CancellationToken cancellationToken, GoldenSpinSharing sharing)
        {
            return await ShareGift(viewContext, cancellationToken,
                new SharingDetails(sharing.Event, "score", "mega_bonus",
                    new Dictionary<string, string>
					{
						{"amount", sharing.BonusAmount.ToCommaSeparatedString()}, 
                        {"user_name", _gameSession.PlayerName},
                        {"name", _gameSession.PlayerName}
					}));
        }

		/// <summary>
		/// Calls MakePostProcedure directly with an empty token. BuildOgUrl treats an empty token
		/// like null, so no coupon_token argument is added.
		/// </summary>
		private async Task<bool> PostContestAsync(IViewContext viewContext,
			CancellationToken cancellationToken, ContestWinSharing sharing)
		{
			return await MakePostProcedure(viewContext, cancellationToken,
				new SharingDetails(sharing.Event, "win", "tournament",
					new Dictionary<string, string>
					{
						{"action", "win"}, {"new", "1"}, {"user_name", _gameSession.PlayerName},
						{"amount", sharing.Coins.ToCommaSeparatedString()}
					}), String.Empty);
		}

		/// <summary>
		/// Passes a null coupon token, so the composer URL built later has no coupon_token
		/// argument.
		/// </summary>
		private async Task<bool> ShareGift(IViewContext viewContext, CancellationToken cancellationToken,
			SharingDetails sharingDetails)
		{
		    string token = null;
            return await MakePostProcedure(viewContext, cancellationToken, sharingDetails, token);
		}

		/// <summary>
		/// Permission is requested only when the counter is a multiple of 5. Starting at 0, a
		/// refusal sets it to 1; the next four shares skip the request and raise it to 5; the sixth
		/// asks again. A grant resets it to 0.
		/// </summary>
		private async Task<bool> MakePostProcedure(IViewContext viewContext, CancellationToken cancellationToken,
			SharingDetails sharingDetails, String token)
		{
			Log.Trace("MakePostProcedure: " + sharingDetails.Event);

			var hasSharingPermissions =
				await _socialNetwork.HasPermission(SocialNetworkPermission.UserPersonalizationAndSharingAllowed);

			// When permission is missing but the request is skipped, the post still goes ahead.
			// Only an explicit refusal stops it here.
			if (!hasSharingPermissions)
			{
				if (_gamerSettings.CountOfWallSharingsMade.Value%5 == 0)
				{
					Log.Info("Asking sharing permission...");
					var isPermissionGranted = await _socialNetwork.AcquirePermission("share",
						new[] {SocialNetworkPermission.UserPersonalizationAndSharingAllowed});
					if (isPermissionGranted)
					{
						_gamerSettings.CountOfWallSharingsMade.Value = 0;
					}
					else
					{
						_gamerSettings.CountOfWallSharingsMade.Value += 1;
						return false;
					}
				}
				else
				{
					_gamerSettings.CountOfWallSharingsMade.Value += 1;
				}
			}

			return await MakeSocialPost(viewContext, cancellationToken, sharingDetails, token);
		}

		/// <summary>
		/// BuildOgUrl runs before any route is tried, so every route works from the same composer
		/// URL. The share_via_feed config flag picks between the feed route and the Open Graph
		/// route.
		/// </summary>
		private async Task<bool> MakeSocialPost(IViewContext viewContext, CancellationToken cancellationToken,
			SharingDetails sharingDetails, String coupon)
		{
			Log.Trace("MakeSocialPost: " + sharingDetails.Event);

		    var ogUrl = BuildOgUrl(sharingDetails, coupon);

		    bool shareViaFeed;
		    _dynamicConfig.TryGet("social:share_via_feed", out shareViaFeed);

			if (shareViaFeed)
			{
				var result = await MakeSocialPostViaFeed(viewContext, cancellationToken, sharingDetails, ogUrl);
				if (!result)
				{
					// The overlay stays shown while the feed dialog runs and is disposed by the
					// using block once the dialog returns.
					using (_overlayFactory.Show(viewContext))
					{
						return await MakeSocialPostViaFeedDialog(viewContext, cancellationToken, sharingDetails, ogUrl);
					}
				}
				return true;
			}

			var couldShareViaOg = await MakeSocialPostViaOg(viewContext, cancellationToken, sharingDetails, ogUrl);
		    Log.Trace("MakeSocialPost: After posting via OG" + sharingDetails.Event);
		    // FailedDialogUnavailable also comes back when the token was already cancelled or when
		    // the social network raised an error. All of these fall back to the feed dialog.
		    if (couldShareViaOg == OgSharingResult.FailedDialogUnavailable)
		    {
		        using (_overlayFactory.Show(viewContext))
		        {
		            return await MakeSocialPostViaFeedDialog(viewContext, cancellationToken, sharingDetails, ogUrl);
		        }
		    }

		    // Only Success counts as shared; any other result that did not trigger the dialog
		    // gives false.
		    return couldShareViaOg == OgSharingResult.Success;
		}

		/// <summary>
		/// Fetches the feed message under the no-internet retry popup. A null message returns
		/// false, so MakeSocialPost falls back to the dialog. The fetched LinkUrl is replaced by
		/// the app path, and Action is cleared before posting.
		/// </summary>
		private async Task<bool> MakeSocialPostViaFeed(IViewContext viewContext, CancellationToken cancellationToken, SharingDetails sharingDetails, string ogUrl)
		{
			var message =
				await
					_executionStrategies.RetryIfNoInternetWithPopup(() => GetFeedMessage(cancellationToken, ogUrl),
						viewContext, null, cancellationToken);

			if (message == null)
			{
				return false;
			}

		    var appPath = _dynamicConfig.Get<string>("stage_data:facebook_app_path");
		    message.LinkUrl = appPath;

		    message.Caption = "   ";
		    message.Action = "";
		    // The post is wrapped first by the retry popup, then by IgnoreException. A
		    // SocialNetworkException is logged as a warning inside the handler given to
		    // IgnoreException.
		    return await Exec.AsyncBlock<bool>(async () =>
		            {
		                await _socialNetwork.PostToWall(message, false).ConfigureAwait(false);
		                return true;
		            })
		        .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, viewContext, false, cancellationToken))
		        .With(func =>_executionStrategies.IgnoreException<SocialNetworkException, bool>(func, false, ex =>
		        {
		            Log.Warn("Could't create social sharing. Social network error", ex);
		            return true;
		        })).Build();
		}

		private async Task<OgSharingResult> MakeSocialPostViaOg(IViewContext viewContext,
			CancellationToken cancellationToken, SharingDetails sharingDetails, string redirectUrl)
		{
            Log.Trace("Posting via OG ...");
			// This adds the composer URL to the parameters after BuildOgUrl has already run, so
			// the URL does not contain itself. Note that it changes the caller's SharingDetails
			// dictionary.
			sharingDetails.UrlParameters[sharingDetails.UrlParamName] = redirectUrl;
			// ShareImpl returns true when the action was not posted, so true maps to the dialog
			// fallback and false to Success.
			if (await ShareImpl(viewContext, cancellationToken, sharingDetails))
			{
				return OgSharingResult.FailedDialogUnavailable;
			}

			return OgSharingResult.Success;
		}

		/// <summary>
		/// Starts from the composer path, then adds "ogt" set to UrlParamName. A coupon_token is
		/// added only when the token is not null, empty or whitespace. Every UrlParameters entry
		/// follows in the dictionary's enumeration order.
		/// </summary>
		private string BuildOgUrl(SharingDetails sharingDetails, string couponToken)
		{
		    var qb = new UriQueryBuilder(_uriResolver.GetOgComposerPath());

		    qb.AppendArgument("ogt", sharingDetails.UrlParamName);

		    qb.AppendArgumentIf(!String.IsNullOrWhiteSpace(couponToken), "coupon_token", couponToken);

		    foreach (var parameter in sharingDetails.UrlParameters)
		    {
		        qb.AppendArgument(parameter.Key, parameter.Value);
		    }
		    return qb.Build();
		}

		/// <summary>
		/// Returns false when the Open Graph action was posted, and true when it was not. An
		/// already cancelled token returns true before any network call.
		/// </summary>
		private async Task<bool> ShareImpl(IViewContext viewContext, CancellationToken cancellationToken,
			SharingDetails sharingDetails)
		{
			if (cancellationToken.IsCancellationRequested)
			{
				return true;
			}

            return await Exec.AsyncBlock<bool>(async () =>
                  {
                      await _socialNetwork.PostOg(sharingDetails.OgAction, sharingDetails.UrlParameters,
                          sharingDetails.UrlParamName, false);
                      // The OG_SHARE analytics event is logged on success. It is also logged for a
                      // SocialNetworkException whose ErrorType is UserAction, while other error
                      // types are only logged as warnings.
                      _analytics.LogEvent(() =>
                          new FacebookShareEvent(sharingDetails.Event.ToString(), "OG_SHARE", "0"));
                      return false;
                  })
                  .With(func => _executionStrategies.RetryIfNoInternetWithPopup(func, viewContext, true, cancellationToken))
                  .With(func => _executionStrategies.IgnoreException<SocialNetworkException, bool>(func, true, ex =>
                  {
                      if (ex.ErrorType == SocialErrorType.UserAction)
                      {
                          _analytics.LogEvent(() => new FacebookShareEvent(sharingDetails.Event.ToString(),
                              "OG_SHARE",
                              "0"));
                      }
                      else
                      {
                          Log.Warn("Could't create social sharing. Social network error", ex);
                      }
                      return true;
                  })).Build();
		}

        /// <summary>
        /// Fetches the composer page with "&amp;feed=1" appended and turns its Open Graph meta tags
        /// into a wall message. Any failure while reading the response is logged and rethrown as a
        /// NetworkException carrying the URL and status code.
        /// </summary>
        private async Task<PostToWallMessage> GetFeedMessage(CancellationToken cancellationToken, string ogUrl)
		{
            var uri = ogUrl + "&feed=1";
            var responseTask = _httpService.GetStringResponse(HttpMethod.Get, ogUrl + "&feed=1", cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            var response = await responseTask;
            string content;
		    try
		    {
		        content = response.GetResult();
		    }
		    catch (Exception e)
		    {
		        Log.Error("Failed to retrieve feed message", e);
		        throw new NetworkException("Failed to retrieve feed message", e, uri, response.StatusCode);
		    }
		    // The pattern matches only tags with a double-quoted property followed by a
		    // double-quoted content and a self-closing "/>". The lazy content group can span line
		    // breaks. Two tags with the same property make ToDictionary throw.
		    var properties = Regex.Matches(content, @"<meta\s+property=""(.+?)""\s+content=""((.|[\n\r])*?)""\s*\/>")
		        .OfType<Match>()
		        .ToDictionary(i => i.Groups[1].Value, i => i.Groups[2].Value);

		    // A missing property yields an empty string, so an absent og:title gives an empty
		    // Title and an empty name inside Action.
		    Func<string, String> propertyValue = key =>
		    {
		        string value;
		        return !properties.TryGetValue(key, out value) ? String.Empty : value;
		    };

		    return new PostToWallMessage
		    {
		        UserId = _gameSession.SocialNetworkProfile.Id,
		        Title = propertyValue("og:title"),
		        PictureUrl = propertyValue("og:image"),
		        LinkUrl = propertyValue("og:url"),
		        Caption = "   ",
		        Description = propertyValue("og:description"),
		        Action = String.Format(FacebookActionData,
		            propertyValue("og:url"),
		            propertyValue("og:title"))
            };
		}

		/// <summary>
		/// Fetches the feed message again instead of reusing one from MakeSocialPostViaFeed. The
		/// FEED_SHARE event is logged even when the dialog reports that nothing was posted.
		/// </summary>
		private async Task<bool> MakeSocialPostViaFeedDialog(IViewContext viewContext,
			CancellationToken cancellationToken, SharingDetails sharingDetails, String ogUrl)
		{
            Log.Trace("Posting via Feed ...");
			try
			{
				var message = await GetFeedMessage(cancellationToken, ogUrl);
				var isPosted = await _socialNetwork.PostToWallViaDialog(message)
					.ConfigureAwait(false);

				_analytics.LogEvent(() =>
					new FacebookShareEvent(sharingDetails.Event.ToString(), "FEED_SHARE", "0"));
				return isPosted;
			}
			catch (NoResponseException)
			{
				return false;
			}
			catch (AppException e)
			{
				Log.Warn("Could't create social permissionless sharing. Social network error", e);
				_analytics.LogEvent(() =>
					new FacebookShareEvent(sharingDetails.Event.ToString(), "FEED_SHARE_DECLINED", "0"));
				return false;
			}
			catch (Exception e)
			{
				Log.Error("Get open graph data failed", e);
				_analytics.LogEvent(() =>
					new FacebookShareEvent(sharingDetails.Event.ToString(), "FEED_SHARE_DECLINED", "0"));
				return false;
			}
		}
	}
}
