/*
 * Portrait screen that asks the service to send a password reset for the logged-in account. Send
 * shows a wait overlay and starts ResetPassword on a worker thread. The result comes back through
 * InvokeOnMainThread, which hides the overlay and shows an alert. A non-empty service reply is
 * shown as is; an empty one shows the reset-done message and leaves the screen when its alert is
 * clicked.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Timers;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using Android.Dialog;
using MonoCross.Navigation;
using System.Threading;

using renvaLor.Droid.UILib;
using MonoCross;


namespace renvaLor.Droid.Views
{
	[Activity(Label="Change password", ScreenOrientation=ScreenOrientation.Portrait)]
	public class ChangePasswordView : UIViewActivity
	{

		private EvdavanFullscreenWaitView waitView;
		private Thread th;
		private UIButton btnSave;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			

			UIButton btnBack = Helper.SetNavBar(this.NavBar, Translations.MSG("editprofile_changepsw_title"), Helper.NavarButtonIcons.prev);
			btnBack.TouchUpInside += delegate(object s, EventArgs e) {
				OnBackPressed();	
			};

			if(waitView == null){				
				waitView = Helper.BuildWaitView(new RectangleF(0,0,320,View.Frame.Height));
				View.AddSubview(waitView);
			}

			UIImageView imageView = new UIImageView(new RectangleF(0,44,320,View.Frame.Height));
			imageView.Image = UIImage.FromFile("Images/noisy_bg.png");
			imageView.ContentMode = UIViewContentMode.ScaleToFill;
			View.AddSubview(imageView);
			
			UILabel lblHeader = new UILabel(new RectangleF(20,104,280,100));
			lblHeader.Lines = 10;
			lblHeader.Text = Translations.MSG("editprofile_willsendlink");
			lblHeader.Font = UIFont.FromName("AvenirNextMedium.ttf",16);
			lblHeader.TextColor = Helper.DarkGrayTitleTextColor;
			lblHeader.TextAlignment = UITextAlignment.Center;
			lblHeader.BackgroundColor = UIColor.Clear;
			View.AddSubview(lblHeader);
				
			
			// x 100 with width 120 spans 100 to 220, which centres the button on the 320-wide
			// frames used for the overlay and background image.
			btnSave = Helper.BuildCamorkaOrangeButton(new RectangleF(100,224,120,47)); 
			btnSave.SetTitle(Translations.MSG("send"), UIControlState.Normal);
			// Each tap shows the overlay and starts a new worker thread stored in th.
			btnSave.TouchUpInside += delegate {
				this.waitView.Hidden = false;
				this.waitView.StartAnimating();
				this.th = new Thread(this.ResetPassword);
				this.th.Start();
			};
			View.AddSubview(btnSave);
		}
		
		protected override void OnStop ()
		{
			base.OnStop ();
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
		}
		protected override void OnResume ()
		{
			base.OnResume ();
		}

		private void ResetPassword(){
			// Without a login there is no email to use, so the overlay is hidden and the user is
			// asked to log in again before any service call.
			if(BLService.login == null){
				this.InvokeOnMainThread(() => {
					if(this.waitView != null){
						this.waitView.Hidden = true;
						this.waitView.StopAnimating();
					}
					UIAlertView alert = new UIAlertView("", "Login missing. Please relogin!", null, "OK" ,null);
					alert.Show(this);
				});
				return;
			}

			// Runs on the worker thread; the email is lowercased before it is sent.
			string ret = BLService.ResetPassword(BLService.login.Email.ToLower());

			this.InvokeOnMainThread(() => {
				// Skips all UI work if the activity is already finishing when the reply arrives,
				// so no alert is shown on a closing window.
				if(IsFinishing)
					return;
				try{
					if(this.waitView != null){
						this.waitView.Hidden = true;
						this.waitView.StopAnimating();
					}
				} catch{ }



				if(ret != ""){
					UIAlertView alert = new UIAlertView("", ret, null, "OK" ,null);
					alert.Show(this);
				}else{
					if(this.waitView != null){
						this.waitView.Hidden = true;
						this.waitView.StopAnimating();
					}
					UIAlertView alert = new UIAlertView("", Translations.MSG("account_resetdone"), null, "OK" ,null);
					// Clicking the success alert goes back, which closes this screen.
					alert.Clicked += delegate(Object s, DialogClickEventArgs e) {
						OnBackPressed();
					};
					alert.Show(this);
				}
			});
		}
	}
}
