/*
 * Shows a profile's follow relationships in two tabs: followers when Controller.Mode is 0, and
 * accounts being followed when it is 1. It uses UIKit-style wrapper views hosted in an Android
 * activity. OnCreate builds the nav bar, background, wait view, tab buttons and table. Tab
 * switches, pull-to-refresh, follow taps and a resume with stale data all call Rebuild, which
 * stamps lastRefresh and swaps in a fresh FollowTableViewDataSource. That adapter fills rows from
 * the FollowList model and queues profile pictures for its own worker thread, which hands each
 * image back to the UI thread. Server refreshes and follow requests run on separate threads,
 * guarded by boolean flags, and post wait-view and list updates through InvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using MonoCross.Navigation;
using renvaLor.Controllers;
using renvaLor.Droid.UILib;
using System.Threading;
using Android.Widget;
using System.Threading;
using Android.Graphics;
using Android.Content.Res;
using Android.Text.Style;
using Android.Text;
using MonoCross.Droid;


namespace renvaLor.Droid.Views {
	/// <summary>
	/// Registered as a portrait-locked activity. Implementing the pull-to-refresh listener lets the
	/// table call back into onRefresh.
	/// </summary>
	[Android.App.Activity (Label = "Followers list", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FollowersView : renvaLor.Droid.UILib.UIViewActivity<FollowList, FollowsController>, PullToRefreshListView.OnRefreshListener  {

		/// <summary>
		/// Time of this view's last Rebuild, first set at construction. OnResume compares it with
		/// Controller.LastRebuild to decide whether the list must be rebuilt.
		/// </summary>
		DateTime lastRefresh = DateTime.Now;
        const float kRefreshViewHeight = 65;
        protected UIImageView PopupView;
        UIView baseView;
        protected UITableView TableView;
        EvdavanFullscreenWaitView waitView;
        /// <summary>
        /// Tab buttons: Menu1 selects Mode 0 (followers) and Menu2 selects Mode 1 (following).
        /// Their title colours mark the active tab.
        /// </summary>
        UIButton Menu1, Menu2;
		UILabel titleView;
      
        /// <summary>
        /// Set while RefreshDataFromServer runs, so a second pull gesture returns at once instead
        /// of starting an overlapping refresh.
        /// </summary>
        bool isUpdateRunning = false;
        /// <summary>
        /// Same guard for SendFollow: a tap while a follow request is in progress is ignored.
        /// </summary>
        bool sendingFollow;
 
        protected override void OnCreate(Android.OS.Bundle bundle) {
			base.OnCreate (bundle);

			this.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
			
			// SetNavBar returns the back button and hands out the title label through the out
			// parameter. The title stays empty until Rebuild writes the profile name into it.
			UIButton btBack = Helper.SetNavBar(NavBar, 
			                       "",
			                       Helper.NavarButtonIcons.prev,
				               out titleView);
			
			btBack.TouchUpInside += delegate(object s, EventArgs e) {
				this.OnBackPressed();
			};

			Helper.CalcThumbSizes(2);

			// All frames assume a 320-wide layout and start at y 44, directly below the nav bar.
			var backView = new UIImageView(new RectangleF(0, 44, 320, View.Frame.Height)) {
				Image = UIImage.FromFile("Images/contest_bg.png"),
				ContentMode = UIViewContentMode.ScaleToFill
			};
			this.View.AddSubview(backView);
			
			// The wait view is created here, under the menu and table that are added later. It is
			// raised above them at the end of OnCreate and again in OnResume.
			if (waitView == null) {
                 waitView = Helper.BuildWaitView(new RectangleF(0, 44, 320, View.Frame.Height));
                View.AddSubview(waitView);
            }	

			baseView = new UIView { Frame = new RectangleF(0, 44, 320, View.Frame.Height) } ;   
			View.AddSubview(baseView);
				
			if (waitView == null) {
                waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, View.Frame.Height));
                View.AddSubview(waitView);
            }
            // Fills the controller's model before RefreshTableView at the end of OnCreate builds
            // the first data source from it.
            Controller.Rebuild(true);
            
			//Menu
			UIImageView bg1 = new UIImageView(new RectangleF(0, 0, 320, 34));
			bg1.Image = UIImage.FromFile("Images/menu_white_bg.png");
			baseView.AddSubview(bg1);


			Menu1 = UIButton.FromType(UIButtonType.Custom);
			// The buttons are added to View, not baseView, so 44 is added to line them up with
			// baseView's offset. Menu1 covers x 0 to 160, the left half of the 34-high strip.
			Menu1.Frame = new RectangleF (bg1.Frame.X , 44 + bg1.Frame.Y, bg1.Frame.Width/2, bg1.Frame.Height);
			Menu1.BackgroundColor = UIColor.Clear;
			Menu1.SetTitle(Translations.MSG("follow_followers"), UIControlState.Normal);
			Menu1.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15);
			Menu1.SetTitleColor(Helper.FeedDarkTextColor, UIControlState.Normal);
			Menu1.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			this.View.AddSubview(Menu1);
			Menu1.UserInteractionEnabled = true;
			// Acts only when the mode actually changes. Mode must be set before Rebuild, because
			// RefreshTableView passes Controller.Mode into the new data source.
			Menu1.TouchUpInside += delegate(object sender, EventArgs e)
			{
				// user selected a menu item
				if (Controller.Mode != 0) {
					Controller.Mode = 0;
					Menu1.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
					Menu2.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
					
					Controller.Rebuild(false);
					this.Rebuild();
				}
			};
			
			
			Menu2 = UIButton.FromType(UIButtonType.Custom);
			// Starts at x 160, half of bg1's 320 width, so Menu2 fills the right half.
			Menu2.Frame = new RectangleF (bg1.Frame.Width/2, 44 + bg1.Frame.Y, bg1.Frame.Width/2, bg1.Frame.Height);
			Menu2.BackgroundColor = UIColor.Clear;
			Menu2.SetTitle(Translations.MSG("follow_following"), UIControlState.Normal);
			Menu2.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15);
			// These starting colours are replaced in OnResume, which recolours both tabs from the
			// controller's current Mode.
			Menu2.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
			Menu2.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			this.View.AddSubview(Menu2);
			Menu2.UserInteractionEnabled = true;
			Menu2.TouchUpInside += delegate(object sender, EventArgs e)
			{
				// user selected a menu item
				if (Controller.Mode != 1) {
					Controller.Mode = 1;
					Menu1.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
					Menu2.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
				
					Controller.Rebuild(false);
					this.Rebuild();
				}
			};
			
			// One-pixel divider at x 160, between the two tab halves.
			var vsep = new UIImageView(new RectangleF(160, 0, 1, 34)) { Image = UIImage.FromFile("Images/menu_white_sep.png") };
			baseView.AddSubview(vsep);
  
			TableView = new UITableView();

			TableView.BackgroundColor = UIColor.Clear;

            View.AddSubview(TableView);
            // Placed at y 78, which is 44 for the nav bar plus 34 for the tab strip.
            TableView.Frame = new RectangleF(0, 44+34, this.View.Frame.Width, UIView.ScreenH - 44);
			// Hooks the table's pull gesture to this activity's onRefresh.
			TableView.OnRefresh = this;

			var noisyV = new UIImageView(new RectangleF(0, 44, TableView.Frame.Width, TableView.Frame.Height-44)) { Image = UIImage.FromFile("Images/noisy_bg.png") };

            RefreshTableView();
         
			// Keeps the wait view above every view added after it.
			waitView.BringToFront();
        }
        public override void OnBackPressed(){
			base.OnBackPressed();
		}
		
		/// <summary>
		/// Clearing the data source disposes it, which stops its image worker thread and any follow
		/// thread before the activity is destroyed.
		/// </summary>
		protected override void OnDestroy()
		{
			if (TableView != null && TableView.DataSource != null && TableView.DataSource is FollowTableViewDataSource)
			{
				((FollowTableViewDataSource)TableView.DataSource).Clear();
				TableView.DataSource = null;
			}
			
			base.OnDestroy();
		}
		
		protected override void OnStop()
		{
			base.OnStop();
		}
		
		protected override void OnResume()
		{
			base.OnResume();
			// Later code dereferences both Controller and BLService.login, for example for the tab
			// mode and the own-account check in each row. Without them the app is restarted
			// instead.
			if (Controller == null || BLService.login == null)
			{
                Helper.RestartApp("FollowersView.OnResume");
				return;
			}
			
			View.BringSubviewToFront(waitView);
			
			if (Controller == null) return;
			
			// Two-step staleness check. First, if the service data changed after the controller
			// last rebuilt, the controller rebuilds. Then, if the controller's rebuild is newer
			// than this view's lastRefresh, the table and title are rebuilt. The second check also
			// catches a controller rebuilt elsewhere while this activity was paused.
			if (Controller.LastRebuild < BLService.LastUpdated)
                Controller.Rebuild(true);
		
			if (lastRefresh < Controller.LastRebuild)
				this.Rebuild();

            // Mode lives on the controller and can outlast this activity, so the tab colours are
            // re-derived from it on each resume.
            if (Controller.Mode == 0)
            {
                Menu1.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
                Menu2.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
            }
            else
            {
                Menu1.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
                Menu2.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
            }
		}
		
		public override void Render()
		{
			
		}
        
        /// <summary>
        /// Touches views, so it must run on the UI thread. The background paths call it only
        /// through InvokeOnMainThread. It sets the title to the profile's display name in upper
        /// case.
        /// </summary>
        public void Rebuild(){
                lastRefresh = DateTime.Now;
            RefreshTableView();

				titleView.SetText(Model.Profile.DisplayName.ToUpper());
        }
        
        private void RefreshTableView()
        {
            // A new data source is made on every refresh. Each one starts its own image worker
            // thread in its constructor, so the previous one is cleared and disposed first.
            if (TableView.DataSource != null && TableView.DataSource is FollowTableViewDataSource)
                ((FollowTableViewDataSource)TableView.DataSource).Clear();
            // The new adapter captures the current Mode; a later tab change needs another refresh
            // to take effect.
            TableView.DataSource =  new FollowTableViewDataSource(Controller.Mode, Model, this);
            TableView.ReloadData();
            // Ends any pull-to-refresh indicator, whether or not a pull triggered this refresh.
            TableView.OnRefreshComplete();
        }

		/// <summary>
		/// Pull-to-refresh callback. The refresh work runs on a new thread so the UI thread is not
		/// blocked while the controller rebuilds.
		/// </summary>
		public void onRefresh() {
			CheckForTableRefresh();
		}
		
        private void CheckForTableRefresh()
        {
            th1 = new Thread(RefreshDataFromServer);
            th1.Start();
        }
        
        /// <summary>
        /// Runs on a worker thread. It shows the wait view on the UI thread, rebuilds the
        /// controller here, then rebuilds the list and hides the wait view on the UI thread.
        /// Failures are only logged. Even if the controller rebuild throws, the UI step still runs
        /// and the wait view is hidden.
        /// </summary>
        public void RefreshDataFromServer(){
            if (isUpdateRunning) return;
            isUpdateRunning = true;
            InvokeOnMainThread(() => {
                try {
                    if (waitView != null) { waitView.Hidden = false; waitView.StartAnimating(); }
                }catch(Exception ex)
                {
                    Utility.AddToTextLog("Wait initlaization: " + ex.Message);
                }
            });
            
            try {
                Controller.Rebuild(true);
            }catch(Exception ex) {
                Utility.AddToTextLog("Refresh from sever failed: " + ex.Message);
            }
            InvokeOnMainThread(() => {
				try {
					this.Rebuild();					
                }catch(Exception ex){
                    Utility.AddToTextLog("Refresh from sever UI update failed: " + ex.Message);
                }
				
                if (waitView != null) { waitView.Hidden = true; waitView.StopAnimating(); }
            });
            
            isUpdateRunning = false;
        }
        
        /// <summary>
        /// Runs on the thread started by FollowClicked. param is an int array of {account id,
        /// follow flag}; a flag of 1 sends a follow and 0 an unfollow. For example, tapping
        /// "follow" on a row with follower id 42 in Mode 0 arrives here as {42, 1}.
        /// </summary>
        public void SendFollow(object param) {
            if (sendingFollow) return;
            sendingFollow = true;

            int[] p = (int[])param;
            
            InvokeOnMainThread(() => {
                try {
                    if (waitView != null) { waitView.Hidden = false; waitView.StartAnimating(); }
                }catch(Exception e)
                {
                    Utility.AddToTextLog("SendFollow 1: " + e.Message);
                }
            });
            
			// Starts empty, so a request that throws shows no alert. Any non-empty text returned
			// by the service is shown to the user as an alert.
			string ret = "";
            try {
                ret = BLService.SendFollow(p[0], BLService.login.AccountID, Controller.AccountID, p[1] == 1);
            }
            catch(Exception e) {
                Utility.AddToTextLog("SendFollow failed: " + e.Message);
            }
            
            InvokeOnMainThread(() => {
				try {
					if (ret != "") {
						var alert = new UIAlertView("", ret, null, "OK", null);
						alert.Show(this);
					}

					// Rebuilds controller and view after the request so each row's follow button
					// reflects the new state.
					Controller.Rebuild(false);
	                this.Rebuild();					
                    if (waitView != null) { waitView.Hidden = true; waitView.StopAnimating(); }
				}
				catch(Exception e) {
                    Utility.AddToTextLog("SendFollow 2: " + e.Message + "\n" + e.StackTrace);
                }
            });
            sendingFollow = false;
        }

		/// <summary>
		/// Row view. c holds the row's Follow and follow holds the action its button offers: 1 for
		/// follow, 0 for unfollow. Both are read by the click handlers through ExtraTag.
		/// </summary>
		public class UIFollowTableCell : UITableViewCell {
			public Follow c;
            public UIImageView cellFace;
            public UIButton cellButtonFace;
            public UIImageView cellFrame;
            public UIButton cellFollowBtn;
			public UILabel lbTitle1;
            public int follow;
            
			public UIFollowTableCell(Android.Content.Context ctx) : base(ctx)
			{
			}
            
            protected override void Dispose(bool disposing)
            {
                cellFace = null;
                cellFrame = null;
                lbTitle1 = null;
                base.Dispose(disposing);
            }            
		}

		/// <summary>
		/// List adapter for one mode. Each instance starts a worker thread in its constructor that
		/// loads profile pictures, and Dispose stops that thread. A new instance is made on every
		/// refresh.
		/// </summary>
		public class FollowTableViewDataSource : Android.Widget.BaseAdapter
    	{
			FollowList model;
			IMXView parent;
			
			UIFont TitleFont;
			UIFont AuthorFont; 
			
			public int Mode;

            /// <summary>
            /// Image scale factor: 2 on retina screens, otherwise 1. Requested pictures are 50*m
            /// pixels square, so 100 by 100 on retina.
            /// </summary>
            int m = (Helper.IsRetina ? 2 : 1);
			
			public FollowTableViewDataSource (int mode, FollowList model, IMXView parent)
			{
				// load up our fonts
				
				TitleFont = UIFont.FromName("AvenirNextCnDemiBld.ttf", 17);
				
				
				AuthorFont = UIFont.FromName("AvenirNextCnDemiBld.ttf", 14);
				
				this.model = model;
				this.parent = parent;
				this.Mode = mode;

				thQueueWorker = new Thread(QueueWorker);
				thQueueWorker.Start();
            }
			
			/// <summary>
			/// Empties the static cells list, which every instance shares, then disposes this
			/// adapter, which also stops its worker thread.
			/// </summary>
			public void Clear() 
			{ 
				cells.Clear();
				Dispose(true);
			}
			
			/// <summary>
			/// queue holds picture requests for rows being shown, plus the one-time prefetch.
			/// queue_retry holds requests whose picture came back null. The second Enqueue argument
			/// is the target view, or null for prefetch entries.
			/// </summary>
			SingleItemQueue<ImageThreadParameters, UIImageView> queue = new SingleItemQueue<ImageThreadParameters, UIImageView>();
			SingleItemQueue<ImageThreadParameters, UIImageView> queue_retry = new SingleItemQueue<ImageThreadParameters, UIImageView>();
			Thread thQueueWorker;
			bool runQueue;
			
			private System.Threading.Thread th;
			
			/// <summary>
			/// Clearing runQueue tells QueueWorker to leave its loop. If the worker is still alive
			/// it gets one 500 ms grace period before it is aborted. Any running follow thread is
			/// aborted too.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				runQueue = false;
				parent = null;
				model = null;
				
				base.Dispose (disposing);
				
				try
				{
					if (thQueueWorker != null)
					{
						if (thQueueWorker.IsAlive) Thread.Sleep(500);
						if (thQueueWorker.IsAlive) thQueueWorker.Abort();
						thQueueWorker = null;
					}
				}
				catch(Exception ex)
				{
					Utility.AddToTextLog(ex.Message + "\n" + ex.StackTrace);	
				}
				
				if (th != null && th.IsAlive)
				{
					try
					{
						th.Abort();
						th = null;
					}
					catch {}
				}
			}


            // Customize the number of rows in the table view
            public override int Count {
                get {
                    return model.Count; 
                }
            }

			
			/// <summary>
			/// Rows carry no Java item object. GetItemId returns the row's follower account id, or
			/// 0 for an out-of-range position, in either mode.
			/// </summary>
			public override Java.Lang.Object GetItem (int position)
			{
				return null;
			}
			
			public override long GetItemId (int position)
			{
			
				if (model.Count > position)
					return model[position].FollowerAccountID;
					
				return 0;
				
			}
			
	        /// <summary>
	        /// Polls the queues until runQueue is cleared. When a request is waiting, it resets the
	        /// idle counter and loads it; each load blocks until the UI thread has applied the
	        /// picture. When idle, it sleeps 10 ms per pass. After more than 100 idle passes,
	        /// roughly one second, it takes one retry entry per pass until queue_retry is empty,
	        /// then resets the counter. Any exception ends the loop silently.
	        /// </summary>
	        private void QueueWorker()
	        {
				runQueue = true;
	 			try
	 			{
					int imagesEnqueued = 0;
					int notWorkingCount = 0;
					
					while (runQueue) 
					{
						if (queue.Count > 0)
						{
							notWorkingCount = 0;
							ImageThreadParameters p = queue.Dequeue();
							AsycPhotoLoad(p);
							// Runs once per adapter, after the first picture. It enqueues
							// view-less requests for both pictures of positions 100 down to 1,
							// which only warm the picture cache. For example, with 30 rows,
							// positions 29 to 1 add 58 requests. Position 0 is never prefetched.
							if (imagesEnqueued == 0)
							{
								imagesEnqueued = 1;
								int endMargin = 100;
								for (int i=endMargin; i>0; i--)
								{
									if (i < model.Count)
									{
										var f = model[i];
										
										queue.Enqueue(new ImageThreadParameters()
										{
				                              view = null,
				                              accountID = f.TargetAccountID,
				                              photoName =  f.TargetPhotoName,
				                              pos = i,
				                              width = (50 * m),
				                              height = (50 * m)
				                          }, null);

				                          queue.Enqueue(new ImageThreadParameters()
				                          {
				                              view = null,
				                              accountID = f.FollowerAccountID,
				                              photoName =  f.FollowerPhotoName,
				                              pos = i,
				                              width = (50 * m),
				                              height = (50 * m)
				                          }, null);	
						          	}
								}
							}
						}
						else
						{
							Thread.Sleep(10);
							notWorkingCount++;
							if (notWorkingCount > 100)
							{
								if (queue_retry.Count > 0)
								{
									ImageThreadParameters p = queue_retry.Dequeue();
									AsycPhotoLoad(p);
								}
								else
								{
									notWorkingCount = 0;
								}
							}
						}
					}
				} catch(Exception) {}
	 		}

            /// <summary>
            /// The sender is the Android Button whose Tag is the UIButton wrapper; that wrapper's
            /// ExtraTag is the cell set in GetView. A cell without a Follow opens the user's own
            /// profile. Otherwise Mode 0 opens the follower's profile and Mode 1 the target's.
            /// </summary>
            protected void FaceClicked(object s, EventArgs e){
                Utility.AddToTextLog("Face clicked");
                Follow f = ((UIFollowTableCell)((UIButton)((Button)s).Tag).ExtraTag).c;
                string nparam = "";
                if (f == null)
                    nparam = "profile/" + BLService.login.AccountID;
				else if (Mode == 0)
                    nparam = "profile/" + f.FollowerAccountID;
                else
                    nparam = "profile/" + f.TargetAccountID;
                
                parent.Navigate(nparam);
            }
			
			/// <summary>
			/// Starts SendFollow on a new thread with the account picked by mode and the cell's
			/// follow flag. The thread is kept in th so Dispose can abort it.
			/// </summary>
			private void FollowClicked(object sender, EventArgs e)
			{
				th = new Thread(((FollowersView)parent).SendFollow);
				Follow f = ((UIFollowTableCell)((UIButton)((Button)sender).Tag).ExtraTag).c;
				th.Start(new int[]{((Mode == 0) ? f.FollowerAccountID : f.TargetAccountID), ((UIFollowTableCell)((UIButton)((Button)sender).Tag).ExtraTag).follow});
			}
        
        	/// <summary>
        	/// Reuses convertView when given. Otherwise it builds a 70-high row with a 50x50
        	/// picture at (21,10), a frame overlay whose z of 101 sits above the picture's 100, and
        	/// a transparent button over the same area for taps. Handlers are removed before being
        	/// added, so a recycled cell never carries duplicate handlers.
        	/// </summary>
        	public override Android.Views.View GetView (int position, Android.Views.View convertView, Android.Views.ViewGroup parent) 
			{
				UIFollowTableCell cell = null;
				                
                if (convertView == null) {
					cell = new UIFollowTableCell(parent.Context);				   
					cell.frame = new RectangleF(0, 0, 320, 70);
					
					//title
				    cell.lbTitle1 = new UILabel();
            	    cell.lbTitle1.BackgroundColor = UIColor.Clear;	
            	    cell.AddSubview(cell.lbTitle1);

				    //image
				    cell.cellFace = new UIImageView();
				    cell.cellFace.Frame = new RectangleF(21, 10, 50, 50);
				    cell.cellFace.Layer.ZPosition = 100;
				    cell.AddSubview(cell.cellFace);

                    //image button                    
					cell.cellButtonFace = UIButton.FromType(UIButtonType.Custom);
					cell.cellButtonFace.Frame = new RectangleF(21, 10, 50, 50);
					cell.AddSubview(cell.cellButtonFace);
					
					//image frame gfx
                    cell.cellFrame = new UIImageView();
                    cell.cellFrame.Frame = new RectangleF(21, 10, 50, 50);
                    cell.cellFrame.Image = UIImage.FromFile("Images/profileframe.png");
                    cell.cellFrame.Layer.ZPosition = 101;
                    cell.AddSubview(cell.cellFrame);

				    //follow
					cell.cellFollowBtn = UIButton.FromType(UIButtonType.Custom);
					cell.cellFollowBtn.Font = UIFont.FromName("AvenirNextCnBld.ttf", 12);
					cell.cellFollowBtn.TitleEdgeInsets = new UIEdgeInsets(1,0,0,0); 					
					cell.AddSubview(cell.cellFollowBtn);
                }
                else
                    cell = (UIFollowTableCell)convertView;

				cell.cellButtonFace.TouchUpInside -= FaceClicked;
		        cell.cellButtonFace.TouchUpInside += FaceClicked;
				
                // An out-of-range position returns null, after the face handler is already
                // attached.
                if (position < 0 || position >= model.Count)
                    return null;

				// Links both buttons back to the cell so FaceClicked and FollowClicked can read
				// its Follow and follow flag.
				cell.cellButtonFace.ExtraTag = cell;
				cell.cellFollowBtn.ExtraTag = cell;
				var follow = model[position];
				cell.c = follow;
				
				// Recycled cells still show the previous row's picture, so the placeholder is set
				// before the queued load replaces it.
				cell.cellFace.Image = UIImage.FromFile("Images/noprofile.png");
				cell.cellFace.Alpha = 1;

				String text = "";
	                        
				if (Mode == 0)
				{
					queue.Enqueue(new ImageThreadParameters()
                                                  {
                                                      view = cell.cellFace,
                                                      accountID = follow.FollowerAccountID,
                                                      photoName =  follow.FollowerPhotoName,
                                                      pos = position,
                                                      width = (50 * m),
                                                      height = (50 * m)
                                                  }, 
                                   cell.cellFace);

                    text = follow.FollowerDisplayName;
                    cell.cellFollowBtn.Hidden = false;

                    // The follow button appears only for public accounts. It offers "unfollow"
                    // with flag 0 when already following, otherwise "follow" with flag 1. It is
                    // placed at x = row width - 100, so 220 in a 320 row.
                    if (follow.FollowerIsPublic > 0)
                    {
                        if (follow.ImFollowingFollower > 0)
                        {
                            cell.cellFollowBtn.SetTitle(Translations.MSG("profile_unfollow"), UIControlState.Normal);
                            cell.cellFollowBtn.SetBackgroundImage(UIImage.FromBundle("Images/contest_detailsbtn.png"), UIControlState.Normal);
                            cell.cellFollowBtn.SetTitleColor(Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
                            cell.cellFollowBtn.Frame = new RectangleF(cell.frame.Width - 100, 10, 90, 32);
                            cell.follow = 0;
                        }
                        else 
                        {
                            cell.cellFollowBtn.SetTitle(Translations.MSG("profile_follow"), UIControlState.Normal);
                            cell.cellFollowBtn.SetBackgroundImage(UIImage.FromBundle("Images/photo_votebtn.png"), UIControlState.Normal);
                            cell.cellFollowBtn.SetTitleColor(UIColor.White, UIControlState.Normal);
                            cell.cellFollowBtn.Frame = new RectangleF(cell.frame.Width - 100, 10, 90, 32);
                            cell.follow = 1;
                        }
                    }
                    else
                        cell.cellFollowBtn.Hidden = true;

                    // A user cannot follow themselves, so the button is hidden on their own row.
                    if (follow.FollowerAccountID == BLService.login.AccountID)
                        cell.cellFollowBtn.Hidden = true;
                }
                else
                {
                	// Mirrors the Mode 0 branch, using the target's fields instead of the
                	// follower's.
                	queue.Enqueue(new ImageThreadParameters()
                                                  {
                                                      view = cell.cellFace,
                                                      accountID = follow.TargetAccountID,
                                                      photoName =  follow.TargetPhotoName,
                                                      pos = position,
                                                      width = (50 * m),
                                                      height = (50 * m)
                                                  }, 
                                   cell.cellFace);
                                  
                    text = follow.TargetDisplayName;
                    cell.cellFollowBtn.Hidden = false;

                    if (follow.TargetIsPublic > 0)
                    {
                        if (follow.ImFollowingTarget > 0)
                        {
                            cell.cellFollowBtn.SetTitle(Translations.MSG("profile_unfollow"), UIControlState.Normal);
                            cell.cellFollowBtn.SetBackgroundImage(UIImage.FromBundle("Images/contest_detailsbtn.png"), UIControlState.Normal);
                            cell.cellFollowBtn.SetTitleColor(Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
                            cell.cellFollowBtn.Frame = new RectangleF(cell.frame.Width - 100, 10, 90, 32);
                            cell.follow = 0;
                        }
                        else
                        {
                            cell.cellFollowBtn.SetTitle(Translations.MSG("profile_follow"), UIControlState.Normal);
                            cell.cellFollowBtn.SetBackgroundImage(UIImage.FromBundle("Images/photo_votebtn.png"), UIControlState.Normal);
                            cell.cellFollowBtn.SetTitleColor(UIColor.White, UIControlState.Normal);
                            cell.cellFollowBtn.Frame = new RectangleF(cell.frame.Width - 100, 10, 90, 32);
                            cell.follow = 1;
                        }
                    }
                    else
                        cell.cellFollowBtn.Hidden = true;

                    if (follow.TargetAccountID == BLService.login.AccountID)
                        cell.cellFollowBtn.Hidden = true;
                }

				cell.cellFollowBtn.TouchUpInside -= FollowClicked;
		        cell.cellFollowBtn.TouchUpInside += FollowClicked;

                // Despite its name, this is the title's x offset, which leaves room for the
                // 50-wide picture that starts at x 21.
                int y = 85;
                cell.lbTitle1.Frame = new RectangleF(y, 20, 170, 30);

                // Styles the whole display name with the title font and dark gray colour through a
                // single span covering index 0 to text.Length.
                Android.Text.SpannableString split = new Android.Text.SpannableString(text);
                split.SetSpan(new CustomTextAppearanceSpan(TitleFont.typeface, TitleFont.size, Helper.DarkGrayTitleTextColor), 0, text.Length, SpanTypes.InclusiveInclusive);
                
                cell.lbTitle1.tv.TextFormatted = split;
                cell.lbTitle1.tv.SetLineSpacing(0, UILabel.StandardSpacing);

				return cell;
	        }
			
            public static List<UIFollowTableCell> cells = new List<UIFollowTableCell>();


			/// <summary>
			/// Called on the worker thread. A named photo is fetched through the picture cache; if
			/// both an image and a view exist, it is applied on the UI thread while the worker
			/// waits on the event. This keeps images applied one at a time, in queue order. A null
			/// image for a real view goes to queue_retry. A prefetch entry with no view only fills
			/// the cache.
			/// </summary>
			public void AsycPhotoLoad(Object p){
				if (p == null) return;
				ImageThreadParameters param = (ImageThreadParameters)p;

				if (param.photoName != "") {
					bool wasDownloaded;
					
					// Downloading from server
					UIImage img = Helper.GetProfilePic_cache(param.accountID, param.photoName, (int)param.width, (int)param.height, out wasDownloaded);
					if (img != null && param.view != null) {
						AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);
					  	((Android.App.Activity)parent).RunOnUiThread(
					            delegate
					            {
				                    if (param.view != null)
				                    {
										var view = param.view;
									
						            	view.Image = img;
						            	view.ContentMode = UIViewContentMode.ScaleAspectFill;											
										
										//kill previous animation if any
										if (view.Animation != null && view.Animation.HasStarted && !view.Animation.HasEnded && view.Animation.GetType() == typeof(Android.Views.Animations.AlphaAnimation)) 
										{
											Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
											view.Animation.Cancel();
										}
									
						            	// A fresh download fades in with a duration of 0.5, a
						            	// cached image with 0.1.
						            	view.AnimateAlpha(0, 1, wasDownloaded ? 0.5f : 0.1f);	
				                    }	                            
				                    remoteCommandDoneEvent.Set();
					            });
				    	remoteCommandDoneEvent.WaitOne();
					} else if (img == null && param.view != null) {
						queue_retry.Enqueue(param, param.view);
					}
				}
				else 
				{ //Using Generic picture
					// An empty photo name means the account has no picture. The placeholder is
					// shown at full alpha without a fade, and the worker again waits until the UI
					// thread has applied it.
					AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);
				  	((Android.App.Activity)parent).RunOnUiThread(
				            delegate
				            {
								if (param.view != null) {
									var view = param.view;
									
					            	view.Image = UIImage.FromFile("Images/noprofile.png");
									//kill previous animation if any
								
									if (view.Animation != null && view.Animation.HasStarted && !view.Animation.HasEnded && view.Animation.GetType() == typeof(Android.Views.Animations.AlphaAnimation)) 
									{
										Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
										view.Animation.Cancel();
									}
									
					            	view.Alpha = 1;
					            	view.ContentMode = UIViewContentMode.ScaleToFill;
								}
		                        remoteCommandDoneEvent.Set();
				            });
		            remoteCommandDoneEvent.WaitOne();
				}
			}

			/// <summary>
			/// One picture request. A null view marks a cache-only prefetch. Width and height are
			/// the requested pixel size, 50*m.
			/// </summary>
			public class ImageThreadParameters
			{
				public UIImageView view { get; set; }
				public int accountID { get; set; }
				public string photoName { get; set; }
				public int pos { get; set; }
				public float width { get; set; }
				public float height { get; set; }
			}
		}
	}
}
