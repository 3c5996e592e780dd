/*
 * Serves as the launcher and link-entry screen. It prepares screen metrics, the device id and
 * translations, then shows a full-screen splash image. It records how the app was opened: a push
 * notification payload, a camorka link code, or a "data" extra. It then hands control on by
 * broadcasting an intent to the main receiver action, sending it on every launch and adding the
 * link code only for camorka links.
 */
using System;
using System.Drawing;
using MonoCross.Navigation;
using MonoCross.Droid;
using renvaLor.Droid.Views;
using renvaLor.Droid.UILib;
using Android.App;
using Android.OS;
using Android.Webkit;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Java.Util;
using Java.Nio.Charset;
using Java.Lang;
using Android.Bluetooth;

namespace renvaLor.Droid
{
	/// <summary>
	/// NoHistory keeps the splash off the back stack. The browsable filter on the camorka scheme
	/// lets links open the app through this activity.
	/// </summary>
	[Activity(MainLauncher = true, Theme = "@style/Theme.Splash", NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    [IntentFilter(new[] { Intent.ActionView }, 
        Categories=new[] { Intent.CategoryDefault,Intent.CategoryBrowsable },
        DataScheme="camorka")]
	public class SplashActivity : Activity
    {
        UIImageView imageView;
        UIView View;
		protected override void OnCreate(Bundle bundle)
		{
            base.OnCreate(bundle);
            // Runs before any UIView is built or screen sizes are read below.
            UIView.SetScreenCoeficients();
            SessionState.CurrentActivityName = GetType().Name;
            BLService.devId = Android.Provider.Settings.Secure.GetString(this.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            // Translations are built only while Version is still 0.
            if (Translations.Version == 0)
            {
                Translations.BuildTranslations();
            }

            // Both flags depend only on display height; a 1280-pixel-tall display sets both, and a
            // 1000-pixel one sets only IsRetina.
            Helper.IsRetina = WindowManager.DefaultDisplay.Height >= 960;
            Helper.IsTall = WindowManager.DefaultDisplay.Height >= 1136;


            RelativeLayout.LayoutParams params_zero = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent, RelativeLayout.LayoutParams.FillParent);
            View = new UIView();
            UIView.IsStatusBarVisible = true;

            RelativeLayout.LayoutParams paramsV1 = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
            paramsV1.AddRule(LayoutRules.CenterInParent);
            SetContentView(View, params_zero);

            // The image area is the screen height less 64; for ScreenH 800 it is 736 high.
            SizeF mainSizeF = new SizeF(UIView.ScreenW, UIView.ScreenH - 44f - 20f);

            UIImage img = UIImage.FromFile("Images/splash.png");

            View.BackgroundColor = UIColor.Clear;

            imageView = new UIImageView(img);
            imageView.Frame = new RectangleF(0, 0, mainSizeF.Width, mainSizeF.Height);
            // Fills the whole frame, cropping the image rather than leaving bars.
            imageView.ContentMode = UIViewContentMode.ScaleAspectFill;
            // The image ignores touches.
            imageView.UserInteractionEnabled=false;
            View.AddSubview(imageView);

            // GCM args
            SessionState.NotificationMsg = Intent.GetStringExtra("notification");

            // This broadcast goes out on every launch; only the link branch below adds an extra to
            // it.
            Intent i = new Intent("MonoCross.MainReceiver.renvaLor");
            if (this.Intent.Data!=null)
            {
                var data = this.Intent.Data;
                if (data.Scheme.ToString().ToLower() == "camorka")
                {
                    Utility.AddToTextLog("Must be camorka url: "+data.ToString());
                    string startupCode = data.ToString().Substring("camorka://".Length);
                    i.PutExtra("startupcode", startupCode);
                    SessionState.OpenWithLinkCode = startupCode;
                }
                else
                {
                    // Read only when the intent carries data that is not a camorka link.
                    string extraData = Intent.GetStringExtra("data");
                    if (extraData != null && extraData.Length>0)
                    {
                        // A notification payload from a push tap takes precedence over the "data"
                        // extra.
                        if (SessionState.NotificationMsg == null || SessionState.NotificationMsg.Length == 0)
                        {
                            SessionState.NotificationMsg = "ext\u0001"+extraData;
                        }
                    }
                }
            }
            SendBroadcast(i);
		}
	}
}
