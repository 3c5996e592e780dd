/*
 * An Android activity that shows one challenge. It has a header with the challenger photo, name,
 * time left, score and moves, the leader and top score, a Play button, an owner-only Invite
 * button, and a pull-to-refresh participant list. OnCreate builds every view in code on fixed
 * 320-wide coordinates. OnResume compares timestamps to decide whether to start a background
 * server reload and whether to redraw. The reload and the invite send run on new threads, and
 * SendMessage uses the same pattern: wait-view, dialog and redraw work goes back to the UI thread
 * through InvokeOnMainThread, and a busy flag makes a repeat call return at once. Rebuild reads
 * Model.challenges[0] and Model.invites[0], so both lists must be non-empty.
 */
using System;
using System.Drawing;
using System.Linq;
using MonoCross.Navigation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MeltaTor.Controllers;
using MeltaTor.Droid.UILib;
using MonoCross.Droid;
using Android.Views.InputMethods;
using Color = Android.Graphics.Color;

namespace MeltaTor.Droid.Views
{
	[Activity (Label = "Challenge", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]			
	public partial class ChallengeDetailView : UIViewActivity<ChallengesSet, ChallengeDetailController> ,PullToRefreshListView.OnRefreshListener
	{
		/// <summary>
		/// Full-screen busy indicator, created once in OnCreate. Play and every network path show
		/// it; OnResume hides it again, so it stops spinning when the user comes back from the game
		/// screen.
		/// </summary>
		private EvdavanFullscreenWaitView waitView = null;
		/// <summary>
		/// Starts 100 days in the past, so the first OnResume finds it older than any recent
		/// Controller.LastRebuild and calls Rebuild.
		/// </summary>
		private DateTime lastRefresh = DateTime.Now.AddDays(-100);
		/// <summary>
		/// A full-view custom button placed between the content and the invite popup while the
		/// popup is open. Taps outside the dialog land on it, and it has no handler, so those taps
		/// do nothing.
		/// </summary>
		protected UIImageView PopupView = null;
		protected UITableView TableView = null;
		private UIButton btnBack;
		private UIView mainView;
		private UIButton overlay;
		
		/// <summary>
		/// Filled asynchronously by the data source's photo loader that RefreshTableView starts;
		/// the texts of the labels below are set only in Rebuild.
		/// </summary>
		public UIImageView headerFace = null;
		public UIImageView headerFrame = null;
		public UILabel lbTitle1,lbChallenger,lbRemaining,lbScore,lbTitle2,lbLeader,lbTopScore;
		public UIButton btnPlay,btnInvite;
		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);            		
			RequestedOrientation=Android.Content.PM.ScreenOrientation.Portrait;
			 
			
			UIButton btnBack = Helper.SetNavBar(NavBar,Translations.MSG("challenge_title"), Helper.NavarButtonIcons.prev);
			btnBack.TouchUpInside+=delegate(object s1, EventArgs e1) { OnBackPressed (); };
			
			mainView = new UIView();
			mainView.Frame = View.Frame;
			mainView.BackgroundColor = Helper.NoisyBgBackColor;
			mainView.UserInteractionEnabled = true;
			View.AddSubview (mainView);
			
			// The background image starts at y=44, under the bar that SetNavBar fills, and is
			// stretched to the full view height.
			UIImageView bgImg = new UIImageView(new RectangleF(0,44,320,View.Frame.Height));
			bgImg.Image = UIImage.FromFile("Images/form_bg.png");
			bgImg.ContentMode = UIViewContentMode.ScaleToFill;
			mainView.AddSubview(bgImg);
			
			mainView.Frame = View.Frame;
			
			//build header
			UIView headerView = new UIView();
			// The header band runs from y=44 to y=154. Its alpha of 192 out of 255 lets about a
			// quarter of the background show through.
			headerView.Frame = new RectangleF(0,44,320,110);
			headerView.BackgroundColor = UIColor.FromRGBA(255,255,255,192);
			mainView.AddSubview(headerView);
			
			headerFace = new UIImageView();
			// The 46x46 photo sits 2 pixels inside the 50x50 frame on every side. ZPosition 101
			// over 100 keeps the frame drawn above the photo.
			headerFace.Frame = new RectangleF(13,12,46,46);
			headerFace.Layer.ZPosition = 100;
			headerView.AddSubview(headerFace);
			
			headerFrame = new UIImageView();
			headerFrame.Frame = new RectangleF(11,10,50,50);
			headerFrame.Image = UIImage.FromFile("Images/profileframe.png");
			headerFrame.Layer.ZPosition = 101;
			headerView.AddSubview(headerFrame);
			
			UIFont font = UIFont.FromName(Helper.GameFontName,14);
			lbTitle1 = new UILabel();
			lbTitle1.BackgroundColor = UIColor.Clear;
			// The left column is at x=75 and each label sits 18 below the previous one: title at
			// y=3, challenger at 21, remaining time at 39, score at 57.
			lbTitle1.Frame= new RectangleF(75,3,130,30);
			lbTitle1.TextAlignment = UITextAlignment.Left;
			lbTitle1.Font = font;
			lbTitle1.TextColor = Helper.DarkGrayTitleTextColor;
			lbTitle1.ShadowColor = Helper.LightGrayTextColor;
			lbTitle1.ShadowOffset = new SizeF(0.5f,0.5f);
			headerView.AddSubview(lbTitle1);
			
			lbChallenger = new UILabel();
			lbChallenger.BackgroundColor = UIColor.Clear;
			lbChallenger.Frame= new RectangleF(75,lbTitle1.Frame.Top+18,130,30);
			lbChallenger.TextAlignment = UITextAlignment.Left;
			lbChallenger.Font = font;
			lbChallenger.TextColor = Helper.GameTextColor;
			lbChallenger.ShadowColor = Helper.LightGrayTextColor;
			lbChallenger.ShadowOffset = new SizeF(0.5f,0.5f);
			headerView.AddSubview(lbChallenger);
			
			lbRemaining = new UILabel();
			lbRemaining.BackgroundColor = UIColor.Clear;
			lbRemaining.Frame= new RectangleF(75,lbChallenger.Frame.Top+18,130,30);
			lbRemaining.TextAlignment = UITextAlignment.Left;
			lbRemaining.Font = font;
			lbRemaining.TextColor = Helper.GameTextColor;
			lbRemaining.ShadowColor = Helper.LightGrayTextColor;
			lbRemaining.ShadowOffset = new SizeF(0.5f,0.5f);
			headerView.AddSubview(lbRemaining);
			
			lbScore = new UILabel();
			lbScore.BackgroundColor = UIColor.Clear;
			lbScore.Frame= new RectangleF(75,lbRemaining.Frame.Top+18,130,30);
			lbScore.TextAlignment = UITextAlignment.Left;
			lbScore.Font = font;
			lbScore.TextColor = Helper.GameTextColor;
			lbScore.ShadowColor = Helper.LightGrayTextColor;
			lbScore.ShadowOffset = new SizeF(0.5f,0.5f);
			headerView.AddSubview(lbScore);
			
			lbTitle2 = new UILabel();
			lbTitle2.BackgroundColor = UIColor.Clear;
			// The right column is right-aligned at x=180 with width 130, so its text ends at
			// x=310. The leader label is at y=21; the top score is 22 lower at 43 and uses a
			// 22-point font.
			lbTitle2.Frame= new RectangleF(180,3,130,30);
			lbTitle2.TextAlignment = UITextAlignment.Right;
			lbTitle2.Font = font;
			lbTitle2.TextColor = Helper.DarkGrayTitleTextColor;
			lbTitle2.ShadowColor = Helper.LightGrayTextColor;
			lbTitle2.ShadowOffset = new SizeF(0.5f,0.5f);
			headerView.AddSubview(lbTitle2);
			
			lbLeader = new UILabel();
			lbLeader.BackgroundColor = UIColor.Clear;
			lbLeader.Frame= new RectangleF(180,lbTitle2.Frame.Top+18,130,30);
			lbLeader.TextAlignment = UITextAlignment.Right;
			lbLeader.Font = font;
			lbLeader.TextColor = Helper.GameTextColor;
			lbLeader.ShadowColor = Helper.LightGrayTextColor;
			lbLeader.ShadowOffset = new SizeF(0.5f,0.5f);
			headerView.AddSubview(lbLeader);
			
			lbTopScore = new UILabel();
			lbTopScore.BackgroundColor = UIColor.Clear;
			lbTopScore.Frame= new RectangleF(180,lbLeader.Frame.Top+22,130,30);
			lbTopScore.TextAlignment = UITextAlignment.Right;
			lbTopScore.Font = UIFont.FromName(Helper.GameFontName,22);
			lbTopScore.TextColor = Helper.GameTextColor;
			lbTopScore.ShadowColor = Helper.LightGrayTextColor;
			lbTopScore.ShadowOffset = new SizeF(0.5f,0.5f);
			headerView.AddSubview(lbTopScore);
			
			UIImageView lineView = new UIImageView();
			// A one-pixel divider at y=154, the header's bottom edge in mainView coordinates.
			lineView.Frame = new RectangleF(0,headerView.Frame.Bottom,320,1);
			lineView.Image = UIImage.FromFile("Images/orange_line.png");
			mainView.AddSubview(lineView);
			
			btnPlay = Helper.BuildFuzzlinesButton(new RectangleF(220,72,90,35));
			btnPlay.Font = font;
			btnPlay.TitleEdgeInsets = new UIEdgeInsets(1,0,0,0);
			btnPlay.SetTitle(Translations.MSG("challenge_play"),UIControlState.Normal);
			headerView.AddSubview(btnPlay);
			
			btnPlay.TouchUpInside += delegate(object sender, EventArgs e) 
			{
				// The challenge is read when the button is tapped, not when the view is built. A
				// non-empty "LastGame" setting makes the code ask the user to confirm before
				// starting.
				Challenge c = Model.challenges[0];
				string lastGameData = Helper.ReadSetting("LastGame");
				if (lastGameData != "") // bring up dialog
				{
					UIAlertView dialog = new UIAlertView("", Translations.MSG("game_losescore"), null, Translations.MSG("no"), new string[] { Translations.MSG("yes") });
					dialog.Clicked += delegate (object s, DialogClickEventArgs ev) {
						// UIAlertView makes the extra button ("yes") the negative one.
						if (ev.Which == (int)DialogButtonType.Negative) // yes
						{
							// The setting is cleared before navigating, so the next tap on Play
							// goes straight to the else branch.
							Helper.SaveSettings("LastGame","");
							waitView.Hidden = false;
							waitView.StartAnimating();
							MXNavigationExtensions.Navigate (null, "game/" + c.ID);
						}
					};
					dialog.Show(this);
				} else
				{
					// The wait view stays up during navigation; OnResume hides it once this
					// activity is shown again.
					waitView.Hidden  = false;
					waitView.StartAnimating();
					MXNavigationExtensions.Navigate (null, "game/" + c.ID);  
				}
			};
			
			UILabel lbRelatedMore = new UILabel();
			lbRelatedMore.BackgroundColor = UIColor.Clear;
			// The caption sits just under the header (y=157), left of the Invite button that
			// shares this row.
			lbRelatedMore.Frame= new RectangleF(10,headerView.Frame.Bottom+3,230,30);
			lbRelatedMore.TextAlignment = UITextAlignment.Left;
			lbRelatedMore.Font = font;
			lbRelatedMore.TextColor = Helper.DarkGrayTitleTextColor;
			lbRelatedMore.Text = Translations.MSG("challengedetail_participants").ToUpper();
			lbRelatedMore.ShadowColor = Helper.LightGrayTextColor;
			lbRelatedMore.ShadowOffset = new SizeF(0.5f,0.5f);
			mainView.AddSubview(lbRelatedMore);
				
			// OnCreate adds the wait view after mainView, so it draws above the content. OnResume
			// also brings it to the front, which keeps it above the popup added later.
			if (waitView == null) {
				waitView = Helper.BuildWaitView (new RectangleF (0, 0, 320, View.Frame.Height));
				View.AddSubview (waitView);
			}     		
			
			// The list starts at y=191, below the caption and Invite row, and fills the rest of
			// the view height.
			float offsetY = 191;
			TableView = new UITableView();
			TableView.Frame = new RectangleF(0,offsetY,320,View.Frame.Height-offsetY);
			// Makes a pull on the list call onRefresh on this activity.
			TableView.OnRefresh = this;
			mainView.AddSubview(TableView);
			
			// Sits 5 below the header, at y=159. Rebuild shows it only when the challenge's
			// AccountID matches the logged-in account.
			btnInvite = Helper.BuildFuzzlinesButton(new System.Drawing.RectangleF(220,headerView.Frame.Bottom+5,90,35));
			btnInvite.Font = font;
			btnInvite.TitleEdgeInsets = new UIEdgeInsets(1,0,0,0);
			btnInvite.SetTitle(Translations.MSG("challenge_invitemore"),UIControlState.Normal);
			mainView.AddSubview(btnInvite);
			btnInvite.TouchUpInside += delegate(object sender, EventArgs e) 
			{
				ShowInvitePopup();
			};
			
			// overlay check button
			overlay = UIButton.FromType(UIButtonType.Custom);
			overlay.Frame = View.Frame;
			overlay.UserInteractionEnabled = true;
				
			View.AddSubview(overlay);
			overlay.Hidden = true;	
			
			// Built last, so the popup is added after the overlay and draws above it.
			BuildInvitePopup();
		}
		
		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
		}

		protected override void OnDestroy ()
		{
			// The current data source gets the same Clear call that RefreshTableView makes before
			// it replaces the source.
			if (this.TableView.DataSource != null && this.TableView.DataSource is ChallengeDetailTableViewDataSource)((ChallengeDetailTableViewDataSource)TableView.DataSource).Clear ();
			this.TableView.DataSource = null;
			base.OnDestroy ();
		}

		protected override void OnStop() 
		{
			base.OnStop();
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			
			if (waitView != null) 
			{
				waitView.StopAnimating ();
				waitView.Hidden = true;
			}

			// Without a controller there is no model to show, so the app is restarted and the rest
			// of OnResume is skipped.
			if (Controller == null)
			{
				Helper.RestartApp ();
				return;
			}			
			
			if (Controller == null) return;
			// Two separate checks. If the service data is newer than the controller's last
			// rebuild, a background reload starts. If the controller rebuilt after this view last
			// drew, Rebuild redraws now from cached data. The background reload calls Rebuild
			// again on the UI thread when it finishes.
			if (Controller.LastRebuild < BLService.LastUpdated)
			{
				th1 = new System.Threading.Thread (new System.Threading.ThreadStart (RefreshDataFromServer));
				th1.Start ();
			}
			
			if (lastRefresh < Controller.LastRebuild)
			{
				Rebuild ();
			}
			
			waitView.BringToFront ();
		}

		/// <summary>
		/// Nothing is drawn here; the screen is drawn by Rebuild, which OnResume and the refresh
		/// and invite paths call.
		/// </summary>
		public override void Render ()
		{
		}

		/// <summary>
		/// lastRefresh is stamped first; OnResume compares it against Controller.LastRebuild. The
		/// list is rebuilt before the header, and the header shows the first invite as the leader.
		/// </summary>
		public void Rebuild ()
		{
			lastRefresh = DateTime.Now;
			RefreshTableView();
		
			Challenge c = Model.challenges[0];
			
			//lbTitle1
			this.lbTitle1.Text = Translations.MSG("challengedetail_challenger");
			
			this.lbChallenger.Text = c.DisplayName.ToUpper();
			
			// An ended challenge disables Play. For time still left, the largest unit whose count
			// is above one is shown. Examples: 2.5 days gives "2 days"; exactly 24 hours has
			// TotalDays 1, which is not above 1, so it gives "24 hours"; 45 minutes gives "45".
			if (c.EndTime < DateTime.Now)
			{
				this.lbRemaining.Text = Translations.MSG("challenge_ended");
				this.btnPlay.Enabled = false;				
			} else
			{
				string dispTime = "";
				
				TimeSpan ts = c.EndTime -DateTime.Now;
				if (ts.TotalDays >1) dispTime = (int)(c.EndTime -DateTime.Now).TotalDays + " " + Translations.MSG("challenge_remaining_days");
				else if ((c.EndTime -DateTime.Now).TotalHours>1) dispTime = (int)(c.EndTime - DateTime.Now).TotalHours + " " + Translations.MSG("challenge_remaining_hours");
				else dispTime = (int)(c.EndTime - DateTime.Now).TotalMinutes + " " + Translations.MSG("challenge_remaining_minutes");
				this.lbRemaining.Text = dispTime;
				this.btnPlay.Enabled = true;
			}
			
			this.lbScore.Text = Translations.MSG("challengedetail_score") + " " + c.ChallengeScore + "  " + Translations.MSG("challengedetail_moves") + " " + c.ChallengeMoves;
			
			this.lbTitle2.Text = Translations.MSG("challengedetail_leader");
			
			this.lbLeader.Text = Model.invites[0].DisplayName.ToUpper();
			
			this.lbTopScore.Text = c.TopScore.ToString();
			
			if (c.EndTime > DateTime.Now)
			{
				this.btnPlay.Enabled = true;
			} else
			{
				this.btnPlay.Enabled = false;
			}
			
			// The Invite button is shown only when the challenge's AccountID equals the logged-in
			// account.
			if (c.AccountID == BLService.login.AccountID)
			{
				btnInvite.Hidden = false;
			} else
			{
				btnInvite.Hidden = true;
			}
		}

		
		/// <summary>
		/// A new data source is built over the current Model every time. The old one is cleared
		/// first, and OnRefreshComplete ends any pull animation. The new source's photo loader is
		/// then reused to load the challenger photo into headerFace, at position 0.
		/// </summary>
		private void RefreshTableView ()
		{
			TableView.BackgroundColor = UIColor.Clear;			
			if (TableView.DataSource is ChallengeDetailTableViewDataSource)
				((ChallengeDetailTableViewDataSource)TableView.DataSource).Clear ();
			TableView.DataSource = new ChallengeDetailTableViewDataSource (Model, this);			
			TableView.ReloadData ();
			TableView.OnRefreshComplete ();
			
			// The photo is requested at twice its size on retina screens: 100x100 for the 50x50
			// header slot, otherwise 50x50.
			int m = 1;
			if (Helper.IsRetina) m = 2;
			
			ChallengeDetailTableViewDataSource c = (ChallengeDetailTableViewDataSource)TableView.DataSource;
			ChallengeDetailTableViewDataSource.ImageThreadParameters p = new ChallengeDetailTableViewDataSource.ImageThreadParameters();
			p.accountID = Model.challenges[0].AccountID;
			p.photoName = Model.challenges[0].PhotoLink;
			p.view = headerFace;
			p.pos = 0;
			p.width = 50*m;
			p.height = 50*m;
			c.AsycPhotoLoad(p);
		}
		
		/// <summary>
		/// Called by the list on a pull gesture. The reload runs on a new thread so the network
		/// call does not block the UI thread.
		/// </summary>
		public void onRefresh ()
		{
			CheckForTableRefresh();
		}

		private void CheckForTableRefresh ()
		{
			th1 = new System.Threading.Thread (new System.Threading.ThreadStart (RefreshDataFromServer));
			th1.Start ();			
		}

		/// <summary>
		/// Guards RefreshDataFromServer so that a pull during a reload started by OnResume returns
		/// at once. It is reset as soon as the final UI block has been queued, not when that block
		/// has run.
		/// </summary>
		private bool isUpdateRunning = false;
		public void RefreshDataFromServer ()
		{
			if (isUpdateRunning) return;
			isUpdateRunning = true;
			InvokeOnMainThread (delegate {
				try {
					if (waitView != null) {
						waitView.Hidden = false;
						waitView.StartAnimating ();
					}
				} catch (Exception ex) {
					Utility.AddToTextLog ("Wait initalization: " + ex.Message);
				}				
			});
			
			try {
				// A blocking server reload through the controller. On failure the error is logged
				// and shown in a dialog, and the method still goes on to redraw from whatever the
				// model holds.
				this.Controller.Rebuild (true);
			} catch (Exception ex) {
				Utility.AddToTextLog ("Refresh from sever failed: " + ex.Message);
				
				InvokeOnMainThread (delegate {
					UIAlertView dialog = new UIAlertView("", ex.Message, null, "OK", null);
					dialog.Show(this);
				});
			}

			// Runs whether or not the reload succeeded: the view is redrawn and the wait view is
			// hidden.
			InvokeOnMainThread (delegate {
				try {
					Rebuild ();
				} catch (Exception ex) {
				Utility.AddToTextLog ("Refresh from sever UI update failed: " + ex.Message);
				}
				if (waitView != null) {
					waitView.Hidden = true;
					waitView.StopAnimating ();
				}
			});			
			isUpdateRunning = false;
		}
		
		

		public void HandleSwipeLeft ()
		{
		}	
	
		public void HandleSwipeRight ()
		{
		}

		private bool isSendingmessage = false;
		/// <summary>
		/// The scope ties the message to this challenge; for example, challenge ID 42 gives "c:42".
		/// A non-empty string from the service is shown in a dialog. After an exception, ret stays
		/// empty, so only the error dialog appears.
		/// </summary>
		public void SendMessage(int toAccountID, string txt)
		{  
			if (isSendingmessage) return;
			isSendingmessage = true;
			string scope = "c:"+Model.challenges[0].ID;
			
			string ret = "";
			InvokeOnMainThread (delegate {
				try {
					if (waitView != null) {
						waitView.Hidden = false;
						waitView.StartAnimating ();
					}
				} catch (Exception ex) {
					Utility.AddToTextLog ("Wait initalization: " + ex.Message);
				}				
			});
			try {
				ret = BLService.SendMessage(toAccountID,txt,scope);
			} catch (Exception ex) {
				Utility.AddToTextLog ("Refresh from sever failed: " + ex.Message);
				
				InvokeOnMainThread (delegate {
					UIAlertView dialog = new UIAlertView("", ex.Message, null, "OK", null);
					dialog.Show(this);
				});
			}

			InvokeOnMainThread (delegate {
				if (waitView != null) {
					waitView.Hidden = true;
					waitView.StopAnimating ();
				}
				if (ret != "")
				{
					UIAlertView dialog = new UIAlertView("", ret, null, "OK", null);
					dialog.Show(this);
				}
			});			
			isSendingmessage = false;
		}
		
		
		private bool isSendingInvite = false;
		/// <summary>
		/// The five flags follow the order of popup checkboxes 1 to 5. A non-empty result is shown
		/// as a message. An empty result rebuilds the controller without a forced reload and
		/// refreshes the list. An exception also leaves ret empty, so that branch runs after a
		/// failure too.
		/// </summary>
		public void SendChallengeInvites(bool fromLast, bool allKnown, bool fbFriends, bool localRandom, bool globalRandom)
		{
			if (isSendingInvite) return;
			
			isSendingInvite = true;
			
			
			string ret = "";
			InvokeOnMainThread (delegate {
				try {
					if (waitView != null) {
						waitView.Hidden = false;
						waitView.StartAnimating ();
					}
				} catch (Exception ex) {
					Utility.AddToTextLog ("Wait initalization: " + ex.Message);
				}				
			});
			try {
				DateTime fbLastTime = DateTime.Now;
				string fbAccessToken = "";
				// The Facebook access token is read again on every send and passed to the service
				// with the flag choices.
				MainSplashView.GetFBAccessInfo (ref fbAccessToken, ref fbLastTime);
				
				ret = BLService.SendChallengeInvites(this.Controller.ChallengeID,fbAccessToken,fromLast, allKnown, fbFriends, localRandom, globalRandom);
			} catch (Exception ex) {
				Utility.AddToTextLog ("Refresh from sever failed: " + ex.Message);
				
				InvokeOnMainThread (delegate {
					UIAlertView dialog = new UIAlertView("", ex.Message, null, "OK", null);
					dialog.Show(this);
				});
			}

			InvokeOnMainThread (delegate {
				if (waitView != null) {
					waitView.Hidden = true;
					waitView.StopAnimating ();
				}
				if (ret != "")
				{
					UIAlertView dialog = new UIAlertView("", ret, null, "OK", null);
					dialog.Show(this);
				} else
				{
					this.Controller.Rebuild(false);
					RefreshTableView();
				}
			});			
			isSendingInvite = false;
		}
		
		
		#region Invite
		
		/// <summary>
		/// The popup's choices live for the activity's lifetime and are kept between openings. By
		/// default, options 1 and 3 are on and the others off.
		/// </summary>
		UIView inviteDlg;
		UILabel lbInvite1;
		UIButton btnInvite1;
		bool invite1=true;
			
		UILabel lbInvite2;
		UIButton btnInvite2;
		bool invite2=false;
		
		UILabel lbInvite3;
		UIButton btnInvite3;
		bool invite3 = true;
		
		UILabel lbInvite4;
		UIButton btnInvite4;
		bool invite4 = false;
		
		UILabel lbInvite5;
		UIButton btnInvite5;
		bool invite5 = false;
		
		UIButton btnInviteOk;
		UILabel lbInviteTitle;
		UIButton btnInviteCancel;
		
		/// <summary>
		/// Dialog of 260x285 at x=30, centred in the 320 width. Rows start at curY=47 and step by
		/// y=35: 47, 82, 117, 152, 187. curY ends at 222, so the OK button sits at 227 and its
		/// bottom at 262 fits inside the 285 height.
		/// </summary>
		void BuildInvitePopup()
		{
			int x = 14;
			int w = 180;
			int h = 30;
			int y = 5+h;
			int curY = 47;
			
			inviteDlg = new UIView ();
			inviteDlg.Frame = new RectangleF (30, 45, 260, 285);
			
			UIImageView img = new UIImageView(new RectangleF(0,0,inviteDlg.Frame.Width, inviteDlg.Frame.Height));
			img.Image = UIImage.FromFile ("Images/alert_back_tall.png");
			inviteDlg.AddSubview(img);
			
			// The title starts at x=54, aligned with the option labels, and is 140 wide.
			lbInviteTitle = new UILabel(new RectangleF(x+40,20,w-40,h));
			lbInviteTitle.BackgroundColor = UIColor.Clear;
			lbInviteTitle.TextAlignment = UITextAlignment.Center;
			lbInviteTitle.ShadowColor = Helper.TitleShadowColor;
			lbInviteTitle.ShadowOffset = new SizeF(0,-1.5f);
			lbInviteTitle.ClipsToBounds = true;
			lbInviteTitle.Font = UIFont.FromName(Helper.GameFontName,15);
			lbInviteTitle.TextColor = UIColor.White;
			lbInviteTitle.Text = Translations.MSG("challenge_invitetitle");
			inviteDlg.AddSubview(lbInviteTitle);
			
			lbInvite1 = new UILabel(new RectangleF(x+40,curY,w,h));
			lbInvite1.BackgroundColor = UIColor.Clear;
			lbInvite1.TextAlignment = UITextAlignment.Left;
			lbInvite1.ShadowColor = Helper.TitleShadowColor;
			lbInvite1.ShadowOffset = new SizeF(0,-1.5f);
			lbInvite1.ClipsToBounds = true;
			lbInvite1.Font = UIFont.FromName(Helper.GameFontName,15);
			lbInvite1.TextColor = UIColor.White;
			lbInvite1.Text = Translations.MSG("challenge_invite1");
			inviteDlg.AddSubview(lbInvite1);
			
			// A 32x30 checkbox button at x=14, left of its label at x=54. No image is set here;
			// ShowInvitePopup sets it on each opening, and a tap flips the flag and swaps the
			// image.
			btnInvite1 = Helper.BuildFuzzlinesButton(new RectangleF(x,curY,32,30));
			inviteDlg.AddSubview(btnInvite1);
			btnInvite1.TouchUpInside += delegate(object sender, EventArgs e)
			{
				invite1 = !invite1;
				if (invite1)
				{
					btnInvite1.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
				} else
				{
					btnInvite1.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
				}
			};
			curY+=y;
			
			lbInvite2 = new UILabel(new RectangleF(x+40,curY,w,h));
			lbInvite2.BackgroundColor = UIColor.Clear;
			lbInvite2.TextAlignment = UITextAlignment.Left;
			lbInvite2.ShadowColor = Helper.TitleShadowColor;
			lbInvite2.ShadowOffset = new SizeF(0,-1.5f);
			lbInvite2.ClipsToBounds = true;
			lbInvite2.Font = UIFont.FromName(Helper.GameFontName,15);
			lbInvite2.TextColor = UIColor.White;
			lbInvite2.Text = Translations.MSG("challenge_invite2");
			inviteDlg.AddSubview(lbInvite2);
			
			btnInvite2 = Helper.BuildFuzzlinesButton(new RectangleF(x,curY,32,30));
			inviteDlg.AddSubview(btnInvite2);
			btnInvite2.TouchUpInside += delegate(object sender, EventArgs e)
			{
				invite2 = !invite2;
				if (invite2)
				{
					btnInvite2.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
				} else
				{
					btnInvite2.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
				}
			};
			curY+=y;
			
			lbInvite3 = new UILabel(new RectangleF(x+40,curY,w,h));
			lbInvite3.BackgroundColor = UIColor.Clear;
			lbInvite3.TextAlignment = UITextAlignment.Left;
			lbInvite3.ShadowColor = Helper.TitleShadowColor;
			lbInvite3.ShadowOffset = new SizeF(0,-1.5f);
			lbInvite3.ClipsToBounds = true;
			lbInvite3.Font = UIFont.FromName(Helper.GameFontName,15);
			lbInvite3.TextColor = UIColor.White;
			lbInvite3.Text = Translations.MSG("challenge_invite3");
			inviteDlg.AddSubview(lbInvite3);
			
			btnInvite3 = Helper.BuildFuzzlinesButton(new RectangleF(x,curY,32,30));
			inviteDlg.AddSubview(btnInvite3);
			btnInvite3.TouchUpInside += delegate(object sender, EventArgs e)
			{
				invite3 = !invite3;
				if (invite3)
				{
					btnInvite3.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
				} else
				{
					btnInvite3.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
				}
			};
			curY+=y;
			
			lbInvite4 = new UILabel(new RectangleF(x+40,curY,w,h));
			lbInvite4.BackgroundColor = UIColor.Clear;
			lbInvite4.TextAlignment = UITextAlignment.Left;
			lbInvite4.ShadowColor = Helper.TitleShadowColor;
			lbInvite4.ShadowOffset = new SizeF(0,-1.5f);
			lbInvite4.ClipsToBounds = true;
			lbInvite4.Font = UIFont.FromName(Helper.GameFontName,15);
			lbInvite4.TextColor = UIColor.White;
			lbInvite4.Text = Translations.MSG("challenge_invite4");
			inviteDlg.AddSubview(lbInvite4);
			
			btnInvite4 = Helper.BuildFuzzlinesButton(new RectangleF(x,curY,32,30));
			inviteDlg.AddSubview(btnInvite4);
			btnInvite4.TouchUpInside += delegate(object sender, EventArgs e)
			{
				invite4 = !invite4;
				if (invite4)
				{
					btnInvite4.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
				} else
				{
					btnInvite4.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
				}
			};
			curY+=y;
			
			
			lbInvite5 = new UILabel(new RectangleF(x+40,curY,w,h));
			lbInvite5.BackgroundColor = UIColor.Clear;
			lbInvite5.TextAlignment = UITextAlignment.Left;
			lbInvite5.ShadowColor = Helper.TitleShadowColor;
			lbInvite5.ShadowOffset = new SizeF(0,-1.5f);
			lbInvite5.ClipsToBounds = true;
			lbInvite5.Font = UIFont.FromName(Helper.GameFontName,15);
			lbInvite5.TextColor = UIColor.White;
			lbInvite5.Text = Translations.MSG("challenge_invite5");
			inviteDlg.AddSubview(lbInvite5);
			
			btnInvite5 = Helper.BuildFuzzlinesButton(new RectangleF(x,curY,32,30));
			inviteDlg.AddSubview(btnInvite5);
			btnInvite5.TouchUpInside += delegate(object sender, EventArgs e)
			{
				invite5 = !invite5;
				if (invite5)
				{
					btnInvite5.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
				} else
				{
					btnInvite5.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
				}
			};
			curY+=y;
			
			btnInviteOk = UIButton.FromType(UIButtonType.Custom);
			btnInviteOk.Frame = new RectangleF(85,curY+5,90,35);
			btnInviteOk.Font = UIFont.FromName(Helper.GameFontName,14);
			btnInviteOk.TitleEdgeInsets = new UIEdgeInsets(1,0,0,0);
			btnInviteOk.SetTitle(Translations.MSG("challenge_invitetitle"),UIControlState.Normal);			
			btnInviteOk.SetBackgroundImage(UIImage.FromBundle("Images/alert_ok.png"), UIControlState.Normal);
			btnInviteOk.SetTitleColor(UIColor.White, UIControlState.Normal);
			inviteDlg.AddSubview(btnInviteOk);
			// The flags are copied into locals before the thread starts, so the send uses the
			// choices as they were at this tap.
			btnInviteOk.TouchUpInside += delegate(object sender, EventArgs e) 
			{
				overlay.Hidden = true;
				inviteDlg.Hidden = true;
				bool i1 = invite1, i2 = invite2, i3 = invite3, i4 = invite4, i5 = invite5;
				new System.Threading.Thread (() => SendChallengeInvites(i1, i2, i3, i4, i5)).Start ();
			};	
			
			// At y=-6 the close button hangs over the dialog's top-right corner. It closes the
			// popup without sending, and any toggles made remain.
			btnInviteCancel = Helper.BuildFuzzlinesButton(new RectangleF(230,-6,30,30));
			btnInviteCancel.SetBackgroundImage(UIImage.FromFile("Images/cancel_button.png"), UIControlState.Normal);
			btnInviteCancel.TouchUpInside += delegate(object sender, EventArgs e) 
			{
				overlay.Hidden = true;
				inviteDlg.Hidden = true;
			};
			
			inviteDlg.AddSubview(btnInviteCancel);
			
			inviteDlg.Hidden = true;
			View.AddSubview (inviteDlg);
		}
		
		/// <summary>
		/// The overlay is brought to the front before the dialog, which leaves the dialog on top.
		/// Every checkbox image is then set from its flag, because BuildInvitePopup never sets an
		/// initial image.
		/// </summary>
		protected void ShowInvitePopup()
		{
			overlay.Hidden = false;
			this.View.BringSubviewToFront(overlay);
			
			if (invite1)
			{
				btnInvite1.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			} else
			{
				btnInvite1.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			}
			
			if (invite2)
			{
				btnInvite2.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			} else
			{
				btnInvite2.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			}
			
			if (invite3)
			{
				btnInvite3.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			} else
			{
				btnInvite3.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			}
			
			if (invite4)
			{
				btnInvite4.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			} else
			{
				btnInvite4.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			}
			
			if (invite5)
			{
				btnInvite5.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			} else
			{
				btnInvite5.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			}
			
			inviteDlg.Hidden = false;
			this.View.BringSubviewToFront(inviteDlg);
		}
		#endregion
	}
}
