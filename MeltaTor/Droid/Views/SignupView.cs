/*
 * Renders a signup form with email, password and name fields, checks them when the signup button
 * is tapped, then creates the account on a background thread behind a cancellable wait dialog. The
 * button handler and RunSignUp read the entry fields that Render creates. The progress dialog and
 * the thread in th are shared by the tap handler, the Cancel handler and RunSignUp. RunSignUp
 * sends its result back to the UI thread, where it either shows the returned error text or
 * navigates to the menu.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using MonoCross.Navigation;
using MeltaTor.Controllers;
using MeltaTor.Droid.UILib;
using Android.Dialog;
using Android.Content.PM;

namespace MeltaTor.Droid.Views
{
	[Activity (Label = "Login view", ScreenOrientation = ScreenOrientation.Portrait, NoHistory=true)]
	public class SignupView : UIDialogViewActivity<SignupLoginData, SignupController>
	{
		private EntryElement loginElement;
		private EntryElement passwordElement;
		private EntryElement nameElement;
		private UIAlertView progressDialog;
		
		private UIButton btnTerms;
		private UIButton btnSignup;
		
		protected  override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			this.RequestedOrientation = ScreenOrientation.Portrait;
			// Panning moves the window so the focused field stays visible above the soft keyboard,
			// instead of resizing the layout.
			this.Window.SetSoftInputMode (SoftInput.AdjustPan);
				
			UIImage img = UIImage.FromFile ("Images/back.png");
			((View)this.View.MainLayout).SetBackgroundDrawable (new BitmapDrawable (img.GetBitmap ()));
		
			var backBtn = Helper.SetNavBar (this.NavBar, Translations.MSG ("splash_signup"), Helper.NavarButtonIcons.prev);
			backBtn.TouchUpInside += delegate {
				OnBackPressed ();
			};
			
			// The null check keeps a repeated OnCreate on the same instance from adding a second
			// button and a second handler.
			if (btnSignup == null) {
				btnSignup = Helper.BuildFuzzlinesButton (new System.Drawing.RectangleF (180, 262, 120, 51));
				btnSignup.SetTitle (Translations.MSG ("splash_signup"), UIControlState.Normal);
				View.AddSubview (btnSignup);
				btnSignup.Enabled = true;
					
				btnSignup.TouchUpInside += delegate {
					if (this.loginElement.Value.Trim ().Length == 0 ) {
						new UIAlertView ("", Translations.MSG ("account_noemail"), null, "OK", null).Show (this);
						return;
					}
					if (this.loginElement.Value.Trim ().Length<5 || !this.loginElement.Value.Contains("@") || !this.loginElement.Value.Contains(".")) {
						new UIAlertView ("", Translations.MSG ("account_incorrectemail"), null, "OK", null).Show (this);
						return;
					}
					
					if (this.passwordElement.Value.Trim ().Length == 0) {
						new UIAlertView ("", Translations.MSG ("account_nopsw"), null, "OK", null).Show (this);
						return;
					}
					// Only the trimmed length is checked, so "abcd " counts as 4 and is rejected,
					// but an accepted password is sent untrimmed.
					if (this.passwordElement.Value.Trim ().Length < 5) {
						new UIAlertView ("", Translations.MSG ("account_pswshort"), null, "OK", null).Show (this);
						return;
					}
					// Names shorter than 5 characters after trimming are rejected with the same
					// "no name" message.
					if (this.nameElement.Value.Trim ().Length == 0 || this.nameElement.Value.Trim().Length<5) {
						new UIAlertView ("", Translations.MSG ("account_noname"), null, "OK", null).Show (this);
						return;
					}
					
					progressDialog = new UIAlertView ("", Translations.MSG ("pleasewait"), null, Translations.MSG ("Cancel"), null);
					progressDialog.Show (this);
					// Cancelling aborts the signup thread with Thread.Abort. Any failure during
					// the abort is swallowed.
					progressDialog.Clicked += delegate(object sender1, Android.Content.DialogClickEventArgs buttonArgs) {
						if (th != null) {
							try {
								th.Abort ();
								th = null;
							} catch {}
						}
					};
					// The handler keeps this thread in th so that the Cancel handler can abort it;
					// RunSignUp reads the entry values from this background thread.
					th = new System.Threading.Thread (RunSignUp);
					th.Start ();
				};
			}
		}

		public void Rebuild ()
		{
		}

		#region EMBEDDED CLASS Load UI LOGIC

		public override void Render ()
		{
			if (Root != null)
				Root.Clear ();

			// The fields are recreated with empty values on each render, so any text typed before
			// is discarded.
			loginElement = new EntryElement (Translations.MSG ("account_login"), "");
			passwordElement = new EntryElement (Translations.MSG ("account_password"), "");			
			nameElement = new EntryElement (Translations.MSG ("account_name"), "");			
				
			loginElement.Email = true;
			passwordElement.Password = true;

			Root = new RootElement (Translations.MSG ("account_navbar")) {
				new Section () {
					loginElement,
					passwordElement,
					nameElement
				}
			};
				
			// An empty header 10 points high leaves a small gap above the section.
			this.Root[0].HeaderView = new UIView ()
			{ 
				Frame = new System.Drawing.RectangleF (0, 0, 0, 10)
			};
		}

		#endregion
		
		#region

		/// <summary>
		/// The email is lowercased before it is sent. The "createnewaccount:" prefix in the name
		/// argument tells the validate call to create a new account rather than log in.
		/// </summary>
		public void RunSignUp ()
		{
			string sLoc = "";
			
			var location = SessionState.LastLocation;

			// Invariant formatting keeps the decimal separator a dot, for example "48.85|2.35".
			// Without a location, sLoc stays empty.
			if (location != null)
				sLoc = location.Latitude.ToString (System.Globalization.NumberFormatInfo.InvariantInfo) + "|" + location.Longitude.ToString (System.Globalization.NumberFormatInfo.InvariantInfo);


			string ret = BLService.ValidateConnectionAndSetupDatabase (loginElement.Value.ToLower (), passwordElement.Value, "createnewaccount:"+nameElement.Value, sLoc, SessionState.OpenWithLinkCode);
			
			InvokeOnMainThread (delegate {
				
				try {
					// The dialog may already have been closed by Cancel, so its dismissal is
					// wrapped in a try-catch.
					progressDialog.DismissWithClickedButtonIndex (-1, true);
				} catch {}

				// An empty string means success. Any other value is shown as the error text, and
				// the form stays open for another try.
				if (ret != "") {
					new UIAlertView ("", ret, null, "OK", null).Show (this);
				} else {
					progressDialog.DismissWithClickedButtonIndex (-1, true);
					// Success goes to the menu; the activity is declared NoHistory, so it leaves
					// the back stack.
					MXContainer.Navigate (null, "menu");
				}
			});
		}
		
		#endregion
	}
}
