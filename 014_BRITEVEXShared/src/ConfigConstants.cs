namespace BRITEVEX.Shared
{	
	/// <summary>
	/// Отражает файлы конфигурации FishesStage.ini
	/// Для отсутствующих полей будет бросаться ошибка. Если следует ожидать какого то null, значит должно быть значение undefined
	/// Для dev, test, stage файлы разные, для live общий
	/// </summary>
	public class ConfigConstants
	{
		// <StageData>
		public const string StageData_Path = "stage_data:path";
		/// <summary>
		/// The text before the colon is the section and the text after it is the entry. Changing
		/// either part makes the code read a different entry.
		/// </summary>
		public const string StageData_VsServerPath = "stage_data:vs_server_path";
		public const string StageData_CapiServerPath = "stage_data:capi_server_path";
		public const string StageData_CouponServerPath = "stage_data:coupon_server_path";
		public const string StageData_FacebookApiVersion = "stage_data:facebook_api_version";
		public const string StageData_FacebookAppId = "stage_data:facebook_app_id";
		public const string StageData_FacebookNamespace = "stage_data:facebook_namespace";
		public const string StageData_FacebookAppPath = "stage_data:facebook_app_path";
		public const string StageData_MaintenanceUrl = "stage_data:maintenance_url";
		public const string StageData_OgComposerUrl = "stage_data:og_composer_url";
		public const string StageData_RedirectorUrl = "stage_data:redirector_url";
		public const string StageData_CustomerSupport = "stage_data:customer_support";
		public const string StageData_RemoteResourceDefinitionsPath = "stage_data:remote_resource_definitions_path";
		public const string StageData_AssetPath = "stage_data:asset_path";
		public const string StageData_DataPath = "stage_data:data_path";
		public const string StageData_BannerAssetPath = "stage_data:banner_asset_path";
		public const string StageData_IconsPath = "stage_data:icons_path";
		public const string StageData_MachineUnlockBackgroundPath = "stage_data:machine_unlock_background_path";
		public const string StageData_RemoteResourcesPath = "stage_data:remote_resources_path";

		// <RemoteResources> - настройки для клиента скачивания файлов
		public const string RemoteResources_HttpTimeout = "remote_resources:http_timeout";
		/// <summary>
		/// These are read separately from Payments_HttpTimeout, so the two timeouts can differ.
		/// </summary>
		public const string RemoteResources_ChunkedDownload = "remote_resources:chunked_download";
		public const string RemoteResources_ForceCancelReadOnTokenCancel = "remote_resources:force_cancel_read_on_token_cancel";
		public const string RemoteResources_SetReadTimeout = "remote_resources:set_read_timeout";
		public const string RemoteResources_ReadTimeout = "remote_resources:read_timeout";



		// <Bonus>
		// Условие появление попапа уведомляющего об окончании бонуса из за лимита вин
		public const string Bonus_EndBonusPopupConditions = "bonus:end_bonus_popup_conditions";
		// Показывать попап об окончании бонуса из за лимита вин
		public const string Bonus_ShowEndBonusPopup = "bonus:show_end_bonus_popup";

		// <Config>
		// версия этого файла (не DynamicConfig-а)
		public const string Config_Version = "config:version";
		// <Tournamania>
		// признак включения текстов для южной африки (показ этих сообщений производится отдельной логикой)
		public const string Tournamania_AvailableInSa = "tournamania:available_in_sa";
		// минимальный уровень для игры в турманию
		public const string Tournamania_MinLevel = "tournamania:min_level";
		// интервал, через который мы перезапрашиваем данные в ходе игры в игровых сессиях турмании, выражается в мс
		public const string Tournamania_IngameRecheckMs = "tournamania:ingame_recheck_ms";
		// интервал, через который мы перезапрашиваем данные в ходе игры в игровых сессиях турмании, выражается в мс (действует в последнюю минуту турмании)
		public const string Tournamania_IngameLastMinuteRecheckMs = "tournamania:ingame_last_minute_recheck_ms";
		// интервал для рефреша списка турманий на экране турманий, выражается в мс
		public const string Tournamania_ArenaRecheckMs = "tournamania:arena_recheck_ms";
		// интервал для рефреша списка эвентов на экране истории турманий, выражается в мс
		public const string Tournamania_ArenaHistoryRecheckMs = "tournamania:arena_history_recheck_ms";
		// интервал после отсчета окончательных данных по турмании для опроса на предмет завершения расчета призов, выражается в мс
		public const string Tournamania_AfterContestEndWinPollingMs = "tournamania:after_contest_end_win_polling_ms";
		// Делитель очков (для старших уровней)
		public const string Tournamania_PointsDivider = "tournamania:points_divider";
		// Делитель очков (для 1-9 уровней)
		public const string Tournamania_Level1To9PointsDivider = "tournamania:level_1_to_9_points_divider";
		// <Misc> - разнообразные флаги

		// Показывать для Южной африки сообщения о запрещенном расположении слотов
		public const string Tournamania_ShowAppleRules = "tournamania:show_apple_rules";
		/// Показывать плашку со времененим до конца турманий
		public const string Tournamania_Countdown = "tournamania:countdown";
		// <GapPeriod>
		// Продолжительность периода между началом очередной турмании и 
		// окончанием доигрывания предыдущей турмании, когда доигриваютмся только 
		// далейnие вычисления очков иьтурнире, но вход в обычные сессии запрещен.
		public const string Tournamania_GapPeriod = "tournamania:gap_period";
		// </GapPeriod>

		// <Skins> - имена модов для скинов
		// имя мода для нового года
		public const string Skins_NewYear = "skins:new_year";
		// имя мода для хэллоуина
		public const string Skins_Hallowen = "skins:hallowen";
		// </Skins>

		// <Payments>
		// Задержка перед отправкой запроса в случае если Create вернул 
		// trs = payment_need_retry, отсчитывается от момента получения ответа на Create
		public const string Payments_PaymentNeedRetryStateInterval = "payments:payment_need_retry_state_interval";
		/// <summary>
		/// This is a separate key from the retry interval above, so the two delays are set
		/// independently.
		/// </summary>
		public const string Payments_PaymentUnrecoverableStateInterval = "payments:payment_unrecoverable_state_interval";
		// парметр для отключения фич всвязи с неработой со стороны VS
		public const string Payments_Disabled = "payments:disabled";
		// таймаут на резолв запросов по платежам
		public const string Payments_HttpTimeout = "payments:http_timeout";
		// разрешена ли фоновая проверка платежей
		public const string Payments_ContinuousRecoveryEnabled = "payments:continuous_recovery_enabled";
		// промежуток времени между фоновыми проверками платежей
		public const string Payments_ContinuousRecoveryInterval = "payments:continuous_recovery_interval";
		// количество запросов в рамках одной транзакции
		public const string Payments_InProcessRetryCount = "payments:in_process_retry_count";
		// промежуток между запросами в рамках одной транзакции
		public const string Payments_InProcessRetryTimeout = "payments:in_process_retry_timeout";

		// <Links>
		// полный путь до сайта
		public const string Links_TelraniaSite = "links:telrania_site";
		// имя домена сайта (оставил так, на случай если домен будет показываться как-то по другому)
		public const string Links_TelraniaSiteDisplay = "links:telrania_site_display";
		// путь до условий
		public const string Links_TermsOfService = "links:terms_of_service";
		// путь до условий privacy policy
		public const string Links_PrivacyPolicy = "links:privacy_policy";
		// путь для Unified Rewards terms
		public const string Links_RewardsTerms = "links:rewards_terms";
		// Весь TRS-ный сервис Terms in UrlWindow
		public const string Links_TrsTerms = "links:trs_terms";
		/// <summary>
		/// Both rate links live in the links section, not in rate_us.
		/// </summary>
		public const string Links_RateUsUrl = "links:rate_us_url";
		public const string Links_LowRateComplainUrl = "links:low_rate_complain_url";
		// путь до фан-страницы
		public const string Links_FanPage = "links:fan_page";


		// путь до фан-страницы для вывода в backgroundBrowser
		public const string Links_FanPageFbApp = "links:fan_page_fb_app"; 

		// <Social>
		// адрес на который ссылается action для share в facebook
		public const string Social_FacebookActionShareUrl = "social:facebook_action_share_url";
		// название action-а для share в facebook
		public const string Social_FacebookActionShareName = "social:facebook_action_share_name";

		/// <summary>
		/// These share settings sit beside the facebook action keys but are separate entries.
		/// </summary>
		public const string Social_ShareViaFeed = "social:share_via_feed";
		public const string Social_ShareUncheckedConsecutiveTimes = "social:share_unchecked_consecutive_times";
		public const string Social_ShareCooldownWithPublishRights = "social:share_cooldown_with_publish_rights";
		/// <summary>
		/// Only this cooldown names its unit, days, in the key. The other cooldown key does not.
		/// </summary>
		public const string Social_ShareCooldownDaysWoRights = "social:share_cooldown_days_wo_rights"; 

		public const string Social_GiftsUrl = "social:gifts_url";

		public const string Social_FacebookPage = "social:facebook_page";
		// путь к картинке для megawin разого типа постинга
		public const string Social_ImageMegawinUrl = "social:image_megawin_url";
		// путь к картинке для megabonus разого типа постинга
		public const string Social_ImageMegabonusUrl = "social:image_megabonus_url";
		// путь к картинке для lottobonus разого типа постинга
		public const string Social_ImageLottobonusUrl = "social:image_lottobonus_url";
		// путь к картинке для levelup разого типа постинга
		public const string Social_ImageLevelupUrl = "social:image_levelup_url";
		// путь к картинке для minigame разого типа постинга
		public const string Social_ImageMinigameUrl = "social:image_minigame_url";
		// путь к картинке для freespins разого типа постинга
		public const string Social_ImageFreespinsUrl = "social:image_freespins_url";
		// путь к картинке для информации о слоте
		public const string Social_ImageMachineIconUrl = "social:image_machine_icon_url";
		// путь к картинке для расшаривания слота 
		public const string Social_ImageSlotIconUrl = "social:image_slot_icon_url";
		//путь к картинке для расшаривания турниров
		public const string Social_TournamentIconUrl = "social:tournament_icon_url";


		// <EventStreaming>
		// адрес сервиса
		public const string EventStreaming_ServiceUrl = "event_streaming:service_url";
		// платформа
		public const string EventStreaming_Facility = "event_streaming:facility";
		// Передаваемый в сообщении gameId
		public const string EventStreaming_GameId = "event_streaming:game_id";
		// Передаваемый в сообщении gameTypeId
		public const string EventStreaming_GameTypeId = "event_streaming:game_type_id";

		// <UnlockMachineDescriptions>
		// текст подсказки о разлочке слота 276
		public const string UnlockMachineDescriptions_276 = "unlock_machine_descriptions:276";
		// текст подсказки о разлочке слота 289
		public const string UnlockMachineDescriptions_289 = "unlock_machine_descriptions:289";
		// текст подсказки о разлочке слота 296
		public const string UnlockMachineDescriptions_296 = "unlock_machine_descriptions:296";
		// текст подсказки о разлочке слота 306
		public const string UnlockMachineDescriptions_306 = "unlock_machine_descriptions:306";

		// <UnlockByFb>
		// список gameId для разлочки слотов лайком (через "|" переч = "276|289|296|306")
		public const string UnlockByFb_Games = "unlock_by_fb:games";

		// Other
		// GA tracking id
		public const string Other_GaTrackingId = "other:ga_tracking_id";
		// по этому id генерируются кэшируемые части ресурсов (тем самым этим id можно сбросить этот кэш у всех клиентов)
		public const string Other_AssetsCacheId = "other:assets_cache_id";

		// <Adx>
		public const string Adx_ClientId = "adx:client_id";
		/// <summary>
		/// Read together with Adx_ClientId from the adx section.
		/// </summary>
		public const string Adx_Enabled = "adx:enabled";
		public const string Adx_AppName = "adx:app_name";

		// AppsFlyer для трекинга рекламы
		public const string AppsFlyer_Enabled = "apps_flyer:enabled";
		/// <summary>
		/// The section is written "apps_flyer" with an underscore, although the constant prefix has
		/// none.
		/// </summary>
		public const string AppsFlyer_AppsFlyerKey = "apps_flyer:apps_flyer_key";
		public const string AppsFlyer_UseOriginalId = "apps_flyer:use_original_id";

		// <chartboost>
		// App Id for chartboost
		public const string Chartboost_AppId = "chartboost:app_id";
		// App Signature for chartboost
		public const string Chartboost_AppSignature = "chartboost:app_signature";

		// <Autospins>
		// расписание предложения автоспинов (через запятую)
		public const string Autospins_Values = "autospins:values";
		// идентификаторы игр, для которых не давать предлогать автоспины
		public const string Autospins_IgnoreGames = "autospins:ignore_games";

		// <PiggyBank>
		// предложения piggy-банка, через "|"
		public const string PiggyBank_Goals = "piggy_bank:goals";
		// <Megabonus>
		// процент для коэффициента Lucy Gift, который начисляется после критических мегабонус
		public const string Megabonus_LucyGiftPercent = "megabonus:lucy_gift_percent";
		// флаг, показывать ли баннер о мегабонусе в лобби или нет
		public const string Megabonus_ShowBanner = "megabonus:show_banner";
		// для попапов megamegacritspin, megabonus и minifegafight статус "VERY LUCKY"
		// будет отображен в данном случае если процент выигрыша мегабонуса не ниже заданного процента
		// строка , через запятую персентные значения
		public const string Megabonus_FakeStatusPercents = "megabonus:fake_status_percents";

		// <LottoBonus>
		// промоушн лотобонуса включен (true "on'/false "off)
		public const string LottoBonus_PromotionOn = "lotto_bonus:promotion_on";
		// назваие попапа "DAILY LOTTO BONUS TIME!"
		public const string LottoBonus_PromotionTitle = "lotto_bonus:promotion_title";
		// текст попапа "10 chances remaining! Play now to reveal your gift"
		public const string LottoBonus_PromotionText = "lotto_bonus:promotion_text";

		// <SpecialBonus>
		// ожидание бонанз бонуса. Если values не пустое то будет браться значение из values, иначе из period и time
		public const string SpecialBonus_BonanzaBonusWaiting = "special_bonus:bonanza_bonus_waiting";
		// старый вариант со значениями special_small, special_medium, special_large. оставлен так, чтобы с minigameid в vs ничего не менять
		// период и время с которого начинается отсчет
		public const string SpecialBonus_SpecialBonusWaiting = "special_bonus:special_bonus_waiting";
		// полный набор значений, 8, 24, and 72 hours and a random number of spins for each with large, medium or lower jackpot for each
		// ожидание special_small бонуса. Если values не пустое то будет браться значение из values, иначе из period и time
		public const string SpecialBonus_SpecialBonusWaiting8hours = "special_bonus:special_bonus_waiting_8hours";
		// период и время с которого начинается отсчет для 8 часов
		public const string SpecialBonus_SpecialBonusWaiting8hoursTime = "special_bonus:special_bonus_waiting_8hours_time";
		// ожидание special_medium бонуса. Если values не пустое то будет браться значение из values, иначе из period и time
		public const string SpecialBonus_SpecialBonusWaiting24hours = "special_bonus:special_bonus_waiting_24hours";
		// период и время с которого начинается отсчет для 24 часов
		public const string SpecialBonus_SpecialBonusWaiting24hoursTime = "special_bonus:special_bonus_waiting_24hours_time";
		// ожидание special_large бонуса. Если values не пустое то будет браться значение из values, иначе из period и time
		public const string SpecialBonus_SpecialBonusWaiting72hours = "special_bonus:special_bonus_waiting_72hours";
		// период и время с которого начинается отсчет для 72 часа

		public const string SpecialBonus_SpecialBonusWaiting72hoursTime = "special_bonus:special_bonus_waiting_72hours_time";

		// <local_notifications> - локальные нотификации
		public const string LocalNotifications_Enabled = "local_notifications:enabled";
		/// <summary>
		/// These belong to the local_notifications section, next to the enabled flag above.
		/// </summary>
		public const string LocalNotifications_Messages = "local_notifications:messages";
		public const string LocalNotifications_ShowAfterHours = "local_notifications:show_after_hours";

		// RateUs
		public const string RateUs_Interval = "rate_us:interval";
		/// <summary>
		/// The rate_us section continues further down with the popup percentage key. All of these
		/// share one section.
		/// </summary>
		public const string RateUs_MaxClose = "rate_us:max_close";
		public const string RateUs_MinRateUsLevel = "rate_us:min_rate_us_level";
		public const string RateUs_BigWinsCount = "rate_us:big_wins_count";
		public const string RateUs_BonanzaWinsCount = "rate_us:bonanza_wins_count";

		public const string RateUs_BonanzaOrBigWinsCount = "rate_us:bonanza_or_big_wins_count";

		/// <summary>
		/// This is a different entry from bonanza_wins_count above, so keep the two names distinct.
		/// </summary>
		public const string RateUs_BonanzaBonusWinsCount = "rate_us:bonanza_bonus_wins_count";
		public const string RateUs_TournamentWinsCount = "rate_us:tournament_wins_count";
		public const string RateUs_TournamentWinsLevel = "rate_us:tournament_wins_level";

		/// <summary>
		/// like_us has entries with the same names, but different sections make them separate
		/// settings.
		/// </summary>
		public const string RateUs_HigherBalanceLobbyCount = "rate_us:higher_balance_lobby_count";
		public const string RateUs_HigherBalanceLobbyPercentage = "rate_us:higher_balance_lobby_percentage";
		public const string RateUs_DelayAfterCloseDays = "rate_us:delay_after_close_days";


		// RateUs
		public const string RateUs_PleaseRateUsPopupPercentage = "rate_us:please_rate_us_popup_percentage";

		// LikeUs
		public const string LikeUs_MinLikeUsLevel = "like_us:min_like_us_level";
		/// <summary>
		/// like_us reuses entry names from rate_us. The section prefix alone keeps them apart.
		/// </summary>
		public const string LikeUs_SpinOfFortuneWinsCount = "like_us:spin_of_fortune_wins_count";
		public const string LikeUs_TournamentWinsCount = "like_us:tournament_wins_count";
		public const string LikeUs_TournamentWinsLevel = "like_us:tournament_wins_level";
		public const string LikeUs_HigherBalanceLobbyCount = "like_us:higher_balance_lobby_count";
		public const string LikeUs_HigherBalanceLobbyPercentage = "like_us:higher_balance_lobby_percentage";
		public const string LikeUs_GiftsCollectedPage = "like_us:gifts_collected_page";
		public const string LikeUs_LikeUsCooldowns = "like_us:like_us_cooldowns";

		// TRS
		public const string Trs_AppKey = "trs:appKey";
		/// <summary>
		/// Entry names in this section use camelCase, unlike the rest, and must be spelled exactly
		/// so.
		/// </summary>
		public const string Trs_OneRewardUrl = "trs:oneRewardUrl";
		public const string Trs_LoyaltyUpdateTimeout = "trs:loyaltyUpdateTimeout";

		// <LobbyBannerCampaigns>
		// сколько спустя сколько времени перекручивать баннера
		public const string LobbyBanner_RotationTime = "lobby_banner:rotation_time";
		// путь для известных баннеров
		public const string LobbyBanner_PostersPath = "lobby_banner:posters_path";
		// список баннеров, через запятую
		public const string LobbyBanner_Posters = "lobby_banner:posters";
		// список действий для каждого баннера, через запятую
		public const string LobbyBanner_Actions = "lobby_banner:actions";
		// список баннеров, специфичных для локации, через запятую
		public const string LobbyBanner_Posters2 = "lobby_banner:posters2";
		// список действий для каждого баннера, специфичного для локации, через запятую
		public const string LobbyBanner_Actions2 = "lobby_banner:actions2";

		// <Invite Friends>
		// cooldown попапа рекомендации пригласить друга, выражается в часах
		public const string InviteFriendsSendGifts_InviteFriendsTriggerCooldown = "invite_friends_send_gifts:invite_friends_trigger_cooldown";
		/// <summary>
		/// This has its own entry in the same section as the invite cooldown, so the two cooldowns
		/// are set separately.
		/// </summary>
		public const string InviteFriendsSendGifts_SendGiftsTriggerCooldown = "invite_friends_send_gifts:send_gifts_trigger_cooldown";

		// <PushNotifications>
		// Настройки для PushNotificationService
		public const string PushNotifications_GalmeriaSdkKey = "push_notifications:galmeria_sdk_key";
		/// <summary>
		/// Both push providers' keys sit in one section. use_one_signal is a separate flag from the
		/// key values.
		/// </summary>
		public const string PushNotifications_GalmeriaSecretKey = "push_notifications:galmeria_secret_key";
		public const string PushNotifications_GalmeriaInboxEnabled = "push_notifications:galmeria_inbox_enabled";
		public const string PushNotifications_UseOneSignal = "push_notifications:use_one_signal";
		public const string PushNotifications_OneSignalSdkKey = "push_notifications:one_signal_sdk_key";
		public const string PushNotifications_OneSignalGoogleId = "push_notifications:one_signal_google_id";

		// <Market>
		// путь до appstore
		public const string Market_AppstoreUrl = "market:appstore_url";

		// путь до страницы рейтинга appstore
		public const string Market_AppstoreRatingUrl = "market:appstore_rating_url";

		// идентификатор app на iphone'е
		public const string Market_AppstoreIphoneId = "market:appstore_iphone_id";

		// идентификатор app на ipad'е
		public const string Market_AppstoreIpadId = "market:appstore_ipad_id";

		// <Facebook>
		public const string Facebook_UrlSchemeSuffix = "facebook:url_scheme_suffix";

		// <CollectAll>
		public const string CollectAll_IntroTooltipTextTitleLine = "collect_all:intro_tooltip_text_title_line";
		/// <summary>
		/// Title and body lines come in pairs, each pair being two separate entries.
		/// </summary>
		public const string CollectAll_IntroTooltipTextBodyLine = "collect_all:intro_tooltip_text_body_line";
		public const string CollectAll_PromotionAreaNearCollectAllTitleLine = "collect_all:promotion_area_near_collect_all_title_line";
		public const string CollectAll_PromotionAreaNearCollectAllBodyLine = "collect_all:promotion_area_near_collect_all_body_line";
		public const string CollectAll_PromotionAreaNearCollectAllHigherTierTitleLine = "collect_all:promotion_area_near_collect_all_higher_tier_title_line";
		public const string CollectAll_PromotionAreaNearCollectAllHigherTierBodyLine = "collect_all:promotion_area_near_collect_all_higher_tier_body_line";
		public const string CollectAll_Tier = "collect_all:tier";

		// <AgeGate> - возрастные ограничения
		// Экран, запрашивающий дату рождения. Устанавливает минимальный возраст привычным способом

		// включен ли age gate
		public const string AgeGate_IsEnabled = "age_gate:is_enabled";
		// минимальный возраст для igt в годах
		public const string AgeGate_MinAgeYears = "age_gate:min_age_years";
		// максимум вхождений с данными в которые возраст меньше минимального, после которых окончательный запрет
		public const string AgeGate_MaxCount = "age_gate:max_count";
		// cooldown наступающий после очередного вхождения в которое возраст меньше минимального
		public const string AgeGate_WaitHours = "age_gate:wait_hours";

		// <Idfa>
		public const string Idfa_Force = "idfa:force";

		// Earthquake UI
		public const string Earthquakeui_Enabled = "earthquakeui:enabled";

		// CustomLoadingUI
		public const string CustomLoadingUi_Enabled = "custom_loading_ui:enabled";

		// <Preloader>
		public const string Preloader_Enabled = "preloader:enabled";
		/// <summary>
		/// The number ending each image key is part of the entry name, so every size needs its own
		/// entry.
		/// </summary>
		public const string Preloader_Path = "preloader:path";
		public const string Preloader_PreloaderImageCid1080 = "preloader:preloader_image_cid_1080";
		public const string Preloader_PreloaderImageCid768 = "preloader:preloader_image_cid_768";
		public const string Preloader_PreloaderImageCid720 = "preloader:preloader_image_cid_720";
		public const string Preloader_PreloaderImageCid640 = "preloader:preloader_image_cid_640";
		public const string Preloader_PreloaderImageCid480 = "preloader:preloader_image_cid_480";

		// daily special offer
		public const string DailySpecialOffer_CloseAfterPurchase = "daily_special_offer:close_after_purchase";
		/// <summary>
		/// Before-purchase and after-purchase are separate entries.
		/// </summary>
		public const string DailySpecialOffer_CloseBeforePurchase = "daily_special_offer:close_before_purchase";
		public const string DailySpecialOffer_FistPeriod = "daily_special_offer:fist_period";
		public const string DailySpecialOffer_SecondPeriod = "daily_special_offer:second_period";
		public const string DailySpecialOffer_FistPeriodTimes = "daily_special_offer:fist_period_times";

		// Lobby
		public const string Lobby_CustomBgSoundUrl = "lobby:custom_bg_sound_url";

		// HourlyBonus
		public const string HourlyBonus_Value = "hourly_bonus:value";

		// <Cooldown>
		// Применяется к попапу BackToLobby, отсчет manual полученных пушей
		// кулдаун для попапа "не хватает денег" с одной стороны лобби, одноразового окошка показа со второй
		public const string Cooldown_BackToLobby = "cooldown:back_to_lobby";
		// Задержка между попапами NotEnoughFunds.
		public const string Cooldown_NotEnoughFunds = "cooldown:not_enough_funds";
	
		// <SessionTracking>
		public const string SessionTracking_AllowSessionTracking = "session_tracking:allow_session_tracking";
	}
}
