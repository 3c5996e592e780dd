/*
 * An Android search screen built from iOS-style UI wrappers: the user types a term, and the
 * results list shows profiles, contests and photos, each opening its own screen. RunSearch cleans
 * the term and stores it in Model.SearchText, then starts a worker thread that rebuilds the
 * controller and reloads the table on the main thread. Pull-to-refresh uses the same worker.
 * Tapping a row goes from the adapter to OpenItem, which loads any needed contest data off the
 * main thread and then navigates. One isUpdateRunning flag stops a refresh and an item open from
 * running at the same time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MonoCross.Navigation;
using System.Threading;
using System.Drawing;
using Android.App;
using Android.Graphics;
using Android.OS;
using MonoCross.Droid;
using Android.Widget;
using Java.Lang;
using renvaLor.Controllers;
using renvaLor.Droid.UILib;
using Android.Content;
using Android.Views;
using Android.Graphics.Drawables;
using System.Security.Cryptography;
using Android.Content.PM;

namespace renvaLor.Droid.Views
{
	[Activity(Label = "Likes list", ScreenOrientation = ScreenOrientation.Portrait)]
	[DoNotShowNavBar()]
	public class SearchView : UIViewActivity<SearchList, SearchController>, PullToRefreshListView.OnRefreshListener
	{
		#region UI elements
		/// <summary>
		/// Sets the table's top edge: 65 + 11 puts the list at y = 76, just below the search bar
		/// and the divider line at y = 63.
		/// </summary>
		private  const float kRefreshViewHeight = 65;
		private UIActivityIndicatorView activityView;
		protected UIImageView PopupView;
		private UIView baseView;
		protected UITableView TableView = null;
		private EvdavanFullscreenWaitView waitView;
		private UITextField txtSearch;
		/// <summary>
		/// Starts at creation time; OnResume compares it with the controller's LastRebuild to
		/// decide whether the view must rebuild.
		/// </summary>
		private DateTime lastRefresh = DateTime.Now;
		#endregion

		#region public variables
		/// <summary>
		/// Shared with the table and with each cell's title label, so a right swipe anywhere on the
		/// list goes back.
		/// </summary>
		public EvdavanSwipeDetector swipeDetector;
		#endregion

		/// <summary>
		/// Busy flag shared by OpenItem and RefreshTableDataFromServer; while it is set, further
		/// taps and refreshes return at once.
		/// </summary>
		private bool isUpdateRunning = false;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

		  	swipeDetector = new EvdavanSwipeDetector();
		  	swipeDetector.RightSwipe += (s, e) =>
		    {
		      this.HandleSwipeRight();
		    };

			this.RequestedOrientation = ScreenOrientation.Portrait;
			
			baseView = new UIView();
			baseView.Frame = new RectangleF(0, 0, 320, View.Frame.Height);
			baseView.BackgroundColor = Helper.MenuBackBlackColor;
			
			base.View.AddSubview(baseView);
			
			// The spinner and the search button both sit at x = width - 58 (262 on a 320-wide
			// bar), so the spinner covers the button while it is shown.
			activityView = new UIActivityIndicatorView(new RectangleF(baseView.Frame.Width - 3 - 55, 30, 24, 24)); 
			activityView.Hidden = true;
			activityView.Layer.ZPosition = 100;
			activityView.BackgroundColor = Helper.MenuBackBlackColor;
			baseView.AddSubview(activityView);
			
			
			var thinBlackLine = new UIImageView (UIImage.FromFile ("Images/blackline.png"));
			thinBlackLine.Layer.ZPosition = 1;
			thinBlackLine.Frame = new RectangleF(0, 63, baseView.Frame.Width, 3);
			baseView.AddSubview(thinBlackLine);
			
			
			var b = UIButton.FromType(UIButtonType.Custom);
			b.Frame = new RectangleF (baseView.Frame.Width - 3 - 55, 29, 26, 24);
			b.SetBackgroundImage(UIImage.FromBundle("Images/search_btn.png"), UIControlState.Normal);
			baseView.AddSubview(b);
			b.TouchUpInside += delegate(object sender, EventArgs e) {
				//close keyboard
				Window.SetSoftInputMode (Android.Views.SoftInput.StateAlwaysHidden);
				txtSearch.ResignFirstResponder("input_method");
				this.RunSearch();
			};
			
			var b2 = UIButton.FromType(UIButtonType.Custom);
			// The cancel button sits one 27-unit slot to the right of the search button, at x =
			// width - 30.
			b2.Frame = new RectangleF (baseView.Frame.Width - 3 - 27, 29, 26, 24);
			b2.SetBackgroundImage(UIImage.FromBundle("Images/search_cancel.png"), UIControlState.Normal);
			baseView.AddSubview(b2);
			b2.TouchUpInside += delegate(object sender, EventArgs e) {
				//close keyboard
				Window.SetSoftInputMode (Android.Views.SoftInput.StateAlwaysHidden);
				txtSearch.ResignFirstResponder("input_method");
				this.OnBackPressed();
			};

			int txtSearchWidth = 14;
			// The field fills the bar up to the two buttons: 320 - 14 - 59 = 247 units wide.
			txtSearch = new UITextField (new RectangleF (txtSearchWidth, 29.5f, baseView.Frame.Width - txtSearchWidth - 3 - 56, 30));
			txtSearch.Text = Translations.MSG("menu_search");
			txtSearch.TextColor = UIColor.FromRGBA(1, 1, 1, (float)(0.40f));
            txtSearch.Font = UIFont.FromName("AvenirNextMedium.ttf", 17f);
			txtSearch.edit.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationFilter | Android.Text.InputTypes.TextFlagNoSuggestions;
			
			// Clears the placeholder text on first edit so it is not sent as part of the search
			// term.
			txtSearch.EditingDidBegin += delegate(object sender, EventArgs e) {
				if (this.txtSearch.Text == Translations.MSG("menu_search")) this.txtSearch.Text = "";
			};

			txtSearch.edit.KeyPress += (s, e) => {
			    // Enter and the keyboard's search key both run the search. Only the Down action
			    // triggers it, so one press does not search twice when the Up event arrives.
			    if (e.KeyCode == Keycode.Enter || e.KeyCode == Keycode.Search) {
					Window.SetSoftInputMode (Android.Views.SoftInput.StateAlwaysHidden);
					txtSearch.ResignFirstResponder("input_method");
					txtSearch.ClearFocus();
					if (e.Event.Action == KeyEventActions.Down)
						this.RunSearch ();
					e.Handled = true;
			    }
			    else {
					// Leaves other keys unhandled so they still reach the text field as normal
					// typing.
					e.Handled = false;
			    }
			};
		

			baseView.AddSubview(txtSearch);
						
			// create full screen wait view if we don't already have one
			if (waitView == null) {
				waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, View.Frame.Height));
				View.AddSubview(waitView);
			}
			
			// Create TableView 
			TableView = new UITableView ();	
			// The table fills the screen height less 74 units, starting below the search bar.
			TableView.Frame = new RectangleF(0, kRefreshViewHeight+11, View.Frame.Width, UIView.ScreenH - 44 - 30);
			TableView.BackgroundImage = UIImage.FromFile("Images/menu_bg.png");
			View.AddSubview(TableView);
			// Registers this activity as the pull-to-refresh listener, so a pull calls onRefresh.
			TableView.OnRefresh = this;		
			
			// Load Table Data
            RefreshTableView();
			
			// Stop activity indicator, show tabview
			activityView.StopAnimating();
			activityView.Hidden = true;
			
			// Replaces the placeholder set above with the model's last search term.
			this.txtSearch.Text = Model.SearchText;
			
			this.TableView.SetOnTouchListener(swipeDetector);
			this.waitView.BringToFront();
		}
      
		public void HandleSwipeRight()
		{
			this.OnBackPressed();
		}
		
		public override void OnBackPressed()
		{
			base.OnBackPressed ();
		}
		
		protected override void OnDestroy ()
		{
			// Releases the adapter's references to the model and to this activity before the
			// activity is torn down.
			if (this.TableView != null && this.TableView.DataSource != null && this.TableView.DataSource is SearchTableViewDataSource)
			{
				((SearchTableViewDataSource)this.TableView.DataSource).Clear();
				this.TableView.DataSource = null;
			}
			base.OnDestroy ();
		}
		
		protected override void OnResume ()
		{
			base.OnResume ();
			
			// if we aren't loading stop the waitview.
			if (this.waitView != null)
			{
				// Hides any wait view left showing by OpenItem, since coming back here means the
				// opened screen has returned.
				this.waitView.Hidden = true;
				this.waitView.StopAnimating();
			}

			// We where paused but have been reloaded, pickup where we left off
			if (this.Controller == null || BLService.login == null)
			{
				// Without a controller or login the screen cannot load data, so the whole app
				// restarts instead.
				Helper.RestartApp("SearchView.OnResume");
				return;
			}
			
			if (this.Controller == null)  return;
			
			try
			{
				// check to see if any data really changed and then refresh.
				if (this.Controller.LastRebuild < BLService.LastUpdated)  // the Model is out-of-date from some other view.  rebuild it.
					this.Controller.Rebuild();
				if (lastRefresh < this.Controller.LastRebuild)
					this.Rebuild();
			}
			catch (System.Exception ex)
			{
				UIAlertView alert = new UIAlertView("", ex.Message, null, "OK", null);
				alert.Show(this);
			}
			
			this.txtSearch.edit.ClearFocus();
			this.txtSearch.ResignFirstResponder("input_method");
			// Moves focus away from the text field so the keyboard stays closed on return.
			View.MainLayout.RequestFocus();
		}

		public override void Render()
		{
		}
		
		/// <summary>
		/// Rebuilds the model on the calling thread and does only the UI work on the main thread.
		/// Stamping lastRefresh there keeps OnResume from repeating the rebuild. Errors appear as
		/// an alert instead of being thrown.
		/// </summary>
		public void Rebuild()
		{
			try
			{
				this.Controller.Rebuild();
				InvokeOnMainThread(() => {
					this.lastRefresh = DateTime.Now;
					// clear the focus from the text-entry field, so the keyboard no long shows.
					this.txtSearch.edit.ClearFocus();
					View.MainLayout.RequestFocus();
				});

			}
			catch (System.Exception ex)
			{
				InvokeOnMainThread(() => {
					UIAlertView alert = new UIAlertView("", ex.Message, null, "OK", null);
					alert.Show(this);
				});
			}
			// Collects generation 0 only, which keeps the pause short after a rebuild.
			System.GC.Collect(0);
		}
		
        /// <summary>
        /// Strips quote, underscore, percent, asterisk, double-quote and question-mark characters,
        /// then trims. For example "a%b c" becomes "ab c" (4 characters, accepted), while "'ab'"
        /// becomes "ab" (2 characters, rejected).
        /// </summary>
        public void RunSearch() {
			string safeSearchText = this.txtSearch.Text.Replace("'","");
			safeSearchText = safeSearchText.Replace("_","");
			safeSearchText = safeSearchText.Replace("%","");
           safeSearchText = safeSearchText.Replace("*", "");
           safeSearchText = safeSearchText.Replace("\"", "");
           safeSearchText = safeSearchText.Replace("?", "");
			safeSearchText = safeSearchText.Trim();
			
			// Terms shorter than 3 characters after cleaning are rejected: an alert shows and the
			// placeholder comes back, with no request sent.
			if (safeSearchText.Length < 3) {
				UIAlertView alert = new UIAlertView("", Translations.MSG("search_tooshort"), null, "OK", null);
				alert.Show(this);
				this.txtSearch.Text = Translations.MSG("menu_search");
				return;
			}

			Model.SearchText = safeSearchText;
	
            // Network work runs off the UI thread; RefreshTableDataFromServer posts the UI changes
            // back to it.
            var t = new System.Threading.Thread(RefreshTableDataFromServer);
            t.Start();
        }

		private void RefreshTableView()
		{
			// Each reload builds a new adapter over the current Model, so the rebuilt list shows
			// up after ReloadData.
			Helper.CalcThumbSizes(2);
			TableView.BackgroundColor = UIColor.Clear;
			TableView.DataSource = new SearchTableViewDataSource(Model, this);
			TableView.ReloadData();
			// Ends the pull-to-refresh animation, whether the reload came from a pull or from a
			// search.
			TableView.OnRefreshComplete();
		}

		/// <summary>
		/// Pull-to-refresh callback; it reuses the same worker as a search, so it is ignored while
		/// another update is running.
		/// </summary>
		public void onRefresh()
		{
			CheckForTableRefresh();
		}

		private void CheckForTableRefresh()
		{
			var t = new System.Threading.Thread(RefreshTableDataFromServer);
			t.Start();
		}

		/// <summary>
		/// Called from the adapter's row-tap handler on the UI thread. The flag is checked and set
		/// before the worker starts, so a second tap while one is pending does nothing.
		/// </summary>
		public void OpenItem(SearchItem itm)
		{
			if (isUpdateRunning) return;
			isUpdateRunning = true;

			waitView.Hidden = false;
			waitView.StartAnimating();

			var t = new System.Threading.Thread(RunOpenItem);
			// The worker thread gets the tapped item as its start parameter.
			t.Start(itm);
		}

		public void RunOpenItem(object param)
		{
			SearchItem itm = (SearchItem)param;
			// The EnsureContest calls run on this worker thread; the UI work of all three branches
			// runs on the main thread. Each branch clears isUpdateRunning before navigating or
			// returning; if it were left set, later taps and refreshes would be ignored.
			if (itm.Type == SearchItemType.Profile) {
				InvokeOnMainThread(() => {
					// A profile needs no preloading; for example, item 42 goes to "profile/42".
					string url = "profile/" + itm.ItemID;
					isUpdateRunning = false;
					MXNavigationExtensions.Navigate(this, url);
				});
			}

			if (itm.Type == SearchItemType.Contest) {
				InvokeOnMainThread(() => activityView.StartAnimating());
				// Blocks this worker until the contest data is loaded. An empty string means
				// success; any other value shows the connection-error alert.
				string result = BLService.EnsureContest(itm.ItemID, PhotoListType.All, 0, 0);
				InvokeOnMainThread(() => {
					activityView.StopAnimating();
					if (result != "") {
						isUpdateRunning = false;
						UIAlertView alert = new UIAlertView("", Translations.MSG("connection_error"), null, "OK", null);
						alert.Show(this);
						return;
					}
					string url = "photolist/all/" + itm.ItemID;
					isUpdateRunning = false;
					MXNavigationExtensions.Navigate(this, url);
				});
			}

			if (itm.Type == SearchItemType.Photo) {
				InvokeOnMainThread(() => activityView.StartAnimating());
				// A photo is loaded by photo ID with contest 0, and the service records which
				// contest it created.
				string result = BLService.EnsureContest(0, PhotoListType.All, itm.ItemID, 0);
				InvokeOnMainThread(() => {
					activityView.StopAnimating();
					if (result != "") {
						isUpdateRunning = false;
						UIAlertView alert = new UIAlertView("", Translations.MSG("connection_error"), null, "OK", null);
						alert.Show(this);
						return;
					}
					// For example, photo 42 with last-created contest 7 gives
					// "carousel/all/7/42/0/0".
					string url = "carousel/all/" + BLService.GetLastCreatedContest() + "/" + itm.ItemID + "/0/0";
					isUpdateRunning = false;
					MXNavigationExtensions.Navigate(this, url);
				});
			}
		}

		/// <summary>
		/// Runs on a worker thread: it shows the spinner, rebuilds the controller, then reloads the
		/// table and hides the spinner on the main thread. A rebuild error becomes an alert, but
		/// the table is still reloaded.
		/// </summary>
		public void RefreshTableDataFromServer()
		{
			if (isUpdateRunning) return;
			isUpdateRunning = true;

			InvokeOnMainThread(() => {
				try {
					if (activityView != null) {
						activityView.Hidden = false;
						activityView.StartAnimating();
					}
				}
				catch (System.Exception ex) {
					Utility.AddToTextLog("RefreshTableDataFromServer 1: " + ex.Message);
				}
			});

			try {
				this.Controller.Rebuild();
			}
			catch (System.Exception ex) {
				InvokeOnMainThread(() => {
					UIAlertView alert = new UIAlertView("", ex.Message, null, "OK", null);
					alert.Show(this);
				});
			}

			InvokeOnMainThread(() => {
				try {
					RefreshTableView();
					if (activityView != null) {
						activityView.Hidden = true;
						activityView.StopAnimating();
					}
				}
				catch (System.Exception ex) {
					Utility.AddToTextLog("RefreshTableDataFromServer 2: " + ex.Message + "\n" + ex.StackTrace);
				}
			});

			// Cleared on the worker thread at the end of the method.
			isUpdateRunning = false;
		}
		
        /// <summary>
        /// List adapter that draws one row per search result and sends row taps back to the owning
        /// SearchView.
        /// </summary>
        public class SearchTableViewDataSource : Android.Widget.BaseAdapter {
            private List<SearchItem> model;
			public SearchView parent;
			private UIFont TitleFont;
			private UIFont ItemFont;
			
            public SearchTableViewDataSource(SearchList model, SearchView parent) {
				TitleFont = UIFont.FromName("AvenirNextCnDemiBld.ttf", 17);
				ItemFont = UIFont.FromName("AvenirNextMedium.ttf", 20);
                this.model = model;
				this.parent = parent;
            }
			
			/// <summary>
			/// Lets OnDestroy drop the fonts, model and parent references while the activity is
			/// being destroyed.
			/// </summary>
			public void Clear()
			{
				Dispose(true);
			}

			protected override void Dispose (bool disposing)
			{
				if (disposing) {
					this.ItemFont = null;
					this.TitleFont = null;
				}
				this.parent = null;
				this.model = null;
				base.Dispose (disposing);
			}
		
            public override int Count {
                get { return model.Count; }
            }
			
			public override Java.Lang.Object GetItem(int position) {
				return null;
			}

			/// <summary>
			/// Uses the result's own ItemID as the row ID; positions past the end of the list give
			/// 0.
			/// </summary>
			public override long GetItemId(int position) {
				
				if (model.Count > position)
					return model[position].ItemID;
				else
					return 0;
			}
			
			protected void ItemClicked (object s, EventArgs e) {
				Utility.AddToTextLog("Item clicked");
				// Finds the tapped result by following the chain GetView set up: the Android
				// button's Tag is the UIButton, whose ExtraTag is the cell, whose c is the bound
				// result.
				var item = ((UISearchTableCell)((UIButton)((Android.Widget.Button)s).Tag).ExtraTag).c;
				parent.OpenItem(item);
			}
			
			public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent) {
				
				UISearchTableCell cell = null;
				// Subviews are created only for new cells; a recycled convertView keeps its
				// subviews, and only its content is rebound below.
				if (convertView == null)
				{					
					cell = new UISearchTableCell(parent.Context);
					cell.frame = new RectangleF(0, 0, 320, 52);
					
					cell.lbTitle1 = new UILabel();
					cell.lbTitle1.BackgroundColor = UIColor.Clear;
					cell.lbTitle1.Font = ItemFont;
					cell.lbTitle1.TextColor = UIColor.White;
					cell.lbTitle1.tv.SetSingleLine(true);
					cell.AddSubview(cell.lbTitle1);
					cell.lbTitle1.SetOnTouchListener(this.parent.swipeDetector);
					
					cell.line = new UIImageView (UIImage.FromFile ("Images/blackline.png"));
					cell.line.Layer.ZPosition = 1;
					cell.line.Frame = new RectangleF (0, cell.frame.Height - 3, cell.frame.Width, 3);
					cell.AddSubview (cell.line);
					
					cell.icon = new UIImageView(new RectangleF(cell.frame.Width - 3 - 26, 10, 26, 26));
					cell.AddSubview(cell.icon);
					
					cell.cellButton = UIButton.FromType(UIButtonType.Custom); 
					cell.cellButton.Frame = new RectangleF(15, 3, cell.frame.Width - 10, 40);
					cell.AddSubview(cell.cellButton);
				}
				else
				{
					cell = (UISearchTableCell)convertView;
				}
				
				var itm = model[position];
				
				cell.c = itm;
				
				cell.lbTitle1.Frame = new RectangleF(15, 5, cell.frame.Width - 60, 40);
				cell.lbTitle1.Text = itm.DisplayText;
				
				// Each of the three result types gets its own icon; a recycled cell with any other
				// type keeps its previous icon.
				if (cell.c.Type == SearchItemType.Photo)
              		cell.icon.Image = UIImage.FromBundle("Images/item_photo.png");

				if (cell.c.Type == SearchItemType.Contest)
              		cell.icon.Image = UIImage.FromBundle("Images/item_contest.png");
				
				if (cell.c.Type == SearchItemType.Profile)
              		cell.icon.Image = UIImage.FromBundle("Images/item_profile.png");
				
				// Removing the handler before adding it keeps exactly one ItemClicked handler per
				// button, even after many rounds of recycling.
				cell.cellButton.TouchUpInside -= ItemClicked;
				cell.cellButton.TouchUpInside += ItemClicked;
				cell.cellButton.ExtraTag = cell;
			
				return cell;
            }
        }
		
		/// <summary>
		/// Like-list row holder; its Dispose releases the face image, frame image and title label
		/// before the base view.
		/// </summary>
		public class UILikeTableCell : UITableViewCell
		{		
			public Like c;
			public UIImageView cellFace;
			public UIButton cellButtonFace;
			public UIImageView cellFrame;
			
			public UILabel lbTitle1 = null;
			
			public UILikeTableCell (Android.Content.Context ctx) : base(ctx)
			{				
			}
			
			protected override void Dispose (bool disposing)
			{
				if (this.cellFace != null)
					this.cellFace.Dispose();
				this.cellFace = null;
				if (this.cellFrame != null)
					this.cellFrame.Dispose();
				this.cellFrame = null;
				if (this.lbTitle1 != null)
					this.lbTitle1.Dispose();
				this.lbTitle1 = null;
			
				base.Dispose (disposing);
			}
		}
		
		/// <summary>
		/// Search-result row holder: c is the bound result, and the button, divider line, icon and
		/// title label are created once in GetView.
		/// </summary>
		public class UISearchTableCell : UITableViewCell
		{		
			public SearchItem c;
			public UIButton cellButton;
			public UIImageView line;
			public UIImageView icon;
			
			public UILabel lbTitle1 = null;
			
			public UISearchTableCell (Android.Content.Context ctx) : base(ctx)
			{				
			}
			
			/// <summary>
			/// Only drops the title label reference; the other subviews are left to the base class.
			/// </summary>
			protected override void Dispose (bool disposing)
			{								
				this.lbTitle1 = null;
			
				base.Dispose (disposing);
			}
		}
	}
}
