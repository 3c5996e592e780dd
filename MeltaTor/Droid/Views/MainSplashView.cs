/*
 * Runs the app's startup screen. OnCreate loads translations, picks the language, builds the
 * splash image, labels and sign-in buttons, then starts StartupThread in the background.
 * StartupThread gathers the last known location and a stored Facebook token and calls
 * BLService.ValidateConnectionAndSetupDatabase. Back on the main thread, CheckIfCanContinue either
 * shows the sign-in choices when no login exists, or starts RunContinue, which handles a pending
 * notification or registers for push and opens "menu". Facebook sign-in runs through Authorize,
 * OnActivityResult, LoginDialogListener, the static SessionEvents list and SampleAuthListener,
 * which saves the token and reruns StartupThread.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Threading;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using MonoCross.Navigation;
using MeltaTor.Controllers;

using Android.Preferences;
using Com.Facebook.Android;

using PushSharp;
using PushSharp.Client;
using MeltaTor.Droid.UILib;
using Android.Locations;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;


namespace MeltaTor.Droid.Views
{
	/// <summary>
	/// Static values shared between this screen and others for the life of the process. They are
	/// read and written from both the UI thread and background threads.
	/// </summary>
	public class SessionState {
		/// <summary>
		/// Filled from Controller.StartupCode in OnCreate and passed to the server validation in
		/// StartupThread.
		/// </summary>
		public static string OpenWithLinkCode = "";

		public static Android.Locations.Location LastLocation = null;
		public static Com.Facebook.Android.Facebook mFacebook;
		public static string NotificationMsg = "";

		public static DateTime TranslationsChecked = System.DateTime.Now.AddDays(-10);
		public static bool RefreshLanguage = false;

		public static int RequestOpenSharePopupForContestID = 0;

	}


	/// <summary>
	/// SingleTop makes a launch aimed at this activity reuse the instance already on top instead of
	/// creating a second one.
	/// </summary>
	[Activity(Label = "Main view"
		, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait
		, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
	[MeltaTor.Droid.UILib.DoNotShowNavBar]
	public class MainSplashView : UIViewActivity<Splash, SplashController>
	{
		/// <summary>
		/// Keys inside the private shared preferences file named by KEY. SaveAuthorization writes
		/// them, GetFBAccessInfo reads them and ClearAuthorization erases the whole file.
		/// </summary>
		private const string TOKEN = "access_token";
		private const string EXPIRES = "expires_in";
		private const string KEY = "facebook-session";
		
		/// <summary>
		/// Set in OnCreate and kept static, so it stays available after this activity is gone.
		/// </summary>
		public static Typeface mainAppFont = null;
		


		private UILabel lbInfo;
		private UILabel lbVer;
		private UIButton btnCancel;

		private UIButton btnLogin;
		private UIButton btnGuest;
		private UIButton btnSignup;
		private UIButton btnFacebook;
		private UIImageView imageView;

		private string lang = "en";
		private Com.Facebook.Android.AsyncFacebookRunner mAsyncRunner;
		private SampleAuthListener authListener;
		

		/// <summary>
		/// 0 picks the first set of HttpSender links and 1 picks the second. It is only read or
		/// changed when SHOW_DB_SELECTION is true.
		/// </summary>
		public int selectedDb = 1;
		/// <summary>
		/// While this stays false, the database checkboxes are never built and SetDatabaseAndLinks
		/// leaves the HttpSender links as they are.
		/// </summary>
		private bool SHOW_DB_SELECTION = false;
		private UIButton btnDb1;
		private UIButton btnDb2;

		public UIActivityIndicatorView activityView;

		public static byte[] RAMEater;


		protected override void OnCreate(Bundle bundle)
		{
			UIView.SetScreenCoeficients();
			RelativeLayout.LayoutParams relativeLayoutParams;
			base.OnCreate(bundle);


			// The startup code is consumed once. It is copied into SessionState and then cleared,
			// so a recreated activity does not send it again.
			if (Controller.StartupCode != "")
			{
				SessionState.OpenWithLinkCode = Controller.StartupCode;
				Controller.StartupCode = "";
			}


			BLService.devId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);

			// load translations
			if (!Helper.LoadTranslations())
			{
				// If the stored translations cannot be loaded, the built-in table is used instead.
				Translations.BuildTranslations();
			}


			// let's determine the language
			lang = Resources.Configuration.Locale.Language.Trim().ToLower();
			// Only Estonian is kept and every other locale falls back to English, so "de" becomes
			// "en".
			if (lang != "et") {
				lang = "en";
			}
			BLService.lang = lang;


			mainAppFont = Typeface.CreateFromAsset(Resources.Assets, "fonts/AvenirNextCnDemiBld.ttf");
			
			// Both flags compare raw pixel height. For example, a 1280-pixel display sets both
			// flags and a 1000-pixel display sets only IsRetina.
			Helper.IsRetina = (this.WindowManager.DefaultDisplay.Height >= 960);
			Helper.IsTall = (this.WindowManager.DefaultDisplay.Height >= 1136);
			

			SessionState.mFacebook = new Facebook(HttpSender.FacebookAppId);
			mAsyncRunner = new AsyncFacebookRunner(SessionState.mFacebook);
			
			// The listener list is static and outlives this activity, so OnDestroy removes this
			// activity's listener. A login success notifies every listener in the list.
			authListener = new SampleAuthListener(this);
			MainSplashView.SessionEvents.AddAuthListener(authListener);
			
			View = new UIView();
			// -2 is the Android WRAP_CONTENT size, used for both width and height.
			relativeLayoutParams = new RelativeLayout.LayoutParams(new ViewGroup.MarginLayoutParams(-2, -2));
			relativeLayoutParams.AddRule(LayoutRules.CenterInParent);
			
			View.SetPadding((int)UIView.ScreenXMargin, (int)UIView.ScreenYMargin, 0, 0);
			SetContentView(View, relativeLayoutParams);


			SizeF screenSize = new SizeF(UIView.ScreenW, UIView.ScreenH);
			UIImage imageDashBoard = UIImage.FromFile("Images/splash.png");
			View.BackgroundColor = UIColor.Clear;


			imageView = new UIImageView(imageDashBoard);
			// The image starts 20 units above the top and is 20 units taller, so it still covers
			// the whole screen while its top is cropped.
			imageView.Frame = new RectangleF(0, -20, screenSize.Width, screenSize.Height + 20);
			imageView.ContentMode = UIViewContentMode.ScaleAspectFill;
			imageView.UserInteractionEnabled = false;
			View.AddSubview(imageView);

			lbInfo = new UILabel();

			lbInfo.Frame = new RectangleF(0, 170, screenSize.Width, 40);
			lbInfo.TextAlignment = UITextAlignment.Center;
			lbInfo.TextColor = Helper.GameTextColor;
			lbInfo.BackgroundColor = UIColor.Clear;
			lbInfo.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName, 22.0f);
			lbInfo.Text = Translations.MSG("Connecting", lang);
			lbInfo.UserInteractionEnabled = false;
			View.AddSubview(lbInfo);

			lbVer = new UILabel();
			lbVer.Frame = new RectangleF(0, screenSize.Height - 45, screenSize.Width, 40);
			lbVer.TextAlignment = UITextAlignment.Center;
			lbVer.TextColor = UIColor.FromRGB(205, 205, 205);
			lbVer.BackgroundColor = UIColor.Clear;
			lbVer.Font = UIFont.FromName(Helper.CondensedFontName, 14.0f);
			lbVer.Text = "ver. " + this.PackageManager.GetPackageInfo(this.PackageName, 0).VersionName;
			lbVer.UserInteractionEnabled = false;
			View.AddSubview(lbVer);


			// let's add buttons

			// cancel button is not displayed at first
			float btnWEn = screenSize.Width / 3;

			// The button is a third of the screen wide and centred. For a width of 320, btnWEn is
			// about 106.7 and x is 160 − 53.3 ≈ 106.7.
			btnCancel	= Helper.BuildFuzzlinesButton(new  RectangleF(screenSize.Width / 2 - btnWEn / 2, screenSize.Height / 2 + 120, btnWEn, 47)); 
			btnCancel.SetTitle (Translations.MSG("Cancel", lang), UIControlState.Normal);
			btnCancel.UserInteractionEnabled = true;
			View.UserInteractionEnabled = true;
			View.AddSubview (btnCancel);

			// begin with.all the other buttons
			btnWEn = 138;
			
			btnGuest = Helper.BuildFuzzlinesButton(new  RectangleF(screenSize.Width / 2 - 120, screenSize.Height / 2 + 30, 240, 47)); 
			btnGuest.SetTitle (Translations.MSG("splash_playasguest", lang), UIControlState.Normal);
			View.AddSubview (btnGuest);
			btnGuest.Hidden = true;
			// Playing as a guest clears any login and the saved "LastGame" setting before opening
			// the menu.
			btnGuest.TouchUpInside += (sender, e) => { SetDatabaseAndLinks();
				BLService.login = null;
				Helper.SaveSettings("LastGame", "");
				MXContainer.Navigate(null, "menu"); };

			// Login and signup use a fixed width of 138 at fixed x positions (162 and 20), placing
			// them side by side below the guest button.
			btnLogin = Helper.BuildFuzzlinesButton(new  RectangleF(162, screenSize.Height / 2 + 80, btnWEn, 47)); 
			btnLogin.SetTitle (Translations.MSG("splash_login", lang), UIControlState.Normal);
			View.AddSubview (btnLogin);
			btnLogin.Hidden = true;
			btnLogin.TouchUpInside += (sender, e) => { SetDatabaseAndLinks();
				MXContainer.Navigate(null, "simplelogin"); };
						
			btnSignup = Helper.BuildFuzzlinesButton(new  RectangleF(20, screenSize.Height / 2 + 80, btnWEn, 47)); 
			btnSignup.SetTitle (Translations.MSG("splash_signup", lang), UIControlState.Normal);
			View.AddSubview (btnSignup);
			btnSignup.TouchUpInside += (sender, e) => {
				
				// GetProviders(false) lists disabled providers as well. The last known location of
				// the first provider is stored, and it may be null.
				LocationManager locationManager = (LocationManager)GetSystemService(Context.LocationService);
				IList<string> acceptedLocationProviders = locationManager.GetProviders(false);
				if ((acceptedLocationProviders as ICollection<string>).Count > 0) {
					SessionState.LastLocation = locationManager.GetLastKnownLocation(acceptedLocationProviders[0]);
				}
				SetDatabaseAndLinks();
				MXContainer.Navigate(null, "signup"); };
			btnSignup.Hidden = true;

			btnFacebook = Helper.BuildFbBlueButton(new  RectangleF(21, screenSize.Height / 2 + 140, 276,  47)); 
			btnFacebook.SetTitle (Translations.MSG("splash_fb", lang), UIControlState.Normal);
			View.AddSubview (btnFacebook);
			btnFacebook.Hidden = true;
			btnFacebook.TouchUpInside += (sender, e) => { 
				SetDatabaseAndLinks();
				LocationManager locationManager = (LocationManager)GetSystemService(Context.LocationService);
				IList<string> acceptedLocationProviders = locationManager.GetProviders(false);
				if ((acceptedLocationProviders as ICollection<string>).Count > 0) {
					SessionState.LastLocation = locationManager.GetLastKnownLocation(acceptedLocationProviders[0]);
				}

				// Hides the other choices and shows Cancel while the Facebook authorize flow is
				// running.
				InvokeOnMainThread(() => {
					lbInfo.Text = Translations.MSG("pleasewait_forfb", lang);
					btnCancel.SetTitle (Translations.MSG( "Cancel", lang ), UIControlState.Normal);
					btnCancel.Hidden = false;
					btnLogin.Hidden = true;
					btnFacebook.Hidden = true;
					btnSignup.Hidden = true;
					btnGuest.Hidden = true;
				});

				// The result returns through OnActivityResult into AuthorizeCallback, and then to
				// LoginDialogListener, which fans out through SessionEvents.
				SessionState.mFacebook.Authorize(this , new string[] {"email", "user_birthday"}, new LoginDialogListener());
				Utility.AddToTextLog("Sending facebook.Authorize");
			};


			// Cancel stops the startup thread if it is running, restores the sign-in buttons and
			// erases the saved Facebook token.
			btnCancel.TouchUpInside += (s, e) => { try {
					th.Abort();
					th = null;
				} catch (Exception ex) {}
				this.CancelledButtons();
			ClearAuthorization(); };


			if (SHOW_DB_SELECTION)
			{
				var selDb = Helper.ReadSetting("SelectedEvdavanDb");
				if (selDb != "")
				{
					// int.Parse throws on text that is not a number. The handlers below only ever
					// store "0" or "1".
					selectedDb = int.Parse(selDb);
				}

				
				btnDb1 = UIButton.FromType(UIButtonType.Custom);
				btnDb1.Frame = new RectangleF(20, 230, 35, 32);
				// checkbox1 is the checked image and checkbox0 the unchecked one. The two buttons
				// behave as a pair of radio buttons.
				if (selectedDb == 0) btnDb1.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
				else btnDb1.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
				btnDb1.TouchUpInside += (sender, e) => {
					selectedDb = 0;
					Helper.SaveSettings("SelectedEvdavanDb", "0");
					btnDb1.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
					btnDb2.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
				};
				View.AddSubview(btnDb1);

				UILabel l1 = new UILabel(new RectangleF(55, 230, 60, 32));
				l1.BackgroundColor = UIColor.Clear;
				l1.TextColor = UIColor.White;
				l1.Text = "Normal";
				View.AddSubview(l1);

				btnDb2 = UIButton.FromType(UIButtonType.Custom);
				btnDb2.Frame = new RectangleF(120, 230, 35, 32);
				if (selectedDb == 1) btnDb2.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
				else btnDb2.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
				btnDb2.TouchUpInside += (sender, e) => {
					selectedDb = 1;
					Helper.SaveSettings("SelectedEvdavanDb", "1");
					btnDb2.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
					btnDb1.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
				};
				View.AddSubview(btnDb2);

				UILabel l2 = new UILabel(new RectangleF(155, 230, 60, 32));
				l2.BackgroundColor = UIColor.Clear;
				l2.TextColor = UIColor.White;
				l2.Text = "Test 1";
				View.AddSubview(l2);
			}


			// activity indicator is shown instead of buttons 
			activityView = new UIActivityIndicatorView(new RectangleF((screenSize.Width - 30) / 2, lbInfo.Frame.Y - 30 - 5, 30, 30));
			activityView.Hidden = true;
			View.AddSubview(activityView);


			Helper.CalcThumbSizes();


			// The thread is kept in th, so Cancel can abort it and OnResume can tell whether it is
			// still running.
			th = new Thread(StartupThread);
			th.Start();
		}



		/// <summary>
		/// Returns the screen to its choice state after a cancelled or failed sign-in.
		/// </summary>
		public void CancelledButtons() {
			lbInfo.Text = Translations.MSG( "Canceled", lang );
			activityView.StopAnimating();
			activityView.Hidden = true;
			btnSignup.Hidden = false;
			btnFacebook.Hidden = false;
			btnLogin.Hidden = false;
			btnGuest.Hidden = false;
			btnCancel.Hidden = true;
		}


		 public override void Render()
		{
		}



		 /// <summary>
		 /// Copies one of two complete sets of HttpSender endpoints based on selectedDb. Any value
		 /// other than 0 or 1 leaves them unchanged. It is called before every navigation away and
		 /// at startup.
		 /// </summary>
		 public void SetDatabaseAndLinks() {
		 	if (SHOW_DB_SELECTION)
		 	{
				switch (selectedDb)
				{
					case 0:
						HttpSender.bucketLink = HttpSender.bucketLink0;
						HttpSender.destination = HttpSender.destination0;
						HttpSender.translations = HttpSender.translations0;
						HttpSender.musicLink = HttpSender.musicLink0;
						break;
					case 1:
						HttpSender.bucketLink = HttpSender.bucketLink1;
						HttpSender.destination = HttpSender.destination1;
						HttpSender.translations = HttpSender.translations1;
						HttpSender.musicLink = HttpSender.musicLink1;
						break;
				}
			}
		 }



		/// <summary>
		/// Runs on a background thread, so every change to the views goes through
		/// InvokeOnMainThread. It runs again after each successful Facebook login.
		/// </summary>
		public void StartupThread() {
			InvokeOnMainThread(() => {
				activityView.Hidden = false;
				activityView.StartAnimating();
			});


			// create folders
			if (!System.IO.Directory.Exists(Helper.CacheFolder)) System.IO.Directory.CreateDirectory(Helper.CacheFolder);
			// The images subfolder is created only after its parent cache folder exists.
			if (!System.IO.Directory.Exists(Helper.CacheFolder + "/images")) System.IO.Directory.CreateDirectory(Helper.CacheFolder + "/images");


			LocationManager locationManager = (LocationManager)GetSystemService(Context.LocationService);
			IList<string> acceptedLocationProviders = locationManager.GetProviders(false);
			if ((acceptedLocationProviders as ICollection<string>).Count > 0) {
				SessionState.LastLocation = locationManager.GetLastKnownLocation(acceptedLocationProviders[0]);
			}

					
			SetDatabaseAndLinks();

			// Show info text
			InvokeOnMainThread(() => {
				// A pending push message changes the status text to show that a notification is
				// being opened.
				if (SessionState.NotificationMsg != null && SessionState.NotificationMsg != "")
				{
					lbInfo.Text = Translations.MSG("opening_notification", lang);
				}
				else
				{
					lbInfo.Text = Translations.MSG("Connecting", lang);
				}
			});


			Thread.Sleep(100);
			string loc = "";
			if (SessionState.LastLocation != null)
			{
				// Invariant formatting keeps the dot as the decimal separator under the Estonian
				// locale, for example "59.43|24.75".
				loc = SessionState.LastLocation.Latitude.ToString(NumberFormatInfo.InvariantInfo) + "|" + SessionState.LastLocation.Longitude.ToString(NumberFormatInfo.InvariantInfo);
			}


			// validate FB info
			DateTime expires = DateTime.Now;
			string token = SessionState.mFacebook.AccessToken;
			// When the Facebook object holds no token, the value saved by SaveAuthorization is
			// loaded from preferences. The expiry that is read is not passed on.
			if (SessionState.mFacebook == null
				|| SessionState.mFacebook.AccessToken == null
				|| SessionState.mFacebook.AccessToken == "")
			{
				GetFBAccessInfo(ref token, ref expires);
				SessionState.mFacebook.AccessToken = token;
			}
			
			// A non-empty result is shown in lbInfo and also erases the saved Facebook token, so
			// that token is not offered again. Both outcomes then go to CheckIfCanContinue.
			string ret = BLService.ValidateConnectionAndSetupDatabase("", "", token, loc, SessionState.OpenWithLinkCode);

			InvokeOnMainThread(() => { activityView.Hidden = true;
				activityView.StopAnimating(); });

			if (ret == "") {

				InvokeOnMainThread(delegate() {
					lbInfo.Text = ret;
					this.CheckIfCanContinue();
				});
			}
			else {
				InvokeOnMainThread(delegate() {
					lbInfo.Text = ret;
					ClearAuthorization();
					this.CheckIfCanContinue();
				});
			}
		}

		/// <summary>
		/// Runs on the main thread. With no BLService.login it shows all sign-in choices; otherwise
		/// it keeps the spinner going and continues on th1.
		/// </summary>
		public void CheckIfCanContinue() {
			if (BLService.login == null) {
				Utility.AddToTextLog("Cannot continue - login missing");
				btnLogin.Hidden = false;
				btnSignup.Hidden = false;
				btnFacebook.Hidden = false;
				btnGuest.Hidden = false;

				btnCancel.Hidden = true;
				activityView.Hidden = true;
				btnGuest.Hidden = false;
				return;
			}

			activityView.Hidden = false;
			activityView.StartAnimating();
			
			th1 = new Thread(RunContinue);
			th1.Start();
		}


		/// <summary>
		/// Runs on a background thread. A pending notification takes the place of push
		/// registration, and the menu is opened only if the notification did not lead to a
		/// challenge.
		/// </summary>
		public void RunContinue()
		{
			Utility.AddToTextLog("Can continue - login ok");
			
			if ((SessionState.NotificationMsg != null) && (SessionState.NotificationMsg != ""))
			{
				if (!ProcessNotifications())
				{
					InvokeOnMainThread(delegate() {
						MXContainer.Navigate(null, "menu");
					});
				}
				
				return;
			}
			
			// Registers this device for push messages with the sender ids of the push receiver.
			PushClient.Register(this, PushHandlerBroadcastReceiver.SENDER_IDS);
			InvokeOnMainThread(delegate() {
				MXContainer.Navigate(null, "menu");
			});
		}

		/// <summary>
		/// Removes this activity's listener from the static list so that later logins no longer
		/// reach a destroyed activity.
		/// </summary>
		protected override void OnDestroy() {
			if (authListener != null) {
				MainSplashView.SessionEvents.RemoveAuthListener(authListener);
				authListener = null;
			}
			base.OnDestroy();
		}

		protected override void OnStop() { base.OnStop();
			// Stops the spinner when the screen is hidden.
			InvokeOnMainThread(() => { if (activityView != null) { activityView.Hidden = true; activityView.StopAnimating(); } } );  }
		/// <summary>
		/// Every resume after the startup thread has finished shows all sign-in choices again, for
		/// example when coming back from the login or signup screens.
		/// </summary>
		protected override void OnResume() { base.OnResume();
			// While the startup thread is alive, only the spinner is shown and the buttons are
			// left alone.
			if (th != null && th.IsAlive) { activityView.Hidden = false; activityView.StartAnimating(); return; }
			btnCancel.Hidden = true;
			lbInfo.Text = "";
			btnLogin.Hidden = false;
			btnSignup.Hidden = false;
			btnFacebook.Hidden = false;
			btnGuest.Hidden = false;
			activityView.Hidden = true; }


		#region OTHERS

		/// <summary>
		/// NotificationMsg holds fields separated by char 0x02, each with a key and value split by
		/// char 0x01. "message" is logged and "ext" holds comma-separated key:value pairs, where
		/// "c" names a challenge. For example, ext "c:42,x:1" gives ChallengeID 42 and opens
		/// "challenge/42/0". The message is cleared first, so it is handled once. Returns true only
		/// when a challenge id above zero was found.
		/// </summary>
		public bool ProcessNotifications()
		{
			if ((SessionState.NotificationMsg == null) || (SessionState.NotificationMsg == ""))
			{
				return false;
			}
			
			string[] fields = SessionState.NotificationMsg.Split((char)0x02);
			SessionState.NotificationMsg = "";
			
			string client_message = "";
			string custom_data = "";
			
			foreach (string field in fields)
			{
				string[] kvp = field.Split((char)0x01);
				// Fields that do not split into exactly two parts are skipped.
				if (kvp.Length == 2)
				{
					if (kvp[0] == "message")
					{
						client_message = kvp[1];
					}
					if (kvp[0] == "ext")
					{
						custom_data = kvp[1];
					}
				}
			}
			
			int ChallengeID = 0;
			if (custom_data != null)
			{
				string[] classes = custom_data.ToString().Split((char)',');
				foreach (string cls in classes)
				{
					string[] kvp = cls.Split(':');
					if (kvp.Length > 1)
					{
						try
						{
							switch (kvp[0])
							{
								case "c":
									// A value that is not a number throws, is logged below, and
									// leaves ChallengeID at its earlier value.
									ChallengeID = Int32.Parse(kvp[1]);
									break;
							}
						}
						catch (Exception ex)
						{
							Utility.AddToTextLog("parse problem:" + ex.Message);
						}
					}
				}
			}
			Utility.AddToTextLog("Alert: " + client_message);
			InvokeOnMainThread(() => 
			{
				if ((ChallengeID > 0))
				{
					var url = "challenge/" + ChallengeID + "/0";

					this.Navigate(url);
				}
			});
			
			return ChallengeID > 0;
		}


		/// <summary>
		/// Divides by the display's scaled density. At a density of 2.0, 30 pixels become 15 sp.
		/// </summary>
		public static float PixelsToSp(Context context, float px) {
			float scaledDensity = context.Resources.DisplayMetrics.ScaledDensity;
			return px/scaledDensity;
		}
		
		/// <summary>
		/// The inverse of PixelsToSp. At a density of 2.0, 15 sp become 30 pixels.
		/// </summary>
		public static float SpToPixels(Context context, float sp) {
			float scaledDensity = context.Resources.DisplayMetrics.ScaledDensity;
			return sp * scaledDensity;
		}

		//  these are very important
		//  callback for facebook authorize
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data){
			System.Console.Write("OnActivityResult");
			// Hands the returned activity result to the Facebook object, so it can complete the
			// sign-in started by Authorize and call the dialog listener.
			SessionState.mFacebook.AuthorizeCallback(requestCode, (int) resultCode, data);
		}

		/// <summary>
		/// Stores the Facebook object's current token and expiry. StartupThread reads them back
		/// through GetFBAccessInfo on a later start.
		/// </summary>
		internal void SaveAuthorization() {
			Utility.AddToTextLog("Saving facebook token");
			ISharedPreferencesEditor editor = Android.App.Application.Context.GetSharedPreferences(KEY, FileCreationMode.Private).Edit();
				editor.PutString(TOKEN, SessionState.mFacebook.AccessToken);
				editor.PutLong(EXPIRES, SessionState.mFacebook.AccessExpires);
				editor.Commit();	
		}
		
		
		/// <summary>
		/// Missing keys give an empty token and zero milliseconds. The expiry is the stored
		/// milliseconds added to 1990-01-01 01:01:01.001 and then converted to local time. Returns
		/// true only when a token was found.
		/// </summary>
		public static Boolean GetFBAccessInfo(ref string token, ref DateTime expires)
		{
			ISharedPreferences savedSession = Android.App.Application.Context.GetSharedPreferences(KEY, FileCreationMode.Private);
			token = savedSession.GetString(TOKEN, "");
			long dt = savedSession.GetLong(EXPIRES, 0);
			DateTime dd = new DateTime(1990, 1, 1, 1, 1, 1, 1);
			dd = dd.AddMilliseconds(dt);
			dd = dd.ToLocalTime();
			expires = dd;
			
			if (token != "")
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Clears every key in the session preferences file, both token and expiry.
		/// </summary>
		public static void ClearAuthorization() {
			ISharedPreferencesEditor editor = Android.App.Application.Context.GetSharedPreferences(KEY, FileCreationMode.Private).Edit();
			editor.Clear();
			editor.Commit();
		}
		
		
		/// <summary>
		/// Opens the Facebook "feed" dialog with these fields. Only a completed post shows a
		/// confirmation alert through PostDialogListener.
		/// </summary>
		public static void PostUserWall(Activity activity, string name, string caption, string longtext, string link, string photoLink)
		{
			Bundle parameters = new Bundle();
			parameters.PutString("name", name);
			parameters.PutString("caption", caption);
			parameters.PutString("description", longtext);
			parameters.PutString("link", link);
			parameters.PutString("picture", photoLink);
			
			SessionState.mFacebook.Dialog(activity, "feed", parameters, new PostDialogListener(activity));
		}
		
		#endregion
		
		
		#region LISTENERS
		/// <summary>
		/// Static listener lists that live as long as the process. Listeners are notified in the
		/// order they were added. A listener added twice is called twice, and Remove drops only its
		/// first entry.
		/// </summary>
		public class SessionEvents {
			
			public interface IAuthListener {
				void OnAuthSucceed();
				void OnAuthFail(string error);
			}

			public interface ILogoutListener {
				void OnLogoutBegin();
				void OnLogoutFinish();
			}
			
			private static LinkedList<IAuthListener> mAuthListeners = new LinkedList<IAuthListener>();
			private static LinkedList<ILogoutListener> mLogoutListeners = new LinkedList<ILogoutListener>();

			public static void AddAuthListener(IAuthListener listener) {
				mAuthListeners.AddLast(listener);
			}

			public static void RemoveAuthListener(IAuthListener listener) {
				mAuthListeners.Remove(listener);
			}

			public static void AddLogoutListener(ILogoutListener listener) {
				mLogoutListeners.AddLast(listener);
			}

			public static void RemoveLogoutListener(ILogoutListener listener) {
				mLogoutListeners.Remove(listener);
			}

			public static void OnLoginSuccess() {
				foreach (IAuthListener listener in mAuthListeners) {
					listener.OnAuthSucceed();
				}
			}
			
			public static void OnLoginError(string error) {
				foreach (IAuthListener listener in mAuthListeners) {
					listener.OnAuthFail(error);
				}
			}

			public static void OnLogoutBegin() {
				foreach (ILogoutListener listener in mLogoutListeners) {
					listener.OnLogoutBegin();
				}
			}

			public static void OnLogoutFinish() {
				foreach (ILogoutListener listener in mLogoutListeners) {
					listener.OnLogoutFinish();
				}
			}
		}
		
		/// <summary>
		/// On success, saves the token and reruns StartupThread, which then finds the token already
		/// in memory. On failure, it restores the buttons and wipes the saved session.
		/// </summary>
		public class SampleAuthListener : MainSplashView.SessionEvents.IAuthListener {
			
			private MainSplashView parent;

			public SampleAuthListener(MainSplashView parent)  {
				this.parent = parent;
			}
			public void OnAuthSucceed() {
				parent.SaveAuthorization();
				parent.th = new Thread(parent.StartupThread);
				parent.th.Start();
			}
			public void OnAuthFail(string error) {
				System.Console.Write("EVDAVAN FAILED AT FB AUTH!");
				parent.CancelledButtons();
				MainSplashView.ClearAuthorization();
			}
		}
		
		/// <summary>
		/// Only a completed post has an effect, which is a confirmation alert. Errors and
		/// cancellation are ignored.
		/// </summary>
		public class PostDialogListener : Java.Lang.Object, Com.Facebook.Android.Facebook.IDialogListener  {
			
			Activity activity;
			public PostDialogListener(Activity a)  {
				activity = a;
			}
			public void OnComplete(Bundle values) {
				UIAlertView alert = new UIAlertView(Translations.MSG("fb_post_done"), Translations.MSG("fb_post_success"), null, Translations.MSG("OK"));
				alert.Show(activity);
			}
			public void OnFacebookError(FacebookError error) {
			}
			public void OnError(DialogError error) {
			}
			public void OnCancel() {
			}
		}

		/// <summary>
		/// Turns every dialog outcome into a SessionEvents call. A cancel is reported as the error
		/// "Action Canceled", so the screen returns to its sign-in choices.
		/// </summary>
		public class LoginDialogListener : Java.Lang.Object, Com.Facebook.Android.Facebook.IDialogListener {
			public void OnComplete(Bundle values)
			{
				System.Console.Write("EVDAVAN LoginDialogListener: on complete");
				MainSplashView.SessionEvents.OnLoginSuccess();
			}

			public void OnFacebookError(FacebookError error) {
				System.Console.Write("EVDAVAN LoginDialogListener: on OnFacebookError");
				MainSplashView.SessionEvents.OnLoginError(error.Message);
			}

			public void OnError(DialogError error) {
				System.Console.Write("EVDAVAN LoginDialogListener: on OnError");
				MainSplashView.SessionEvents.OnLoginError(error.Message);
			}

			public void OnCancel() {
				System.Console.Write("EVDAVAN LoginDialogListener: on OnCancel");
				MainSplashView.SessionEvents.OnLoginError("Action Canceled");
			}

		}
		#endregion
	}
}
