/*
 * Shows one account's profile: a header with photo, name, follow control, follower count and
 * entry, point and rank figures, and below it a pull-to-refresh list of contests, each with a
 * two-column grid of that account's photos. OnCreate builds the fixed layout once. OnResume
 * compares timestamps to decide whether to re-render the current Model, start a background server
 * refresh, or both. A server refresh runs RefreshDataFromServer on a worker thread, calls
 * Controller.Rebuild(true), then calls Rebuild on the UI thread. Rebuild fills the header and
 * installs a new table data source, whose own worker thread loads thumbnails queued by GetView.
 * Follow and photo-opening requests also run on worker threads and show and hide the shared wait
 * overlay through InvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Content.PM;
using MonoCross.Navigation;
using renvaLor.Controllers;
using renvaLor.Droid.UILib;
using System.Threading;
using System.Drawing;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Text;
using Android.Text.Style;

namespace renvaLor.Droid.Views
{
    [Activity(Label = "Profile", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProfileView : UIViewActivity<ProfileListSet, ProfileController>, PullToRefreshListView.OnRefreshListener
    {
        /// <summary>
        /// Filled by RefreshTableView, which swaps in a new ProfileTableViewDataSource on each
        /// call.
        /// </summary>
        protected UITableView TableView;
        protected UIImageView PopupView;

        private UIView mainView;
        private UIImageView photoView;
		private EvdavanFullscreenWaitView waitView;
        private UILabel lbName;
		private UILabel lbFollowers;
        private UILabel lbEntries;
        private UILabel lbEntriesNum;
        private UILabel lbPhotoPts;
        private UILabel lbPhotoPtsNum;
        private UILabel lbRank;
        private UILabel lbRankNum;
        private UIButton followBtn;
		private UILabel lbPrivate;
		private UIButton pointsBtn;
        /// <summary>
        /// Starts 100 days in the past so that any controller rebuild time after that counts as
        /// newer, and the first OnResume calls Rebuild.
        /// </summary>
        private DateTime lastRefresh = DateTime.Now.AddDays(-100);
        /// <summary>
        /// Set while RefreshDataFromServer runs, so a pull-to-refresh during an OnResume-triggered
        /// refresh returns at once instead of starting a second Controller.Rebuild.
        /// </summary>
        private bool isUpdateRunning;
        /// <summary>
        /// Makes OpenPhoto ignore repeated thumbnail taps while a photo is being opened. OnResume
        /// also clears it, so returning from the photo screen re-enables taps.
        /// </summary>
        private bool openingPhoto;

        /// <summary>
        /// Views are added back to front: the header image is added after photoView and so draws
        /// over it. All frames are fixed coordinates on a 320-wide canvas.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The fixed 320-wide frames below assume portrait, which the Activity attribute also
            // requests.
            RequestedOrientation = ScreenOrientation.Portrait;

            UIButton btn =  Helper.SetNavBar(NavBar, Translations.MSG("profile_title"), Helper.NavarButtonIcons.prev);
            // The nav bar's back button goes through OnBackPressed, so the splash-screen rule
            // there applies to it too.
            btn.TouchUpInside += (s, e) =>
            {
                OnBackPressed();
            };
           
            mainView = new UIView()
            {
                Frame = View.Frame,
                BackgroundColor = UIColor.White,
                UserInteractionEnabled = true
            };
            View.AddSubview(mainView);

            // The background starts at y 44, the same offset the header and the table use for the
            // top of the content.
            UIImageView bgV = new UIImageView(new RectangleF(0, 44, 320, View.Frame.Height))
            {
                Image = UIImage.FromFile("Images/contest_bg.png"),
                ContentMode = UIViewContentMode.ScaleToFill
            };
            mainView.AddSubview(bgV);

            photoView = new UIImageView(new RectangleF(11, 54, 85, 85))
            {
                Image = UIImage.FromFile("Images/profile_unknown.png"),
                ContentMode = UIViewContentMode.ScaleAspectFill
            };
            mainView.AddSubview(photoView);
   
            // header
            UIImageView profileHeader = new UIImageView(new RectangleF(0, 44, 320, 168))
            {
                Image = UIImage.FromFile("Images/profile_header.png"),
                ContentMode = UIViewContentMode.ScaleToFill
            };
            mainView.AddSubview(profileHeader);

			#region header subviews
     
            lbName = new UILabel(new RectangleF(108, 60, 180, 25))
            {
                Font = UIFont.FromName("AvenirNextBld.ttf", 20), 
                TextColor = Helper.DarkGrayTitleTextColor,
                Text = ""
            };
            mainView.AddSubview(lbName);
     
            followBtn = UIButton.FromType(UIButtonType.Custom);
            followBtn.Font = UIFont.FromName("AvenirNextCnBld.ttf", 12);
            followBtn.Frame = new RectangleF(105, 90, 90, 32);

            followBtn.SetTitleColor(Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
            followBtn.SetTitleColor(Helper.LightGrayTextColor, UIControlState.Disabled);
            followBtn.TitleEdgeInsets = new UIEdgeInsets(3, 0, 0, 0);
            followBtn.BackgroundColor = UIColor.Clear;
            mainView.AddSubview(followBtn);

			// The follower text is set in Rebuild as a formatted span. The label has no handler of
			// its own; the transparent button created next covers the same frame and takes its
			// taps.
			lbFollowers = new UILabel();
			lbFollowers.Frame = new RectangleF(210, 100, 105, 26);
			lbFollowers.BackgroundColor = UIColor.Clear;
			mainView.AddSubview(lbFollowers);

			UIButton followersBtn = UIButton.FromType (UIButtonType.Custom);
			followersBtn.Frame = new RectangleF (210, 100, 105, 26);
			mainView.AddSubview (followersBtn);
			followersBtn.TouchUpInside += (object sender, EventArgs e) => {
				// The follower list opens only for public profiles. A private profile (IsPublic 0)
				// ignores the tap.
				if(Model.Profile.IsPublic > 0)
				{
					string url = "follow/" + Controller.AccountID;
           			this.Navigate(url);
				}
			};
			// below header

            lbEntries = new UILabel(new RectangleF(10, 175, 90, 20))
            {
                Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 13), 
                TextColor = Helper.LightGrayTextColor,
                BackgroundColor = UIColor.Clear,
                Text = Translations.MSG("profile_entries"),
                TextAlignment = UITextAlignment.Center
            };
            mainView.AddSubview(lbEntries);

            lbPhotoPts = new UILabel(new RectangleF(115, 175, 90, 20))
            {
                Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 13), 
                TextColor = Helper.LightGrayTextColor,
                BackgroundColor = UIColor.Clear,
                Text = Translations.MSG("profile_photopts"),
                TextAlignment = UITextAlignment.Center
            };
            mainView.AddSubview(lbPhotoPts);

            lbRank = new UILabel(new RectangleF(220, 175, 90, 20))
            {
                Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 13), 
                TextColor = Helper.LightGrayTextColor,
                BackgroundColor = UIColor.Clear,
                Text = Translations.MSG("profile_rank"),
                TextAlignment = UITextAlignment.Center
            };
            mainView.AddSubview(lbRank);
     
            lbEntriesNum = new UILabel(new RectangleF(10, 155, 90, 20))
            {
                Font = UIFont.FromName("AvenirNextBld.ttf", 22), 
                TextColor = Helper.NoisyBgBackColor,
                BackgroundColor = UIColor.Clear,
                Text = "",
                TextAlignment = UITextAlignment.Center
            };
            mainView.AddSubview(lbEntriesNum);
     
            lbPhotoPtsNum = new UILabel(new RectangleF(115, 155, 90, 20))
            {
                Font = UIFont.FromName("AvenirNextBld.ttf",  22), 
                TextColor = Helper.NoisyBgBackColor,
                BackgroundColor = UIColor.Clear,
                Text = "",
                TextAlignment = UITextAlignment.Center
            };
            mainView.AddSubview(lbPhotoPtsNum);
     
            lbRankNum = new UILabel(new RectangleF(220, 155, 90, 20))
            {
                Font = UIFont.FromName("AvenirNextBld.ttf", 22), 
                TextColor = Helper.NoisyBgBackColor,
                BackgroundColor = UIColor.Clear,
                Text = "",
                TextAlignment = UITextAlignment.Center
            };
            mainView.AddSubview(lbRankNum);

            // This transparent button spans x 115 to 315 and y 135 to 195, covering the
            // photo-points and rank numbers and their titles, so a tap on either column opens the
            // ranking screen.
            pointsBtn = UIButton.FromType(UIButtonType.Custom);
            pointsBtn.Frame = new RectangleF(115, 135, 200, 60);
			pointsBtn.BackgroundColor = UIColor.Clear;
			mainView.AddSubview(pointsBtn);
             pointsBtn.TouchUpInside += (object sender, EventArgs e) => {
                MXNavigationExtensions.Navigate(null, "ranking");
            };
     
            // bottom views
			lbPrivate = new UILabel(new RectangleF(20, 285, 280, 20))
			{
		        Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 18),
				TextColor = Helper.LightGrayTextColor,
				BackgroundColor = UIColor.Clear,
		        Text = Translations.MSG("profile_private"),
				TextAlignment = UITextAlignment.Center
			};
			// Rebuild reveals this label only when another account's profile has IsPublic equal to
			// 0.
			lbPrivate.Hidden = true;
			mainView.AddSubview(lbPrivate);

			// The wait overlay is added to View after mainView, so it sits above the whole profile
			// layout. Refresh, follow and photo-open work show and hide it.
			if(waitView == null)
			{
				waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, View.Frame.Height));
				View.AddSubview(waitView);
			}

            mainView.Frame = this.View.Frame;
			#endregion

			// 168 is the header image height and 44 its top offset, so the table starts at the
			// header's bottom edge, y 212.
			float yMove = 168.0f + 44.0f;

		    TableView = new UITableView();
		    // The height is the view height minus 212 plus 44. For example, a 480-high view gives
		    // a table 312 high.
		    TableView.Frame = new RectangleF(0, yMove, 320, this.View.Frame.Height - yMove + 44);
		    TableView.OnRefresh = this;
		    mainView.AddSubview(TableView);
		    // This installs the first data source and starts its thumbnail worker from whatever
		    // Model holds now. The header labels stay empty until Rebuild runs.
		    RefreshTableView();
		}

		public override void OnBackPressed()
		{
			// When this screen was opened straight from the splash screen, back goes to the "all"
			// route instead of returning to the previous activity.
			if (SessionState.LastActivityName == "MainSplashView")
			{
				Navigate("all");
			}
			else
			{
				base.OnBackPressed();
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
     
			// Returning from the photo carousel lands here, so taps on thumbnails are accepted
			// again.
			openingPhoto = false;
			// Without a controller or a logged-in account nothing on this screen can be built, so
			// the app is restarted and the rest of resume is skipped.
			if(Controller == null || BLService.login == null)
			{
				Helper.RestartApp("ProfileView.OnResume");
				return;
			}
			if(Controller != null)
			{
	            // Only the logged-in account's own profile gets an edit button, and it opens
	            // editprofile for that account.
	            if(Controller.AccountID == BLService.login.AccountID)
	            {
	                UIButton btn = Helper.SetNavBarRightBtn(NavBar, Helper.NavarButtonIcons.edit);
	                btn.TouchUpInside +=  (object sender, EventArgs e) =>
	                {
	                    String url = "editprofile/" + BLService.login.AccountID;
						this.Navigate(url);
	                };
	            }
         
	            // Service data newer than the controller's last rebuild triggers a full server
	            // refresh on a worker thread. That path ends with Rebuild on the UI thread.
	            if(Controller.LastRebuild < BLService.LastUpdated)
	            {
					Thread thRefreshProfile = new Thread(RefreshDataFromServer);
					thRefreshProfile.Start();
	            }
			
	            // Re-renders at once when the controller was rebuilt after the last render. If a
	            // server refresh was also started above, the screen renders twice: now from
	            // current data, then again when the refresh finishes.
	            if(this.lastRefresh < this.Controller.LastRebuild)
	            {
	                this.Rebuild();
	            }
			}
          
            waitView.BringToFront();
		}

        /// <summary>
        /// Empty because drawing is done by Rebuild, which OnResume and the refresh and follow
        /// paths call.
        /// </summary>
        public override void Render()
        {
        }

        /// <summary>
        /// Touches views, so callers run it on the UI thread: directly from OnResume, or through
        /// InvokeOnMainThread in the refresh and follow paths. Setting lastRefresh first stops
        /// OnResume from re-rendering again until the controller rebuilds.
        /// </summary>
        public void Rebuild()
        {
            #region DEFAULTS
            this.lastRefresh = DateTime.Now;
            photoView.Image = UIImage.FromFile("Images/profile_unknown.png");
            photoView.Alpha = 1f;

			// The profile picture is fetched on its own thread, so the header text below appears
			// while the placeholder is still shown.
			Thread thUpdatePhoto = new Thread(this.UpdateProfileImage);
			thUpdatePhoto.Start();
			
            lbName.Text = Model.Profile.DisplayName;

			// For example, 12 followers give "12 " followed by the translated word. The whole
			// string gets one span in bold 12-point light gray.
			string sFollowers = Model.FollowersCnt.ToString() + " ";
            
            lbEntriesNum.Text = Model.Profile.Entries.ToString();
            // The displayed points are the sum of the two scores. For example, PhotoPts 120 and
            // CriticPts 30 show "150", and GlobalRank 7 shows "#7".
            lbPhotoPtsNum.Text = (Model.Profile.PhotoPts + Model.Profile.CriticPts).ToString();
            lbRankNum.Text = "#" + Model.Profile.GlobalRank.ToString();
			 
			string followersString = sFollowers + Translations.MSG("profile_followers");
			SpannableString spanFollowers = new SpannableString(followersString);
			UIFont followersFont = UIFont.FromName("AvenirNextBld.ttf", 12);
			spanFollowers.SetSpan(new CustomTextAppearanceSpan(followersFont.typeface, followersFont.size, Helper.LightGrayTextColor), 0, followersString.Length, SpanTypes.InclusiveInclusive);
			lbFollowers.tv.TextFormatted = spanFollowers;
			lbFollowers.tv.SetLineSpacing(0.0f, UILabel.StandardSpacing);
			#endregion

			#region NOT MY PROFILE
            // The button is re-shown on every render because a previous render of a private
            // profile may have hidden it.
            followBtn.Hidden = false;
            // On the user's own profile the button shows the remaining powerlike count instead of
            // a follow action: two spaces, the count, a space, then the upper-cased "profile_left"
            // text. FollowClicked shows an explanation instead of sending a follow.
            if(BLService.login.AccountID == Controller.AccountID)
            {
     			followBtn.SetBackgroundImage(UIImage.FromBundle("Images/powerlikesbtn.png"), UIControlState.Normal);
				followBtn.SetTitle("  " + Model.Profile.Powerlikes + " " + Translations.MSG("profile_left").ToUpper(), UIControlState.Normal);
				followBtn.SetTitleColor(UIColor.White, UIControlState.Normal);
				lbPrivate.Hidden = true;
            }
            else
            {
				#region IM FOLLOWING PUSH BUTTON
                // The label and colors reflect the current follow state. SendFollow sends the
                // opposite of ImFollowing, so this button toggles.
                if(Model.ImFollowing)
                {
                    followBtn.SetTitle(Translations.MSG("profile_unfollow"), UIControlState.Normal);
					followBtn.SetBackgroundImage(UIImage.FromBundle("Images/contest_detailsbtn.png"), UIControlState.Normal);
					followBtn.SetTitleColor(Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
                }
                else
                {
                    followBtn.SetTitle(Translations.MSG("profile_follow"), UIControlState.Normal);
					followBtn.SetBackgroundImage(UIImage.FromBundle("Images/photo_votebtn.png"), UIControlState.Normal);
					followBtn.SetTitleColor(UIColor.White, UIControlState.Normal);
                }
				followBtn.Enabled = true;
				#endregion
                
				#region SET IF ITS A PRIVATE PROFILE
				// An IsPublic of exactly 0 hides the follow button and shows the private notice.
				// Any other value, including negatives, shows the button, while the followers
				// button above opens the list only for values above 0.
				if(Model.Profile.IsPublic == 0)
				{
					followBtn.Hidden = true;
					lbPrivate.Hidden = false;
				}
				else
				{
					lbPrivate.Hidden = true;
				}
				#endregion
			}
			#endregion
			
            // Removing before adding leaves exactly one FollowClicked handler however often
            // Rebuild runs. Without the removal, one tap would start a follow request per past
            // render.
            followBtn.TouchUpInside -= FollowClicked;
            followBtn.TouchUpInside += FollowClicked;

            RefreshTableView();
        }

        /// <summary>
        /// A new data source is made each time, which starts a new thumbnail worker thread; the
        /// replaced one is disposed, which stops its worker.
        /// </summary>
        private void RefreshTableView()
        {
            TableView.BackgroundColor = Helper.NoisyBgBackColor;
            // The old source is disposed only after the new one is assigned, so the table never
            // holds a disposed adapter.
            var oldSource = TableView.DataSource as ProfileTableViewDataSource;
            TableView.DataSource = new ProfileTableViewDataSource(this.Model, ContestListType.New, this);
            if (oldSource != null)
                oldSource.Dispose();
            TableView.ReloadData();
            // This also ends the pull-to-refresh indicator when a refresh finishes through
            // Rebuild. On calls from OnCreate it has no pull to end.
            TableView.OnRefreshComplete();
        }


        #region PULL TO REFRESH STX1
        /// <summary>
        /// Called by the pull-to-refresh list on the UI thread. The server work is moved to a
        /// worker thread so the list keeps responding.
        /// </summary>
        public void onRefresh()
        {
            CheckForTableRefresh();
        }

        void CheckForTableRefresh()
        {
            Thread thSearch = new Thread(this.RefreshDataFromServer);
            thSearch.Start();
        }


        /// <summary>
        /// Runs on a worker thread from OnResume or onRefresh. It returns at once while another run
        /// is active. Otherwise it shows the overlay, rebuilds the controller from the server, and
        /// then always re-renders and hides the overlay, even after a failure.
        /// </summary>
        public void RefreshDataFromServer()
        {
            if (isUpdateRunning)
                return;

            isUpdateRunning = true;

            this.InvokeOnMainThread(delegate
            {
                try
                {
                    if(waitView != null)
					{
						waitView.Hidden = false;
                    	waitView.StartAnimating();
					}
                }
                catch(Exception eWaitview)
                {
					Utility.AddToTextLog("Wait initalization: " + eWaitview.Message);
                }
            });
            try
            {
				// This blocks this worker thread until the controller has reloaded from the
				// server.
				Controller.Rebuild(true);
   
            }
            catch (Exception e)
            {
				// A failure is logged and its message is shown in an alert. Execution still
				// continues to the re-render below, which then draws the Model as it stands.
				Utility.AddToTextLog("Refresh from sever failed: " + e.Message);
                this.InvokeOnMainThread(delegate {

						UIAlertView uiAlert = new UIAlertView("", e.Message, null, "OK", null);
						uiAlert.Show(this);

                });
            }

            this.InvokeOnMainThread(delegate
            {
                try
                {
                    // Errors from the re-render are only logged, so the overlay below is still
                    // hidden.
                    this.Rebuild();
                }
                catch(Exception e2)
                {
					Utility.AddToTextLog("Refresh from sever UI update failed: " + e2.Message);
                    
                }

                if(waitView != null)
				{
					waitView.Hidden = true;
                	waitView.StopAnimating();
				}
            });
			
            // The flag is cleared once the UI work has been queued, which may be before that work
            // has run.
            isUpdateRunning = false;              
        }
        #endregion

        private void FollowClicked(object sender, EventArgs e)
        {
            // The own-profile case shows three translated lines joined by newlines. For another
            // account, the follow request runs on a worker thread because SendFollow blocks on the
            // network.
            if(BLService.login.AccountID == Controller.AccountID)
            {
				string strInfo = Translations.MSG("profile_powerlike_info1") + "\n" + Translations.MSG("profile_powerlike_info2") + "\n" + Translations.MSG("profile_powerlike_info3");
				UIAlertView uiAlert = new UIAlertView("", strInfo, null, "OK", null);
				uiAlert.Show(this);
            }
            else
            {
            	Thread thSendVote = new Thread(this.SendFollow);
            	thSendVote.Start();
			}
        }

        /// <summary>
        /// Runs on the thread started by Rebuild. The 85 by 85 request matches photoView's frame.
        /// The image is fetched off the UI thread and applied inside InvokeOnMainThread.
        /// </summary>
        private void UpdateProfileImage()
        {
            if (Model.Profile == null)
                return;

			bool gotImage = false;

			#region RESPONSE METHOD
			UIImage img = Helper.GetProfilePic_cache(Model.Profile.AccountID, Model.Profile.PhotoName, 85, 85, out gotImage);
			this.InvokeOnMainThread (delegate {
				// Without an image the placeholder is shown. The fade value passed is 0.5 when an
				// image was obtained and 0.1 otherwise.
				if(gotImage)
				{
					photoView.Image = img;
				}
				else
				{
					photoView.Image = UIImage.FromFile("Images/profile_unknown.png");
				}
				photoView.ContentMode = UIViewContentMode.ScaleAspectFill;
				photoView.Alpha = 1f;
				photoView.AnimateAlpha (0f, 1f, (gotImage?0.5f:0.1f));
			});
			#endregion
		}
		
        /// <summary>
        /// Runs on a worker thread started by a thumbnail tap, with the tapped Photo as param. The
        /// route is "carousel/all/", then the contest id and photo id, then "/0/0". For example,
        /// contest 42 and photo 9 give "carousel/all/42/9/0/0".
        /// </summary>
        public void OpenPhoto(object param)
        {
            if (param == null)
                return;
			
			if(openingPhoto) // ignore multiple taps on the image
				return;
			
			openingPhoto = true;
            Photo p = (Photo)param;
			// A fully loaded contest opens at once. Otherwise EnsureContest is called first behind
			// the wait overlay.
			if(BLService.IsContestLoadedCompletely(p.ContestID))
			{
				String url;
			    url = "carousel/all/" + p.ContestID + "/" + p.ID + "/0/" + 0;
			    this.Navigate(url);
			}
			else
			{
	            this.InvokeOnMainThread(delegate
	            {
	                if(waitView != null)
	                {
	                    waitView.Hidden = false;
	                    waitView.StartAnimating();
	                }
	            });
				
				// An empty result means success and leads to navigation. Any other text, including
				// the translated connection error put in place of an exception, is shown in an
				// alert instead.
				string ret = "";
				try
				{
					ret = BLService.EnsureContest(p.ContestID, PhotoListType.New, p.ID, 0);
				}
				catch(Exception e)
				{
					Utility.AddToTextLog("EnsureContest failed: " + e.Message);
					ret = Translations.MSG("connection_error");
				}


				this.InvokeOnMainThread(delegate {
					if(waitView != null)
	                {
	                    waitView.Hidden = true;
	                    waitView.StopAnimating();
	                }
	                if(ret != "")
	                {
	                    UIAlertView alert = new UIAlertView("",
	                                                        ret,
	                                                        null,
	                                                        "OK",
	                                                        null);
	                    alert.Show(this);
	                }
	                else
	                {
	                    string url = "carousel/all/" + p.ContestID + "/" + p.ID + "/0/" + 0;
				    this.Navigate(url);
	                }
				});
			}
            // The flag is cleared once the UI delegate has been queued, which may be before it has
            // navigated.
            openingPhoto = false;
        }
        
        /// <summary>
        /// Runs on a worker thread from FollowClicked. It sends the opposite of the current follow
        /// state, shows any non-empty reply text, and rebuilds the controller and the screen so the
        /// button reflects the new state.
        /// </summary>
        public void SendFollow()
        {
            this.InvokeOnMainThread(delegate {
                try
                {
                    if(waitView != null)
					{
						waitView.Hidden = false;	
                    	waitView.StartAnimating();
					}
                }
                catch(Exception e)
                {
					Utility.AddToTextLog("SendFollow 1: " + e.Message);
                }
            });
 
            string ret = "";
            try
            {
                ret = BLService.SendFollow(Controller.AccountID, BLService.login.AccountID, 0, !Model.ImFollowing);
            }
            catch(Exception e)
            {
                // After an exception ret stays empty, so the step below shows no second alert and
                // still re-renders.
                this.InvokeOnMainThread(delegate {
                    UIAlertView alert = new UIAlertView("",
                                                        Translations.MSG("connection_error"),
                                                        null,
                                                        "OK",
                                                        null);
                    alert.Show(this);
                });
				Utility.AddToTextLog("SendFollow failed: " + e.Message);
            }

            this.InvokeOnMainThread(delegate {
                try
                {
                    if(ret != "")
                    {
                        UIAlertView alert = new UIAlertView("",
                                                            ret,
                                                            null,
                                                            "OK",
                                                            null);
                        alert.Show(this);
                    }
					// The controller is rebuilt before the view, so Rebuild reads the updated
					// ImFollowing and counts from Model.
					Controller.Rebuild(false);
                    this.Rebuild();

                    if(waitView != null)
					{
						waitView.Hidden = true;
                    	waitView.StopAnimating();
					}
                }
                catch(Exception e)
                {
					// A failed UI update is logged with its stack trace and its message is shown
					// in an alert. In that case the hide-overlay step above is skipped.
					Utility.AddToTextLog("SendFollow 2: " + e.Message + "\n" + e.StackTrace);
                    UIAlertView alert = new UIAlertView("",
                                                        e.Message,
                                                        null,
                                                        "OK",
                                                        null);
                    alert.Show(this);
                }

            });
        }

		public void HandleSwipeLeft()
		{
		}
		
		public void HandleSwipeRight()
		{
		}

        #region Table view
        /// <summary>
        /// Adapter over the contest list that Model returns for the given list type, cast to
        /// List&lt;Contest&gt;. Each instance starts its own thumbnail worker in the constructor
        /// and stops it in Dispose, which is why RefreshTableView disposes the source it replaces.
        /// </summary>
        public class ProfileTableViewDataSource : BaseAdapter
		{
            private IContestListSet list;
            private ContestListType listType;
            private IMXView parent;

			/// <summary>
			/// GetView fills this queue for first load attempts. queue_retry takes thumbnails the
			/// cache returned nothing for. Both are keyed by the button, which lets GetView remove
			/// a button's pending request.
			/// </summary>
			private SingleItemQueue<ImageThreadParameters, ProfileThumbButton> queue = new SingleItemQueue<ImageThreadParameters,ProfileThumbButton>();
			private SingleItemQueue<ImageThreadParameters, ProfileThumbButton> queue_retry = new SingleItemQueue<ImageThreadParameters,ProfileThumbButton>();
			Thread thQueueWorker;
			/// <summary>
			/// The worker sets this to true when it starts and loops while it stays true. Dispose
			/// clears it so the loop ends on its next check.
			/// </summary>
			private bool runQueue = false;
			
			UIFont contestTitleFont = UIFont.FromName ("AvenirNextCnDemiBld.ttf", 17);
			UIFont contestTimeFont = UIFont.FromName ("AvenirNextCnDemiBld.ttf", 13);
			/// <summary>
			/// Static, so all data sources share one separator image, loaded by the first cell
			/// built.
			/// </summary>
			public static UIImage lineImage;

            public ProfileTableViewDataSource(IContestListSet list, ContestListType listType, IMXView parent)
            {
                this.list = list;
                this.listType = listType;
                this.parent = parent;
				
				thQueueWorker = new Thread(this.QueueWorker);
				thQueueWorker.Start();
            }
			
            /// <summary>
            /// Stops the worker by clearing runQueue, waiting 500 ms once, then aborting if it is
            /// still alive. Dispose is reached from RefreshTableView on the UI thread, so a worker
            /// blocked in AsycPhotoLoad waiting for the UI thread cannot finish during that sleep
            /// and is aborted.
            /// </summary>
            protected override void Dispose (bool disposing)
            {
				runQueue = false;
				base.Dispose (disposing);
				try
				{
					if(thQueueWorker != null)
					{
						if(thQueueWorker.IsAlive)
							Thread.Sleep(500);
						if(thQueueWorker.IsAlive)
							thQueueWorker.Abort();
						thQueueWorker = null;
					}
				}
				catch(Exception eDISPOSE)
				{
					Utility.AddToTextLog(eDISPOSE.Message + "\n" + eDISPOSE.StackTrace);
				}
            }

            public override int Count
            {
                get
                {
                    return ((List<Contest>)this.list.GetListByType(this.listType)).Count;
                }
            }

            /// <summary>
            /// Contests are read with list.GetPos in GetView instead of through this method.
            /// </summary>
            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override long GetItemId(int position)
            {
                // Out-of-range positions return 0; otherwise the contest's AccountID is the row
                // id.
                if(((List<Contest>)this.list.GetListByType(this.listType)).Count > position)
                {
                    return ((List<Contest>)this.list.GetListByType(this.listType))[position].AccountID;
                }
                return 0;
            }
			
			#region multithreaded thumb loader
			/// <summary>
			/// Polling loop: queued requests are served first, one per pass. When the queue is
			/// empty the loop sleeps 10 ms. After more than 100 empty passes (about one second
			/// idle), each further empty pass retries one item from queue_retry until it is empty,
			/// then the counter resets. A new request also resets the counter. Any exception ends
			/// the loop silently, and later thumbnails are then not loaded.
			/// </summary>
			private void QueueWorker()
			{
			    runQueue = true;
			    try
			    {
			        bool hideWait = false;
			        int retrycounter = 0;
			        while (runQueue)
			        {
			            if (queue.Count > 0)
			            {
			                retrycounter = 0;
			                ImageThreadParameters param = queue.Dequeue();
							
			                AsycPhotoLoad(param);
			                if(!hideWait)
			                {
								hideWait = true;
			                }
			            }
			            else
			            {
			                Thread.Sleep(10);
			                retrycounter++;
			                if(retrycounter > 100)
			                {
			                    if(queue_retry.Count>0)
			                    {
			                        ImageThreadParameters param = queue_retry.Dequeue();
			                        AsycPhotoLoad(param);
			                    }
			                    else
			                    {
			                        retrycounter=0;
			                    }
			                }
			            }
			        }
			    }
			    catch (Exception)
			    {
			    }
			}

			public class ImageThreadParameters
			{
			    public ProfileThumbButton view { get; set; }
			    public Photo photo { get; set; }
			    public int pos { get; set; }
			}
			#endregion
			
            /// <summary>
            /// convertView is dropped, so every call builds and fills a new cell. Returns null when
            /// no contest exists at the position.
            /// </summary>
            public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
			{
				Utility.AddToTextLog("GetCell");
				
                UIProfileTableCell cell = null;

				if(convertView != null) // cleanup
				{
					cell = new UIProfileTableCell(parent.Context);
					cell.Dispose();
					cell = null;
					convertView = null;
				}
				
                if(convertView == null)
                {
                    cell = new UIProfileTableCell (parent.Context);
                    cell.lbTitle1 = new UILabel();
					cell.lbTitle1.Frame = new RectangleF(0, 0, 0, 0);
					cell.lbTitle1.BackgroundColor = UIColor.Clear;
					cell.AddSubview (cell.lbTitle1);

					if(lineImage == null)
						lineImage = UIImage.FromFile("Images/contest_sep.png");
					cell.line = new UIImageView (lineImage);
					cell.line.frame = new RectangleF (0, 320, 0, 1);
					cell.AddSubview (cell.line);
                }
                else
                {
                    cell = (UIProfileTableCell)convertView;
                }
				
				float height = 150; // the height for one image

				// contest details
                Contest c = this.list.GetPos(this.listType, position);
                if (c == null)
                    return null;

                cell.c = c;

				cell.lbTitle1.Frame = new RectangleF(12, 10, 250, 0);
				
				// time
		        TimeSpan dif = c.EndTime - System.DateTime.Now;
		        String timeLeft = "   ";
		        if(dif.TotalSeconds < 0)
				{
					timeLeft += Translations.MSG("contests_endedtext");
				}
				else
				{
					timeLeft += Translations.MakeTimeLeftString(dif);
				}
		        String sTestContent = c.DisplayName;
		        String sTimeContent = timeLeft;
		        
		        SpannableString spannableContent = new SpannableString (sTestContent + sTimeContent);
				
		        // For example, "Sunset" with a time string of five characters gives a title span
		        // over 0 to 6 and a time span over 6 to 11.
		        spannableContent.SetSpan(
		            new CustomTextAppearanceSpan (contestTitleFont.typeface,contestTitleFont.size, Helper.DarkGrayTitleTextColor), 
		            0, sTestContent.Length, SpanTypes.InclusiveInclusive);
		        spannableContent.SetSpan(
		            new CustomTextAppearanceSpan (contestTimeFont.typeface,contestTimeFont.size, (dif.TotalSeconds<0?Helper.EndedContestTextColor:Helper.LightGrayTextColor)),
		            sTestContent.Length, (sTestContent+sTimeContent).Length, SpanTypes.InclusiveInclusive);

				// The title occupies y 10 to 57, so the first thumbnail row starts at y 62.
				cell.lbTitle1.Frame = new RectangleF (12, 10, 250, 47);
				cell.lbTitle1.Lines = 3;
				cell.lbTitle1.tv.TextFormatted = spannableContent;
				cell.lbTitle1.tv.SetLineSpacing(0.0f, UILabel.StandardSpacing);

			
				float buttonWidth = 150;
				float buttonHeight = 150;
				float bwPadding = 5;
				RectangleF lbRect = cell.lbTitle1.Frame;
				float y1 = lbRect.Bottom + 5;

				// Even indexes go in the left column at x 7.5, odd ones at x 162.5 (7.5 + 150 +
				// 5). Each odd index moves y1 down one 155-high row. For example, with three
				// photos they sit at (7.5, 62), (162.5, 62) and (7.5, 217).
				for (int i = 0; i < c.PhotoList.Count; i++)
				{
					ProfileThumbButton button;
					if (cell.list.Count >= i + 1)
					{
						button = cell.list[i];
					}
					else
					{
						button = new ProfileThumbButton();
						cell.list.Add (button);
						// The handler is attached once, when the button is created, and reads
						// ButtonPhoto at tap time through Tag and ExtraTag. A reused button
						// therefore opens whichever photo it currently shows.
						button.Btn.TouchUpInside += delegate(object s, EventArgs e) {
							UIButton thmp = ((UIButton)(s as Android.Widget.Button).Tag);
							Thread thSendVote = new Thread(((ProfileView)this.parent).OpenPhoto);
							thSendVote.Start((thmp.ExtraTag as ProfileThumbButton).ButtonPhoto);
                        };
						cell.AddSubview (button);
					}
					button.BackgroundColor = UIColor.Clear;
					button.Bg.Hidden = false;
					button.Btn.SetBackgroundImage (null, UIControlState.Normal);
					if (i % 2 == 0)
					{
						button.Init (new RectangleF (7.5f, y1, buttonWidth, buttonHeight), "#" + c.PhotoList[i].Ranking.ToString());
					}
					else
					{
						button.Init (new RectangleF (7.5f + buttonWidth + bwPadding, y1, buttonWidth, buttonHeight), "#" + c.PhotoList[i].Ranking.ToString());
						y1 += buttonHeight + bwPadding;
					}

					button.Gone = false;
					button.ButtonPhoto = c.PhotoList[i];
					// The thumbnail stays invisible until AsycPhotoLoad sets its image and fades
					// it in.
					button.Btn.Alpha = 0;
					queue.Enqueue (new ImageThreadParameters(){view = button, photo =  c.PhotoList[i], pos = i}, button);
				}
				{
					// Rows are the photo count divided by two, rounded up. For example, three
					// photos give two rows and a height of 57 + 5 + 2 × 155 = 372. The separator
					// line is placed at the bottom of that height.
					int rowcount = c.PhotoList.Count / 2 + (c.PhotoList.Count % 2 > 0 ? 1 : 0);
					height = cell.lbTitle1.Frame.Bottom + 5 + rowcount * (buttonHeight + bwPadding);

					cell.frame = new RectangleF (0, 0, 320, height);
					cell.line.Frame = new RectangleF (0, height - cell.line.ImageSize.Height, cell.Bounds.Width - 0, cell.line.ImageSize.Height);
					// Buttons beyond the current photo count lose their pending load and are
					// blanked, so a queued request cannot fill a button that no longer shows a
					// photo.
					for(int i = c.PhotoList.Count; i < cell.list.Count; i++)
					{
						ProfileThumbButton button = cell.list[i];
						queue.Remove(button);
						button.ButtonPhoto = null;
						button.BackgroundColor = UIColor.Clear;
						button.Bg.Hidden = true;
						button.Gone = true;
						button.Title.Text = "";
						button.Btn.SetBackgroundImage(null, UIControlState.Normal);
					}

					if (cell.LayoutParameters == null)
					{
						cell.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.FillParent, AbsListView.LayoutParams.WrapContent);
					}
					return cell;
				}
			}

			/// <summary>
			/// Called on the worker thread. It reads the 150-wide thumbnail through the cache,
			/// posts it to the UI thread and blocks on the event until the UI thread has applied
			/// it, so only one thumbnail is in flight at a time. A missing image goes to
			/// queue_retry; a missing view drops the request.
			/// </summary>
			public void AsycPhotoLoad(object p)
			{
			    if (p == null)
			        return;
			    ImageThreadParameters param = (ImageThreadParameters)p;
			    
			    Photo photo = param.photo;
			        
			    bool wasDownloaded;
			    UIImage photobitmap = Helper.GetThumbnail_cache(
			        Helper.GetThubCodeForWidth(150), photo.ContestID, photo.FileUID, photo.FileType, out wasDownloaded);

				if (photobitmap != null && param.view != null)
				{
					AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);
					((Activity)parent).RunOnUiThread(
						delegate {
							if (param.view != null)
							{
								ProfileThumbButton v1 = param.view;
								v1.Btn.SetBackgroundImage(photobitmap, UIControlState.Normal);
								v1.ContentMode = UIViewContentMode.Center;
								// A fade already in progress is cancelled so the new fade-in
								// starts from the new image instead of competing with the earlier
								// one.
								if (v1.Btn.Animation != null &&
									v1.Btn.Animation.HasStarted && !v1.Btn.Animation.HasEnded &&
									v1.Btn.Animation.GetType() == typeof(Android.Views.Animations.AlphaAnimation))
								{
									Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
									v1.Btn.Animation.Cancel();
								}
								v1.Btn.Alpha = 1;
								v1.Btn.AnimateAlpha(0,1,(wasDownloaded?0.5f:0.1f));
							}
							remoteCommandDoneEvent.Set ();
						});
					remoteCommandDoneEvent.WaitOne ();
				}
				else if (photobitmap == null && param.view != null)
				{
					queue_retry.Enqueue (param, param.view);
				}
			}
		}

        /// <summary>
        /// Row view for one contest. list holds its thumbnail buttons by photo index for reuse
        /// within the cell.
        /// </summary>
        public class UIProfileTableCell: UITableViewCell
        {
            public Contest c;
            public UIImageView cellBg;
            public UIImageView line;
            public UILabel lbTitle1;
            public UILabel lbPlace1;
            public UILabel lbPlace2;
            public UIButton cellButton;
            public List<ProfileThumbButton> list = new List<ProfileThumbButton>();

			public UIProfileTableCell(Context ctx) : base(ctx)
		    {
            }
			
			protected override void Dispose (bool disposing)
		    {
				base.Dispose (disposing);
			}
        }
        #endregion

        /// <summary>
        /// One photo tile: a framed background, a transparent button that receives the thumbnail
        /// image, and a rank label. Btn.ExtraTag points back to the tile so the tap handler can
        /// reach ButtonPhoto.
        /// </summary>
        public class ProfileThumbButton : UIView
        {
        	public UIButton Btn;
        	public UIImageView Bg;
        	public UILabel Title;
        	
        	public string Url { get; set; }
        	public Photo ButtonPhoto { get; set; }
        	
        	public ProfileThumbButton()
            {
                this.BackgroundColor = UIColor.Clear;

                Bg = new UIImageView(UIImage.FromFile("Images/thumb_bg.png"));
                this.AddSubview(Bg);

                Btn = UIButton.FromType(UIButtonType.Custom);
                this.AddSubview(Btn);
                Btn.ExtraTag = this;
                
                Title = new UILabel();
                Title.Font = renvaLor.Droid.UILib.UIFont.FromName("AvenirNextBld.ttf", 15 );
                Title.TextColor = UIColor.FromRGBA(1, 1, 1, 0.8f);
                Title.BackgroundColor = UIColor.Clear;
                this.AddSubview(Title);
            }
			
            public void Init(RectangleF rect, string title)
            {
                // For a 150 by 150 rect the background is (1, 1, 148, 148). The button is (12,
                // 7.25, 128, 129.25), and the title sits right-aligned along the button's bottom
                // 20 points, at y 116.5 with width 123.
                RectangleF exrect = new RectangleF(1, 1, rect.Width - 2, rect.Height - 2);
                Bg.Frame = exrect;

                exrect = new RectangleF(12, 7.25f, exrect.Width - 20, exrect.Height - 2 * 9.375f);
                Btn.Frame = exrect;
                	
            		Title.Frame = new RectangleF(exrect.X, exrect.Bottom - 20, exrect.Width - 5, 20);
            		Title.TextAlignment = UITextAlignment.Right;
            		Title.Text = title;

                this.Frame = rect;

                // The frame is set after the children, then layout is requested so the new
                // positions take effect.
                this.RequestLayout();
            }

        }
    }
}
