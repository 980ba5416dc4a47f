#pragma warning disable 1591

namespace VDS.Android {
	
	
	/// <summary>Auto-generated class that provides access to application resources.</summary>
	public partial class Resource {
		
		public class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int abc_ab_share_pack_mtrl_alpha = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int abc_btn_borderless_material = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int abc_btn_check_material = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int abc_btn_check_to_on_mtrl_000 = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int abc_btn_check_to_on_mtrl_015 = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int abc_btn_default_mtrl_shape = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int abc_btn_radio_material = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int abc_btn_radio_to_on_mtrl_000 = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int abc_btn_radio_to_on_mtrl_015 = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int abc_btn_rating_star_off_mtrl_alpha = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int abc_btn_rating_star_on_mtrl_alpha = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int abc_btn_switch_to_on_mtrl_00001 = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int abc_btn_switch_to_on_mtrl_00012 = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int abc_cab_background_internal_bg = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int abc_cab_background_top_material = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int abc_cab_background_top_mtrl_alpha = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int abc_dialog_material_background_dark = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int abc_dialog_material_background_light = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int abc_edit_text_material = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int abc_ic_ab_back_mtrl_am_alpha = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int abc_ic_clear_mtrl_alpha = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int abc_ic_commit_search_api_mtrl_alpha = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int abc_ic_go_search_api_mtrl_alpha = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int abc_ic_menu_cut_mtrl_alpha = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int abc_ic_menu_moreoverflow_mtrl_alpha = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int abc_ic_menu_selectall_mtrl_alpha = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int abc_ic_menu_share_mtrl_alpha = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int abc_ic_search_api_mtrl_alpha = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int abc_ic_voice_search_api_mtrl_alpha = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int abc_item_background_holo_dark = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int abc_item_background_holo_light = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int abc_list_divider_mtrl_alpha = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int abc_list_focused_holo = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int abc_list_longpressed_holo = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int abc_list_pressed_holo_dark = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int abc_list_pressed_holo_light = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int abc_list_selector_background_transition_holo_dark = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int abc_list_selector_background_transition_holo_light = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int abc_list_selector_disabled_holo_dark = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int abc_list_selector_disabled_holo_light = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int abc_list_selector_holo_dark = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int abc_list_selector_holo_light = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int abc_menu_hardkey_panel_mtrl_mult = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int abc_popup_background_mtrl_mult = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int abc_ratingbar_full_material = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int abc_spinner_mtrl_am_alpha = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int abc_spinner_textfield_background_material = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int abc_switch_thumb_material = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int abc_switch_track_mtrl_alpha = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int abc_tab_indicator_material = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int abc_tab_indicator_mtrl_alpha = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int abc_text_cursor_mtrl_alpha = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int abc_textfield_activated_mtrl_alpha = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int abc_textfield_default_mtrl_alpha = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int abc_textfield_search_activated_mtrl_alpha = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int abc_textfield_search_default_mtrl_alpha = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int abc_textfield_search_material = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int galmeria_default_icon = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int galmeria_footer = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int galmeria_header = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int galmeria_inbox_icon = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int galmeria_logo = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int galmeria_more_apps = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int galmeria_no_connection = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int galmeria_oops = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int galmeria_red_badge = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int galmeria_thank_you = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int apx_delete_button = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int btn_bottom_center = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int btn_bottom_left = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int btn_bottom_right = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int btn_mid_center = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int btn_mid_left = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int btn_mid_right = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int btn_upper_center = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int btn_upper_left = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int btn_upper_right = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int buttons_seperator_down = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int buttons_seperator_middle = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int buttons_seperator_up = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int com_facebook_button_background = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int com_facebook_button_icon = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int com_facebook_button_like_background = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int com_facebook_button_like_icon_selected = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int com_facebook_button_login_silver_background = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int com_facebook_button_send_background = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int com_facebook_button_send_icon = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int com_facebook_close = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int com_facebook_profile_picture_blank_portrait = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int com_facebook_profile_picture_blank_square = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int com_facebook_tooltip_black_background = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public const int com_facebook_tooltip_black_bottomnub = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public const int com_facebook_tooltip_black_topnub = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public const int com_facebook_tooltip_black_xout = 2130837599;
			
			// aapt resource value: 0x7f020060
			public const int com_facebook_tooltip_blue_background = 2130837600;
			
			// aapt resource value: 0x7f020061
			public const int com_facebook_tooltip_blue_bottomnub = 2130837601;
			
			// aapt resource value: 0x7f020062
			public const int com_facebook_tooltip_blue_topnub = 2130837602;
			
			// aapt resource value: 0x7f020063
			public const int com_facebook_tooltip_blue_xout = 2130837603;
			
			// aapt resource value: 0x7f020064
			public const int common_full_open_on_phone = 2130837604;
			
			// aapt resource value: 0x7f020065
			public const int common_ic_googleplayservices = 2130837605;
			
			// aapt resource value: 0x7f020066
			public const int common_signin_btn_icon_dark = 2130837606;
			
			// aapt resource value: 0x7f020067
			public const int common_signin_btn_icon_disabled_dark = 2130837607;
			
			// aapt resource value: 0x7f020068
			public const int common_signin_btn_icon_disabled_focus_dark = 2130837608;
			
			// aapt resource value: 0x7f020069
			public const int common_signin_btn_icon_disabled_focus_light = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public const int common_signin_btn_icon_disabled_light = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public const int common_signin_btn_icon_focus_dark = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public const int common_signin_btn_icon_focus_light = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public const int common_signin_btn_icon_light = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public const int common_signin_btn_icon_normal_dark = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public const int common_signin_btn_icon_normal_light = 2130837615;
			
			// aapt resource value: 0x7f020070
			public const int common_signin_btn_icon_pressed_dark = 2130837616;
			
			// aapt resource value: 0x7f020071
			public const int common_signin_btn_icon_pressed_light = 2130837617;
			
			// aapt resource value: 0x7f020072
			public const int common_signin_btn_text_dark = 2130837618;
			
			// aapt resource value: 0x7f020073
			public const int common_signin_btn_text_disabled_dark = 2130837619;
			
			// aapt resource value: 0x7f020074
			public const int common_signin_btn_text_disabled_focus_dark = 2130837620;
			
			// aapt resource value: 0x7f020075
			public const int common_signin_btn_text_disabled_focus_light = 2130837621;
			
			// aapt resource value: 0x7f020076
			public const int common_signin_btn_text_disabled_light = 2130837622;
			
			// aapt resource value: 0x7f020077
			public const int common_signin_btn_text_focus_dark = 2130837623;
			
			// aapt resource value: 0x7f020078
			public const int common_signin_btn_text_focus_light = 2130837624;
			
			// aapt resource value: 0x7f020079
			public const int common_signin_btn_text_light = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public const int common_signin_btn_text_normal_dark = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public const int common_signin_btn_text_normal_light = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public const int common_signin_btn_text_pressed_dark = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public const int common_signin_btn_text_pressed_light = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public const int header_close_seprator_down = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public const int header_close_seprator_middle = 2130837631;
			
			// aapt resource value: 0x7f020080
			public const int header_close_seprator_up = 2130837632;
			
			// aapt resource value: 0x7f020081
			public const int ic_os_notification_fallback_white_24dp = 2130837633;
			
			// aapt resource value: 0x7f020082
			public const int icn_close = 2130837634;
			
			// aapt resource value: 0x7f020083
			public const int icn_feedback = 2130837635;
			
			// aapt resource value: 0x7f020084
			public const int icn_inbox = 2130837636;
			
			// aapt resource value: 0x7f020085
			public const int icn_moreapps = 2130837637;
			
			// aapt resource value: 0x7f020086
			public const int icon = 2130837638;
			
			// aapt resource value: 0x7f020087
			public const int icon_red = 2130837639;
			
			// aapt resource value: 0x7f020088
			public const int icon_white = 2130837640;
			
			// aapt resource value: 0x7f020089
			public const int list_style = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public const int logo = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public const int messenger_bubble_large_blue = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public const int messenger_bubble_large_white = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public const int messenger_bubble_small_blue = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public const int messenger_bubble_small_white = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public const int messenger_button_blue_bg_round = 2130837647;
			
			// aapt resource value: 0x7f020090
			public const int messenger_button_blue_bg_selector = 2130837648;
			
			// aapt resource value: 0x7f020091
			public const int messenger_button_send_round_shadow = 2130837649;
			
			// aapt resource value: 0x7f020092
			public const int messenger_button_white_bg_round = 2130837650;
			
			// aapt resource value: 0x7f020093
			public const int messenger_button_white_bg_selector = 2130837651;
			
			// aapt resource value: 0x7f020094
			public const int notification_background = 2130837652;
			
			// aapt resource value: 0x7f020095
			public const int notification_icon = 2130837653;
			
			// aapt resource value: 0x7f020096
			public const int powered_by_google_dark = 2130837654;
			
			// aapt resource value: 0x7f020097
			public const int powered_by_google_light = 2130837655;
			
			// aapt resource value: 0x7f020098
			public const int ptr_pulltorefresh_arrow = 2130837656;
			
			// aapt resource value: 0x7f020099
			public const int row_default = 2130837657;
			
			// aapt resource value: 0x7f02009a
			public const int row_pressed = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public const int shapecount = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public const int web_view_close_button = 2130837660;
			
			// aapt resource value: 0x7f02009d
			public const int notification_template_icon_bg = 2130837661;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			
			// aapt resource value: 0x7f0c0065
			public const int CNNButton = 2131492965;
			
			// aapt resource value: 0x7f0c0066
			public const int YahooButton = 2131492966;
			
			// aapt resource value: 0x7f0c00c2
			public const int action0 = 2131493058;
			
			// aapt resource value: 0x7f0c0056
			public const int action_bar = 2131492950;
			
			// aapt resource value: 0x7f0c0000
			public const int action_bar_activity_content = 2131492864;
			
			// aapt resource value: 0x7f0c0055
			public const int action_bar_container = 2131492949;
			
			// aapt resource value: 0x7f0c0051
			public const int action_bar_root = 2131492945;
			
			// aapt resource value: 0x7f0c0001
			public const int action_bar_spinner = 2131492865;
			
			// aapt resource value: 0x7f0c003a
			public const int action_bar_subtitle = 2131492922;
			
			// aapt resource value: 0x7f0c0039
			public const int action_bar_title = 2131492921;
			
			// aapt resource value: 0x7f0c0057
			public const int action_context_bar = 2131492951;
			
			// aapt resource value: 0x7f0c00c6
			public const int action_divider = 2131493062;
			
			// aapt resource value: 0x7f0c0002
			public const int action_menu_divider = 2131492866;
			
			// aapt resource value: 0x7f0c0003
			public const int action_menu_presenter = 2131492867;
			
			// aapt resource value: 0x7f0c0053
			public const int action_mode_bar = 2131492947;
			
			// aapt resource value: 0x7f0c0052
			public const int action_mode_bar_stub = 2131492946;
			
			// aapt resource value: 0x7f0c003b
			public const int action_mode_close_button = 2131492923;
			
			// aapt resource value: 0x7f0c003c
			public const int activity_chooser_view_content = 2131492924;
			
			// aapt resource value: 0x7f0c000e
			public const int adjust_height = 2131492878;
			
			// aapt resource value: 0x7f0c000f
			public const int adjust_width = 2131492879;
			
			// aapt resource value: 0x7f0c0046
			public const int alertTitle = 2131492934;
			
			// aapt resource value: 0x7f0c001b
			public const int always = 2131492891;
			
			// aapt resource value: 0x7f0c00be
			public const int app_icon = 2131493054;
			
			// aapt resource value: 0x7f0c00af
			public const int galmeria_default_aliasButton = 2131493039;
			
			// aapt resource value: 0x7f0c00b0
			public const int galmeria_default_attributesBtn = 2131493040;
			
			// aapt resource value: 0x7f0c0092
			public const int galmeria_default_delete_button = 2131493010;
			
			// aapt resource value: 0x7f0c0084
			public const int galmeria_default_empty_inbox = 2131492996;
			
			// aapt resource value: 0x7f0c007b
			public const int galmeria_default_feedback_error_message = 2131492987;
			
			// aapt resource value: 0x7f0c007a
			public const int galmeria_default_feedback_progress_bar = 2131492986;
			
			// aapt resource value: 0x7f0c0077
			public const int galmeria_default_feedback_title = 2131492983;
			
			// aapt resource value: 0x7f0c0079
			public const int galmeria_default_feedback_webview = 2131492985;
			
			// aapt resource value: 0x7f0c0083
			public const int galmeria_default_inbox_list = 2131492995;
			
			// aapt resource value: 0x7f0c0082
			public const int galmeria_default_inbox_list_frame = 2131492994;
			
			// aapt resource value: 0x7f0c0094
			public const int galmeria_default_inbox_message_close_icon = 2131493012;
			
			// aapt resource value: 0x7f0c0090
			public const int galmeria_default_inbox_message_date = 2131493008;
			
			// aapt resource value: 0x7f0c0091
			public const int galmeria_default_inbox_message_description = 2131493009;
			
			// aapt resource value: 0x7f0c0096
			public const int galmeria_default_inbox_message_error_message = 2131493014;
			
			// aapt resource value: 0x7f0c008e
			public const int galmeria_default_inbox_message_layout = 2131493006;
			
			// aapt resource value: 0x7f0c0095
			public const int galmeria_default_inbox_message_progress_bar = 2131493013;
			
			// aapt resource value: 0x7f0c008f
			public const int galmeria_default_inbox_message_title = 2131493007;
			
			// aapt resource value: 0x7f0c0093
			public const int galmeria_default_inbox_message_webview = 2131493011;
			
			// aapt resource value: 0x7f0c0081
			public const int galmeria_default_inbox_title = 2131492993;
			
			// aapt resource value: 0x7f0c0099
			public const int galmeria_default_landing_page_close_icon = 2131493017;
			
			// aapt resource value: 0x7f0c0098
			public const int galmeria_default_landing_page_webview = 2131493016;
			
			// aapt resource value: 0x7f0c009f
			public const int galmeria_default_moreapps_error_message = 2131493023;
			
			// aapt resource value: 0x7f0c009e
			public const int galmeria_default_moreapps_progress_bar = 2131493022;
			
			// aapt resource value: 0x7f0c009c
			public const int galmeria_default_moreapps_title = 2131493020;
			
			// aapt resource value: 0x7f0c009d
			public const int galmeria_default_moreapps_webview = 2131493021;
			
			// aapt resource value: 0x7f0c00a0
			public const int galmeria_default_ptr_id_header = 2131493024;
			
			// aapt resource value: 0x7f0c00a1
			public const int galmeria_default_ptr_id_image = 2131493025;
			
			// aapt resource value: 0x7f0c00a5
			public const int galmeria_default_ptr_id_last_updated = 2131493029;
			
			// aapt resource value: 0x7f0c00a2
			public const int galmeria_default_ptr_id_spinner = 2131493026;
			
			// aapt resource value: 0x7f0c00a4
			public const int galmeria_default_ptr_id_text = 2131493028;
			
			// aapt resource value: 0x7f0c00a6
			public const int galmeria_default_pull_to_refresh_header = 2131493030;
			
			// aapt resource value: 0x7f0c00a8
			public const int galmeria_default_pull_to_refresh_image = 2131493032;
			
			// aapt resource value: 0x7f0c00a7
			public const int galmeria_default_pull_to_refresh_progress = 2131493031;
			
			// aapt resource value: 0x7f0c00a9
			public const int galmeria_default_pull_to_refresh_text = 2131493033;
			
			// aapt resource value: 0x7f0c00aa
			public const int galmeria_default_pull_to_refresh_updated_at = 2131493034;
			
			// aapt resource value: 0x7f0c006d
			public const int galmeria_default_push_hour = 2131492973;
			
			// aapt resource value: 0x7f0c0074
			public const int galmeria_default_push_hour_white = 2131492980;
			
			// aapt resource value: 0x7f0c006a
			public const int galmeria_default_push_icon = 2131492970;
			
			// aapt resource value: 0x7f0c0070
			public const int galmeria_default_push_icon_white = 2131492976;
			
			// aapt resource value: 0x7f0c0069
			public const int galmeria_default_push_image = 2131492969;
			
			// aapt resource value: 0x7f0c006f
			public const int galmeria_default_push_image_white = 2131492975;
			
			// aapt resource value: 0x7f0c0068
			public const int galmeria_default_push_layout = 2131492968;
			
			// aapt resource value: 0x7f0c006e
			public const int galmeria_default_push_layout_white = 2131492974;
			
			// aapt resource value: 0x7f0c006c
			public const int galmeria_default_push_message = 2131492972;
			
			// aapt resource value: 0x7f0c0073
			public const int galmeria_default_push_message_white = 2131492979;
			
			// aapt resource value: 0x7f0c006b
			public const int galmeria_default_push_subject = 2131492971;
			
			// aapt resource value: 0x7f0c0072
			public const int galmeria_default_push_subject_white = 2131492978;
			
			// aapt resource value: 0x7f0c0071
			public const int galmeria_default_push_title_white = 2131492977;
			
			// aapt resource value: 0x7f0c00b2
			public const int galmeria_default_tag_progressBar = 2131493042;
			
			// aapt resource value: 0x7f0c00ae
			public const int galmeria_default_tagsBtn = 2131493038;
			
			// aapt resource value: 0x7f0c00ad
			public const int galmeria_default_tags_layout = 2131493037;
			
			// aapt resource value: 0x7f0c00b1
			public const int galmeria_default_tags_listview = 2131493041;
			
			// aapt resource value: 0x7f0c008c
			public const int galmeria_logo = 2131493004;
			
			// aapt resource value: 0x7f0c0034
			public const int automatic = 2131492916;
			
			// aapt resource value: 0x7f0c00bd
			public const int background = 2131493053;
			
			// aapt resource value: 0x7f0c0018
			public const int beginning = 2131492888;
			
			// aapt resource value: 0x7f0c002e
			public const int bottom = 2131492910;
			
			// aapt resource value: 0x7f0c002b
			public const int box_count = 2131492907;
			
			// aapt resource value: 0x7f0c002c
			public const int button = 2131492908;
			
			// aapt resource value: 0x7f0c004c
			public const int buttonPanel = 2131492940;
			
			// aapt resource value: 0x7f0c00c3
			public const int cancel_action = 2131493059;
			
			// aapt resource value: 0x7f0c0031
			public const int center = 2131492913;
			
			// aapt resource value: 0x7f0c004e
			public const int checkbox = 2131492942;
			
			// aapt resource value: 0x7f0c00c9
			public const int chronometer = 2131493065;
			
			// aapt resource value: 0x7f0c0078
			public const int close_icon = 2131492984;
			
			// aapt resource value: 0x7f0c001c
			public const int collapseActionView = 2131492892;
			
			// aapt resource value: 0x7f0c00b8
			public const int com_facebook_body_frame = 2131493048;
			
			// aapt resource value: 0x7f0c00ba
			public const int com_facebook_button_xout = 2131493050;
			
			// aapt resource value: 0x7f0c00b6
			public const int com_facebook_fragment_container = 2131493046;
			
			// aapt resource value: 0x7f0c00b7
			public const int com_facebook_login_activity_progress_bar = 2131493047;
			
			// aapt resource value: 0x7f0c00bc
			public const int com_facebook_tooltip_bubble_view_bottom_pointer = 2131493052;
			
			// aapt resource value: 0x7f0c00bb
			public const int com_facebook_tooltip_bubble_view_text_body = 2131493051;
			
			// aapt resource value: 0x7f0c00b9
			public const int com_facebook_tooltip_bubble_view_top_pointer = 2131493049;
			
			// aapt resource value: 0x7f0c00bf
			public const int content = 2131493055;
			
			// aapt resource value: 0x7f0c0047
			public const int contentPanel = 2131492935;
			
			// aapt resource value: 0x7f0c004b
			public const int custom = 2131492939;
			
			// aapt resource value: 0x7f0c004a
			public const int customPanel = 2131492938;
			
			// aapt resource value: 0x7f0c0054
			public const int decor_content_parent = 2131492948;
			
			// aapt resource value: 0x7f0c003f
			public const int default_activity_button = 2131492927;
			
			// aapt resource value: 0x7f0c0020
			public const int dialog = 2131492896;
			
			// aapt resource value: 0x7f0c0012
			public const int disableHome = 2131492882;
			
			// aapt resource value: 0x7f0c0035
			public const int display_always = 2131492917;
			
			// aapt resource value: 0x7f0c0021
			public const int dropdown = 2131492897;
			
			// aapt resource value: 0x7f0c0058
			public const int edit_query = 2131492952;
			
			// aapt resource value: 0x7f0c0085
			public const int empty_inbox_image = 2131492997;
			
			// aapt resource value: 0x7f0c0019
			public const int end = 2131492889;
			
			// aapt resource value: 0x7f0c00ce
			public const int end_padder = 2131493070;
			
			// aapt resource value: 0x7f0c0097
			public const int error_close_icon = 2131493015;
			
			// aapt resource value: 0x7f0c003d
			public const int expand_activities_button = 2131492925;
			
			// aapt resource value: 0x7f0c004d
			public const int expanded_menu = 2131492941;
			
			// aapt resource value: 0x7f0c0088
			public const int feedback_button = 2131493000;
			
			// aapt resource value: 0x7f0c0075
			public const int feedback_header = 2131492981;
			
			// aapt resource value: 0x7f0c0076
			public const int feedback_icon = 2131492982;
			
			// aapt resource value: 0x7f0c0004
			public const int home = 2131492868;
			
			// aapt resource value: 0x7f0c0013
			public const int homeAsUp = 2131492883;
			
			// aapt resource value: 0x7f0c0009
			public const int hybrid = 2131492873;
			
			// aapt resource value: 0x7f0c0041
			public const int icon = 2131492929;
			
			// aapt resource value: 0x7f0c001d
			public const int ifRoom = 2131492893;
			
			// aapt resource value: 0x7f0c003e
			public const int image = 2131492926;
			
			// aapt resource value: 0x7f0c0067
			public const int imageLogo = 2131492967;
			
			// aapt resource value: 0x7f0c0087
			public const int inbox_buttons = 2131492999;
			
			// aapt resource value: 0x7f0c008b
			public const int inbox_footer = 2131493003;
			
			// aapt resource value: 0x7f0c0086
			public const int inbox_footer_wrapper = 2131492998;
			
			// aapt resource value: 0x7f0c007f
			public const int inbox_header = 2131492991;
			
			// aapt resource value: 0x7f0c0080
			public const int inbox_icon = 2131492992;
			
			// aapt resource value: 0x7f0c00cd
			public const int info = 2131493069;
			
			// aapt resource value: 0x7f0c002f
			public const int inline = 2131492911;
			
			// aapt resource value: 0x7f0c00ac
			public const int item_checkbox = 2131493036;
			
			// aapt resource value: 0x7f0c0037
			public const int large = 2131492919;
			
			// aapt resource value: 0x7f0c0032
			public const int left = 2131492914;
			
			// aapt resource value: 0x7f0c00c7
			public const int line1 = 2131493063;
			
			// aapt resource value: 0x7f0c00cb
			public const int line3 = 2131493067;
			
			// aapt resource value: 0x7f0c00d5
			public const int linearLayout1 = 2131493077;
			
			// aapt resource value: 0x7f0c0010
			public const int listMode = 2131492880;
			
			// aapt resource value: 0x7f0c0040
			public const int list_item = 2131492928;
			
			// aapt resource value: 0x7f0c00c5
			public const int media_actions = 2131493061;
			
			// aapt resource value: 0x7f0c00c0
			public const int message = 2131493056;
			
			// aapt resource value: 0x7f0c00c1
			public const int messenger_send_button = 2131493057;
			
			// aapt resource value: 0x7f0c001a
			public const int middle = 2131492890;
			
			// aapt resource value: 0x7f0c009b
			public const int more_apps_icon = 2131493019;
			
			// aapt resource value: 0x7f0c008a
			public const int moreapps_button = 2131493002;
			
			// aapt resource value: 0x7f0c009a
			public const int moreapps_header = 2131493018;
			
			// aapt resource value: 0x7f0c0023
			public const int multiply = 2131492899;
			
			// aapt resource value: 0x7f0c001e
			public const int never = 2131492894;
			
			// aapt resource value: 0x7f0c0036
			public const int never_display = 2131492918;
			
			// aapt resource value: 0x7f0c000a
			public const int none = 2131492874;
			
			// aapt resource value: 0x7f0c000b
			public const int normal = 2131492875;
			
			// aapt resource value: 0x7f0c007e
			public const int oops_icon = 2131492990;
			
			// aapt resource value: 0x7f0c007c
			public const int oops_logo = 2131492988;
			
			// aapt resource value: 0x7f0c0028
			public const int open_graph = 2131492904;
			
			// aapt resource value: 0x7f0c00b3
			public const int open_inbox = 2131493043;
			
			// aapt resource value: 0x7f0c00d0
			public const int os_bgimage_notif_bgimage = 2131493072;
			
			// aapt resource value: 0x7f0c00cf
			public const int os_bgimage_notif_bgimage_align_layout = 2131493071;
			
			// aapt resource value: 0x7f0c00d1
			public const int os_bgimage_notif_bgimage_right_aligned = 2131493073;
			
			// aapt resource value: 0x7f0c00d3
			public const int os_bgimage_notif_body = 2131493075;
			
			// aapt resource value: 0x7f0c00d2
			public const int os_bgimage_notif_title = 2131493074;
			
			// aapt resource value: 0x7f0c0029
			public const int page = 2131492905;
			
			// aapt resource value: 0x7f0c0043
			public const int parentPanel = 2131492931;
			
			// aapt resource value: 0x7f0c008d
			public const int powered_by = 2131493005;
			
			// aapt resource value: 0x7f0c0005
			public const int progress_circular = 2131492869;
			
			// aapt resource value: 0x7f0c0006
			public const int progress_horizontal = 2131492870;
			
			// aapt resource value: 0x7f0c00a3
			public const int ptr_id_textwrapper = 2131493027;
			
			// aapt resource value: 0x7f0c0050
			public const int radio = 2131492944;
			
			// aapt resource value: 0x7f0c00b4
			public const int red_badge = 2131493044;
			
			// aapt resource value: 0x7f0c00b5
			public const int red_badge_textview = 2131493045;
			
			// aapt resource value: 0x7f0c0033
			public const int right = 2131492915;
			
			// aapt resource value: 0x7f0c00d4
			public const int rootRelativeLayout = 2131493076;
			
			// aapt resource value: 0x7f0c000c
			public const int satellite = 2131492876;
			
			// aapt resource value: 0x7f0c0024
			public const int screen = 2131492900;
			
			// aapt resource value: 0x7f0c0048
			public const int scrollView = 2131492936;
			
			// aapt resource value: 0x7f0c005a
			public const int search_badge = 2131492954;
			
			// aapt resource value: 0x7f0c0059
			public const int search_bar = 2131492953;
			
			// aapt resource value: 0x7f0c005b
			public const int search_button = 2131492955;
			
			// aapt resource value: 0x7f0c0060
			public const int search_close_btn = 2131492960;
			
			// aapt resource value: 0x7f0c005c
			public const int search_edit_frame = 2131492956;
			
			// aapt resource value: 0x7f0c0062
			public const int search_go_btn = 2131492962;
			
			// aapt resource value: 0x7f0c005d
			public const int search_mag_icon = 2131492957;
			
			// aapt resource value: 0x7f0c005e
			public const int search_plate = 2131492958;
			
			// aapt resource value: 0x7f0c005f
			public const int search_src_text = 2131492959;
			
			// aapt resource value: 0x7f0c0063
			public const int search_voice_btn = 2131492963;
			
			// aapt resource value: 0x7f0c0064
			public const int select_dialog_listview = 2131492964;
			
			// aapt resource value: 0x7f0c0089
			public const int separator = 2131493001;
			
			// aapt resource value: 0x7f0c004f
			public const int shortcut = 2131492943;
			
			// aapt resource value: 0x7f0c0014
			public const int showCustom = 2131492884;
			
			// aapt resource value: 0x7f0c0015
			public const int showHome = 2131492885;
			
			// aapt resource value: 0x7f0c0016
			public const int showTitle = 2131492886;
			
			// aapt resource value: 0x7f0c0038
			public const int small = 2131492920;
			
			// aapt resource value: 0x7f0c0007
			public const int split_action_bar = 2131492871;
			
			// aapt resource value: 0x7f0c0025
			public const int src_atop = 2131492901;
			
			// aapt resource value: 0x7f0c0026
			public const int src_in = 2131492902;
			
			// aapt resource value: 0x7f0c0027
			public const int src_over = 2131492903;
			
			// aapt resource value: 0x7f0c002d
			public const int standard = 2131492909;
			
			// aapt resource value: 0x7f0c00c4
			public const int status_bar_latest_event_content = 2131493060;
			
			// aapt resource value: 0x7f0c0061
			public const int submit_area = 2131492961;
			
			// aapt resource value: 0x7f0c0011
			public const int tabMode = 2131492881;
			
			// aapt resource value: 0x7f0c00ab
			public const int tag_item_id = 2131493035;
			
			// aapt resource value: 0x7f0c000d
			public const int terrain = 2131492877;
			
			// aapt resource value: 0x7f0c00cc
			public const int text = 2131493068;
			
			// aapt resource value: 0x7f0c00ca
			public const int text2 = 2131493066;
			
			// aapt resource value: 0x7f0c0049
			public const int textSpacerNoButtons = 2131492937;
			
			// aapt resource value: 0x7f0c007d
			public const int textView1 = 2131492989;
			
			// aapt resource value: 0x7f0c00c8
			public const int time = 2131493064;
			
			// aapt resource value: 0x7f0c0042
			public const int title = 2131492930;
			
			// aapt resource value: 0x7f0c0045
			public const int title_template = 2131492933;
			
			// aapt resource value: 0x7f0c0030
			public const int top = 2131492912;
			
			// aapt resource value: 0x7f0c0044
			public const int topPanel = 2131492932;
			
			// aapt resource value: 0x7f0c002a
			public const int unknown = 2131492906;
			
			// aapt resource value: 0x7f0c0008
			public const int up = 2131492872;
			
			// aapt resource value: 0x7f0c0017
			public const int useLogo = 2131492887;
			
			// aapt resource value: 0x7f0c00d6
			public const int webView = 2131493078;
			
			// aapt resource value: 0x7f0c00d7
			public const int webViewCloseButton = 2131493079;
			
			// aapt resource value: 0x7f0c001f
			public const int withText = 2131492895;
			
			// aapt resource value: 0x7f0c0022
			public const int wrap_content = 2131492898;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			
			// aapt resource value: 0x7f080002
			public const int abc_config_activityDefaultDur = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int abc_config_activityShortDur = 2131230723;
			
			// aapt resource value: 0x7f080001
			public const int abc_max_action_buttons = 2131230721;
			
			// aapt resource value: 0x7f080004
			public const int cancel_button_image_alpha = 2131230724;
			
			// aapt resource value: 0x7f080000
			public const int google_play_services_version = 2131230720;
			
			// aapt resource value: 0x7f080005
			public const int status_bar_notification_info_maxnum = 2131230725;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7f030000
			public const int abc_action_bar_title_item = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int abc_action_bar_up_container = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int abc_action_bar_view_list_nav_layout = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int abc_action_menu_item_layout = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int abc_action_menu_layout = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int abc_action_mode_bar = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int abc_action_mode_close_item_material = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int abc_activity_chooser_view = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int abc_activity_chooser_view_list_item = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int abc_alert_dialog_material = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int abc_dialog_title_material = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int abc_expanded_menu_layout = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int abc_list_menu_item_checkbox = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int abc_list_menu_item_icon = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int abc_list_menu_item_layout = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int abc_list_menu_item_radio = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int abc_popup_menu_item_layout = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int abc_screen_content_include = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int abc_screen_simple = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int abc_screen_simple_overlay_action_mode = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int abc_screen_toolbar = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int abc_search_dropdown_item_icons_2line = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int abc_search_view = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int abc_select_dialog_material = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int abc_simple_dropdown_hint = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int anesample = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int galmeria_default_custom_push = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int galmeria_default_custom_push_white = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int galmeria_default_custom_view = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int galmeria_default_feedback_layout = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int galmeria_default_inbox_layout = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int galmeria_default_inbox_list_item_view = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int galmeria_default_inbox_message = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int galmeria_default_landing_page = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int galmeria_default_moreapps_layout = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int galmeria_default_ptr_header = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int galmeria_default_pull_to_refresh_header = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int galmeria_default_tag_item = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int galmeria_default_tags_layout = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int apx_main = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int apx_popup = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int com_facebook_activity_layout = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int com_facebook_login_fragment = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int com_facebook_tooltip_bubble = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int custom_notification = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int delete_button = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int messenger_button_send_blue_large = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int messenger_button_send_blue_round = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int messenger_button_send_blue_small = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int messenger_button_send_white_large = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int messenger_button_send_white_round = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int messenger_button_send_white_small = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int notification_media_action = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int notification_media_cancel_action = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int notification_template_big_media = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int notification_template_big_media_narrow = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int notification_template_lines = 2130903096;
			
			// aapt resource value: 0x7f030039
			public const int notification_template_media = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int notification_template_part_chronometer = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int notification_template_part_time = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int onesignal_bgimage_notif_layout = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int select_dialog_item_material = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int select_dialog_multichoice_material = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int select_dialog_singlechoice_material = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int support_simple_spinner_dropdown_item = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int web_view_popup = 2130903105;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Raw {
			
			// aapt resource value: 0x7f050000
			public const int galmeriasound = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int coins = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int consumer_onesignal_keep = 2131034114;
			
			// aapt resource value: 0x7f050003
			public const int gtm_analytics = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int pick_sound = 2131034116;
			
			// aapt resource value: 0x7f050005
			public const int winhit = 2131034117;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7f060046
			public const int ApplicationName = 2131099718;
			
			// aapt resource value: 0x7f060045
			public const int Hello = 2131099717;
			
			// aapt resource value: 0x7f060022
			public const int abc_action_bar_home_description = 2131099682;
			
			// aapt resource value: 0x7f06002f
			public const int abc_action_bar_home_description_format = 2131099695;
			
			// aapt resource value: 0x7f060030
			public const int abc_action_bar_home_subtitle_description_format = 2131099696;
			
			// aapt resource value: 0x7f060023
			public const int abc_action_bar_up_description = 2131099683;
			
			// aapt resource value: 0x7f060024
			public const int abc_action_menu_overflow_description = 2131099684;
			
			// aapt resource value: 0x7f060025
			public const int abc_action_mode_done = 2131099685;
			
			// aapt resource value: 0x7f060026
			public const int abc_activity_chooser_view_see_all = 2131099686;
			
			// aapt resource value: 0x7f060027
			public const int abc_activitychooserview_choose_application = 2131099687;
			
			// aapt resource value: 0x7f060031
			public const int abc_search_hint = 2131099697;
			
			// aapt resource value: 0x7f060028
			public const int abc_searchview_description_clear = 2131099688;
			
			// aapt resource value: 0x7f060029
			public const int abc_searchview_description_query = 2131099689;
			
			// aapt resource value: 0x7f06002a
			public const int abc_searchview_description_search = 2131099690;
			
			// aapt resource value: 0x7f06002b
			public const int abc_searchview_description_submit = 2131099691;
			
			// aapt resource value: 0x7f06002c
			public const int abc_searchview_description_voice = 2131099692;
			
			// aapt resource value: 0x7f06002d
			public const int abc_shareactionprovider_share_with = 2131099693;
			
			// aapt resource value: 0x7f06002e
			public const int abc_shareactionprovider_share_with_application = 2131099694;
			
			// aapt resource value: 0x7f060032
			public const int abc_toolbar_collapse_description = 2131099698;
			
			// aapt resource value: 0x7f060048
			public const int action_settings = 2131099720;
			
			// aapt resource value: 0x7f060049
			public const int alias_string = 2131099721;
			
			// aapt resource value: 0x7f060047
			public const int app_name = 2131099719;
			
			// aapt resource value: 0x7f06004a
			public const int galmeriaSenderId = 2131099722;
			
			// aapt resource value: 0x7f06004b
			public const int galmeria_base_url = 2131099723;
			
			// aapt resource value: 0x7f06004c
			public const int galmeria_logo = 2131099724;
			
			// aapt resource value: 0x7f06004d
			public const int galmeria_url_prefix = 2131099725;
			
			// aapt resource value: 0x7f06004e
			public const int attributes_string = 2131099726;
			
			// aapt resource value: 0x7f060001
			public const int auth_google_play_services_client_facebook_display_name = 2131099649;
			
			// aapt resource value: 0x7f060000
			public const int auth_google_play_services_client_google_display_name = 2131099648;
			
			// aapt resource value: 0x7f06004f
			public const int checkbox_string = 2131099727;
			
			// aapt resource value: 0x7f060050
			public const int close_icon = 2131099728;
			
			// aapt resource value: 0x7f060051
			public const int cnn = 2131099729;
			
			// aapt resource value: 0x7f060034
			public const int com_facebook_image_download_unknown_error = 2131099700;
			
			// aapt resource value: 0x7f060035
			public const int com_facebook_internet_permission_error_message = 2131099701;
			
			// aapt resource value: 0x7f060036
			public const int com_facebook_internet_permission_error_title = 2131099702;
			
			// aapt resource value: 0x7f060037
			public const int com_facebook_like_button_liked = 2131099703;
			
			// aapt resource value: 0x7f060038
			public const int com_facebook_like_button_not_liked = 2131099704;
			
			// aapt resource value: 0x7f060039
			public const int com_facebook_loading = 2131099705;
			
			// aapt resource value: 0x7f06003a
			public const int com_facebook_loginview_cancel_action = 2131099706;
			
			// aapt resource value: 0x7f06003b
			public const int com_facebook_loginview_log_in_button = 2131099707;
			
			// aapt resource value: 0x7f06003c
			public const int com_facebook_loginview_log_in_button_long = 2131099708;
			
			// aapt resource value: 0x7f06003d
			public const int com_facebook_loginview_log_out_action = 2131099709;
			
			// aapt resource value: 0x7f06003e
			public const int com_facebook_loginview_log_out_button = 2131099710;
			
			// aapt resource value: 0x7f06003f
			public const int com_facebook_loginview_logged_in_as = 2131099711;
			
			// aapt resource value: 0x7f060040
			public const int com_facebook_loginview_logged_in_using_facebook = 2131099712;
			
			// aapt resource value: 0x7f060041
			public const int com_facebook_send_button_text = 2131099713;
			
			// aapt resource value: 0x7f060042
			public const int com_facebook_share_button_text = 2131099714;
			
			// aapt resource value: 0x7f060043
			public const int com_facebook_tooltip_default = 2131099715;
			
			// aapt resource value: 0x7f060004
			public const int common_android_wear_notification_needs_update_text = 2131099652;
			
			// aapt resource value: 0x7f060011
			public const int common_android_wear_update_text = 2131099665;
			
			// aapt resource value: 0x7f06000f
			public const int common_android_wear_update_title = 2131099663;
			
			// aapt resource value: 0x7f06001f
			public const int common_google_play_services_api_unavailable_text = 2131099679;
			
			// aapt resource value: 0x7f06000d
			public const int common_google_play_services_enable_button = 2131099661;
			
			// aapt resource value: 0x7f06000c
			public const int common_google_play_services_enable_text = 2131099660;
			
			// aapt resource value: 0x7f06000b
			public const int common_google_play_services_enable_title = 2131099659;
			
			// aapt resource value: 0x7f060006
			public const int common_google_play_services_error_notification_requested_by_msg = 2131099654;
			
			// aapt resource value: 0x7f06000a
			public const int common_google_play_services_install_button = 2131099658;
			
			// aapt resource value: 0x7f060008
			public const int common_google_play_services_install_text_phone = 2131099656;
			
			// aapt resource value: 0x7f060009
			public const int common_google_play_services_install_text_tablet = 2131099657;
			
			// aapt resource value: 0x7f060007
			public const int common_google_play_services_install_title = 2131099655;
			
			// aapt resource value: 0x7f060017
			public const int common_google_play_services_invalid_account_text = 2131099671;
			
			// aapt resource value: 0x7f060016
			public const int common_google_play_services_invalid_account_title = 2131099670;
			
			// aapt resource value: 0x7f060005
			public const int common_google_play_services_needs_enabling_title = 2131099653;
			
			// aapt resource value: 0x7f060015
			public const int common_google_play_services_network_error_text = 2131099669;
			
			// aapt resource value: 0x7f060014
			public const int common_google_play_services_network_error_title = 2131099668;
			
			// aapt resource value: 0x7f060003
			public const int common_google_play_services_notification_needs_update_title = 2131099651;
			
			// aapt resource value: 0x7f060002
			public const int common_google_play_services_notification_ticker = 2131099650;
			
			// aapt resource value: 0x7f060021
			public const int common_google_play_services_sign_in_failed_text = 2131099681;
			
			// aapt resource value: 0x7f060020
			public const int common_google_play_services_sign_in_failed_title = 2131099680;
			
			// aapt resource value: 0x7f060018
			public const int common_google_play_services_unknown_issue = 2131099672;
			
			// aapt resource value: 0x7f06001a
			public const int common_google_play_services_unsupported_text = 2131099674;
			
			// aapt resource value: 0x7f060019
			public const int common_google_play_services_unsupported_title = 2131099673;
			
			// aapt resource value: 0x7f06001b
			public const int common_google_play_services_update_button = 2131099675;
			
			// aapt resource value: 0x7f060010
			public const int common_google_play_services_update_text = 2131099664;
			
			// aapt resource value: 0x7f06000e
			public const int common_google_play_services_update_title = 2131099662;
			
			// aapt resource value: 0x7f060013
			public const int common_google_play_services_updating_text = 2131099667;
			
			// aapt resource value: 0x7f060012
			public const int common_google_play_services_updating_title = 2131099666;
			
			// aapt resource value: 0x7f06001e
			public const int common_open_on_phone = 2131099678;
			
			// aapt resource value: 0x7f06001c
			public const int common_signin_button_text = 2131099676;
			
			// aapt resource value: 0x7f06001d
			public const int common_signin_button_text_long = 2131099677;
			
			// aapt resource value: 0x7f060052
			public const int date = 2131099730;
			
			// aapt resource value: 0x7f060053
			public const int delete = 2131099731;
			
			// aapt resource value: 0x7f060054
			public const int feedback_icon = 2131099732;
			
			// aapt resource value: 0x7f060055
			public const int feedback_title = 2131099733;
			
			// aapt resource value: 0x7f060056
			public const int hello = 2131099734;
			
			// aapt resource value: 0x7f060057
			public const int hello_world = 2131099735;
			
			// aapt resource value: 0x7f060058
			public const int inapp_string = 2131099736;
			
			// aapt resource value: 0x7f060059
			public const int inbox_icon = 2131099737;
			
			// aapt resource value: 0x7f06005a
			public const int inbox_title = 2131099738;
			
			// aapt resource value: 0x7f06005b
			public const int mark_as_read = 2131099739;
			
			// aapt resource value: 0x7f06005c
			public const int message_content = 2131099740;
			
			// aapt resource value: 0x7f06005d
			public const int message_title = 2131099741;
			
			// aapt resource value: 0x7f060044
			public const int messenger_send_button_text = 2131099716;
			
			// aapt resource value: 0x7f06005e
			public const int more_apps_icon = 2131099742;
			
			// aapt resource value: 0x7f06005f
			public const int more_apps_title = 2131099743;
			
			// aapt resource value: 0x7f060060
			public const int no_messages_yet = 2131099744;
			
			// aapt resource value: 0x7f060061
			public const int oops_icon = 2131099745;
			
			// aapt resource value: 0x7f060062
			public const int oops_logo = 2131099746;
			
			// aapt resource value: 0x7f060063
			public const int oops_message = 2131099747;
			
			// aapt resource value: 0x7f060064
			public const int open_feedback = 2131099748;
			
			// aapt resource value: 0x7f060065
			public const int open_inbox = 2131099749;
			
			// aapt resource value: 0x7f060066
			public const int open_more_apps = 2131099750;
			
			// aapt resource value: 0x7f060067
			public const int optout_string = 2131099751;
			
			// aapt resource value: 0x7f060068
			public const int pop_up_badge = 2131099752;
			
			// aapt resource value: 0x7f060069
			public const int powered_by = 2131099753;
			
			// aapt resource value: 0x7f06006a
			public const int ptr_last_updated = 2131099754;
			
			// aapt resource value: 0x7f06006b
			public const int ptr_pull_to_refresh = 2131099755;
			
			// aapt resource value: 0x7f06006c
			public const int ptr_refreshing = 2131099756;
			
			// aapt resource value: 0x7f06006d
			public const int ptr_release_to_refresh = 2131099757;
			
			// aapt resource value: 0x7f06006e
			public const int pull_to_refresh_pull_label = 2131099758;
			
			// aapt resource value: 0x7f06006f
			public const int pull_to_refresh_refreshing_label = 2131099759;
			
			// aapt resource value: 0x7f060070
			public const int pull_to_refresh_release_label = 2131099760;
			
			// aapt resource value: 0x7f060071
			public const int pull_to_refresh_tap_label = 2131099761;
			
			// aapt resource value: 0x7f060072
			public const int separator = 2131099762;
			
			// aapt resource value: 0x7f060033
			public const int status_bar_notification_info_overflow = 2131099699;
			
			// aapt resource value: 0x7f060073
			public const int tags_string = 2131099763;
			
			// aapt resource value: 0x7f060074
			public const int title_activity_main = 2131099764;
			
			// aapt resource value: 0x7f060075
			public const int url = 2131099765;
			
			// aapt resource value: 0x7f060076
			public const int yahoo = 2131099766;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
