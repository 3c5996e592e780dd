/*
 * Shows the contest list as an Android activity: a navigation bar, a strip of three filter buttons
 * (contest group, list type, sort order), a pull-to-refresh table and a side menu that slides in
 * from the left. OnCreate builds the views once, guarding each with a null check, and OnResume
 * checks the login and calls Rebuild when the controller or service data is newer than the last
 * refresh. Server refreshes run on a worker thread and hand every view change back through
 * InvokeOnMainThread. A filter popup writes the chosen value into Controller.ContestGroup,
 * Model.ListType or Model.SortType and then calls Rebuild, which retitles the filters, reloads the
 * table and updates the menu counters. Opening and closing the menu animates the content container
 * and the menu together, then fixes their layout margins once the animation ends.
 */
using System;
using System.Threading;
using System.Text;
using MonoCross.Navigation;
using MonoCross.Droid;
using MonoCross.Droid.UILib;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Views.Animations;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.PM;
using Android.Locations;
using Xamarin.Social;
using Xamarin.Social.Services;
using renvaLor.Controllers;
using renvaLor.Droid;
using renvaLor.Droid.Views;
using renvaLor.Droid.UILib;
using System.Drawing;


namespace renvaLor.Droid.Views
{
	/// <summary>
	/// Portrait only. SingleTop reuses this instance when a navigation targets it while it is
	/// already on top of the stack, so OnCreate may not run again and OnResume has to refresh the
	/// state.
	/// </summary>
	[Activity(Label = "Contest list view", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
	public class ContestListView : UIViewActivity<ContestListSet, ContestListController>, PullToRefreshListView.OnRefreshListener
	{
		protected UITableView TableView;
		protected UIImageView PopupView;
		/// <summary>
		/// The three filter buttons stay null until OnCreate builds them. filter1 shows the contest
		/// group, filter2 the list type and filter3 the sort order.
		/// </summary>
		private	EvdavanFilterButton	filter1 = null;
		private EvdavanFilterButton filter2 = null;
		private EvdavanFilterButton filter3 = null;
		private UIView mainView;
		public	EvdavanFullscreenWaitView	waitView;
		private	UILabel		lbFeedCnt;
		private	UILabel		lbContestCnt;
		private	UILabel		lbTitle;
		/// <summary>
		/// Static handle to the running list view. OnCreate and OnResume set it and OnStop clears
		/// it, so it is null while the activity is stopped.
		/// </summary>
		public	static	ContestListView	_instance = null;
		public	EvdavanSwipeDetector	swipeDetector;
		/// <summary>
		/// RefreshDataFromServer sets this for the length of its work so that overlapping refresh
		/// requests return early.
		/// </summary>
		private bool	isUpdateRunning = false;
		/// <summary>
		/// Tracks the side menu state. ShowSideBar and HideSideBar each act only from the opposite
		/// state and flip it on the main thread.
		/// </summary>
		private	bool	isMenuOpen = false;
		private	UIView	menu;
		private	UIButton	closeMenuButton;
		private	UITextField	txtSearch;
		private	UIButton	btnContests;
		private	UIButton	btnFeeds;
		private	UIButton	btnProfile;
		private	UIButton	btnCreate;
		private	UIButton	btnInvite;
		private	UIButton	btnRanking;
		private	UIButton	btnSettings;
		private	UIButton	btnSignOut;
		/// <summary>
		/// Height of the filter strip. The table starts below the 44-high nav bar plus this strip,
		/// at 44 + 40 = 84.
		/// </summary>
		private	float	filterH = 40f;
		/// <summary>
		/// Full-screen transparent button placed behind an open filter popup. Tapping outside the
		/// popup hits it and closes the popup through RemovePopups.
		/// </summary>
		private UIButton	filterOverlay = null;
		/// <summary>
		/// Time of the last Rebuild. OnResume compares it with Controller.LastRebuild to decide
		/// whether the view is stale.
		/// </summary>
		private DateTime lastRefresh = DateTime.Now;
		/// <summary>
		/// Side menu width in layout units. The menu starts at x = -265, fully off the left edge,
		/// and opening it shifts the content right by this width.
		/// </summary>
		private	float	menuWidth = 265f;
		
		/// <summary>
		/// Parameterless constructor, used when Android starts the activity itself.
		/// </summary>
		public ContestListView() 
		{
		}
		
		/// <summary>
		/// Constructor that wraps an existing Java object. Xamarin.Android needs it when the
		/// runtime re-creates the managed peer.
		/// </summary>
		public ContestListView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
		
		protected override void OnCreate (Bundle bundle)
		{
			// Set before base.OnCreate so the on-screen keyboard pans the window instead of
			// resizing it, which keeps the fixed-coordinate layout intact when the search field is
			// focused.
			Window.SetSoftInputMode(SoftInput.AdjustPan);
			base.OnCreate (bundle);
			_instance = this;
			// SetNavBar returns the menu button and outputs the title label. The label is kept in
			// lbTitle so UpdateLanguage can translate it again later.
			UIButton MenuBtn = Helper.SetNavBar(NavBar, Translations.MSG("contests"), Helper.NavarButtonIcons.menu, out lbTitle);
			MenuBtn.TouchUpInside += (s, e) => {if (!isMenuOpen) {ShowSideBar();} else {HideSideBar(true);}};
			// Must come before the rest of the setup. It creates menu, txtSearch and the count
			// labels, and later lines (the touch listener on menu) and Rebuild depend on them.
			BuildSideMenu();

			// The null checks here and below keep a repeated OnCreate from stacking duplicate
			// views on the same root.
			if (mainView == null)
			{
				mainView = new UIView();
				mainView.Frame = View.Frame;
				mainView.BackgroundColor = UIColor.White;
				mainView.UserInteractionEnabled = true;
				View.AddSubview(mainView);
			}
			View.BringSubviewToFront(mainView);
			UIButton Add = Helper.SetNavBarRightBtn(NavBar, Helper.NavarButtonIcons.contestcreate);
			Add.TouchUpInside += (object sender, EventArgs e) => 
			{
				this.Navigate("createcontest");
			};
			
			// Fixed 320-wide logical layout. The background starts at y = 44, just below the nav
			// bar.
			UIImageView backView = new UIImageView(new RectangleF(0, 44, 320, View.Frame.Height));
			backView.Image = UIImage.FromFile("Images/contest_bg.png");
			backView.ContentMode = UIViewContentMode.ScaleToFill;
			mainView.AddSubview(backView);

			if	(waitView == null)
			{
				// Added to View rather than mainView so it covers the whole screen, including the
				// filters. It is brought to the front again further down.
				waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, View.Frame.Height));
				View.AddSubview(waitView);
			}

			if	(filter1 == null)
			{
				UIImage img = UIImage.FromFile("Images/filter_back.png");
				UIImageView	backFilter = new UIImageView(img);
				backFilter.Frame = new RectangleF(0, 44, 320, this.filterH);
				mainView.AddSubview(backFilter);
				
				// Each filter button is 106.6 wide, about a third of 320. They sit side by side at
				// x = 0, 106.6 and 213.2, each starting x being the sum of the widths before it.
				var sortFilter = Helper.GetSortFilterButtonText(Model.SortType);
				// Group label mapping: "locals" shows local, "all" shows all, and any other value
				// falls through to global.
				this.filter1 = Helper.BuildCamorkaFilterButton(mainView, (Model.ContestGroup == "locals") ? Translations.MSG("contests_local") : (Model.ContestGroup == "all") ? Translations.MSG("contests_all") : Translations.MSG("contests_global"), 0, 44, 106.6f, this.filterH, true);
				this.filter2 = Helper.BuildCamorkaFilterButton(mainView,	(Model.ListType == ContestListType.Active) ? Translations.MSG("contests_active") : ((Model.ListType == ContestListType.Ended) ? Translations.MSG("contests_ended") : Translations.MSG("contests_coming")), this.filter1.Frame.Width, 44, 106.6f, this.filterH, true);
				this.filter3 = Helper.BuildCamorkaFilterButton(mainView,	sortFilter, this.filter1.Frame.Width + this.filter2.Frame.Width, 44, 106.6f, this.filterH, false);
				mainView.AddSubview(this.filter1);
				mainView.AddSubview(this.filter2);
				mainView.AddSubview(this.filter3);
				
				// A 24-wide indicator image sits on the right edge of each filter. For filter1
				// that is x = 0 + 106.6 - 24 = 82.6. The sort filter uses a different image.
				UIImage img2 = UIImage.FromBundle("Images/filterbtn_img.png");
				UIImageView img2View = new UIImageView(new RectangleF(this.filter1.frame.X + this.filter1.frame.Width-24, this.filter1.frame.Top, 24, this.filter1.frame.Height));
				img2View.Image = img2;
				mainView.AddSubview(img2View);
				img2View = new UIImageView(new RectangleF(this.filter2.frame.X + this.filter2.frame.Width-24, this.filter2.frame.Top, 24, this.filter2.frame.Height));
				img2View.Image = img2;
				mainView.AddSubview(img2View);
				img2 = UIImage.FromBundle("Images/filterbtn_imgx.png");
				img2View = new UIImageView(new RectangleF(this.filter3.frame.X + this.filter3.frame.Width-24, this.filter3.frame.Top, 24, this.filter3.frame.Height));
				img2View.Image = img2;
				mainView.AddSubview(img2View);

				// Each filter opens its own popup, identified by tab number 1 to 3 in
				// BuildFilterPopup.
				this.filter1.TouchUpInside += (s, e) => {BuildFilterPopup(1);};
				this.filter2.TouchUpInside += (s, e) => {BuildFilterPopup(2);};
				this.filter3.TouchUpInside += (s, e) => {BuildFilterPopup(3);};
			}
			
			// beginY = 44 + 40 = 84, so the table fills the view height minus 84.
			float beginY = 44f + this.filterH;
			if	(TableView == null)
			{
				TableView = new UITableView();
				TableView.Frame = new RectangleF(0, beginY, 320, View.Frame.Height - beginY);
				TableView.BackgroundColor = UIColor.Clear;
				mainView.AddSubview(TableView);
				// Registers this activity as the pull-to-refresh listener, so a pull on the table
				// calls onRefresh.
				TableView.OnRefresh = this;
			}
			// Creates the data source on first use, or points the existing one at the current list
			// type and restarts its worker.
			RefreshTableView();

			// The content container is raised first and the wait view after it, so the wait
			// animation stays above the list. The nav bar is raised last, at the end of this
			// block.
			RelativeLayout container = FindViewById<RelativeLayout>(Resource.Id.uiframelayout);
			container.BringToFront();
			View.BringSubviewToFront(waitView);

			// A new swipe detector is attached to the root view, the three filter buttons and the
			// menu, so swipes are caught even when they start on a button. OnStop detaches them
			// again.
			swipeDetector = new EvdavanSwipeDetector();
			swipeDetector.RightSwipe += (s, e) => { this.HandleSwipeRight();};
			swipeDetector.LeftSwipe += (s, e) => { this.HandleSwipeLeft(); };
			View.SetOnTouchListener(swipeDetector);
			this.filter1.SetOnTouchListener(swipeDetector);
			this.filter2.SetOnTouchListener(swipeDetector);
			this.filter3.SetOnTouchListener(swipeDetector);
			this.menu.SetOnTouchListener(swipeDetector);
			NavBar.BringToFront();

			// The translations check runs at most once every two days for the session, on a
			// background thread. The timestamp is written right after the thread starts, so
			// another OnCreate inside that window does not start a second check.
			if ((DateTime.Now-SessionState.TranslationsChecked).TotalDays > 2)
			{
				new Thread(new ThreadStart(Helper.CheckForUpdate)).Start();
				SessionState.TranslationsChecked = DateTime.Now;
			}
		}

		/// <summary>
		/// Releases what the running screen holds: the static handle, the wait animation, the data
		/// source's queue and the swipe listeners. OnResume restarts the data source worker.
		/// </summary>
		protected override void OnStop()
		{
			base.OnStop();
			_instance = null;
			if	(this.waitView != null)
			{
				this.waitView.Hidden = true;
				this.waitView.StopAnimating();
			}
			// Only a ContestTableViewDataSource has the runQueue flag. Setting it to false stops
			// its queue while the activity is not visible.
			if	(this.TableView != null  &&  this.TableView.DataSource != null  &&  this.TableView.DataSource is ContestTableViewDataSource)
			{
				((ContestTableViewDataSource)this.TableView.DataSource).runQueue = false;
			}
			this.filter1.SetOnTouchListener(null);
			this.filter2.SetOnTouchListener(null);
			this.filter3.SetOnTouchListener(null);
			this.menu.SetOnTouchListener(null);
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// Passes the installed app's version name, read from the package manager, into the
			// login check.
			BLService.AssertLogin(Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName);
			// A missing model, controller or login leaves the screen unusable, for example after
			// the process was re-created. The app restarts and this method returns before any view
			// is touched.
			if	(this.Model == null  ||  this.Controller == null  ||  BLService.login == null)
			{
				Helper.RestartApp("ContestListView.OnResume");
				return;
			}

			// A missing search field or main layout means the view hierarchy was not fully built,
			// and the "all" route is requested.
			if	(this.txtSearch == null  ||  this.View == null  ||  this.View.MainLayout == null)
			{
				this.Navigate("all");
			}
			ContestListView._instance = this;
			// Clears focus and hides the keyboard so the search field does not capture input when
			// the screen returns. Keyboard errors are logged, not thrown, and focus moves to the
			// main layout.
			txtSearch.ClearFocus();
			if	(this.waitView != null)
			{
				this.waitView.Hidden = true;
				this.waitView.StopAnimating();
			}
			try
			{
				txtSearch.ResignFirstResponder("input_method");
			}
			catch (Exception x) {
				Utility.AddToTextLog("Keyboard exception: " + x.ToString());
				}
			this.View.MainLayout.RequestFocus();

			// Rebuilds when the service data changed after the controller's last rebuild, or when
			// the controller rebuilt after this view last refreshed. Example: LastUpdated 10:05
			// and LastRebuild 10:00 gives 10:00 < 10:05, so the view rebuilds.
			if	(this.Controller.LastRebuild < BLService.LastUpdated  ||  this.lastRefresh < this.Controller.LastRebuild)
			{
				this.Rebuild();
			}

			if	(BLService.login != null)
			{
				// An EULA answer that was never recorded (no value) opens the terms screen with
				// requiredAccept set. Its result comes back under request code 1 in
				// OnActivityResult.
				if	(!BLService.login.AcceptedEULA.HasValue)
				{
					Intent intent = new Intent(this, typeof(TermsOfServiceView));
					intent.PutExtra("requiredAccept", true);
	                StartActivityForResult(intent, 1);
				}
			}
			// A pending link code starts a server refresh in the background. RefreshDataFromServer
			// opens the linked contest when it finishes.
			if	(SessionState.OpenWithLinkCode != "")
			{
				this.waitView.Hidden = false;
				this.waitView.StartAnimating();
				new Thread(new ThreadStart(this.RefreshDataFromServer)).Start();
			}
			// Restarts the data source worker that OnStop paused by clearing runQueue.
			if (this.TableView != null  &&  this.TableView.DataSource != null  &&  this.TableView.DataSource is ContestTableViewDataSource)
			{
				((ContestTableViewDataSource)this.TableView.DataSource).StartWorker();
			}
			// UpdateLanguage clears this flag itself, so a language change is applied only once.
			if (SessionState.RefreshLanguage)
			{
				this.UpdateLanguage();
			}
			this.waitView.BringToFront();
		}

        /// <summary>
        /// Handles only request code 1, the terms screen. Ok with AcceptGiven true keeps the
        /// session. Any other outcome, such as cancel, back or an AcceptGiven of false, clears the
        /// login and stored authorization and then leaves the screen.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 1)
            {
                if ((resultCode == Result.Ok) && data.GetBooleanExtra("AcceptGiven", false))
                {
					return;
                }
				BLService.ClearLogin();
				MainSplashView.ClearAuthorization();
				Finish();
				OnBackPressed();
            }
        }
	
		/// <summary>
		/// Left empty. The view builds itself in OnCreate and updates through Rebuild.
		/// </summary>
		public override void Render ()
		{
		}
		
		/// <summary>
		/// Reuses the existing ContestTableViewDataSource when there is one, changing only its list
		/// type and restarting its worker, so a filter change does not create a new source.
		/// OnRefreshComplete then ends any pull-to-refresh state still showing.
		/// </summary>
		private void RefreshTableView()
		{
			TableView.BackgroundColor = UIColor.Clear;
			if	(TableView.DataSource == null  ||  !(TableView.DataSource is ContestTableViewDataSource))
			{
				TableView.DataSource = new ContestTableViewDataSource(Model, Model.ListType, this);
			}
			else
			{
				((ContestTableViewDataSource)TableView.DataSource).listType = Model.ListType;
				((ContestTableViewDataSource)TableView.DataSource).StartWorker();
			}
			TableView.ReloadData();
			TableView.OnRefreshComplete();
		}

		/// <summary>
		/// Pull-to-refresh callback. The server refresh runs on its own thread so the UI thread
		/// stays responsive.
		/// </summary>
		public void	onRefresh()
		{
			Utility.AddToTextLog("Update data from server....");
			th1 = new Thread(new ThreadStart(this.RefreshDataFromServer));
			th1.Start();
		}

		/// <summary>
		/// Runs on a worker thread, started from onRefresh or from OnResume. The
		/// isUpdateRunning flag makes a second call return at once while one is still in progress.
		/// All view changes are posted to the main thread with InvokeOnMainThread.
		/// </summary>
		public	void RefreshDataFromServer()
		{
			if	(this.isUpdateRunning)
			{
				return;
			}
			this.isUpdateRunning = true;
			// The wait view is shown on the main thread because this method runs on a worker
			// thread. Errors while showing it are only logged.
			this.InvokeOnMainThread(delegate
           	{
				try
				{
					if	(this.waitView != null)
					{
						this.waitView.Hidden = false;
						this.waitView.StartAnimating();
					}
				}
				catch (Exception x) {
					Utility.AddToTextLog("Wait initalization: " + x.Message);
					}
	       	});
			bool	databaseDeleted = false;
			string	ret = "";
			try
			{
				// Formats the location as "latitude|longitude" with the invariant culture, so the
				// decimal separator is always a dot, for example "47.5|19.04". The string stays
				// empty when no location is known.
				string	lastLocation = "";
				if	(SessionState.LastLocation != null)
				{
					lastLocation = SessionState.LastLocation.Latitude.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + "|" + SessionState.LastLocation.Longitude.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
				}
				// A non-empty return value is a message for the user. databaseDeleted reports
				// whether local data was wiped. If the call throws, ret stays empty and
				// databaseDeleted stays false.
				ret = BLService.UpdateAllData(SessionState.OpenWithLinkCode, 0, lastLocation, out databaseDeleted);
			}
			catch (Exception x) {
				Utility.AddToTextLog("Refresh from sever failed: " + x.Message);
				}
			this.InvokeOnMainThread(delegate
           	{
				try
				{
					if	(ret != "")
					{
						UIAlertView	alert = new UIAlertView("", ret, null, "OK", null);
						alert.Show(this);
					}
					// Restarts only when the database was deleted and there is a message to show,
					// waiting 2000 ms so the alert stays visible first. The return skips the rest
					// of this delegate, so the wait view stays up until the restart.
					if	(databaseDeleted  &&  ret != "")
					{
						new Handler(Looper.MainLooper).PostDelayed(() => Helper.RestartApp("ContestListView.RefreshDataFromServer"), 2000);
						return;
					}
					this.Rebuild();
					// The link code is cleared before the contest opens, so a later OnResume does
					// not refresh again for the same code.
					if	(SessionState.OpenWithLinkCode != "")
					{
						SessionState.OpenWithLinkCode = "";
						this.OpenRequestedContest();
					}
				}
				catch (Exception x) {
					Utility.AddToTextLog("Refresh from sever UI update failed: " + x.Message);
					}
				if	(this.waitView != null)
				{
					this.waitView.Hidden = true;
					this.waitView.StopAnimating();
				}
	       	});
			// Cleared after the server call and the UI handoff, which allows the next refresh to
			// run.
			this.isUpdateRunning = false;
		}
		
		/// <summary>
		/// The controller is rebuilt first so that the titles, list and counts below reflect the
		/// current filters. Here an unrecognised group shows the local title, while OnCreate shows
		/// the global one for the same value.
		/// </summary>
		public void Rebuild()
		{
			this.Controller.Rebuild();
			if	(this.filter1 != null)
			{
				this.filter1.BackgroundColor = UIColor.Clear;
				this.filter1.SetTitle((Controller.ContestGroup == "globals") ? Translations.MSG("contests_global") : (Controller.ContestGroup == "all") ? Translations.MSG("contests_all") : Translations.MSG("contests_local"), UIControlState.Normal);
			}
			if	(this.filter2 != null)
			{
				this.filter2.BackgroundColor = UIColor.Clear;
				this.filter2.SetTitle((Model.ListType == ContestListType.Active) ? Translations.MSG("contests_active") : ((Model.ListType == ContestListType.Ended) ? Translations.MSG("contests_ended") : Translations.MSG("contests_coming")), UIControlState.Normal);
			}
			if	(this.filter3 != null)
			{
				this.filter3.BackgroundColor = UIColor.Clear;
				this.filter3.SetTitle(Helper.GetSortFilterButtonText(Model.SortType), UIControlState.Normal);
			}
			// Recorded so that OnResume can tell whether the controller has rebuilt since this
			// view last refreshed.
			this.lastRefresh = DateTime.Now;
			// Closes any open filter popup. The popup buttons remove the overlay themselves after
			// calling Rebuild.
			if	(PopupView != null)
			{
				PopupView.RemoveFromSuperview();
				PopupView = null;
			}
			this.RefreshTableView();

			// Keeps the feed and contest counters in the side menu in step with the rebuilt data.
			lbFeedCnt.Text = Controller.GetFeedCount().ToString();
			lbContestCnt.Text = Controller.GetContestCount().ToString();
		}
		
		/// <summary>
		/// An ID of 0 means no contest was requested. Otherwise the menu closes without animation,
		/// the wait animation restarts, and navigation goes to "photolist/{group}/{id}", for
		/// example "photolist/all/42".
		/// </summary>
		public	void	OpenRequestedContest()
		{
			int id = Controller.GetStartupContestID();
			if	(id != 0)
			{
				HideSideBar(false);
				waitView.Hidden = true;
				waitView.StopAnimating();
				string	uri = "photolist/" + Controller.ContestGroup + "/" + id;
				waitView.Hidden = false;
				waitView.StartAnimating();
				this.Navigate(uri);
			}
		}

		/// <summary>
		/// Runs its body only once, guarded by closeMenuButton. The menu is added to the root
		/// layout rather than to the frame container that slides, so both can be animated
		/// separately. The close button starts just off the right edge at x = width - 1.
		/// </summary>
		public void BuildSideMenu()
    	{
			if (closeMenuButton == null)
			{
				RelativeLayout container = FindViewById<RelativeLayout>(Resource.Id.uirootlayout);

				closeMenuButton = UIButton.FromType(UIButtonType.Custom);
				closeMenuButton.BackgroundColor = UIColor.Clear;
				closeMenuButton.ContentMode = UIViewContentMode.ScaleToFill;
				closeMenuButton.Frame = new RectangleF(View.Frame.Width-1, 0, View.Frame.Width, View.Frame.Height);
				closeMenuButton.TouchUpInside += (sender, e) => {HideSideBar(true);};
				this.View.AddSubview (closeMenuButton);
				
				// The menu is as tall as the screen and starts at x = -265, hidden to the left.
				menu = new UIView() { Frame = new RectangleF(-menuWidth, 0, menuWidth, UIView.ScreenH) };
				menu.BackgroundColor = Helper.MenuBackBlackColor;
				menu.UserInteractionEnabled = true;
				container.AddView (menu);

				UIImageView	back = new UIImageView(new RectangleF(0, 44, menuWidth, View.Frame.Height));
				back.Image = UIImage.FromFile("Images/menu_bg.png");
				menu.AddSubview(back);

				// A 3-wide black strip along the menu's right edge. The rows stop 3 short of the
				// full width so they do not cover it.
				UIView	right = new UIView() { Frame = new RectangleF(menuWidth-3, 0, 3, View.Frame.Height) };
				right.BackgroundColor = UIColor.Black;
				menu.AddSubview(right);
				
				UIButton	searchButton = UIButton.FromType(UIButtonType.Custom);
				// Search button at x = 265 - 3 - 45 = 217, the same column as the row icons.
				searchButton.Frame = new RectangleF(menuWidth-3-45, 9, 26, 24);
				searchButton.SetBackgroundImage(UIImage.FromBundle("Images/search_btn.png"), UIControlState.Normal);
				menu.AddSubview (searchButton);
				searchButton.TouchUpInside += (sender, e) => {
							txtSearch.ResignFirstResponder("input_method");
							txtSearch.ClearFocus();
							StartSearch();
							};


				float	startX = 14;

				// The search field fills the space between the left inset and the search button:
				// 265 - 14 - 3 - 45 = 203 wide.
				txtSearch = new UITextField(new RectangleF(startX, 9+0.5f, menuWidth-startX-3-45, 30));
				txtSearch.Text = "";
				txtSearch.TextColor = UIColor.FromRGBA(1, 1, 1, 0.4f);
				txtSearch.Font = UIFont.FromName("AvenirNextMedium.ttf", 17);
				txtSearch.edit.Hint = Translations.MSG("menu_search");
                // Unsubscribing before subscribing ensures the handler is attached only once.
                txtSearch.edit.KeyPress -= KeyPressHandler;
                txtSearch.edit.KeyPress += KeyPressHandler;
				txtSearch.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagNoSuggestions;
				menu.AddSubview(txtSearch);


				// Each row is 46 high, followed by a 2-high separator. The rows start at y = 46,
				// 94, 142, 190, 238 and 286.
				float	offset = 46f;
				float	buttonHeight = 46f;
				float	circleX = menuWidth-3f-45;

				btnContests = UIButton.FromType(UIButtonType.Custom);
				btnContests.Frame = new RectangleF(startX, offset, menuWidth-startX, buttonHeight);
				btnContests.BackgroundColor = UIColor.Clear;
				btnContests.SetTitle(Translations.MSG("menu_contests"), UIControlState.Normal);
				btnContests.Font = UIFont.FromName("AvenirNextMedium.ttf", 20.0f);
				btnContests.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
				btnContests.SetTitleColor(UIColor.White, UIControlState.Normal);
				btnContests.SetTitleColor(Helper.FilterButtonSelectedTextColor, UIControlState.Highlighted);
				menu.AddSubview(btnContests);
				// A 29x27 count badge, vertically centred in the row: (46 - 27) / 2 - 1 = 8.5. The
				// label is drawn one unit higher than the circle behind it.
				UIImageView	baseImage = new UIImageView(new RectangleF(circleX, offset + (buttonHeight-27)/2-1, 29, 27));
				baseImage.Image = UIImage.FromFile("Images/blackcircle.png");
				menu.AddSubview(baseImage);
				lbContestCnt = new UILabel(new RectangleF(circleX, offset + (buttonHeight-27)/2-2, 29, 27));
				lbContestCnt.TextAlignment = UITextAlignment.Center;
				lbContestCnt.BackgroundColor = UIColor.Clear;
				lbContestCnt.TextColor = UIColor.FromRGBA(1, 1, 1, 0.4f);
				lbContestCnt.Font = UIFont.FromName("AvenirNextCnBld.ttf", 13f);
				// The padding is scaled by UIView.ScreenKy and rounded to whole pixels, which
				// shifts the digits inside the circle.
				lbContestCnt.SetPadding((int)Math.Round(UIView.ScreenKy*2, 0), (int)Math.Round(UIView.ScreenKy*5, 0), 0, 0);
				lbContestCnt.Text = Controller.GetContestCount().ToString();
				menu.AddSubview(lbContestCnt);

				offset += buttonHeight;
				UIImageView	front = new UIImageView(new RectangleF(0, offset, menuWidth-3, 2));
				front.Image = UIImage.FromFile("Images/blackline.png");
				menu.AddSubview(front);

				offset += 2;
				btnFeeds = UIButton.FromType(UIButtonType.Custom);
				btnFeeds.Frame = new RectangleF(startX, offset, menuWidth-startX, buttonHeight);
				btnFeeds.BackgroundColor = UIColor.Clear;
				btnFeeds.SetTitle(Translations.MSG("menu_feeds"), UIControlState.Normal);
				btnFeeds.Font = UIFont.FromName("AvenirNextMedium.ttf", 20.0f);
				btnFeeds.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
				btnFeeds.SetTitleColor(UIColor.White, UIControlState.Normal);
				btnFeeds.SetTitleColor(Helper.FilterButtonSelectedTextColor, UIControlState.Highlighted);
				menu.AddSubview(btnFeeds);
				baseImage = new UIImageView(new RectangleF(circleX, offset + (buttonHeight-27)/2-1, 29, 27));
				baseImage.Image = UIImage.FromFile("Images/blackcircle.png");
				menu.AddSubview(baseImage);
				lbFeedCnt = new UILabel(new RectangleF(circleX, offset + (buttonHeight-27)/2-2, 29, 27));
				lbFeedCnt.Text = Controller.GetFeedCount().ToString();
				lbFeedCnt.TextAlignment = UITextAlignment.Center;
				lbFeedCnt.BackgroundColor = UIColor.Clear;
				lbFeedCnt.TextColor = UIColor.FromRGBA(1, 1, 1, 0.4f);
				lbFeedCnt.Font = UIFont.FromName("AvenirNextCnBld.ttf", 13f);
				lbFeedCnt.SetPadding((int)Math.Round(UIView.ScreenKy*2, 0), (int)Math.Round(UIView.ScreenKy*5, 0), 0, 0);
				menu.AddSubview(lbFeedCnt);

				offset += buttonHeight;
				front = new UIImageView(new RectangleF(0, offset, menuWidth-3, 2));
				front.Image = UIImage.FromFile("Images/blackline.png");
				menu.AddSubview(front);

				offset += 2;
				btnProfile = UIButton.FromType(UIButtonType.Custom);
				btnProfile.Frame = new RectangleF(startX, offset, menuWidth-startX, buttonHeight);
				btnProfile.BackgroundColor = UIColor.Clear;
				btnProfile.SetTitle(Translations.MSG("menu_profile"), UIControlState.Normal);
				btnProfile.Font = UIFont.FromName("AvenirNextMedium.ttf", 20.0f);
				btnProfile.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
				btnProfile.SetTitleColor(UIColor.White, UIControlState.Normal);
				btnProfile.SetTitleColor(Helper.FilterButtonSelectedTextColor, UIControlState.Highlighted);
				menu.AddSubview(btnProfile);
				// Icons are 20x20, offset (46 - 20) / 2 - 1 = 12 into the row.
				UIImageView	baseImage2 = new UIImageView(new RectangleF(circleX, offset + (buttonHeight-20)/2-1, 20, 20));
				baseImage2.Image = UIImage.FromFile("Images/item_profile.png");
				menu.AddSubview(baseImage2);

				offset += buttonHeight;
				front = new UIImageView(new RectangleF(0, offset, menuWidth-3, 2));
				front.Image = UIImage.FromFile("Images/blackline.png");
				menu.AddSubview(front);

				offset += 2;
				btnCreate = UIButton.FromType(UIButtonType.Custom);
				btnCreate.Frame = new RectangleF(startX, offset, menuWidth-startX, buttonHeight);
				btnCreate.BackgroundColor = UIColor.Clear;
				btnCreate.SetTitle(Translations.MSG("menu_createcontest"), UIControlState.Normal);
				btnCreate.Font = UIFont.FromName("AvenirNextMedium.ttf", 20.0f);
				btnCreate.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
				btnCreate.SetTitleColor(UIColor.White, UIControlState.Normal);
				btnCreate.SetTitleColor(Helper.FilterButtonSelectedTextColor, UIControlState.Highlighted);
				menu.AddSubview(btnCreate);
				UIImageView	baseImage3 = new UIImageView(new RectangleF(circleX, offset + (buttonHeight-20)/2-1, 20, 20));
				baseImage3.Image = UIImage.FromFile("Images/plus.png");
				menu.AddSubview(baseImage3);

				offset += buttonHeight;
				UIImageView	front2 = new UIImageView(new RectangleF(0, offset, menuWidth-3, 2));
				front2.Image = UIImage.FromFile("Images/blackline.png");
				menu.AddSubview(front2);

				offset += 2;
				btnInvite = UIButton.FromType(UIButtonType.Custom);
				btnInvite.Frame = new RectangleF(startX, offset, menuWidth-startX, buttonHeight);
				btnInvite.BackgroundColor = UIColor.Clear;
				btnInvite.SetTitle(Translations.MSG("menu_invite"), UIControlState.Normal);
				btnInvite.Font = UIFont.FromName("AvenirNextMedium.ttf", 20.0f);
				btnInvite.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
				btnInvite.SetTitleColor(UIColor.White, UIControlState.Normal);
				btnInvite.SetTitleColor(Helper.FilterButtonSelectedTextColor, UIControlState.Highlighted);
				menu.AddSubview(btnInvite);
				UIImageView	baseImage4 = new UIImageView(new RectangleF(circleX, offset + (buttonHeight-20)/2-1, 20, 20));
				baseImage4.Image = UIImage.FromFile("Images/invite.png");
				menu.AddSubview(baseImage4);

				offset += buttonHeight;
				front = new UIImageView(new RectangleF(0, offset, menuWidth-3, 2));
				front.Image = UIImage.FromFile("Images/blackline.png");
				menu.AddSubview(front);

				offset += 2;
				btnRanking = UIButton.FromType(UIButtonType.Custom);
				btnRanking.Frame = new RectangleF(startX, offset, menuWidth-startX, buttonHeight);
				btnRanking.BackgroundColor = UIColor.Clear;
				btnRanking.SetTitle(Translations.MSG("menu_ranking"), UIControlState.Normal);
				btnRanking.Font = UIFont.FromName("AvenirNextMedium.ttf", 20.0f);
				btnRanking.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
				btnRanking.SetTitleColor(UIColor.White, UIControlState.Normal);
				btnRanking.SetTitleColor(Helper.FilterButtonSelectedTextColor, UIControlState.Highlighted);
				menu.AddSubview(btnRanking);

				offset += buttonHeight;
				front = new UIImageView(new RectangleF(0, offset, menuWidth-3, 2));
				front.Image = UIImage.FromFile("Images/blackline.png");
				menu.AddSubview(front);

				offset += 2;

				// Replaces the running offset so that Settings and Sign out are anchored to the
				// bottom of the screen. The separator sits at ScreenH - 94, Settings at ScreenH -
				// 92 and Sign out at ScreenH - 44.
				offset = UIView.ScreenH-2*buttonHeight - 2;
				UIImageView	back2 = new UIImageView(new RectangleF(0, offset, menuWidth-3, 2));
				back2.Image = UIImage.FromFile("Images/blackline.png");
				menu.AddSubview(back2);
				
				offset += 2;
				btnSettings = UIButton.FromType(UIButtonType.Custom);
				btnSettings.Frame = new RectangleF(startX, offset, menuWidth-startX, buttonHeight);
				btnSettings.BackgroundColor = UIColor.Clear;
				btnSettings.SetTitle(Translations.MSG("menu_settings"), UIControlState.Normal);
				btnSettings.Font = UIFont.FromName("AvenirNextMedium.ttf", 20.0f);
				btnSettings.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
				btnSettings.SetTitleColor(UIColor.White, UIControlState.Normal);
				btnSettings.SetTitleColor(Helper.FilterButtonSelectedTextColor, UIControlState.Highlighted);
				menu.AddSubview(btnSettings);
				UIImageView	baseImage8 = new UIImageView(new RectangleF(circleX, offset + (buttonHeight-20)/2-1, 20, 20));
				baseImage8.Image = UIImage.FromFile("Images/cog.png");
				menu.AddSubview(baseImage8);

				offset += buttonHeight;
				UIImageView	front12 = new UIImageView(new RectangleF(0, offset, menuWidth-3, 2));
				front12.Image = UIImage.FromFile("Images/blackline.png");
				menu.AddSubview(front12);
				
				offset += 2;
				btnSignOut = UIButton.FromType(UIButtonType.Custom);
				btnSignOut.Frame = new RectangleF(startX, offset, menuWidth-startX, buttonHeight);
				btnSignOut.BackgroundColor = UIColor.Clear;
				btnSignOut.SetTitle(Translations.MSG("menu_signout"), UIControlState.Normal);
				btnSignOut.Font = UIFont.FromName("AvenirNextMedium.ttf", 20.0f);
				btnSignOut.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
				btnSignOut.SetTitleColor(UIColor.White, UIControlState.Normal);
				btnSignOut.SetTitleColor(Helper.FilterButtonSelectedTextColor, UIControlState.Highlighted);
				menu.AddSubview(btnSignOut);
				UIImageView	baseImage9 = new UIImageView(new RectangleF(circleX, offset + (buttonHeight-20)/2-1, 20, 20));
				baseImage9.Image = UIImage.FromFile("Images/signout.png");
				menu.AddSubview(baseImage9);

				offset += buttonHeight;

				btnContests.TouchUpInside += (sender, e) => {
							HideSideBar(true);
							};
				btnFeeds.TouchUpInside += (sender, e) => {
							// The feed and profile routes use the logged-in account ID as the path
							// segment.
							string uri = "feed/" + BLService.login.AccountID;
							this.Navigate(uri);
							};
				btnProfile.TouchUpInside += (sender, e) => {
							string uri = "profile/" + BLService.login.AccountID;
							this.Navigate(uri);
							};
				// Clears the login and the stored authorization, then backs out of this screen.
				btnSignOut.TouchUpInside += (sender, e) => {
							BLService.ClearLogin();
							MainSplashView.ClearAuthorization();
							this.OnBackPressed ();
							};
				btnSettings.TouchUpInside += (sender, e) => {
							this.Navigate("settings");
							};
				btnCreate.TouchUpInside += (sender, e) => {
							this.Navigate("createcontest");
							};
				btnRanking.TouchUpInside += (sender, e) => {
							this.Navigate("ranking");
							};
				// Invite needs a stored access token that is non-empty and has not expired.
				// Otherwise an alert is shown and the navigation does not happen.
				btnInvite.TouchUpInside += (sender, e) => {
							DateTime expiry = DateTime.Now;
							string token = "";
							MainSplashView.GetFBAccessInfo(ref token, ref expiry);
							if	(token == ""  ||  expiry < DateTime.Now)
							{
								UIAlertView	alert = new UIAlertView("", Translations.MSG("fb_login_missing"), null, "OK", null);
								alert.Show(this);
								return;
							}
							this.Navigate("invite/0/0");
							};


				// A low Z position keeps the close button behind the other layers until
				// ShowSideBar raises it.
				this.closeMenuButton.Layer.ZPosition = -100;
				this.menu.SetOnTouchListener(swipeDetector);
			}
		}

		/// <summary>
		/// The flag is cleared first. This method re-translates the menu texts, the search hint and
		/// the title. The filter titles are refreshed by Rebuild.
		/// </summary>
		private	void	UpdateLanguage()
		{
			SessionState.RefreshLanguage = false;
			txtSearch.edit.Hint = Translations.MSG("menu_search");
			btnContests.SetTitle(Translations.MSG("menu_contests"), UIControlState.Normal);
			btnFeeds.SetTitle(Translations.MSG("menu_feeds"), UIControlState.Normal);
			btnProfile.SetTitle(Translations.MSG("menu_profile"), UIControlState.Normal);
			btnCreate.SetTitle(Translations.MSG("menu_createcontest"), UIControlState.Normal);
			btnInvite.SetTitle(Translations.MSG("menu_invite"), UIControlState.Normal);
			btnRanking.SetTitle(Translations.MSG("menu_ranking"), UIControlState.Normal);
			btnSettings.SetTitle(Translations.MSG("menu_settings"), UIControlState.Normal);
			btnSignOut.SetTitle(Translations.MSG("menu_signout"), UIControlState.Normal);
			this.lbTitle.Text = Translations.MSG("contests");
		}

        /// <summary>
        /// Enter and Search hide the keyboard and are marked handled on both key down and key up,
        /// so the field never receives them. The search starts only on key down, so a single press
        /// starts it once. All other keys pass through.
        /// </summary>
        public void KeyPressHandler(Object s, View.KeyEventArgs e)
        {
            // if it's the enter key
            if ((e.KeyCode == Keycode.Enter) || (e.KeyCode == Keycode.Search))
            {
                txtSearch.ResignFirstResponder("input_method");
                txtSearch.ClearFocus();
                if (e.Event.Action == KeyEventActions.Down)
                    this.StartSearch();
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }

		/// <summary>
		/// Removes the characters ' _ % * " ? ! &lt; &gt; and then trims the result. At least 3
		/// characters must remain, for example "a%b " becomes "ab", which is too short, so the
		/// field is cleared and an alert is shown.
		/// </summary>
		public void	StartSearch()
		{
			var search = txtSearch.Text.Replace("'", "").Replace("_", "").Replace("%", "").Replace("*", "").Replace("\"", "").Replace("?", "").Replace("!", "").Replace("<", "").Replace(">", "").Trim();
			if(search.Length < 3)
			{
				UIAlertView	alert = new UIAlertView("", Translations.MSG("search_tooshort"), null, "OK", null);
				alert.Show(this);
				txtSearch.Text = "";
				txtSearch.ResignFirstResponder("input_method");
				txtSearch.edit.ClearFocus();
				return;
			}
			this.StartSearch(search);
		}

		/// <summary>
		/// Closes the menu and shows the wait view before starting the search thread.
		/// </summary>
		public	void	StartSearch(string search)
		{
			this.HideSideBar(true);
			waitView.Hidden = false;
			waitView.StartAnimating();
			th = new Thread(new ParameterizedThreadStart(RunSearch));
			th.Start(search);
		}
		
		/// <summary>
		/// The term is Base64-encoded so that characters such as "/" cannot split the navigation
		/// URI, and Base64's own "/" and "+" become "_" and "-". The encoding uses the platform's
		/// default encoding for the bytes.
		/// </summary>
		public	void	RunSearch(object search)
		{
			// Example: "cat" encodes to "Y2F0", giving the route "search/Y2F0".
			string	uri = "search/" + Convert.ToBase64String(Encoding.Default.GetBytes(search.ToString())).Replace('/', '_').Replace('+', '-');
			this.Navigate(uri);
		}
		
		/// <summary>
		/// Everything runs on the main thread. The content container and the menu slide right
		/// together over 350 ms. Because FillAfter is false, each view snaps back when its
		/// animation ends, so the AnimationEnd handlers set LeftMargin to keep the moved position.
		/// </summary>
		public void ShowSideBar()
		{
    		if (isMenuOpen)
    		{
    			return;
    		}
    		this.InvokeOnMainThread(delegate
           	{
	    		this.isMenuOpen = true;
	    		this.RemovePopups();
				this.View.BringSubviewToFront(closeMenuButton);
	    		txtSearch.Invalidate();
    		
				RelativeLayout container = FindViewById<RelativeLayout>(Resource.Id.uiframelayout);
				menu.BringToFront();
	    		menu.Invalidate();
				
				float relX = mainView.Sx(menuWidth);

				TranslateAnimation animate = new TranslateAnimation(0, relX, 0, 0); 
				animate.FillEnabled=true; 
				animate.FillAfter=false;
				animate.Duration = 350;
				container.StartAnimation(animate);
				animate.AnimationEnd += (s, e) => { 
						Android.Widget.RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams)container.LayoutParameters;
						if	(lp == null)
						{	
							lp = new RelativeLayout.LayoutParams((int)mainView.Sx(mainView.Frame.Width), container.LayoutParameters.Height);
						}
			            // The content ends up shifted by the scaled menu width plus the screen
			            // margin.
			            lp.LeftMargin = (int)mainView.Sx(menuWidth) + (int)UIView.ScreenXMargin;
			            lp.TopMargin = container.Top;
						container.LayoutParameters = lp;
						container.Invalidate();
	                };

				TranslateAnimation animate1 = new TranslateAnimation(0, relX + (int)UIView.ScreenXMargin, 0, 0); 
				animate1.FillEnabled=true; 
				animate1.FillAfter=false;
				animate1.Duration = 350;
				menu.StartAnimation(animate1);
				animate1.AnimationEnd += (s, e) => {
						Android.Widget.RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams)menu.LayoutParameters;
						if	(lp == null)
						{	
							lp = new RelativeLayout.LayoutParams(menu.LayoutParameters.Width, menu.LayoutParameters.Height);
						}
			            // The menu ends at the screen margin, which is why its animation moves it
			            // ScreenXMargin further than the content.
			            lp.LeftMargin = (int)UIView.ScreenXMargin;
			            lp.TopMargin = menu.Top;
						menu.LayoutParameters = lp;
	                };
				// x = menuWidth - view width (265 - 320 = -55 on a 320-wide view) and 44 taller
				// than the view. The button is then shown and raised so that a tap on it calls
				// HideSideBar.
				closeMenuButton.Frame = new RectangleF((menuWidth-this.View.Frame.Width), 0, this.View.Frame.Width, this.View.Frame.Height+44);
				closeMenuButton.Hidden = false;
				this.closeMenuButton.BringToFront();
				closeMenuButton.BackgroundColor = UIColor.Clear;
			});
		}

		/// <summary>
		/// With animate false the duration is 1 ms, so the menu closes almost at once, for example
		/// just before navigating away. The end handlers return the content to the screen margin
		/// and move the menu back to -relX - ScreenXMargin.
		/// </summary>
		public void HideSideBar(bool animate)
		{
			if	(!this.isMenuOpen)
			{
				return;
			}
    		this.InvokeOnMainThread(delegate
           	{
		    	this.isMenuOpen = false;
	    		txtSearch.ResignFirstResponder("input_method");

				RelativeLayout container = FindViewById<RelativeLayout>(Resource.Id.uiframelayout);
	    		this.closeMenuButton.Hidden = true;

				float relX = mainView.Sx(menuWidth);

				TranslateAnimation animation = new TranslateAnimation(0, -relX, 0, 0); 
				animation.FillEnabled=true; 
				animation.FillAfter=false;
				animation.Duration = (animate) ? 350 : 1;
				container.StartAnimation(animation);
				animation.AnimationEnd += (s, e) => { 
						Android.Widget.RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams)container.LayoutParameters;
						if	(lp == null)
						{	
							lp = new RelativeLayout.LayoutParams((int)mainView.Sx(mainView.Frame.Width), container.LayoutParameters.Height);
						}
			            lp.LeftMargin = (int)UIView.ScreenXMargin;
			            lp.TopMargin = container.Top;
						container.LayoutParameters = lp;
	                };

				TranslateAnimation animate1 = new TranslateAnimation(0, -relX-(int)UIView.ScreenXMargin, 0, 0); 
				animate1.FillEnabled=true; 
				animate1.FillAfter=false;
				animate1.Duration = (animate) ? 350 : 1;
				menu.StartAnimation(animate1);
				menu.Invalidate();
				animate1.AnimationEnd += (s, e) => {
						Android.Widget.RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams)menu.LayoutParameters;
						if	(lp == null)
						{	
							lp = new RelativeLayout.LayoutParams(menu.LayoutParameters.Width, menu.LayoutParameters.Height);
						}
			            lp.LeftMargin = (int)-relX-(int)UIView.ScreenXMargin;
			            lp.TopMargin = menu.Top;
						menu.LayoutParameters = lp;
	                };
			});
		}

		/// <summary>
		/// Removes the highlight from all three filters and removes the popup and its overlay.
		/// Dropping the overlay's touch handler before removing it stops a late tap from calling
		/// back.
		/// </summary>
		protected	void	RemovePopups()
		{
			if	(this.filter1 != null)
			{
				this.filter1.BackgroundColor = UIColor.Clear;
			}
			if	(this.filter2 != null)
			{
				this.filter2.BackgroundColor = UIColor.Clear;
			}
			if	(this.filter3 != null)
			{
				this.filter3.BackgroundColor = UIColor.Clear;
			}
			if	(this.PopupView != null)
			{
				this.PopupView.RemoveFromSuperview();
				this.PopupView = null;
			}
			if	(this.filterOverlay != null)
			{
				this.filterOverlay.TouchUpInside = null;
				this.filterOverlay.RemoveFromSuperview();
				this.filterOverlay = null;
			}
		}

		/// <summary>
		/// A full-screen overlay is created first to catch taps outside the popup. The case for the
		/// tab then highlights its filter, draws the arrow, loads a popover image whose number is
		/// the selected row, and adds one button per option. Each button sets its value, calls
		/// Rebuild and removes the overlay.
		/// </summary>
		private void	BuildFilterPopup(int tab)
		{
			this.filterOverlay = UIButton.FromType(UIButtonType.Custom);
			this.filterOverlay.BackgroundColor = UIColor.Clear;
			this.filterOverlay.Frame = View.Frame;
			this.filterOverlay.TouchUpInside += (s, e) => {
							this.RemovePopups();
							};
			this.View.AddSubview(this.filterOverlay);
			filterOverlay.BringToFront();

			switch	(tab)
			{
			case	1:
				float	menuItemH = 39f;
				this.filter1.BackgroundColor = Helper.FilteBackBlackColor;

				UIImageView	arrow1 = new UIImageView(UIImage.FromFile("Images/arrow-up.png"));
				arrow1.Frame = new RectangleF(38, 44 + this.filterH, 28, 11.5f);
				filterOverlay.AddSubview(arrow1);

				// The image index is the selected row in button order (global, local, all):
				// globals gives 1, all gives 3, anything else gives 2.
				this.PopupView = new UIImageView(UIImage.FromFile("Images/popover_3x" + ((Controller.ContestGroup == "globals") ? 1 : ((Controller.ContestGroup == "all") ? 3 : 2)) +".png"));
				this.PopupView.Frame = new RectangleF(15, 44 + this.filterH + 11.5f, 203, 125);
				this.PopupView.ContentMode = UIViewContentMode.ScaleToFill;
				this.PopupView.Alpha = 0;
				filterOverlay.AddSubview(this.PopupView);
				
				// Rows are 203 - 8 = 195 wide at y = 4, 43 and 82. The 125-high popup fits 4 + 3 *
				// 39 + 4.
				UIButton btnPopup1 = Helper.BuildPopupButton(new RectangleF(4, 4, 203-4*2, menuItemH), Translations.MSG("contests_global"), (Controller.ContestGroup == "globals"));
				btnPopup1.TouchUpInside += (s, e) => {
							Controller.ContestGroup = "globals";
							Rebuild();
							filterOverlay.RemoveFromSuperview();
							};
				this.PopupView.AddSubview(btnPopup1);

				UIButton btnPopup2 = Helper.BuildPopupButton(new RectangleF(4, 4 + 1 * menuItemH, 203-4*2, menuItemH), Translations.MSG("contests_local"), (Controller.ContestGroup == "locals"));
				btnPopup2.TouchUpInside += (s, e) => {
							Controller.ContestGroup = "locals";
							Rebuild();
							filterOverlay.RemoveFromSuperview();
							};
				this.PopupView.AddSubview(btnPopup2);
				
				UIButton btnPopup3 = Helper.BuildPopupButton(new RectangleF(4, 4 + 2 * menuItemH, 203-4*2, menuItemH), Translations.MSG("contests_all"), (Controller.ContestGroup == "all"));
				btnPopup3.TouchUpInside += (s, e) => {
							Controller.ContestGroup = "all";
							Rebuild();
							filterOverlay.RemoveFromSuperview();
							};
				this.PopupView.AddSubview(btnPopup3);
				
				this.PopupView.UserInteractionEnabled = true;
				break;
			case	2:
				float	menuItemH2 = 39f;
				this.filter2.BackgroundColor = Helper.FilteBackBlackColor;
				
				UIImageView	arrow2 = new UIImageView(UIImage.FromFile("Images/arrow-up.png"));
				// Centres the arrow under the middle filter: 320/3 + 320/6 - 14, about 106.7 +
				// 53.3 - 14 = 146.
				arrow2.Frame = new RectangleF(320f/3*1+320f/3/2-28/2, 44 + this.filterH, 28, 11.5f);
				filterOverlay.AddSubview(arrow2);

				// Active gives 1, Ended gives 2 and any other list type gives 3, matching the row
				// order below.
				this.PopupView = new UIImageView(UIImage.FromFile("Images/popover_3x"+ ((Model.ListType == ContestListType.Active) ? 1 :((Model.ListType == ContestListType.Ended) ? 2 : 3)) +".png"));
				this.PopupView.Frame = new RectangleF(60, 44 + this.filterH + 11.5f, 203, 125);
				this.PopupView.ContentMode = UIViewContentMode.ScaleToFill;
				this.PopupView.Alpha = 0;
				filterOverlay.AddSubview(this.PopupView);

				UIButton btnPopup4 = Helper.BuildPopupButton(new RectangleF(4, 4, 203-4*2, menuItemH2), Translations.MSG("contests_active"), Model.ListType == ContestListType.Active);
				btnPopup4.TouchUpInside += (s, e) => {
							Model.ListType = ContestListType.Active;
							Rebuild();
							filterOverlay.RemoveFromSuperview();
							};
				this.PopupView.AddSubview(btnPopup4);
				
				UIButton btnPopup5 = Helper.BuildPopupButton(new RectangleF(4, 4 + 1 * menuItemH2, 203-4*2, menuItemH2), Translations.MSG("contests_ended"), Model.ListType == ContestListType.Ended);
				btnPopup5.TouchUpInside += (s, e) => {
							Model.ListType = ContestListType.Ended;
							Rebuild();
							filterOverlay.RemoveFromSuperview();
							};
				this.PopupView.AddSubview(btnPopup5);

				UIButton btnPopup6 = Helper.BuildPopupButton(new RectangleF(4, 4 + 2 * menuItemH2, 203-4*2, menuItemH2), Translations.MSG("contests_coming"), Model.ListType == ContestListType.Coming);
				btnPopup6.TouchUpInside += (s, e) => {
							Model.ListType = ContestListType.Coming;
							Rebuild();
							filterOverlay.RemoveFromSuperview();
							};
				this.PopupView.AddSubview(btnPopup6);

				this.PopupView.UserInteractionEnabled = true;
				break;
			case	3:
				float	menuItemH3 = 42f;
				this.filter3.BackgroundColor = Helper.FilteBackBlackColor;

				UIImageView	arrow3 = new UIImageView(UIImage.FromFile("Images/arrow-up.png"));
				arrow3.Frame = new RectangleF(250, 44 + this.filterH, 28, 11.5f);
				filterOverlay.AddSubview(arrow3);

				// Image index is (int)SortType + 1, so the enum's numeric value selects the
				// popover image.
				this.PopupView = new UIImageView(UIImage.FromFile("Images/popover_4x"+ ((int)Model.SortType+1) +".png"));
				// Four rows of 42 plus the 4-unit insets: 4 + 4 * 42 + 4 = 176 high.
				this.PopupView.Frame = new RectangleF(100, 44 + this.filterH + 11.5f, 203, 176);
				this.PopupView.ContentMode = UIViewContentMode.ScaleToFill;
				this.PopupView.Alpha = 0;
				filterOverlay.AddSubview(this.PopupView);
				
				UIButton btnPopup7 = Helper.BuildPopupButton(new RectangleF(4, 4, 203-4*2, menuItemH3), Translations.MSG("contests_featured"), Model.SortType == ContestListSortType.Featured);
				btnPopup7.TouchUpInside += (s, e) => {
							Model.SortType = ContestListSortType.Featured;
							Rebuild();
							filterOverlay.RemoveFromSuperview();
							};
				this.PopupView.AddSubview(btnPopup7);
				
				UIButton btnPopup8 = Helper.BuildPopupButton(new RectangleF(4, 4 + 1 * menuItemH3, 203-4*2, menuItemH3), Translations.MSG("contests_popular"), Model.SortType == ContestListSortType.Popular);
				btnPopup8.TouchUpInside += (s, e) => {
							Model.SortType = ContestListSortType.Popular;
							Rebuild();
							filterOverlay.RemoveFromSuperview();
							};
				this.PopupView.AddSubview(btnPopup8);

				UIButton btnPopup9 = Helper.BuildPopupButton(new RectangleF(4, 4 + 2 * menuItemH3, 203-4*2, menuItemH3), Translations.MSG("contests_newestfirst"), Model.SortType == ContestListSortType.NewestFirst);
				btnPopup9.TouchUpInside += (s, e) => {
							Model.SortType = ContestListSortType.NewestFirst;
							Rebuild();
							filterOverlay.RemoveFromSuperview();
							};
				this.PopupView.AddSubview(btnPopup9);
				
				UIButton btnPopup10 = Helper.BuildPopupButton(new RectangleF(4, 4 + 3 * menuItemH3, 203-4*2, menuItemH3), Translations.MSG("contests_ending"), Model.SortType == ContestListSortType.Ending);
				btnPopup10.TouchUpInside += (s, e) => {
							Model.SortType = ContestListSortType.Ending;
							Rebuild();
							filterOverlay.RemoveFromSuperview();
							};
				this.PopupView.AddSubview(btnPopup10);

				this.PopupView.UserInteractionEnabled = true;
				break;
			}

			// PopupView was created with Alpha 0 in each case above, and here it fades in to 1.
			if (this.PopupView != null)
			{
				this.PopupView.AnimateAlpha(0, 1, 0.5f);
			}
		}

		/// <summary>
		/// A right swipe opens the menu. It does nothing if the menu is already open.
		/// </summary>
		public	void	HandleSwipeRight()
		{
			if (this.isMenuOpen)
			{
				return;
			}
			this.ShowSideBar();
		}

		/// <summary>
		/// A left swipe closes the menu when it is open. When it is closed, the swipe goes to the
		/// user's own feed.
		/// </summary>
		public	void	HandleSwipeLeft()
		{
			if (!this.isMenuOpen)
			{
				string uri = "feed/" + BLService.login.AccountID;
				this.Navigate(uri);
				return;
			}
			this.HideSideBar(true);
		}
			
	}
}
