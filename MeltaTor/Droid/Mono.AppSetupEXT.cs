using System;
using System.Collections.Generic;
using Android.Content;
using MeltaTor;
using System.CodeDom.Compiler;
using Android.App;
using Android.OS;
using Android.Util;



namespace MeltaTor.Droid
{
    [BroadcastReceiver]
    [IntentFilter (new string[] { "MonoCross.MainReceiver.FuzzLines" }) ]
    public class MainReceiver : BroadcastReceiver
    {
        public override void OnReceive (Context context, Intent intent)
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);

            Log.Debug(typeof(MainReceiver).Name, "OnReceive");
            MonoCross.Droid.MXDroidContainer.Initialize(new App(), context.ApplicationContext);
            MonoCross.Navigation.MXContainer.AddView<Splash>(typeof(MeltaTor.Droid.Views.MainSplashView), "");
          
            MonoCross.Navigation.MXContainer.AddView<SimpleLoginData>(typeof(MeltaTor.Droid.Views.LoginView), "");
            MonoCross.Navigation.MXContainer.AddView<SignupLoginData>(typeof(MeltaTor.Droid.Views.SignupView), "");
            MonoCross.Navigation.MXContainer.AddView<SettingsData>(typeof(MeltaTor.Droid.Views.SettingsView), "");
            MonoCross.Navigation.MXContainer.AddView<InviteList>(typeof(MeltaTor.Droid.Views.InviteView), "");
            MonoCross.Navigation.MXContainer.AddView<Menus>(typeof(MeltaTor.Droid.Views.MenuView), "");
            MonoCross.Navigation.MXContainer.AddView<GameState>(typeof(MeltaTor.Droid.Views.GameView), "");
            MonoCross.Navigation.MXContainer.AddView<RankingListSet>(typeof(MeltaTor.Droid.Views.RankingView), "");
            MonoCross.Navigation.MXContainer.AddView<ChallengeList>(typeof(MeltaTor.Droid.Views.ChallengesView), "");
            MonoCross.Navigation.MXContainer.AddView<ChallengesSet>(typeof(MeltaTor.Droid.Views.ChallengeDetailView), "");

            if (intent.GetStringExtra("startupcode") != null && intent.GetStringExtra("startupcode") != "")
            {
                Utility.AddToTextLog("receiver got fuzzlines url: " + intent.GetStringExtra("startupcode"));
                Dictionary<string, string> params1 = new Dictionary<string, string>();
                params1.Add("startupcode", intent.GetStringExtra("startupcode"));
                
                MonoCross.Navigation.MXContainer.Navigate(null, "", params1);
            }
            else
                MonoCross.Navigation.MXContainer.Navigate(null , "");
        }

        static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Utility.AddToTextLog("ANDROID UNHANDLED ECXEPTION1:" + args.ExceptionObject.ToString());
            SendErrorReport("ANDROID UNHANDLED ECXEPTION1:" + args.ExceptionObject.ToString());

        }
        public static void SendErrorReport(string data)
        {
            string app_user = "null";
            if (BLService.login != null)
            {
                app_user = BLService.login.DisplayName + "/" + BLService.login.Email + "/" + BLService.login.AccountID;
            }

            try
            {
                string ver = Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;

                HttpSender.POSTString(HttpSender.errorHandler, (DateTime.Now.ToString() + "  ver:" + ver + "\n" + app_user + "\n" + data).Replace("\n", "<br />"));
            }
            catch (Exception ex)
            {
                Utility.AddToTextLog("ANDROID SENDREPORT EXCEPTION:" + ex.Message);
            }

        }
    }


    [GeneratedCode("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource
    {
        static Resource()
        {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public static void UpdateIdValues()
        {
        }
        
        public class Animation
        {
            
            // aapt resource value: 0x7f040000
            public const int slide_left_in = 2130968576;
            
            // aapt resource value: 0x7f040001
            public const int slide_left_out = 2130968577;
            
            // aapt resource value: 0x7f040002
            public const int slide_right_in = 2130968578;
            
            // aapt resource value: 0x7f040003
            public const int slide_right_out = 2130968579;
            
            // Animations the MeltaTor views use.
            public const int left_right_push = 2130968580;
            public const int left_right_push2 = 2130968581;
            public const int HoldAnimation = 2130968582;
            public const int FadeAnimation = 2130968583;
            
            static Animation()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Animation()
            {
            }
        }
        
        public class Attribute
        {
            
            // aapt resource value: 0x7f01000c
            public const int confirm_logout = 2130771980;
            
            // aapt resource value: 0x7f010006
            public const int done_button_background = 2130771974;
            
            // aapt resource value: 0x7f010004
            public const int done_button_text = 2130771972;
            
            // aapt resource value: 0x7f010001
            public const int extra_fields = 2130771969;
            
            // aapt resource value: 0x7f01000d
            public const int fetch_user_info = 2130771981;
            
            // aapt resource value: 0x7f010011
            public const int is_cropped = 2130771985;
            
            // aapt resource value: 0x7f01000e
            public const int login_text = 2130771982;
            
            // aapt resource value: 0x7f01000f
            public const int logout_text = 2130771983;
            
            // aapt resource value: 0x7f010007
            public const int multi_select = 2130771975;
            
            // aapt resource value: 0x7f010010
            public const int preset_size = 2130771984;
            
            // aapt resource value: 0x7f010008
            public const int radius_in_meters = 2130771976;
            
            // aapt resource value: 0x7f010009
            public const int results_limit = 2130771977;
            
            // aapt resource value: 0x7f01000a
            public const int search_text = 2130771978;
            
            // aapt resource value: 0x7f010000
            public const int show_pictures = 2130771968;
            
            // aapt resource value: 0x7f01000b
            public const int show_search_box = 2130771979;
            
            // aapt resource value: 0x7f010002
            public const int show_title_bar = 2130771970;
            
            // aapt resource value: 0x7f010005
            public const int title_bar_background = 2130771973;
            
            // aapt resource value: 0x7f010003
            public const int title_text = 2130771971;
            
            static Attribute()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute()
            {
            }
        }
        
        public class Color
        {
            
            // aapt resource value: 0x7f070000
            public const int com_facebook_blue = 2131165184;
            
            // aapt resource value: 0x7f070004
            public const int com_facebook_loginview_text_color = 2131165188;
            
            // aapt resource value: 0x7f070002
            public const int com_facebook_usersettingsfragment_connected_shadow_color = 2131165186;
            
            // aapt resource value: 0x7f070001
            public const int com_facebook_usersettingsfragment_connected_text_color = 2131165185;
            
            // aapt resource value: 0x7f070003
            public const int com_facebook_usersettingsfragment_not_connected_text_color = 2131165187;
            
            // aapt resource value: 0x7f070005
            public const int data = 2131165189;
            
            // aapt resource value: 0x7f070007
            public const int selectorcolor = 2131165191;
            
            // aapt resource value: 0x7f070006
            public const int title = 2131165190;
            
            static Color()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color()
            {
            }
        }
        
        public class Dimension
        {
            
            // aapt resource value: 0x7f080007
            public const int com_facebook_loginview_height = 2131230727;
            
            // aapt resource value: 0x7f080005
            public const int com_facebook_loginview_padding_bottom = 2131230725;
            
            // aapt resource value: 0x7f080002
            public const int com_facebook_loginview_padding_left = 2131230722;
            
            // aapt resource value: 0x7f080003
            public const int com_facebook_loginview_padding_right = 2131230723;
            
            // aapt resource value: 0x7f080004
            public const int com_facebook_loginview_padding_top = 2131230724;
            
            // aapt resource value: 0x7f080008
            public const int com_facebook_loginview_text_size = 2131230728;
            
            // aapt resource value: 0x7f080006
            public const int com_facebook_loginview_width = 2131230726;
            
            // aapt resource value: 0x7f08000b
            public const int com_facebook_profilepictureview_preset_size_large = 2131230731;
            
            // aapt resource value: 0x7f08000a
            public const int com_facebook_profilepictureview_preset_size_normal = 2131230730;
            
            // aapt resource value: 0x7f080009
            public const int com_facebook_profilepictureview_preset_size_small = 2131230729;
            
            // aapt resource value: 0x7f080001
            public const int com_facebook_usersettingsfragment_profile_picture_height = 2131230721;
            
            // aapt resource value: 0x7f080000
            public const int com_facebook_usersettingsfragment_profile_picture_width = 2131230720;
            
            static Dimension()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Dimension()
            {
            }
        }
        
        public class Drawable
        {
            
            // aapt resource value: 0x7f020000
            public const int boolean_off = 2130837504;
            
            // aapt resource value: 0x7f020001
            public const int boolean_on = 2130837505;
            
            // aapt resource value: 0x7f020002
            public const int btn_toggle = 2130837506;
            
            // aapt resource value: 0x7f020003
            public const int btn_toggle_bg = 2130837507;
            
            // aapt resource value: 0x7f020004
            public const int com_facebook_button_check = 2130837508;
            
            // aapt resource value: 0x7f020005
            public const int com_facebook_button_check_off = 2130837509;
            
            // aapt resource value: 0x7f020006
            public const int com_facebook_button_check_on = 2130837510;
            
            // aapt resource value: 0x7f020007
            public const int com_facebook_button_grey_focused = 2130837511;
            
            // aapt resource value: 0x7f020008
            public const int com_facebook_button_grey_normal = 2130837512;
            
            // aapt resource value: 0x7f020009
            public const int com_facebook_button_grey_pressed = 2130837513;
            
            // aapt resource value: 0x7f02000a
            public const int com_facebook_close = 2130837514;
            
            // aapt resource value: 0x7f02000b
            public const int com_facebook_icon = 2130837515;
            
            // aapt resource value: 0x7f02000c
            public const int com_facebook_list_divider = 2130837516;
            
            // aapt resource value: 0x7f02000d
            public const int com_facebook_list_section_header_background = 2130837517;
            
            // aapt resource value: 0x7f02000e
            public const int com_facebook_loginbutton_blue = 2130837518;
            
            // aapt resource value: 0x7f02000f
            public const int com_facebook_loginbutton_blue_focused = 2130837519;
            
            // aapt resource value: 0x7f020010
            public const int com_facebook_loginbutton_blue_normal = 2130837520;
            
            // aapt resource value: 0x7f020011
            public const int com_facebook_loginbutton_blue_pressed = 2130837521;
            
            // aapt resource value: 0x7f020012
            public const int com_facebook_loginbutton_silver = 2130837522;
            
            // aapt resource value: 0x7f020013
            public const int com_facebook_logo = 2130837523;
            
            // aapt resource value: 0x7f020014
            public const int com_facebook_picker_item_background = 2130837524;
            
            // aapt resource value: 0x7f020015
            public const int com_facebook_picker_list_focused = 2130837525;
            
            // aapt resource value: 0x7f020016
            public const int com_facebook_picker_list_longpressed = 2130837526;
            
            // aapt resource value: 0x7f020017
            public const int com_facebook_picker_list_pressed = 2130837527;
            
            // aapt resource value: 0x7f020018
            public const int com_facebook_picker_list_selector = 2130837528;
            
            // aapt resource value: 0x7f020019
            public const int com_facebook_picker_list_selector_background_transition = 2130837529;
            
            // aapt resource value: 0x7f02001a
            public const int com_facebook_picker_list_selector_disabled = 2130837530;
            
            // aapt resource value: 0x7f02001b
            public const int com_facebook_picker_top_button = 2130837531;
            
            // aapt resource value: 0x7f02001c
            public const int com_facebook_place_default_icon = 2130837532;
            
            // aapt resource value: 0x7f02001d
            public const int com_facebook_profile_default_icon = 2130837533;
            
            // aapt resource value: 0x7f02001e
            public const int com_facebook_profile_picture_blank_portrait = 2130837534;
            
            // aapt resource value: 0x7f02001f
            public const int com_facebook_profile_picture_blank_square = 2130837535;
            
            // aapt resource value: 0x7f020020
            public const int com_facebook_top_background = 2130837536;
            
            // aapt resource value: 0x7f020021
            public const int com_facebook_top_button = 2130837537;
            
            // aapt resource value: 0x7f020022
            public const int com_facebook_usersettingsfragment_background_gradient = 2130837538;
            
            // aapt resource value: 0x7f020023
            public const int dialog_disclosure = 2130837539;
            
            // aapt resource value: 0x7f020024
            public const int dialog_divider = 2130837540;
            
            // aapt resource value: 0x7f020025
            public const int dialog_expander_ic_minimized = 2130837541;
            
            // aapt resource value: 0x7f020026
            public const int empty = 2130837542;
            
            // aapt resource value: 0x7f020027
            public const int ic_pulltorefresh_arrow = 2130837543;
            
            // aapt resource value: 0x7f020028
            public const int icon = 2130837544;
            
            // aapt resource value: 0x7f020029
            public const int rounded_corners = 2130837545;
            
            // aapt resource value: 0x7f02002a
            public const int selector = 2130837546;
            
            // aapt resource value: 0x7f02002b
            public const int splash = 2130837547;
            
            // aapt resource value: 0x7f02002c
            public const int wait = 2130837548;
            
            static Drawable()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable()
            {
            }
        }
        
        public class Id
        {
            
            // aapt resource value: 0x7f050017
            public const int account_btncreate = 2131034135;
            
            // aapt resource value: 0x7f05000a
            public const int account_btnlogin = 2131034122;
            
            // aapt resource value: 0x7f05000b
            public const int account_btnreset = 2131034123;
            
            // aapt resource value: 0x7f050016
            public const int account_city = 2131034134;
            
            // aapt resource value: 0x7f050014
            public const int account_country = 2131034132;
            
            // aapt resource value: 0x7f050012
            public const int account_email = 2131034130;
            
            // aapt resource value: 0x7f050010
            public const int account_full = 2131034128;
            
            // aapt resource value: 0x7f050005
            public const int account_label1 = 2131034117;
            
            // aapt resource value: 0x7f05000c
            public const int account_label2 = 2131034124;
            
            // aapt resource value: 0x7f050015
            public const int account_lbcity = 2131034133;
            
            // aapt resource value: 0x7f050013
            public const int account_lbcountry = 2131034131;
            
            // aapt resource value: 0x7f050011
            public const int account_lbemail = 2131034129;
            
            // aapt resource value: 0x7f05000f
            public const int account_lbfull = 2131034127;
            
            // aapt resource value: 0x7f050006
            public const int account_lblogin = 2131034118;
            
            // aapt resource value: 0x7f05000d
            public const int account_lbnick = 2131034125;
            
            // aapt resource value: 0x7f050008
            public const int account_lbpassword = 2131034120;
            
            // aapt resource value: 0x7f050007
            public const int account_login = 2131034119;
            
            // aapt resource value: 0x7f05000e
            public const int account_nick = 2131034126;
            
            // aapt resource value: 0x7f050009
            public const int account_password = 2131034121;
            
            // aapt resource value: 0x7f050003
            public const int account_scroll = 2131034115;
            
            // aapt resource value: 0x7f050018
            public const int alert_dialog_edit = 2131034136;
            
            // aapt resource value: 0x7f05001b
            public const int com_facebook_login_activity_progress_bar = 2131034139;
            
            // aapt resource value: 0x7f05001a
            public const int com_facebook_picker_activity_circle = 2131034138;
            
            // aapt resource value: 0x7f05001d
            public const int com_facebook_picker_checkbox = 2131034141;
            
            // aapt resource value: 0x7f050021
            public const int com_facebook_picker_checkbox_stub = 2131034145;
            
            // aapt resource value: 0x7f050025
            public const int com_facebook_picker_divider = 2131034149;
            
            // aapt resource value: 0x7f050024
            public const int com_facebook_picker_done_button = 2131034148;
            
            // aapt resource value: 0x7f05001e
            public const int com_facebook_picker_image = 2131034142;
            
            // aapt resource value: 0x7f050022
            public const int com_facebook_picker_list_section_header = 2131034146;
            
            // aapt resource value: 0x7f050019
            public const int com_facebook_picker_list_view = 2131034137;
            
            // aapt resource value: 0x7f05001f
            public const int com_facebook_picker_profile_pic_stub = 2131034143;
            
            // aapt resource value: 0x7f05001c
            public const int com_facebook_picker_row_activity_circle = 2131034140;
            
            // aapt resource value: 0x7f050020
            public const int com_facebook_picker_title = 2131034144;
            
            // aapt resource value: 0x7f050027
            public const int com_facebook_picker_title_bar = 2131034151;
            
            // aapt resource value: 0x7f050026
            public const int com_facebook_picker_title_bar_stub = 2131034150;
            
            // aapt resource value: 0x7f050023
            public const int com_facebook_picker_top_bar = 2131034147;
            
            // aapt resource value: 0x7f050028
            public const int com_facebook_placepickerfragment_search_box_stub = 2131034152;
            
            // aapt resource value: 0x7f05002d
            public const int com_facebook_usersettingsfragment_login_button = 2131034157;
            
            // aapt resource value: 0x7f05002b
            public const int com_facebook_usersettingsfragment_logo_image = 2131034155;
            
            // aapt resource value: 0x7f05002c
            public const int com_facebook_usersettingsfragment_profile_name = 2131034156;
            
            // aapt resource value: 0x7f050032
            public const int dialog_BoolField = 2131034162;
            
            // aapt resource value: 0x7f050035
            public const int dialog_Button = 2131034165;
            
            // aapt resource value: 0x7f050037
            public const int dialog_ImageLeft = 2131034167;
            
            // aapt resource value: 0x7f050039
            public const int dialog_ImageRight = 2131034169;
            
            // aapt resource value: 0x7f050033
            public const int dialog_LabelField = 2131034163;
            
            // aapt resource value: 0x7f050034
            public const int dialog_LabelSubtextField = 2131034164;
            
            // aapt resource value: 0x7f05003a
            public const int dialog_Panel = 2131034170;
            
            // aapt resource value: 0x7f05003c
            public const int dialog_RadioButtonList = 2131034172;
            
            // aapt resource value: 0x7f050038
            public const int dialog_SliderField = 2131034168;
            
            // aapt resource value: 0x7f05003d
            public const int dialog_Spinner = 2131034173;
            
            // aapt resource value: 0x7f050036
            public const int dialog_ValueField = 2131034166;
            
            // aapt resource value: 0x7f05003b
            public const int dialog_accesory = 2131034171;
            
            // aapt resource value: 0x7f050040
            public const int flipper = 2131034176;
            
            // aapt resource value: 0x7f050002
            public const int large = 2131034114;
            
            // aapt resource value: 0x7f05002e
            public const int listitem_icon = 2131034158;
            
            // aapt resource value: 0x7f050030
            public const int listitem_text = 2131034160;
            
            // aapt resource value: 0x7f050031
            public const int listitem_text1 = 2131034161;
            
            // aapt resource value: 0x7f05002f
            public const int listitem_title = 2131034159;
            
            // aapt resource value: 0x7f050001
            public const int normal = 2131034113;
            
            // aapt resource value: 0x7f050042
            public const int photo_one = 2131034178;
            
            // aapt resource value: 0x7f050043
            public const int photo_two = 2131034179;
            
            // aapt resource value: 0x7f050041
            public const int photo_zero = 2131034177;
            
            // aapt resource value: 0x7f05002a
            public const int picker_subtitle = 2131034154;
            
            // aapt resource value: 0x7f050044
            public const int pull_to_refresh_footer = 2131034180;
            
            // aapt resource value: 0x7f050045
            public const int pull_to_refresh_header = 2131034181;
            
            // aapt resource value: 0x7f050047
            public const int pull_to_refresh_image = 2131034183;
            
            // aapt resource value: 0x7f050046
            public const int pull_to_refresh_progress = 2131034182;
            
            // aapt resource value: 0x7f050048
            public const int pull_to_refresh_text = 2131034184;
            
            // aapt resource value: 0x7f050049
            public const int pull_to_refresh_updated_at = 2131034185;
            
            // aapt resource value: 0x7f05004d
            public const int relative_base = 2131034189;
            
            // aapt resource value: 0x7f05004b
            public const int relative_base_container = 2131034187;
            
            // aapt resource value: 0x7f05004c
            public const int relative_base_navbar = 2131034188;
            
            // aapt resource value: 0x7f05004a
            public const int relative_base_top = 2131034186;
            
            // aapt resource value: 0x7f050051
            public const int relative_dialogbase = 2131034193;
            
            // aapt resource value: 0x7f05004f
            public const int relative_dialogbase_container = 2131034191;
            
            // aapt resource value: 0x7f050050
            public const int relative_dialogbase_navbar = 2131034192;
            
            // aapt resource value: 0x7f05004e
            public const int relative_dialogbase_top = 2131034190;
            
            // aapt resource value: 0x7f050029
            public const int search_box = 2131034153;
            
            // aapt resource value: 0x7f050004
            public const int selectcontainers_table1 = 2131034116;
            
            // aapt resource value: 0x7f050000
            public const int small = 2131034112;
            
            // aapt resource value: 0x7f05003e
            public const int text1 = 2131034174;
            
            // aapt resource value: 0x7f05003f
            public const int text2 = 2131034175;
            
            // aapt resource value: 0x7f050053
            public const int vote_info1 = 2131034195;
            
            // aapt resource value: 0x7f050052
            public const int votelist_gridview = 2131034194;
            
            // Ids the MeltaTor views look up.
            public const int stage = 2131034196;
            public const int nav = 2131034197;
            public const int front = 2131034198;
            public const int FrameRelativeLayout = 2131034199;
            public const int NavbarRelativeLayout = 2131034200;
            public const int ViewRelativeLayout = 2131034201;
            public const int txtAnswer = 2131034202;
            
            static Id()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id()
            {
            }
        }
        
        public class Layout
        {
            
            // aapt resource value: 0x7f030000
            public const int Account = 2130903040;
            
            // aapt resource value: 0x7f030001
            public const int alert_dialog_text_entry = 2130903041;
            
            // aapt resource value: 0x7f030002
            public const int com_facebook_friendpickerfragment = 2130903042;
            
            // aapt resource value: 0x7f030003
            public const int com_facebook_login_activity_layout = 2130903043;
            
            // aapt resource value: 0x7f030004
            public const int com_facebook_picker_activity_circle_row = 2130903044;
            
            // aapt resource value: 0x7f030005
            public const int com_facebook_picker_checkbox = 2130903045;
            
            // aapt resource value: 0x7f030006
            public const int com_facebook_picker_image = 2130903046;
            
            // aapt resource value: 0x7f030007
            public const int com_facebook_picker_list_row = 2130903047;
            
            // aapt resource value: 0x7f030008
            public const int com_facebook_picker_list_section_header = 2130903048;
            
            // aapt resource value: 0x7f030009
            public const int com_facebook_picker_search_box = 2130903049;
            
            // aapt resource value: 0x7f03000a
            public const int com_facebook_picker_title_bar = 2130903050;
            
            // aapt resource value: 0x7f03000b
            public const int com_facebook_picker_title_bar_stub = 2130903051;
            
            // aapt resource value: 0x7f03000c
            public const int com_facebook_placepickerfragment = 2130903052;
            
            // aapt resource value: 0x7f03000d
            public const int com_facebook_placepickerfragment_list_row = 2130903053;
            
            // aapt resource value: 0x7f03000e
            public const int com_facebook_usersettingsfragment = 2130903054;
            
            // aapt resource value: 0x7f03000f
            public const int ContestList = 2130903055;
            
            // aapt resource value: 0x7f030010
            public const int ContestListItem = 2130903056;
            
            // aapt resource value: 0x7f030011
            public const int dialog_boolfieldleft = 2130903057;
            
            // aapt resource value: 0x7f030012
            public const int dialog_boolfieldright = 2130903058;
            
            // aapt resource value: 0x7f030013
            public const int dialog_boolfieldsubleft = 2130903059;
            
            // aapt resource value: 0x7f030014
            public const int dialog_boolfieldsubright = 2130903060;
            
            // aapt resource value: 0x7f030015
            public const int dialog_button = 2130903061;
            
            // aapt resource value: 0x7f030016
            public const int dialog_datefield = 2130903062;
            
            // aapt resource value: 0x7f030017
            public const int dialog_fieldsetlabel = 2130903063;
            
            // aapt resource value: 0x7f030018
            public const int dialog_floatimage = 2130903064;
            
            // aapt resource value: 0x7f030019
            public const int dialog_labelfieldbelow = 2130903065;
            
            // aapt resource value: 0x7f03001a
            public const int dialog_labelfieldright = 2130903066;
            
            // aapt resource value: 0x7f03001b
            public const int dialog_multiline_labelfieldbelow = 2130903067;
            
            // aapt resource value: 0x7f03001c
            public const int dialog_onofffieldright = 2130903068;
            
            // aapt resource value: 0x7f03001d
            public const int dialog_panel = 2130903069;
            
            // aapt resource value: 0x7f03001e
            public const int dialog_root = 2130903070;
            
            // aapt resource value: 0x7f03001f
            public const int dialog_selectlist = 2130903071;
            
            // aapt resource value: 0x7f030020
            public const int dialog_selectlistfield = 2130903072;
            
            // aapt resource value: 0x7f030021
            public const int dialog_separator = 2130903073;
            
            // aapt resource value: 0x7f030022
            public const int dialog_textarea = 2130903074;
            
            // aapt resource value: 0x7f030023
            public const int dialog_textfieldbelow = 2130903075;
            
            // aapt resource value: 0x7f030024
            public const int dialog_textfieldright = 2130903076;
            
            // aapt resource value: 0x7f030025
            public const int ListItem = 2130903077;
            
            // aapt resource value: 0x7f030026
            public const int Photo = 2130903078;
            
            // aapt resource value: 0x7f030027
            public const int pull_to_refresh_footer = 2130903079;
            
            // aapt resource value: 0x7f030028
            public const int pull_to_refresh_header = 2130903080;
            
            // aapt resource value: 0x7f030029
            public const int relative_base = 2130903081;
            
            // aapt resource value: 0x7f03002a
            public const int relative_dialogbase = 2130903082;
            
            // aapt resource value: 0x7f03002b
            public const int VoteList = 2130903083;
            
            // Layouts the MeltaTor views inflate.
            public const int UIViewActivityLayout = 2130903084;
            public const int UIViewActivity = 2130903085;
            public const int OneFieldInputPrompt = 2130903086;
            
            static Layout()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout()
            {
            }
        }
        
        public class String
        {
            
            // aapt resource value: 0x7f06001a
            public const int app_id = 2131099674;
            
            // aapt resource value: 0x7f060019
            public const int app_name = 2131099673;
            
            // aapt resource value: 0x7f06000f
            public const int com_facebook_choose_friends = 2131099663;
            
            // aapt resource value: 0x7f060000
            public const int com_facebook_dialogloginactivity_ok_button = 2131099648;
            
            // aapt resource value: 0x7f060013
            public const int com_facebook_internet_permission_error_message = 2131099667;
            
            // aapt resource value: 0x7f060012
            public const int com_facebook_internet_permission_error_title = 2131099666;
            
            // aapt resource value: 0x7f060011
            public const int com_facebook_loading = 2131099665;
            
            // aapt resource value: 0x7f060006
            public const int com_facebook_loginview_cancel_action = 2131099654;
            
            // aapt resource value: 0x7f060002
            public const int com_facebook_loginview_log_in_button = 2131099650;
            
            // aapt resource value: 0x7f060005
            public const int com_facebook_loginview_log_out_action = 2131099653;
            
            // aapt resource value: 0x7f060001
            public const int com_facebook_loginview_log_out_button = 2131099649;
            
            // aapt resource value: 0x7f060003
            public const int com_facebook_loginview_logged_in_as = 2131099651;
            
            // aapt resource value: 0x7f060004
            public const int com_facebook_loginview_logged_in_using_facebook = 2131099652;
            
            // aapt resource value: 0x7f060007
            public const int com_facebook_logo_content_description = 2131099655;
            
            // aapt resource value: 0x7f060010
            public const int com_facebook_nearby = 2131099664;
            
            // aapt resource value: 0x7f06000e
            public const int com_facebook_picker_done_button_text = 2131099662;
            
            // aapt resource value: 0x7f06000c
            public const int com_facebook_placepicker_subtitle_catetory_only_format = 2131099660;
            
            // aapt resource value: 0x7f06000b
            public const int com_facebook_placepicker_subtitle_format = 2131099659;
            
            // aapt resource value: 0x7f06000d
            public const int com_facebook_placepicker_subtitle_were_here_only_format = 2131099661;
            
            // aapt resource value: 0x7f060016
            public const int com_facebook_requesterror_password_changed = 2131099670;
            
            // aapt resource value: 0x7f060018
            public const int com_facebook_requesterror_permissions = 2131099672;
            
            // aapt resource value: 0x7f060017
            public const int com_facebook_requesterror_reconnect = 2131099671;
            
            // aapt resource value: 0x7f060015
            public const int com_facebook_requesterror_relogin = 2131099669;
            
            // aapt resource value: 0x7f060014
            public const int com_facebook_requesterror_web_login = 2131099668;
            
            // aapt resource value: 0x7f060008
            public const int com_facebook_usersettingsfragment_log_in_button = 2131099656;
            
            // aapt resource value: 0x7f060009
            public const int com_facebook_usersettingsfragment_logged_in = 2131099657;
            
            // aapt resource value: 0x7f06000a
            public const int com_facebook_usersettingsfragment_not_logged_in = 2131099658;
            
            static String()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String()
            {
            }
        }
        
        public class Style
        {
            
            // aapt resource value: 0x7f090009
            public const int EvdavanTheme = 2131296265;
            
            // aapt resource value: 0x7f090002
            public const int Theme_Splash = 2131296258;
            
            // aapt resource value: 0x7f090008
            public const int Widget_Button_Toggle = 2131296264;
            
            // aapt resource value: 0x7f090000
            public const int com_facebook_loginview_default_style = 2131296256;
            
            // aapt resource value: 0x7f090001
            public const int com_facebook_loginview_silver_style = 2131296257;
            
            // aapt resource value: 0x7f090007
            public const int dialog_label = 2131296263;
            
            // aapt resource value: 0x7f090005
            public const int label1 = 2131296261;
            
            // aapt resource value: 0x7f090006
            public const int label2 = 2131296262;
            
            // aapt resource value: 0x7f090003
            public const int title1 = 2131296259;
            
            // aapt resource value: 0x7f090004
            public const int title2 = 2131296260;
            
            static Style()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style()
            {
            }
        }
        
        public class Styleable
        {
            
            // aapt resource value: 0
            public const int com_facebook_friend_picker_fragment_multi_select = 0;
            
            // aapt resource value: 0
            public const int com_facebook_login_view_confirm_logout = 0;
            
            // aapt resource value: 1
            public const int com_facebook_login_view_fetch_user_info = 1;
            
            // aapt resource value: 2
            public const int com_facebook_login_view_login_text = 2;
            
            // aapt resource value: 3
            public const int com_facebook_login_view_logout_text = 3;
            
            // aapt resource value: 6
            public const int com_facebook_picker_fragment_done_button_background = 6;
            
            // aapt resource value: 4
            public const int com_facebook_picker_fragment_done_button_text = 4;
            
            // aapt resource value: 1
            public const int com_facebook_picker_fragment_extra_fields = 1;
            
            // aapt resource value: 0
            public const int com_facebook_picker_fragment_show_pictures = 0;
            
            // aapt resource value: 2
            public const int com_facebook_picker_fragment_show_title_bar = 2;
            
            // aapt resource value: 5
            public const int com_facebook_picker_fragment_title_bar_background = 5;
            
            // aapt resource value: 3
            public const int com_facebook_picker_fragment_title_text = 3;
            
            // aapt resource value: 0
            public const int com_facebook_place_picker_fragment_radius_in_meters = 0;
            
            // aapt resource value: 1
            public const int com_facebook_place_picker_fragment_results_limit = 1;
            
            // aapt resource value: 2
            public const int com_facebook_place_picker_fragment_search_text = 2;
            
            // aapt resource value: 3
            public const int com_facebook_place_picker_fragment_show_search_box = 3;
            
            // aapt resource value: 1
            public const int com_facebook_profile_picture_view_is_cropped = 1;
            
            // aapt resource value: 0
            public const int com_facebook_profile_picture_view_preset_size = 0;
            
            // aapt resource value: { 0x7f010007 }
            public static int[] com_facebook_friend_picker_fragment;
            
            // aapt resource value: { 0x7f01000c, 0x7f01000d, 0x7f01000e, 0x7f01000f }
            public static int[] com_facebook_login_view;
            
            // aapt resource value: { 0x7f010000, 0x7f010001, 0x7f010002, 0x7f010003, 0x7f010004, 0x7f010005, 0x7f010006 }
            public static int[] com_facebook_picker_fragment;
            
            // aapt resource value: { 0x7f010008, 0x7f010009, 0x7f01000a, 0x7f01000b }
            public static int[] com_facebook_place_picker_fragment;
            
            // aapt resource value: { 0x7f010010, 0x7f010011 }
            public static int[] com_facebook_profile_picture_view;
            
            static Styleable()
            {
                global::MeltaTor.Droid.Resource.Styleable.com_facebook_friend_picker_fragment = new int[] {
                        2130771975};
                global::MeltaTor.Droid.Resource.Styleable.com_facebook_login_view = new int[] {
                        2130771980,
                        2130771981,
                        2130771982,
                        2130771983};
                global::MeltaTor.Droid.Resource.Styleable.com_facebook_picker_fragment = new int[] {
                        2130771968,
                        2130771969,
                        2130771970,
                        2130771971,
                        2130771972,
                        2130771973,
                        2130771974};
                global::MeltaTor.Droid.Resource.Styleable.com_facebook_place_picker_fragment = new int[] {
                        2130771976,
                        2130771977,
                        2130771978,
                        2130771979};
                global::MeltaTor.Droid.Resource.Styleable.com_facebook_profile_picture_view = new int[] {
                        2130771984,
                        2130771985};
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Styleable()
            {
            }
        }
    }
}
