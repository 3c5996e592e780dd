using System;
using Android.OS;
using Android.Content.PM;
using Android.Provider;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Net;
using Android.Content;


using MeltaTor.Droid.UILib;
using System.Drawing;
using MeltaTor.Droid.Views;

using MonoCross.Navigation;
using MonoCross.Droid;

namespace MeltaTor.Droid {
    /// <summary>
    /// NoHistory keeps the splash screen out of the back stack. SingleTop reuses the instance if it
    /// is already on top.
    /// </summary>
    [IntentFilter(new[] { Intent.ActionView },
        Categories=new[] {Intent.CategoryDefault, Intent.CategoryBrowsable},
        DataScheme= "fuzzlines")]
[Activity(MainLauncher = true, Theme="@style/Theme.Splash", ScreenOrientation = ScreenOrientation.Portrait, NoHistory=true, LaunchMode=Android.Content.PM.LaunchMode.SingleTop)]			
	public class SplashActivity : Activity
	{
        UIImageView imageView;
        UIView View;
        
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

            UIView.SetScreenCoeficients();

			// The Android ID is handed to BLService as the device identifier.
			String devId = Android.Provider.Settings.Secure.GetString (ContentResolver, Android.Provider.Settings.Secure.AndroidId);
			MeltaTor.BLService.devId = devId;
			
            // Translations are built only while Version is still 0.
            if (MeltaTor.Translations.Version == 0)
				MeltaTor.Translations.BuildTranslations();

			// The display height in pixels sets the flags: 960 or more sets IsRetina, and 1136 or
			// more also sets IsTall.
			Helper.IsRetina = base.WindowManager.DefaultDisplay.Height >= 960;
            Helper.IsTall = base.WindowManager.DefaultDisplay.Height >= 1136;

            RelativeLayout.LayoutParams layoutParams1 = new RelativeLayout.LayoutParams(-1, -1);
            View = new UIView();
            UIView.IsStatusBarVisible = true;

            RelativeLayout.LayoutParams layoutParams2 = new RelativeLayout.LayoutParams(new ViewGroup.MarginLayoutParams(-2, -2));
            layoutParams2.AddRule (LayoutRules.CenterInParent);

            SetContentView(View, layoutParams1);

            // The image height leaves out 64 units (44 plus 20) of the screen height. For example,
            // a ScreenH of 1280 gives 1216.
            SizeF size = new SizeF(UIView.ScreenW, UIView.ScreenH - 44 - 20);

            UIImage splashImg = UIImage.FromFile("Images/splash.png");
            View.BackgroundColor = UIColor.Clear;

            imageView = new UIImageView(splashImg);
            imageView.Frame = new System.Drawing.RectangleF(0, 0, size.Width, size.Height);
            imageView.ContentMode = UIViewContentMode.ScaleAspectFill;
            imageView.UserInteractionEnabled = false;
            View.AddSubview(imageView);

            SessionState.NotificationMsg = this.Intent.GetStringExtra ("notification");

			// This broadcast is sent at the end on every launch path. It carries the startupcode
			// extra only for fuzzlines links.
			Android.Content.Intent intent = new Android.Content.Intent("MonoCross.MainReceiver.FuzzLines");

            if (Intent.Data != null)
            {
				Android.Net.Uri u= Intent.Data;

				// The scheme is compared in lower case, so links with a differently cased scheme
				// also match.
				if(u.Scheme.ToString().ToLower()=="fuzzlines")				
				{
                    Utility.AddToTextLog("Must be fuzzlines url: " + u.ToString());

                    String code = u.ToString().Substring("fuzzlines://".Length);
                    
                    intent.PutExtra("startupcode", code);
                    SessionState.OpenWithLinkCode = code;
                    // The code ("c:ID") is read as a notification's extra data, which opens that challenge once logged in.
                    if (SessionState.NotificationMsg == null || SessionState.NotificationMsg.Length==0)
                        SessionState.NotificationMsg = "ext\u0001"+code;
				}
				else
				{
					// A data URI with any other scheme falls back to the intent's "data" extra.
					String data= Intent.GetStringExtra ("data");

                    if (data != null && data.Length > 0)
                    {
                        if (SessionState.NotificationMsg == null || SessionState.NotificationMsg.Length==0)
							SessionState.NotificationMsg = "ext\u0001"+data;
					}		
				}
			}			

            SendBroadcast(intent);
        }
	}
}
