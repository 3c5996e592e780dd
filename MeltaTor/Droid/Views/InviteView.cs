/*
 * A screen for inviting people: the user picks Facebook friends from a pull-to-refresh list and
 * sends them an app request, or types an e-mail address on a second tab. OnCreate builds every
 * view once, and the two tabs only toggle which views are hidden; the tabs exist only when the
 * controller's ContestID is 0. Server calls (list reload, e-mail invite, reporting sent requests)
 * run on worker threads guarded by bool flags, and each shows and hides waitView through
 * InvokeOnMainThread around the blocking call. Selection lives in the InviteFB flag of each Invite
 * in Model; the send button title is recomputed from that flag after every change. Each list
 * adapter runs its own photo worker thread that loads cached or downloaded pictures into cells.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Text.Method;

using MonoCross.Navigation;
using MeltaTor.Droid;
using MeltaTor.Droid.UILib;

using Com.Facebook;
using Com.Facebook.Widget;
using Java.Util;

using MeltaTor.Controllers;

namespace MeltaTor.Droid.Views
{
	/// <summary>
	/// Portrait is fixed here and set again in OnCreate, because the layout below uses absolute
	/// frames sized for a width of 320.
	/// </summary>
	[Activity (Label = "Invite", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]			
	public class InviteView : UIViewActivity<InviteList, MeltaTor.Controllers.InviteController>, PullToRefreshListView.OnRefreshListener
	{
		/// <summary>
		/// The pull-to-refresh list. Its OnRefresh is set to this activity, so pulling calls
		/// onRefresh.
		/// </summary>
		protected UITableView TableView;
		protected UIImageView PopupView;
		UIView mainView;
		/// <summary>
		/// A full-screen spinner built once in OnCreate. Worker threads never touch it directly;
		/// they show and hide it through InvokeOnMainThread.
		/// </summary>
		EvdavanFullscreenWaitView waitView;
		/// <summary>
		/// Created only when Controller.ContestID is 0, and null otherwise. OnResume relies on that
		/// null check.
		/// </summary>
		UIButton Menu1, Menu2;
		UIImageView menu;
		UIButton btnSelectAll, btnUnSelectAll;
		UIButton btnSendInvite;
		
		UIImageView upperEdge, bottomEdge;
		
		UIView emailPage;
		UILabel lbSendTo;
		UITextField tbSendTo;
		UIButton btnSendNow;
		
		/// <summary>
		/// Set while RefreshDataFromServer runs, so a second pull or resume during a reload returns
		/// at once instead of starting another.
		/// </summary>
		bool isUpdateRunning = false;
		/// <summary>
		/// True when the stored access token is non-empty and not expired. It is recomputed in
		/// OnCreate and on every OnResume.
		/// </summary>
		bool hasFacebook = true;
		
		/// <summary>
		/// True for the friend-list tab and false for the e-mail tab. It is passed to
		/// Controller.Rebuild and to every new adapter.
		/// </summary>
		bool isInvites = true;

		/// <summary>
		/// Starts 100 days in the past, so on the first OnResume any recent Controller.LastRebuild
		/// is later than it and the table is rebuilt.
		/// </summary>
		DateTime lastRefresh = DateTime.Now.AddDays(-100);

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;

			UIButton btnBack = Helper.SetNavBar (NavBar, Translations.MSG("invite_title"), Helper.NavarButtonIcons.prev);
			
			btnBack.TouchUpInside += (s,e) => 
			{
				OnBackPressed();
			};

			// mainView holds the list widgets. The tab buttons, emailPage and waitView go straight
			// onto View, so they sit above mainView.
			mainView = new UIView();
			mainView.Frame = View.Frame;
			mainView.BackgroundColor = UIColor.White;
			mainView.UserInteractionEnabled = true;
			View.AddSubview (mainView);

			// Offset by 44 to start below the nav bar.
			UIImageView bg = new UIImageView(new RectangleF(0, 44, 320, View.Frame.Height));
            bg.Image = UIImage.FromFile("Images/form_bg.png");
            bg.ContentMode = UIViewContentMode.ScaleToFill;
			mainView.AddSubview(bg);

			mainView.Frame = View.Frame;

			menu = new UIImageView(new RectangleF(0, 44, 320, 44));
            menu.Image = UIImage.FromFile("Images/menu_white_bg.png");
			mainView.AddSubview(menu);
			

			// waitView is added to View last among the top-level views so far, so it covers the
			// whole screen when shown.
			if (waitView == null) {
				waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, View.Frame.Height));	
				View.AddSubview (waitView);
			}	
			
			// Y position for the select buttons. Without tabs it is 51 (nav bar 44 plus 7). With
			// the tab strip it becomes 95.
			float currentY = 44 + 7;

			// A ContestID of 0 gives the general invite screen with two tabs. Any other value
			// shows only the friend list for that contest.
			if (Controller.ContestID == 0) {
				Menu1 = UIButton.FromType (UIButtonType.Custom);
				Menu1.Frame = new RectangleF (menu.Frame.X, menu.Frame.Y + 2, menu.Frame.Width / 2, menu.Frame.Height);
				Menu1.BackgroundColor = MeltaTor.Droid.UILib.UIColor.Clear;
				Menu1.SetTitle (Translations.MSG ("invite_invitenow"), UIControlState.Normal);
				Menu1.Font = UIFont.FromName (Helper.GameFontName, 19);
				Menu1.SetTitleColor (Helper.SelectedMenuColor, UIControlState.Normal);
				Menu1.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
				View.AddSubview (Menu1);
				
				Menu1.UserInteractionEnabled = true;
				// Switches back to the list tab by undoing everything SelectEmailTab hid. It then
				// rebuilds the model without going to the server (false and an empty token, unlike
				// RefreshDataFromServer) and makes a fresh adapter.
				Menu1.TouchUpInside += delegate(object sender, EventArgs e) {
					isInvites = true;
					Menu1.SetTitleColor (Helper.SelectedMenuColor, UIControlState.Normal);
					Menu2.SetTitleColor (Helper.MenuLightTextColor, UIControlState.Normal);
					btnUnSelectAll.SetTitle(Translations.MSG("invite_unselectall"), UIControlState.Normal);
					btnSelectAll.SetTitle(Translations.MSG("invite_selectall"), UIControlState.Normal);
					btnSelectAll.SetBackgroundImage (UIImage.FromBundle ("Images/button_back.png"), UIControlState.Normal);
					btnSelectAll.SetTitleColor(Helper.ContestDetailsBtnTextColor,UIControlState.Normal);																				
					btnSendInvite.Hidden = false;
					menu.Image = UIImage.FromFile ("Images/menu_white_bg.png");
					emailPage.Hidden = true;
					btnSelectAll.Hidden = false;
					btnSendInvite.Hidden = false;
					btnUnSelectAll.Hidden = false;
					TableView.Hidden = false;
					upperEdge.Hidden = false;
					bottomEdge.Hidden = false;
					Controller.Rebuild(false, "", isInvites);
					RefreshTableView();
				};
				
				Menu2 = UIButton.FromType (UIButtonType.Custom);
				// Placed at half the menu width, so the two tabs split the 320-wide strip into
				// 0–160 and 160–320.
				Menu2.Frame = new RectangleF (menu.Frame.Width/2, menu.Frame.Y + 2, menu.Frame.Width / 2, menu.Frame.Height); 
				Menu2.BackgroundColor = MeltaTor.Droid.UILib.UIColor.Clear;
				Menu2.SetTitle (Translations.MSG("invite_email"), UIControlState.Normal);
				Menu2.Font = UIFont.FromName (Helper.GameFontName, 19);
				Menu2.SetTitleColor (UIColor.White, UIControlState.Normal);
				Menu2.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
				View.AddSubview (Menu2);

				Menu2.UserInteractionEnabled = true;
				Menu2.TouchUpInside += delegate(object sender, EventArgs e) {
					SelectEmailTab();
				};

				currentY = 44 + 51;
			}

			btnUnSelectAll = UIButton.FromType (UIButtonType.Custom);
			btnUnSelectAll.Font = UIFont.FromName (Helper.CondensedBoldFontName, 15);
			btnUnSelectAll.TitleEdgeInsets = new UIEdgeInsets (1, 0, 0, 0);	
			btnUnSelectAll.SetTitle(Translations.MSG("invite_unselectall"), UIControlState.Normal);
			btnUnSelectAll.SetBackgroundImage (UIImage.FromBundle ("Images/button_back.png"), UIControlState.Normal);
			btnUnSelectAll.SetTitleColor(Helper.ContestDetailsBtnTextColor,UIControlState.Normal);
			btnUnSelectAll.Frame = new RectangleF (60, currentY, 130, 47);
			mainView.AddSubview(btnUnSelectAll);
			
			
			btnSelectAll = UIButton.FromType (UIButtonType.Custom);
			btnSelectAll.Font = UIFont.FromName (Helper.CondensedBoldFontName, 15);
			btnSelectAll.TitleEdgeInsets = new UIEdgeInsets (1, 0, 0, 0);	
			btnSelectAll.SetTitle(Translations.MSG("invite_selectall"), UIControlState.Normal);
			btnSelectAll.SetBackgroundImage (UIImage.FromBundle ("Images/button_back.png"), UIControlState.Normal);
			btnSelectAll.SetTitleColor(Helper.ContestDetailsBtnTextColor,UIControlState.Normal);
			btnSelectAll.Frame = new RectangleF (200, currentY, 110, 47);
			mainView.AddSubview(btnSelectAll);
			
			// Every selection change ends with the same recount. A count of 0 uses the
			// "invite_sendinvite1" text; otherwise the count fills the format of
			// "invite_sendinvite". For example, 3 selected friends put 3 into that format.
			btnSelectAll.TouchUpInside += delegate(object sender, EventArgs e) {
				SelectAll(true);
				int cnt = GetSelectedCount();
				if (cnt == 0) {
					btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite1")), UIControlState.Normal);
				} else {
					btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite"), cnt), UIControlState.Normal);											
				}
			};
			
			btnUnSelectAll.TouchUpInside += delegate(object sender, EventArgs e) {
				SelectAll(false);
				int cnt = GetSelectedCount();
				if (cnt == 0) {
					btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite1")), UIControlState.Normal);
				} else {
					btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite"), cnt), UIControlState.Normal);											
				}
			};
			// Table top is 44 + currentY + 5. That gives 144 with tabs and 100 without. The height
			// leaves 55 pixels at the bottom for btnSendInvite, which sits at Height - 52.
			float tableYpos = 44 + currentY + 5;
										
			TableView = new UITableView ();
			TableView.Frame = new RectangleF (0, tableYpos, 320, View.Frame.Height - tableYpos - 55);

			btnSendInvite = Helper.BuildFbBlueButton(new RectangleF(60, View.Frame.Height  - 60 + 10, 200, 47));
			// Model may already hold items marked InviteFB, so the initial title is counted rather
			// than assumed to be zero.
			int cnt2 = GetSelectedCount();
			if (cnt2 == 0) {
				btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite1")), UIControlState.Normal);
			} else {
				btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite"), cnt2), UIControlState.Normal);											
			}
			// Overrides the frame passed to BuildFbBlueButton, making the button wider (240) and
			// centred at x 40.
			btnSendInvite.Frame = new RectangleF(40, View.Frame.Height - 60 + 8, 240, 47);
			mainView.AddSubview (btnSendInvite);									
			btnSendInvite.TouchUpInside += delegate(object sender, EventArgs e) {
				SendFBInvite();
			};

			// The default is now, so if GetFBAccessInfo leaves it unchanged the token counts as
			// expired only once the clock moves past it. An empty token always means no Facebook.
			DateTime expirationDate = DateTime.Now;
			string accessToken = "";
			MainSplashView.GetFBAccessInfo(ref accessToken, ref expirationDate);
			if (accessToken == "" || expirationDate < DateTime.Now) {
				hasFacebook = false;
			} else {
				hasFacebook = true;
			}
			
			TableView.OnRefresh = this;
			
			mainView.AddSubview (TableView);
			// The first adapter is built here with the model the controller already has. Server
			// data arrives later through OnResume or a pull.
			RefreshTableView ();
				
			upperEdge = new UIImageView(new RectangleF(0, tableYpos - 0, View.Frame.Width, 10));
			upperEdge.Image = UIImage.FromFile("Images/noisy_edge_down.png");
			upperEdge.ContentMode = UIViewContentMode.ScaleToFill;
			
			// The edge strip straddles the table's bottom: it starts 5 above it and is 10 high.
			bottomEdge = new UIImageView(new RectangleF(0, TableView.Frame.Bottom - 5, View.Frame.Width, 10));
			bottomEdge.Image = UIImage.FromFile("Images/noisy_edge_up.png");
			bottomEdge.ContentMode = UIViewContentMode.ScaleToFill;
			
			
			emailPage = new UIView();
			// The e-mail page starts at currentY and fills the rest of the screen. It stays hidden
			// until SelectEmailTab shows it.
			emailPage.Frame = new RectangleF (0, currentY, 320, View.Frame.Height - currentY);
			emailPage.BackgroundColor = UIColor.Clear;
			View.AddSubview (emailPage);
			
			lbSendTo = new UILabel(new RectangleF(20, 25, 180, 27));
			lbSendTo.TextAlignment = UITextAlignment.Left;
			lbSendTo.ClipsToBounds = true;
			lbSendTo.Font = UIFont.FromName (Helper.GameFontName, 20);
			lbSendTo.TextColor = Helper.GameTextColor;
			lbSendTo.Text = Translations.MSG("invite_sendto").ToUpper();
			emailPage.AddSubview(lbSendTo);
			
			tbSendTo = new UITextField(new RectangleF(20, 55, 260, 32));
			tbSendTo.BackgroundColor = UIColor.FromRGB(246,246,246);
			tbSendTo.TextColor = Helper.GameTextColor;
			// Requests an e-mail style keyboard. The text is still checked again on send.
			tbSendTo.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationEmailAddress;
			tbSendTo.UserInteractionEnabled = true;
			emailPage.AddSubview(tbSendTo);
			
			btnSendNow = UIButton.FromType (UIButtonType.Custom);
			btnSendNow.Font = UIFont.FromName (Helper.GameFontName, 17);
			btnSendNow.TitleEdgeInsets = new UIEdgeInsets (1, 0, 0, 0);	
			btnSendNow.SetTitle(Translations.MSG("invite_sendnowbtn"), UIControlState.Normal);
			btnSendNow.SetBackgroundImage (UIImage.FromBundle ("Images/button_back.png"), UIControlState.Normal);
			btnSendNow.SetTitleColor(Helper.GameTextColor,UIControlState.Normal);
			btnSendNow.Frame = new RectangleF (85, 100, 130, 40);
			emailPage.AddSubview(btnSendNow);
			
			btnSendNow.TouchUpInside += delegate(object sender, EventArgs e) {
				string email = tbSendTo.Text;
				if (email.Trim().Length < 5 || !email.Contains("@") || email.StartsWith("@") || email.EndsWith("@")) {
                    var simpleAlert = new UIAlertView("", Translations.MSG("account_incorrectemail"), null, "OK", null); simpleAlert.Show(this);
					return;
				}
				// Dismisses the keyboard before the background send so the result alert is not
				// hidden behind it.
				tbSendTo.ResignFirstResponder("input_method");
				// The address is passed as the thread parameter and read back through ToString in
				// SendInviteEmail.
				th = new Thread(new ParameterizedThreadStart(SendInviteEmail));
				th.Start(email);
			}; 
			
			emailPage.Hidden = true;
		}
		
		/// <summary>
		/// Runs on a worker thread. The service's return string means success when empty; any other
		/// text, including an exception message, is shown to the user. sendingInviteEmail drops a
		/// second call while one is running.
		/// </summary>
		public void SendInviteEmail(object param)
		{
			if (sendingInviteEmail) {
				return;
			}
			sendingInviteEmail = true;
			
			InvokeOnMainThread(() =>
			{
				try {
					if(waitView != null)
					{
						waitView.Hidden= false;
						waitView.StartAnimating();
					}					
				} catch (Exception e) {
					Utility.AddToTextLog("sendingInviteEmail 1: " + e.Message);
				}

			});

			// If the service throws, the exception text is shown to the user as the error, and the
			// failure is also logged.
			string ret = "";
			try {
				ret = BLService.SaveInviteEmail(param.ToString()); 
			} catch (Exception e) {
				Utility.AddToTextLog("sendingInviteEmail failed: " + e.Message);
				ret = e.Message;
			}
			
			// Results are posted to the UI thread. On success the address field is cleared, so the
			// same address is not sent twice by accident.
			InvokeOnMainThread(() =>
			{
				try {
					if(waitView != null)
					{
						waitView.Hidden= true;
						waitView.StopAnimating();
					}	
					if (ret != "") {
		                var simpleAlert = new UIAlertView("", ret, null, "OK", null); simpleAlert.Show(this);
					} else {
						tbSendTo.Text = "";
		                var simpleAlert = new UIAlertView("", Translations.MSG("invite_emailsent"), null, "OK", null); simpleAlert.Show(this);
					}
				} catch (Exception e) {
					Utility.AddToTextLog("sendingInviteEmail 2: " + e.Message + "\n" + e.StackTrace);
				}
			});
			// The flag is cleared on the worker thread right after the UI update is queued, not
			// after it has run.
			sendingInviteEmail = false;
		}

		/// <summary>
		/// Shows the e-mail tab by hiding every list widget. Menu1 is tinted light gray when
		/// Facebook is unavailable, and OnResume also disables it then. BringSubviewToFront is
		/// needed because emailPage shares View with the tab buttons and waitView.
		/// </summary>
		void SelectEmailTab()
		{
			isInvites = false;
			if (hasFacebook) {
				Menu1.SetTitleColor (Helper.MenuLightTextColor, UIControlState.Normal);
			} else {
				Menu1.SetTitleColor (Helper.LightGrayTextColor, UIControlState.Normal);				
			}
			Menu2.SetTitleColor (Helper.SelectedMenuColor, UIControlState.Normal);
			menu.Image = UIImage.FromFile ("Images/menu2_white_bg.png");
			btnSelectAll.Hidden = true;
			btnSendInvite.Hidden = true;
			btnUnSelectAll.Hidden = true;
			upperEdge.Hidden = true;
			bottomEdge.Hidden = true;
			TableView.Hidden=true;
			emailPage.Hidden = false;
			this.View.BringSubviewToFront(emailPage);
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
		}

		/// <summary>
		/// Clearing the adapter stops its photo worker thread before the activity goes away.
		/// </summary>
		protected override void OnDestroy ()
		{
			if (TableView.DataSource != null && TableView.DataSource is InviteTableViewDataSource) {
				((InviteTableViewDataSource)TableView.DataSource).Clear ();
			}
			TableView.DataSource = null;
			base.OnDestroy ();
		}

		protected override void OnStop ()
		{
			base.OnStop ();
		}
		
		protected override void OnResume ()
		{
			base.OnResume ();
			if (Controller == null) {
				// A null Controller on resume means the activity lost its state, so the whole app
				// is restarted instead of running with no model.
				Helper.RestartApp(); //probably memory got trashed
				return; 	
			}
			if (Controller == null) {
				return;
			}
			
			// Server data is newer than the controller's last rebuild, so a background reload
			// starts. It refreshes the table itself when done.
			if (Controller.LastRebuild < BLService.LastUpdated) { //Controller must've updated (data dateTime, local cache, albums)
				th1 = new Thread(new ThreadStart(RefreshDataFromServer));
				th1.Start();
			}
			// The controller rebuilt after the table was last drawn, so the table is rebuilt now
			// on the UI thread. Both this and the reload above can happen on the same resume.
			if (lastRefresh < Controller.LastRebuild) {
				Rebuild();
			}
			// Keeps the spinner above any views added since OnCreate.
			waitView.BringToFront();
			
			DateTime expirationDate = DateTime.Now;
			string accessToken = "";
			MainSplashView.GetFBAccessInfo(ref accessToken, ref expirationDate);
			if (accessToken == "" || expirationDate < DateTime.Now) {
				hasFacebook = false;
			} else {
				hasFacebook = true;
			}
			
			// Without a valid token, the screen is forced onto the e-mail tab and the list tab
			// cannot be chosen. The check repeats on every resume, so a token that expired while
			// the app was away is caught.
			// A contest invite has no tabs, so there is nothing to switch.
			if (Menu1 == null)
				return;
			if (!hasFacebook) {
				SelectEmailTab();
				Menu1.Enabled = false;
			} else {
				Menu1.Enabled = true;
			}
		}

		public override void Render ()
		{
		}

		/// <summary>
		/// Records when the table was last rebuilt. OnResume compares this with
		/// Controller.LastRebuild.
		/// </summary>
		public void Rebuild ()
		{
			lastRefresh = DateTime.Now;
			RefreshTableView ();
		}
		
		void RefreshTableView ()
		{
			TableView.BackgroundColor = UIColor.Clear;
			// A new adapter is made on each refresh. It reads the current tab (isInvites) and
			// starts its own photo worker thread.
			// The replaced adapter is cleared so its photo worker thread stops.
			InviteTableViewDataSource oldSource = TableView.DataSource as InviteTableViewDataSource;
			// The adapter holds Model itself, so selections made in cells write straight into the
			// Invite objects that SelectAll and GetSelectedCount read.
			TableView.DataSource = new InviteTableViewDataSource (Model, (isInvites), this);
			if (oldSource != null) {
				oldSource.Clear ();
			}
			TableView.ReloadData ();
			// Ends the pull-to-refresh indicator. This also runs for refreshes that came from
			// OnResume or the tab buttons.
			TableView.OnRefreshComplete ();
		}

		bool sendingInviteEmail = false;
		bool sendingInviteFBList = false;
		/// <summary>
		/// Callback from PullToRefreshListView.OnRefreshListener, named to match that interface.
		/// </summary>
		public void onRefresh ()
		{
			CheckForTableRefresh ();
		}

		void CheckForTableRefresh ()
		{
			// A new thread is started on every pull. RefreshDataFromServer's own guard drops
			// overlapping runs.
			th1 = new Thread (new ThreadStart (RefreshDataFromServer));
			th1.Start ();
		}

		/// <summary>
		/// Runs on a worker thread. It skips everything when a reload is already running or there
		/// is no valid Facebook token. Otherwise it shows the spinner, asks the controller to
		/// rebuild from the server, then rebuilds the table on the UI thread.
		/// </summary>
		public void RefreshDataFromServer ()
		{
			if (isUpdateRunning) {
				return;
			}
			if (!hasFacebook)
			{
				return;
			}
			isUpdateRunning = true;
			InvokeOnMainThread(() => {
				try {
					if(waitView != null)
					{
						waitView.Hidden= false;
						waitView.StartAnimating();
					}					
				} catch (Exception e) {
					Utility.AddToTextLog("Wait initalization: " + e.Message);
				}
				
			});
			
			try {
				DateTime expirationDate = DateTime.Now;
				string accessToken = "";
				// The token is read again here rather than cached, so a token renewed since
				// OnCreate is used.
				MainSplashView.GetFBAccessInfo(ref accessToken, ref expirationDate);
				
				// Passing true with the token makes the controller reload from the server. The 118
				// tab switch passes false with no token instead. Any exception's message is shown
				// in an alert.
				Controller.Rebuild (true, accessToken, isInvites);
			} catch (Exception e) {
				Utility.AddToTextLog("Refresh from sever failed: " + e.Message);
				InvokeOnMainThread(() =>
				{
		            var simpleAlert = new UIAlertView("", e.Message, null, "OK", null); simpleAlert.Show(this);
				});
			}
			
			

			// The table is rebuilt even after a failed reload, so the pull indicator is ended and
			// the spinner is hidden in both cases.
			InvokeOnMainThread(() =>
			{
				try {
					Rebuild();				
				} catch (Exception e) {
					Utility.AddToTextLog("Refresh from sever UI update failed: " + e.Message);
				}
				
				if(waitView != null)
				{
					waitView.Hidden= true;
					waitView.StopAnimating();
				}

			});
			isUpdateRunning = false;
		}
					
		/// <summary>
		/// Sets InviteFB on every item and reloads the list, so each visible cell's button is
		/// redrawn to match.
		/// </summary>
		void SelectAll(bool select)
		{
			foreach(Invite c in Model)
			{
				c.InviteFB = select;
			}

			TableView.ReloadData();
			TableView.OnRefreshComplete ();			
		}
		
		/// <summary>
		/// Counts the items marked InviteFB. It is used for the send button title here and by the
		/// adapter's FollowClicked.
		/// </summary>
		int GetSelectedCount()
		{
			int cnt = 0;
			foreach(Invite c in Model)
			{
				if (c.InviteFB) {
					cnt ++;
				}
			}
			return cnt;
		}
		
		/// <summary>
		/// Builds a Facebook "apprequests" dialog for the selected friends. A contest invite adds
		/// "data" of the form "cid:N" and a created-or-join message; otherwise a general message is
		/// used.
		/// </summary>
		public void SendFBInvite()
		{
			Bundle p = new Bundle();
			p.PutString ("method", "apprequests");
			
			if (Controller.ContestID > 0) {
				p.PutString ("data", "cid:" + Controller.ContestID.ToString());
				if (Controller.JustCreated) {
					p.PutString ("message", string.Format(Translations.MSG("invite_createdcontest"), ""));	
				} else {
					p.PutString ("message", string.Format(Translations.MSG("invite_cometocontest"), ""));
				}
			} else {
				p.PutString ("message", Translations.MSG("invite_cometofuzzlines"));
			}
			// Builds a comma-separated list of selected FBIDs. For example, two selected friends
			// with FBIDs 111 and 222 give "111,222".
			string selectedFBids = "";
			foreach(Invite c in Model)
			{
				if (c.InviteFB) {
					if (selectedFBids.Length > 0) {
						selectedFBids += ",";
					}
					selectedFBids += c.FBID;
				}
			}
			p.PutString ("to", selectedFBids);
			
			// When the Facebook SDK has no active session, one is built and opened from the token
			// stored by MainSplashView, with the email and user_birthday permissions.
			Session activeSession = Session.ActiveSession;
			if (activeSession == null) {
				DateTime expirationDate = DateTime.Now;
				string accessToken = "";
				
				MainSplashView.GetFBAccessInfo(ref accessToken, ref expirationDate);
				Java.Util.Date expDate = new Java.Util.Date(expirationDate.Year,expirationDate.Month,expirationDate.Day);
				Java.Util.Date lastEv = new Java.Util.Date(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day);
				AccessToken token = AccessToken.CreateFromExistingAccessToken(accessToken, expDate, lastEv, AccessTokenSource.FacebookApplicationNative, new string[]{"email","user_birthday"});
				Session.Builder builder = new Com.Facebook.Session.Builder(this);
				builder.SetApplicationId(HttpSender.FacebookAppId);
				activeSession = builder.Build();

				activeSession.Open(token, null /* not going to use callback */);
			}			
			
			WebDialog dialog = ((WebDialog.BuilderBase)new WebDialog.RequestsDialogBuilder(this,activeSession,p)).Build();
			MyCallBack myb = new MyCallBack();
			// The dialog result bundle carries a "request" id and recipients as "to[0]", "to[1]",
			// and so on. The loop reads indexes until GetString returns null, skipping empty
			// entries. For example, to[0]="5", to[1]="9", to[2]=null gives "5,9".
			myb.Completed += (bundle, error) => 
			{
				Bundle param = (Bundle)bundle;
				
				string requestId = param.GetString("request");
				var selectedFriends = "";
				int piter = 0;
		        string friendId;
		        do {
					friendId = param.GetString("to[" + piter + "]");
					if (!Android.Text.TextUtils.IsEmpty(friendId)) {
						if (selectedFriends.Length > 0) {
							selectedFriends += ",";
						}
						selectedFriends += friendId;
					}
					piter++;
				} while (friendId != null);				
				
				// No request id is treated as cancelled. Only a real request reports its
				// recipients to the server on a worker thread.
				if (requestId != null) {
					th = new Thread (new ParameterizedThreadStart (SendInvitedFBList));
					th.Start (selectedFriends);									
				} else {
					Toast.MakeText (this, Translations.MSG("invite_request cancelled"), ToastLength.Short).Show ();
				}				
            };
			dialog.OnCompleteListener = myb;
			dialog.Show();			
		}

		/// <summary>
		/// Reports the friends who were actually sent requests. It follows the same pattern as
		/// SendInviteEmail, but on success, or if the UI update throws, it closes the screen with
		/// OnBackPressed.
		/// </summary>
		public void SendInvitedFBList(object param)
		{
			if (sendingInviteFBList) {
				return;
			}
			sendingInviteFBList = true;
			
			InvokeOnMainThread(() =>
			{
				try {
					if(waitView != null)
					{
						waitView.Hidden= false;
						waitView.StartAnimating();
					}					
				} catch (Exception e) {
					Utility.AddToTextLog("sendingInviteFBList 1: " + e.Message);
				}

			});

			string ret = "";
			try {
				
				ret = BLService.SendInvitedFBList(param.ToString()); 
			} catch (Exception e) {
				Utility.AddToTextLog("sendingInviteFBList failed: " + e.Message);
				ret = e.Message;
			}
			
			InvokeOnMainThread(() =>
			{
				try {
					if(waitView != null)
					{
						waitView.Hidden= true;
						waitView.StopAnimating();
					}	
					if (ret != "") {
		                var simpleAlert = new UIAlertView("", ret, null, "OK", null); simpleAlert.Show(this);
					} else {
						tbSendTo.Text = "";
						sendingInviteEmail= false;
						OnBackPressed();	
					}
				} catch (Exception e) {
					Utility.AddToTextLog("sendingInviteFBList 2: " + e.Message + "\n" + e.StackTrace);
					OnBackPressed();
				}
			});
			sendingInviteFBList = false;
		}

		public void HandleSwipeLeft ()
		{ 
			
		}

		public void HandleSwipeRight ()
		{ 
			
		}

		//***************************************************************************
		public class InviteTableViewDataSource : BaseAdapter
		{
			/// <summary>
			/// The model list shared with InviteView. Dispose sets it to null.
			/// </summary>
			InviteList list;
			IMXView parent;
			/// <summary>
			/// Pixel multiplier, so photo requests ask for 100×100 on retina screens and 50×50
			/// otherwise.
			/// </summary>
			int m = Helper.IsRetina ? 2 : 1;
			bool isInvite = true;
			
			/// <summary>
			/// Started in the constructor and stopped in Dispose. runQueue is what keeps its loop
			/// alive.
			/// </summary>
			private Thread thQueueWorker;
        	private bool runQueue;

			/// <summary>
			/// queue receives a photo request from every GetView call. queue_retry holds requests
			/// whose download failed and is only drained when queue has been idle.
			/// </summary>
			SingleItemQueue<ImageThreadParameters, UIImageView> queue = new SingleItemQueue<ImageThreadParameters, UIImageView>();
			SingleItemQueue<ImageThreadParameters, UIImageView> queue_retry = new SingleItemQueue<ImageThreadParameters, UIImageView>();
			private UIFont TitleFont = UIFont.FromName (Helper.CondensedDemiBoldFontName, 17);
			private UIFont AuthorFont = UIFont.FromName (Helper.CondensedDemiBoldFontName, 14);
			
			Thread th;
			public static UIImage lineImage;

			/// <summary>
			/// Each adapter starts its own photo worker thread. Whoever replaces the adapter must
			/// call Clear to stop it.
			/// </summary>
			public InviteTableViewDataSource (InviteList list, bool isInvitesList, IMXView parent)
			{
				this.list = list;
				this.parent = parent;
				isInvite = isInvitesList;

				thQueueWorker = new System.Threading.Thread(QueueWorker);
				thQueueWorker.Start();
			}

			public void Clear ()
			{	
				this.Dispose (true);
			}
	
			/// <summary>
			/// Setting runQueue to false lets the worker loop exit, and the thread is also aborted.
			/// Nulling parent and list drops the adapter's links to the activity and the model.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				runQueue = false;
				parent = null;
				list = null;
				base.Dispose (disposing);
				
				try {
					thQueueWorker.Abort();
					thQueueWorker = null;			
				} catch(Exception e) {
					Utility.AddToTextLog(e.Message + "\n" + e.StackTrace);
				}
				if (th != null && th.IsAlive) {
					try {
						th.Abort();
						th = null;
					} catch {}
				}
			}

			//********************************************************************
			// Standard Android table data methods:
			public override int Count { 
				get {
					return list.Count;
				}
			}
	
			public override Java.Lang.Object GetItem (int position)
			{
				// Items are not exposed as Java objects. Cells read Invite objects from list by
				// position in GetView.
				return null;
			}
	
			public override long GetItemId (int position)
			{
				// Returns the row's AccountID, or 0 for a position past the end of the list.
				if (list.Count > position) {
					return list[position].AccountID;
				}
				return 0;
			}
			
			/// <summary>
			/// The sender is the Android Button whose Tag is the wrapping UIButton, and that
			/// button's ExtraTag is the cell set in GetView. Only the non-invite list navigates,
			/// and only for a positive AccountID. For example, AccountID 42 gives "profile/42".
			/// </summary>
			protected void FaceClicked(object s, EventArgs e)
			{
				Utility.AddToTextLog("Face clicked");
				Invite inv = ((UIInviteTableCell)((UIButton)((Button)s).Tag).ExtraTag).c;
				string navstr = "";
				
				if (!isInvite) {
					if (inv.AccountID > 0) {
						navstr = "profile/" + inv.AccountID;
						parent.Navigate( navstr );
					}					
				}
			}
			
			/// <summary>
			/// Flips the item's InviteFB flag and restyles just this button, without reloading the
			/// list. It then recounts through the parent InviteView so the send button title stays
			/// in step.
			/// </summary>
			void FollowClicked(object sender, EventArgs e)
			{		
				Invite inv = ((UIInviteTableCell)((UIButton)((Button)sender).Tag).ExtraTag).c;
				inv.InviteFB = !inv.InviteFB;

				UIButton followBtn = ((UIButton)((Button)sender).Tag);
				if (inv.InviteFB) {
					followBtn.SetTitle(Translations.MSG("invite_selected"), UIControlState.Normal);
					followBtn.SetBackgroundImage (UIImage.FromBundle ("Images/framed_button.png"), UIControlState.Normal);
					followBtn.SetTitleColor(UIColor.White,UIControlState.Normal);
				} else {
					followBtn.SetTitle(Translations.MSG("invite_unselected"), UIControlState.Normal);
					followBtn.SetBackgroundImage (UIImage.FromBundle ("Images/contest_detailsbtn.png"), UIControlState.Normal);
					followBtn.SetTitleColor(Helper.ContestDetailsBtnTextColor,UIControlState.Normal);
				}													

				int cnt = ((InviteView)parent).GetSelectedCount();
				if (cnt == 0) {
					((InviteView)parent).btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite1")), UIControlState.Normal);
				} else {
					((InviteView)parent).btnSendInvite.SetTitle(string.Format(Translations.MSG("invite_sendinvite"), cnt), UIControlState.Normal);											
				}
			}
			
			//****************************************************************************
			private void QueueWorker()
        	{
				// Polls every 10 ms. After more than 100 empty polls (about one second idle), each
				// further empty poll takes one item from queue_retry until that queue is empty,
				// and then the counter resets. Any new request in queue resets the counter to 0.
				runQueue = true;
				bool isRunning = false;
				int cnt = 0;
				while (runQueue) {
					if (queue.Count > 0) {
						cnt = 0;
						ImageThreadParameters p = queue.Dequeue();
						AsycPhotoLoad(p);	
						if (!isRunning) {
							isRunning = true;
						}
					} else {
						Thread.Sleep(10);
						cnt++;
						if (cnt > 100) {		//try retry
							if (queue_retry.Count > 0) {
								ImageThreadParameters p = queue_retry.Dequeue();
								AsycPhotoLoad(p);									
							} else {
								cnt = 0;
							}
						}
					}
				}
			}

			// Mostly recycled code from MT documentation:
			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				// Reuses convertView when Android passes one, and only builds the subviews for a
				// new cell.
				UIInviteTableCell tCell = null;
				
				if (convertView == null) {

					tCell = new UIInviteTableCell(parent.Context);						
					tCell.frame = new RectangleF(0, 0, 320, 70);
					
					//title
					tCell.lbTitle1 = new UILabel ();
					tCell.lbTitle1.BackgroundColor = UIColor.Clear;
					tCell.lbTitle1.ShadowColor = Helper.LightGrayTextColor;
					tCell.lbTitle1.ShadowOffset = new SizeF (0.5f, 0.5f);
					tCell.AddSubview (tCell.lbTitle1);
					
					
					tCell.cellFace = new UIImageView();                      	
					tCell.cellFace.Frame = new RectangleF(23, 12, 46, 46);
					tCell.cellFace.Layer.ZPosition = 100;
					tCell.AddSubview(tCell.cellFace);
					
					tCell.cellButtonFace = UIButton.FromType ( UIButtonType.Custom);					
					tCell.cellButtonFace.Frame = new RectangleF(21, 10, 50, 50);	
					tCell.AddSubview(tCell.cellButtonFace);
					
					
					tCell.cellFrame = new UIImageView();                      	
					tCell.cellFrame.Frame = new RectangleF(21, 10, 50, 50);
					tCell.cellFrame.Image = UIImage.FromFile ("Images/profileframe.png");
					tCell.cellFrame.Layer.ZPosition = 101;
					tCell.AddSubview(tCell.cellFrame);

					
					tCell.cellFollowBtn = UIButton.FromType (UIButtonType.Custom);
					tCell.cellFollowBtn.Font = UIFont.FromName (Helper.CondensedBoldFontName, 12);
					tCell.cellFollowBtn.TitleEdgeInsets = new UIEdgeInsets (1, 0, 0, 0);	
					tCell.AddSubview(tCell.cellFollowBtn);					
				} else {
					tCell = (UIInviteTableCell)convertView;
				}
				
				// The handler is removed before it is added so a recycled cell never ends up with
				// it attached twice.
				tCell.cellButtonFace.TouchUpInside -= FaceClicked;
				tCell.cellButtonFace.TouchUpInside += FaceClicked;
				
				// An out-of-range position returns no view. That can happen when the list shrinks
				// under a pending redraw.
				if (position < 0 || position >= list.Count) {
					return null;
				}
				// Links both buttons back to the cell. FaceClicked and FollowClicked follow this
				// link to the cell's Invite.
				tCell.cellButtonFace.ExtraTag = tCell;			
				tCell.cellFollowBtn.ExtraTag = tCell;			
				
				Invite inv = list[position];
				tCell.c = inv;
				
				// The placeholder is set before the async load, so a recycled cell does not
				// briefly show the previous row's photo.
				tCell.cellFace.Image = UIImage.FromFile ( "Images/noprofile.png");
				tCell.cellFace.Invalidate();

				//Face photos
				tCell.cellFace.Alpha = 1f; //photo background
				
				string t = "";
				
				queue.Enqueue(new ImageThreadParameters() { view = tCell.cellFace, invite = inv, accountID = inv.AccountID, photoName = inv.DisplayName, pos = position, width = 50 * m, height = 50 * m }, tCell.cellFace);						
				t = inv.DisplayName;
				
				tCell.cellFollowBtn.Hidden = false;
				// The non-invite list shows a following/not-following state. The invite list shows
				// selected/unselected from InviteFB, using the same styles FollowClicked applies.
				if (!isInvite) {
					if (inv.Following) {
						tCell.cellFollowBtn.SetTitle(Translations.MSG("invite_following"), UIControlState.Normal);
						tCell.cellFollowBtn.SetBackgroundImage (UIImage.FromBundle ("Images/photo_votebtn.png"), UIControlState.Normal);
						tCell.cellFollowBtn.SetTitleColor(UIColor.White,UIControlState.Normal);
						tCell.cellFollowBtn.Frame = new RectangleF(tCell.frame.Width - 100, 20, 90, 35);	
						tCell.follow = 0;
					} else {
						tCell.cellFollowBtn.SetTitle(Translations.MSG("invite_notfollowing"), UIControlState.Normal);
						tCell.cellFollowBtn.SetBackgroundImage (UIImage.FromBundle ("Images/contest_detailsbtn.png"), UIControlState.Normal);
						tCell.cellFollowBtn.SetTitleColor(Helper.ContestDetailsBtnTextColor,UIControlState.Normal);
						tCell.cellFollowBtn.Frame = new RectangleF(tCell.frame.Width - 100, 20, 90, 35);
						tCell.follow = 1;
					}					
				} else {
					if (!inv.InviteFB) {
						tCell.cellFollowBtn.SetTitle(Translations.MSG("invite_unselected"), UIControlState.Normal);
						tCell.cellFollowBtn.SetBackgroundImage (UIImage.FromBundle ("Images/contest_detailsbtn.png"), UIControlState.Normal);
						tCell.cellFollowBtn.SetTitleColor(Helper.ContestDetailsBtnTextColor,UIControlState.Normal);
						tCell.cellFollowBtn.Frame = new RectangleF(tCell.frame.Width - 100, 20, 90, 35);
						tCell.follow = 0;
					} else {
						tCell.cellFollowBtn.SetTitle(Translations.MSG("invite_selected"), UIControlState.Normal);
						tCell.cellFollowBtn.SetBackgroundImage (UIImage.FromBundle ("Images/framed_button.png"), UIControlState.Normal);
						tCell.cellFollowBtn.SetTitleColor(UIColor.White,UIControlState.Normal);
						tCell.cellFollowBtn.Frame = new RectangleF(tCell.frame.Width - 100, 20, 90, 35);	
						tCell.follow = 1;
					}
				}
				tCell.cellFollowBtn.TouchUpInside -= FollowClicked;
				tCell.cellFollowBtn.TouchUpInside += FollowClicked;
				
				
				int x = 85;
				
				tCell.lbTitle1.Frame = new RectangleF(x, 20, 170, 30);
				// The name is drawn through a span so the title font, size and color apply to the
				// whole string.
				Android.Text.SpannableString ss = new Android.Text.SpannableString(t);
				ss.SetSpan(new CustomTextAppearanceSpan(TitleFont.typeface, TitleFont.size, Helper.DarkGrayTitleTextColor), 0, t.Length, Android.Text.SpanTypes.ExclusiveExclusive);
				tCell.lbTitle1.tv.TextFormatted = ss;
				tCell.lbTitle1.tv.SetLineSpacing(0, UILabel.StandardSpacing);
				
				// Return the cell:
				return tCell;
			}
			
			/// <summary>
			/// One photo request: the target view, the invite whose FBID and PhotoLinkExternal are
			/// used, and the requested size.
			/// </summary>
			public class ImageThreadParameters 
	        { 
				public Invite invite;
	        	public UIImageView view { get; set; } 
	            public int accountID { get; set; } 
	            public string photoName { get; set; } 
	            public int pos { get; set; } 
	            public float width { get; set; } 
	            public float height { get; set; } 
	        }			

			//***********************************************************************************
			public void AsycPhotoLoad (object p)
			{
				if (p == null) {
					return;
				}
				ImageThreadParameters param = (ImageThreadParameters)p;
				Invite inv = param.invite;
				
				// Photos are cached per Facebook id, e.g. CacheFolder + "/images/fb_123.jpg". The
				// file is downloaded only when it does not already exist.
				string storedPath = Helper.CacheFolder + "/images/fb_" + inv.FBID + ".jpg";

				bool wasDownloaded = false;
	            if (!File.Exists(storedPath)) {
	                wasDownloaded = HttpSender.DownloadRemoteImageFile(inv.PhotoLinkExternal, storedPath);
	            } else {
	                wasDownloaded = true;
	            }
	            
	            if(wasDownloaded)
	            {   
	                // The image is decoded on the worker thread. Only the assignment to the view
	                // is posted to the UI thread.
	                UIImage img = UIImage.FromCacheFile(storedPath, 75, 75);
	                // Get back on the UI thread before updating UI elements
	                ((Android.App.Activity)parent).RunOnUiThread(() => 
	                {
					  if(param.view != null)
					  {	
					  	param.view.Image = img;
	                    param.view.ContentMode = UIViewContentMode.ScaleAspectFill;                   	
					    // In this branch wasDownloaded is always true, so the third argument is
					    // 0.5.
					    param.view.AnimateAlpha(0, 1f, wasDownloaded ? 0.5f : 0.1f);
					  }
		            });
		            
		            // A short pause between loads so the UI thread can keep up with the posted
		            // updates.
		            Thread.Sleep(50);	
					
		        } else {
					if (param.view != null) {	//retry to download later
						// A failed download goes to the retry queue, which QueueWorker tries again
						// after about a second with no new requests.
						queue_retry.Enqueue(param, param.view);
					}
		        }
		    }
			
		}

	    /// <summary>
	    /// Row view that holds its subviews and the Invite it currently shows (c), so click
	    /// handlers can find the row's data after cells are recycled.
	    /// </summary>
	    public class UIInviteTableCell : UITableViewCell 
	    {
	    	public Invite c;
	        public UIImageView cellFace;
	        public UIButton cellButtonFace;
	        public UIImageView cellFrame;
	        public UIButton cellFollowBtn;
			public UILabel lbTitle1;
			public int follow;
			
	        public UIInviteTableCell(Context ctx):base(ctx)
	        {		 
	        }
	        /// <summary>
	        /// Drops references to the subviews before the base class disposes the cell.
	        /// </summary>
	        protected override void Dispose (bool disposing)
	        {            
	            cellFace = null;
	            cellFrame = null; 
				lbTitle1 = null;
	            base.Dispose (disposing);
	        }
	    }
		
		/// <summary>
		/// Adapts the Java dialog listener to a C# event. The result bundle is passed as the
		/// sender, and the FacebookException argument is not passed on.
		/// </summary>
		private class MyCallBack : Java.Lang.Object, WebDialog.IOnCompleteListener
		{
			public event EventHandler Completed;

			public void OnComplete (Bundle p0, FacebookException p1)
			{
				if(Completed != null)
					Completed(p0, EventArgs.Empty);
			}				
		}
		
		
	}


}
