/*
 * Sends a password-reset request for the signed-in account and reports the result. Tapping the
 * send button shows a cancellable "please wait" dialog and starts a background thread that runs
 * ResetPassword. ResetPassword makes the blocking service call and then switches back to the UI
 * thread to close the dialog. There it shows either the text the service returned or a success
 * alert whose button leaves the screen. The dialog and the worker thread are kept in fields so
 * that the cancel handler and the completion code can reach them.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Ads;
using Android.Util;
using Android.Graphics;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Platform.Android;
using MeltaTor.Droid.UILib;
using Android.Net;
using OpenTK.Graphics.ES10;
using MonoCross.Navigation;
using MeltaTor.Controllers;
using Com.Android.Vending.Billing;
using System.Threading;


namespace MeltaTor.Droid.Views
{
	[Activity( Label = "Change password", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait )]			
	public class ChangePasswordView : UIViewActivity
	{
		/// <summary>
		/// Created anew on every tap of the send button; ResetPassword closes it from the UI thread
		/// when the call returns.
		/// </summary>
		private UIAlertView progressDialog;
		/// <summary>
		/// Worker running ResetPassword; the dialog's cancel handler aborts it and clears the
		/// field.
		/// </summary>
		private Thread th;

		/// <summary>
		/// Called when [create].
		/// </summary>
		/// <param name="bundle">The bundle.</param>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
	
			/// Navbar
			UIButton  backBtn = Helper.SetNavBar(NavBar,Translations.MSG("editprofile_changepsw_title"),Helper.NavarButtonIcons.prev);
			backBtn.TouchUpInside += (s, e) => {
				OnBackPressed();
			};
			
			UIImageView imgBackground = new UIImageView(new System.Drawing.RectangleF (0f, 0f, 320f, View.Frame.Height));
			imgBackground.Image = UIImage.FromFile("Images/noisy_bg.png");
			imgBackground.ContentMode = UIViewContentMode.ScaleToFill;
			View.AddSubview(imgBackground);
			
			UILabel lblMessage = new UILabel(new System.Drawing.RectangleF(20, 104, 280, 100));
			lblMessage.Lines = 10;
			lblMessage.Text = Translations.MSG("editprofile_willsendlink");
			lblMessage.Font = UIFont.FromName(Helper.MediumFontName, 16);
			lblMessage.TextColor = Helper.DarkGrayTitleTextColor;
			lblMessage.TextAlignment = UITextAlignment.Center;
			lblMessage.BackgroundColor = UIColor.Clear;
			View.AddSubview(lblMessage);
			
			UIButton btnSend = Helper.BuildFuzzlinesButton(new System.Drawing.RectangleF(100, 224, 120, 47));
			btnSend.SetTitle(Translations.MSG("send"),UIControlState.Normal);
			// Each tap creates a new dialog and a new thread and overwrites both fields.
			btnSend.TouchUpInside += delegate(object sender, EventArgs e) {
				progressDialog = new UIAlertView("",Translations.MSG("pleasewait"),null,Translations.MSG("Cancel"), null);
				progressDialog.Show(this);
				progressDialog.Clicked += delegate(object sender1, Android.Content.DialogClickEventArgs buttonArgs) {
					// Abort is wrapped in an empty catch, so a thread that has already finished or
					// failed to abort does not surface an error.
					if(th!=null)
					{
						try
						{
							th.Abort();
							th = null;
						}
						catch{}
					}
				};
				th =  new Thread(new ThreadStart(ResetPassword));
				th.Start();
			};
			
			View.AddSubview(btnSend);
		}
		
		/// <summary>
		/// Called when [stop].
		/// </summary>

		protected override void OnStop()
		{
			base.OnStop();
		}
		
		/// <summary>
		/// Raises the back pressed event.
		/// </summary>
		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
		}
		
		/// <summary>
		/// Called when [resume].
		/// </summary>
		protected override void OnResume ()
		{
			base.OnResume ();

		}

		private void ResetPassword()
		{
			// Blocking network call made on the worker thread; the email is lower-cased before it
			// is sent.
			var ret = BLService.ResetPassword(BLService.login.Email.ToLower());
			// UI widgets may only be touched on the main thread, so all result handling is posted
			// there.
			InvokeOnMainThread
			(
				new Action 
				(
					delegate ()
					{
						// If the user has already left the activity, showing dialogs on it would
						// fail, so the result is dropped.
						if (IsFinishing)
							return;
						try
						{
							this.progressDialog.DismissWithClickedButtonIndex(-1, true);
						} 
						catch{}
						// A non-empty result is shown to the user as the message text; an empty
						// result counts as success.
						if(ret!="")
						{
							UIAlertView alert = new UIAlertView("",ret,null, "OK", null);
							alert.Show(this);
						}
						else
						{
							this.progressDialog.DismissWithClickedButtonIndex(-1, true);
							UIAlertView alert = new UIAlertView("",Translations.MSG("account_resetdone"),null, "OK", null);
							// Dismissing the success alert runs the normal back navigation,
							// closing this screen.
							alert.Clicked+=delegate(object s,DialogClickEventArgs e) 
							{
								OnBackPressed();
							};
							alert.Show(this);
						}
					}
				)
			);
	
		}

	}
}
