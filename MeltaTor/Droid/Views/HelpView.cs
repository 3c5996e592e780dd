/*
 * Shows a portrait help screen with a navigation bar and back button, a stretched background
 * image, and a transparent web view that loads a fixed help page below the 44-point bar. A
 * full-screen wait overlay is built but starts hidden. The back button and the hardware back key
 * both finish with a canceled result.
 */
using System.Drawing;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Graphics;
using Android.Widget;
using Android.Content.PM;
using Android.Util;


using MeltaTor.Droid.UILib;
using MonoCross.Navigation;

namespace MeltaTor.Droid.Views
{
	[Activity (Label = "manual", ScreenOrientation=ScreenOrientation.Portrait, NoHistory=true)]			
	public class HelpView : UIViewActivity
	{
		EvdavanFullscreenWaitView waitView;
		UIWebView textView;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate(bundle);
			
			RequestedOrientation = ScreenOrientation.Portrait;
			
			var backBtn = Helper.SetNavBar(NavBar, Translations.MSG("menu_help"), Helper.NavarButtonIcons.prev );
			backBtn.TouchUpInside += (s, e) => { SetResult(Result.Canceled); Finish(); };
			
		
			var bg = new UIImageView(new RectangleF(0,44,320, View.Frame.Height) );
			bg.Image = UIImage.FromFile("Images/form_bg.png");
			bg.ContentMode = UIViewContentMode.ScaleToFill;
			View.AddSubview(bg);
			
			
			// The null checks stop a repeated OnCreate on the same instance from stacking extra
			// views; the frame is reset on every call either way.
			if(textView == null)
			{
				textView = new UIWebView(new RectangleF(0,44,320, View.Frame.Bottom-44))
				{
					BackgroundColor = UIColor.Clear
				};
				View.AddSubview( textView );
			}
			
			textView.Frame = new RectangleF(0,44,320, View.Frame.Bottom-44);
			
			textView.LoadRequest("http://www.helppages.example/help.html");
			
			
			if(waitView== null){
				// Added last, so it draws above the web view when it is shown.
				waitView = Helper.BuildWaitView(new RectangleF(0,0,320, UIView.ScreenH));
				View.AddSubview( waitView );
    		}
    		
    		waitView.Hidden = true;
			
		}
			
		public override void OnBackPressed ()
		{
			SetResult(Result.Canceled);
			Finish();
		}		
		
		protected override void OnResume ()
		{
			base.OnResume ();
		}
		
		protected void SendAccept()
		{	
			string ret = BLService.SendAcceptEULA();
				
			// The service call runs on the calling thread; only the UI changes are posted to the
			// main thread.
			InvokeOnMainThread( () => {
			
				waitView.Hidden = true;
				
				// An empty string means success. Any other text is shown to the user as the error
				// message.
				if(ret != "")
				{
					var alert = new UIAlertView("Error", ret, null, "OK", null);
					alert.Show(this);
				}
				else{
					Finish();
					MXContainer.Navigate(null, "menu");			
				}
			});
			
		}
	}
}
