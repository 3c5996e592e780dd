/*
 * Form screen for creating a contest, built in Render as Android.Dialog elements: name, start and
 * end dates, description, public flag, follower notification and a save button. The save button
 * runs Save on a worker thread; Save turns away overlapping saves with isSaving, validates with
 * CheckInput, then starts CreateContest on a further thread stored in th, which the base OnStop
 * aborts if the activity stops first. CreateContest shows the wait overlay and calls
 * BLService.CreateContest. Back on the UI thread it either shows the returned message or opens the
 * new contest, offering invitations when a current access token exists.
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
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

using Android.Dialog;
using MonoCross.Navigation;
using System.Threading;

using renvaLor.Droid.UILib;
using MonoCross;
using Android.Hardware;
using Android.Views.InputMethods;
using renvaLor.Controllers;

namespace renvaLor.Droid.Views
{
	/// <summary>
	/// NoHistory keeps this form out of the back stack once the user leaves it, and SingleTop
	/// reuses an instance already on top instead of stacking another.
	/// </summary>
	[Activity(Label="Create contest view", ScreenOrientation=ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop, NoHistory=true)]  
	public class CreateContestView : UIDialogViewActivity<CreateContestData, CreateContestController>
	{
		private Android.Dialog.EntryElement nameElement;
		private DateTimeElementEx startDateElement;
		private DateTimeElementEx endDateElement;
		private MultilineEntryElement descriptionElement;
		private BooleanElement isPublicElement;
		private BooleanElement sendFollowersElement;
		private SaveButtonElement saveButtonElement;
		private UIButton btnSave;
		
		private EvdavanFullscreenWaitView waitView;
		/// <summary>
		/// Set when Save starts and cleared on failed validation, on a thrown service call, and
		/// when the result reaches the UI thread; taps made in between return early.
		/// </summary>
		private bool isSaving;

		protected override void OnCreate(Bundle bundle)
		{
			// Set before base.OnCreate so the window pans, rather than resizes, when the soft
			// keyboard opens for a field.
			this.Window.SetSoftInputMode(SoftInput.AdjustPan);
			base.OnCreate(bundle);
			this.RequestedOrientation = ScreenOrientation.Portrait;
		
			UIImage imageNoisyBg = UIImage.FromFile("Images/noisy_bg.png");
			View.MainLayout.SetBackgroundDrawable(new BitmapDrawable(imageNoisyBg.GetBitmap()));

			UIButton btnBack = Helper.SetNavBar(this.NavBar, Translations.MSG("create_title"), Helper.NavarButtonIcons.prev);
			btnBack.TouchUpInside += delegate(object sender, EventArgs e) {	OnBackPressed(); };
			
			if(waitView == null){
				waitView = Helper.BuildWaitView(new RectangleF(0,0,320,UIView.ScreenH));
				View.AddSubview(waitView);
			}

			// Drops any focus the list took while it was being built.
			this.ListView.ClearFocus();
			System.GC.Collect(0);
		}





		/// <summary>
		/// Runs on the thread started by the save button, which is why CheckInput posts its alerts
		/// to the UI thread.
		/// </summary>
		public void Save(){
			if(isSaving)
				return;
			this.isSaving = true;

			// On success th is replaced by the CreateContest thread, and Save's own thread then
			// ends.
			if(CheckInput())
			{
				th = new Thread(CreateContest);
				th.Start();
			}
			else
			{				
				this.isSaving = false;
			}
		}

		
		public override void OnBackPressed ()
		{
			base.OnBackPressed ();

			// Hides the soft keyboard if a view still holds focus, then empties Root.
			InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
			if(this.CurrentFocus != null)
				imm.HideSoftInputFromWindow(this.CurrentFocus.WindowToken, HideSoftInputFlags.None);
			
			Root.Clear();
		}

		/// <summary>
		/// Detaches the DateChanged handlers that Render attaches.
		/// </summary>
		protected override void OnStop ()
		{
			base.OnStop ();
			if(this.startDateElement != null){
				this.startDateElement.DateChanged -= new EventHandler(this.DateChanged);
			}
			if(this.endDateElement != null){
				this.endDateElement.DateChanged -= new EventHandler(this.DateChanged);
			}
		}








		public void Rebuild(){

		}

		/// <summary>
		/// Elements are created only on the first call and reused afterwards, so values typed
		/// before a re-render survive; Root is cleared and a fresh section holding the same
		/// elements is added.
		/// </summary>
		public override void Render(){
			if(this.Root != null){
				this.Root.Clear ();
			}
			
			if(this.nameElement == null){
				this.nameElement = new EntryElement(Translations.MSG("create_name"), "", Translations.MSG("create_name_placeholder"));
			}
			if(this.startDateElement == null){
				// Start defaults to today at the current whole hour, e.g. 14:37 gives today 14:00;
				// end defaults to four days later at 20:00, so the defaults pass both the period
				// check and the 30-day check.
				this.startDateElement = new DateTimeElementEx(this, Translations.MSG("create_start"), DateTime.Today.AddHours(DateTime.Now.Hour));
			}
			if(this.endDateElement == null){
				this.endDateElement = new DateTimeElementEx(this, Translations.MSG("create_end"), DateTime.Today.AddDays(4).AddHours(20));
			}
			if(this.descriptionElement == null){
				this.descriptionElement = new MultilineEntryElement(Translations.MSG("create_description"), Translations.MSG("create_description_placeholder"), "");
			}

			if(this.isPublicElement == null){
				this.isPublicElement = new BooleanElement(Translations.MSG("create_ispublic"), true);
			}
			
			if(this.sendFollowersElement == null){
				this.sendFollowersElement = new BooleanElement(Translations.MSG("create_notify"), true);
			}


			if(this.saveButtonElement == null){
				this.saveButtonElement = new SaveButtonElement("", this);
			}
			

			Section section = new Section ();
			section.Add (nameElement);
			section.Add (startDateElement);
			section.Add (endDateElement);
			section.Add (descriptionElement);
			section.Add (isPublicElement);
			section.Add (sendFollowersElement);
			section.Add (saveButtonElement);
			
			if(this.Root == null){
				RootElement root;
				root = new RootElement (Translations.MSG("account_navbar")){
						section
				};
				// Gives the first section an empty header 10 units high.
				root[0].HeaderView = new UIView(){ Frame = new RectangleF(0,0,0,10) };
				this.Root = root;
			}else{
				this.Root.Add(section);
				this.Root[0].HeaderView = new UIView(){ Frame = new RectangleF(0,0,0,10) };
			}

			// Removing before adding keeps one subscription per element however often Render runs;
			// removal with a new delegate works because delegates compare by target and method.
			if(this.startDateElement != null){
				this.startDateElement.DateChanged -= new EventHandler(this.DateChanged);
			}
			if(this.startDateElement != null){
				this.startDateElement.DateChanged += new EventHandler(this.DateChanged);
			}
			if(this.endDateElement != null){
				this.endDateElement.DateChanged -= new EventHandler(this.DateChanged);
			}
			if(this.endDateElement != null){
				this.endDateElement.DateChanged += new EventHandler(this.DateChanged);
			}
			
			System.GC.Collect(0);
		}
		
		/// <summary>
		/// Refreshes the list adapter so the rows redraw with the new date.
		/// </summary>
		private void DateChanged(object sender, EventArgs ev){
			((DialogAdapter)ListView.Adapter).NotifyDataSetChanged();
		}
		
		/// <summary>
		/// Reads values straight from the elements and returns false after posting one alert for
		/// the first rule that fails.
		/// </summary>
		private bool CheckInput(){
			string name = nameElement.Value.Trim();
			string description = descriptionElement.Value.Trim();
			DateTime startDate = startDateElement.DateValue;
			DateTime endDate = endDateElement.DateValue;

			// The name is trimmed first, so three letters padded with spaces still fail the
			// four-character minimum.
			if(name.Length < 4){
				this.InvokeOnMainThread(() => {
					UIAlertView alert = new UIAlertView("", Translations.MSG("create_name_error"), null, "OK" ,null);
					alert.Show(this);
				});
				return false;
			}
			
			// Equal start and end dates also fail.
			if(endDate <= startDate){
				this.InvokeOnMainThread(() => {
					UIAlertView alert = new UIAlertView("", Translations.MSG("create_period_error"), null, "OK" ,null);
					alert.Show(this);
				});
				return false;
			}
			
			// TotalDays counts fractions: exactly 30 days passes, while 30 days and one hour gives
			// about 30.04 and is rejected.
			if((endDate - startDate).TotalDays > 30){
				this.InvokeOnMainThread(() => {
					UIAlertView alert = new UIAlertView("", Translations.MSG("create_duration_error"), null, "OK" ,null);
					alert.Show(this);
				});
				return false;
			}
			
			return true;
		}
		
		public void CreateContest(){
			string ret = "";

			// This post does not wait, so the service call below may begin before the overlay
			// appears.
			this.InvokeOnMainThread(() => {
				this.waitView.BringToFront();
				this.waitView.Hidden = false;
				this.waitView.StartAnimating();
			});
			
			try{
				string name = nameElement.Value.Trim();
				string description = descriptionElement.Value.Trim();
				DateTime startDate = startDateElement.DateValue;
				DateTime endDate = endDateElement.DateValue;

				// Runs on the worker thread; a non-empty return is treated as a message for the
				// user.
				ret = BLService.CreateContest(name, startDate, endDate, description, isPublicElement.Value, sendFollowersElement.Value);
			}
			catch(Exception ex){
				// Any exception is logged and reported as a connection error, and isSaving is
				// cleared so the user can try again.
				Utility.AddToTextLog("Exception:" + ex.ToString());

				this.InvokeOnMainThread(() => {
					UIAlertView alert = new UIAlertView("", Translations.MSG("connection_error"), null, "OK" ,null);
					alert.Show(this);

					this.waitView.Hidden = true;
					this.waitView.StopAnimating();
				});
				this.isSaving = false;
				return;
			}

			this.InvokeOnMainThread(() => {
				try
				{
					this.isSaving = false;
					if(ret != ""){
						this.waitView.Hidden = true;
						this.waitView.StopAnimating();
						
						UIAlertView alert = new UIAlertView("", ret, null, "OK" ,null);
						alert.Show(this);
					}else{
						// Runs on the UI thread; the new ID is also stored in SessionState, e.g.
						// ID 57 sets RequestOpenSharePopupForContestID to 57.
						int createdContestID = BLService.GetLastCreatedContest();
						SessionState.RequestOpenSharePopupForContestID = createdContestID;
						
						DateTime fb_exp = DateTime.Now;
						string fb_access_token = "";
						// The token starts empty and the expiry starts at now, so if
						// GetFBAccessInfo leaves them unchanged the check below goes straight to
						// the contest's photo list.
						MainSplashView.GetFBAccessInfo(ref fb_access_token, ref fb_exp);
						this.waitView.Hidden = true;
						this.waitView.StopAnimating();
						if(fb_access_token == ""  || fb_exp < DateTime.Now)
						{
							this.Navigate("photolist/all/"+createdContestID);
						}
						else
						{
							// With ID 57, the yes button opens invite/57/1 and the no button opens
							// photolist/all/57.
							UIAlertView alert = new UIAlertView("", Translations.MSG("createcontest_sendinvite"), null, Translations.MSG("delete_yes"), new string[]{Translations.MSG("delete_no")});
							alert.Clicked += delegate(object s, DialogClickEventArgs e) {
								// Which == -1 is the OK button, "yes".
								if(e.Which == -1){	//Yes, send invitation
							    	this.Navigate("invite/" + createdContestID + "/1");
								}else{
							    	this.Navigate("photolist/all/"+createdContestID);
								}
							};
							alert.Show(this);
						}
					}	
				}
				catch(Exception){
				}
			});
		}






		#region Custom classes
		/// <summary>
		/// Row holding the save button; the button is built only when the list has no recycled view
		/// to reuse, and each build replaces parentActivity.btnSave.
		/// </summary>
		public class SaveButtonElement : Element {
			CreateContestView parentActivity;
			
			public SaveButtonElement (string caption, CreateContestView parent) : base (caption) {
				parentActivity = parent;
			}
			
			public override View GetView(Context context, View convertView, ViewGroup parent) {
				UIView view = null;
				
				if (convertView != null) {
					view = (UIView)convertView;
				} else {
					view = new UIView(context);
					view.SetPadding(0, 10, 10, 10);
					
					parentActivity.btnSave = Helper.BuildCamorkaOrangeButton(new RectangleF(170,0, 120, 47));
					parentActivity.btnSave.SetTitle(Translations.MSG("save"), UIControlState.Normal);
					parentActivity.btnSave.SetTitleColor (Helper.LightGrayTextColor, UIControlState.Disabled);
					// Each tap runs Save on a new thread stored in th; Save's isSaving check turns
					// away taps made while a save is in progress.
					parentActivity.btnSave.TouchUpInside += delegate (object sender, EventArgs e) {
						parentActivity.th = new Thread(parentActivity.Save);
						parentActivity.th.Start();
					};
					view.AddSubview(parentActivity.btnSave);
				}
				
				return view;
			}
		}
		#endregion

	}
}
