/*
 * Runs the app's start screen: it sets the device id and the language, lays out labels and buttons
 * by hand, and starts a background startup thread. That thread reads the last known location,
 * picks the server links and restores a saved Facebook token, then checks the connection through
 * BLService. CheckIfCanContinue then either shows the login, signup and Facebook buttons or starts
 * threads that navigate onward and delete old cached images. Facebook login results go from
 * LoginDialogListener through the static SessionEvents lists to SampleAuthListener, which saves
 * the token and reruns startup or resets the buttons. The token and its expiry live in one
 * shared-preferences file that the static Facebook helpers read, write and clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Resources;
using System.Drawing;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Telephony;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Widget;
using Android.Views;
using Java.Lang;
using Java.Text;
using Java.Util;
using Android.App;
using System.Threading;
using MonoCross.Navigation;
using renvaLor.Droid.UILib;
using renvaLor.Controllers;

using HttpSenders = renvaLor.HttpSender;

using Com.Facebook.Android;
using Environment = Android.OS.Environment;


namespace renvaLor.Droid.Views
{
    /// <summary>
    /// Portrait only; with SingleTop, a launch while this activity is already on top reuses the
    /// instance instead of creating a new one.
    /// </summary>
    [DoNotShowNavBar]
    [Activity(Label = "Main view", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class MainSplashView : UIViewActivity<Splash, SplashController>
    {
        /// <summary>
        /// Entry names inside the shared-preferences file named by KEY; SaveFBAuthorization,
        /// GetFBAccessInfo and ClearAuthorization must all use the same three names.
        /// </summary>
        const string TOKEN = "access_token";
        const string EXPIRES = "expires_in";
        const string KEY = "facebook-session";
        /// <summary>
        /// Static, so it is null until the first OnCreate loads it and is then shared by all
        /// instances.
        /// </summary>
        public static Typeface mainAppFont;
        private UILabel lbInfo;

        private UILabel lb1;
        private UILabel lb2;

        private UILabel lbVer;

        private UIButton btnCancel;
        private UIButton btnLogin;
        private UIButton btnSignup;
        private UIButton btnFacebook;

        private UIImageView imageView;

        private AsyncFacebookRunner mAsyncRunner;
        private SampleAuthListener authListener;

        /// <summary>
        /// With this false, the database checkbox row is never built, so btnDb1 to btnDb3 stay null
        /// and SetDatabaseAndLinks leaves the HttpSender links unchanged.
        /// </summary>
        private bool SHOW_DB_SELECTION = false;
        private UIButton btnDb1;
        private UIButton btnDb2;
        private UIButton btnDb3;
        string lang = "en";

        public UIActivityIndicatorView activityView;
        public static byte[] RAMEater;
        
        /// <summary>
        /// 0, 1 and 2 match the three checkboxes and the cases in SetDatabaseAndLinks; any other
        /// value leaves the links unchanged.
        /// </summary>
        public int selectedDb = 2;


        /// <summary>
        /// Builds the whole screen in code, then starts StartupThread as the very last step, so
        /// that every view the thread updates through InvokeOnMainThread already exists.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            // Must run before any frame below is computed, because UIView.ScreenW, ScreenH and the
            // margins come from these coefficients.
            UIView.SetScreenCoeficients();
            base.OnCreate(bundle);

            // A pending startup code moves into SessionState.OpenWithLinkCode, which StartupThread
            // passes to the connection check; clearing it here keeps a recreated activity from
            // sending it again.
            if (Controller.StartupCode != "")
            {
                SessionState.OpenWithLinkCode = Controller.StartupCode;
                Controller.StartupCode = "";                
            }

            Helper.AreWeRestarting = false;

            BLService.devId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);

            // Falls back to the built-in translation table when the stored translations cannot be
            // loaded.
            if (!Helper.LoadTranslations())
            {
                Translations.BuildTranslations();
            }


            // Only the code "et" is kept; any other device language, for example "de", becomes
            // "en", and every Translations.MSG call here uses this value.
            lang = Resources.Configuration.Locale.Language.Trim().ToLower();
            if (lang != "et")
            {
                lang = "en";
            }

            BLService.lang = lang;

            mainAppFont = Typeface.CreateFromAsset(this.Resources.Assets, "fonts/AvenirNextCnDemiBld.ttf");


            // Height thresholds in pixels: a 1280 display sets both flags, a 1000 display sets
            // only IsRetina, and an 800 display sets neither.
            Helper.IsRetina = WindowManager.DefaultDisplay.Height >= 960;
            Helper.IsTall = WindowManager.DefaultDisplay.Height >= 1136;


            // The Facebook instance is kept in SessionState so the listeners and static helpers
            // below can reach it after this method returns.
            SessionState.mFacebook = new Facebook("YOUR_FACEBOOK_APP_ID");
            mAsyncRunner = new AsyncFacebookRunner(SessionState.mFacebook);


            authListener = new SampleAuthListener(this);
            // SessionEvents holds listeners in a static list, so OnDestroy must remove this one;
            // otherwise the list would keep calling a destroyed activity.
            SessionEvents.AddAuthListener(authListener);


            View = new UIView();


            RelativeLayout.LayoutParams viewParams = new RelativeLayout.LayoutParams(new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.WrapContent,ViewGroup.LayoutParams.WrapContent));
            viewParams.AddRule(LayoutRules.CenterInParent);
            // The screen margins go into the padding, so every frame below is measured from the
            // padded origin.
            View.SetPadding((int)UIView.ScreenXMargin, (int)UIView.ScreenYMargin, 0, 0);
            SetContentView(View, viewParams);


            SizeF sizeScreen = new SizeF(UIView.ScreenW, UIView.ScreenH);

            UIImage uiImage = UIImage.FromFile("Images/splash.png");

            View.BackgroundColor = UIColor.Clear;


            imageView = new UIImageView(uiImage);
            // Starts 20 above the top and is 20 taller, so the aspect-filled splash image also
            // covers the band at the top edge.
            imageView.Frame = new RectangleF(0, -20, sizeScreen.Width, sizeScreen.Height+20);
            imageView.ContentMode = UIViewContentMode.ScaleAspectFill;
            imageView.UserInteractionEnabled = false;
            View.AddSubview(imageView);



            lb1 = new UILabel();
            lb1.Frame = new RectangleF(0, 105, sizeScreen.Width, 30);
            lb1.TextAlignment = UITextAlignment.Center;
            lb1.TextColor = UIColor.FromRGB(205, 205, 205);
            lb1.BackgroundColor = UIColor.Clear;
            lb1.Font = UIFont.FromName("AvenirNextCn.ttf", 17.5f);
            lb1.Text = Translations.MSG("splashTitle1", lang);
            View.AddSubview(lb1);


            lb2 = new UILabel();
            lb2.Frame = new RectangleF(0, 130, sizeScreen.Width, 30);
            lb2.TextAlignment = UITextAlignment.Center;
            lb2.TextColor = UIColor.FromRGB(205, 205, 205);
            lb2.BackgroundColor = UIColor.Clear;
            lb2.Font = UIFont.FromName("AvenirNextCn.ttf", 17.5f);
            lb2.Text = Translations.MSG("splashTitle2", lang);
            View.AddSubview(lb2);

                       

            lbInfo = new UILabel();
            lbInfo.Frame = new RectangleF(0, 210, sizeScreen.Width, 40);
            lbInfo.TextAlignment = UITextAlignment.Center;
            lbInfo.TextColor = UIColor.FromRGB(205, 205, 205);
            lbInfo.BackgroundColor = UIColor.Clear;
            lbInfo.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 22);
            lbInfo.Text = Translations.MSG("Connecting", lang);
            lbInfo.UserInteractionEnabled = false;
            View.AddSubview(lbInfo);



            lbVer = new UILabel();
            // Anchored 45 above the bottom, so it follows the screen height instead of a fixed y.
            lbVer.Frame = new RectangleF(0, sizeScreen.Height - 45, sizeScreen.Width, 40);
            lbVer.TextAlignment = UITextAlignment.Center;
            lbVer.TextColor = UIColor.FromRGB(205, 205, 205);
            lbVer.BackgroundColor = UIColor.Clear;
            lbVer.Font = UIFont.FromName("AvenirNextCn.ttf", 14);
            lbVer.Text = "ver. " + PackageManager.GetPackageInfo(this.PackageName, 0).VersionName;
            lbVer.UserInteractionEnabled = false;
            View.AddSubview(lbVer);



            // One third of the screen width, centered; at width 320, w is about 106.7 and x is 160
            // − 53.3 ≈ 106.7. It is the only button visible while connecting.
            float w = (sizeScreen.Width / 3f);
            btnCancel = Helper.BuildCamorkaOrangeButton(new RectangleF(sizeScreen.Width / 2f - w / 2, sizeScreen.Height / 2f + 130f, w, 47));
            btnCancel.SetTitle(Translations.MSG("Cancel", lang), UIControlState.Normal);
            btnCancel.UserInteractionEnabled = true;
            View.UserInteractionEnabled = true;
            View.AddSubview(btnCancel);
                        


            float h1 = 138;

            // Login (x 162) and signup (x 20) sit side by side, each 138 wide; at width 320 they
            // span 20–158 and 162–300. Both stay hidden until CheckIfCanContinue or
            // CancelledButtons shows them.
            btnLogin = Helper.BuildCamorkaOrangeButton(new RectangleF(162, sizeScreen.Height / 2f + 110, h1, 47));
            btnLogin.SetTitle(Translations.MSG("splash_login", lang), UIControlState.Normal);
            btnLogin.Hidden = true;
            View.AddSubview(btnLogin);
            btnLogin.TouchUpInside += (sender, e) =>
                {
                    // The links are set before navigating, so the login screen talks to the server
                    // chosen in the checkbox row.
                    SetDatabaseAndLinks();
                    MXContainer.Navigate(null, "simplelogin");
                };


            btnSignup = Helper.BuildCamorkaOrangeButton(new RectangleF(20, sizeScreen.Height / 2f + 110, h1, 47));
            btnSignup.SetTitle(Translations.MSG("splash_signup", lang), UIControlState.Normal);
            btnSignup.Hidden = true;
            View.AddSubview(btnSignup);
            btnSignup.TouchUpInside += (sender, e) =>
                {
                    LocationManager locationManager = (LocationManager)GetSystemService(Context.LocationService);
                    // GetProviders(false) lists disabled providers too, and only the first one is
                    // asked, so LastLocation can end up null.
                    IList<string> acceptableLocationProviders = locationManager.GetProviders(false);
                    if (acceptableLocationProviders.Count > 0)
                    {
                        SessionState.LastLocation = locationManager.GetLastKnownLocation(acceptableLocationProviders[0]);
                    }                    

                    SetDatabaseAndLinks();
                    MXContainer.Navigate(null, "signup");
                };


            btnFacebook = Helper.BuildCamorkaBlueButton(new RectangleF(21, sizeScreen.Height / 2f + 155, 276, 47));
            btnFacebook.SetTitle(Translations.MSG("splash_fb", lang), UIControlState.Normal);
            btnFacebook.Hidden = true;
            View.AddSubview(btnFacebook);
            // The order is links, location, waiting UI, then Authorize. The result comes back
            // through OnActivityResult, AuthorizeCallback, LoginDialogListener and SessionEvents
            // to SampleAuthListener.
            btnFacebook.TouchUpInside += (sender, e) =>
            {

                SetDatabaseAndLinks();

                LocationManager locationManager = (LocationManager)this.GetSystemService(LocationService);
                // Provides a list of all available providers
                IList<string> acceptableLocationProviders = locationManager.GetProviders(false);
                if (acceptableLocationProviders.Count > 0)
                {
                    SessionState.LastLocation = locationManager.GetLastKnownLocation(acceptableLocationProviders[0]);
                }

                this.InvokeOnMainThread(() =>
                    {
                        lbInfo.Text = Translations.MSG("pleasewait_forfb", lang);
                        btnCancel.SetTitle(Translations.MSG("Cancel", lang), UIControlState.Normal);
                        btnCancel.Hidden = false;
                        btnLogin.Hidden = true;
                        btnFacebook.Hidden = true;
                        btnSignup.Hidden = true;
                    });

                // Asks for the email and user_birthday permissions; HasFBPermission can later test
                // for them.
                SessionState.mFacebook.Authorize(this, new string[] { "email", "user_birthday" }, new LoginDialogListener());
                Utility.AddToTextLog("Sending facebook.Authorize");
            };


            btnCancel.TouchUpInside += (s, e) =>
                {
                    // Any exception from stopping the startup thread, such as when none is
                    // running, is ignored, so the buttons and the stored token are still reset.
                    try
                    {
                        th.Abort();
                        th = null;
                    }
                    catch (System.Exception )
                    {
                    }
                    CancelledButtons();
                    ClearAuthorization();
                };



            if (SHOW_DB_SELECTION)
            {
                // An empty saved setting keeps the default selectedDb of 2; otherwise the stored
                // number picks the checked box.
                string str = Helper.ReadSetting("SelectedEvdavanDb");
                if (str != "")
                    selectedDb = int.Parse(str);

                
                this.btnDb1 = UIButton.FromType(UIButtonType.Custom);
                this.btnDb1.Frame = new RectangleF(20, 260, 35, 32);
                                
                if (selectedDb == 0)
                    this.btnDb1.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
                else
                    this.btnDb1.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);


                // Each checkbox handler sets selectedDb, saves it and swaps images so only one box
                // shows checked. The choice takes effect at the next SetDatabaseAndLinks call,
                // from a button press or a startup run.
                this.btnDb1.TouchUpInside += (sender, e) =>
                {
                    selectedDb = 0;
                    Helper.SaveSetting("SelectedEvdavanDb", selectedDb.ToString());
                    btnDb1.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
                    btnDb2.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
                    btnDb3.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
                };
                View.AddSubview(btnDb1);

                UILabel lbx1 = new UILabel(new RectangleF(55, 260, 60, 32));
                lbx1.BackgroundColor = UIColor.Clear;
                lbx1.TextColor = UIColor.White;
                lbx1.Text = "Normal";
                View.AddSubview(lbx1);


                this.btnDb2 = UIButton.FromType(UIButtonType.Custom);
                this.btnDb2.Frame = new RectangleF(120, 260, 35, 32);

                if (selectedDb == 1)
                    this.btnDb2.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
                else
                    this.btnDb2.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);

                this.btnDb2.TouchUpInside += (sender, e) =>
                {
                    selectedDb = 1;
                    Helper.SaveSetting("SelectedEvdavanDb", selectedDb.ToString());
                    btnDb2.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
                    btnDb1.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
                    btnDb3.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
                };
                View.AddSubview(btnDb2);

                UILabel lbx2 = new UILabel(new RectangleF(155, 260, 60, 32));
                lbx2.BackgroundColor = UIColor.Clear;
                lbx2.TextColor = UIColor.White;
                lbx2.Text = "Test 1";
                View.AddSubview(lbx2);



                this.btnDb3 = UIButton.FromType(UIButtonType.Custom);
                this.btnDb3.Frame = new RectangleF(220, 260, 35, 32);

                if (selectedDb == 2)
                    this.btnDb3.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
                else
                    this.btnDb3.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);


                this.btnDb3.TouchUpInside += (sender, e) =>
                {
                    selectedDb = 2;                    
                    Helper.SaveSetting("SelectedEvdavanDb", selectedDb.ToString());
                    btnDb3.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
                    btnDb2.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
                    btnDb1.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
                };
                View.AddSubview(btnDb3);

                UILabel lbx3 = new UILabel(new RectangleF(255, 260, 60, 32));
                lbx3.BackgroundColor = UIColor.Clear;
                lbx3.TextColor = UIColor.White;
                lbx3.Text = "Test 2";
                View.AddSubview(lbx3);
            }
            

            // Centered horizontally and placed 35 above lbInfo's top edge: with lbInfo at y 210,
            // the spinner sits at y 175.
            activityView = new UIActivityIndicatorView(new RectangleF((sizeScreen.Width - 30) / 2, lbInfo.Frame.Y - 30 - 5, 30, 30));            
            activityView.Hidden = true;
             View.AddSubview(activityView);



            Helper.CalcThumbSizes();

            // th is what the cancel handler stops; a second StartupThread started by
            // SampleAuthListener is not stored here.
            th = new System.Threading.Thread(StartupThread);
            th.Start();
        }


        /// <summary>
        /// Puts the screen back into the choose-an-entry state: a "Canceled" message, no spinner,
        /// all three entry buttons shown and Cancel hidden.
        /// </summary>
        public void CancelledButtons()
        {            
            lbInfo.Text = Translations.MSG("Canceled", lang);
            activityView.StopAnimating();
            activityView.Hidden = true;

            btnSignup.Hidden = false;
            btnFacebook.Hidden = false;
            btnLogin.Hidden = false;
            btnCancel.Hidden = true;
        }

        /// <summary>
        /// The layout is built entirely in OnCreate, so nothing is drawn from the model here.
        /// </summary>
        public override void Render()
        {
        }


        /// <summary>
        /// Sets the three HttpSender addresses from selectedDb, but only while the checkbox row is
        /// enabled; otherwise the current addresses stand.
        /// </summary>
        public void SetDatabaseAndLinks()
        {
            if (SHOW_DB_SELECTION)
            {
                switch (selectedDb)
                {
                    case 0:
                        HttpSenders.bucketLink = "http://cdn.photocontest.example/"; // Normal database
                        HttpSenders.destination = "http://www.photocontest.example/api/datarequest.php";

                        HttpSenders.translations = "http://www.photocontest.example/api/translations/";                        
                        break;
                    case 1:
                        HttpSenders.bucketLink = "https://contentbucket2.photocontest.example/"; // Test1
                        HttpSenders.destination = "http://www.photocontest.example/test1/api/datarequest.php";

                        HttpSenders.translations = "http://www.photocontest.example/test1/api/translations/";                        
                        break;
                    case 2:
                        HttpSenders.bucketLink = "https://contentbucket1.photocontest.example/"; // Test 2
                        HttpSenders.destination = "http://www.appmaker.example/api/datarequest.php";

                        HttpSenders.translations = "http://www.photocontest.example/test2/api/translations/";                        
                        break;
                }


            }
            
        }


        /// <summary>
        /// Runs off the UI thread, so every view change goes through InvokeOnMainThread. It can run
        /// again after a Facebook login succeeds, and then it picks up the token that is now in
        /// memory.
        /// </summary>
        public void StartupThread()
        {
            this.InvokeOnMainThread(() => {
                activityView.Hidden = false;
                activityView.StartAnimating();
            });

            LocationManager locationManager = (LocationManager)this.GetSystemService(LocationService);
            // Provides a list of all available providers
            IList<string> acceptableLocationProviders = locationManager.GetProviders(false);
            if (acceptableLocationProviders.Count > 0)
            {
                SessionState.LastLocation = locationManager.GetLastKnownLocation(acceptableLocationProviders[0]);
            }

           
            // The server links must be set before the connection check below, which sends its
            // request to them.
            SetDatabaseAndLinks();

            this.InvokeOnMainThread(() =>
            {
                // A pending push notification changes the status text; RunContinue acts on it
                // later.
                if (SessionState.NotificationMsg != null && SessionState.NotificationMsg != "")
                {
                    lbInfo.Text = Translations.MSG("opening_notification", lang);
                }
                else
                {
                    lbInfo.Text = Translations.MSG("Connecting", lang);
                }
            });
            
            System.Threading.Thread.Sleep(100);

            // Builds "lat|lon" with invariant formatting, so 59.437 and 24.7536 become
            // "59.437|24.7536" even on devices that use a decimal comma. Without a location it
            // stays empty.
            string location = "";
            if (SessionState.LastLocation != null)
                location = SessionState.LastLocation.Latitude.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "|" + SessionState.LastLocation.Longitude.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);


            DateTime expires = DateTime.Now;
            string fbtoken = SessionState.mFacebook.AccessToken;
            // With no token in memory, the one saved in preferences is restored, or an empty
            // string when none is saved. It is written back so later checks such as
            // HasFBPermission see it.
            if (SessionState.mFacebook == null || SessionState.mFacebook.AccessToken == null || SessionState.mFacebook.AccessToken == "")
            {
                GetFBAccessInfo(ref fbtoken, ref expires);
                
                if (SessionState.mFacebook == null)
					SessionState.mFacebook = new Facebook("YOUR_FACEBOOK_APP_ID");

                SessionState.mFacebook.AccessToken = fbtoken;
            }


            bool IHaveTranslations = false;
            // Empty user name and password; the Facebook token, location and link code go along.
            // An empty return string means success; anything else is a message for the user.
            string ret = BLService.ValidateConnectionAndSetupDatabase("", "", fbtoken, location, SessionState.OpenWithLinkCode, out IHaveTranslations);

            // The app version is recorded only when the check produced a login object.
            if (BLService.login != null)
                BLService.login.VersionInfo = PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;


            this.InvokeOnMainThread(() => {
                activityView.Hidden = true;
                activityView.StopAnimating();
            });           

            if (ret == "")
            {
                this.InvokeOnMainThread(() =>
                {
                    // On success this clears the status text, because ret is empty here.
                    lbInfo.Text = ret;
                    CheckIfCanContinue();
                });

                
                return;
            }



            //No connection
            this.InvokeOnMainThread(() =>
            {
                // Shows the returned message and wipes the saved Facebook data, so the next start
                // does not send the same token. CheckIfCanContinue still runs and decides by
                // BLService.login alone.
                lbInfo.Text = ret;
                ClearAuthorization();
        
                CheckIfCanContinue();
            });



        }




        /// <summary>
        /// Touches views, so it is called on the UI thread, from inside the InvokeOnMainThread
        /// blocks in StartupThread. Without a login it shows the entry buttons; with one it keeps
        /// the spinner going while RunContinue navigates away.
        /// </summary>
        public void CheckIfCanContinue()
        {
            if (BLService.login == null)
            {
                Utility.AddToTextLog("Cannot continue - login missing");
                btnLogin.Hidden = false;                
                btnSignup.Hidden = false;
                btnFacebook.Hidden = false;
                btnCancel.Hidden = true;
                activityView.Hidden = true;
                return;
            }

            
            activityView.Hidden = false;
            activityView.StartAnimating();
            btnLogin.Hidden = false;
            btnSignup.Hidden = false;
            btnFacebook.Hidden = false;
            btnCancel.Hidden = true;



            th1 = new System.Threading.Thread(RunContinue);
            th1.Start();

            // Image cleanup runs on its own thread so it never delays navigation.
            System.Threading.Thread th2 = new System.Threading.Thread(DeleteOldImages);
            th2.Start();
        }

        /// <summary>
        /// Waits 10 seconds so startup navigation goes first, then purges the image cache. Errors
        /// are reported and swallowed, because an unhandled exception on a thread would end the
        /// process.
        /// </summary>
        private void DeleteOldImages()
        {
            try
            {
                System.Threading.Thread.Sleep(10000);
                Utility.AddToTextLog("DeleteOldImages");
                BLService.DeleteOldImages(Helper.CacheFolder + "/images", false);                
            }
            catch (System.Exception e)
            {
                Utility.SendErrorReport("DeleteOldImages exception (Ignore): " + e.Message);
            }

        }


        /// <summary>
        /// Runs on a worker thread. With a pending notification it tries a deep link and falls back
        /// to the "all" view when none was found; otherwise it registers for push messages and goes
        /// to "all".
        /// </summary>
        public void RunContinue()
        {
            Utility.AddToTextLog("Can continue - login ok");

            if (SessionState.NotificationMsg != null && SessionState.NotificationMsg != "")
            {
                if (!ProcessNotifications())
                {
                    this.InvokeOnMainThread(() =>
                    {
                        MXContainer.Navigate(null, "all");
                    });
                }
            }
            else
            {
                PushSharp.Client.PushClient.Register(this, PushHandlerBroadcastReceiver.SENDER_IDS);
                this.InvokeOnMainThread(() =>
                {
                    MXContainer.Navigate(null, "all");
                });
            }

        }






        /// <summary>
        /// Unregisters the listener added in OnCreate before the activity is torn down.
        /// </summary>
        protected override void OnDestroy()
        {
            if (authListener != null)
            {
                SessionEvents.RemoveAuthListener(authListener);
                authListener = null;
            }
            base.OnDestroy();
        }


        protected override void OnStop()
        {
            base.OnStop();
            
            // Hides a spinner that may still be running when the screen is left, for example after
            // RunContinue navigates away.
            this.InvokeOnMainThread(() =>
            {
                if (activityView != null)
                {
                    activityView.Hidden = true;
                    activityView.StopAnimating();
                }
             });
        }


        /// <summary>
        /// This also runs right after the first OnCreate, so the "Connecting" text and the visible
        /// Cancel button set there are cleared; StartupThread sets the status text again once it
        /// posts to the UI thread.
        /// </summary>
        protected override void OnResume()
        {                        
            base.OnResume();
            btnCancel.Hidden = true;
            lbInfo.Text = "";
            activityView.Hidden = true;
        }



        public bool ProcessNotifications()
        {
            if (SessionState.NotificationMsg == null || SessionState.NotificationMsg == "")
                return false;

            string[] parts = SessionState.NotificationMsg.Split('\u0002');
            SessionState.NotificationMsg = "";

            string alert = "";
            string extjson = "";
             foreach (string s in parts)
             {
                 // Records without exactly one separator are skipped, and a repeated key keeps its
                 // last value.
                 string[] flds = s.Split('\u0001');
                 if (flds.Length == 2)
                 {
                     if (flds[0] == "message")
                         alert = flds[1];
                     if (flds[0] == "ext")
                         extjson = flds[1];
                 }
             }

            int ContestID = 0;
            int PhotoID = 0;
            int AccountID = 0;

            if (extjson != null)
            {
                string ext = extjson.ToString();
                // ext is comma-separated "key:value" pairs with keys c (contest), p (photo) and a
                // (account). An empty ext yields no pairs, and a value that does not parse is
                // logged and stays 0.
                string[] flds = ext.Split(',');
                
                foreach (string ss in flds)
                {
                    string[] vals = ss.Split(':');
                    if (vals.Length > 1)
                    {
                        try
                        {
                            switch (vals[0])
                            {
                                case "c":
                                    ContestID = int.Parse(vals[1]);
                                    break;
                                case "p":                                    
                                    PhotoID = int.Parse(vals[1]);
                                    break;
                                case "a":
                                    AccountID = int.Parse(vals[1]);
                                    break;

                            }                        
                        }
                        catch (System.Exception e)
                        {
                            Utility.AddToTextLog("parse problem:" + e.Message);
                        }
                    }
                }
            }

            Utility.AddToTextLog("Alert: " + alert);
            this.InvokeOnMainThread(() =>
            {
                // The toast is shown even when alert is empty.
                Toast.MakeText(this, alert, ToastLength.Long).Show();
            });
            


            this.InvokeOnMainThread(() =>
            {
                // Priority order: photo with contest opens the carousel, contest alone opens the
                // photo list, and otherwise an account opens the profile. A photo id with no
                // contest or account id navigates nowhere, yet the method still returns true.
                if (PhotoID > 0 && ContestID > 0)
                {
                    string url = "carousel/all/" + ContestID + "/" + PhotoID + "/0/" + 0;
                    this.Navigate(url);
                }
                else if (ContestID > 0)
                {
                    string url = "photolist/all/" + ContestID;
                    this.Navigate(url);
                }

                else if (AccountID > 0)
                {
                    string url = "profile/" + AccountID;
                    this.Navigate(url);
                }
            });


            // Returns as soon as the navigation is queued on the UI thread, not after it has
            // happened.
            if (PhotoID > 0 || ContestID > 0 || AccountID > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Divides by the font scale density: 48 px at a scaled density of 3.0 gives 16 sp.
        /// </summary>
        public static float PixelsToSp(Context context, float px)
        {
            float scaledDensity = context.Resources.DisplayMetrics.ScaledDensity;
            return px / scaledDensity;
        }

        /// <summary>
        /// The inverse of PixelsToSp: 16 sp at a scaled density of 3.0 gives 48 px.
        /// </summary>
        public static float SpToPixels(Context context, float sp)
        {
            float scaledDensity = context.Resources.DisplayMetrics.ScaledDensity;
            return sp * scaledDensity;
        }



        /// <summary>
        /// Hands the result of the Facebook login activity back to the SDK, which then calls the
        /// LoginDialogListener passed to Authorize. The instance is recreated first if it was lost.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (SessionState.mFacebook == null)
                SessionState.mFacebook = new Facebook("YOUR_FACEBOOK_APP_ID");
            
            SessionState.mFacebook.AuthorizeCallback(requestCode, (int)resultCode, data);

        }



		/// <summary>
		/// True only when a token is present, a session exists and its permission list contains the
		/// given name, such as "email".
		/// </summary>
		public static bool HasFBPermission(string permission)
		{
			return SessionState.mFacebook != null && SessionState.mFacebook.AccessToken != null &&
				SessionState.mFacebook.Session != null && SessionState.mFacebook.Session.Permissions.Contains(permission);
 		}



        #region Listeners
        /// <summary>
        /// Static listener lists shared by all activities. Listeners are called in the order they
        /// were added; one added twice is called twice, and Remove drops its first copy.
        /// </summary>
        public class SessionEvents
        {
            private static LinkedList<IAuthListener> mAuthListeners = new LinkedList<IAuthListener>();
            private static LinkedList<ILogoutListener> mLogoutListeners = new LinkedList<ILogoutListener>();

            public interface IAuthListener
            {
                void OnAuthSucceed();
                void OnAuthFail(string error);
            }

            public interface ILogoutListener
            {
                void OnLogoutBegin();
                void OnLogoutFinish();
            }

            public static void AddAuthListener(IAuthListener listener)
            {
                mAuthListeners.AddLast(listener);
            }

            public static void RemoveAuthListener(IAuthListener listener)
            {
                mAuthListeners.Remove(listener);
            }

            public static void AddLogoutListener(ILogoutListener listener)
            {
                mLogoutListeners.AddLast(listener);
            }

            public static void RemoveLogoutListener(ILogoutListener listener)
            {
                mLogoutListeners.Remove(listener);
            }

            public static void OnLoginSuccess()
            {
                foreach (IAuthListener listener in mAuthListeners)
                {
                    listener.OnAuthSucceed();
                }
            }

            public static void OnLoginError(string error)
            {
                foreach (IAuthListener listener in mAuthListeners)
                {
                    listener.OnAuthFail(error);
                }
            }

            public static void OnLogoutBegin()
            {
                foreach (ILogoutListener listener in mLogoutListeners)
                {
                    listener.OnLogoutBegin();
                }
            }

            public static void OnLogoutFinish()
            {
                foreach (ILogoutListener listener in mLogoutListeners)
                {
                    listener.OnLogoutFinish();
                }
            }
        }


        /// <summary>
        /// Connects the Facebook login events to this screen. A success saves the token, then
        /// reruns StartupThread on a new thread so the token goes to the server. A failure resets
        /// the buttons and wipes the stored authorization.
        /// </summary>
        public class SampleAuthListener : SessionEvents.IAuthListener
        {
            MainSplashView parent;

            public SampleAuthListener( MainSplashView parent)
            {
                this.parent = parent;
            }

            public void OnAuthSucceed()
            {
                MainSplashView.SaveFBAuthorization();

                System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(parent.StartupThread));
                th.Start();
            }

            public void OnAuthFail(string error)
            {
                Utility.AddToTextLog("EVDAVAN FAILED AT FB AUTH!");                
                parent.CancelledButtons();
                MainSplashView.ClearAuthorization();
            }


        }


        /// <summary>
        /// Result handler for the feed dialog opened by PostUserWall. Only a completed post does
        /// anything: it records the share on a background thread and shows a confirmation; errors
        /// and cancel are ignored.
        /// </summary>
        public class PostDialogListener : Java.Lang.Object, Facebook.IDialogListener
        {
            private Activity activity;

            public PostDialogListener(Activity a)
            {
                activity = a;
            }

            public void OnComplete(Bundle values)
            {
                UIAlertView alert = new UIAlertView(Translations.MSG("fb_post_done"), Translations.MSG("fb_post_success"), (object)null, Translations.MSG("OK"));

                System.Threading.Thread th = new System.Threading.Thread(() =>
                {
                    BLService.RegisterSharing("facebook");
                });
                th.Start();
                
                alert.Show(activity);
            }

            public void OnFacebookError(FacebookError error)
            {

            }

            public void OnError(DialogError error)
            {

            }

            public void OnCancel()
            {

            }
        }



        /// <summary>
        /// Passes every Facebook login outcome to SessionEvents. Cancel is reported as an error, so
        /// the screen falls back to the entry buttons just as on a failure.
        /// </summary>
        public class LoginDialogListener : Java.Lang.Object, Facebook.IDialogListener
        {
            public void OnComplete(Bundle values)
            {
                Utility.AddToTextLog("EVDAVAN LoginDialogListener: on complete");
                MainSplashView.SessionEvents.OnLoginSuccess();
            }

            public void OnFacebookError(FacebookError error)
            {
                Utility.AddToTextLog("EVDAVAN LoginDialogListener: on OnFacebookError");
                MainSplashView.SessionEvents.OnLoginError(error.Message);
            }

            public void OnError(DialogError error)
            {
                Utility.AddToTextLog("EVDAVAN LoginDialogListener: on OnError");
                MainSplashView.SessionEvents.OnLoginError(error.Message);
            }

            public void OnCancel()
            {
                Utility.AddToTextLog("EVDAVAN LoginDialogListener: on OnCancel");
                MainSplashView.SessionEvents.OnLoginError("Action Canceled");
            }
        }
        #endregion


        /// <summary>
        /// Writes the in-memory token and its expiry to the private preferences file that
        /// GetFBAccessInfo reads back.
        /// </summary>
        public static void SaveFBAuthorization()
        {
            Utility.AddToTextLog("Saving facebook token");
            var mEditor = Application.Context.GetSharedPreferences(KEY, FileCreationMode.Private).Edit();
            mEditor.PutString(TOKEN, SessionState.mFacebook.AccessToken);
            mEditor.PutLong(EXPIRES, SessionState.mFacebook.AccessExpires);
            mEditor.Commit();
        }


        /// <summary>
        /// Fills token and expiry from preferences and returns true only when a token is stored.
        /// The expiry is read as milliseconds since the Unix epoch and converted to local time; a
        /// missing value gives the epoch itself.
        /// </summary>
        public static bool GetFBAccessInfo(ref string token, ref DateTime expires)
        {
            var prefs = Application.Context.GetSharedPreferences(KEY, FileCreationMode.Private);

            token = prefs.GetString(TOKEN, "");
            long ms = prefs.GetLong(EXPIRES, 0);
            
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			epoch = epoch.AddMilliseconds(ms).ToLocalTime();
            expires = epoch;

            if (token != "")
                return true;

            return false;
        }


        /// <summary>
        /// Clears every entry in the Facebook preferences file, then closes the live session and
        /// clears its token when one exists.
        /// </summary>
        public static void ClearAuthorization()
        {
            var mEditor = Application.Context.GetSharedPreferences(KEY, FileCreationMode.Private).Edit();
            mEditor.Clear();
            mEditor.Commit();

            if (SessionState.mFacebook != null && SessionState.mFacebook.AccessToken != null &&
                SessionState.mFacebook.Session != null)
                SessionState.mFacebook.Session.CloseAndClearTokenInformation();
       }
       

        /// <summary>
        /// Opens the Facebook feed dialog with the given name, caption, description, link and
        /// picture; its result goes to PostDialogListener.
        /// </summary>
        public static void PostUserWall(Activity activity, string name, string caption, string longtext, string link, string photoLink)
        {
            Bundle parameters = new Bundle();
            parameters.PutString("name", name);
            parameters.PutString("caption", caption);
            parameters.PutString("description", longtext);
            parameters.PutString("link", link);
            parameters.PutString("picture", photoLink);

            if (SessionState.mFacebook == null)
                SessionState.mFacebook = new Facebook("YOUR_FACEBOOK_APP_ID");


            SessionState.mFacebook.Dialog(activity, "feed", parameters, new PostDialogListener(activity));
        }
    }
}
