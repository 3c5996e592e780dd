/*
 * Shows a portrait screen with two modes, chosen by the isInvites flag: picking Facebook friends
 * to invite, or following and unfollowing listed accounts. The mode tabs appear only when
 * Controller.ContestID is 0. Data is rebuilt on background threads through Controller.Rebuild and
 * then redrawn on the UI thread by RefreshTableView. RefreshTableView swaps in a fresh
 * InviteTableViewDataSource and clears the old one so the old photo-loading worker thread stops.
 * Cell buttons call back into the activity through the parent reference (SendFollow,
 * GetSelectedCount, btnSendInvite). Boolean flags skip a new request while one of the same kind is
 * still running.
 */
using System;
using System.Linq;
using System.Text;

using MonoCross.Navigation;
using MonoCross;
using renvaLor.Controllers;
using Android.App;
using Android.OS;
using Android.Views;
using System.Threading;
using Android.Widget;
using System.Diagnostics;
using System.Drawing;
using renvaLor.Droid.UILib;
using Android.Content.PM;
using Android.Graphics;
using System.IO;
using renvaLor.Droid;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Java.Util;
using Android.Content;
using Android.Text;
using Com.Facebook;
using Com.Facebook.Widget;

namespace renvaLor.Droid.Views
{
    /// <summary>
    /// The screen is locked to portrait both here and again in OnCreate, and the layout uses fixed
    /// 320-point widths.
    /// </summary>
    [Activity(Label = "Invite", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InviteView : UIViewActivity<InviteList, InviteController>, PullToRefreshListView.OnRefreshListener
    {
		protected UITableView TableView;
		protected UIImageView PopupView;
		private UIView mainView;
		private EvdavanFullscreenWaitView waitView;
		private UIButton Menu1, Menu2;
		private UIButton btnSelectAll, btnUnSelectAll, btnSendInvite;
		private UIImageView upperEdge, bottomEdge;
		
		/// <summary>
		/// True selects the invite mode and false the follow mode; the tab handlers, the data
		/// source and the Controller.Rebuild calls all read it.
		/// </summary>
		private bool isInvites = true;
		
		
        /// <summary>
        /// Builds the whole view tree in code. The tab handlers refer to btnSelectAll,
        /// btnUnSelectAll, btnSendInvite and TableView before those are created further down, which
        /// works because the handlers only run after OnCreate has finished.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
			this.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
			
			var btnBack = Helper.SetNavBar(NavBar, Translations.MSG("invite_title"), Helper.NavarButtonIcons.prev);
			btnBack.TouchUpInside += (s, e) => { OnBackPressed(); };
			mainView = new UIView();
			mainView.Frame = base.View.Frame;
			mainView.BackgroundColor = UIColor.White;
			mainView.UserInteractionEnabled = true;
			View.AddSubview(mainView);
			
			
			#region Build Background
			// Sits below the 44-point navigation bar and is added before the other views, so it
			// stays behind them.
			var bg = new UIImageView(new RectangleF(0, 44, 320, View.Frame.Height));
			
			// Background image
			bg.Image = UIImage.FromFile("Images/contest_bg.png");
			bg.ContentMode = UIViewContentMode.ScaleToFill;
			mainView.AddSubview (bg);
			
			
			#endregion			
			
			
			mainView.Frame = View.Frame;
			
			// The wait overlay is added to View rather than mainView, and OnResume brings it to
			// the front so it covers everything.
			if (waitView == null) {
				waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, View.Frame.Height));
				View.AddSubview (waitView);
			}
			
			// Default vertical position of the selection buttons when there is no tab row, which
			// works out to 51.
			var top = 86f - 35f;
			
			// The Invite and Who's-here tabs are shown only when the screen is not tied to a
			// contest.
			if (Controller.ContestID == 0) {
				// Add menu
				var menuBg = new UIImageView(new RectangleF(0, 44, 320, 34));
				menuBg.Image = UIImage.FromFile("Images/menu_white_bg.png");
				mainView.AddSubview (menuBg);
				
				Menu1 = UIButton.FromType(UIButtonType.Custom);
				// Each tab takes half of the 320-wide menu strip, so Menu1 covers x 0–160 and
				// Menu2 covers x 160–320.
				Menu1.Frame = new RectangleF(menuBg.Frame.X, menuBg.Frame.Y + 2, (menuBg.Frame.Width / 2), menuBg.Frame.Height);
				Menu1.BackgroundColor = UIColor.Clear;
				Menu1.SetTitle (Translations.MSG("invite_invitenow"), UIControlState.Normal);
				Menu1.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15);
				Menu1.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
				Menu1.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
				View.AddSubview(Menu1);
				Menu1.UserInteractionEnabled = true;
				// Invite tab: hides the list and both selection buttons, shows the send button,
				// and restores the select-all labels before rebuilding the model in invite mode.
				Menu1.TouchUpInside += (sender, e) => { 
					isInvites = true;
					Menu1.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
					Menu2.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
					btnUnSelectAll.Hidden = true;
					btnUnSelectAll.SetTitle(Translations.MSG("invite_unselectall"), UIControlState.Normal);
					btnSelectAll.SetTitle(Translations.MSG("invite_selectall"), UIControlState.Normal);
					btnSelectAll.SetBackgroundImage(UIImage.FromBundle("Images/contest_detailsbtn.png"), UIControlState.Normal); 
					btnSelectAll.SetTitleColor(Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
					btnSendInvite.Hidden = false;
					btnSelectAll.Hidden = true;
					btnUnSelectAll.Hidden = true;
					TableView.Hidden = true;
					Controller.Rebuild( false, "", isInvites);
					RefreshTableView();
                };
				
				Menu2 = UIButton.FromType(UIButtonType.Custom);
				Menu2.Frame = new RectangleF((menuBg.Frame.Width / 2), menuBg.Frame.Y + 2, (menuBg.Frame.Width / 2), menuBg.Frame.Height);
				Menu2.BackgroundColor = UIColor.Clear;
				Menu2.SetTitle (Translations.MSG("invite_whoshere"), UIControlState.Normal);
				Menu2.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15);
				Menu2.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
				Menu2.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
				View.AddSubview(Menu2);
				Menu2.UserInteractionEnabled = true;
				// Who's-here tab: shows the list and the follow-all button, relabels both
				// selection buttons for following, hides the send button, and rebuilds in follow
				// mode.
				Menu2.TouchUpInside += (sender, e) => { 
					isInvites = false;
					Menu1.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
					Menu2.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
					btnUnSelectAll.Hidden = true;
					btnUnSelectAll.SetTitle(Translations.MSG("invite_unfollowall"), UIControlState.Normal);
					btnSelectAll.SetTitle(Translations.MSG("invite_followall"), UIControlState.Normal);
					btnSelectAll.SetBackgroundImage(UIImage.FromBundle("Images/photo_votebtn.png"), UIControlState.Normal); 
					btnSelectAll.SetTitleColor(UIColor.White, UIControlState.Normal);
					btnSendInvite.Hidden = true;
					btnSelectAll.Hidden = false;
					TableView.Hidden = false;
					Controller.Rebuild(false, "", isInvites);
					RefreshTableView();
                };
				
				var menuSep = new UIImageView(new RectangleF(160, 44, 1, 34));
				menuSep.Image = UIImage.FromFile("Images/menu_white_sep.png");
				mainView.AddSubview (menuSep);
				
				
				// With the tab row present, the buttons move to 44 (nav bar) + 34 (menu) + 7 = 85.
				top = 44 + 34 + 7;
			}
			
			btnUnSelectAll = UIButton.FromType(UIButtonType.Custom);
			btnUnSelectAll.Font = UIFont.FromName("AvenirNextCnBld.ttf", 15);
			btnUnSelectAll.TitleEdgeInsets = new UIEdgeInsets(1, 0, 0 ,0);
			btnUnSelectAll.SetTitle(Translations.MSG("invite_unselectall"), UIControlState.Normal);
			btnUnSelectAll.SetBackgroundImage(UIImage.FromBundle("Images/contest_detailsbtn.png"), UIControlState.Normal); 
			btnUnSelectAll.SetTitleColor(Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
            btnUnSelectAll.Frame = new RectangleF(60, top, 130, 47);
			mainView.AddSubview(btnUnSelectAll);
			
			btnSelectAll = UIButton.FromType(UIButtonType.Custom);
			btnSelectAll.Font = UIFont.FromName("AvenirNextCnBld.ttf", 15);
			btnSelectAll.TitleEdgeInsets = new UIEdgeInsets(1, 0, 0 ,0);
			btnSelectAll.SetTitle(Translations.MSG("invite_selectall"), UIControlState.Normal);
			btnSelectAll.SetBackgroundImage(UIImage.FromBundle("Images/contest_detailsbtn.png"), UIControlState.Normal); 
			btnSelectAll.SetTitleColor(Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
            btnSelectAll.Frame = new RectangleF(200, top, 110, 47);
			mainView.AddSubview(btnSelectAll);
			
			// In follow mode this follows every listed account on a background thread. In invite
			// mode it ticks every row and updates the send-button label with the new count.
			btnSelectAll.TouchUpInside += (sender, e) => {
				if (!isInvites)
				{
					th = new Thread(new ParameterizedThreadStart(SendFollowAll));
					th.Start(true);
				}
				else 
				{
					SelectAll(true);
					int x = GetSelectedCount();
					if (x == 0)
						btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite1")), UIControlState.Normal); 
					else 
						btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite"), x), UIControlState.Normal); 
				}
			};
			// Same as the select-all handler but with false: it unfollows all, or clears every
			// invite tick.
			btnUnSelectAll.TouchUpInside += (sender, e) => {
				if (!isInvites)
				{
					th = new Thread(new ParameterizedThreadStart(SendFollowAll));
					th.Start(false);
				}
				else 
				{
					SelectAll(false);
					int x = GetSelectedCount();
					if (x == 0)
						btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite1")), UIControlState.Normal); 
					else 
						btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite"), x), UIControlState.Normal); 
				}
			};
			
			// With tabs, tvTop = 44 + 85 + 5 = 134, and the table fills the height that remains
			// below it.
			var tvTop = 44f + top + 5f;
			TableView = new UITableView();
			TableView.Frame = new RectangleF(0, tvTop, 320, View.Frame.Height - tvTop);
			
			// The frame given here is replaced a few lines below by one centred near mid-height;
			// for a 480-high view its y becomes 480/2 − 60 + 8 = 188.
			btnSendInvite = Helper.BuildCamorkaBlueButton(new RectangleF(60, View.Frame.Height - 60f + 10f, 200, 47));
			// With no rows ticked, the label text takes no count argument; otherwise the count is
			// formatted into the label.
			int cnt = GetSelectedCount();
			if (cnt == 0)
				btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite1")), UIControlState.Normal); 
			else 
				btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite"), cnt), UIControlState.Normal); 
			btnSendInvite.Frame = new RectangleF(40,View.Frame.Height / 2 - 60f + 8f ,240, 47);
			mainView.AddSubview(btnSendInvite);
			btnSendInvite.TouchUpInside += (sender, e) => { SendFBInvite(); };
			
			// Sets the starting visibility to match isInvites, the same states the tab handlers
			// produce.
			if (isInvites)
			{
				btnSelectAll.Hidden = true;
				btnUnSelectAll.Hidden = true;
				TableView.Hidden = true;
			}
			else
			{
				btnSelectAll.Hidden = false;
				btnUnSelectAll.Hidden = true;
				TableView.Hidden = false;
			}			
			
            // Registers the activity as the pull-to-refresh listener, so a pull gesture ends up in
            // onRefresh.
            TableView.OnRefresh = this;
			
			mainView.AddSubview(TableView);
			// Builds the first adapter from whatever the model already holds, before any refresh
			// from the server.
			RefreshTableView();
			
			
			// Add the upper edge
            upperEdge = new UIImageView(new RectangleF(0, tvTop - 0, View.Frame.Width, 10));
            // A 10-point strip drawn over the table's top edge; bottomEdge does the same,
            // overlapping the table's bottom by 5 points.
            upperEdge.Image = UIImage.FromFile("Images/noisy_edge_down.png");
			upperEdge.ContentMode = UIViewContentMode.ScaleToFill;
			View.AddSubview (upperEdge);
			
			
			// Add the bottom edge
			bottomEdge = new UIImageView(new RectangleF(0, TableView.Frame.Bottom - 5, View.Frame.Width, 10));
			bottomEdge.Image = UIImage.FromFile("Images/noisy_edge_up.png");
			bottomEdge.ContentMode = UIViewContentMode.ScaleToFill;
			View.AddSubview (bottomEdge);
			
        }

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
		}
		
		/// <summary>
		/// Disposes the current adapter before the activity dies so its photo worker thread is
		/// stopped and its references are dropped.
		/// </summary>
		protected override void OnDestroy()
        {
            if (this.TableView != null && this.TableView.DataSource != null &&
                this.TableView.DataSource is InviteView.InviteTableViewDataSource)
            {
				((InviteView.InviteTableViewDataSource)TableView.DataSource).Clear();
                TableView.DataSource = null;
            }
			
            base.OnDestroy();
        }
        protected override void OnStop()
        {
            base.OnStop();
        }
		/// <summary>
		/// If the controller or the login is missing, the app is restarted and the rest of this
		/// method is skipped.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume ();			
			
			// check the login
			if (Controller == null || BLService.login == null) {
				Helper.RestartApp("InviteView.OnResume");
				return;
			}
			
			
			if (Controller == null) return;
			
			// Fetches from the server in the background only when the controller's data is older
			// than the service's last update.
			if ( Controller.LastRebuild < BLService.LastUpdated ) {
				th1 = new Thread (new ThreadStart (RefreshDataFromServer));
				th1.Start ();
			}
			
			// Redraws locally when the controller was rebuilt after this screen last refreshed its
			// table.
			if ( lastRefresh < Controller.LastRebuild ) {
				Rebuild();
			}
			
			waitView.BringToFront();
			
		}
		
		
		
        #region IMXView methods

        public override void Render()
        {
        }

		/// <summary>
		/// Starts 100 days in the past so the first OnResume comparison normally triggers a
		/// Rebuild.
		/// </summary>
		DateTime lastRefresh = DateTime.Now.AddDays(-100.0f); // always allow initial
		/// <summary>
		/// Records the redraw time that OnResume compares against Controller.LastRebuild, then
		/// rebuilds the table.
		/// </summary>
		public void Rebuild() {
			lastRefresh = System.DateTime.Now;
			
			RefreshTableView();
		}
		
		/// <summary>
		/// The new adapter is assigned before the old one is cleared, so the table never holds a
		/// disposed adapter. Clearing the old one stops its worker thread.
		/// </summary>
		private void RefreshTableView()
		{
			TableView.BackgroundColor = Helper.NoisyBgBackColor;
			var oldSource = TableView.DataSource as InviteTableViewDataSource;
			TableView.DataSource = new InviteTableViewDataSource(Model, isInvites, this);
			if (oldSource != null) oldSource.Clear();
			TableView.ReloadData();
			TableView.OnRefreshComplete();
		}
		
		#endregion
		#region IRefreshListener methods
        /// <summary>
        /// Pull-to-refresh callback; it starts a server refresh on a new thread.
        /// </summary>
        public void onRefresh()
        {
			// handle the refresh here
			CheckForTableRefresh();
        }
		#endregion
		
		/// <summary>
		/// Re-entry flag for RefreshDataFromServer; a call made while it is true returns at once.
		/// </summary>
		private bool isUpdateRunning = false;
		private void CheckForTableRefresh()
		{
			th1 = new Thread (new ThreadStart (RefreshDataFromServer));
			th1.Start ();
		}
		
		/// <summary>
		/// Runs on a worker thread. It shows the wait view, rebuilds the controller with the stored
		/// Facebook token, then redraws the table and hides the wait view on the UI thread. A
		/// failed rebuild is logged and shown in an alert, but the table is still redrawn.
		/// </summary>
		public void RefreshDataFromServer() {
			
			// patch for the multiple observers
			if (isUpdateRunning) return;
			isUpdateRunning = true;
			
			
			// start the wait cursor
			InvokeOnMainThread( () => {
				try {
					if (waitView != null) {
						waitView.Hidden = false;
						waitView.StartAnimating(); 
					}
				}catch(Exception ex) {
					Utility.AddToTextLog("Wait initalization: " + ex.Message);
				}
			});
			
			
			// update the internal cache
			try {
                // GetFBAccessInfo fills in both values through ref; only the token is used here.
                DateTime lastUpdated = DateTime.Now;
                string accessToken = "";
                MainSplashView.GetFBAccessInfo(ref accessToken, ref lastUpdated);
                Controller.Rebuild(true, accessToken, isInvites);
			}
			catch(Exception ex) {
				Utility.AddToTextLog("Refresh from sever failed: " + ex.Message);
				InvokeOnMainThread( () => {
					var alert = new UIAlertView("", ex.Message, null, "OK");
					alert.Show(this);
				});
			}
			
			
			// The flag below is cleared right after this is queued, so it can be cleared before
			// the redraw has actually run.
			InvokeOnMainThread( () => { 
				try {	
					// refresh the GUI
					Rebuild();
	
				}catch(Exception ex) {
					Utility.AddToTextLog("Refresh from sever UI update failed: " + ex.Message); 
				}	
				
				// end the wait cursor
				if (waitView != null) {
					waitView.Hidden = true;
					waitView.StopAnimating();
				}
			});
			
			
			// patch for the multiple observers
			isUpdateRunning =false;
		}
		
		
		/// <summary>
		/// Re-entry flag shared by SendFollow and SendFollowAll, so only one follow request of
		/// either kind runs at a time.
		/// </summary>
		private bool sendingFollow;
		
		/// <summary>
		/// Runs on a worker thread started by a row's follow button. It sends one follow or
		/// unfollow, rebuilds the model, and then, on the UI thread, shows any returned error,
		/// redraws the table and hides the wait view.
		/// </summary>
		public void SendFollow(object param) {
			if (sendingFollow) return;     // patch for the multiple observers
			sendingFollow = true;
			
			
			// A two-element array: [0] is the account id and [1] is 1 to follow or 0 to unfollow,
			// taken from the cell's follow field.
			int[] acctIDfollow = (int[])param;
			
			// start the wait cursor
			InvokeOnMainThread( () => {
				try {
					if (waitView != null) {
						waitView.Hidden = false;
						waitView.StartAnimating(); 
						waitView.BringToFront();
					}
				}
				catch(Exception ex) {
					Utility.AddToTextLog("SendFollow 1: " + ex.Message);
				}
			});
			
			string error = "";
			
			try {
				// A non-empty returned string is treated as an error message. If the call throws,
				// the exception is only logged and error stays empty, so no alert appears.
				error = BLService.SendFollow(acctIDfollow[0], BLService.login.AccountID, acctIDfollow[0], acctIDfollow[1] == 1 );
			}
			catch(Exception ex) {
				Utility.AddToTextLog("SendFollow failed: " + ex.Message);
			}
			
			// The model is rebuilt even when sending failed, so the list shows the server's
			// current follow state.
			try {
	            DateTime lastUpdated = DateTime.Now;
	            string accessToken = "";
	            MainSplashView.GetFBAccessInfo(ref accessToken, ref lastUpdated);
	            Controller.Rebuild(true, accessToken, isInvites);
			}
			catch(Exception ex) {
				Utility.AddToTextLog("SendFollow rebuild failed: " + ex.Message);
			}
			
			InvokeOnMainThread( () => {
				try{
					if (error != "") {
						var alert = new UIAlertView("", error, null, "OK");
						alert.Show(this);
					}
					
					Rebuild();  // rebuild the screen
					
					// end the wait cursor
					if (waitView != null) {
						waitView.Hidden = true;
						waitView.StopAnimating();
					}
				}
				catch(Exception ex) {
					Utility.AddToTextLog("SendFollow 2: " + ex.Message + "\n" + ex.StackTrace);
				}
			});
			
			sendingFollow = false;  // patch for the multiple observers
			
		}
		
		
		public void HandleSwipeLeft()
		{
		}
		
		public void HandleSwipeRight()
		{
		}
		
		
		#region Checkbox Handling
		
		/// <summary>
		/// Sets the invite tick on every model entry and redraws the visible rows, which read
		/// InviteFB in GetView.
		/// </summary>
		void SelectAll(bool select) {
			foreach (var s in Model) 
				s.InviteFB = select;
			TableView.ReloadData();
			TableView.OnRefreshComplete();
		}
		
		/// <summary>
		/// Counts the rows ticked for invitation. Zero selects the label variant that takes no
		/// count.
		/// </summary>
		int GetSelectedCount() {
			int c = 0;
			foreach (var s in Model) 
				if (s.InviteFB) c++;
			return c;
		}
		
		/// <summary>
		/// Builds a comma-separated list of ids whose state would change. For follow = true and
		/// rows A (following), B and C (not following), the result is "B,C".
		/// </summary>
		string GetIDList(bool follow) {
			string idlist = "";
			foreach (var s in Model) {
				string curr = "";
				if (s.Following && !follow) 
					curr = s.AccountID.ToString();
				if (!s.Following && follow) 
					curr = s.AccountID.ToString();
				
				if (curr.Length > 0) {
					if (idlist.Length > 0) idlist += ",";
					idlist += curr;
				}
			}
			return idlist;
		}
		
		/// <summary>
		/// Like SendFollow, but for every account whose state would change. When there are none, it
		/// returns before setting the guard flag or showing the wait view.
		/// </summary>
		public void SendFollowAll(object param)
		{
			bool follow = (bool)param;
			
			string ids = GetIDList(follow);
			if (ids.Length == 0) return;
			
			if (sendingFollow) return;     // patch for the multiple observers
			sendingFollow = true;
			
			
			// start the wait cursor
			InvokeOnMainThread( () => {
				try {
					if (waitView != null) {
						waitView.Hidden = false;
						waitView.StartAnimating(); 
						waitView.BringToFront();
					}
				}
				catch(Exception ex) {
					Utility.AddToTextLog("SendFollow 1: " + ex.Message);
				}
			});
			
			string error = "";
			
			try {
				error = BLService.SendFollowAll(ids, follow );
			}
			catch(Exception ex) {
				Utility.AddToTextLog("SendFollow failed: " + ex.Message);
			}
			
			try {
	            DateTime lastUpdated = DateTime.Now;
	            string accessToken = "";
	            MainSplashView.GetFBAccessInfo(ref accessToken, ref lastUpdated);
	            Controller.Rebuild(true, accessToken, isInvites);
			}
			catch(Exception ex) {
				Utility.AddToTextLog("SendFollow rebuild failed: " + ex.Message);
			}
			
			InvokeOnMainThread( () => {
				try{
				
					if (error != "") {
						var alert = new UIAlertView("", error, null, "OK");
						alert.Show(this);
					}
					
					Rebuild();  // rebuild the screen
					
					// end the wait cursor
					if (waitView != null) {
						waitView.Hidden = true;
						waitView.StopAnimating();
					}
				}
				catch(Exception ex) {
					Utility.AddToTextLog("SendFollow 2: " + ex.Message + "\n" + ex.StackTrace);
				}
			});
			
			sendingFollow = false;  // patch for the multiple observers
			
		}
		
		/// <summary>
		/// Opens Facebook's app-request dialog for the ticked friends. When the dialog reports a
		/// request id, the recipients are passed to SendInvitedFBList on a new thread.
		/// </summary>
		public void SendFBInvite() {
			// Setup the post to overlay.
            Android.OS.Bundle param = new Android.OS.Bundle();
            param.PutString("method", "apprequests");
            
            
            // Contest invites carry "cid:<ContestID>" as request data, and the message depends on
            // whether the contest was just created.
            if (Controller.ContestID > 0) {
	            param.PutString("data", "cid:"+Controller.ContestID.ToString());
				if (Controller.JustCreated) {
					param.PutString("message", string.Format(Translations.MSG("invite_createdcontest"), this.Model.contest.DisplayName));
				} else {
	            	param.PutString("message", string.Format(Translations.MSG("invite_cometocontest"), this.Model.contest.DisplayName));
				}
            }
            else {
	            param.PutString("message", Translations.MSG("invite_cometoevdavan"));
            }
            
			// now to setup the IDs
			string idlist = "";
			// Collects the FBID of each ticked row into a comma-separated "to" list and counts
			// them.
			int count = 0;
			foreach (var s in Model) {
				if (s.InviteFB) {
					if (idlist.Length > 0)
						idlist += ",";
					idlist += s.FBID;
					count++;
				}
			}
			
			// More than 50 recipients are refused with an alert and no dialog is shown; exactly 50
			// is allowed.
			if (count > 50) {
				var alert = new UIAlertView("", Translations.MSG("invite_fb50max"), null, "OK");
				alert.Show(this);
				return;
			}
			
    		param.PutString("to", idlist);
			
			
	        // Create the dialog for the call
	        var session = Session.ActiveSession;
			// With no active Facebook session, one is built and opened from the stored token. The
			// stored update date and today's date, both cut to the day, are used as the token's
			// two dates.
			if (session == null) {
	            DateTime lastUpdated = DateTime.Now;
	            string accessToken = "";
	            MainSplashView.GetFBAccessInfo(ref accessToken, ref lastUpdated);
	
				Date dtLastUpdated = new Date(lastUpdated.Year, lastUpdated.Month, lastUpdated.Day);
				Date dtToday = new Date(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
	
	            var accessInfo = AccessToken.CreateFromExistingAccessToken(accessToken, dtLastUpdated,  dtToday,  AccessTokenSource.FacebookApplicationNative, 
	                                new string[]{ "email", "user_birthday"});
	            
				var x = new Session.Builder(this);
				x.SetApplicationId("YOUR_FACEBOOK_APP_ID");
				session = x.Build();
				session.Open(accessInfo, null);
			}
			
			// The request parameters assembled above (method, message, optional data, to) go
			// straight into the dialog builder.
			var dialog = new WebDialog.RequestsDialogBuilder(this, session, param).Build();
            var callback = new MyCallBack();
            // MyCallBack passes the result bundle as the sender; a null bundle means the dialog
            // was closed without a result and is reported as cancelled.
            callback.Completed += (object bundle, EventArgs error) => {
				
				// Error Preprocessing
				if (bundle == null) {
					Toast.MakeText(this, Translations.MSG("invite_request_cancelled"), ToastLength.Short).Show();
		            return; 
				}
                try {
                    var response = (Android.OS.Bundle)bundle;
                    string request = response.GetString("request");
					
					// need this for user list
					string user_ids = "";
					// Reads "to[0]", "to[1]" and so on until a key is missing. If to[0]="11" and
					// to[1]="22", the loop stops at i = 3 with "11,22", and empty entries are
					// skipped.
					int i = 0;
					string curr;
					do {
						curr = response.GetString("to["+i+"]");
						if (!TextUtils.IsEmpty(curr)) {
							if (user_ids.Length > 0) user_ids += ",";
							user_ids += curr;
						}
						i++;
					} while(curr != null);
					
                    // A missing "request" value is also treated as cancelled, even if recipients
                    // were read.
                    if (request != null) {
						th = new Thread (new ParameterizedThreadStart (SendInvitedFBList));
						th.Start (user_ids);							
					}
					else {
						Toast.MakeText(this, Translations.MSG("invite_request_cancelled"), ToastLength.Short).Show();
					}
						
                }catch(System.Exception ex) {
					Utility.AddToTextLog("Invite Complete Exception: " + ex.Message);
				}
            };
            dialog.OnCompleteListener = callback;
            dialog.Show();
		}
		
		/// <summary>
		/// Worker thread that reports the invited Facebook ids to the server. On success it clears
		/// its flag and leaves the screen; on error it shows an alert and the screen stays open.
		/// </summary>
		public void SendInvitedFBList(object param) {
			if (sendingInviteFBList) return;     // patch for the multiple observers
			sendingInviteFBList = true;
			
			// start the wait cursor
			InvokeOnMainThread( () => {
				try {
					if (waitView != null) {
						waitView.Hidden = false;
						waitView.StartAnimating(); 
					}
				}
				catch(Exception ex) {
					Utility.AddToTextLog("sendingInviteFBList 1: " + ex.Message);
				}
			});
			
			// A thrown exception becomes the error text, so the user sees it in the alert.
			string error = "";
			try {
				// now shoot off the message to the server
				error = BLService.SendInvitedFBList(param.ToString());		
			}
			catch(Exception ex) {
				Utility.AddToTextLog("sendingInviteFBList failed: " + ex.Message);
				error = ex.Message;
			}
			
			InvokeOnMainThread( () => {
				try{
					// end the wait cursor
					if (waitView != null) {
						waitView.Hidden = true;
						waitView.StopAnimating();
					}
					
					// report issues
					if (error != "") {
						var alert = new UIAlertView("", error, null, "OK");
						alert.Show(this);					
					}
					else {
						// Cleared before OnBackPressed as well as at the end of the thread,
						// because the UI step can run after the line below.
						sendingInviteFBList = false; 
						OnBackPressed(); 
					}
				}
				catch(Exception ex) {
					Utility.AddToTextLog("sendingInviteFBList 2: " + ex.Message + "\n" + ex.StackTrace);
					OnBackPressed(); 
				}
			});
			
			sendingInviteFBList = false;  // patch for the multiple observers
		}
		
		/// <summary>
		/// Adapts the Facebook dialog's completion listener to a .NET event; the FacebookException
		/// argument is not passed on.
		/// </summary>
		class MyCallBack : Java.Lang.Object, WebDialog.IOnCompleteListener
		{
		    public event EventHandler Completed;
		
		    public void OnComplete(Android.OS.Bundle p0, FacebookException p1)
		    {
		        if (Completed != null)
		            Completed(p0, EventArgs.Empty);
		    }
		}
		
		private bool sendingInviteFBList;
		#endregion


		/// <summary>
		/// List adapter for the invite/follow rows. Each instance owns a worker thread that loads
		/// profile photos for the rows GetView binds, and Clear stops it.
		/// </summary>
		public class InviteTableViewDataSource : BaseAdapter
		{
		
			#region DataSource bits
	        protected InviteList list;
			protected IMXView parent;
            protected Thread thQueueWorker;
            protected bool runQueue;
			protected UIFont TitleFont, AuthorFont;
			private bool isInvite = true;
			/// <summary>
			/// Scale factor for the requested photo size: 2 on retina screens, so 50 × 2 = 100
			/// pixels per side.
			/// </summary>
			private int m = Helper.IsRetina ? 2 : 1;
			Thread th;
			
            /// <summary>
            /// Photos waiting to load. Failed loads go to queue_retry, which the worker reads only
            /// after about a second with nothing in this queue.
            /// </summary>
            private SingleItemQueue<ImageThreadParameters, UIImageView> queue = new SingleItemQueue<ImageThreadParameters, UIImageView>();
            private SingleItemQueue<ImageThreadParameters, UIImageView> queue_retry = new SingleItemQueue<ImageThreadParameters, UIImageView>();
			
			public class ImageThreadParameters {
				public Invite invite;
				public UIImageView view { get; set; }
				public int accountID { get; set; }
				public String photoName { get; set; }
				public int pos { get; set; }
				public float width { get; set; }
				public float height { get; set; }
			};
			
			public static UIImage lineImage;
			
            /// <summary>
            /// Keeps the model, the mode and the parent view, then starts the photo worker at once;
            /// each adapter built by RefreshTableView has its own worker.
            /// </summary>
            public InviteTableViewDataSource(InviteList list, bool isInvitesList, IMXView parent)
			{
				TitleFont = UIFont.FromName("AvenirNextCnDemiBld.ttf", 17.0f);
				AuthorFont = UIFont.FromName("AvenirNextCnDemiBld.ttf", 14.0f);
				
                this.list = list;
				this.parent = parent;
				this.isInvite = isInvitesList;

				// start queue
				thQueueWorker = new Thread(new ThreadStart(QueueWorker));
				thQueueWorker.Start();
			}
			
			
			/// <summary>
			/// Called by the activity when this adapter is replaced or the screen is destroyed.
			/// </summary>
			public void Clear()
			{
				Dispose(true);
			}
			
			/// <summary>
			/// Clears runQueue so the worker loop ends, drops the list and parent, then gives the
			/// worker 500 ms to finish before aborting it.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
                runQueue = false;
				parent = null;
				list = null;
				base.Dispose(disposing);
				
	            try {
	                if (thQueueWorker != null) {
	                    if (thQueueWorker.IsAlive) Thread.Sleep(500);
	                    if (thQueueWorker.IsAlive) thQueueWorker.Abort();
	                    thQueueWorker = null;
	                }
	            }
	            catch(Exception ex) { Utility.AddToTextLog(ex.Message + "\n" + ex.StackTrace); }
	
	            if (th != null && th.IsAlive)
				{
					try { th.Abort(); th = null; } catch { }
				}
				
			}
			
			
			#endregion
			
            #region DataSource overrides
			
		
			#region BaseAdapter overrides
			public override int Count
			{
				// Reads the live model, so rows added by Controller.Rebuild appear on the next
				// ReloadData.
				get { return list.Count; }
			}
			
			public override Java.Lang.Object GetItem(int position)
			{
				return null;
			}
			
			/// <summary>
			/// Uses the account id as the row id, or 0 for a position past the end of the list.
			/// </summary>
			public override long GetItemId(int position)
			{
                if (list.Count > position)
				    return list[position].AccountID;
                else
                    return 0;
			}
		
			/// <summary>
			/// Opens the tapped person's profile, but only in follow mode and only for a positive
			/// account id. The cell is reached through the button's Tag and then its ExtraTag,
			/// which GetView sets.
			/// </summary>
			protected void FaceClicked(object s, EventArgs e) {
				Utility.AddToTextLog("Face clicked");
				Invite inv = ((UIInviteTableCell)((UIButton)((Button)s).Tag).ExtraTag).c;
				string navString = "";
				
				if (!isInvite && inv.AccountID > 0) {
					navString = "profile/" + inv.AccountID;
					parent.Navigate(navString);
				}				
				
			}

            /// <summary>
            /// In follow mode it sends a follow or unfollow on a new thread. In invite mode it
            /// toggles the row's tick and updates both the row button and the send-button count at
            /// once, without reloading the list.
            /// </summary>
            void FollowClicked(object sender, EventArgs e)
            {
				// Follow or Friend
				if (!isInvite) {
					th = new Thread (new ParameterizedThreadStart (((InviteView)parent).SendFollow));
					Invite inv = ((UIInviteTableCell)((UIButton)((Button)sender).Tag).ExtraTag).c;
					// cell.follow was set in GetView: 0 when the person is already followed, so
					// the tap unfollows, and 1 otherwise.
					th.Start (new int[]{ inv.AccountID, ((UIInviteTableCell)((UIButton)((Button)sender).Tag).ExtraTag).follow });
				}
				else {
					Invite inv = ((UIInviteTableCell)((UIButton)((Button)sender).Tag).ExtraTag).c;
					inv.InviteFB = !inv.InviteFB;
					
					var btn = (UIButton)((Button)sender).Tag;
					if (inv.InviteFB) {
						btn.SetTitle(Translations.MSG("invite_selected"), UIControlState.Normal);
						btn.SetBackgroundImage(UIImage.FromBundle("Images/framed_button.png"), UIControlState.Normal);
						btn.SetTitleColor(UIColor.White, UIControlState.Normal);
					} else {
						btn.SetTitle(Translations.MSG("invite_unselected"), UIControlState.Normal);
						btn.SetBackgroundImage(UIImage.FromBundle("Images/contest_detailsbtn.png"), UIControlState.Normal);
						btn.SetTitleColor(Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
					}
					
					int x = ((InviteView)parent).GetSelectedCount();
					if (x == 0)
						((InviteView)parent).btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite1")), UIControlState.Normal); 
					else 
						((InviteView)parent).btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite"), x), UIControlState.Normal); 
				}
            }
			
			
			
            /// <summary>
            /// Takes one photo request at a time from the main queue. After more than 100 idle 10
            /// ms loops it starts on the retry queue and takes one item per idle loop until that
            /// queue is empty. Any exception ends the worker without logging.
            /// </summary>
            private void QueueWorker()
            {
                runQueue = true;

                try
                {
                    bool first = false;
                    int cnt = 0;
                    while (runQueue)
                    {
                        if (queue.Count > 0)
                        {
                            cnt = 0;
                            var item = queue.Dequeue();
                            AsycPhotoLoad(item);
                            if (!first)
                            {
                                first = true;
                            }
                        }
                        else
                        {
                            Thread.Sleep(10);
                            cnt++;
                            if (cnt > 100)
                            {
                                if (queue_retry.Count > 0)
                                {
                                    var item = queue_retry.Dequeue();
                                    AsycPhotoLoad(item);
                                }
                                else
                                {
                                    cnt = 0;
                                }
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }			
			
			/// <summary>
			/// Reuses convertView when given one, otherwise builds a new cell with a placeholder
			/// face, a tappable face button, a frame overlay, an action button and a name label.
			/// </summary>
			public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
			{
	
                UIInviteTableCell cell = null;
				
                if (convertView == null)
                {
                    cell = new UIInviteTableCell(parent.Context);
                    cell.frame = new RectangleF(0, 0, 320, 70);
					cell.lbTitle1 = new UILabel();
					cell.lbTitle1.BackgroundColor = UIColor.Clear;
                    cell.AddSubview(cell.lbTitle1);

                    cell.cellFace = new UIImageView();
                    cell.cellFace.Frame = new RectangleF(21, 10, 50, 50);
                    cell.cellFace.Layer.ZPosition = 100;
                    cell.AddSubview(cell.cellFace);

                    cell.cellButtonFace = UIButton.FromType(UIButtonType.Custom);
                    cell.cellButtonFace.Frame = new RectangleF(21, 10, 50, 50);
                    cell.AddSubview(cell.cellButtonFace);

                    cell.cellFrame = new UIImageView();
                    cell.cellFrame.Frame = new RectangleF(21, 10, 50, 50);
                    cell.cellFrame.Image = UIImage.FromFile("Images/profileframe.png");
                    cell.cellFrame.Layer.ZPosition = 101;
                    cell.AddSubview(cell.cellFrame);
					
					cell.cellFollowBtn = UIButton.FromType(UIButtonType.Custom);
					cell.cellFollowBtn.Font = UIFont.FromName("AvenirNextCnBld.ttf", 12);
					cell.cellFollowBtn.TitleEdgeInsets = new UIEdgeInsets(1, 0, 0 ,0);
					cell.AddSubview(cell.cellFollowBtn);

                }
                else
                {
					cell = ((UIInviteTableCell)convertView);
                }
				
                // Removing each handler before adding it stops reused cells from firing the
                // handler more than once per tap.
                cell.cellButtonFace.TouchUpInside -= FaceClicked;
                cell.cellButtonFace.TouchUpInside += FaceClicked;
				
                // Returns null for a position outside the current list, after the handlers above
                // have already been attached.
                if (position < 0 || position >= this.list.Count) return null;

                cell.cellButtonFace.ExtraTag = cell;
				cell.cellFollowBtn.ExtraTag = cell;
				
                Invite r = list[position];
				cell.c = r;
				
				string img = null;
				
				{ // Photo
					// Shows the placeholder straight away; the worker replaces it once the real
					// photo is ready, possibly after the cell has been reused for another row.
					cell.cellFace.Image = UIImage.FromFile("Images/noprofile.png");
					cell.cellFace.Invalidate();
					cell.cellFace.Alpha = 1f;
					
					queue.Enqueue(new ImageThreadParameters() { view = cell.cellFace, invite = r, accountID =
						r.AccountID, photoName = r.DisplayName, pos = position, width = 50*m,
                                height = 50*m }, cell.cellFace);
				}
				
				img = r.DisplayName;
				
				cell.cellFollowBtn.Hidden = false;
				// The button's text, image and follow value depend on the mode and on the row's
				// Following or InviteFB state.
				if (!isInvite) {
					if (r.Following) {
						cell.cellFollowBtn.SetTitle(Translations.MSG("invite_following"), UIControlState.Normal); 
						cell.cellFollowBtn.SetBackgroundImage(UIImage.FromBundle("Images/photo_votebtn.png"), UIControlState.Normal); 
						cell.cellFollowBtn.SetTitleColor(UIColor.White, UIControlState.Normal);
						cell.cellFollowBtn.Frame = new RectangleF(cell.frame.Width - 100f, 20, 90, 35);
						cell.follow = 0;
					}
					else {
						cell.cellFollowBtn.SetTitle(Translations.MSG("invite_notfollowing"), UIControlState.Normal); 
						cell.cellFollowBtn.SetBackgroundImage(UIImage.FromBundle("Images/contest_detailsbtn.png"), UIControlState.Normal); 
						cell.cellFollowBtn.SetTitleColor(Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
						cell.cellFollowBtn.Frame = new RectangleF(cell.frame.Width - 100f, 20, 90, 35);
						cell.follow = 1;
					}
				}
				else {
					if (r.InviteFB) {
						cell.cellFollowBtn.SetTitle(Translations.MSG("invite_selected"), UIControlState.Normal); 
						cell.cellFollowBtn.SetBackgroundImage(UIImage.FromBundle("Images/framed_button.png"), UIControlState.Normal); 
						cell.cellFollowBtn.SetTitleColor(UIColor.White, UIControlState.Normal);
						cell.cellFollowBtn.Frame = new RectangleF(cell.frame.Width - 100f, 20, 90, 35);
						cell.follow = 1;
					}
					else {
						cell.cellFollowBtn.SetTitle(Translations.MSG("invite_unselected"), UIControlState.Normal); 
						cell.cellFollowBtn.SetBackgroundImage(UIImage.FromBundle("Images/contest_detailsbtn.png"), UIControlState.Normal); 
						cell.cellFollowBtn.SetTitleColor(Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
						cell.cellFollowBtn.Frame = new RectangleF(cell.frame.Width - 100f, 20, 90, 35);
						cell.follow = 0;
					}
				}
				
                cell.cellFollowBtn.TouchUpInside -= FollowClicked;
                cell.cellFollowBtn.TouchUpInside += FollowClicked;
				
				
                // Despite its name, this is the label's x position, just right of the 50-point
                // face that starts at x 21.
                int top = 85;
                cell.lbTitle1.Frame = new RectangleF(top, 20, 170, 30);
				Android.Text.SpannableString ss1 = new Android.Text.SpannableString(img);
				
				ss1.SetSpan(new CustomTextAppearanceSpan(TitleFont.typeface, TitleFont.size, Helper.DarkGrayTitleTextColor), 0, img.Length, Android.Text.SpanTypes.InclusiveInclusive);

				cell.lbTitle1.tv.TextFormatted = ss1;
				cell.lbTitle1.tv.SetLineSpacing(0, UILabel.StandardSpacing); 
				
                return cell;
			}
			#endregion
			
			/// <summary>
			/// Runs on the worker thread. It takes the photo from the cache file or downloads it
			/// there, then blocks until the UI thread has set it on the view with a fade-in.
			/// </summary>
			public void AsycPhotoLoad(object p)
			{
				if (p == null) return;
				
                ImageThreadParameters param = (ImageThreadParameters)p;
				Invite r = param.invite;
				
				// Cache files are named after the Facebook id, so a photo is downloaded only once
				// per id.
				string filepath = Helper.CacheFolder + "/images/fb_" + r.FBID + ".jpg";
				
				bool wasDownloaded = false;
				if (!File.Exists(filepath)) 
					wasDownloaded = HttpSender.DownloadRemoteImageFile(r.PhotoLinkExternal, filepath);
				else
					wasDownloaded = true;
				
                if (wasDownloaded) 
				{
					// load up the UI on the main thread and let the image go
					UIImage image = UIImage.FromCacheFile(filepath, 75, 75);
					
					// show the image in the UI
					System.Threading.AutoResetEvent remoteCommandDoneEvent = new System.Threading.AutoResetEvent(false);
                    ((Activity)parent).RunOnUiThread(() => 
	                    {
		                    if (param.view != null)
		                    {
			                    UIImageView iv = param.view;
								iv.Image = image;
								
								iv.ContentMode = UIViewContentMode.ScaleAspectFill;
								
								// cancel any non-completing animations first
								if (iv.Animation != null && iv.Animation.HasStarted && !iv.Animation.HasEnded && iv.Animation.GetType() == typeof(Android.Views.Animations.AlphaAnimation)) {
									Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
									iv.Animation.Cancel();
								}
								
								// Inside this branch wasDownloaded is true, so the fade always
								// lasts 0.5.
								iv.AnimateAlpha(0f,1f, (wasDownloaded ? 0.5f : 0.3f));
		                    }
		                    remoteCommandDoneEvent.Set();
	                    });
                    // Waiting here means the worker applies only one image at a time and never
                    // runs ahead of the UI thread.
                    remoteCommandDoneEvent.WaitOne(); // wait until processed
				} 
                else
                {
                    // try again later
					if (param.view != null)
					{
						// Requests that fail to download are queued again for a later retry.
						queue_retry.Enqueue(param, param.view);
					}
                }
				
			}
			#endregion
		
		}
		
		/// <summary>
		/// Row view that holds its controls and the bound Invite, so click handlers can find the
		/// row's data through their button's ExtraTag.
		/// </summary>
		public class UIInviteTableCell : UITableViewCell { 
			public Invite c;
			public UIImageView cellFace;
            public UIButton cellButtonFace;
            public UIImageView cellFrame;
			public UIButton cellFollowBtn;
			public UILabel lbTitle1;
			/// <summary>
			/// Read by FollowClicked in follow mode, where 1 means follow and 0 means unfollow.
			/// </summary>
			public int follow;
			public UIInviteTableCell(Android.Content.Context ctx) : base(ctx) { } 
			
			/// <summary>
			/// When disposing, it disposes the face image, frame and label, then the base cell.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (disposing) {
			        if (cellFace != null) {
			            cellFace.Dispose();
			            cellFace = null;
			        }
			        if (cellFrame != null) {
			            cellFrame.Dispose();
			            cellFrame = null;
			        }
					if (lbTitle1 != null) {
						lbTitle1.Dispose();
						lbTitle1 = null;
					}
		        }
				base.Dispose(disposing);
			}
		} 		

	}
}
