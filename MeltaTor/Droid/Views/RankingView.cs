/*
 * Shows two ranking lists on one portrait screen, one list at a time, with arrow buttons that
 * slide one list out and the other in. OnCreate builds the views and fills both tables from the
 * shared Model. OnResume compares timestamps: if the service has newer data than the controller's
 * last rebuild, a background thread runs Controller.Rebuild(true) and then rebuilds the tables on
 * the UI thread; if the controller has rebuilt since the last table refresh, the tables are
 * rebuilt at once. Each table's data source runs its own worker thread that loads profile photos
 * and hands each image back to the UI thread.
 */
namespace MeltaTor.Droid.Views
{
    using System;
    using System.Drawing;
    using Android.App;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.OS;
    using Android.Text;
    using Android.Views;
    using Android.Views.Animations;
    using Android.Widget;
    using MeltaTor.Controllers;
    using MeltaTor.Droid.UILib;

    using MonoCross.Navigation;

    using System.Threading;

    [Activity(Label = "Ranking", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RankingView : UIViewActivity<RankingListSet, RankingController>, PullToRefreshListView.OnRefreshListener
    {
        /// <summary>
        /// 1 means TableView1 and lbMenu1 are showing and 2 means TableView2 and lbMenu2 are. It
        /// changes only in the animation completion callbacks, so a tap during a slide still sees
        /// the old value.
        /// </summary>
        private int VisibleIndex = 1;
        /// <summary>
        /// The arrow buttons sit at x=10 and are 38 wide, so the labels start at 48. A label 224
        /// wide then ends at 272, which is 320 - 48, and stays centred between the arrows.
        /// </summary>
        private int menuLabelX = 48;
        protected UITableView TableView1;
        protected UITableView TableView2;
        UIView mainView;
        EvdavanFullscreenWaitView waitView;
        UIButton Menu1;
        UIButton Menu2;
        UILabel lbMenu1;
        UILabel lbMenu2;
        UIImageView upperEdge;
        UIImageView bottomEdge;
        /// <summary>
        /// Set in OnCreate to 44 (nav bar) + 56 (menu strip) = 100. Both tables and the slide
        /// animations use it as their y position.
        /// </summary>
        private float tableTop;
        /// <summary>
        /// Lets a second RefreshDataFromServer call return at once while one is already running.
        /// </summary>
        bool isUpdateRunning = false;
        /// <summary>
        /// Starts 100 days in the past so that the first OnResume check, lastRefresh &lt;
        /// Controller.LastRebuild, passes for any recent controller rebuild. OnCreate fills the
        /// tables through RefreshTableView, which does not update this stamp.
        /// </summary>
        DateTime lastRefresh = DateTime.Now.AddDays(-100);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestedOrientation = ScreenOrientation.Portrait;

            // The nav bar's back button goes through the same path as the hardware back key.
            UIButton btnBack = Helper.SetNavBar(NavBar, Translations.MSG("ranking_title"), Helper.NavarButtonIcons.prev);
            btnBack.TouchUpInside += (s, e) => OnBackPressed();

            mainView = new UIView();
            mainView.Frame = this.View.Frame;
            mainView.BackgroundColor = UIColor.White;
            mainView.UserInteractionEnabled = true;
            this.View.AddSubview(mainView);

            // The background starts at y=44, below the 44-high nav bar. Layout here uses a fixed
            // 320-wide coordinate space.
            UIImageView bg = new UIImageView(new RectangleF(0, 44, 320, this.View.Frame.Height));
            bg.Image = UIImage.FromFile("Images/form_bg.png");
            bg.ContentMode = UIViewContentMode.ScaleToFill;
            mainView.AddSubview(bg);

            mainView.Frame = this.View.Frame;

            // The wait view is added to this.View after mainView, so it covers the content.
            // OnResume brings it to the front again in case later views were added above it.
            if (waitView == null)
            {
                waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, this.View.Frame.Height));
                this.View.AddSubview(waitView);
            }

            UIImageView topImage = new UIImageView(new RectangleF(0, 44, 320, 56));
            topImage.Image = UIImage.FromFile("Images/menu1_white_bg.png");
            mainView.AddSubview(topImage);

            // Left arrow at x=10, y=54, which is 10 inside the 56-high strip at y=44. It is added
            // to this.View, not mainView, so it stays above the sliding content.
            Menu1 = UIButton.FromType(UIButtonType.Custom);
            Menu1.Frame = new RectangleF(topImage.Frame.X + 10, topImage.Frame.Y + 10, 38, 38);
            Menu1.BackgroundColor = UIColor.Clear;
            Menu1.SetBackgroundImage(UIImage.FromFile("Images/rankingarrow_left.png"), UIControlState.Normal);
            Menu1.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
            this.View.AddSubview(Menu1);
            Menu1.UserInteractionEnabled = true;
            Menu1.TouchUpInside += (object sender, EventArgs e) =>
                {
                    MenuMoveToLeft();
                };

            Menu2 = UIButton.FromType(UIButtonType.Custom);
            // Right arrow mirrored from the left one. With the strip's right edge at 320 it lands
            // at x = 320 - 38 - 10 = 272.
            Menu2.Frame = new RectangleF(topImage.Frame.Right - 38 - 10, topImage.Frame.Y + 10, 38, 38);
            Menu2.BackgroundColor = UIColor.Clear;
            Menu2.SetBackgroundImage(UIImage.FromFile("Images/rankingarrow_right.png"), UIControlState.Normal);
            Menu2.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
            this.View.AddSubview(Menu2);
            Menu2.UserInteractionEnabled = true;
            Menu2.TouchUpInside += (object sender, EventArgs e) =>
                {
                    MenuMoveToRight();
                };

            lbMenu1 = new UILabel(new RectangleF(menuLabelX, topImage.Frame.Y + 10, 224, 40));
            lbMenu1.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName, 22.0f);
            lbMenu1.TextColor = Helper.DarkGrayTitleTextColor;
            lbMenu1.TextAlignment = UITextAlignment.Center;
            // lbMenu1 moves together with TableView1 in the slide animations, and lbMenu2 with
            // TableView2.
            lbMenu1.Text = Translations.MSG("ranking_worldtop");
            mainView.AddSubview(lbMenu1);

            lbMenu2 = new UILabel(new RectangleF(menuLabelX, topImage.Frame.Y + 10, 224, 40));
            lbMenu2.Font = UIFont.FromName(Helper.CondensedDemiBoldFontName, 22.0f);
            lbMenu2.TextColor = Helper.DarkGrayTitleTextColor;
            lbMenu2.TextAlignment = UITextAlignment.Center;
            // This first text uses the login's LocationName. RefreshTableView later replaces it
            // with Controller.GetRegionName(). The label starts hidden to match the hidden
            // TableView2.
            lbMenu2.Text = (MeltaTor.BLService.login != null ? MeltaTor.BLService.login.LocationName : "") + " " + Translations.MSG("ranking_regiontop");
            lbMenu2.Hidden = true;
            mainView.AddSubview(lbMenu2);

            float topMenu = 56;
            tableTop = 44 + topMenu;
            TableView1 = new UITableView();
			// Both tables share the same frame from y=100 to the bottom. Only one of them is
			// visible at a time.
			TableView1.Frame = new RectangleF(0, tableTop, 320, this.View.Frame.Height - tableTop);
            // Pull-to-refresh on either table calls onRefresh on this activity.
            TableView1.OnRefresh = this;
            mainView.AddSubview(TableView1);

            TableView2 = new UITableView();
			TableView2.Frame = new RectangleF(0, tableTop, 320, this.View.Frame.Height - tableTop);
            TableView2.OnRefresh = this;
            TableView2.Hidden = true;
            mainView.AddSubview(TableView2);

            // Records the final frames as the animation origin used by the
            // AnimateTranslateXRelativeOrigin calls in MenuMoveToLeft/Right. It must run after the
            // frames are set and before any slide.
            lbMenu1.SetAnimationOriginalToCurrent();
            lbMenu2.SetAnimationOriginalToCurrent();
            TableView1.SetAnimationOriginalToCurrent();
            TableView2.SetAnimationOriginalToCurrent();

            // Fills both tables from the Model already held, before any server refresh.
            RefreshTableView();

            // A thin edge image drawn over the top of the tables at tableTop. It is added last so
            // it lies above them.
            upperEdge = new UIImageView(new RectangleF(0, tableTop, this.View.Frame.Width, 10f));
            upperEdge.Image = UIImage.FromFile("Images/noisy_edge_down.png");
            upperEdge.ContentMode = UIViewContentMode.ScaleToFill;
            this.View.AddSubview(upperEdge);
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            // Clearing each source stops its photo worker thread before the source is detached.
            if (TableView1.DataSource != null && TableView1.DataSource is RankingTableViewDataSource)
                ((RankingTableViewDataSource)TableView1.DataSource).Clear();
            
            TableView1.DataSource = null;

            if (TableView2.DataSource != null && TableView2.DataSource is RankingTableViewDataSource)
                ((RankingTableViewDataSource)TableView2.DataSource).Clear();

            TableView2.DataSource = null;
            base.OnDestroy();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Without a controller or a login, the screen cannot be built, so the app is restarted
            // and nothing else runs.
            if (Controller == null || MeltaTor.BLService.login == null)
            {
                Helper.RestartApp();
                return;
            }

            if (Controller == null)
                return;

            // The service has data newer than the controller's last rebuild. The fetch runs on a
            // thread so the UI is not blocked; when it finishes, RefreshDataFromServer calls
            // Rebuild on the UI thread.
            if (Controller.LastRebuild < MeltaTor.BLService.LastUpdated)
            {
                th1 = new Thread(RefreshDataFromServer);
                th1.Start();
            }

            // This check does not depend on the thread above. Both may fire, and the local rebuild
            // shows current Model data until the fetch completes.
            if (lastRefresh < Controller.LastRebuild)
            {
                Rebuild();
            }

            waitView.BringToFront();
        }

        /// <summary>
        /// Drawing happens through Rebuild and RefreshTableView, not through Render.
        /// </summary>
        public override void Render()
        {
        }

        public void Rebuild()
        {
            // The stamp is taken before refreshing, so OnResume skips the rebuild until
            // Controller.LastRebuild moves past it.
            lastRefresh = DateTime.Now;
            RefreshTableView();
        }

        /// <summary>
        /// Replaces both data sources and reloads both tables. It also ends any pull-to-refresh
        /// spinner and updates the region label.
        /// </summary>
        private void RefreshTableView()
        {
            TableView1.BackgroundColor = UIColor.Clear;
            // Each refresh creates new data sources, and each one starts its own image queue
            // thread in its constructor, so the previous ones are cleared first.
            if (TableView1.DataSource is RankingTableViewDataSource)
                ((RankingTableViewDataSource)TableView1.DataSource).Clear();
            // Both sources read the same Model. TableView1 shows RankingListType.me and TableView2
            // shows RankingListType.garrison.
            TableView1.DataSource = new RankingTableViewDataSource(this.Model, RankingListType.me, this);
            TableView1.ReloadData();
            // Ends the pull-to-refresh state on every rebuild, including rebuilds not started by a
            // pull.
            TableView1.OnRefreshComplete();

            TableView2.BackgroundColor = UIColor.Clear;
            if (TableView2.DataSource is RankingTableViewDataSource)
                ((RankingTableViewDataSource)TableView2.DataSource).Clear();
            TableView2.DataSource = new RankingTableViewDataSource(this.Model, RankingListType.garrison, this);
            TableView2.ReloadData();
            TableView2.OnRefreshComplete();

            // Controller.GetRegionName is called only while a login exists; otherwise the label
            // starts with an empty name.
            lbMenu2.Text = (MeltaTor.BLService.login != null ? Controller.GetRegionName() : "") + " " + Translations.MSG("ranking_regiontop");
        }

        /// <summary>
        /// PullToRefreshListView.OnRefreshListener callback, raised by either table.
        /// </summary>
        public void onRefresh()
        {
            CheckForTableRefresh();
        }

        private void CheckForTableRefresh()
        {
            {
                // Each pull starts a new thread. If a refresh is already running, the thread
                // returns at the isUpdateRunning check.
                th1 = new Thread(RefreshDataFromServer);
                th1.Start();
            }
        }

        /// <summary>
        /// Runs on a background thread. It shows the wait view on the UI thread, runs
        /// Controller.Rebuild(true) on this thread, and on failure logs the error and posts an
        /// alert. It then posts the table rebuild and hides the wait view, whether the fetch
        /// succeeded or not.
        /// </summary>
        public void RefreshDataFromServer()
        {
            if (isUpdateRunning)
                return;

            isUpdateRunning = true;
            InvokeOnMainThread((Action)(() =>
                {
                    try
                    {
                        if (waitView != null)
                        {
                            waitView.Hidden = false;
                            waitView.StartAnimating();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Utility.AddToTextLog("Wait initalization: " + ex.Message);
                    }
                }));

            try
            {
                // A blocking call, which is why this method never runs on the UI thread.
                Controller.Rebuild(true);
            }
            catch (System.Exception ex)
            {
                Utility.AddToTextLog("Refresh from sever failed: " + ex.Message);

                InvokeOnMainThread((Action)(() =>
                    {
                        UIAlertView alert = new UIAlertView("", ex.Message, null, "OK", null);
                        alert.Show(this);
                    }));
            }

            // The tables are rebuilt even after a failed fetch, so they show whatever the Model
            // holds at that point.
            InvokeOnMainThread((Action)(() =>
                {
                    try
                    {
                        Rebuild();
                    }
                    catch (System.Exception ex)
                    {
                        Utility.AddToTextLog("Refresh from sever UI update failed: " + ex.Message);
                    }

                    if (waitView != null)
                    {
                        waitView.Hidden = true;
                        waitView.StopAnimating();
                    }
                }));

            // The flag is cleared once the UI actions are posted. The posted rebuild may not have
            // run yet.
            isUpdateRunning = false;
        }

        /// <summary>
        /// Swipe gestures do nothing; switching lists happens only through the arrow buttons.
        /// </summary>
        public void HandleSwipeLeft()
        {
        }

        public void HandleSwipeRight()
        {
        }

        /// <summary>
        /// Slides the content leftward. For example, with VisibleIndex 1, TableView2 is placed at
        /// x=320 just off the right edge, with its label at 48 + 320 = 368, and both move to their
        /// origin. TableView1 and lbMenu1 move 320 to the left, then are hidden and VisibleIndex
        /// becomes 2.
        /// </summary>
        public void MenuMoveToLeft()
        {
            float animSec = 0.3f;
            System.Console.WriteLine("MenuMoveToLeft starting VisibleIndex:" + VisibleIndex);

            switch (VisibleIndex)
            {
                case 1:
                    TableView2.Frame = new RectangleF(320, tableTop, 320, this.View.Frame.Height - tableTop);
                    TableView2.Hidden = false;
                    TableView2.AnimateTranslateXRelativeOrigin(1, 0, animSec);

                    lbMenu2.Frame = new RectangleF(menuLabelX + 320, lbMenu2.Frame.Y, lbMenu2.Frame.Width, lbMenu2.Frame.Height);
                    lbMenu2.Hidden = false;
                    lbMenu2.AnimateTranslateXRelativeOrigin(1, 0, animSec);

                    TableView1.AnimateTranslateXRelativeOrigin(0, -320, animSec);
                    // The completion callback is attached only to the label animation. The table
                    // animation has the same 0.3 s duration, so both finish together.
                    lbMenu1.AnimateTranslateXRelativeOrigin(0, -320, animSec, (x, y) =>
                        {
                            TableView1.Hidden = true;
                            lbMenu1.Hidden = true;
                            VisibleIndex = 2;
                            System.Console.WriteLine("MenuMoveToLeft new VisibleIndex:" + VisibleIndex);
                        });
                    break;
                case 2:
                    TableView1.Frame = new RectangleF(320, tableTop, 320, this.View.Frame.Height - tableTop);
                    TableView1.Hidden = false;
                    TableView1.AnimateTranslateXRelativeOrigin(1, 0, animSec);

                    lbMenu1.Frame = new RectangleF(menuLabelX + 320, lbMenu1.Frame.Y, lbMenu1.Frame.Width, lbMenu1.Frame.Height);
                    lbMenu1.Hidden = false;
                    lbMenu1.AnimateTranslateXRelativeOrigin(1, 0, animSec);

                    TableView2.AnimateTranslateXRelativeOrigin(0, -320, animSec);
                    lbMenu2.AnimateTranslateXRelativeOrigin(0, -320, animSec, (x, y) =>
                    {
                        TableView2.Hidden = true;
                        lbMenu2.Hidden = true;
                        VisibleIndex = 1;
                        System.Console.WriteLine("MenuMoveToLeft new VisibleIndex:" + VisibleIndex);
                    });

                    break;
                default:
                    // Any VisibleIndex other than 1 or 2 leaves the screen unchanged.
                    return;
            }
        }

        /// <summary>
        /// Mirror of MenuMoveToLeft. The incoming list starts at x = -320, with its label at 48 -
        /// 320 = -272, and the outgoing list moves 320 to the right. On completion it is hidden and
        /// VisibleIndex flips.
        /// </summary>
        public void MenuMoveToRight()
        {
            float animSec = 0.3f;
            System.Console.WriteLine("MenuMoveToRight starting VisibleIndex:" + VisibleIndex);

            switch (VisibleIndex)
            {
                case 1:
                    TableView2.Frame = new RectangleF(-320, tableTop, 320, this.View.Frame.Height - tableTop);
                    TableView2.Hidden = false;
                    TableView2.AnimateTranslateXRelativeOrigin(1, 0, animSec);

                    lbMenu2.Frame = new RectangleF(menuLabelX - 320, lbMenu2.Frame.Y, lbMenu2.Frame.Width, lbMenu2.Frame.Height);
                    lbMenu2.Hidden = false;
                    lbMenu2.AnimateTranslateXRelativeOrigin(1, 0, animSec);

                    TableView1.AnimateTranslateXRelativeOrigin(0, 320, animSec);
                    lbMenu1.AnimateTranslateXRelativeOrigin(0, 320, animSec, (x, y) =>
                    {
                        TableView1.Hidden = true;
                        lbMenu1.Hidden = true;
                        VisibleIndex = 2;
                        System.Console.WriteLine("MenuMoveToRight new VisibleIndex:" + VisibleIndex);
                    });
                    break;
                case 2:
                    TableView1.Frame = new RectangleF(-320, tableTop, 320, this.View.Frame.Height - tableTop);
                    TableView1.Hidden = false;
                    TableView1.AnimateTranslateXRelativeOrigin(1, 0, animSec);

                    lbMenu1.Frame = new RectangleF(menuLabelX - 320, lbMenu1.Frame.Y, lbMenu1.Frame.Width, lbMenu1.Frame.Height);
                    lbMenu1.Hidden = false;
                    lbMenu1.AnimateTranslateXRelativeOrigin(1, 0, animSec);

                    TableView2.AnimateTranslateXRelativeOrigin(0, 320, animSec);
                    lbMenu2.AnimateTranslateXRelativeOrigin(0, 320, animSec, (x, y) =>
                    {
                        TableView2.Hidden = true;
                        lbMenu2.Hidden = true;
                        VisibleIndex = 1;
                        System.Console.WriteLine("MenuMoveToRight new VisibleIndex:" + VisibleIndex);
                    });

                    break;
                default:
                    return;
            }
        }
        // ------------------------- TABLEVIEW SOURCE ---------------------------------
        public class RankingTableViewDataSource : BaseAdapter
        {
            /// <summary>
            /// One photo request: the image view to fill, the account, the photo name and the
            /// requested pixel size. pos and ranking travel with it.
            /// </summary>
            public class ImageThreadParameters
            {
                public UIImageView view { get; set; }
                public int accountID { get; set; }
                public string photoName { get; set; }
                public int pos { get; set; }
                public float width { get; set; }
                public float height { get; set; }

                public Ranking ranking;
            }

            private RankingListType listType;
            private RankingListSet list;
            IMXView parent;
            UIFont TitleFont;
            UIFont PointsFont;
            /// <summary>
            /// Worker thread started in the constructor. runQueue keeps its loop going until
            /// Dispose sets it to false.
            /// </summary>
            Thread thQueueWorker;
            bool runQueue;

            /// <summary>
            /// Pixel scale for photo requests. A 50x50 slot asks for 100x100 pixels on retina
            /// screens and 50x50 otherwise.
            /// </summary>
            int m = Helper.IsRetina ? 2 : 1;

            /// <summary>
            /// The constructor starts the worker thread, so every instance needs Clear (Dispose) or
            /// its loop keeps polling.
            /// </summary>
            public RankingTableViewDataSource(RankingListSet list, RankingListType type, IMXView parent)
            {
                TitleFont = UIFont.FromName(Helper.CondensedDemiBoldFontName, 17.0f);
                PointsFont = UIFont.FromName(Helper.CondensedBoldFontName, 17.0f);
                this.list = list;
                listType = type;
                this.parent = parent;
                thQueueWorker = new Thread(QueueWorker);
                thQueueWorker.Start();
            }

            /// <summary>
            /// Called by the activity before it replaces or drops this source.
            /// </summary>
            public void Clear()
            {
                this.Dispose(true);
            }

            /// <summary>
            /// Stops the worker loop, drops the list and parent references, and aborts the worker
            /// and th. Count and GetView dereference list, so the adapter must not be queried after
            /// this.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                runQueue = false;
                parent = null;
                list = null;
                base.Dispose(disposing);

                try
                {
                    thQueueWorker.Abort();
                    thQueueWorker = null;
                }
                catch (Exception ex)
                {
                    // Abort failures are logged rather than thrown, so disposal still finishes.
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
                    {
                        // thread is already dead - no abort needed
                    }
                }
            }

            /// <summary>
            /// The row count for this source's list type, taken from the shared RankingListSet.
            /// </summary>
            public override int Count
            {
                get
                {
                    return list.GetCount(listType);
                }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                // Items are not exposed as Java objects. A row's data lives in
                // UIRankingTableCell.c, and GetItemId gives the account.
                return null;
            }

            public override long GetItemId(int position)
            {
                // Returns the row's AccountID, or 0 when the position is past the end of the list.
                if (list.GetCount(listType) > position)
                    return list.GetPos(listType, position).AccountID;
                else
                    return 0;
            }

            protected void FaceClicked(object s, EventArgs e)
            {
                Utility.AddToTextLog("Face clicked");
                // Expects the sender's Tag to be the UIButton whose ExtraTag is the cell; GetView
                // sets that ExtraTag.
                Ranking r = ((UIRankingTableCell)((UIButton)((Button)s).Tag).ExtraTag).c;

                string route = "";
                // Only positive account ids navigate. For example, AccountID 42 gives the route
                // "profile/42".
                if (r.AccountID > 0)
                {
                    route = "profile/" + r.AccountID;
					MonoCross.Navigation.MXNavigationExtensions.Navigate (parent, route);
                }
            }

            /// <summary>
            /// Takes requests from queue whenever there are any. When queue is empty it sleeps 10
            /// ms per pass; after more than 100 idle passes (about one second) it retries one item
            /// from queue_retry per 10 ms pass until that queue empties. Then the idle count
            /// resets. Any new request resets the count.
            /// </summary>
            private void QueueWorker()
            {
                runQueue = true;
                bool started = false;
                int timeout = 0;
                while (runQueue)
                {
                    if (queue.Count > 0)
                    {
                        timeout = 0;
                        ImageThreadParameters p = (ImageThreadParameters)queue.Dequeue();

                        AsycPhotoLoad(p);
                        if (!started)
                        {
                            started = true;
                        }
                    }
                    else
                    {
                        Thread.Sleep(10);
                        timeout++;
                        if (timeout > 100)
                        {
                            // retrying here
                            if (queue_retry.Count > 0)
                            {
                                ImageThreadParameters p = (ImageThreadParameters)queue_retry.Dequeue();
                                AsycPhotoLoad(p);
                            }
                            else
                            {
                                timeout = 0;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Builds a row view on first use and reuses convertView after that. The cell is
            /// 320x70. A 46x46 face at (23,12) sits inside a 50x50 frame image at (21,10), which
            /// leaves a 2-unit border, and the frame's z of 101 keeps it above the face's 100.
            /// </summary>
            public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
            {
                // Re-use or create a new view
                UIRankingTableCell view = null;

                if (convertView == null)
                {
                    //we have a new ITEM
                    view = new UIRankingTableCell(parent.Context);
                    view.frame = new RectangleF(0, 0, 320, 70);
                    view.lbTitle1 = new UILabel();
                    view.lbTitle1.BackgroundColor = UIColor.Clear;
                    view.lbTitle1.ShadowColor = Helper.LightGrayTextColor;
                    view.lbTitle1.ShadowOffset = new SizeF(0.5f, 0.5f);
                    view.AddSubview(view.lbTitle1);

                    view.lbTitle2 = new UILabel();
                    view.lbTitle2.BackgroundColor = UIColor.Clear;
                    view.lbTitle2.Font = PointsFont;
                    view.lbTitle2.TextColor = Helper.DarkGrayTitleTextColor;
                    view.lbTitle2.TextAlignment = UITextAlignment.Right;
                    view.lbTitle2.Frame = new RectangleF(235, 20, 70, 30);
                    view.lbTitle2.ShadowColor = Helper.LightGrayTextColor;
                    view.lbTitle2.ShadowOffset = new SizeF(0.5f, 0.5f);

                    
                    view.AddSubview(view.lbTitle2);

                    view.cellFace = new UIImageView();
                    view.cellFace.Frame = new RectangleF(23, 12, 46, 46);
                    view.cellFace.Layer.ZPosition = 100;
                    view.cellFace.ContentMode = UIViewContentMode.ScaleAspectFill;
                    view.AddSubview(view.cellFace);

                    view.cellButtonFace = UIButton.FromType(UIButtonType.Custom);
                    view.cellButtonFace.Frame = new RectangleF(21, 10, 50, 50);
                    view.AddSubview(view.cellButtonFace);

                    view.cellFrame = new UIImageView();
                    view.cellFrame.Frame = new RectangleF(21, 10, 50, 50);
                    view.cellFrame.Image = UIImage.FromFile("Images/profileframe.png");
                    view.cellFrame.Layer.ZPosition = 101;
                    view.AddSubview(view.cellFrame);
                }
                else
                {
                    // Reuse the view
                    view = ((UIRankingTableCell)convertView);
                }

                // Out-of-range positions return no view.
                if (position < 0 || position >= list.GetCount(listType))
                {
                    return null;
                }

                // Set the image
                view.cellButtonFace.ExtraTag = view;

                Ranking newData = list.GetPos(listType, position);
                view.c = newData;

                // The placeholder is set before the photo is queued, so a reused cell does not
                // show the previous row's photo while the new one loads.
                view.cellFace.Image = UIImage.FromFile("Images/noprofile.png");
                ((Android.Views.View)view.cellFace).Invalidate();
                view.cellFace.Alpha = 1;

                string txt = "";
                // Keyed by the cell's face view, so requests for a reused view share a key. The
                // size is 50 * m pixels.
                queue.Enqueue(new ImageThreadParameters()
                {
                    view = view.cellFace,
                    ranking = newData,
                    accountID = newData.AccountID,
                    photoName = newData.PhotoLink,
                    pos = position,
                    width = 50 * m,
                    height = 50 * m
                }, view.cellFace);

                // RowType 0 is a ranked row: its title is the Rank, ". " and then the display name
                // (Rank 3 gives "3. " then the name), with points and a framed photo. Any other
                // row type shows only the display name, with no points and no photo.
                if (newData.RowType == 0)
                {
                    txt = newData.Rank + ". " + newData.DisplayName;
                    view.lbTitle2.Text = newData.Points.ToString();
                    view.cellFace.Hidden = false;
                    view.cellFrame.Hidden = false;
                }
                else
                {
                    txt = newData.DisplayName;
                    view.lbTitle2.Text = "";
                    view.cellFace.Hidden = true;
                    view.cellFrame.Hidden = true;
                }
                int titleX = 85;
                view.lbTitle1.Frame = new RectangleF(titleX, 20, 170, 33);
                SpannableString spannableString = new SpannableString(txt);
                // The logged-in account's row is drawn in SelectedMenuColor for both labels; every
                // other row is dark gray. This needs BLService.login to be non-null.
                if (newData.AccountID == MeltaTor.BLService.login.AccountID)
                {
                    spannableString.SetSpan(new CustomTextAppearanceSpan(TitleFont.typeface, TitleFont.size, Helper.SelectedMenuColor), 0, txt.Length, SpanTypes.ExclusiveExclusive);
                    view.lbTitle2.TextColor = Helper.SelectedMenuColor;
                }
                else
                {
                    spannableString.SetSpan(new CustomTextAppearanceSpan(TitleFont.typeface, TitleFont.size, Helper.DarkGrayTitleTextColor), 0, txt.Length, SpanTypes.ExclusiveExclusive);
                    view.lbTitle2.TextColor = Helper.DarkGrayTitleTextColor;
                }
                // The styled text goes to the label's inner tv so the span's font and colour
                // apply.
                view.lbTitle1.tv.TextFormatted = spannableString;
                view.lbTitle1.tv.SetLineSpacing(0, UILabel.StandardSpacing);
                
                return view;
            }

            /// <summary>
            /// queue holds requests from GetView. queue_retry holds requests whose picture came
            /// back null; the worker retries them once it has been idle for about a second.
            /// </summary>
            SingleItemQueue<ImageThreadParameters, UIImageView> queue = new SingleItemQueue<ImageThreadParameters, UIImageView>();
            SingleItemQueue<ImageThreadParameters, UIImageView> queue_retry = new SingleItemQueue<ImageThreadParameters, UIImageView>();
            Thread th = null;
            public static UIImage lineImage;

            /// <summary>
            /// Runs on the worker thread. It gets the picture from Helper.GetProfilePic_cache,
            /// which reports whether it had to download it, then posts the image change to the UI
            /// thread and blocks until that has run. As a result the worker handles one photo at a
            /// time.
            /// </summary>
            public void AsycPhotoLoad(object p)
            {
                if (p == null)
                    return;

                ImageThreadParameters param = (ImageThreadParameters)p;
                UIImage pic;

                if (param.photoName != "")
                {
                    bool wasDownloaded = false;
                    pic = Helper.GetProfilePic_cache(param.accountID, param.photoName, (int)param.width, (int)param.height, out wasDownloaded);
                    if (pic != null && param.view != null)
                    {
                        var remoteCommandDoneEvent = new AutoResetEvent(false);
                        Action action = () => {
                            // Every path through the action must Set the event; otherwise WaitOne
                            // below would block the worker for good.
                            if (param.view == null)
                            {
                                remoteCommandDoneEvent.Set();
                                return;
                            }

                            UIImageView iv = param.view;
                            iv.Image = pic;

                            // A reused view may still be running the fade from an earlier photo,
                            // so that fade is cancelled before the new one starts.
                            if (iv.Animation != null && iv.Animation.HasStarted && !iv.Animation.HasEnded && iv.Animation.GetType() == typeof(AlphaAnimation))
                            {
                                Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
                                iv.Animation.Cancel();
                            }

                            // Downloaded photos fade in over 0.5 s; cached ones take 0.1 s.
                            iv.AnimateAlpha(0, 1, wasDownloaded ? 0.5f : 0.1f);
                            remoteCommandDoneEvent.Set();
                        };

                        // Marshal processing to the UI thread
                        ((Android.App.Activity)parent).RunOnUiThread(action);

                        // Wait for it to run
                        remoteCommandDoneEvent.WaitOne();
                    }
                    else if (pic == null && param.view != null)
                    {
                        // A null picture is queued for a later retry rather than dropped.
                        queue_retry.Enqueue(param, param.view);
                    }
                }
                else
                {
                    // With no photo name, the view gets the placeholder at full alpha and
                    // ScaleToFill, and nothing is fetched.
                    var remoteCommandDoneEvent = new AutoResetEvent(false);
                    Action action = () =>
                    {
                        if (param.view == null)
                        {
                            remoteCommandDoneEvent.Set();
                            return;
                        }

                        UIImageView iv = param.view;
                        iv.Image = UIImage.FromFile("Images/noprofile.png");

                        if (iv.Animation != null && iv.Animation.HasStarted && !iv.Animation.HasEnded && iv.Animation.GetType() == typeof(AlphaAnimation))
                        {
                            Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
                            iv.Animation.Cancel();
                        }

                        iv.Alpha = 1;
                        iv.ContentMode = UIViewContentMode.ScaleToFill;
                        remoteCommandDoneEvent.Set();
                    };

                    // Marshal processing to the UI thread
                    ((Android.App.Activity)parent).RunOnUiThread(action);

                    // Wait for it to run
                    remoteCommandDoneEvent.WaitOne();
                }

                return;
            }
        }

        /// <summary>
        /// Row view built by GetView. It keeps the row's Ranking in c so handlers can get it back
        /// from the view.
        /// </summary>
        public class UIRankingTableCell : UITableViewCell
        {
            public Ranking c;
            public UIImageView cellFace;
            public UIButton cellButtonFace;
            public UIImageView cellFrame;
            public UILabel lbTitle1;
            public UILabel lbTitle2;
            public int follow;

            public UIRankingTableCell(Android.Content.Context ctx)
                : base(ctx)
            {
            }

            /// <summary>
            /// Drops the subview references before the base dispose.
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
