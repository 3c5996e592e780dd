/*
 * Shows the accounts that liked a photo or comment as a scrolling list, each row a profile
 * thumbnail with the person's name and how long ago they liked it. The activity builds its views
 * once, then wraps the model in a fresh adapter whenever the controller rebuilds or a
 * pull-to-refresh finishes. Pull-to-refresh runs the server call on a background thread and
 * returns to the UI thread to show the wait spinner, any message and the new rows. Each adapter
 * owns a worker thread that loads thumbnails from a queue and is stopped through Clear when the
 * adapter is replaced or the activity is destroyed.
 */
using System;
using MonoCross.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Drawing;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using renvaLor.Controllers;
using renvaLor.Droid.UILib;

namespace renvaLor.Droid.Views
{
    [Activity(Label = "Likes list", ScreenOrientation = ScreenOrientation.Portrait)]
	public class LikesListView : UIViewActivity<LikesList, LikesController>, PullToRefreshListView.OnRefreshListener
    {
		const float kRefreshViewHeight = 65;
		
		protected UIImageView	 PopupView = null;
		
		private UIView baseView;
		protected UITableView TableView;

        private EvdavanFullscreenWaitView waitView;
        private bool isUpdateRunning = false;
		#region UIViewActivity
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.RequestedOrientation = ScreenOrientation.Portrait;

            // The returned button is the nav bar's back arrow; tapping it behaves like the
            // hardware back key.
            var Close = Helper.SetNavBar(NavBar, Translations.MSG("likes_title"), Helper.NavarButtonIcons.prev);
            Close.TouchUpInside += delegate
            {
                OnBackPressed();
            };
			Helper.CalcThumbSizes(2);

            UIImageView bgView = new UIImageView(new RectangleF(0, 44, 320, View.Frame.Height));
			bgView.Image = UIImage.FromFile("Images/contest_bg.png");
			bgView.ContentMode = UIViewContentMode.ScaleToFill;
			View.AddSubview(bgView);
		
            // The wait view is added before the base and table views, so OnCreate brings it to the
            // front at the end to cover them while loading.
            if (waitView == null)
            {
                waitView = Helper.BuildWaitView(new RectangleF(0, 44, 320, View.Frame.Height));
                View.AddSubview(waitView);
            }
			
			baseView = new UIView() { Frame = new RectangleF(0, 44, 320, View.Frame.Height) };
            View.AddSubview(baseView);

            if (waitView == null)
            {
                waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, View.Frame.Height));
                View.AddSubview(waitView);
            }

            TableView = new UITableView();
			View.AddSubview(TableView);
			// The table starts below the 44-unit nav bar and is shortened by the same amount so
			// its bottom edge stays on screen.
			TableView.Frame = new RectangleF(0, 44, View.Frame.Width, UIView.ScreenH - 44);
			// Registers this activity as the pull-to-refresh listener, so a pull reaches
			// onRefresh.
			TableView.OnRefresh = this;
			
			UIImageView bgImgView = new UIImageView(new RectangleF(0, 44, TableView.Frame.Width, TableView.Frame.Height-44));
			bgImgView.Image = UIImage.FromFile("Images/noisy_bg.png");

            RefreshTableView();

            // waitView === ON
            waitView.BringToFront();
        }
		
		public override void OnBackPressed ()
        {
            base.OnBackPressed();
        }
		
		protected override void OnDestroy()
		{
			if (TableView != null && TableView.DataSource != null && TableView.DataSource as LikesListView.LikesTableViewDataSource != null)
			{
				(TableView.DataSource as LikesListView.LikesTableViewDataSource).Clear();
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

			
            // Without a controller or a logged-in user the screen has no data to show, so the app
            // is restarted instead of rendering.
            if (Controller == null || BLService.login == null)
            {
                Helper.RestartApp("LikesListView.OnResume");
                return;
            }

            View.BringSubviewToFront(waitView);

            if (Controller == null)
                return;

            // Two timestamp checks: the controller is rebuilt only if the service has newer data
            // than its last rebuild, and the table is refreshed only if that rebuild is newer than
            // the last refresh. Example: resuming with BLService updated at 10:05 and LastRebuild
            // at 10:00 rebuilds, and Rebuild then moves lastRefresh past the new rebuild time, so
            // a second resume does nothing.
            if (Controller.LastRebuild < BLService.LastUpdated)
            {
                Controller.Rebuild();
            }
            if (lastRefresh < Controller.LastRebuild)
            {
                Rebuild();
            }
        }
		
		public override void Render()
        {
        }
		
		/// <summary>
		/// Rebuilds the controller's model on the calling thread, then swaps in a new adapter and
		/// records the refresh time on the UI thread; OnResume compares lastRefresh with the
		/// controller's rebuild time to decide whether to call this.
		/// </summary>
		public void Rebuild()
		{
			Controller.Rebuild();
			InvokeOnMainThread(() =>{
				RefreshTableView();
				lastRefresh = DateTime.Now;
			});
		}
		#endregion


		/// <summary>
		/// Replaces the adapter rather than updating it: the new one reads the current Model, and
		/// the old one is cleared only after the table holds the new one, which stops its thumbnail
		/// worker thread. OnRefreshComplete ends any pull-to-refresh animation.
		/// </summary>
		private void RefreshTableView()
		{
            Helper.CalcThumbSizes(2);
			TableView.BackgroundColor = UIColor.Clear;
			var oldSource = TableView.DataSource as LikesListView.LikesTableViewDataSource;
			TableView.DataSource = new LikesTableViewDataSource(Model, this);
			if (oldSource != null)
				oldSource.Clear();
			TableView.ReloadData();
			TableView.OnRefreshComplete();
        }
		
		/// <summary>
		/// Callback from the pull-to-refresh list; the work moves to a background thread so the
		/// server call does not block the UI.
		/// </summary>
		public void onRefresh()
		{
            CheckForTableRefresh();
		}
		
		/// <summary>
		/// Starts at construction time; Rebuild advances it each time the table is rebuilt.
		/// </summary>
		DateTime lastRefresh = DateTime.Now;
		#region Update
		private	void CheckForTableRefresh()
		{
			th1 = new Thread(new ThreadStart(RefreshTableDataFromServer));
			th1.Start();
		}

        public void RefreshTableDataFromServer()
        {
            // A pull that arrives while an earlier refresh is still in its server call is ignored.
            if (isUpdateRunning)
                return;
            isUpdateRunning = true;
            
			InvokeOnMainThread(() => { 
				try
                {
                    if (waitView != null)
                    {
                        waitView.Hidden = false;
                        waitView.StartAnimating();
                    }
                }
                catch (Exception exTime)
                {
                    Utility.AddToTextLog("RefreshTableDataFromServer 1: " + exTime.Message);
                }
            });

            // A non-empty LoadVotes result is shown to the user; an exception leaves it empty, so
            // the failure reaches only the log.
            string ret = "";
            try
            {
                ret = BLService.LoadVotes(Controller.PhotoID, Controller.CommentID);
            }
            catch (Exception ex)
            {
                Utility.AddToTextLog("RefreshTableDataFromServer failed: " + ex.Message);
            }

			InvokeOnMainThread(() => { 
				try
                {
                    // The wait view is hidden before the alert so it does not cover it, and the
                    // table is refreshed whether or not there was a message.
                    if (ret != "")
                    {
                        if (waitView != null)
                        {
                            waitView.Hidden = true;
                            waitView.StopAnimating();
                        }
                        UIAlertView f =new UIAlertView ("", ret, null, "OK", null);
                        f.Show (this);
                    }
                    TableView.OnRefreshComplete();
                    RefreshTableView();
                    if (waitView != null)
                    {
                        waitView.Hidden = true;
                        waitView.StopAnimating();
                    }
                }
                catch (Exception exTime)
                {
                    Utility.AddToTextLog("RefreshTableDataFromServer 2: " + exTime.Message + "\n" + exTime.StackTrace);
                }
            });
            // Cleared as soon as the UI work is posted, not when it has run.
            isUpdateRunning = false;
        }
		#endregion
		
		/// <summary>
		/// List adapter for the likes: Count and GetView read the model by position, and image
		/// loading for each visible row is handed to a background worker through queue. The
		/// constructor starts that worker; Clear stops it and drops the model and parent
		/// references.
		/// </summary>
		public class LikesTableViewDataSource : Android.Widget.BaseAdapter
		{
            private LikesList model;
            private MonoCross.Navigation.IMXView parent;
            private Thread thQueueWorker;
            private bool runQueue;
			/// <summary>
			/// Pixel multiplier for thumbnails: 2 on retina, so a 50-unit face is requested at 100
			/// by 100.
			/// </summary>
			private int m = Helper.IsRetina ? 2 : 1;

			private UIFont TitleFont;
			private UIFont AuthorFont;
			
            /// <summary>
            /// queue holds pending thumbnail loads, keyed by the target image view or null for
            /// prefetches; queue_retry holds loads whose image could not be fetched, retried by the
            /// worker once queue has been idle.
            /// </summary>
            private SingleItemQueue<ImageThreadParameters, UIImageView> queue = new SingleItemQueue<ImageThreadParameters, UIImageView>();
            private SingleItemQueue<ImageThreadParameters, UIImageView> queue_retry = new SingleItemQueue<ImageThreadParameters, UIImageView>();

            public LikesTableViewDataSource(LikesList model, MonoCross.Navigation.IMXView parent)
			{
				TitleFont = UIFont.FromName ("AvenirNextCnDemiBld.ttf", 17);
				AuthorFont = UIFont.FromName ("AvenirNextCnDemiBld.ttf", 14);
                
				this.model = model;
                this.parent = parent;
                thQueueWorker = new Thread(QueueWorker);
                thQueueWorker.Start(); 
            }
			
			public void Clear()
			{
				Dispose(true);
			}
			
			/// <summary>
			/// Stops the worker by clearing runQueue, gives it half a second to notice, then aborts
			/// it if it is still alive. Any exception from this is logged and not rethrown.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				runQueue = false;
				parent = null;
				model = null;
				
				base.Dispose(disposing);
				
				try{
				if (thQueueWorker != null)
                {
					if (thQueueWorker.IsAlive)
						Thread.Sleep(500);
					if (thQueueWorker.IsAlive)
						thQueueWorker.Abort();
					thQueueWorker = null;
				}
				}catch (Exception ex)
                {
                    Utility.AddToTextLog(ex.Message + "\n" + ex.StackTrace);
                }				
			}

			public override int Count
			{
				get { return model.Count; }
			}
			
			public override Java.Lang.Object GetItem (int position)
			{
				// Rows are built from the model directly in GetView, so no item object is exposed.
				return null;
			}

			public override long GetItemId (int position)
			{
				// Positions past the end of the model give id 0 instead of throwing.
				if (model.Count > position) {
					return model [position].AccountID;
				}
				return 0;
			}
			
			/// <summary>
			/// Runs on the adapter's thread until runQueue is false. Each pass takes one queued
			/// load; after the first load it also queues view-less prefetches for model positions
			/// 100 down to 1, so with 30 likes that is positions 29 to 1, caching pictures before
			/// those rows appear. When queue is empty it sleeps 10 ms per pass and, after more than
			/// 100 empty passes, loads one retry item per pass until queue_retry is empty. Any
			/// exception ends the loop silently.
			/// </summary>
			private void QueueWorker()
			{
				runQueue = true;
				try{
					bool start_worker = false;
					int k=0;
					while(this.runQueue){
					if (queue.Count > 0){
					k = 0;
					var ImageConfig = queue.Dequeue();
					AsycPhotoLoad(ImageConfig);
						if(start_worker == false){
							start_worker = true;
							for(int q = 100; q>0; q--)
								if (q < model.Count){
									var like = model[q];
									queue.Enqueue(new ImageThreadParameters(){ view = null, accountID = like.AccountID, photoName = like.PhotoName, pos=q, 
														width = 50* m, height = 50 * m}, null);
								}
						}
					}else{
						Thread.Sleep(10);
						k++;
						if (k > 100)
						{
                            if (queue_retry.Count > 0)
                            {
                                var ImageConfig = queue_retry.Dequeue();
                                AsycPhotoLoad(ImageConfig);
                            }
                            else
                                k = 0;
						}
					}
					}
				}catch (Exception)
                {
				}
			}
			
			/// <summary>
			/// Tap handler for a row's face button. The Android button's Tag carries the UIButton
			/// whose ExtraTag GetView set to the cell, which gives the row's like; a cell without
			/// one opens the signed-in user's own profile.
			/// </summary>
			protected void FaceClicked(object s, EventArgs e)
			{
				Utility.AddToTextLog("Face clicked");

				var cell = ((s as Android.Widget.Button).Tag as UIButton).ExtraTag as UILikeTableCell;
				var like = cell.c;
				string linkurl = "";
				if (like == null)
					linkurl = "profile/"+BLService.login.AccountID.ToString();
				else
                    linkurl = "profile/" + like.AccountID.ToString();
				 
				parent.Navigate(linkurl);
			}

			#region overide BaseAdapter
			
			/// <summary>
			/// Creates the cell and its subviews only for a new row and reuses the recycled one
			/// otherwise; either way the row's data, placeholder image and thumbnail request are
			/// set afresh.
			/// </summary>
			public override Android.Views.View GetView (int position, Android.Views.View convertView, ViewGroup parent)
			{
				UILikeTableCell cell = null;
				if (convertView == null)
				{
					cell = new UILikeTableCell(parent.Context);
					cell.frame = new RectangleF(0, 0,320,70);
					
					cell.lbTitle1 = new UILabel();
					cell.lbTitle1.BackgroundColor = UIColor.Clear;
					cell.AddSubview(cell.lbTitle1);
					
					
					// Face, button and frame share one 50 by 50 rect; the ZPositions put the frame
					// overlay above the face.
					cell.cellFace = new UIImageView();
					cell.cellFace.Frame = new RectangleF(21,10,50,50);
                    cell.cellFace.Layer.ZPosition = 100;
                    cell.cellFace.ContentMode = UIViewContentMode.ScaleAspectFill;
					cell.AddSubview(cell.cellFace);
					
					cell.cellButtonFace = UIButton.FromType(UIButtonType.Custom);
					cell.cellButtonFace.Frame = new RectangleF(21,10,50,50);
					cell.AddSubview (cell.cellButtonFace);

					cell.cellFrame = new UIImageView();
					cell.cellFrame.Frame = new RectangleF(21,10,50,50);
					cell.cellFrame.Image = UIImage.FromFile("Images/profileframe.png");
					cell.cellFrame.Layer.ZPosition = 101;
					cell.AddSubview(cell.cellFrame);
				}
				else
				{
					cell = (UILikeTableCell)convertView;
				}


				// Removing before adding keeps a recycled cell from collecting one more
				// FaceClicked handler on each reuse.
				cell.cellButtonFace.TouchUpInside -= FaceClicked;
				cell.cellButtonFace.TouchUpInside += FaceClicked;
				cell.cellButtonFace.ExtraTag = cell;
				
				
				var item = model[position];
				cell.c = item;
				// The placeholder shows until the worker replaces it with the loaded picture.
				cell.cellFace.Image = UIImage.FromFile("Images/noprofile.png");
                cell.cellFace.Alpha = 1;
				queue.Enqueue (new ImageThreadParameters(){ view = cell.cellFace, accountID = item.AccountID, photoName = item.PhotoName, pos=position, 
                                                        width = 50 * m, height = 50 * m }, cell.cellFace);
				
                    var textpos = 85;
                    cell.lbTitle1.Frame = new RectangleF(textpos, 20, 170, 40);

                    TimeSpan tts = (DateTime.Now - item.Liked) ;
                    string txt  = "   " + Translations.MakeTimeAgoString(tts);
                    // The label text is the name, three spaces and the time-ago string; the name
                    // range gets the larger dark title font and the rest the smaller light one.
                    // Example: name Ann plus a two-character time string gives spans 0 to 3 and 3
                    // to 8.
                    SpannableString ss = new SpannableString(item.DisplayName + txt);
                    ss.SetSpan(new CustomTextAppearanceSpan(TitleFont.typeface, TitleFont.size, Helper.DarkGrayTitleTextColor), 0, item.DisplayName.Length, SpanTypes.InclusiveInclusive);
                    ss.SetSpan(new CustomTextAppearanceSpan(AuthorFont.typeface, AuthorFont.size, Helper.LightGrayTextColor), item.DisplayName.Length, (item.DisplayName + txt).Length, SpanTypes.InclusiveInclusive);
                    cell.lbTitle1.tv.TextFormatted = ss;
					cell.lbTitle1.tv.SetLineSpacing(0, UILabel.StandardSpacing);

                return cell;
			}
			
		public static List<UILikeTableCell> cells = new List<UILikeTableCell>();
		/// <summary>
		/// One thumbnail request; a null view means the image is only fetched into the cache, as
		/// for the worker's prefetches.
		/// </summary>
		public class ImageThreadParameters{
			public UIImageView view{get;set;}
			public int accountID { get; set; }
			public string photoName { get; set; }
			public int pos{get;set;}
			public float width { get; set; }
			public float height { get; set; }
		}
            /// <summary>
            /// Called on the worker thread. With a photo name it fetches the picture through the
            /// cache; if one came back and there is a view, it sets it on the UI thread with a
            /// fade-in of 0.5 s for a fresh download or 0.3 s from cache, and blocks until that UI
            /// work has run, so images are applied one at a time. A missing picture for a visible
            /// view is queued for retry. An empty photo name shows the placeholder instead.
            /// </summary>
            public void AsycPhotoLoad(object p)
            {
                if (p == null)
                    return;
                ImageThreadParameters param = (ImageThreadParameters)p;
                if (param.photoName != "")
                {
					bool wasDownloaded = false;
					var prof = Helper.GetProfilePic_cache(param.accountID, param.photoName, (int)param.width, (int)param.height, out wasDownloaded);
					if (prof != null && param.view != null)
					{
                        AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);
                        
						((Activity)parent).RunOnUiThread (delegate {
							if (param.view != null)
							{
								UIImageView _v = param.view;
								_v.Image = prof;
								_v.ContentMode = UIViewContentMode.ScaleAspectFill;
                                // A fade still running from an earlier load into this view is
                                // cancelled before the new one starts.
                                if (_v.Animation != null && _v.Animation.HasStarted == true && _v.Animation.HasEnded == false && (_v.Animation.GetType() == typeof(Android.Views.Animations.AlphaAnimation)))
                                {
                                    Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
                                    _v.Animation.Cancel();
                                }
                                _v.AnimateAlpha(0, 1, wasDownloaded==true ? 0.5f : 0.3f);
							}

                            remoteCommandDoneEvent.Set();
						});
                        remoteCommandDoneEvent.WaitOne(); 
					}
					else
					{
						if (prof == null && param.view != null)
                        {
                            queue_retry.Enqueue(param, param.view);
                        }
					}
                }else
                {
                    Activity _p = ((Activity)parent);
                    _p.RunOnUiThread(delegate
                    {
                        if (param.view != null)
                        {
                            UIImageView _v = param.view;
                            _v.Image = UIImage.FromFile("Images/noprofile.png");
                            _v.Alpha = 1;
                            _v.ContentMode = UIViewContentMode.ScaleToFill;
                        }
                    });
                }
            }
			#endregion
				
		}
		#region GUI Elements for cell
		/// <summary>
		/// Row view for the adapter; c holds the like shown, which FaceClicked reads to pick the
		/// profile to open.
		/// </summary>
		public class UILikeTableCell : UITableViewCell
		{
			// used in the typed data source
			public Like c;
			public UIImageView cellFace;
			public UIButton cellButtonFace;
			public UIImageView cellFrame;
			public UILabel lbTitle1;

			public UILikeTableCell(Android.Content.Context ctx) : base(ctx)
			{
			}
			/// <summary>
			/// Disposes the face, frame and label views it holds before the base dispose.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (cellFace != null)
					cellFace.Dispose();
				cellFace = null;
				
				if (cellFrame != null)
					cellFrame.Dispose();
				cellFrame = null;
				
				if (lbTitle1 != null)
					lbTitle1.Dispose();
				lbTitle1 = null;
				
				base.Dispose(disposing);
			}
		}
        #endregion
	}
}
