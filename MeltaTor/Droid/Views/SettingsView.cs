/*
 * Shows a portrait settings form built from dialog elements where the user edits name, email,
 * profile picture, the public and location flags, country, region and language, then saves them.
 * Render assembles one section from cached elements, and BuildCountryElement, BuildRegionElement
 * and BuildLanguageElement refill their pickers from the controller and Model.loginData. Changing
 * the country or turning on location detection loads regions on a worker thread, and the save
 * button runs SaveSettings on another. Both show the shared wait view and route UI updates back
 * through InvokeOnMainThread. Model.loginData is the state the pickers write into and the saves
 * read from, and btnSave is enabled only while RegionID is above 0.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using MonoCross.Navigation;
using MeltaTor.Controllers;
using MeltaTor.Droid.UILib;
using Drawing = System.Drawing;
using System.IO;
using Url = Android.Net.Uri;
using Android.Provider;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Text;
using Android.Text.Method;
using Android.Content.PM;
using Android.Locations;
using Android.Util;
using Environment = System.Environment;
using Android.Dialog;
using RadioGroup = Android.Dialog.RadioGroup;

namespace MeltaTor.Droid.Views
{
	[Activity (Label = "Settings view", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SettingsView : UIDialogViewActivity<SettingsData, SettingsController>
	{
		/// <summary>
		/// Element fields are created once and reused across Render calls, so their values and
		/// event hooks survive each rebuild of Root.
		/// </summary>
		private BooleanElement isPublicElement;
		private BooleanElement detectLocationElement;
		private CountryRootElement countryElement;
		private RegionRootElement regionElement;
		private LanguageRootElement languageElement;
		private EntryElement nameElement;
		private EntryElement emailElement;
		private ChangeProfilePictureElement changeProfileElement;
		private ChangePasswordElement changePasswordElement;
		private SaveButtonElement saveButtonElement;
		/// <summary>
		/// Assigned by SaveButtonElement when its row view is first built, so it is null until the
		/// list draws that row; every use checks for null first.
		/// </summary>
		public UIButton btnSave;
		private EvdavanFullscreenWaitView waitView;
		/// <summary>
		/// Set and cleared only inside LoadRegions, to keep a second region load from starting
		/// while one is running.
		/// </summary>
		private bool loadingRegions;

		#region Lifecycle Events

		protected override void OnCreate (Bundle bundle)
		{
			// The soft input mode is set before and again after base.OnCreate. AdjustPan pans the
			// window instead of resizing it when the keyboard opens, and StateHidden keeps the
			// keyboard closed on entry.
			Window.SetSoftInputMode (SoftInput.AdjustPan | SoftInput.StateHidden);
			base.OnCreate (bundle);
			
			this.RequestedOrientation = ScreenOrientation.Portrait;
			this.Window.SetSoftInputMode (SoftInput.AdjustPan | SoftInput.StateHidden);
		
			UIImage img = UIImage.FromFile ("Images/form_bg.png");			
			((View)this.View.MainLayout).SetBackgroundDrawable (new BitmapDrawable (img.GetBitmap ()));
		
			// SetNavBar returns the left button, which is wired to act like the hardware back key.
			var backBtn = Helper.SetNavBar (this.NavBar, Translations.MSG ("settings_title"), Helper.NavarButtonIcons.prev);
			backBtn.TouchUpInside += delegate {
				OnBackPressed ();
			};
			UIButton btnProfile = Helper.SetNavBarRightBtn (this.NavBar, Helper.NavarButtonIcons.profile);
			btnProfile.TouchUpInside += delegate {
				// Builds the profile route for the logged-in account; for example, account 42
				// gives "profile/42".
				string url = "profile/" + BLService.login.AccountID;
				this.Navigate (url);
			};
			
			// The wait view is built once, with a 320-wide full-screen-height frame, and stays
			// hidden until a background task shows it.
			if (waitView == null) {
				waitView = Helper.BuildWaitView (new Drawing.RectangleF (0, 0, 320, UIView.ScreenH));
				View.AddSubview (waitView);
			}
			
			// btnSave is normally still null here because the save row has not been drawn yet. The
			// same enable rule is applied again in BuildRegionElement and in the change handlers.
			if (this.btnSave != null) {
				this.btnSave.Enabled = Model.loginData.RegionID > 0;
			}
			
		}

		public void Rebuild ()
		{
			
		}

		#endregion
		#region EMBEDDED CLASS Load UI LOGIC

		/// <summary>
		/// Clears Root and refills it with a single section on every call, reusing elements from
		/// earlier passes. The flags, email and name are refreshed from Model.loginData, while the
		/// country, region and language pickers are rebuilt from their data sources.
		/// </summary>
		public override void Render ()
		{
			if (Root != null)
				Root.Clear ();

			// Flags stored as integers are shown as switches, with any value above 0 meaning on.
			if (this.isPublicElement == null)
				this.isPublicElement = new BooleanElement (Translations.MSG ("settings_ispublic"), Model.loginData.IsPublic > 0);	
			if (this.detectLocationElement == null)
				this.detectLocationElement = new BooleanElement (Translations.MSG ("settings_detectlocation"), Model.loginData.DetectLocation > 0);	
			
			this.BuildCountryElement ();
			this.BuildRegionElement ();										
			this.BuildLanguageElement ();				
			
			if (this.nameElement == null)
				this.nameElement = new EntryElement (Translations.MSG ("editprofile_name"), Model.loginData.DisplayName);
			
			if (this.emailElement == null) {
				this.emailElement = new EntryElement (Translations.MSG ("editprofile_email"), Model.loginData.Email);
			} else {
				this.emailElement.Value = Model.loginData.Email;
			}
			// Email mode is set on every pass, so it covers both a new element and a reused one.
			this.emailElement.Email = true;
				
			if (changeProfileElement == null)
				changeProfileElement = new ChangeProfilePictureElement (Model, Translations.MSG ("editprofile_changeimage"), null);
			if (changePasswordElement == null)
				changePasswordElement = new ChangePasswordElement (Translations.MSG ("editprofile_changepsw"), null);
			
			// Removing each handler before adding it leaves exactly one subscription per element,
			// however many times Render runs.
			changePasswordElement.Click -= this.OpenChangePassword;
			changePasswordElement.Click += this.OpenChangePassword;
			
			changeProfileElement.Click -= this.StartPhotoPick;
			changeProfileElement.Click += this.StartPhotoPick;
					
			if (saveButtonElement == null)
				saveButtonElement = new SaveButtonElement ("", this);
			
			// Update fields
			
			nameElement.Value = Model.loginData.DisplayName;

			if (Root == null)
				Root = new RootElement (Translations.MSG ("account_navbar"));
			Root.Add (new Section () {
					changePasswordElement,
					nameElement,
					emailElement,
					changeProfileElement,
					isPublicElement,
					countryElement,
					regionElement,
					languageElement,
					detectLocationElement,
					saveButtonElement
				});
			// An empty header 10 pixels high adds spacing above the section.
			this.Root[0].HeaderView = new UIView ()
			{ 
				Frame = new Drawing.RectangleF (0, 0, 0, 10)
			};
			
			this.detectLocationElement.Value = Model.loginData.DetectLocation > 0;
			this.isPublicElement.Value = Model.loginData.IsPublic > 0;
			
			// Turning detection on starts LoadRegions(true) on a background thread. Turning it off
			// does nothing here.
			this.detectLocationElement.ValueChanged += delegate {
				if (detectLocationElement.Value) {
					th = new System.Threading.Thread (LoadRegions2);
					th.Start ();
				}
			};		
			
			System.GC.Collect (0);
		}

		#endregion

		#region save

		/// <summary>
		/// Runs on the worker thread started by the save button, so every view change goes through
		/// InvokeOnMainThread. Settings are saved first and the login data is refreshed. The
		/// profile save runs only when the settings call returned an empty string, which the code
		/// treats as success. A non-empty string from either call is shown as the error text and
		/// the screen stays open. On success the region picker is rebuilt and the activity
		/// finishes.
		/// </summary>
		public void SaveSettings ()
		{
			InvokeOnMainThread (delegate {
				waitView.Hidden = false;
				waitView.StartAnimating ();
			});
			
			string ret = "";
			try {
				
				string sLoc = "";
				if (this.detectLocationElement.Value && SessionState.LastLocation != null)
					sLoc = SessionState.LastLocation.Latitude.ToString (System.Globalization.NumberFormatInfo.InvariantInfo) + "|" + SessionState.LastLocation.Longitude.ToString (System.Globalization.NumberFormatInfo.InvariantInfo);
					
				// A language that differs from BLService.lang sets the SessionState refresh flag.
				// This comparison must run before BLService.lang is overwritten on the next line.
				if (BLService.lang != Model.loginData.Lang)
					SessionState.RefreshLanguage = true;
				
				BLService.lang = Model.loginData.Lang;
				
				ret = BLService.SaveSettings (Model.loginData.RegionID, this.detectLocationElement.Value, this.isPublicElement.Value);
				BLService.RefreshLoginData ();
                if(ret == "")  ret = BLService.SaveProfile(nameElement.Value, emailElement.Value, Model.Filename);
				
			} catch (Exception ex) {
				// On an exception the error is logged, a connection_error alert is shown, and the
				// wait view is hidden before returning without finishing the activity.
				Utility.AddToTextLog ("Exception:" + ex);
				InvokeOnMainThread (delegate {
					new UIAlertView ("", Translations.MSG ("connection_error"), null, "OK", null).Show (this);
				
					waitView.Hidden = true;
					waitView.StopAnimating ();
				});
				return;
			}
			
			InvokeOnMainThread (delegate {
				// Any exception raised inside this UI callback is caught and ignored.
				try {
					waitView.Hidden = true;
					waitView.StopAnimating ();
				
					if (ret != "") {
						new UIAlertView ("Error", ret, null, "OK", null).Show (this);
						return;
					}				
				
					BuildRegionElement ();
					this.Finish ();
				} catch (Exception) {
				}
			});
		}
		#endregion
		#region country

		/// <summary>
		/// Builds the country picker from Controller.LoadCountries and skips entries whose id is 0
		/// or below. The radio index counts only the kept entries. For ids [0, 5, 7] with CountryID
		/// 7, id 5 gets index 0 and id 7 gets index 1, so 1 is selected. When no id matches, index
		/// 0 stays selected.
		/// </summary>
		private void BuildCountryElement ()
		{
			Section section1 = new Section (Translations.MSG ("settings_country"));
			BLService.StringWithID[] list = Controller.LoadCountries ().ToArray ();
			int country_index = 0;
			int cnt_index = 0;
			foreach (BLService.StringWithID cnt in list) {
				if (cnt.id > 0) {
					ClickableRadioElement el_cnt = new ClickableRadioElement (cnt.text, cnt.id.ToString ());
					el_cnt.Id = cnt.id;
					section1.Add (el_cnt);
					if (cnt.id == Model.loginData.CountryID)
						country_index = cnt_index;
					cnt_index++;
					new StringElement (String.Empty);
				}
			}
			
			// The root is created once. Later calls clear its sections and reset the selection
			// before the new section is added.
			if (countryElement == null) {
				countryElement = new CountryRootElement (Translations.MSG ("settings_country"), new RadioGroup ("country", country_index));
			} else {
				countryElement.Clear ();
				countryElement.RadioSelected = country_index;
			}
			countryElement.Add (section1);
			
			countryElement.RadioChanged -= new EventHandler (this.CountryChanged);
			countryElement.RadioChanged += new EventHandler (this.CountryChanged);
		}

		/// <summary>
		/// Ignores a null sender and also ignores a pick of the current country. A new country
		/// resets RegionID to 0, which disables save until a region is chosen. It also turns off
		/// location detection, blanks the region picker and loads that country's regions through
		/// LoadRegions(false) on a worker thread. The list adapter is refreshed whenever the sender
		/// is not null.
		/// </summary>
		public void CountryChanged (object sender, EventArgs ev)
		{
			if (sender != null) {
				if ((sender as ClickableRadioElement).Id != Model.loginData.CountryID) {
				
					Model.loginData.CountryID = (sender as ClickableRadioElement).Id;
					this.countryElement.SelectedId = Model.loginData.CountryID;
					Model.loginData.RegionID = 0;
					if (btnSave != null)
						this.btnSave.Enabled = Model.loginData.RegionID > 0;
					this.detectLocationElement.Value = false;
					regionElement.Value = "";
					regionElement.SelectedId = 0;
					th = new System.Threading.Thread (LoadRegions1);
					th.Start ();
				}
				((DialogAdapter)this.ListView.Adapter).NotifyDataSetChanged ();									
			}
		}
		#endregion
		#region country/region

		private void LoadRegions1 ()
		{
			this.LoadRegions (false);			
		}

		private void LoadRegions2 ()
		{
			this.LoadRegions (true);						
		}

		/// <summary>
		/// Runs on a background thread. When detectLocation is true and a last location exists, the
		/// coordinates are sent as "latitude|longitude" in the invariant culture, for example
		/// "45.5|-73.6", so the decimal separator is always a dot. Otherwise an empty string is
		/// sent. After a location-based update the login data is refreshed and the country picker
		/// is rebuilt as well. A non-empty result is shown in an alert, but the pickers are still
		/// rebuilt.
		/// </summary>
		private void LoadRegions (bool detectLocation)
		{				
			// A call made while another load is flagged as running returns at once without
			// loading.
			if (loadingRegions)
				return;
			loadingRegions = true;
			
			InvokeOnMainThread (delegate {
				waitView.Hidden = false;
				waitView.StartAnimating ();				
			});
			
			string sLoc = "";

			string ret = "";
			try {
				if (detectLocation && SessionState.LastLocation != null)
					sLoc = SessionState.LastLocation.Latitude.ToString (System.Globalization.NumberFormatInfo.InvariantInfo) + "|" + SessionState.LastLocation.Longitude.ToString (System.Globalization.NumberFormatInfo.InvariantInfo);
				ret = BLService.UpdateRegion (Model.loginData.CountryID, sLoc);
				if (detectLocation)
					BLService.RefreshLoginData ();
			} catch (Exception ex) {
				// On failure the flag is cleared before returning, so later loads can still start.
				Utility.AddToTextLog ("LoadRegions FAILED:" + ex.Message);
				InvokeOnMainThread (delegate {
					new UIAlertView ("", Translations.MSG ("connection_error"), null, "OK", null).Show (this);
					waitView.Hidden = true;
					waitView.StopAnimating ();
				});
				loadingRegions = false;
				return;
			}
			
			InvokeOnMainThread (delegate {
				if (ret != "") {
					waitView.Hidden = true;
					waitView.StopAnimating ();
					new UIAlertView ("", ret, null, "OK", null).Show (this);
				}
				try {
					if (detectLocation)
						BuildCountryElement ();
					BuildRegionElement ();
					waitView.Hidden = true;
					waitView.StopAnimating ();
				} catch (Exception ex) {
					Utility.AddToTextLog ("EXCEPTION: " + ex.Message);
				}				
			});
			loadingRegions = false;
		}

		/// <summary>
		/// Fills the region picker from Controller.LoadRegions for the current CountryID and always
		/// creates a fresh section. Every region is kept, including any with id 0. The radio index
		/// is the position of the entry whose id equals RegionID, or 0 when none matches. Because
		/// this runs from worker-thread callbacks, the adapter refresh is posted to the main thread
		/// and skipped when the list or its adapter does not exist yet.
		/// </summary>
		private void BuildRegionElement ()
		{
			if (regionElement == null) {
				regionElement = new RegionRootElement (Translations.MSG ("settings_region"), new RadioGroup ("region", 0));
			}
			Section section = null;
			int current_index = 0;
			int index = 0;
			section = new Section (Translations.MSG ("settings_region"));
			regionElement.Clear ();
			regionElement.Add (section);

			BLService.StringWithID[] list = Controller.LoadRegions (Model.loginData.CountryID).ToArray ();
			foreach (BLService.StringWithID reg in list) {
				ClickableRadioElement el = new ClickableRadioElement (reg.text, reg.id.ToString ());
				el.Id = reg.id;
				section.Add (el);
				if (reg.id == Model.loginData.RegionID)
					current_index = index;
				index++;
			}

			regionElement.RadioSelected = current_index;
			regionElement.SelectedId = Model.loginData.RegionID;								
			regionElement.ReloadData ();
			
			regionElement.RadioChanged -= new EventHandler (this.RegionChanged);
			regionElement.RadioChanged += new EventHandler (this.RegionChanged);
						
			if (this.btnSave != null)
				this.btnSave.Enabled = Model.loginData.RegionID > 0;
				
			this.InvokeOnMainThread (delegate {
				if (this.ListView != null && this.ListView.Adapter != null)
					((DialogAdapter)this.ListView.Adapter).NotifyDataSetChanged ();
			});
			
			System.GC.Collect (0);
		}

		/// <summary>
		/// Handles a region pick. A different id turns off location detection, stores the id in
		/// Model.loginData and re-evaluates btnSave. Picking the current region only refreshes the
		/// list.
		/// </summary>
		public void RegionChanged (object sender, EventArgs ev)
		{
			if (sender != null) {
				
				((DialogAdapter)this.ListView.Adapter).NotifyDataSetChanged ();
				
				StringElement sss = new StringElement (String.Empty);
				sss.Caption = (sender as ClickableRadioElement).Caption;
	
				if (Model.loginData.RegionID != (sender as ClickableRadioElement).Id) {
					this.detectLocationElement.Value = false;
					Model.loginData.RegionID = (sender as ClickableRadioElement).Id;
					regionElement.SelectedId = Model.loginData.RegionID;
					if (this.btnSave != null)
						this.btnSave.Enabled = Model.loginData.RegionID > 0;
				}
				((DialogAdapter)this.ListView.Adapter).NotifyDataSetChanged ();									
			}
		}
		#endregion

		#region language

		/// <summary>
		/// Fills the language picker from Translations.Languages, using each code as the row's sId
		/// and its display name as the caption. The selection follows Model.loginData.Lang by
		/// position and falls back to the first language when the code is not listed.
		/// </summary>
		private void BuildLanguageElement ()
		{
			if (languageElement == null) {
				languageElement = new LanguageRootElement (Translations.MSG ("settings_language"), new RadioGroup ("language", 0));
			}
			Section section = null;
			int current_index = 0;
			int index = 0;
			section = new Section (Translations.MSG ("settings_language"));
			languageElement.Clear ();
			languageElement.Add (section);
			
			foreach (string lng in Translations.Languages) {
				ClickableRadioElement el = new ClickableRadioElement (Translations.GetLanguageNameByCode (lng), lng);
				el.sId = lng;
				section.Add (el);
				if (lng == Model.loginData.Lang)
					current_index = index;
				index++;
			}
			
			languageElement.RadioSelected = current_index;
			languageElement.SelectedId = Model.loginData.Lang;
			languageElement.ReloadData ();
			
			languageElement.RadioChanged -= new EventHandler (this.LanguageChanged);
			languageElement.RadioChanged += new EventHandler (this.LanguageChanged);
			
			this.InvokeOnMainThread (delegate {
				if (this.ListView != null && this.ListView.Adapter != null)
					((DialogAdapter)this.ListView.Adapter).NotifyDataSetChanged ();
			});
			System.GC.Collect (0);
		}

		/// <summary>
		/// Only writes to Model.loginData.Lang. The change reaches BLService.lang and the language
		/// refresh flag only when SaveSettings runs.
		/// </summary>
		public void LanguageChanged (object sender, EventArgs ev)
		{
			if (sender != null) {
				((DialogAdapter)this.ListView.Adapter).NotifyDataSetChanged ();
				
				StringElement sss = new StringElement (String.Empty);
				sss.Caption = (sender as ClickableRadioElement).Caption;
	
				if (Model.loginData.Lang != (sender as ClickableRadioElement).sId) {
					Model.loginData.Lang = (sender as ClickableRadioElement).sId;
				}
				((DialogAdapter)this.ListView.Adapter).NotifyDataSetChanged ();									
			}
		}
		#endregion
		#region Change Profile

		/// <summary>
		/// Row that opens the photo picker through its Click handler, keeping the SettingsData it
		/// was built with.
		/// </summary>
		public class ChangeProfilePictureElement : RootElement
		{
			public SettingsData Model;

			public ChangeProfilePictureElement (SettingsData model, string caption, Group group)
				: base (caption, group)
			{
				this.Model = model;
			}

			public ChangeProfilePictureElement (SettingsData model, string caption)
				: base (caption)
			{							
				this.Model = model;
			}
		
		}
		
		
		#endregion
		#region
		
		/// <summary>
		/// Row that opens ChangePasswordView through its Click handler. The caption-only
		/// constructor starts it with an empty Value.
		/// </summary>
		public class ChangePasswordElement : RootElement
		{
			public ChangePasswordElement (string caption, Group group)
				: base (caption, group)
			{
			}

			public ChangePasswordElement (string caption)
				: base (caption)
			{
				this.Value = "";
			}
		}

		#endregion
		#region change password
		
		/// <summary>
		/// Request code 3 sends the result to a case in OnActivityResult that does nothing with it.
		/// </summary>
		public void OpenChangePassword (object s, EventArgs e)
		{
			var intent = new Intent (this, typeof(ChangePasswordView));
			StartActivityForResult (intent,3);
		}
		
		#endregion
		#region Photo Pick

		/// <summary>
		/// Request code 1 asks for an image from external media storage; the picked image is
		/// handled in OnActivityResult.
		/// </summary>
		private void StartPhotoPick (object s, EventArgs e)
		{
			var imageIntent = new Intent (Intent.ActionPick, Android.Provider.MediaStore.Images.Media.ExternalContentUri);
			StartActivityForResult (imageIntent, 1);
		}

		/// <summary>
		/// Only request code 1 is processed. The picked image is resolved to a file path, decoded
		/// with a 300 by 300 sampling target, and re-encoded as JPEG at quality 80 into a fixed
		/// file in the cache folder. That path is stored in Model.Filename, which SaveSettings
		/// passes to SaveProfile. A failed decode leaves the model unchanged.
		/// </summary>
		protected override void OnActivityResult (int requestCode, Android.App.Result resultCode, Intent data)
		{
			switch (requestCode) {
			case 1:
				if (resultCode == Result.Ok) {
					var path = GetFileNameByUri (data.Data);
					Bitmap bit = UIImage.decodeSampledBitmapFromFile (path, 300, 300);
					if (bit == null)
						break;
					
		            string sfile = Helper.CacheFolder;
						
					var destinationFile = System.IO.Path.Combine (sfile, "camorka_temp_profile.jpg");
					// The old file is deleted first because FileMode.CreateNew throws when the
					// file already exists.
					if (System.IO.File.Exists (destinationFile))
						System.IO.File.Delete (destinationFile);

					FileStream stream = new FileStream (destinationFile, FileMode.CreateNew);
					bit.Compress (Bitmap.CompressFormat.Jpeg, 80, stream);
					stream.Close ();
					Model.Filename = destinationFile;
					
					// The EXIF orientation is read from the source image, as the re-encoded file
					// has none, and defaults to 0 when the tag is absent.
					ExifInterface exif = new ExifInterface (path);
					Model.Orientation = exif.GetAttributeInt ("Orientation", 0);
				}
				break;
			case 2:
				break;
			case 3:
				break;
			}
		}
	
		/// <summary>
		/// Turns a picked URI into a path string. For content URIs it queries the resolver and
		/// reads the "_data" column of the first row. If there is no row or no such column, the
		/// result stays "unknown". URIs with any other scheme return their own string form.
		/// </summary>
		public string GetFileNameByUri (Url uri)
		{
			String filename = "unknown";//default fileName
			Url filePathUri = uri;
			if (uri.Scheme.ToString ().Equals ("content")) {
				//From Gallery  
				var cursor = ((Context)this).ContentResolver.Query (uri, null, null, null, null);
				if (cursor.MoveToFirst ()) {
					int column_index = cursor.GetColumnIndex ("_data");
					if (column_index >= 0) {
						filePathUri = Url.Parse (cursor.GetString (column_index));
						filename = filePathUri.ToString ();
					}
				}
			} else if (uri.Scheme.Equals ("file")) {    //From File Manager  
				filename = filePathUri.ToString ();
			} else {
				filename = filePathUri.ToString ();
			}
			return filename;
		}
		
		#endregion

		#region EMBEDDED CLASS Save Button

		/// <summary>
		/// Row that draws the save button. The button is created only when the list offers no view
		/// to reuse, and it is then stored in the activity's btnSave field.
		/// </summary>
		public class SaveButtonElement : Element
		{
			private SettingsView parentActivity;

			public SaveButtonElement (string caption, SettingsView parent)
				: base (caption)
			{
				this.parentActivity = parent;
			}

			public override View GetView (Context context, View convertView, ViewGroup parent)
			{
				UIView view = null;
				if (convertView != null) {					
					view = convertView as UIView;
				} else {

					view = new UIView (context);
					
					view.SetPadding (0, 10, 10, 10);
					
					// The button sits at x 170 and is 120 wide and 47 high inside the padded row.
					parentActivity.btnSave = Helper.BuildFuzzlinesButton (new Drawing.RectangleF (170, 0, 120, 47));
					
					parentActivity.btnSave.SetTitle (Translations.MSG ("save"), UIControlState.Normal);
					parentActivity.btnSave.SetTitleColor (Helper.LightGrayTextColor, UIControlState.Disabled);
					// Each tap runs SaveSettings on a new background thread, which keeps the
					// network calls off the UI thread.
					parentActivity.btnSave.TouchUpInside += delegate {
						parentActivity.th = new System.Threading.Thread (parentActivity.SaveSettings);
						parentActivity.th.Start ();
					};
					
					view.AddSubview (parentActivity.btnSave);
				}
				
				return view;
			}
		}

		#endregion
	}
}
