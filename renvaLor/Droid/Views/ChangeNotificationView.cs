/*
 * Shows a settings screen where six checkbox buttons each stand for one bit of
 * BLService.login.NotificationFlags: 1, 2, 4, 8, 16 and 32. OnCreate reads the current flags to
 * pick each box's image. Each tap flips its bit directly on the shared login object and swaps the
 * image, so edits take effect in memory before any save. The Save button shows a wait view and
 * runs SaveNotificationSettings on a new thread. That method calls BLService, then returns to the
 * UI thread to hide the wait view and either show the returned message or close the screen.
 */
using System;
using System.Drawing;
using System.Threading;
using Android.App;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.PM;
using Android.Locations;
using renvaLor.Droid.UILib;
using renvaLor.Droid.Views;
using renvaLor;
using renvaLor.Droid;

namespace renvaLor.Droid.Views
{
	[Activity(Label = "Notification settings", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ChangeNotificationView : UIViewActivity
	{
		/// <summary>
		/// Shown for the duration of each save and hidden again when the result comes back.
		/// </summary>
		EvdavanFullscreenWaitView waitView;
		/// <summary>
		/// Holds the most recent save thread; each tap on Save starts a new one without waiting for
		/// an earlier one.
		/// </summary>
		Thread th;
		private UIButton btnSave;
		private UIButton btnChk1;
		private UIButton btnChk2;
		private UIButton btnChk3;
		private UIButton btnChk4;
		private UIButton btnChk5;
		private UIButton btnChk6;
		private UILabel lb1;
		private UILabel lb2;
		private UILabel lb3;
		private UILabel lb4;
		private UILabel lb5;
		private UILabel lb6;

		protected override void OnCreate (Bundle bundle)
		{
			// base.OnCreate must run first, because it builds View and NavBar, which everything
			// below uses.
			base.OnCreate (bundle);

			// SetNavBar returns the back button it places on NavBar. Tapping it goes through
			// OnBackPressed, so the base class's transition and restart handling apply.
			var btnBack = Helper.SetNavBar(this.NavBar, Translations.MSG("settings_notification").ToUpper(), Helper.NavarButtonIcons.prev);
			btnBack.TouchUpInside += (s, e) => { this.OnBackPressed(); };
			
			if (waitView == null) {
				// Built at width 320 and the full view height so it can cover the screen while
				// saving.
				waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, this.View.Frame.Height));
				this.View.AddSubview(waitView);
			}

			// The background starts at y 44, the same amount by which the base class offsets
			// content when it builds the nav bar, and is stretched to fill its frame.
			var imgBg = new UIImageView(new RectangleF(0, 44, 320, View.Frame.Height));
			imgBg.Image = UIImage.FromFile("Images/noisy_bg.png");
			imgBg.ContentMode = UIViewContentMode.ScaleToFill;
			View.AddSubview (imgBg); 
			
			var lbtxt2 = new UILabel(new RectangleF(20, 56, 280, 50));
			lbtxt2.Lines = 2;
			lbtxt2.Text = Translations.MSG ("settings_notifications_willsend");
			lbtxt2.Font = UIFont.FromName("AvenirNextBld.ttf", 16f);
			lbtxt2.TextColor = Helper.DarkGrayTitleTextColor;
			lbtxt2.TextAlignment = UITextAlignment.Left;
			lbtxt2.BackgroundColor = UIColor.Clear;
			View.AddSubview (lbtxt2);
			
			// Rows start at y 114 and each is sepy (40) below the previous one, so the six rows
			// sit at 114, 154, 194, 234, 274 and 314. Labels start 45 right of the checkbox, at x
			// 53. Each checkbox is placed 7 above its label's top, so the 32-high image lines up
			// roughly with the 25-high label.
			int startx = 8;
			int starty = 114;
			int sepy = 40;
			
			// flagId=1
			lb1 = new UILabel(new RectangleF(startx + 45, starty, 265, 25));
			lb1.Text =Translations.MSG ("settings_notifications_1");
			lb1.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 16f);
			lb1.TextColor = Helper.DarkGrayTitleTextColor;
			lb1.TextAlignment = UITextAlignment.Left;
			lb1.BackgroundColor = UIColor.Clear;
			View.AddSubview (lb1);
			
			btnChk1 =  UIButton.FromType(UIButtonType.Custom);
			btnChk1.Frame = new RectangleF (startx, starty-7, 35, 32);
			// The test is on the bit, not on equality: with flags 5 (1 + 4), boxes 1 and 3 start
			// checked and the others unchecked.
			if ((BLService.login.NotificationFlags & 1) > 0)
				btnChk1.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			else
				btnChk1.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			View.AddSubview(btnChk1);

			starty += sepy;
			// flagId=2
			lb2 = new UILabel(new RectangleF(startx + 45, starty, 265, 25));
			lb2.Text = Translations.MSG ("settings_notifications_2");
			lb2.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 16f);
			lb2.TextColor = Helper.DarkGrayTitleTextColor;
			lb2.TextAlignment = UITextAlignment.Left;
			lb2.BackgroundColor = UIColor.Clear;
			View.AddSubview (lb2);
			
			btnChk2 =  UIButton.FromType(UIButtonType.Custom);
			btnChk2.Frame = new RectangleF (startx, starty-7, 35, 32);
			if ((BLService.login.NotificationFlags & 2) > 0)
				btnChk2.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			else
				btnChk2.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			View.AddSubview(btnChk2);
			
			starty += sepy;
			// flagId=4
			lb3 = new UILabel(new RectangleF(startx + 45, starty, 265, 25));
			lb3.Text = Translations.MSG ("settings_notifications_3");
			lb3.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 16f);
			lb3.TextColor = Helper.DarkGrayTitleTextColor;
			lb3.TextAlignment = UITextAlignment.Left;
			lb3.BackgroundColor = UIColor.Clear;
			View.AddSubview (lb3);
			
			btnChk3 =  UIButton.FromType(UIButtonType.Custom);
			btnChk3.Frame = new RectangleF (startx, starty-7, 35, 32);
			if ((BLService.login.NotificationFlags & 4) > 0)
				btnChk3.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			else
				btnChk3.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			View.AddSubview(btnChk3);
			
			starty += sepy;
			
			// flagId=8
			lb4 = new UILabel(new RectangleF(startx + 45, starty, 265, 25));
			lb4.Text = Translations.MSG ("settings_notifications_4");
			lb4.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 16f);
			lb4.TextColor = Helper.DarkGrayTitleTextColor;
			lb4.TextAlignment = UITextAlignment.Left;
			lb4.BackgroundColor = UIColor.Clear;
			View.AddSubview (lb4);
			
			btnChk4 =  UIButton.FromType(UIButtonType.Custom);
			btnChk4.Frame = new RectangleF (startx, starty-7, 35, 32);
			if ((BLService.login.NotificationFlags & 8) > 0)
				btnChk4.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			else
				btnChk4.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			View.AddSubview(btnChk4);

			starty += sepy;
			
			// flagId=16
			lb5 = new UILabel(new RectangleF(startx + 45, starty, 265, 25));
			lb5.Text = Translations.MSG ("settings_notifications_5");
			lb5.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 16f);
			lb5.TextColor = Helper.DarkGrayTitleTextColor;
			lb5.TextAlignment = UITextAlignment.Left;
			lb5.BackgroundColor = UIColor.Clear;
			View.AddSubview (lb5);
			
			btnChk5 =  UIButton.FromType(UIButtonType.Custom);
			btnChk5.Frame = new RectangleF (startx, starty-7, 35, 32);
			if ((BLService.login.NotificationFlags & 16) > 0)
				btnChk5.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			else
				btnChk5.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			View.AddSubview(btnChk5);
			
			starty += sepy;
			
			// flagId=32
			lb6 = new UILabel(new RectangleF(startx + 45, starty, 265, 25));
			lb6.Text = Translations.MSG ("settings_notifications_6");
			lb6.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 16f);
			lb6.TextColor = Helper.DarkGrayTitleTextColor;
			lb6.TextAlignment = UITextAlignment.Left;
			lb6.BackgroundColor = UIColor.Clear;
			View.AddSubview (lb6);
			
			btnChk6 =  UIButton.FromType(UIButtonType.Custom);
			btnChk6.Frame = new RectangleF (startx, starty-7, 35, 32);
			if ((BLService.login.NotificationFlags & 32) > 0)
				btnChk6.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			else
				btnChk6.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			View.AddSubview(btnChk6);
			
			// Each handler checks its bit before subtracting or adding it, so the arithmetic
			// toggles only that bit. With flags 5, a tap on box 2 sees 5 & 2 = 0 and adds 2,
			// giving 7. A tap on box 1 then sees 7 & 1 = 1 and subtracts 1, giving 6. The change
			// goes into BLService.login at once, and nothing on this screen undoes it if the user
			// leaves without saving.
			btnChk1.TouchUpInside += (object sender, EventArgs e) => {
				if ((BLService.login.NotificationFlags & 1) > 0) {
					btnChk1.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
					BLService.login.NotificationFlags -= 1;
				}
				else {
					btnChk1.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
					BLService.login.NotificationFlags += 1;
				}
			};
			btnChk2.TouchUpInside += (object sender, EventArgs e) => {
				if ((BLService.login.NotificationFlags & 2) > 0) {
					btnChk2.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
					BLService.login.NotificationFlags -= 2;
				}
				else {
					btnChk2.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
					BLService.login.NotificationFlags += 2;
				}
			};
			btnChk3.TouchUpInside += (object sender, EventArgs e) => {
				if ((BLService.login.NotificationFlags & 4) > 0) {
					btnChk3.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
					BLService.login.NotificationFlags -= 4;
				}
				else {
					btnChk3.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
					BLService.login.NotificationFlags += 4;
				}
			};
			btnChk4.TouchUpInside += (object sender, EventArgs e) => {
				if ((BLService.login.NotificationFlags & 8) > 0) {
					btnChk4.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
					BLService.login.NotificationFlags -= 8;
				}
				else {
					btnChk4.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
					BLService.login.NotificationFlags += 8;
				}
			};
			btnChk5.TouchUpInside += (object sender, EventArgs e) => {
				if ((BLService.login.NotificationFlags & 16) > 0) {
					btnChk5.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
					BLService.login.NotificationFlags -= 16;
				}
				else {
					btnChk5.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
					BLService.login.NotificationFlags += 16;
				}
			};
			btnChk6.TouchUpInside += (object sender, EventArgs e) => {
				if ((BLService.login.NotificationFlags & 32) > 0) {
					btnChk6.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
					BLService.login.NotificationFlags -= 32;
				}
				else {
					btnChk6.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
					BLService.login.NotificationFlags += 32;
				}
			};
			
			// Save sits at y 354, below the last row's label, which ends at 314 + 25 = 339.
			btnSave = Helper.BuildCamorkaOrangeButton(new RectangleF(100, 354, 120, 47));
				
			btnSave.SetTitle(Translations.MSG("save"), UIControlState.Normal);
			btnSave.TouchUpInside += (sender, e) => {
				
				// The wait view is shown on the UI thread before the worker starts, so it stays
				// visible for the whole save.
				waitView.Hidden = false;
				waitView.StartAnimating();
				
				// The BLService call runs off the UI thread, so SaveNotificationSettings has to
				// hand any view changes back to the UI thread.
				th = new Thread(SaveNotificationSettings);
				th.Start();
			};
			View.AddSubview(btnSave);
		}
		
		protected override void OnStop()
		{
			base.OnStop();
		}
		
		public override void OnBackPressed()
		{
			base.OnBackPressed ();
		}

		protected override void OnResume()
		{ 
			base.OnResume ();
		}

		void SaveNotificationSettings()
		{
			// Runs on the worker thread. An empty returned string counts as success; any other
			// text is shown to the user.
			var ret = BLService.SaveNotificationSettings ();
			
			// All view updates go through InvokeOnMainThread because Android views may only be
			// touched from the UI thread.
			InvokeOnMainThread(() => { 
				// Hiding the wait view is wrapped so that a failure there does not stop the result
				// from being reported.
				try {
					waitView.Hidden = true;
					waitView.StopAnimating();
				} catch { }

				if (ret != "") {
					// An alert needs a live activity window, so when the activity is already
					// finishing the message goes to a Toast on the application context instead.
					if (IsFinishing) {
						Toast.MakeText(Application.Context, ret, ToastLength.Long).Show();
					} else {
						UIAlertView alert = new UIAlertView("",  ret, null, "OK", null);
						alert.Show(this);
					}
				} else {
					try {
						waitView.Hidden = true;
						waitView.StopAnimating();
					} catch { }
	
					// On success the screen closes through OnBackPressed, which also plays the
					// back transition.
					this.OnBackPressed();
				}
			});
		} 
	}
}
