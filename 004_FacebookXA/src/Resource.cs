#pragma warning disable 1591

namespace Facebook.XA
{
    /// <summary>
    /// Resource IDs generated at build time. Edits here are overwritten by the next build.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource
    {
        
        /// <summary>
        /// UpdateIdValues lets the runtime rewrite these fields with the application's final IDs,
        /// so code must read the fields at run time and not copy the literal values.
        /// </summary>
        static Resource()
        {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        /// <summary>
        /// Custom attribute IDs used by the SDK views declared in XML.
        /// </summary>
        public class Attribute
        {
            
            // aapt resource value: 0x7f010004
            public static int com_facebook_auxiliary_view_position = 2130771972;
            
            // aapt resource value: 0x7f010006
            public static int com_facebook_confirm_logout = 2130771974;
            
            // aapt resource value: 0x7f010000
            public static int com_facebook_foreground_color = 2130771968;
            
            // aapt resource value: 0x7f010005
            public static int com_facebook_horizontal_alignment = 2130771973;
            
            // aapt resource value: 0x7f01000b
            public static int com_facebook_is_cropped = 2130771979;
            
            // aapt resource value: 0x7f010007
            public static int com_facebook_login_text = 2130771975;
            
            // aapt resource value: 0x7f010008
            public static int com_facebook_logout_text = 2130771976;
            
            // aapt resource value: 0x7f010001
            public static int com_facebook_object_id = 2130771969;
            
            // aapt resource value: 0x7f010002
            public static int com_facebook_object_type = 2130771970;
            
            // aapt resource value: 0x7f01000a
            public static int com_facebook_preset_size = 2130771978;
            
            // aapt resource value: 0x7f010003
            public static int com_facebook_style = 2130771971;
            
            // aapt resource value: 0x7f010009
            public static int com_facebook_tooltip_mode = 2130771977;
            
            static Attribute()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute()
            {
            }
        }
        
        /// <summary>
        /// Color resource IDs used by the SDK's buttons and like views.
        /// </summary>
        public class Color
        {
            
            // aapt resource value: 0x7f050000
            public static int com_facebook_blue = 2131034112;
            
            // aapt resource value: 0x7f050001
            public static int com_facebook_button_background_color = 2131034113;
            
            // aapt resource value: 0x7f050002
            public static int com_facebook_button_background_color_disabled = 2131034114;
            
            // aapt resource value: 0x7f050003
            public static int com_facebook_button_background_color_pressed = 2131034115;
            
            // aapt resource value: 0x7f050004
            public static int com_facebook_button_like_background_color_selected = 2131034116;
            
            // aapt resource value: 0x7f050005
            public static int com_facebook_button_login_silver_background_color = 2131034117;
            
            // aapt resource value: 0x7f050006
            public static int com_facebook_button_login_silver_background_color_pressed = 2131034118;
            
            // aapt resource value: 0x7f050007
            public static int com_facebook_button_send_background_color = 2131034119;
            
            // aapt resource value: 0x7f050008
            public static int com_facebook_button_send_background_color_pressed = 2131034120;
            
            // aapt resource value: 0x7f050009
            public static int com_facebook_likeboxcountview_border_color = 2131034121;
            
            // aapt resource value: 0x7f05000a
            public static int com_facebook_likeboxcountview_text_color = 2131034122;
            
            // aapt resource value: 0x7f05000b
            public static int com_facebook_likeview_text_color = 2131034123;
            
            // aapt resource value: 0x7f05000c
            public static int com_facebook_share_button_text_color = 2131034124;
            
            static Color()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color()
            {
            }
        }
        
        /// <summary>
        /// Dimension resource IDs for SDK view sizes and padding.
        /// </summary>
        public class Dimension
        {
            
            // aapt resource value: 0x7f060000
            public static int com_facebook_likeboxcountview_border_radius = 2131099648;
            
            // aapt resource value: 0x7f060001
            public static int com_facebook_likeboxcountview_border_width = 2131099649;
            
            // aapt resource value: 0x7f060002
            public static int com_facebook_likeboxcountview_caret_height = 2131099650;
            
            // aapt resource value: 0x7f060003
            public static int com_facebook_likeboxcountview_caret_width = 2131099651;
            
            // aapt resource value: 0x7f060004
            public static int com_facebook_likeboxcountview_text_padding = 2131099652;
            
            // aapt resource value: 0x7f060005
            public static int com_facebook_likeboxcountview_text_size = 2131099653;
            
            // aapt resource value: 0x7f060006
            public static int com_facebook_likeview_edge_padding = 2131099654;
            
            // aapt resource value: 0x7f060007
            public static int com_facebook_likeview_internal_padding = 2131099655;
            
            // aapt resource value: 0x7f060008
            public static int com_facebook_likeview_text_size = 2131099656;
            
            // aapt resource value: 0x7f060009
            public static int com_facebook_profilepictureview_preset_size_large = 2131099657;
            
            // aapt resource value: 0x7f06000a
            public static int com_facebook_profilepictureview_preset_size_normal = 2131099658;
            
            // aapt resource value: 0x7f06000b
            public static int com_facebook_profilepictureview_preset_size_small = 2131099659;
            
            // aapt resource value: 0x7f06000c
            public static int com_facebook_share_button_compound_drawable_padding = 2131099660;
            
            // aapt resource value: 0x7f06000d
            public static int com_facebook_share_button_padding_bottom = 2131099661;
            
            // aapt resource value: 0x7f06000e
            public static int com_facebook_share_button_padding_left = 2131099662;
            
            // aapt resource value: 0x7f06000f
            public static int com_facebook_share_button_padding_right = 2131099663;
            
            // aapt resource value: 0x7f060010
            public static int com_facebook_share_button_padding_top = 2131099664;
            
            // aapt resource value: 0x7f060011
            public static int com_facebook_share_button_text_size = 2131099665;
            
            // aapt resource value: 0x7f060012
            public static int com_facebook_tooltip_horizontal_padding = 2131099666;
            
            static Dimension()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Dimension()
            {
            }
        }
        
        /// <summary>
        /// Drawable resource IDs for button backgrounds, icons and tooltips.
        /// </summary>
        public class Drawable
        {
            
            // aapt resource value: 0x7f020000
            public static int com_facebook_button_background = 2130837504;
            
            // aapt resource value: 0x7f020001
            public static int com_facebook_button_icon = 2130837505;
            
            // aapt resource value: 0x7f020002
            public static int com_facebook_button_like_background = 2130837506;
            
            // aapt resource value: 0x7f020003
            public static int com_facebook_button_like_icon_selected = 2130837507;
            
            // aapt resource value: 0x7f020004
            public static int com_facebook_button_login_silver_background = 2130837508;
            
            // aapt resource value: 0x7f020005
            public static int com_facebook_button_send_background = 2130837509;
            
            // aapt resource value: 0x7f020006
            public static int com_facebook_button_send_icon = 2130837510;
            
            // aapt resource value: 0x7f020007
            public static int com_facebook_close = 2130837511;
            
            // aapt resource value: 0x7f020008
            public static int com_facebook_profile_picture_blank_portrait = 2130837512;
            
            // aapt resource value: 0x7f020009
            public static int com_facebook_profile_picture_blank_square = 2130837513;
            
            // aapt resource value: 0x7f02000a
            public static int com_facebook_tooltip_black_background = 2130837514;
            
            // aapt resource value: 0x7f02000b
            public static int com_facebook_tooltip_black_bottomnub = 2130837515;
            
            // aapt resource value: 0x7f02000c
            public static int com_facebook_tooltip_black_topnub = 2130837516;
            
            // aapt resource value: 0x7f02000d
            public static int com_facebook_tooltip_black_xout = 2130837517;
            
            // aapt resource value: 0x7f02000e
            public static int com_facebook_tooltip_blue_background = 2130837518;
            
            // aapt resource value: 0x7f02000f
            public static int com_facebook_tooltip_blue_bottomnub = 2130837519;
            
            // aapt resource value: 0x7f020010
            public static int com_facebook_tooltip_blue_topnub = 2130837520;
            
            // aapt resource value: 0x7f020011
            public static int com_facebook_tooltip_blue_xout = 2130837521;
            
            // aapt resource value: 0x7f020012
            public static int messenger_bubble_large_blue = 2130837522;
            
            // aapt resource value: 0x7f020013
            public static int messenger_bubble_large_white = 2130837523;
            
            // aapt resource value: 0x7f020014
            public static int messenger_bubble_small_blue = 2130837524;
            
            // aapt resource value: 0x7f020015
            public static int messenger_bubble_small_white = 2130837525;
            
            // aapt resource value: 0x7f020016
            public static int messenger_button_blue_bg_round = 2130837526;
            
            // aapt resource value: 0x7f020017
            public static int messenger_button_blue_bg_selector = 2130837527;
            
            // aapt resource value: 0x7f020018
            public static int messenger_button_send_round_shadow = 2130837528;
            
            // aapt resource value: 0x7f020019
            public static int messenger_button_white_bg_round = 2130837529;
            
            // aapt resource value: 0x7f02001a
            public static int messenger_button_white_bg_selector = 2130837530;
            
            static Drawable()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable()
            {
            }
        }
        
        /// <summary>
        /// View and enum-value IDs referenced by the SDK layouts and attributes.
        /// </summary>
        public class Id
        {
            
            // aapt resource value: 0x7f08000c
            public static int automatic = 2131230732;
            
            // aapt resource value: 0x7f080006
            public static int bottom = 2131230726;
            
            // aapt resource value: 0x7f080003
            public static int box_count = 2131230723;
            
            // aapt resource value: 0x7f080004
            public static int button = 2131230724;
            
            // aapt resource value: 0x7f080009
            public static int center = 2131230729;
            
            // aapt resource value: 0x7f080014
            public static int com_facebook_body_frame = 2131230740;
            
            // aapt resource value: 0x7f080016
            public static int com_facebook_button_xout = 2131230742;
            
            // aapt resource value: 0x7f080012
            public static int com_facebook_fragment_container = 2131230738;
            
            // aapt resource value: 0x7f080013
            public static int com_facebook_login_activity_progress_bar = 2131230739;
            
            // aapt resource value: 0x7f080018
            public static int com_facebook_tooltip_bubble_view_bottom_pointer = 2131230744;
            
            // aapt resource value: 0x7f080017
            public static int com_facebook_tooltip_bubble_view_text_body = 2131230743;
            
            // aapt resource value: 0x7f080015
            public static int com_facebook_tooltip_bubble_view_top_pointer = 2131230741;
            
            // aapt resource value: 0x7f08000d
            public static int display_always = 2131230733;
            
            // aapt resource value: 0x7f080007
            public static int inline = 2131230727;
            
            // aapt resource value: 0x7f08000f
            public static int large = 2131230735;
            
            // aapt resource value: 0x7f08000a
            public static int left = 2131230730;
            
            // aapt resource value: 0x7f080019
            public static int messenger_send_button = 2131230745;
            
            // aapt resource value: 0x7f08000e
            public static int never_display = 2131230734;
            
            // aapt resource value: 0x7f080010
            public static int normal = 2131230736;
            
            // aapt resource value: 0x7f080000
            public static int open_graph = 2131230720;
            
            // aapt resource value: 0x7f080001
            public static int page = 2131230721;
            
            // aapt resource value: 0x7f08000b
            public static int right = 2131230731;
            
            // aapt resource value: 0x7f080011
            public static int small = 2131230737;
            
            // aapt resource value: 0x7f080005
            public static int standard = 2131230725;
            
            // aapt resource value: 0x7f080008
            public static int top = 2131230728;
            
            // aapt resource value: 0x7f080002
            public static int unknown = 2131230722;
            
            static Id()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id()
            {
            }
        }
        
        /// <summary>
        /// Layout resource IDs for the SDK activity, fragment and buttons.
        /// </summary>
        public class Layout
        {
            
            // aapt resource value: 0x7f030000
            public static int com_facebook_activity_layout = 2130903040;
            
            // aapt resource value: 0x7f030001
            public static int com_facebook_login_fragment = 2130903041;
            
            // aapt resource value: 0x7f030002
            public static int com_facebook_tooltip_bubble = 2130903042;
            
            // aapt resource value: 0x7f030003
            public static int messenger_button_send_blue_large = 2130903043;
            
            // aapt resource value: 0x7f030004
            public static int messenger_button_send_blue_round = 2130903044;
            
            // aapt resource value: 0x7f030005
            public static int messenger_button_send_blue_small = 2130903045;
            
            // aapt resource value: 0x7f030006
            public static int messenger_button_send_white_large = 2130903046;
            
            // aapt resource value: 0x7f030007
            public static int messenger_button_send_white_round = 2130903047;
            
            // aapt resource value: 0x7f030008
            public static int messenger_button_send_white_small = 2130903048;
            
            static Layout()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout()
            {
            }
        }
        
        /// <summary>
        /// String resource IDs for the SDK's user-facing text.
        /// </summary>
        public class String
        {
            
            // aapt resource value: 0x7f040012
            public static int ApplicationName = 2130968594;
            
            // aapt resource value: 0x7f040011
            public static int Hello = 2130968593;
            
            // aapt resource value: 0x7f040000
            public static int com_facebook_image_download_unknown_error = 2130968576;
            
            // aapt resource value: 0x7f040001
            public static int com_facebook_internet_permission_error_message = 2130968577;
            
            // aapt resource value: 0x7f040002
            public static int com_facebook_internet_permission_error_title = 2130968578;
            
            // aapt resource value: 0x7f040003
            public static int com_facebook_like_button_liked = 2130968579;
            
            // aapt resource value: 0x7f040004
            public static int com_facebook_like_button_not_liked = 2130968580;
            
            // aapt resource value: 0x7f040005
            public static int com_facebook_loading = 2130968581;
            
            // aapt resource value: 0x7f040006
            public static int com_facebook_loginview_cancel_action = 2130968582;
            
            // aapt resource value: 0x7f040007
            public static int com_facebook_loginview_log_in_button = 2130968583;
            
            // aapt resource value: 0x7f040008
            public static int com_facebook_loginview_log_in_button_long = 2130968584;
            
            // aapt resource value: 0x7f040009
            public static int com_facebook_loginview_log_out_action = 2130968585;
            
            // aapt resource value: 0x7f04000a
            public static int com_facebook_loginview_log_out_button = 2130968586;
            
            // aapt resource value: 0x7f04000b
            public static int com_facebook_loginview_logged_in_as = 2130968587;
            
            // aapt resource value: 0x7f04000c
            public static int com_facebook_loginview_logged_in_using_facebook = 2130968588;
            
            // aapt resource value: 0x7f04000d
            public static int com_facebook_send_button_text = 2130968589;
            
            // aapt resource value: 0x7f04000e
            public static int com_facebook_share_button_text = 2130968590;
            
            // aapt resource value: 0x7f04000f
            public static int com_facebook_tooltip_default = 2130968591;
            
            // aapt resource value: 0x7f040010
            public static int messenger_send_button_text = 2130968592;
            
            static String()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String()
            {
            }
        }
        
        /// <summary>
        /// Style resource IDs applied to the SDK buttons and tooltip text.
        /// </summary>
        public class Style
        {
            
            // aapt resource value: 0x7f070000
            public static int MessengerButton = 2131165184;
            
            // aapt resource value: 0x7f070001
            public static int MessengerButton_Blue = 2131165185;
            
            // aapt resource value: 0x7f070002
            public static int MessengerButton_Blue_Large = 2131165186;
            
            // aapt resource value: 0x7f070003
            public static int MessengerButton_Blue_Small = 2131165187;
            
            // aapt resource value: 0x7f070004
            public static int MessengerButton_White = 2131165188;
            
            // aapt resource value: 0x7f070005
            public static int MessengerButton_White_Large = 2131165189;
            
            // aapt resource value: 0x7f070006
            public static int MessengerButton_White_Small = 2131165190;
            
            // aapt resource value: 0x7f070007
            public static int MessengerButtonText = 2131165191;
            
            // aapt resource value: 0x7f070008
            public static int MessengerButtonText_Blue = 2131165192;
            
            // aapt resource value: 0x7f070009
            public static int MessengerButtonText_Blue_Large = 2131165193;
            
            // aapt resource value: 0x7f07000a
            public static int MessengerButtonText_Blue_Small = 2131165194;
            
            // aapt resource value: 0x7f07000b
            public static int MessengerButtonText_White = 2131165195;
            
            // aapt resource value: 0x7f07000c
            public static int MessengerButtonText_White_Large = 2131165196;
            
            // aapt resource value: 0x7f07000d
            public static int MessengerButtonText_White_Small = 2131165197;
            
            // aapt resource value: 0x7f07000e
            public static int com_facebook_button = 2131165198;
            
            // aapt resource value: 0x7f07000f
            public static int com_facebook_button_like = 2131165199;
            
            // aapt resource value: 0x7f070010
            public static int com_facebook_button_send = 2131165200;
            
            // aapt resource value: 0x7f070011
            public static int com_facebook_button_share = 2131165201;
            
            // aapt resource value: 0x7f070012
            public static int com_facebook_loginview_default_style = 2131165202;
            
            // aapt resource value: 0x7f070013
            public static int com_facebook_loginview_silver_style = 2131165203;
            
            // aapt resource value: 0x7f070014
            public static int tooltip_bubble_text = 2131165204;
            
            static Style()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style()
            {
            }
        }
        
        /// <summary>
        /// Attribute arrays for obtaining styled attributes. Each index constant gives the position
        /// of its attribute within the matching array, so the arrays and indexes must change
        /// together.
        /// </summary>
        public class Styleable
        {
            
            // aapt resource value: { 0x7f010000,0x7f010001,0x7f010002,0x7f010003,0x7f010004,0x7f010005 }
            public static int[] com_facebook_like_view = new int[] {
                    2130771968,
                    2130771969,
                    2130771970,
                    2130771971,
                    2130771972,
                    2130771973};
            
            // aapt resource value: 4
            public static int com_facebook_like_view_com_facebook_auxiliary_view_position = 4;
            
            // aapt resource value: 0
            public static int com_facebook_like_view_com_facebook_foreground_color = 0;
            
            // aapt resource value: 5
            public static int com_facebook_like_view_com_facebook_horizontal_alignment = 5;
            
            // aapt resource value: 1
            public static int com_facebook_like_view_com_facebook_object_id = 1;
            
            // aapt resource value: 2
            public static int com_facebook_like_view_com_facebook_object_type = 2;
            
            // aapt resource value: 3
            public static int com_facebook_like_view_com_facebook_style = 3;
            
            // aapt resource value: { 0x7f010006,0x7f010007,0x7f010008,0x7f010009 }
            public static int[] com_facebook_login_view = new int[] {
                    2130771974,
                    2130771975,
                    2130771976,
                    2130771977};
            
            // aapt resource value: 0
            public static int com_facebook_login_view_com_facebook_confirm_logout = 0;
            
            // aapt resource value: 1
            public static int com_facebook_login_view_com_facebook_login_text = 1;
            
            // aapt resource value: 2
            public static int com_facebook_login_view_com_facebook_logout_text = 2;
            
            // aapt resource value: 3
            public static int com_facebook_login_view_com_facebook_tooltip_mode = 3;
            
            // aapt resource value: { 0x7f01000a,0x7f01000b }
            public static int[] com_facebook_profile_picture_view = new int[] {
                    2130771978,
                    2130771979};
            
            // aapt resource value: 1
            public static int com_facebook_profile_picture_view_com_facebook_is_cropped = 1;
            
            // aapt resource value: 0
            public static int com_facebook_profile_picture_view_com_facebook_preset_size = 0;
            
            /// <summary>
            /// The arrays are updated here as well, so the index constants keep pointing at the
            /// right entries.
            /// </summary>
            static Styleable()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Styleable()
            {
            }
        }
    }
}
#pragma warning restore 1591
