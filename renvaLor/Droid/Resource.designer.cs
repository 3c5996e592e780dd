#pragma warning disable 1591

namespace renvaLor.Droid {
	
	
	/// <summary>
	///  Reflection based replacements for Java-Style resource identifiers
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		public partial class Animation {
			/// <summary>Animation resource identifier</summary>
			public const int slide_left_in = 2130968576;
			
			/// <summary>Animation resource identifier</summary>
			public const int slide_left_out = 2130968577;
			
			/// <summary>Animation resource identifier</summary>
			public const int slide_right_in = 2130968578;
			
			/// <summary>Animation resource identifier</summary>
			public const int slide_right_out = 2130968579;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public partial class Attribute {
			
			// aapt generated the following resources for FacebookSDK
			
			/// <summary>Attribute resource identifier</summary>
			public const int confirm_logout = 2130771980;
			
			/// <summary>Attribute resource identifier</summary>
			public const int done_button_background = 2130771974;
			
			/// <summary>Attribute resource identifier</summary>
			public const int done_button_text = 2130771972;
			
			/// <summary>Attribute resource identifier</summary>
			public const int extra_fields = 2130771969;
			
			/// <summary>Attribute resource identifier</summary>
			public const int fetch_user_info = 2130771981;
			
			/// <summary>Attribute resource identifier</summary>
			public const int is_cropped = 2130771985;
			
			/// <summary>Attribute resource identifier</summary>
			public const int login_text = 2130771982;
			
			/// <summary>Attribute resource identifier</summary>
			public const int logout_text = 2130771983;
			
			/// <summary>Attribute resource identifier</summary>
			public const int multi_select = 2130771975;
			
			/// <summary>Attribute resource identifier</summary>
			public const int preset_size = 2130771984;
			
			/// <summary>Attribute resource identifier</summary>
			public const int radius_in_meters = 2130771976;
			
			/// <summary>Attribute resource identifier</summary>
			public const int results_limit = 2130771977;
			
			/// <summary>Attribute resource identifier</summary>
			public const int search_text = 2130771978;
			
			/// <summary>Attribute resource identifier</summary>
			public const int show_pictures = 2130771968;
			
			/// <summary>Attribute resource identifier</summary>
			public const int show_search_box = 2130771979;
			
			/// <summary>Attribute resource identifier</summary>
			public const int show_title_bar = 2130771970;
			
			/// <summary>Attribute resource identifier</summary>
			public const int title_bar_background = 2130771973;
			
			/// <summary>Attribute resource identifier</summary>
			public const int title_text = 2130771971;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Color {
			
			// aapt generated the following resources for FacebookSDK
			
			/// <summary>Color resource identifier</summary>
			public const int com_facebook_blue = 2131165184;
			
			/// <summary>Color resource identifier</summary>
			public const int com_facebook_loginview_text_color = 2131165188;
			
			/// <summary>Color resource identifier</summary>
			public const int com_facebook_usersettingsfragment_connected_shadow_color = 2131165186;
			
			/// <summary>Color resource identifier</summary>
			public const int com_facebook_usersettingsfragment_connected_text_color = 2131165185;
			
			/// <summary>Color resource identifier</summary>
			public const int com_facebook_usersettingsfragment_not_connected_text_color = 2131165187;
			
			/// <summary>Color resource identifier</summary>
			public const int data = 2131165189;
			
			/// <summary>Color resource identifier</summary>
			public const int selectorcolor = 2131165191;
			
			/// <summary>Color resource identifier</summary>
			public const int title = 2131165190;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Dimension {
			
			// aapt generated the following resources for FacebookSDK
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_loginview_height = 2131230727;
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_loginview_padding_bottom = 2131230725;
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_loginview_padding_left = 2131230722;
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_loginview_padding_right = 2131230723;
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_loginview_padding_top = 2131230724;
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_loginview_text_size = 2131230728;
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_loginview_width = 2131230726;
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_profilepictureview_preset_size_large = 2131230731;
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_profilepictureview_preset_size_normal = 2131230730;
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_profilepictureview_preset_size_small = 2131230729;
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_usersettingsfragment_profile_picture_height = 2131230721;
			
			/// <summary>Dimension resource identifier</summary>
			public const int com_facebook_usersettingsfragment_profile_picture_width = 2131230720;
			
			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public partial class Drawable {
			
			/// <summary>Drawable resource identifier</summary>
			public const int boolean_off = 2130837504;
			
			/// <summary>Drawable resource identifier</summary>
			public const int boolean_on = 2130837505;
			
			/// <summary>Drawable resource identifier</summary>
			public const int btn_toggle = 2130837506;
			
			/// <summary>Drawable resource identifier</summary>
			public const int btn_toggle_bg = 2130837507;
			
			// aapt generated the following resources for FacebookSDK
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_button_check = 2130837508;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_button_check_off = 2130837509;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_button_check_on = 2130837510;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_button_grey_focused = 2130837511;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_button_grey_normal = 2130837512;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_button_grey_pressed = 2130837513;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_close = 2130837514;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_icon = 2130837515;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_list_divider = 2130837516;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_list_section_header_background = 2130837517;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_loginbutton_blue = 2130837518;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_loginbutton_blue_focused = 2130837519;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_loginbutton_blue_normal = 2130837520;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_loginbutton_blue_pressed = 2130837521;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_loginbutton_silver = 2130837522;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_logo = 2130837523;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_picker_item_background = 2130837524;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_picker_list_focused = 2130837525;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_picker_list_longpressed = 2130837526;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_picker_list_pressed = 2130837527;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_picker_list_selector = 2130837528;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_picker_list_selector_background_transition = 2130837529;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_picker_list_selector_disabled = 2130837530;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_picker_top_button = 2130837531;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_place_default_icon = 2130837532;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_profile_default_icon = 2130837533;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_profile_picture_blank_portrait = 2130837534;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_profile_picture_blank_square = 2130837535;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_top_background = 2130837536;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_top_button = 2130837537;
			
			/// <summary>Drawable resource identifier</summary>
			public const int com_facebook_usersettingsfragment_background_gradient = 2130837538;
			
			/// <summary>Drawable resource identifier</summary>
			public const int dialog_disclosure = 2130837539;
			
			/// <summary>Drawable resource identifier</summary>
			public const int dialog_divider = 2130837540;
			
			/// <summary>Drawable resource identifier</summary>
			public const int dialog_expander_ic_minimized = 2130837541;
			
			/// <summary>Drawable resource identifier</summary>
			public const int empty = 2130837542;
			
			/// <summary>Drawable resource identifier</summary>
			public const int ic_pulltorefresh_arrow = 2130837543;
			
			/// <summary>Drawable resource identifier</summary>
			public const int Icon = 2130837544;
			
			/// <summary>Drawable resource identifier</summary>
			public const int rounded_corners = 2130837545;
			
			/// <summary>Drawable resource identifier</summary>
			public const int selector = 2130837546;
			
			/// <summary>Drawable resource identifier</summary>
			public const int splash = 2130837547;
			
			/// <summary>Drawable resource identifier</summary>
			public const int wait = 2130837548;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			/// <summary>Id resource</summary>
			public const int account_btncreate = 2131034135;
			
			/// <summary>Id resource</summary>
			public const int account_btnlogin = 2131034122;
			
			/// <summary>Id resource</summary>
			public const int account_btnreset = 2131034123;
			
			/// <summary>Id resource</summary>
			public const int account_city = 2131034134;
			
			/// <summary>Id resource</summary>
			public const int account_country = 2131034132;
			
			/// <summary>Id resource</summary>
			public const int account_email = 2131034130;
			
			/// <summary>Id resource</summary>
			public const int account_full = 2131034128;
			
			/// <summary>Id resource</summary>
			public const int account_label1 = 2131034117;
			
			/// <summary>Id resource</summary>
			public const int account_label2 = 2131034124;
			
			/// <summary>Id resource</summary>
			public const int account_lbcity = 2131034133;
			
			/// <summary>Id resource</summary>
			public const int account_lbcountry = 2131034131;
			
			/// <summary>Id resource</summary>
			public const int account_lbemail = 2131034129;
			
			/// <summary>Id resource</summary>
			public const int account_lbfull = 2131034127;
			
			/// <summary>Id resource</summary>
			public const int account_lblogin = 2131034118;
			
			/// <summary>Id resource</summary>
			public const int account_lbnick = 2131034125;
			
			/// <summary>Id resource</summary>
			public const int account_lbpassword = 2131034120;
			
			/// <summary>Id resource</summary>
			public const int account_login = 2131034119;
			
			/// <summary>Id resource</summary>
			public const int account_nick = 2131034126;
			
			/// <summary>Id resource</summary>
			public const int account_password = 2131034121;
			
			/// <summary>Id resource</summary>
			public const int account_scroll = 2131034115;
			
			/// <summary>Id resource</summary>
			public const int alert_dialog_edit = 2131034136;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_login_activity_progress_bar = 2131034139;
			
			// aapt generated the following resources for FacebookSDK
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_activity_circle = 2131034138;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_checkbox = 2131034141;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_checkbox_stub = 2131034145;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_divider = 2131034149;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_done_button = 2131034148;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_image = 2131034142;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_list_section_header = 2131034146;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_list_view = 2131034137;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_profile_pic_stub = 2131034143;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_row_activity_circle = 2131034140;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_title = 2131034144;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_title_bar = 2131034151;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_title_bar_stub = 2131034150;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_picker_top_bar = 2131034147;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_placepickerfragment_search_box_stub = 2131034152;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_usersettingsfragment_login_button = 2131034157;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_usersettingsfragment_logo_image = 2131034155;
			
			/// <summary>Id resource</summary>
			public const int com_facebook_usersettingsfragment_profile_name = 2131034156;
			
			/// <summary>Id resource</summary>
			public const int dialog_BoolField = 2131034162;
			
			/// <summary>Id resource</summary>
			public const int dialog_Button = 2131034165;
			
			/// <summary>Id resource</summary>
			public const int dialog_ImageLeft = 2131034167;
			
			/// <summary>Id resource</summary>
			public const int dialog_ImageRight = 2131034169;
			
			/// <summary>Id resource</summary>
			public const int dialog_LabelField = 2131034163;
			
			/// <summary>Id resource</summary>
			public const int dialog_LabelSubtextField = 2131034164;
			
			/// <summary>Id resource</summary>
			public const int dialog_Panel = 2131034170;
			
			/// <summary>Id resource</summary>
			public const int dialog_RadioButtonList = 2131034172;
			
			/// <summary>Id resource</summary>
			public const int dialog_SliderField = 2131034168;
			
			/// <summary>Id resource</summary>
			public const int dialog_Spinner = 2131034173;
			
			/// <summary>Id resource</summary>
			public const int dialog_ValueField = 2131034166;
			
			/// <summary>Id resource</summary>
			public const int dialog_accesory = 2131034171;
			
			/// <summary>Id resource</summary>
			public const int flipper = 2131034176;
			
			/// <summary>Id resource</summary>
			public const int large = 2131034114;
			
			/// <summary>Id resource</summary>
			public const int listitem_icon = 2131034158;
			
			/// <summary>Id resource</summary>
			public const int listitem_text = 2131034160;
			
			/// <summary>Id resource</summary>
			public const int listitem_text1 = 2131034161;
			
			/// <summary>Id resource</summary>
			public const int listitem_title = 2131034159;
			
			/// <summary>Id resource</summary>
			public const int normal = 2131034113;
			
			/// <summary>Id resource</summary>
			public const int photo_one = 2131034178;
			
			/// <summary>Id resource</summary>
			public const int photo_two = 2131034179;
			
			/// <summary>Id resource</summary>
			public const int photo_zero = 2131034177;
			
			/// <summary>Id resource</summary>
			public const int picker_subtitle = 2131034154;
			
			/// <summary>Id resource</summary>
			public const int pull_to_refresh_footer = 2131034180;
			
			/// <summary>Id resource</summary>
			public const int pull_to_refresh_header = 2131034181;
			
			/// <summary>Id resource</summary>
			public const int pull_to_refresh_image = 2131034183;
			
			/// <summary>Id resource</summary>
			public const int pull_to_refresh_progress = 2131034182;
			
			/// <summary>Id resource</summary>
			public const int pull_to_refresh_text = 2131034184;
			
			/// <summary>Id resource</summary>
			public const int pull_to_refresh_updated_at = 2131034185;
			
			/// <summary>Id resource</summary>
			public const int relative_base = 2131034189;
			
			/// <summary>Id resource</summary>
			public const int relative_base_container = 2131034187;
			
			/// <summary>Id resource</summary>
			public const int relative_base_navbar = 2131034188;
			
			/// <summary>Id resource</summary>
			public const int relative_base_top = 2131034186;
			
			/// <summary>Id resource</summary>
			public const int relative_dialogbase = 2131034193;
			
			/// <summary>Id resource</summary>
			public const int relative_dialogbase_container = 2131034191;
			
			/// <summary>Id resource</summary>
			public const int relative_dialogbase_navbar = 2131034192;
			
			/// <summary>Id resource</summary>
			public const int relative_dialogbase_top = 2131034190;
			
			/// <summary>Id resource</summary>
			public const int search_box = 2131034153;
			
			/// <summary>Id resource</summary>
			public const int selectcontainers_table1 = 2131034116;
			
			/// <summary>Id resource</summary>
			public const int small = 2131034112;
			
			/// <summary>Id resource</summary>
			public const int text1 = 2131034174;
			
			/// <summary>Id resource</summary>
			public const int text2 = 2131034175;
			
			/// <summary>Id resource</summary>
			public const int vote_info1 = 2131034195;
			
			/// <summary>Id resource</summary>
			public const int votelist_gridview = 2131034194;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			/// <summary>Layout resource identifier</summary>
			public const int Account = 2130903040;
			
			/// <summary>Layout resource identifier</summary>
			public const int alert_dialog_text_entry = 2130903041;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_friendpickerfragment = 2130903042;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_login_activity_layout = 2130903043;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_picker_activity_circle_row = 2130903044;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_picker_checkbox = 2130903045;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_picker_image = 2130903046;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_picker_list_row = 2130903047;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_picker_list_section_header = 2130903048;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_picker_search_box = 2130903049;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_picker_title_bar = 2130903050;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_picker_title_bar_stub = 2130903051;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_placepickerfragment = 2130903052;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_placepickerfragment_list_row = 2130903053;
			
			/// <summary>Layout resource identifier</summary>
			public const int com_facebook_usersettingsfragment = 2130903054;
			
			/// <summary>Layout resource identifier</summary>
			public const int ContestList = 2130903055;
			
			/// <summary>Layout resource identifier</summary>
			public const int ContestListItem = 2130903056;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_boolfieldleft = 2130903057;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_boolfieldright = 2130903058;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_boolfieldsubleft = 2130903059;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_boolfieldsubright = 2130903060;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_button = 2130903061;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_datefield = 2130903062;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_fieldsetlabel = 2130903063;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_floatimage = 2130903064;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_labelfieldbelow = 2130903065;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_labelfieldright = 2130903066;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_multiline_labelfieldbelow = 2130903067;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_onofffieldright = 2130903068;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_panel = 2130903069;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_root = 2130903070;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_selectlist = 2130903071;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_selectlistfield = 2130903072;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_separator = 2130903073;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_textarea = 2130903074;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_textfieldbelow = 2130903075;
			
			/// <summary>Layout resource identifier</summary>
			public const int dialog_textfieldright = 2130903076;
			
			/// <summary>Layout resource identifier</summary>
			public const int ListItem = 2130903077;
			
			/// <summary>Layout resource identifier</summary>
			public const int Photo = 2130903078;
			
			/// <summary>Layout resource identifier</summary>
			public const int pull_to_refresh_footer = 2130903079;
			
			/// <summary>Layout resource identifier</summary>
			public const int pull_to_refresh_header = 2130903080;
			
			/// <summary>Layout resource identifier</summary>
			public const int relative_base = 2130903081;
			
			/// <summary>Layout resource identifier</summary>
			public const int relative_dialogbase = 2130903082;
			
			/// <summary>Layout resource identifier</summary>
			public const int VoteList = 2130903083;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class String {
			
			/// <summary>String resource</summary>
			public const int app_name = 2131099673;
			
			// aapt generated the following resources for FacebookSDK
			
			/// <summary>String resource</summary>
			public const int com_facebook_choose_friends = 2131099663;
			
			/// <summary>String resource</summary>
			public const int com_facebook_dialogloginactivity_ok_button = 2131099648;
			
			/// <summary>String resource</summary>
			public const int com_facebook_internet_permission_error_message = 2131099667;
			
			/// <summary>String resource</summary>
			public const int com_facebook_internet_permission_error_title = 2131099666;
			
			/// <summary>String resource</summary>
			public const int com_facebook_loading = 2131099665;
			
			/// <summary>String resource</summary>
			public const int com_facebook_loginview_cancel_action = 2131099654;
			
			/// <summary>String resource</summary>
			public const int com_facebook_loginview_log_in_button = 2131099650;
			
			/// <summary>String resource</summary>
			public const int com_facebook_loginview_log_out_action = 2131099653;
			
			/// <summary>String resource</summary>
			public const int com_facebook_loginview_log_out_button = 2131099649;
			
			/// <summary>String resource</summary>
			public const int com_facebook_loginview_logged_in_as = 2131099651;
			
			/// <summary>String resource</summary>
			public const int com_facebook_loginview_logged_in_using_facebook = 2131099652;
			
			/// <summary>String resource</summary>
			public const int com_facebook_logo_content_description = 2131099655;
			
			/// <summary>String resource</summary>
			public const int com_facebook_nearby = 2131099664;
			
			/// <summary>String resource</summary>
			public const int com_facebook_picker_done_button_text = 2131099662;
			
			/// <summary>String resource</summary>
			public const int com_facebook_placepicker_subtitle_catetory_only_format = 2131099660;
			
			/// <summary>String resource</summary>
			public const int com_facebook_placepicker_subtitle_format = 2131099659;
			
			/// <summary>String resource</summary>
			public const int com_facebook_placepicker_subtitle_were_here_only_format = 2131099661;
			
			/// <summary>String resource</summary>
			public const int com_facebook_requesterror_password_changed = 2131099670;
			
			/// <summary>String resource</summary>
			public const int com_facebook_requesterror_permissions = 2131099672;
			
			/// <summary>String resource</summary>
			public const int com_facebook_requesterror_reconnect = 2131099671;
			
			/// <summary>String resource</summary>
			public const int com_facebook_requesterror_relogin = 2131099669;
			
			/// <summary>String resource</summary>
			public const int com_facebook_requesterror_web_login = 2131099668;
			
			/// <summary>String resource</summary>
			public const int com_facebook_usersettingsfragment_log_in_button = 2131099656;
			
			/// <summary>String resource</summary>
			public const int com_facebook_usersettingsfragment_logged_in = 2131099657;
			
			/// <summary>String resource</summary>
			public const int com_facebook_usersettingsfragment_not_logged_in = 2131099658;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Style {
			
			/// <summary>Style resource identifier</summary>
			public const int EvdavanTheme = 2131296265;
			
			/// <summary>Style resource identifier</summary>
			public const int Theme_Splash = 2131296258;
			
			/// <summary>Style resource identifier</summary>
			public const int Widget_Button_Toggle = 2131296264;
			
			// aapt generated the following resources for FacebookSDK
			
			/// <summary>Style resource identifier</summary>
			public const int com_facebook_loginview_default_style = 2131296256;
			
			/// <summary>Style resource identifier</summary>
			public const int com_facebook_loginview_silver_style = 2131296257;
			
			/// <summary>Style resource identifier</summary>
			public const int dialog_label = 2131296263;
			
			/// <summary>Style resource identifier</summary>
			public const int label1 = 2131296261;
			
			/// <summary>Style resource identifier</summary>
			public const int label2 = 2131296262;
			
			/// <summary>Style resource identifier</summary>
			public const int title1 = 2131296259;
			
			/// <summary>Style resource identifier</summary>
			public const int title2 = 2131296260;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public partial class Styleable {
			
			// aapt generated the following resources for FacebookSDK
			
			/// <summary>Attributes that can be used with a com_facebook_friend_picker_fragment.
			///       <p>Includes the following attributes:</p>
			///       <table>
			///       <colgroup align="left" />
			///       <colgroup align="left" />
			///       <tr><th>Attribute</th><th>Description</th></tr>
			///       
			///       <tr><td><code>{@link #com_facebook_friend_picker_fragment_multi_select mb:multi_select}</code></td><td></td></tr>
			///       </table>
			///       @see #com_facebook_friend_picker_fragment_multi_select
			///    </summary>
			public static int[] com_facebook_friend_picker_fragment = new int[] {
				2130771975};
			
			/// <summary>Attribute name for multi_select</summary>
			public const int com_facebook_friend_picker_fragment_multi_select = 0;
			
			/// <summary>Attributes that can be used with a com_facebook_login_view.
			///       <p>Includes the following attributes:</p>
			///       <table>
			///       <colgroup align="left" />
			///       <colgroup align="left" />
			///       <tr><th>Attribute</th><th>Description</th></tr>
			///       
			///       <tr><td><code>{@link #com_facebook_login_view_confirm_logout mb:confirm_logout}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_login_view_fetch_user_info mb:fetch_user_info}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_login_view_login_text mb:login_text}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_login_view_logout_text mb:logout_text}</code></td><td></td></tr>
			///       </table>
			///       @see #com_facebook_login_view_confirm_logout
			///       @see #com_facebook_login_view_fetch_user_info
			///       @see #com_facebook_login_view_login_text
			///       @see #com_facebook_login_view_logout_text
			///    </summary>
			public static int[] com_facebook_login_view = new int[] {
				2130771980,
				2130771981,
				2130771982,
				2130771983};
			
			/// <summary>Attribute name for confirm_logout</summary>
			public const int com_facebook_login_view_confirm_logout = 0;
			
			/// <summary>Attribute name for fetch_user_info</summary>
			public const int com_facebook_login_view_fetch_user_info = 1;
			
			/// <summary>Attribute name for login_text</summary>
			public const int com_facebook_login_view_login_text = 2;
			
			/// <summary>Attribute name for logout_text</summary>
			public const int com_facebook_login_view_logout_text = 3;
			
			/// <summary>Attributes that can be used with a com_facebook_picker_fragment.
			///       <p>Includes the following attributes:</p>
			///       <table>
			///       <colgroup align="left" />
			///       <colgroup align="left" />
			///       <tr><th>Attribute</th><th>Description</th></tr>
			///       
			///       <tr><td><code>{@link #com_facebook_picker_fragment_done_button_background mb:done_button_background}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_picker_fragment_done_button_text mb:done_button_text}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_picker_fragment_extra_fields mb:extra_fields}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_picker_fragment_show_pictures mb:show_pictures}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_picker_fragment_show_title_bar mb:show_title_bar}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_picker_fragment_title_bar_background mb:title_bar_background}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_picker_fragment_title_text mb:title_text}</code></td><td></td></tr>
			///       </table>
			///       @see #com_facebook_picker_fragment_done_button_background
			///       @see #com_facebook_picker_fragment_done_button_text
			///       @see #com_facebook_picker_fragment_extra_fields
			///       @see #com_facebook_picker_fragment_show_pictures
			///       @see #com_facebook_picker_fragment_show_title_bar
			///       @see #com_facebook_picker_fragment_title_bar_background
			///       @see #com_facebook_picker_fragment_title_text
			///    </summary>
			public static int[] com_facebook_picker_fragment = new int[] {
				2130771968,
				2130771969,
				2130771970,
				2130771971,
				2130771972,
				2130771973,
				2130771974};
			
			/// <summary>Attribute name for done_button_background</summary>
			public const int com_facebook_picker_fragment_done_button_background = 6;
			
			/// <summary>Attribute name for done_button_text</summary>
			public const int com_facebook_picker_fragment_done_button_text = 4;
			
			/// <summary>Attribute name for extra_fields</summary>
			public const int com_facebook_picker_fragment_extra_fields = 1;
			
			/// <summary>Attribute name for show_pictures</summary>
			public const int com_facebook_picker_fragment_show_pictures = 0;
			
			/// <summary>Attribute name for show_title_bar</summary>
			public const int com_facebook_picker_fragment_show_title_bar = 2;
			
			/// <summary>Attribute name for title_bar_background</summary>
			public const int com_facebook_picker_fragment_title_bar_background = 5;
			
			/// <summary>Attribute name for title_text</summary>
			public const int com_facebook_picker_fragment_title_text = 3;
			
			/// <summary>Attributes that can be used with a com_facebook_place_picker_fragment.
			///       <p>Includes the following attributes:</p>
			///       <table>
			///       <colgroup align="left" />
			///       <colgroup align="left" />
			///       <tr><th>Attribute</th><th>Description</th></tr>
			///       
			///       <tr><td><code>{@link #com_facebook_place_picker_fragment_radius_in_meters mb:radius_in_meters}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_place_picker_fragment_results_limit mb:results_limit}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_place_picker_fragment_search_text mb:search_text}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_place_picker_fragment_show_search_box mb:show_search_box}</code></td><td></td></tr>
			///       </table>
			///       @see #com_facebook_place_picker_fragment_radius_in_meters
			///       @see #com_facebook_place_picker_fragment_results_limit
			///       @see #com_facebook_place_picker_fragment_search_text
			///       @see #com_facebook_place_picker_fragment_show_search_box
			///    </summary>
			public static int[] com_facebook_place_picker_fragment = new int[] {
				2130771976,
				2130771977,
				2130771978,
				2130771979};
			
			/// <summary>Attribute name for radius_in_meters</summary>
			public const int com_facebook_place_picker_fragment_radius_in_meters = 0;
			
			/// <summary>Attribute name for results_limit</summary>
			public const int com_facebook_place_picker_fragment_results_limit = 1;
			
			/// <summary>Attribute name for search_text</summary>
			public const int com_facebook_place_picker_fragment_search_text = 2;
			
			/// <summary>Attribute name for show_search_box</summary>
			public const int com_facebook_place_picker_fragment_show_search_box = 3;
			
			/// <summary>Attributes that can be used with a com_facebook_profile_picture_view.
			///       <p>Includes the following attributes:</p>
			///       <table>
			///       <colgroup align="left" />
			///       <colgroup align="left" />
			///       <tr><th>Attribute</th><th>Description</th></tr>
			///       
			///       <tr><td><code>{@link #com_facebook_profile_picture_view_is_cropped mb:is_cropped}</code></td><td></td></tr>
			///       <tr><td><code>{@link #com_facebook_profile_picture_view_preset_size mb:preset_size}</code></td><td></td></tr>
			///       </table>
			///       @see #com_facebook_profile_picture_view_is_cropped
			///       @see #com_facebook_profile_picture_view_preset_size
			///    </summary>
			public static int[] com_facebook_profile_picture_view = new int[] {
				2130771984,
				2130771985};
			
			/// <summary>Attribute name for is_cropped</summary>
			public const int com_facebook_profile_picture_view_is_cropped = 1;
			
			/// <summary>Attribute name for preset_size</summary>
			public const int com_facebook_profile_picture_view_preset_size = 0;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
