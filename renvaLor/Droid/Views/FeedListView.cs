/*
 * Shows a feed as a pull-to-refresh list with two tabs, built from iOS-style wrapper controls on
 * Android. OnCreate lays out the nav bar, backgrounds, tab buttons and table, has the controller
 * rebuild, then installs a FeedTableViewDataSource over Model. The adapter builds each row in
 * GetView and enqueues image requests, which its own worker thread drains through AsycPhotoLoad,
 * posting each image to the UI thread and waiting until it is applied; requests whose image comes
 * back null go to a retry queue tried when idle. Tab switches, OnResume and pull-to-refresh all
 * end in Rebuild, which swaps in a new adapter and disposes the old one, stopping its worker.
 * Pull-to-refresh and photo taps run on new threads and post wait-view changes back to the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using MonoCross.Navigation;
using MonoCross.Utilities;
using System.Threading;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using renvaLor.Droid.UILib;

namespace renvaLor.Droid.Views
{
    /// <summary>
    /// Portrait is fixed both here and again in OnCreate; implementing OnRefreshListener lets the
    /// table call onRefresh when the user pulls down.
    /// </summary>
    [Activity(Label = "Feed list", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class FeedListView : UIViewActivity<FeedList, Controllers.FeedController>, PullToRefreshListView.OnRefreshListener
	{
		#region Constants

		private const float kRefreshViewHeight = 65;

		#endregion

        
        /// <summary>
        /// Time of the last adapter rebuild done through Rebuild; OnResume compares it with
        /// Controller.LastRebuild so the list is rebuilt only when the controller holds newer data.
        /// </summary>
        DateTime lastRefresh = DateTime.Now;

		#region Properties
		#endregion

		#region Outlets

        protected UIImageView PopupView;
        private UIView baseView;

        /// <summary>
        /// Created in OnCreate; every refresh path replaces its DataSource instead of updating the
        /// current adapter in place.
        /// </summary>
        protected UITableView TableView;

        /// <summary>
        /// Full-screen wait indicator; shown and hidden only through posts to the UI thread and
        /// brought to front so it covers the rows.
        /// </summary>
        private EvdavanFullscreenWaitView waitView;

        /// <summary>
        /// Tab buttons: Menu1 selects Controller.Mode 0 and Menu2 Mode 1; the selected one is
        /// coloured SelectedMenuColor and the other FeedLightTextColor.
        /// </summary>
        private UIButton Menu1;
        private UIButton Menu2;
        private UILabel titleView;

		#endregion

        #region Life cycle

        /// <summary>
        /// Order matters here: views added later draw above earlier ones, so the wait view is
        /// brought to front at the end, and the controller is rebuilt before RefreshTableView
        /// creates the first adapter from Model.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;

            // The back button only forwards to OnBackPressed, which itself only calls the base
            // activity.
            UIButton backButon = Helper.SetNavBar(this.NavBar, Translations.MSG("feed_title"), Helper.
            NavarButtonIcons.prev, out titleView);
            backButon.TouchUpInside += (s, e) =>
            {
                OnBackPressed();
            };

            Helper.CalcThumbSizes(2);

            // Layout uses a fixed width of 320 and starts content at y 44, just below the nav bar.
            UIImageView noisyBg = new UIImageView(new RectangleF(0, 44, 320, this.View.Frame.Height));
            noisyBg.Image = UIImage.FromFile("Images/contest_bg.png");
            noisyBg.ContentMode = UIViewContentMode.ScaleToFill;
            this.View.AddSubview(noisyBg);

            if (waitView == null)
            {
                waitView = Helper.BuildWaitView(new RectangleF(0, 44, 320, this.View.Frame.Height));
                this.View.AddSubview(waitView);
            }

            baseView = new UIView { Frame = new RectangleF(0, 44, 320, this.View.Frame.Height) };
            this.View.AddSubview(baseView);

            if (waitView == null)
            {
                waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, this.View.Frame.Height));
                this.View.AddSubview(waitView);
            }

            // Runs before the first adapter exists, so the adapter built by RefreshTableView below
            // reads the rebuilt Model.
            this.Controller.Rebuild(true);

            UIImageView bar = new UIImageView(new RectangleF(0, 0, 320, 34));
            bar.Image = UIImage.FromFile("Images/menu_white_bg.png");
            baseView.AddSubview(bar);

            Menu1 = UIButton.FromType(UIButtonType.Custom);
            // Added to View rather than baseView, so its y is absolute: 44 + 0 + 2 = 46; width is
            // half the 320 bar, 160, on the left.
            Menu1.Frame = new RectangleF(bar.Frame.X, 44 + bar.Frame.Y + 2, bar.Frame.Width / 2, bar.Frame.Height);
            Menu1.BackgroundColor = UIColor.Clear;
            Menu1.SetTitle(Translations.MSG("feed_followers"), UIControlState.Normal);
            Menu1.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15);
            Menu1.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
            Menu1.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
            base.View.AddSubview(Menu1);

            Menu1.UserInteractionEnabled = true;

            // Does nothing when Mode 0 is already active; otherwise recolours both tabs first,
            // then rebuilds controller and adapter, showing any exception text in an alert.
            Menu1.TouchUpInside += (object sender, EventArgs e) =>
            {
                if (this.Controller.Mode != 0)
                {
                    this.Controller.Mode = 0;
                    Menu1.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
                    Menu2.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
                    try
                    {
                        this.Controller.Rebuild(false);
                        this.Rebuild();
                    }
                    catch (Exception se)
                    {
                        UIAlertView alert = new UIAlertView("", se.Message, null, "OK", null);
                        alert.Show(this);
                    }
                }
            };

            Menu2 = UIButton.FromType(UIButtonType.Custom);
            // Right half of the bar: x 160, width 160, same y of 46 as Menu1.
            Menu2.Frame = new RectangleF(bar.Frame.Width / 2, 44 + bar.Frame.Y + 2, bar.Frame.Width / 2, bar.Frame.Height);
            Menu2.BackgroundColor = UIColor.Clear;
            Menu2.SetTitle(Translations.MSG("feed_history"), UIControlState.Normal);
            Menu2.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15);
            Menu2.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
            Menu2.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
            base.View.AddSubview(Menu2);

            Menu2.UserInteractionEnabled = true;

            Menu2.TouchUpInside += (object sender, EventArgs e) =>
            {
                // Switches to the history feed. Errors are shown in an alert, as for the first tab.
                if (this.Controller.Mode != 1)
                {
                    this.Controller.Mode = 1;
                    Menu1.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
                    Menu2.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
                    try
                    {
                        this.Controller.Rebuild(false);
                        this.Rebuild();
                    }
                    catch (Exception se)
                    {
                        UIAlertView alert = new UIAlertView("", se.Message, null, "OK", null);
                        alert.Show(this);
                    }
                }
            };

            // One-pixel separator at x 160, between the two tab halves, inside baseView.
            UIImageView bar2 = new UIImageView(new RectangleF(0 + 160, 0, 1, 34));
            bar2.Image = UIImage.FromFile("Images/menu_white_sep.png");
            baseView.AddSubview(bar2);

            TableView = new UITableView();
            this.View.AddSubview(this.TableView);
            // Sits below the nav bar (44) and the tab bar (34): y is 78 and the height is ScreenH
            // minus 78.
            this.TableView.Frame = new RectangleF(0, 44 + 34, View.Frame.Width, UIView.ScreenH - 44 - 34);
            // Makes the pull gesture call onRefresh on this activity.
            this.TableView.OnRefresh = this;

            
            UIImageView noisyBg2 = new UIImageView(new RectangleF(0, 44, TableView.Frame.Width, TableView.Frame.Height - 44));
            noisyBg2.Image = UIImage.FromFile("Images/noisy_bg.png");

            // RefreshTableView is called directly here, so lastRefresh keeps its field-initializer
            // value until the first Rebuild.
            this.RefreshTableView();

            waitView.BringToFront();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }
        /// <summary>
        /// Clearing the adapter stops its worker thread and empties the static cell list before the
        /// activity goes; DataSource is then set to null so the table no longer refers to the
        /// disposed adapter.
        /// </summary>
        protected override void OnDestroy()
        {
            
            if (this.TableView != null && this.TableView.DataSource != null && this.TableView.DataSource is FeedListView.FeedTableViewDataSource)
            {
                ((FeedListView.FeedTableViewDataSource)this.TableView.DataSource).Clear();
                this.TableView.DataSource = null;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// With no controller or no login there is nothing to show, so the app is restarted and
        /// nothing else runs.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (this.Controller == null || BLService.login == null)
            {
                Helper.RestartApp("FeedListView.OnResume");
                return;
            }

            try
            {
                // First stage: the controller reloads from the service only when the service
                // changed after the controller's last rebuild.
                if (this.Controller.LastRebuild < BLService.LastUpdated)
                {
                    this.Controller.Rebuild(true);
                }
                // Second stage: the adapter is rebuilt only when the controller rebuilt after the
                // last Rebuild; since OnCreate leaves lastRefresh at construction time, the first
                // resume rebuilds whenever LastRebuild is later than that.
                if (this.lastRefresh < Controller.LastRebuild)
                {
                    this.Rebuild();
                }
            }
            catch (Exception e)
            {
                UIAlertView alert = new UIAlertView("", e.Message, null, "OK", null);
                alert.Show(this);
            }

            // Keeps the wait view above any rows the new adapter just added.
            this.View.BringSubviewToFront(waitView);
        }

        #endregion

        #region Action Handlers

        #endregion

        #region IMXDroidView methods

        /// <summary>
        /// Empty; the list is drawn through Rebuild and RefreshTableView instead.
        /// </summary>
        public override void Render()
        {
        }

        /// <summary>
        /// Touches the table, so it must run on the UI thread; RefreshDataFromServer reaches it
        /// through InvokeOnMainThread.
        /// </summary>
        public void Rebuild()
        {
            this.lastRefresh = DateTime.Now;

            RefreshTableView();
        }

        /// <summary>
        /// Always builds a fresh adapter from the current Model; OnRefreshComplete is called on
        /// every path, so a pending pull indicator is cleared even when the refresh came from a tab
        /// or OnResume.
        /// </summary>
        private void RefreshTableView()
        {
            this.TableView.BackgroundColor = Helper.NoisyBgBackColor;
            // The `as` cast gives null on the first call, when no FeedTableViewDataSource is
            // installed yet.
            FeedListView.FeedTableViewDataSource oldSource = this.TableView.DataSource as FeedListView.FeedTableViewDataSource;
            this.TableView.DataSource = new FeedListView.FeedTableViewDataSource(this.Model, this);
            // The new adapter is installed and reloaded before the old one is cleared, so the
            // table never points at a disposed adapter.
            this.TableView.ReloadData();
            // The previous adapter's worker thread is stopped once the new adapter is in place.
            if (oldSource != null)
            {
                oldSource.Clear();
            }
            this.TableView.OnRefreshComplete();
        }

        #endregion

        #region FeedTableViewDataSource

        /// <summary>
        /// Each instance starts one image worker thread in its constructor; the thread keeps
        /// looping until Dispose sets runQueue to false, so every replaced adapter needs Clear or
        /// Dispose.
        /// </summary>
        public class FeedTableViewDataSource : BaseAdapter
        {
            /// <summary>
            /// Static, so it is shared by all adapter instances and Clear on any one of them
            /// empties it for all; GetView here does not add to it.
            /// </summary>
            static public System.Collections.Generic.List<UIFeedTableCell> cells = new System.Collections.Generic.List<UIFeedTableCell>();

            public FeedTableViewDataSource(FeedList model, MonoCross.Navigation.IMXView parent)
            {
                // Fonts are loaded once per adapter and shared by every row it builds.
                this.TitleFont = UIFont.FromName("AvenirNextCnDemiBld.ttf", 17);
                this.TimeFont = UIFont.FromName("AvenirNextCnMedium.ttf", 13);
                this.CommentFont = UIFont.FromName("AvenirNextCnMediumIt.ttf", 13);
                this.model = model;
                this.parent = parent;

                // Started at once, so the worker may be polling before any row has been requested.
                this.thQueueWorker = new Thread(QueueWorker);
                this.thQueueWorker.Start();
            }

            //https://bugzilla.xamarin.com/show_bug.cgi?id=9186
            public void Clear()
            {
                cells.Clear();
                // Dispose does the real teardown: it stops the worker thread and drops parent and
                // model.
                this.Dispose(true);
            }

            protected override void Dispose(bool disposing)
            {
                // Cleared first so the worker loop exits at its next check of runQueue.
                this.runQueue = false;
                this.parent = null;
                this.model = null;

                base.Dispose(disposing);

                try
                {
                    if (this.thQueueWorker != null)
                    {
                        if (this.thQueueWorker.IsAlive)
                        {
                            // The worker gets one 500 ms chance to leave its loop on its own
                            // before being aborted.
                            Thread.Sleep(500);
                        }

                        if (this.thQueueWorker.IsAlive)
                        {
                            this.thQueueWorker.Abort();
                        }

                        this.thQueueWorker = null;
                    }
                }
                catch (Exception e)
                {
                    // Any failure while stopping the worker is only logged, so teardown continues
                    // to the photo thread below.
                    Utility.AddToTextLog(e.Message + "\n" + e.StackTrace);
                }

                // Also aborts the last thread started by PhotoClicked or SubPhotoClicked, if it is
                // still opening a photo.
                if (this.th != null && this.th.IsAlive)
                {
                    try
                    {
                        this.th.Abort();
                        this.th = null;
                    }
                    catch
                    {
                    }
                }
            }

            public override int Count
            {
                get
                {
                    // Reads the model directly, so the count follows the Model passed in when this
                    // adapter was built.
                    return model.Count;
                }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                // Always null; the list gets its content through GetView and its ids through
                // GetItemId.
                return null;
            }

            public override long GetItemId(int position)
            {
                // Positions past the end give id 0; for example, with 3 items, position 5 returns
                // 0.
                if (this.model.Count > position)
                {
                    return this.model[position].PhotoID;
                }
                return 0;
            }

            /// <summary>
            /// Pixel multiplier: 2 on retina screens, else 1, so a 50-point face is requested at
            /// 100 by 100 on retina.
            /// </summary>
            int m = Helper.IsRetina ? 2 : 1;

            /// <summary>
            /// Main request queue, filled by GetView and by the worker's one-time prefetch;
            /// queue_retry holds requests whose image came back null.
            /// </summary>
            SingleItemQueue<ImageThreadParameters, UIView> queue = new SingleItemQueue<ImageThreadParameters, UIView>();
            SingleItemQueue<ImageThreadParameters, UIView> queue_retry = new SingleItemQueue<ImageThreadParameters, UIView>();

            private Thread thQueueWorker;

            /// <summary>
            /// Runs until runQueue is false; Meduim counts idle 10 ms sleeps in a row and is reset
            /// to 0 whenever a main-queue item is handled.
            /// </summary>
            void QueueWorker()
            {
                runQueue = true;

                try
                {
                    bool done = false;

                    int Meduim = 0;

                    while (runQueue)
                    {
                        if (this.queue.Count > 0)
                        {
                            Meduim = 0;

                            ImageThreadParameters p = this.queue.Dequeue();

                            AsycPhotoLoad(p);

                            // After the first real request, the worker enqueues a prefetch of
                            // profile photos for positions 100 down to 1 that exist in the model;
                            // for a model of 30 items that is positions 29 to 1.
                            if (!done)
                            {
                                done = true;

                                for (int i = 100; i > 0; i--)
                                {
                                    if (i < this.model.Count)
                                    {
                                        FeedItem item = this.model[i];
                                        // view is null, so AsycPhotoLoad only loads these into the
                                        // cache and neither updates the UI nor retries them.
                                        this.queue.Enqueue(new ImageThreadParameters()
                                        {
                                            view = null,
                                            accountID = item.AccountID,
                                            photoName = item.ProfilePhoto,
                                            pos = i,
                                            width = 50 * m,
                                            height = 50 * m,
                                            isProfilePhoto = true
                                        }, null);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Thread.Sleep(10);

                            Meduim++;

                            // Retries start only after more than 100 idle passes, about a second
                            // without main-queue work; then one retry item is tried on each idle
                            // pass until queue_retry is empty.
                            if (Meduim > 100)
                            {
                                if (this.queue_retry.Count > 0)
                                {
                                    ImageThreadParameters p = this.queue_retry.Dequeue();

                                    AsycPhotoLoad(p);
                                }
                                else
                                {
                                    // An empty retry queue resets the idle count, so the next
                                    // retry waits another full idle second.
                                    Meduim = 0;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    //no action
                }
            }

            /// <summary>
            /// The sender's Tag is the wrapping UIButton and its ExtraTag is the cell set in
            /// GetView; a cell with no bound item opens the logged-in user's own profile.
            /// </summary>
            protected void FaceClicked(object s, EventArgs e)
            {
                Utility.AddToTextLog("Face clicked");
                FeedItem c = ((FeedListView.UIFeedTableCell)((UIButton)((Button)s).Tag).ExtraTag).c;
                string uid = "";
                if (c == null)
                    uid = "profile/" + BLService.login.AccountID;
                else
                    uid = "profile/" + c.AccountID;
                // Navigates to a route of the form profile/ followed by the account id.
                this.parent.Navigate(uid);
            }

            /// <summary>
            /// Opening a photo may block on a contest download, so OpenPhoto runs on a new thread;
            /// only the latest thread is kept in th for Dispose to abort.
            /// </summary>
            protected void PhotoClicked(object s, EventArgs e)
            {
                FeedItem c = ((FeedListView.UIFeedTableCell)((UIButton)((Button)s).Tag).ExtraTag).c;
                if (c != null)
                {
                    PhotoParam p = new PhotoParam();
                    p.PhotoID = c.PhotoID;
                    p.ContestID = c.ContestID;

                    Utility.AddToTextLog("PhotoClicked clicked:" + c.PhotoID + "  " + c.ContestID);
                    th = new Thread(((FeedListView)parent).OpenPhoto);
                    th.Start(p);
                }
            }

            protected void SubPhotoClicked(object s, EventArgs e)
            {
                // Here ExtraTag is the FeedThumbButton itself, set in its constructor, which
                // carries the photo and contest ids.
                UIButton btn = (UIButton)((Button)s).Tag;
                FeedThumbButton tmp = (FeedThumbButton)btn.ExtraTag;
                if (tmp != null)
                {
                    PhotoParam p = new PhotoParam();
                    p.PhotoID = tmp.PhotoID;
                    p.ContestID = tmp.ContestID;
                    Utility.AddToTextLog("SubPhotoClicked clicked:" + tmp.PhotoID + "  " + tmp.ContestID);
                    th = new Thread(((FeedListView)parent).OpenPhoto);
                    th.Start(p);
                }
            }

            /// <summary>
            /// The hosting view; cast to Activity for RunOnUiThread and to FeedListView for
            /// OpenPhoto, and set to null by Dispose.
            /// </summary>
            private MonoCross.Navigation.IMXView parent;
            private FeedList model;

            private Thread th;

            /// <summary>
            /// Loop flag for QueueWorker; set true when the worker starts and false in Dispose.
            /// </summary>
            private bool runQueue = false;

            private UIFont TitleFont = null;
            private UIFont TimeFont = null;
            private UIFont CommentFont = null;

            /// <summary>
            /// One image request: view is the target (UIImageView for faces, UIButton for photos,
            /// null for prefetch) and width and height are already multiplied by m.
            /// </summary>
            public class ImageThreadParameters
            {
                public UIView view { get; set; }

                public int accountID { get; set; }
                public int contestID { get; set; }
                public string photoName { get; set; }
                public string fileType { get; set; }

                public int pos { get; set; }

                public float width { get; set; }
                public float height { get; set; }

                public bool isProfilePhoto { get; set; }
            }

            /// <summary>
            /// Passed as the object argument of the thread that runs OpenPhoto.
            /// </summary>
            public class PhotoParam
            {
                public int PhotoID;
                public int ContestID;
            }

            /// <summary>
            /// A new cell is built on each call with all subviews at zero-sized frames; the frames
            /// are set further down once the row type is known.
            /// </summary>
            public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
            {
                Utility.AddToTextLog("GetCell");

                UIFeedTableCell cell = null;

                cell = new UIFeedTableCell(parent.Context);

                cell.lbTitle = new UILabel();
                cell.lbTitle.Font = this.TitleFont;
                cell.lbTitle.TextColor = Helper.FeedDarkTextColor;
                cell.lbTitle.BackgroundColor = UIColor.Clear;
                cell.lbTitle.Frame = new RectangleF(0, 0, 0, 0);

                cell.AddSubview(cell.lbTitle);

                cell.lbTime = new UILabel();
                cell.lbTime.Font = this.TimeFont;
                cell.lbTime.TextColor = Helper.FeedLightTextColor;
                cell.lbTime.BackgroundColor = UIColor.Clear;
                cell.lbTime.Frame = new RectangleF(0, 0, 0, 0);

                cell.AddSubview(cell.lbTime);

                cell.line = new UIImageView(UIImage.FromFile("Images/vert_line.png"));
                cell.line.Layer.ZPosition = 1;
                cell.line.Frame = new RectangleF(0, 0, 0, 0);
                cell.AddSubview(cell.line);

                cell.cellFace = new UIImageView();
                cell.cellFace.ContentMode = UIViewContentMode.ScaleAspectFill;
                // Face, face button and frame share the 50 by 50 rect at (21, 15); ZPosition 101
                // keeps the frame image above the face at 100, and the timeline at 1 stays behind
                // both.
                cell.cellFace.Frame = new RectangleF(21, 15, 50, 50);
                cell.cellFace.Layer.ZPosition = 100;
                cell.AddSubview(cell.cellFace);

                cell.cellButtonFace = UIButton.FromType(UIButtonType.Custom);
                cell.cellButtonFace.Frame = new RectangleF(21, 15, 50, 50);
                cell.AddSubview(cell.cellButtonFace);

                // Lets FaceClicked find the cell, and through it the bound item.
                cell.cellButtonFace.ExtraTag = cell;

                cell.cellButtonFace.TouchUpInside += FaceClicked;

                cell.cellFrame = new UIImageView();
                cell.cellFrame.Frame = new RectangleF(21, 15, 50, 50);
                cell.cellFrame.Image = UIImage.FromFile("Images/profileframe.png");
                cell.cellFrame.Layer.ZPosition = 101;
                cell.AddSubview(cell.cellFrame);

                cell.cellImageFrame = new UIImageView(UIImage.FromFile("Images/thumb_bg.png"));
                cell.cellImageFrame.Frame = new RectangleF(0, 0, 0, 0);
                cell.AddSubview(cell.cellImageFrame);

                cell.cellImageButton = UIButton.FromType(UIButtonType.Custom);
                cell.cellImageButton.Frame = new RectangleF(0, 0, 0, 0);

                cell.AddSubview(cell.cellImageButton);

                cell.lbComment = new UILabel();
                cell.lbComment.Font = this.CommentFont;
                cell.lbComment.TextColor = Helper.FeedDarkTextColor;
                cell.lbComment.BackgroundColor = UIColor.Clear;
                cell.lbComment.Frame = new RectangleF(0, 0, 0, 0);

                cell.AddSubview(cell.lbComment);

                var c = model[position];
                // Click handlers read the item from the cell instead of from the model by
                // position.
                cell.c = c;

                // Placeholder shown until the worker sets the real face.
                cell.cellFace.Image = UIImage.FromFile("Images/noprofile.png");
                cell.cellFace.Alpha = 1;

                this.queue.Enqueue(new ImageThreadParameters()
                {
                    view = cell.cellFace,
                    accountID = c.AccountID,
                    photoName = c.ProfilePhoto,
                    pos = position,
                    width = 50 * m,
                    height = 50 * m,
                    isProfilePhoto = true
                }, cell.cellFace);

                // Row height starts at 58: type 0 adds 150 (208), type 1 adds 82.5 (140.5); type 2
                // adds 48.5 per row of 4 thumbs, capped at 7 rows, so 10 photos make 3 rows and
                // 203.5, and 28 or more make 7 rows and 397.5.
                float h = 58;

                switch (c.RowType)
                {
                    case 0:
                        h += 150; break;
                    case 1:
                        h += 82.5f; break;
                    case 2:
                        //check row count
                        int count = c.subphotos.Count;
                        int countInRow = 4;
                        int marginTop = 0;
                        float size = 48.5f;

                        if (count > 7 * countInRow)
                        {
                            count = 7 * countInRow;
                        }

                        int rowCount = count / countInRow;
                        // An empty grid still reserves one row.
                        if (count % countInRow > 0 || count == 0)
                            rowCount++;

                        h += rowCount * (marginTop + size);
                        break;
                    default:
                        break;
                }

                float totalHeight = 0;
                // Rows are never shorter than 70, which also covers rows of an unknown type that
                // keep the base 58.
                cell.frame = new RectangleF(0, 0, 320, Math.Max(70, h));
                totalHeight = Math.Max(70, h);

                // Left edge of the text column, right of the 50-wide face at x 21.
                int xP = 85;
                cell.lbTitle.Frame = new RectangleF(xP, 10, 170, 24);
                cell.lbTime.Frame = new RectangleF(xP, cell.lbTitle.Frame.Bottom, 170, 20); ;

                string timeStr = "";
                switch (c.RowType)
                {
                    case 0:
                        timeStr += Translations.MSG("feed_addedphoto"); break;
                    case 1:
                        timeStr += Translations.MSG("feed_addedcomment"); break;
                    case 2:
                        if (c.subphotos.Count > 1)
                        {
                            // The plural message is a format string that takes the number of liked
                            // photos.
                            timeStr += String.Format(Translations.MSG("feed_likedphotos"), c.subphotos.Count);
                        }
                        else
                        {
                            timeStr += Translations.MSG("feed_likedphoto");
                        }
                        break;
                    default:
                        break;
                }

                // Compared with local now, so EventDateTime is treated as local time.
                TimeSpan timeago = (DateTime.Now - c.EventDateTime);
                timeStr = timeStr + " " + Translations.MakeTimeAgoString(timeago);

                // Removing before adding keeps at most one PhotoClicked subscription per button
                // from this method.
                cell.cellImageButton.TouchUpInside -= PhotoClicked;

                // Number of grid thumbs this row uses; it stays 0 for types 0 and 1, so the hide
                // loop below hides every thumb in the cell.
                int i = 0;

                cell.lbTitle.Text = c.DisplayName;
                
                cell.lbTime.Text = timeStr;

                RectangleF lb = cell.lbTime.Frame;
                // Title spans y 10 to 34 and time 34 to 54, so content starts at h = 58, the same
                // base used in the height calculation.
                h = lb.Bottom + 4;

                switch (c.RowType)
                {
                    case 0:
                        cell.cellImageFrame.Gone = false;
                        cell.cellImageButton.SetBackgroundImage(UIImage.FromFile("Images/empty.png"), UIControlState.Normal);
                        cell.cellImageButton.Gone = false;

                        // Type 0: a 150 by 150 frame at (79, 58); the button inside is inset to
                        // (87.5, 63) with size 135 by 134.
                        cell.cellImageFrame.Frame = new RectangleF(xP - 6, h, 150, 150);

                        cell.lbComment.Hidden = true;
                        cell.cellImageButton.Frame = new RectangleF(cell.cellImageFrame.Frame.X + 8.5f, cell.cellImageFrame.Frame.Y + 5, cell.cellImageFrame.Frame.Width - 15, cell.cellImageFrame.Frame.Height - 16);

                        queue.Enqueue(new ImageThreadParameters()
                        {
                            view = cell.cellImageButton,
                            accountID = c.AccountID,
                            contestID = c.ContestID,
                            photoName = c.FileUID,
                            fileType = c.FileType,
                            pos = position,
                            width = 150 * m,
                            height = 150 * m,
                            isProfilePhoto = false
                        }, cell.cellButtonFace);

                        // The image button opens the photo and finds its item through ExtraTag,
                        // the cell.
                        cell.cellImageButton.TouchUpInside += PhotoClicked;
                        cell.cellImageButton.ExtraTag = cell;

                        cell.cellImageButton.BringToFront();
                        
                        break;
                    case 1:

                        cell.cellImageFrame.Gone = false;
                        cell.cellImageButton.Gone = false;

                        cell.lbComment.Hidden = false;
                        // Type 1: an 80 by 80 frame at (81, 58) with the button inset to (87,
                        // 61.5), size 69 by 69.5.
                        cell.cellImageFrame.Frame = new RectangleF(xP - 4, h, 80, 80);
                        cell.cellImageButton.Frame = new RectangleF(cell.cellImageFrame.Frame.X + 6, cell.cellImageFrame.Frame.Y + 3.5f, cell.cellImageFrame.Frame.Width - 11, cell.cellImageFrame.Frame.Height - 10.5f);

                        queue.Enqueue(new ImageThreadParameters()
                        {
                            view = cell.cellImageButton,
                            accountID = c.AccountID,
                            contestID = c.ContestID,
                            photoName = c.FileUID,
                            fileType = c.FileType,
                            pos = position,
                            width = 150 * m,
                            height = 150 * m,
                            isProfilePhoto = false
                        }, cell.cellButtonFace);

                        // The comment sits right of the thumbnail at x 170, width 320 - 180 = 140,
                        // and is grown by 3 after the line count is set.
                        cell.lbComment.Frame = new RectangleF(xP + 80 + 5, h, 320 - (xP + 80 + 15), 80);
                        cell.lbComment.Text = "\"" + c.GroupText + "\"";

                        cell.lbComment.Lines = 4;

                        cell.lbComment.Frame = new RectangleF(cell.lbComment.Frame.X, cell.lbComment.Frame.Y, cell.lbComment.Frame.Width, cell.lbComment.Frame.Height + 3);
                        cell.cellImageButton.TouchUpInside += PhotoClicked;
                        cell.cellImageButton.ExtraTag = cell;

                        cell.cellImageButton.BringToFront();
                        
                        break;
                    case 2:
                        {
                            // Type 2 hides the single-photo views and lays out a grid of up to 28
                            // thumbs, 4 per row, each 48.5 square.
                            int cntListPhoto = c.subphotos.Count;

                            cell.cellImageFrame.Gone = true;
                            cell.cellImageButton.Gone = true;
                            cell.lbComment.Hidden = true;

                            //check row count
                            int countInRow = 4;
                            int marginTop = 0;
                            float width = 48.5f;
                            float height = 48.5f;

                            if (cntListPhoto > 7 * countInRow)
                            {
                                cntListPhoto = 7 * countInRow;
                            }

                            // Records how many thumbs are in use so the loop after the switch
                            // hides the rest.
                            i = cntListPhoto;

                            int subI = 0;
                            int j = 0;
                            int x = 0;
                            int y = 0;

                            for (subI = 0; subI < cntListPhoto; subI++)
                            {
                                FeedThumbButton b = null;
                                // Existing thumbs are reused by index; new ones are created, wired
                                // to SubPhotoClicked and attached to the cell.
                                if (cell.list.Count >= subI + 1)
                                {
                                    b = cell.list[subI];
                                }
                                else
                                {
                                    b = new FeedThumbButton();
                                    cell.list.Add(b);

                                    b.Btn.TouchUpInside -= SubPhotoClicked;
                                    b.Btn.TouchUpInside += SubPhotoClicked;
                                    cell.AddSubview(b);
                                }

                                b.FileUID = c.subphotos[subI].FileUID;
                                b.FileType = c.subphotos[subI].FileType;
                                b.ContestID = c.subphotos[subI].ContestID;
                                b.PhotoID = c.subphotos[subI].PhotoID;

                                b.BackgroundColor = UIColor.Clear;
                                b.Bg.Hidden = false;
                                b.Btn.SetBackgroundImage(null, UIControlState.Normal);
                                // Url is stored on the thumb, but OpenPhoto builds its own route
                                // from ContestID and PhotoID.
                                b.Url = "carousel/all/" + b.ContestID + "/" + b.PhotoID + "/0/0";

                                // y is 0 here, so thumbs touch: the fifth thumb (subI 4) has x 0
                                // and j 1, giving (82, 106.5).
                                b.InitSmall(new RectangleF(xP + (width + y) * x - 3, h + (height + y) * j, width, height));
                                // Kept invisible until AsycPhotoLoad fades the loaded image in.
                                b.Btn.Alpha = 0;
                                b.BringToFront();

                                this.queue.Enqueue(new ImageThreadParameters()
                                    {
                                        view = b.Btn,
                                        accountID = 0,
                                        contestID = c.subphotos[subI].ContestID,
                                        photoName = c.subphotos[subI].FileUID,
                                        fileType = c.subphotos[subI].FileType,
                                        pos = subI,
                                        width = width * m,
                                        height = height * m,
                                        isProfilePhoto = false
                                    }, b.Bg);

                                x++;
                                if (x >= countInRow)
                                {
                                    x = 0;
                                    j++;
                                }
                            }

                            int rowCount = cntListPhoto / countInRow;
                            if (cntListPhoto % countInRow > 0)
                                rowCount++;
                        }
                        break;
                    default:
                        break;
                }

                //hide unused
                for (int idx2 = i; idx2 < cell.list.Count; idx2++)
                {
                    // Thumbs from index i on belong to no subphoto of this row: their requests are
                    // removed from the queue and the views are hidden and collapsed.
                    FeedThumbButton b = cell.list[idx2];
                    queue.Remove(b);

                    b.BackgroundColor = UIColor.Clear;
                    b.Bg.Hidden = true;
                    b.Btn.Alpha = 0;
                    b.Btn.SetBackgroundImage(null, UIControlState.Normal);
                    b.Visibility = Android.Views.ViewStates.Gone;
                    queue.Remove(b.Bg);
                }

                // Vertical timeline through the face centre: 42 + 8 / 2 = 46 = 21 + 50 / 2; the
                // first row extends 140 above its top and the last 200 below its height so the
                // line runs past the ends.
                if (position == 0)
                {
                    cell.line.Frame = new RectangleF(42, -140, 8, totalHeight + 140);
                }
                else if (position == model.Count - 1)
                {
                    cell.line.Frame = new RectangleF(42, 0, 8, totalHeight + 200);
                }
                else
                {

                    cell.line.Frame = new RectangleF(42, 0, 8, totalHeight);
                }

                // Gives the cell full-width, content-height list layout when none is set.
                if (cell.LayoutParameters == null)
                {
                    //defining the layout parameters of the cell
                    cell.LayoutParameters = new global::Android.Widget.AbsListView.LayoutParams(
                        global::Android.Views.ViewGroup.LayoutParams.MatchParent,
                        global::Android.Views.ViewGroup.LayoutParams.WrapContent);
                }

                
                return cell;
            }


            /// <summary>
            /// Runs on the worker thread; each branch that touches the UI posts to the UI thread
            /// and blocks on an AutoResetEvent until the post has run, so images are applied one at
            /// a time.
            /// </summary>
            public void AsycPhotoLoad(object p)
            {
                if (p == null)
                {
                    return;
                }
                ImageThreadParameters param = (ImageThreadParameters)p;

                if (param.isProfilePhoto)
                {
                    // An empty profile photo name skips loading and shows the placeholder instead.
                    if (param.photoName != "")
                    {
                        bool wasDownloaded;
                        UIImage i = Helper.GetProfilePic_cache(param.accountID, param.photoName, (int)param.width, (int)param.height, out wasDownloaded);

                        if (i != null && param.view != null)
                        {
                            // Freshly downloaded faces fade over 0.5 and cached ones over 0.3.
                            AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);
                            ((Activity)parent).RunOnUiThread(new Action(() =>
                            {
                                if (param.view != null)
                                {
                                    UIImageView img = (UIImageView)param.view;

                                    img.Image = i;

                                    // A running alpha fade is cancelled before a new one starts on
                                    // the same view.
                                    if (img.Animation != null && img.Animation.HasStarted && !img.Animation.HasEnded && img.Animation.GetType() == typeof(Android.Views.Animations.AlphaAnimation))
                                    {
                                        Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
                                        img.Animation.Cancel();
                                    }

                                    img.AnimateAlpha(0f, 1f, wasDownloaded ? 0.5f : 0.3f);
                                }
                                remoteCommandDoneEvent.Set();
                            }));
                            remoteCommandDoneEvent.WaitOne();
                        }
                        else if (i == null && param.view != null)
                        {
                            // Only requests with a target view are retried; prefetch requests with
                            // a null view are dropped.
                            this.queue_retry.Enqueue(param, param.view);
                        }
                    }
                    else
                    {
                        AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);
                        ((Activity)parent).RunOnUiThread(new Action(() =>
                        {
                            if (param.view != null)
                            {
                                UIImageView img = (UIImageView)param.view;

                                img.Image = UIImage.FromFile("Images/noprofile.png");

                                if (img.Animation != null && img.Animation.HasStarted && !img.Animation.HasEnded && img.Animation.GetType() == typeof(Android.Views.Animations.AlphaAnimation))
                                {
                                    Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
                                    img.Animation.Cancel();
                                }

                                // Placeholder is set fully visible with a near-instant fade and
                                // centred rather than aspect-filled.
                                img.Alpha = 1;

                                img.AnimateAlpha(0f, 1f, 0.01f);

                                img.ContentMode = UIViewContentMode.Center;
                            }
                            remoteCommandDoneEvent.Set();
                        }));
                        remoteCommandDoneEvent.WaitOne();
                    }
                }
                else
                {
                    bool wasDownloaded;
                    // The thumbnail code is chosen from the pixel width, which already includes m,
                    // so retina screens ask for larger thumbnails.
                    UIImage i = Helper.GetThumbnail_cache(Helper.GetThubCodeForWidth(param.width),
                        param.contestID, param.photoName, param.fileType, out wasDownloaded);

                    if (i != null && param.view != null)
                    {
                        AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);
                        ((Activity)parent).RunOnUiThread(new Action(() =>
                        {
                            if (param.view != null)
                            {
                                UIButton img = (UIButton)param.view;

                                // Hidden before the image is set so the fade starts from
                                // invisible; downloads fade over 0.3 and cached images over 0.1.
                                img.Alpha = 0;
                                img.SetBackgroundImage(i, UIControlState.Normal);

                                if (img.Animation != null && img.Animation.HasStarted && !img.Animation.HasEnded && img.Animation.GetType() == typeof(Android.Views.Animations.AlphaAnimation))
                                {
                                    Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
                                    img.Animation.Cancel();
                                }

                                img.AnimateAlpha(0f, 1f, wasDownloaded ? 0.3f : 0.1f);
                            }
                            remoteCommandDoneEvent.Set();
                        }));
                        remoteCommandDoneEvent.WaitOne();
                    }
                    else if (i == null && param.view != null)
                    {
                        this.queue_retry.Enqueue(param, param.view);
                    }
                }
            }
        }

        #endregion


        #region Cells

        /// <summary>
        /// Row view that holds its subviews as fields so GetView and the click handlers can reach
        /// them; list holds the grid thumbs of a type 2 row.
        /// </summary>
        public class UIFeedTableCell : UITableViewCell
        {
            public FeedItem c;//binded item. not possible to get from model by the position in some cases

            public UIImageView cellFace;
            public UIButton cellButtonFace;

            public UIImageView cellFrame;
            public UIImageView cellImageFrame;   
            public UIButton cellImageButton;
            public UILabel lbComment;
            public UILabel lbTitle;
            public UILabel lbTime;

            public UIImageView line;

            public List<FeedThumbButton> list = new List<FeedThumbButton>();

            public UIFeedTableCell(Android.Content.Context ctx) : base(ctx)
            {
            }

            protected override void Dispose(bool disposing)
            {
                // Dispose drops only some of the subview references before the base dispose.
                cellFace = null;
                cellFrame = null;
                lbTitle = null;
                lbTime = null;

                base.Dispose(disposing);
                
            }
        }

        /// <summary>
        /// Grid thumb: Bg draws the frame image and Btn shows the photo and takes the tap;
        /// Btn.ExtraTag points back here so SubPhotoClicked can read the ids.
        /// </summary>
        public class FeedThumbButton : UIView
        {
            public UIButton Btn;
            public UIImageView Bg;

            public String Url { get; set; }

            public int PhotoID { get; set; }
            public int ContestID { get; set; }

            public String FileUID { get; set; }
            public String FileType { get; set; }

            public FeedThumbButton()
            {
                BackgroundColor = UIColor.Clear;

                Bg = new UIImageView(UIImage.FromFile("Images/thumb_bg.png"));
                AddSubview(Bg);

                Btn = UIButton.FromType(UIButtonType.Custom);
                Btn.ContentMode = UIViewContentMode.Center;
                
                AddSubview(Btn);
                Btn.ExtraTag = this;
            }

            public void Init(RectangleF rect)
            {
                Frame = rect;

                // Bg is inset 1 on every side; Btn is inset further to sit inside the frame art,
                // at (7, 5) and 11 smaller.
                RectangleF rectPic = new RectangleF(1, 1, rect.Width - 2, rect.Height - 2);
                Bg.Frame = rectPic;

                rectPic = new RectangleF(7, 5, rectPic.Width - 11, rectPic.Height - 11);
                Btn.Frame = rectPic;
            }

            /// <summary>
            /// Same as Init with a tighter inset: for a 48.5 thumb, Bg is 46.5 square at (1, 1) and
            /// Btn is 37.5 square at (6, 4).
            /// </summary>
            public void InitSmall(RectangleF rect)
            {
                Frame = rect;

                RectangleF rectPic = new RectangleF(1, 1, rect.Width - 2, rect.Height - 2);
                Bg.Frame = rectPic;

                rectPic = new RectangleF(6, 4, rectPic.Width - 9, rectPic.Height - 9);
                Btn.Frame = rectPic;
            }
        }

        #endregion

        #region OnRefreshListener


        /// <summary>
        /// Called by the pull-to-refresh table; the lower-case name matches the listener interface.
        /// </summary>
        public void onRefresh()
        {
            CheckForTableRefresh();
        }

        /// <summary>
        /// Set while a server refresh runs so later pulls return at once instead of starting a
        /// second rebuild.
        /// </summary>
        bool isUpdateRunning = false;

        void CheckForTableRefresh()
        {
            // Server reload runs on a new thread so the UI thread is not blocked by
            // Controller.Rebuild(true).
            th1 = new Thread(new ThreadStart(RefreshDataFromServer));
            th1.Start();
        }

        //runs on a background thread and reloads the data from the server
        public void RefreshDataFromServer()
        {
            if (this.isUpdateRunning)
            {
                return;
            }

            // The flag is set on this background thread and reset only after both UI posts have
            // been queued.
            this.isUpdateRunning = true;

            //show wait view

            this.InvokeOnMainThread(new Action(() =>
            {
                try
                {
                    if (waitView != null)
                    {
                        waitView.Hidden = false;
                        waitView.StartAnimating();
                    }
                }
                catch (Exception e)
                {
                    Utility.AddToTextLog("Wait initlaization: " + e.Message);
                }
            }));
            
            try
            {
                // The controller rebuild runs between the post that shows the wait view and the
                // post that hides it.
                this.Controller.Rebuild(true);
            }
            catch (Exception e)
            {
                UIAlertView alert = new UIAlertView("", e.Message, null, "OK", null);
                alert.Show(this);
            }

            //end of wait message

            this.InvokeOnMainThread(new Action(() =>
            {
                try
                {
                    // Rebuild also calls OnRefreshComplete, ending the pull indicator.
                    this.Rebuild();
                }
                catch (Exception e)
                {
                    Utility.AddToTextLog("Refresh from sever UI update failed: " + e.Message);
                }

                if (waitView != null)
                {
                    waitView.Hidden = true;
                    waitView.StopAnimating();
                }
            }));

            this.isUpdateRunning = false;
        }

        /// <summary>
        /// Set while a photo is being opened so further taps return at once.
        /// </summary>
        bool openingPhoto = false;
        /// <summary>
        /// Runs on a thread started by a click; a contest already loaded is opened directly,
        /// otherwise it is loaded first under the wait view.
        /// </summary>
        public void OpenPhoto(object param)
        {
            if (openingPhoto) return;

            openingPhoto = true;

            FeedListView.FeedTableViewDataSource.PhotoParam p = (FeedListView.FeedTableViewDataSource.PhotoParam)param;

            if (BLService.IsContestLoadedCompletely(p.ContestID))
            {
                // Route is carousel/all/contest/photo/list type/0; for contest 12 and photo 345 it
                // begins carousel/all/12/345/ followed by the integer value of PhotoListType.All.
                string url = "carousel/all/" + p.ContestID + "/" + p.PhotoID + "/" + (int)(PhotoListType.All)+"/0";
                this.Navigate(url);
            }
            else
            {
                Action action = new Action(() =>
                    {
                        if (waitView != null)
                        {
                            waitView.Hidden = false;
                            waitView.StartAnimating();
                        }
                    });
                this.InvokeOnMainThread(action);

                string ret = "";
                try
                {
                    // An empty return means success; any other text is shown to the user as the
                    // reason the photo cannot open.
                    ret = BLService.EnsureContest(p.ContestID, PhotoListType.All, p.PhotoID, 0);
                }
                catch (Exception e)
                {
                    Utility.AddToTextLog("EnsureContestList failed: " + e.Message);
                    // A failed load becomes the translated connection error, so the alert below
                    // shows it.
                    ret = Translations.MSG("connection_error");
                }

                this.InvokeOnMainThread(new Action(() =>
                {
                    if (waitView != null)
                    {
                        waitView.Hidden = true;
                        waitView.StopAnimating();
                    }

                    if (ret != "")
                    {
                        UIAlertView alert = new UIAlertView("", ret, null, "OK", null);
                        alert.Show(this);
                    }
                    else
                    {
                        string url = "carousel/all/" + p.ContestID + "/" + p.PhotoID + "/" + (int)(PhotoListType.All) + "/0";
                        this.Navigate(url);
                    }
                }));
            }

            // Cleared once the UI work is posted, which may be before the posted navigation has
            // run.
            openingPhoto = false;
        }


        public void HandleSwipeLeft()
        {
           
        }

      
        public void HandleSwipeRight()
        {
           // A right swipe navigates to the all route.
           string nextPage = "all";

           this.Navigate(nextPage);
        }


        #endregion
	}
}
