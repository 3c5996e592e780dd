/*
 * Shows a portrait ranking screen with three lists (world, region and friends) stacked in the same
 * place under a menu bar with two arrow buttons. The arrows slide the visible list and its title
 * out and bring in the next one, cycling in either direction, and VisibleIndex tracks which list
 * is showing. All three lists read the same model, each through its own
 * RankingTableViewDataSource. Rebuilding replaces all three data sources and disposes the old ones
 * on the thread pool. A server refresh runs on a background thread, started by pull-to-refresh or
 * by OnResume when the service data is newer than the controller's last rebuild, and then rebuilds
 * the lists on the UI thread. Each data source runs its own worker thread that loads profile
 * photos queued by GetView and retries failed loads once the main queue has been idle for about a
 * second.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using renvaLor.Droid.UILib;
using renvaLor.Controllers;
using System.Threading;
using Android.App;
using System.Drawing;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using System.Timers;
using MonoCross.Navigation;

namespace renvaLor.Droid.Views
{
	[Activity (Label = "Ranking", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
	public partial class RankingView : renvaLor.Droid.UILib.UIViewActivity<RankingListSet, RankingController>, PullToRefreshListView.OnRefreshListener
	{
        /// <summary>
        /// Which list is showing: 1 world, 2 region, 3 friends. It changes only in the slide
        /// animations' completion callbacks, so during a 0.3 s slide it still holds the old index.
        /// </summary>
        int VisibleIndex = 1;
        /// <summary>
        /// Left edge of every menu title. The left arrow ends at 10 + 38 = 48, and a label 224 wide
        /// ends at 272, where the right arrow starts (320 - 38 - 10).
        /// </summary>
        int menuLabelX = 48;

		protected UITableView TableView1;
		protected UITableView TableView2;
		protected UITableView TableView3;
		private renvaLor.Droid.UILib.UIView mainView;
		private EvdavanFullscreenWaitView waitView;
		UIButton Menu1;
		UIButton Menu2;
		renvaLor.Droid.UILib.UILabel lbMenu1, lbMenu2, lbMenu3;

		renvaLor.Droid.UILib.UIImageView upperEdge,bottomEdge;

		/// <summary>
		/// Y where the lists start: nav bar height plus the 56 px menu bar. The slide methods reuse
		/// it when they reposition a list off-screen.
		/// </summary>
		float tableTop;

        /// <summary>
        /// Starts far in the past, so OnResume's comparison with Controller.LastRebuild calls
        /// Rebuild unless LastRebuild is even older.
        /// </summary>
        System.DateTime lastRefresh = System.DateTime.Now.AddDays(-100);

		/// <summary>
		/// Builds the screen in this order: background, wait view, menu bar with arrows and titles,
		/// the three lists, then the edge images. Later subviews draw over earlier ones.
		/// </summary>
		protected override void OnCreate (Bundle bundle)
		{
			
			base.OnCreate (bundle);

			RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;

			UIButton back = Helper.SetNavBar (NavBar, Translations.MSG ("ranking_title"), Helper.NavarButtonIcons.prev);
			back.TouchUpInside += delegate {
				OnBackPressed ();
			};

			mainView = new renvaLor.Droid.UILib.UIView ();
			mainView.Frame = View.Frame;
			mainView.BackgroundColor = UIColor.White;
			mainView.UserInteractionEnabled = true;
			View.AddSubview(mainView);
			#region // BGImage
			renvaLor.Droid.UILib.UIImageView bgImage = new renvaLor.Droid.UILib.UIImageView
				(new System.Drawing.RectangleF(0, (int)CamorkaConsts.UIElementMetrics.NavBarHeight, 320, View.Frame.Height));
			bgImage.Image = renvaLor.Droid.UILib.UIImage.FromFile ("Images/contest_bg.png");
			bgImage.ContentMode = UIViewContentMode.ScaleToFill;
			mainView.AddSubview (bgImage);
			#endregion

		

			mainView.Frame = View.Frame;

			// The wait view is created only once. It is added before the other content, so
			// OnResume has to bring it back to the front.
			if (waitView == null) {
				waitView = Helper.BuildWaitView (new RectangleF (0, 0, 320, View.Frame.Height));
				this.View.AddSubview (waitView);
			}

			//Menubar
			float menuImageY = (int)CamorkaConsts.UIElementMetrics.NavBarHeight;
			float menuHeight = 56;

			renvaLor.Droid.UILib.UIImageView menuBG = new renvaLor.Droid.UILib.UIImageView
				(new System.Drawing.RectangleF(0, menuImageY, 320, menuHeight));
			menuBG.Image = renvaLor.Droid.UILib.UIImage.FromFile ("Images/menu_white_bg.png");
			mainView.AddSubview (menuBG);

			// The left arrow brings in the list from the left, so it calls MenuMoveToRight. Both
			// arrows are added to View rather than mainView.
			Menu1 = UIButton.FromType (UIButtonType.Custom);
			float buttonSize = 38;
			Menu1.Frame = new System.Drawing.RectangleF (menuBG.Frame.X + 10, menuBG.Frame.Y + 10, buttonSize, buttonSize);
			Menu1.BackgroundColor = UIColor.Clear;
			Menu1.SetBackgroundImage (UIImage.FromFile ("Images/rankingarrow_left.png"), UIControlState.Normal);
			Menu1.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			View.AddSubview (Menu1);
			Menu1.UserInteractionEnabled = true;
			Menu1.TouchUpInside += delegate {
				MenuMoveToRight();
			};

			Menu2 = UIButton.FromType (UIButtonType.Custom);
			Menu2.Frame = new System.Drawing.RectangleF (menuBG.Frame.Right - buttonSize - 10, menuBG.Frame.Y + 10, buttonSize, buttonSize);
			Menu2.BackgroundColor = UIColor.Clear;
			Menu2.SetBackgroundImage (UIImage.FromFile ("Images/rankingarrow_right.png"), UIControlState.Normal);
			Menu2.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;;
			View.AddSubview (Menu2);
			Menu2.UserInteractionEnabled = true;
			Menu2.TouchUpInside += delegate {
				MenuMoveToLeft()
;
			};

			// The three titles share one frame. Only lbMenu1 starts visible, matching VisibleIndex
			// = 1.
			lbMenu1 = new renvaLor.Droid.UILib.UILabel(new RectangleF(menuLabelX, (int)(menuBG.Frame.Y) + 10, 224, 40 ));
			lbMenu1.Font = renvaLor.Droid.UILib.UIFont.FromName ("AvenirNextCnDemiBld.ttf", 22);
			lbMenu1.TextColor = Helper.DarkGrayTitleTextColor;
			lbMenu1.TextAlignment = UITextAlignment.Center;
			lbMenu1.Text = Translations.MSG ("ranking_worldtop");
			mainView.AddSubview (lbMenu1);

			lbMenu2 = new renvaLor.Droid.UILib.UILabel(new RectangleF(menuLabelX, (int)(menuBG.Frame.Y) + 10, 224, 40 ));
			lbMenu2.Font = renvaLor.Droid.UILib.UIFont.FromName ("AvenirNextCnDemiBld.ttf", 22);
			lbMenu2.TextColor = Helper.DarkGrayTitleTextColor;
			lbMenu2.TextAlignment = UITextAlignment.Center;
			// With no login, the location part is empty, so the title starts with a space.
			lbMenu2.Text = (BLService.login != null ? BLService.login.LocationName : "") + " " + Translations.MSG ("ranking_regiontop");
			lbMenu2.Hidden = true;
			mainView.AddSubview (lbMenu2);

			lbMenu3 = new renvaLor.Droid.UILib.UILabel(new RectangleF(menuLabelX, (int)(menuBG.Frame.Y) + 10, 224, 40 ));
			lbMenu3.Font = renvaLor.Droid.UILib.UIFont.FromName ("AvenirNextCnDemiBld.ttf", 22);
			lbMenu3.TextColor = Helper.DarkGrayTitleTextColor;
			lbMenu3.TextAlignment = UITextAlignment.Center;
			lbMenu3.Text = Translations.MSG ("ranking_friendstop");
			lbMenu3.Hidden = true;
			mainView.AddSubview (lbMenu3);

			menuHeight = 56;
			tableTop = CamorkaConsts.UIElementMetrics.NavBarHeight + menuHeight;

			// The three lists share one frame and only TableView1 starts visible. Each list
			// reports pull-to-refresh to this activity through onRefresh.
			TableView1 = new renvaLor.Droid.UILib.UITableView ();
			TableView1.Frame = new RectangleF (0, tableTop, 320, View.Frame.Height - tableTop);
            TableView1.OnRefresh = this;
			mainView.AddSubview (TableView1);
			TableView2 = new renvaLor.Droid.UILib.UITableView ();
			TableView2.Frame = new RectangleF (0, tableTop, 320, View.Frame.Height - tableTop);
            TableView2.OnRefresh = this;
			TableView2.Hidden = true;
			mainView.AddSubview (TableView2);
			TableView3 = new renvaLor.Droid.UILib.UITableView ();
			TableView3.Frame = new RectangleF (0, tableTop, 320, View.Frame.Height - tableTop);
            TableView3.OnRefresh = this;
			TableView3.Hidden = true;
			mainView.AddSubview (TableView3);

			// Runs after the final frames are set and before any slide, because the slide methods
			// animate these views with AnimateTranslateXRelativeOrigin.
			lbMenu1.SetAnimationOriginalToCurrent ();
			lbMenu2.SetAnimationOriginalToCurrent ();
			lbMenu3.SetAnimationOriginalToCurrent ();
			TableView1.SetAnimationOriginalToCurrent( );
			TableView2.SetAnimationOriginalToCurrent( );
			TableView3.SetAnimationOriginalToCurrent( );

			// Fills all three lists from the current model when the activity is created, before
			// OnResume decides whether anything is stale.
			RefreshTableView();



			// Edge strips drawn over the top and bottom of the list area. They are added to View
			// after mainView, so they sit above the lists.
			upperEdge = new renvaLor.Droid.UILib.UIImageView
				(new System.Drawing.RectangleF(0.0f, tableTop - 0, View.Frame.Width, 10));
			upperEdge.Image = renvaLor.Droid.UILib.UIImage.FromFile ("Images/noisy_edge_down.png");
			upperEdge.ContentMode = UIViewContentMode.ScaleToFill;
			View.AddSubview(upperEdge);

			bottomEdge = new renvaLor.Droid.UILib.UIImageView
				(new System.Drawing.RectangleF(0.0f, TableView1.Frame.Bottom-5, View.Frame.Width, 10));
			bottomEdge.Image = renvaLor.Droid.UILib.UIImage.FromFile ("Images/noisy_edge_up.png");
			bottomEdge.ContentMode = UIViewContentMode.ScaleToFill;
			View.AddSubview(bottomEdge);
		}


		public override void OnBackPressed()
		{
			base.OnBackPressed();
		}

		protected override void OnDestroy ()
		{
            // The world table's data source is cleared here, and the region and friends sources
            // are cleared in the background.
            ClearDataSource(TableView2.DataSource);
            ClearDataSource(TableView3.DataSource);
            if (TableView1.DataSource != null && TableView1.DataSource is RankingTableViewDataSource)
            {
                ((RankingTableViewDataSource)TableView1.DataSource).Clear();
            }

            TableView1.DataSource = null;
            base.OnDestroy ();
		}

		protected override void OnStop ()
		{
			base.OnStop ();
		}

		/// <summary>
		/// Restarts the app if the controller or login is missing. It then starts a background
		/// server refresh when the service data is newer than the controller's last rebuild.
		/// Separately, it rebuilds the lists locally when the controller rebuilt after this view
		/// last refreshed.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume ();
            if (Controller == null || BLService.login == null)
            {
                Helper.RestartApp("RankingView.OnResume");
                return;
            }
			if (Controller == null) //After Force closing, this is NULL.. go to startpage
				return;


			if (Controller.LastRebuild < BLService.LastUpdated)
			{
                th1 = new Thread(new ThreadStart(RefreshDataFromServer));
                th1.Start();
			}

			if (lastRefresh < Controller.LastRebuild)
			{
				this.Rebuild ();
			}

			// The lists, arrows and edges were added after the wait view, so without this they
			// would cover it.
			waitView.BringToFront ();
		}

		public override void Render()
		{
		}

		/// <summary>
		/// Stamps lastRefresh before refilling, so OnResume does not rebuild again for a controller
		/// rebuild the view has already shown.
		/// </summary>
		public void Rebuild()
		{
			lastRefresh = System.DateTime.Now;
            RefreshTableView();
		}

        /// <summary>
        /// For each list, the new data source is assigned before the old one is cleared, so the
        /// table never points at a disposed adapter. ReloadData redraws the rows, and
        /// OnRefreshComplete ends any pull-to-refresh state.
        /// </summary>
        void RefreshTableView()
        {
            TableView1.BackgroundColor = Helper.NoisyBgBackColor;
            var old1 = TableView1.DataSource;
            TableView1.DataSource = new RankingTableViewDataSource(this.Model,RankingListType.WorldTop,this);
            ClearDataSource(old1);
            TableView1.ReloadData();
            TableView1.OnRefreshComplete();

            TableView2.BackgroundColor = Helper.NoisyBgBackColor;
            var old2 = TableView2.DataSource;
            TableView2.DataSource = new RankingTableViewDataSource(this.Model, RankingListType.RegionTop, this);
            ClearDataSource(old2);
            TableView2.ReloadData();
            TableView2.OnRefreshComplete();

            TableView3.BackgroundColor = Helper.NoisyBgBackColor;
            var old3 = TableView3.DataSource;
            TableView3.DataSource = new RankingTableViewDataSource(this.Model, RankingListType.FriendTop, this);
            ClearDataSource(old3);
            TableView3.ReloadData();
            TableView3.OnRefreshComplete();
        }

        /// <summary>
        /// Anything that is null or not a RankingTableViewDataSource is ignored. Clear runs on the
        /// thread pool because Dispose can block for up to 500 ms waiting on the worker thread.
        /// </summary>
        private static void ClearDataSource(object dataSource)
        {
            RankingTableViewDataSource ds = dataSource as RankingTableViewDataSource;
            if (ds != null)
                ThreadPool.QueueUserWorkItem(delegate { ds.Clear(); });
        }

        /// <summary>
        /// Called for pull-to-refresh on any of the three lists; the lowercase name comes from the
        /// Java-style listener interface.
        /// </summary>
        public void onRefresh() {

            CheckForTableRefresh();
        }

		/// <summary>
		/// Starts a new thread on every call. RefreshDataFromServer's isUpdateRunning flag turns
		/// away a second run while one is in progress.
		/// </summary>
		private void CheckForTableRefresh()
		{
			th1 = new Thread(new ThreadStart(RefreshDataFromServer));
			th1.Start();
		}

		bool isUpdateRunning = false;

		/// <summary>
		/// Runs on a background thread. It shows the wait view, rebuilds the controller's data,
		/// then on the UI thread refills the lists and hides the wait view. A failed
		/// Controller.Rebuild is logged and shown in an alert, but the final UI step still runs, so
		/// the wait view is hidden either way.
		/// </summary>
		public void RefreshDataFromServer()
		{
			if (isUpdateRunning)
				return; //Only one update per view

			isUpdateRunning = true;

			// View changes are posted to the main thread because this method runs on a worker
			// thread.
			this.InvokeOnMainThread(delegate {
				try
				{
					if (waitView != null)
					{
						waitView.Hidden = false;
						waitView.StartAnimating();
					}
				}
				catch (Exception ex)
				{ 
					Utility.AddToTextLog("Wait initalization: " + ex.Message);
				}
			});

			//Refresh data
			try
			{
				// Controller.Rebuild blocks this background thread, not the UI.
				this.Controller.Rebuild(true);
			}
			catch (Exception ex)
			{
				Utility.AddToTextLog("Refresh from sever failed: " + ex.Message);
				this.InvokeOnMainThread(delegate {
					UIAlertView alert = new UIAlertView("", ex.Message , null, "OK", null);
					alert.Show (this);
				});
			}


			// Posted after the error handling, so the lists refill even when the server call
			// failed.
			this.InvokeOnMainThread (delegate {
				try
				{
					Rebuild();
				}
				catch (Exception ex)
				{
					Utility.AddToTextLog("Refresh from sever UI update failed: " + ex.Message);
				}
				if (waitView != null)
				{
					waitView.Hidden = true;
					waitView.StopAnimating();
				}
			});
			// Cleared as soon as the UI delegate is posted, before that delegate necessarily runs.
			isUpdateRunning = false;
		}

		public void HandleSwipeLeft()
		{

		}

		public void HandleSwipeRight()
		{

		}

		/// <summary>
		/// Called by the right arrow. It moves the current list and title out to the left and
		/// brings in the next one from the right, cycling 1→2→3→1. From 1: TableView2 is placed at
		/// x = 320, just off-screen on the 320 wide layout, and lbMenu2 at 48 + 320 = 368. Both
		/// animate in, while TableView1 and lbMenu1 animate toward -320. When lbMenu1's animation
		/// ends, the outgoing views and the third title are hidden and VisibleIndex becomes 2.
		/// </summary>
		public void MenuMoveToLeft()
		{
			float animTime = 0.3f;
			
			Console.WriteLine ("MenuMoveToLeft starting VisibleIndex:"+VisibleIndex);

			switch( VisibleIndex )
			{
			case 1:
				TableView2.Frame = new System.Drawing.RectangleF (320, tableTop, 320, View.Frame.Height - tableTop);
				TableView2.Hidden = false;
				// The incoming list and title are made visible before they animate, so they are
				// drawn as they slide in.
				TableView2.AnimateTranslateXRelativeOrigin (1, 0, animTime);
				lbMenu2.Frame = new System.Drawing.RectangleF (menuLabelX + 320, lbMenu2.Frame.Y, lbMenu2.Frame.Width, lbMenu2.Frame.Height);
				lbMenu2.Hidden = false;
				lbMenu2.AnimateTranslateXRelativeOrigin (1, 0, animTime);

				TableView1.AnimateTranslateXRelativeOrigin (0, -320, animTime);
				// Only the outgoing title's animation has a completion callback, and that callback
				// alone updates the hidden flags and VisibleIndex for the whole slide.
				lbMenu1.AnimateTranslateXRelativeOrigin(0, -320, animTime, new EventHandler((x,y)=>{
					TableView1.Hidden = true;
					lbMenu1.Hidden = true;
					lbMenu3.Hidden = true;
					VisibleIndex = 2;
					Console.WriteLine ("MenuMoveToLeft new VisibleIndex:"+VisibleIndex);
				}));
				break;
			case 2:
				TableView3.Frame = new System.Drawing.RectangleF (320, tableTop, 320, View.Frame.Height - tableTop);
				TableView3.Hidden = false;
				TableView3.AnimateTranslateXRelativeOrigin (1, 0, animTime);
				lbMenu3.Frame = new System.Drawing.RectangleF (menuLabelX + 320, lbMenu3.Frame.Y, lbMenu3.Frame.Width, lbMenu3.Frame.Height);
				lbMenu3.Hidden = false;
				lbMenu3.AnimateTranslateXRelativeOrigin (1, 0, animTime);
				TableView2.AnimateTranslateXRelativeOrigin (0, -320, animTime);
				lbMenu2.AnimateTranslateXRelativeOrigin(0, -320, animTime, new EventHandler((x,y)=>{
					TableView2.Hidden = true;
					lbMenu2.Hidden = true;
					lbMenu1.Hidden = true;
					VisibleIndex = 3;
					Console.WriteLine ("MenuMoveToLeft new VisibleIndex:"+VisibleIndex);
				}));
				break;
			case 3:

				TableView1.Frame = new System.Drawing.RectangleF (320, tableTop, 320, View.Frame.Height - tableTop);
				TableView1.Hidden = false;
				TableView1.AnimateTranslateXRelativeOrigin (1, 0, animTime);
				lbMenu1.Frame = new System.Drawing.RectangleF (menuLabelX + 320, lbMenu1.Frame.Y, lbMenu1.Frame.Width, lbMenu1.Frame.Height);
				lbMenu1.Hidden = false;
				lbMenu1.AnimateTranslateXRelativeOrigin (1, 0, animTime);

				TableView3.AnimateTranslateXRelativeOrigin (0, -320, animTime);
				lbMenu3.AnimateTranslateXRelativeOrigin(0, -320, animTime, new EventHandler((x,y)=>{
					TableView3.Hidden = true;
					lbMenu3.Hidden = true;
					lbMenu2.Hidden = true;
					VisibleIndex = 1;
					Console.WriteLine ("MenuMoveToLeft new VisibleIndex:"+VisibleIndex);
				}));
				break;
			}
		}
		
		/// <summary>
		/// Called by the left arrow. It mirrors MenuMoveToLeft: the incoming list starts at x =
		/// -320 and its title at 48 - 320 = -272, the outgoing pair animates toward +320, and the
		/// cycle runs 1→3→2→1.
		/// </summary>
		public void MenuMoveToRight()
		{
			float animTime = 0.3f;
			
			Console.WriteLine ("MenuMoveToRight starting VisibleIndex:"+VisibleIndex);

         
			switch( VisibleIndex )
			{
			case 1:
				TableView3.Frame = new System.Drawing.RectangleF (-320, tableTop, 320, View.Frame.Height - tableTop);
				TableView3.Hidden = false;
				TableView3.AnimateTranslateXRelativeOrigin (1, 0, animTime);
				// The Y, width and height come from another title. All three titles share the same
				// values, so the result is the same.
				lbMenu3.Frame = new System.Drawing.RectangleF (menuLabelX - 320, lbMenu2.Frame.Y, lbMenu2.Frame.Width, lbMenu2.Frame.Height);
				lbMenu3.Hidden = false;
				lbMenu3.AnimateTranslateXRelativeOrigin (1, 0, animTime);

				TableView1.AnimateTranslateXRelativeOrigin (0, 320, animTime);
				lbMenu1.AnimateTranslateXRelativeOrigin(0, 320, animTime, new EventHandler((x,y)=>{
					TableView1.Hidden = true;
					lbMenu1.Hidden = true;
					lbMenu2.Hidden = true;
					VisibleIndex = 3;
					Console.WriteLine ("MenuMoveToRight new VisibleIndex:"+VisibleIndex);
				}));
				break;
			case 2:
				TableView1.Frame = new System.Drawing.RectangleF (-320, tableTop, 320, View.Frame.Height - tableTop);
				TableView1.Hidden = false;
				TableView1.AnimateTranslateXRelativeOrigin (1, 0, animTime);
				lbMenu1.Frame = new System.Drawing.RectangleF (menuLabelX - 320, lbMenu3.Frame.Y, lbMenu3.Frame.Width, lbMenu3.Frame.Height);
				lbMenu1.Hidden = false;
				lbMenu1.AnimateTranslateXRelativeOrigin (1, 0, animTime);
				TableView2.AnimateTranslateXRelativeOrigin (0, 320, animTime);
				lbMenu2.AnimateTranslateXRelativeOrigin(0, 320, animTime, new EventHandler((x,y)=>{
					TableView2.Hidden = true;
					lbMenu2.Hidden = true;
					lbMenu3.Hidden = true;
					VisibleIndex = 1;
					Console.WriteLine ("MenuMoveToRight new VisibleIndex:"+VisibleIndex);
				}));
				break;
			case 3:
				TableView2.Frame = new System.Drawing.RectangleF (-320, tableTop, 320, View.Frame.Height - tableTop);
				TableView2.Hidden = false;
				TableView2.AnimateTranslateXRelativeOrigin (1, 0, animTime);
				lbMenu2.Frame = new System.Drawing.RectangleF (menuLabelX - 320, lbMenu1.Frame.Y, lbMenu1.Frame.Width, lbMenu1.Frame.Height);
				lbMenu2.Hidden = false;
				lbMenu2.AnimateTranslateXRelativeOrigin (1, 0, animTime);

				TableView3.AnimateTranslateXRelativeOrigin (0, 320, animTime);
				lbMenu3.AnimateTranslateXRelativeOrigin(0, 320, animTime, new EventHandler((x,y)=>{
					TableView3.Hidden = true;
					lbMenu3.Hidden = true;
					lbMenu1.Hidden = true;
					VisibleIndex = 2;
					Console.WriteLine ("MenuMoveToRight new VisibleIndex:"+VisibleIndex);
				}));
				break;
			}
		}




		/// <summary>
		/// List adapter for one ranking type over the shared RankingListSet. Its constructor starts
		/// a photo worker thread, and Clear or Dispose stops that thread and drops the list and
		/// parent.
		/// </summary>
		public class RankingTableViewDataSource : BaseAdapter
		{
            /// <summary>
            /// One photo request: the target image view, the row's ranking and account, the photo
            /// name, and the requested pixel size.
            /// </summary>
            public class ImageThreadParameters
            {
                public Ranking ranking;
                public UIImageView view { get; set; }
                public int accountID { get; set; }
                public string photoName { get; set; }
                public int pos { get; set; }
                public float width { get; set; }
                public float height { get; set; }
            }
			// RankingTable
			RankingListType listType;
			RankingListSet list;
			IMXView parent;
			Thread thQueueWorker;
			bool runQueue;
			/// <summary>
			/// Pixel multiplier for photo requests: a 50 px face asks for 100 × 100 on retina
			/// screens.
			/// </summary>
			int m = Helper.IsRetina ? 2 : 1;
			renvaLor.Droid.UILib.UIFont TitleFont = renvaLor.Droid.UILib.UIFont.FromName ("AvenirNextCnDemiBld.ttf", 17);
			renvaLor.Droid.UILib.UIFont PointsFont = renvaLor.Droid.UILib.UIFont.FromName ("AvenirNextCnBld.ttf", 17);


            /// <summary>
            /// Main and retry photo queues. Each request is enqueued with its target image view as
            /// the second argument.
            /// </summary>
            SingleItemQueue<ImageThreadParameters, renvaLor.Droid.UILib.UIImageView> queue = new SingleItemQueue<ImageThreadParameters, UIImageView>();
            SingleItemQueue<ImageThreadParameters, renvaLor.Droid.UILib.UIImageView> queue_retry = new SingleItemQueue<ImageThreadParameters, UIImageView>();
            Thread th;

            public static UIImage lineImage;

			/// <summary>
			/// The worker starts immediately and sets runQueue to true itself. Dispose clears
			/// runQueue to stop it.
			/// </summary>
			public RankingTableViewDataSource (RankingListSet list, RankingListType type, IMXView parent)
			{
				this.list = list;
				this.listType = type;
				this.parent = parent;

				thQueueWorker = new Thread (QueueWorker);
				thQueueWorker.Start ();
            }

            public void Clear()
            {
                Dispose(true);
            }

            /// <summary>
            /// Clears runQueue so QueueWorker's loop can exit, then drops parent and list. It waits
            /// 500 ms for the worker and aborts it if it is still alive. Errors while stopping the
            /// worker are logged. th is aborted if it is running.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                runQueue = false;
                parent = null;
                list = null;
                base.Dispose(disposing);
                try
                {
                    if (thQueueWorker != null)
                    {
                        if (thQueueWorker.IsAlive)
                        {
                            Thread.Sleep(500);
                        }
                        if (thQueueWorker.IsAlive)
                        {
                            thQueueWorker.Abort();
                        }
                        thQueueWorker = null;
                    }
                }
                catch (Exception ex)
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
                    catch
                    { }
                }
            }

            /// <summary>
            /// Row count for this adapter's list type, read from the shared set on every call.
            /// </summary>
            public override int Count
			{
				get
				{

					return list.GetCount (this.listType);
				}
			}

			/// <summary>
			/// Returns null because GetView reads the Ranking directly from the list set instead of
			/// going through items.
			/// </summary>
			public override Java.Lang.Object GetItem(int position)
			{
				return null;
			}

			/// <summary>
			/// The row's account id, or 0 for positions past the end.
			/// </summary>
			public override long GetItemId(int position)
			{
                if (list.GetCount(this.listType) > position)
                    return list.GetPos(this.listType,position).AccountID;
                else return 0;
			}

			/// <summary>
			/// The sender is the Android button whose Tag is the UIButton wrapper, and that
			/// wrapper's ExtraTag is the cell set in GetView. Only positive ids navigate; an id of
			/// 42 gives "profile/42".
			/// </summary>
			protected void FaceClicked (object s, EventArgs e)
			{
				Utility.AddToTextLog ("Face clicked");
				Ranking c = ((UIRankingTableCell)((UIButton)((Android.Widget.Button)s).Tag).ExtraTag).c;

				string url = "";
				if (c.AccountID > 0)
				{
                    url = "profile/" + c.AccountID;
					parent.Navigate(url);
				}
			}

			/// <summary>
			/// Takes one item from the main queue per pass. When the main queue is empty, it sleeps
			/// 10 ms per pass. After more than 100 empty passes (about 1 s), each further pass
			/// takes one item from the retry queue, until that is empty and the counter resets. Any
			/// exception, including the abort from Dispose, ends the loop silently.
			/// </summary>
			private void QueueWorker()
			{
				runQueue = true;

				try
				{
					bool showNotFound = false;
					int tries = 0;
					while (runQueue)
					{
                        if (queue.Count > 0)
                        {
                            // New work resets the idle counter, so retries wait until the main
                            // queue has been empty for about another second.
                            tries = 0;
							ImageThreadParameters nextItem = queue.Dequeue ();
							AsycPhotoLoad(nextItem);
							if (!showNotFound)
								showNotFound = true;
						}
						else
						{
							Thread.Sleep (10);
							tries++;
							if (tries > 100)
							{
                                if (queue_retry.Count > 0)
								{
                                    ImageThreadParameters nextItem = queue_retry.Dequeue();
									AsycPhotoLoad(nextItem);
								}
								else
								{
									tries = 0;
								}
							}
						}
					}
				}
				catch (Exception)
				{ }
			}


			/// <summary>
			/// Builds a cell's subviews only when Android has no view to reuse, then binds the row
			/// on every call. Layout: the face sits at 21,10 and is 50×50; the name starts at x 85
			/// and is 170 wide; the points are right-aligned from 235, 70 wide, ending at 305
			/// inside the 320 width.
			/// </summary>
			public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
			{
				 UIRankingTableCell cell = null;

				if (convertView == null)
				{
					cell = new UIRankingTableCell (parent.Context);
                    cell.frame = new RectangleF(0, 0, 320, 70);

					cell.lbTitle1 = new UILabel ();
					cell.lbTitle1.BackgroundColor = UIColor.Clear;
					cell.AddSubview (cell.lbTitle1);

					cell.lbTitle2 = new UILabel ();
					cell.lbTitle2.BackgroundColor = UIColor.Clear;
					cell.lbTitle2.Font = this.PointsFont;
					cell.lbTitle2.TextColor = Helper.DarkGrayTitleTextColor;
					cell.lbTitle2.TextAlignment = UITextAlignment.Right;
					cell.lbTitle2.Frame = new RectangleF (235, 20, 70, 30);
					cell.AddSubview (cell.lbTitle2);

					cell.cellFace = new UIImageView ();
					cell.cellFace.Frame = new RectangleF (21, 10, 50, 50);
                    // The photo and the frame image get Z positions 100 and 101, so the frame is
                    // drawn over the photo.
                    cell.cellFace.Layer.ZPosition = 100;
					cell.AddSubview (cell.cellFace);

					cell.cellButtonFace = UIButton.FromType (UIButtonType.Custom);
					cell.cellButtonFace.Frame = new RectangleF (21, 10, 50, 50);
					cell.AddSubview (cell.cellButtonFace);


                    cell.cellFrame = new UIImageView();
                    cell.cellFrame.Frame = new RectangleF(21, 10, 50, 50);
                    cell.cellFrame.Image = UIImage.FromFile("Images/profileframe.png");
                    cell.cellFrame.Layer.ZPosition = 101;
                    cell.AddSubview(cell.cellFrame);
				
				}
				else
				{
					cell = (UIRankingTableCell)convertView;
				}

				// Removing the handler before adding it keeps a reused cell from firing
				// FaceClicked more than once per tap.
				cell.cellButtonFace.TouchUpInside -= FaceClicked;
				cell.cellButtonFace.TouchUpInside += FaceClicked;
                // Out-of-range positions return null before any row data is read; the click
                // handler is already attached at this point.
                if (position < 0 || position >= list.GetCount(this.listType))
					return null;
				cell.cellButtonFace.ExtraTag = cell;

                Ranking c = list.GetPos(this.listType,position);
				cell.c = c;

				// The placeholder is reset before the new photo request, so a recycled cell does
				// not show the previous row's photo while the load is pending.
				cell.cellFace.Image = UIImage.FromFile("Images/noprofile.png");
				cell.cellFace.Invalidate ();
				cell.cellFace.Alpha = 1;

				string txt = "";
                // Queued for the worker thread, with the face view as the second argument so a
                // later request can be matched to the same view.
                queue.Enqueue(new ImageThreadParameters() { 
                    view = cell.cellFace, 
                    ranking = c, 
                    accountID = c.AccountID, 
                    photoName = c.PhotoLink, 
                    pos = position, 
                    width = 50 * m, 
                    height = 50 * m }, 
                    cell.cellFace);
				
				// RowType 0 is a ranked entry with a rank prefix, points and a photo; for example,
				// rank 3 renders as "3. " followed by the name. Any other row type shows only the
				// name and hides the face and the frame.
				if (c.RowType == 0)
				{
                    txt = c.Rank + ". " + c.DisplayName;
                    cell.lbTitle2.Text = c.Points.ToString();
					cell.cellFace.Hidden = false;
					cell.cellFrame.Hidden = false;
				}
				else
				{
                    txt = c.DisplayName;
					cell.lbTitle2.Text = "";
					cell.cellFace.Hidden = true;
					cell.cellFrame.Hidden = true;
				}


				// Used as the title's X: 21 (face left) + 50 (face width) + 14 (gap) = 85.
				int tmpTop = 85;

				cell.lbTitle1.Frame = new System.Drawing.RectangleF (tmpTop, 20,
                    170, 30);

				SpannableString sp = new SpannableString (txt);
                // The signed-in user's row gets the selected-menu color on both the name and the
                // points. The span covers the whole text.
                if (c.AccountID == BLService.login.AccountID)
                {
                    sp.SetSpan(new CustomTextAppearanceSpan (TitleFont.typeface, TitleFont.size, Helper.SelectedMenuColor), 0, txt.Length, SpanTypes.InclusiveInclusive);
                    cell.lbTitle2.TextColor = Helper.SelectedMenuColor;
                }
                else
                {
                    sp.SetSpan(new CustomTextAppearanceSpan (TitleFont.typeface, TitleFont.size, Helper.DarkGrayTitleTextColor), 0, txt.Length, SpanTypes.InclusiveInclusive);
                    cell.lbTitle2.TextColor = Helper.DarkGrayTitleTextColor;
                }
				cell.lbTitle1.tv.TextFormatted = sp;
				cell.lbTitle1.tv.SetLineSpacing (0, UILabel.StandardSpacing);

				return cell;
			}

			/// <summary>
			/// Runs on the worker thread. A non-empty photo name is loaded through the profile
			/// picture cache. On success, the image is applied on the UI thread, and the worker
			/// blocks on the AutoResetEvent until that is done, so it applies one image at a time.
			/// A null image goes to the retry queue. An empty name shows the placeholder at full
			/// alpha. If Dispose has already cleared parent, the Activity call throws, which ends
			/// QueueWorker's loop.
			/// </summary>
			public void AsycPhotoLoad(object p)
			{
				if (p == null)
					return;
                ImageThreadParameters param = (ImageThreadParameters)p;
                if (param.photoName != "")
                {
                    bool wasDownloaded;
                    UIImage img = Helper.GetProfilePic_cache(
                        param.accountID,
                        param.photoName,
                        (int)param.width, (int)param.height, out wasDownloaded);

					if (img != null && param.view != null)
					{
						AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);
						((Activity)parent).RunOnUiThread(() =>
						{
							if (param.view != null)
							{
								UIImageView tmpImg = param.view;
								{
									tmpImg.Image = img;
									tmpImg.ContentMode = UIViewContentMode.ScaleAspectFill;
									// An alpha animation still running from an earlier load is
									// cancelled, so the new fade starts cleanly.
									if (tmpImg.Animation != null && tmpImg.Animation.HasStarted && 
									    !tmpImg.Animation.HasEnded && 
										(tmpImg.Animation).GetType() == typeof(Android.Views.Animations.AlphaAnimation))
									{
										Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
										tmpImg.Animation.Cancel();
									}
									// Freshly downloaded photos fade in over 0.5 s, and cached
									// ones over 0.1 s.
									tmpImg.AnimateAlpha(0, 1, wasDownloaded ? 0.5f : 0.1f);
								}
							}
							remoteCommandDoneEvent.Set();
						});
						remoteCommandDoneEvent.WaitOne();
					}
					else if (img == null && param.view != null)
					{
                        queue_retry.Enqueue(param, param.view);
					}
				}
                else
                {
                    AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);
                    ((Activity)parent).RunOnUiThread(() =>
                    {
                        if (param.view != null)
                        {
                            UIImageView tmpImg = param.view;
                            tmpImg.Image = UIImage.FromFile("Images/noprofile.png");
                            if (tmpImg.Animation != null && tmpImg.Animation.HasStarted && !tmpImg.Animation.HasEnded && (tmpImg.Animation).GetType() == typeof(Android.Views.Animations.AlphaAnimation))
                            {
                                Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
                                tmpImg.Animation.Cancel();
                            }
                            tmpImg.Alpha = 1;
                            tmpImg.ContentMode = UIViewContentMode.ScaleToFill;
                        }
                        remoteCommandDoneEvent.Set();
                    });
                    remoteCommandDoneEvent.WaitOne();
                }
			}
		}

		/// <summary>
		/// A list row that keeps references to its subviews and the bound Ranking, so GetView can
		/// rebind it on reuse and FaceClicked can read the row's account.
		/// </summary>
		public class UIRankingTableCell : renvaLor.Droid.UILib.UITableViewCell
		{
            public Ranking c;
			public UIImageView cellFace;
            public UIButton cellButtonFace;
            public UIImageView cellFrame;
			public UILabel lbTitle1;
			public UILabel lbTitle2;
			public int follow;
		
			public UIRankingTableCell(Context ctx)
				:base(ctx)
			{
			}

			/// <summary>
			/// Clears most of the subview references before the base dispose.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				cellButtonFace = null;
				cellFace = null;
                cellFrame = null;
				lbTitle1 = null;
				base.Dispose(disposing);
			}
		}
	}
}
