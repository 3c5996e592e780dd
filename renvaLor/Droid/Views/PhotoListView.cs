/*
 * An Android activity that shows one contest's photos as a pull-to-refresh thumbnail table. A
 * bottom toolbar opens popovers for uploading, choosing the sort order, and sharing or inviting.
 * OnCreate uses TableView right after base.OnCreate, so the table built in Render must exist by
 * then. OnResume rebuilds the controller when the service data is newer, and rebuilds the view
 * when the controller is newer than lastRefresh. Paging and pull-to-refresh go through
 * LoadPhotosForPos, which fetches on a worker thread and reloads on the main thread; SetViewTab
 * swaps the list for an HTML text panel.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Net;
using Android.Text;
using Android.Text.Method;
using Android.Telephony;
using Android.Text.Style;
using Android.Media;
using Android.Text.Util;
using Android.Provider;

using MonoCross.Navigation;

using renvaLor.Controllers;
using renvaLor.Droid.UILib;

namespace renvaLor.Droid.Views
{
    /// <summary>
    /// Locked to portrait; most of the layout below hard-codes a 320-unit width.
    /// </summary>
    [Activity(Label = "Photo list", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PhotoListView : UIViewActivity<PhotoListSet, PhotoListController>, PullToRefreshListView.OnRefreshListener
    {
        private const Single kRefreshViewHeight = 65;
        /// <summary>
        /// Created once in Render; RefreshTableView replaces its DataSource, and OnDestroy and
        /// OnBackPressed clear and detach it.
        /// </summary>
        protected UITableView TableView;
        /// <summary>
        /// The toolbar popover that is currently open, or null when none is. Rebuild and the
        /// overlay tap remove it and reset it to null.
        /// </summary>
        protected UIImageView PopupView;
        /// <summary>
        /// Full-screen spinner shown while photos load or a search starts; OnCreate brings it to
        /// the front so it covers the table and toolbar.
        /// </summary>
        EvdavanFullscreenWaitView waitView;

        /// <summary>
        /// When the view last rebuilt its data source. OnResume compares it with
        /// Controller.LastRebuild to decide whether to call Rebuild. It starts at construction
        /// time, so a controller rebuilt earlier than that does not trigger a view rebuild.
        /// </summary>
        DateTime lastRefresh = DateTime.Now;
        /// <summary>
        /// loadPhotosRunning stops overlapping page loads. isUpdateRunning is true while Rebuild
        /// runs, so LoadPhotosForPos returns without loading then. The background worker clears
        /// both when it ends.
        /// </summary>
        Boolean loadPhotosRunning, isUpdateRunning;

        /// <summary>
        /// HTML panel for the rules or prize text on tabs other than 0; detailTextBg is its backing
        /// image, and both are hidden on tab 0.
        /// </summary>
        UIWebView detailTextView;
        UIImageView detailTextBg;
        /// <summary>
        /// Tab 0 is the photo list, and any other value shows the text panel; SetViewTab scrolls to
        /// the top only when the value changes.
        /// </summary>
        public int CurrentViewTab;

        /// <summary>
        /// Top offset of the text panel: SetViewTab places it at FirstCellHeight + 2, which is 112
        /// with the default.
        /// </summary>
        public Single FirstCellHeight = 110;
		
		public PhotoListView()
        {
        }

        /// <summary>
        /// Constructor the Android runtime uses when it wraps an existing Java instance.
        /// </summary>
        public PhotoListView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The title is the contest name in upper case. The back button goes through
            // OnBackPressed, so its data source cleanup and splash handling also run.
            UIButton prevBtn = Helper.SetNavBar(NavBar, Model.contest.DisplayName.ToUpper(),Helper.NavarButtonIcons.prev);
            prevBtn.TouchUpInside += (s, e) => { OnBackPressed(); };

            // Added first so every later subview draws over this background.
            UIImageView bgView = new UIImageView(new RectangleF(0, 0, 320, View.Frame.Height));
            bgView.Image = UIImage.FromFile("Images/contest_bg.png");
            bgView.ContentMode = UIViewContentMode.ScaleToFill;
            View.AddSubview(bgView);

            // Created only once; later code shows it, hides it and brings it to the front.
            if (waitView == null)
            {
                waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, View.Frame.Height));
                View.AddSubview(waitView);
            }
            if (detailTextView == null)
            {
                // Both the panel and its background start at screen size minus 44 units;
                // SetViewTab moves and resizes them before showing them.
                detailTextBg = new UIImageView(new RectangleF(0, 0, UIView.ScreenW,UIView.ScreenH - 44f)); 
                detailTextBg.Image = UIImage.FromFile("Images/contest_bg.png");
                detailTextBg.Hidden = true;
                View.AddSubview(detailTextBg);

                detailTextView = new UIWebView(this, new RectangleF(0, 0, UIView.ScreenW, UIView.ScreenH - 44f));
                detailTextView.BackgroundColor = UIColor.Clear;
                detailTextView.Hidden = true;
                View.AddSubview(detailTextView);
            }
            Splash.ThumbCode =  Helper.GetThubCodeForWidth(66);

            Boolean isSkippedPopup = false;
			
            // A pending request to open the share popover for this contest is consumed here. It is
            // reset to 0 so it fires once, and the promote popover then opens at the end of
            // OnCreate.
            if (Controller.ContestID == SessionState.RequestOpenSharePopupForContestID)
			{
				isSkippedPopup = true;
				SessionState.RequestOpenSharePopupForContestID = 0;
			}
			
            // When the activity was not opened from ContestListView, a right nav button leads to
            // the contest list for the current menu group.
            if (Intent.Extras.ContainsKey("fromView")) 
            {
                string setFromView = Intent.Extras.GetString("fromView");
                if (!setFromView.Contains("ContestListView"))
                {
                    UIButton contestListBtn = Helper.SetNavBarRightBtn(NavBar,Helper.NavarButtonIcons.contestlist);
                    contestListBtn.TouchUpInside += (s, e) =>
                    {
                        String setPath = "all";
                        // Maps the menu group to a navigation path: "global" becomes "globals",
                        // "locals" and "all" stay as they are, and any other value keeps the "all"
                        // default.
                        switch (Controller.MenuGroup)
                        {
                            case "global":
                                setPath = "globals";
                                break;
                            case "locals":
                                setPath = "locals";
                                break;
                            case "all":
                                setPath = "all";
                                break;
                        }
                        Navigate(setPath);
                    };
                }
            }
            // Sits below the 44-unit nav bar.
            TableView.Frame = new RectangleF(0, 44, 320, View.Frame.Height -40.0f);
            View.AddSubview(TableView);
            // The activity is the refresh listener, so a pull-to-refresh calls onRefresh.
            TableView.OnRefresh = this;
            TableView.ScrollEnabled = true;

            UIButton highestBtn, recentBtn, topBtn;
            // The out parameters come back in the order highest, top, recent.
            Helper.AddContestToolbar(View, out highestBtn, out topBtn, out recentBtn);
            // The upload popover (tab 1) opens only while the contest is running. It is also
            // blocked when the user already has a photo in it and AllowMultiple is 0; in both
            // cases an alert is shown instead.
            topBtn.TouchUpInside += (sender, e) =>
            {
                if (Model.contest.EndTime < DateTime.Now)
                {
                    UIAlertView alert = new UIAlertView(Translations.MSG("message"), Translations.MSG("contest_expired"), null, Translations.MSG("OK"));
                    alert.Show(this);
                    return;
                }
                if (Model.contest.MyPhotos > 0 && Model.contest.AllowMultiple == 0)
                {
                    UIAlertView alert = new UIAlertView(Translations.MSG("message"), Translations.MSG("already_uploaded"), null, Translations.MSG("OK"));
                    alert.Show(this);
                    return;
                }
                BuildToolbarPopup(1);
            };

            // highestBtn opens the sort popover (2) and recentBtn the sharing popover (3).
            highestBtn.TouchUpInside += (sender, e) => { BuildToolbarPopup(2); };
            recentBtn.TouchUpInside += (sender, e) => { BuildToolbarPopup(3); };
			
            // Applies the stored tab to show or hide the text panel; the spinner is then raised
            // above the toolbar added after it.
            SetViewTab(CurrentViewTab);
            View.BringSubviewToFront(waitView);

            BLService.RegisterContestViewing(Controller.ContestID);
			
			// Opened last so the popover and its overlay sit above every view built above.
			if (isSkippedPopup)
			{
				BuildToolbarPopup(3);
			}
        }

        /// <summary>
        /// Runs on every return to the activity. It restarts the app if session state is gone,
        /// resets to the list tab, and refreshes stale data in two stages. It may jump to a startup
        /// photo, then restarts the data source's worker.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            waitView.Hidden = true;
            waitView.StopAnimating();
            // Without a controller or a login nothing below can work, so the app restarts and the
            // rest of the method is skipped.
            if (Controller == null || BLService.login == null)
            {
                Helper.RestartApp("PhotoListView.OnResume");
                return;
            }

            // Every resume returns to the list tab, hiding any rules or prize panel.
            SetViewTab(0);
            // Service data newer than the controller's last rebuild means the controller must
            // rebuild. If that rebuild moves Controller.LastRebuild past lastRefresh, the next
            // check also rebuilds the view.
            if (Controller.LastRebuild < BLService.LastUpdated)
            {
                Utility.AddToTextLog("Controller rebuild called: " + Controller.LastRebuild.ToString() + "  " + BLService.LastUpdated.ToString() + "  " + Controller.ListType);
                // The contest's saved list type is restored unless it is MyPhotos, in which case
                // the current ListType is kept.
                PhotoListType oririnalListType = Controller.GetContestLastListType(Controller.ContestID);
                if (oririnalListType != PhotoListType.MyPhotos)
                {
                    Controller.ListType = oririnalListType;
                }
                Controller.Rebuild(Controller.MenuGroup, Controller.ContestID, Controller.ListType);
            }
            if (lastRefresh < Controller.LastRebuild)
            {
                Utility.AddToTextLog("View rebuild called: " + lastRefresh.ToString() + "   " + Controller.LastRebuild.ToString() + "  " + BLService.LastUpdated.ToString());
                Rebuild();
            }	
            else
            {
                // With nothing newer, the existing data source only redraws.
                if (TableView != null && TableView.DataSource != null && TableView.DataSource is PhotoTableViewDataSource)
                    ((PhotoTableViewDataSource)TableView.DataSource).NotifyDataSetChanged();
            }

            // A nonzero startup photo opens the carousel at it. For example, group "all", contest
            // 12 and photo 345 give "carousel/all/12/345/0/0".
            Int32 setPhotoID = Controller.GetStartupPhotoID();
            if (setPhotoID != 0)
            {
                String setPath = "carousel/" + Controller.MenuGroup + "/" + Controller.ContestID + "/" + setPhotoID + "/0/0";
                Navigate(setPath);
            }

            // Restarted on each resume; OnPause stops it by setting runQueue to false.
            if (TableView != null && TableView.DataSource != null && TableView.DataSource is PhotoTableViewDataSource)
                    ((PhotoTableViewDataSource)TableView.DataSource).StartWorker();
        }

        protected override void OnDestroy()
        {
            // The data source is cleared and detached before base.OnDestroy so it is released
            // while the activity still exists.
            if (TableView != null && TableView.DataSource != null && TableView.DataSource is PhotoTableViewDataSource)
            {
                ((PhotoTableViewDataSource)TableView.DataSource).Clear();
                TableView.DataSource = null;
            }
            base.OnDestroy();
        }

        protected override void OnPause()
        {
            base.OnPause();
            try
            {
                // Stops the data source's queue while paused; any exception is swallowed.
                if (TableView != null && TableView.DataSource != null && TableView.DataSource is PhotoTableViewDataSource)
                    ((PhotoTableViewDataSource)TableView.DataSource).runQueue = false;
            }
            catch
            {
            }
        }

        public override void OnBackPressed()
        {
            try
            {
                // Stops the queue, clears and detaches the data source before leaving, as
                // OnDestroy does.
                if (TableView != null && TableView.DataSource != null && TableView.DataSource is PhotoTableViewDataSource)
                {
                    ((PhotoTableViewDataSource)TableView.DataSource).runQueue = false;
                    ((PhotoTableViewDataSource)TableView.DataSource).Clear();
                    TableView.DataSource = null;
                }
                // When the previous activity was the splash screen, back navigates to the "all"
                // list instead of returning to it.
                if (SessionState.LastActivityName == "MainSplashView")
                {
                    Navigate("all");
                }
                else
                    base.OnBackPressed();
                GC.Collect();
            }
            catch
            {
            }
        }

        public override void Render()
        {
            // Thumbnail sizes are recalculated on every render, but the table and its data source
            // are built only the first time.
            Helper.CalcThumbSizes();
            if (TableView == null)
            {
                TableView = new UITableView();                
                RefreshTableView();
            }
        }

        /// <summary>
        /// Must run on the main thread; Rebuild posts it there. The new data source is built from
        /// the current Model and ListType before the old one is cleared, so the table never holds a
        /// cleared source. It then reloads and ends any refresh indicator.
        /// </summary>
        private void RefreshTableView()
        {
            TableView.BackgroundColor = UIColor.Clear;
            PhotoTableViewDataSource oldSource = null;
            if (TableView.DataSource != null && TableView.DataSource is PhotoTableViewDataSource)
                oldSource = (PhotoTableViewDataSource)TableView.DataSource;
            TableView.DataSource = new PhotoTableViewDataSource(Model, Controller.ListType, this, Controller.MenuGroup, Controller.ContestID);
            if (oldSource != null)
                oldSource.Clear();
            TableView.ReloadData();
            TableView.OnRefreshComplete();
        }

        /// <summary>
        /// Pull-to-refresh callback. The thread only posts back to the main thread, where
        /// LoadPhotosForPos(0) does the real work.
        /// </summary>
        public void onRefresh()
        {
            Utility.AddToTextLog("Update data from server....");
            Thread thread = new Thread(RefreshDataFromServer);
            thread.Start();
        }

        /// <summary>
        /// Requests are dropped, not queued, while a load or rebuild is running. Otherwise the
        /// spinner is shown on the main thread and a worker loads from position pos.
        /// </summary>
        public void LoadPhotosForPos(int pos)
        {
            if (loadPhotosRunning || isUpdateRunning) return;
            loadPhotosRunning = true;
            InvokeOnMainThread(() => {
                waitView.Hidden = false;
                waitView.StartAnimating();
            });

            Thread thread = new Thread(LoadPhotosBackgroundWorker);
            thread.Start(pos);
        }

        /// <summary>
        /// Fetches the photos from position pos for the current list type and rebuilds the
        /// controller. On the main thread it then pushes the list type into the data source and
        /// reloads. On failure it only ends the refresh and hides the spinner. Both flags are
        /// cleared on either path.
        /// </summary>
        private void LoadPhotosBackgroundWorker(object pos)
        {
            try
            {
                // pos arrives boxed from Thread.Start, hence the cast back to Int32.
                BLService.EnsureContest(Model.contest.ID, Controller.ListType, 0, (Int32)pos);
                Controller.Rebuild(Controller.MenuGroup, Controller.ContestID, Controller.ListType);
                Utility.AddToTextLog("LoadPhotosBackgroundWorker log: " + Model.contest.ID + "   " + Controller.ContestID);
                Action myAction = (() =>
                {
                    if (TableView.DataSource != null && TableView.DataSource is PhotoTableViewDataSource)
                    {
                        ((PhotoTableViewDataSource)TableView.DataSource).listType = Controller.ListType;
                        TableView.ReloadData();
                    }
                    TableView.OnRefreshComplete(true);
                    waitView.Hidden = true;
                    waitView.StopAnimating();
                });
                InvokeOnMainThread(myAction);
            }
            catch
            {
                InvokeOnMainThread(() =>
                {
                    TableView.OnRefreshComplete(true);
                    waitView.Hidden = true;
                    waitView.StopAnimating();
                });
            }
            loadPhotosRunning = false;
            isUpdateRunning = false;
        }

        /// <summary>
        /// Closes any open popover and rebuilds the controller on the calling thread. It posts the
        /// table refresh to the main thread and stamps lastRefresh. isUpdateRunning stays true for
        /// the duration, which blocks LoadPhotosForPos.
        /// </summary>
        public void Rebuild()
        {
            isUpdateRunning = true;
            if (PopupView != null)
            {
                PopupView.RemoveFromSuperview();
                PopupView = null;
            } 
            Controller.Rebuild(Controller.MenuGroup, Controller.ContestID, Controller.ListType);
            InvokeOnMainThread(() => {
                RefreshTableView();
            });
            lastRefresh = DateTime.Now;
            isUpdateRunning = false;
        }

        /// <summary>
        /// Runs on the thread started by onRefresh.
        /// </summary>
        private void RefreshDataFromServer()
        {
            InvokeOnMainThread(() => {
                LoadPhotosForPos(0);
            });
        }

        /// <summary>
        /// A transparent overlay button over the whole view (z 500) catches taps outside the
        /// popover and closes it. The popover (z 501) has one 39-unit row per option plus 8 of
        /// padding: 2 rows give 86, 3 give 125 and 4 give 164. It sits above the toolbar with an
        /// arrow, and both fade in at the end.
        /// </summary>
        private void BuildToolbarPopup(int tab)
        {
            UIButton overlay = UIButton.FromType(UIButtonType.Custom);
            overlay.BackgroundColor = UIColor.Clear;
            overlay.Frame = View.Frame;
            overlay.Layer.ZPosition = 500;

            // The handler finds the overlay through the sender's Tag cast to UIButton, rather than
            // capturing it.
            overlay.TouchUpInside += (s, e) => {
                if (PopupView != null)
                {
                    PopupView.RemoveFromSuperview();
                    PopupView = null;
                }
                ((UIButton)((Button)s).Tag).RemoveFromSuperview();                
            };

            UIImageView arrowView = null;
            View.AddSubview(overlay);
            switch (tab)
            {
                // Upload popover: the arrow is centred at (320 - 28) / 2 = 146, and the 203-wide
                // popover at (320 - 203) / 2 = 58.5.
                case 1: //upload
                    float fieldHeight = 39;

                    arrowView = new UIImageView(UIImage.FromFile("Images/arrow-down.png"));
                    arrowView.Frame = new RectangleF((320 - 28) / 2,
                    View.Frame.Height - 63 - 11.5f, 28, 11.5f);
                    arrowView.Alpha = 0;
                    overlay.AddSubview(arrowView);

                    PopupView = new UIImageView(UIImage.FromFile("Images/popover_2x0.png"));
                    PopupView.Frame = new RectangleF((320 - 203) / 2f, View.Frame.Height - 63 - 11.5f - (2 * fieldHeight + 8), (320 - 117), (2 * fieldHeight + 8));
                    PopupView.ContentMode = UIViewContentMode.ScaleToFill;
                    PopupView.Layer.ZPosition = 501;
                    PopupView.Alpha = 0;
                    overlay.AddSubview(PopupView);

                    UIButton uploadBtn = Helper.BuildPopupButton(new RectangleF(4, 4, PopupView.Frame.Width - 8, (Single)fieldHeight),
                                                                Translations.MSG("photos_choosephoto"), false);
                    uploadBtn.TouchUpInside += (s, e) => {
                        overlay.RemoveFromSuperview();
                        // The second-to-last segment picks the source: 2 for choosing a photo, 1
                        // for taking one, as in "upload/all/12/2/0".
                        String setPath = "upload/" + Controller.MenuGroup + "/" + Controller.ContestID + "/" + 2 + "/" + (int)Controller.ListType;
                        Navigate(setPath);
                    };

                    PopupView.AddSubview(uploadBtn);

                    UIButton takeBtn = Helper.BuildPopupButton(new RectangleF(4, 4 + 1 * fieldHeight, PopupView.Frame.Width - 8, fieldHeight),
                                                                       Translations.MSG("photos_takephoto"), false);
                    takeBtn.TouchUpInside += (s, e) =>
                    {
                        overlay.RemoveFromSuperview();
                        String setPath = "upload/" + Controller.MenuGroup + "/" + Controller.ContestID + "/" + 1 + "/" + (int)Controller.ListType;
                        Navigate(setPath);
                    };

                    PopupView.AddSubview(takeBtn);
                    PopupView.UserInteractionEnabled = true;

                    break;
                case 2://photo type
                    float sortButtonHeight = 39;

                    arrowView = new UIImageView(UIImage.FromFile("Images/arrow-down.png"));
                    arrowView.Frame = new RectangleF(40, View.Frame.Height - 43 - 11.5f, 28, 11.5f);
                    arrowView.Alpha = 0;
                    overlay.AddSubview(arrowView);

                    // The background image follows the sort order, so a ListType value of 0 loads
                    // popover_3x1.png.
                    PopupView = new UIImageView(UIImage.FromFile("Images/popover_3x" + (int)((int)Controller.ListType + 1) + ".png"));
                    PopupView.Frame = new RectangleF(17, View.Frame.Height - 43 - 11.5f - (3 * sortButtonHeight + 8), (320 - 117), (3 * sortButtonHeight + 8));
                    PopupView.ContentMode = UIViewContentMode.ScaleToFill;
                    PopupView.Layer.ZPosition = 501;
                    PopupView.Alpha = 0;
                    overlay.AddSubview(PopupView);


                    // The last argument marks the button for the current sort order.
                    UIButton highestBtn = Helper.BuildPopupButton(new RectangleF( 4 , 4, PopupView.Frame.Width - 8, sortButtonHeight), 
                                                                  Translations.MSG("photos_highest"), Controller.ListType == PhotoListType.Highest);
                    highestBtn.TouchUpInside += (s,e) => {
                        Controller.ListType = PhotoListType.Highest;
                        overlay.RemoveFromSuperview();
                        // When the contest caps reading and has more photos than the cap, the list
                        // is fetched again from position 0 in the new order. For example,
                        // ReadLimit 100 and Photos 250 take this path. Otherwise the photos
                        // already held are rebuilt.
                        if (Model.contest.ReadLimit > 0 && Model.contest.Photos > Model.contest.ReadLimit)
                        {
                            LoadPhotosForPos(0);
                            TableView.ScrollToTop();
                        }
                        else
                            Rebuild();
                    };

                    PopupView.AddSubview(highestBtn);

                    UIButton recentBtn = Helper.BuildPopupButton(new RectangleF( 4, 4 + 1* sortButtonHeight, PopupView.Frame.Width - 8, sortButtonHeight),
                                                                 Translations.MSG("photos_recent"), Controller.ListType == PhotoListType.Recent);
                    recentBtn.TouchUpInside += (s, e) =>
                    {
                        Controller.ListType = PhotoListType.Recent;
                        overlay.RemoveFromSuperview();
                        if (Model.contest.ReadLimit > 0 && Model.contest.Photos > Model.contest.ReadLimit)
                        {
                            LoadPhotosForPos(0);
                            TableView.ScrollToTop();
                        }
                        else
                            Rebuild();
                    };

                    PopupView.AddSubview(recentBtn);

                    UIButton randomBtn = Helper.BuildPopupButton(new RectangleF(4, 4 + 2 * sortButtonHeight, PopupView.Frame.Width - 8, sortButtonHeight), 
                                                                Translations.MSG("photos_random"), Controller.ListType == PhotoListType.Random);
                    randomBtn.TouchUpInside += (s, e) =>
                    {
                        Controller.ListType = PhotoListType.Random;
                        overlay.RemoveFromSuperview();
                        if (Model.contest.ReadLimit > 0 && Model.contest.Photos > Model.contest.ReadLimit)
                        {
                            LoadPhotosForPos(0);
                            TableView.ScrollToTop();
                        }
                        else
                            Rebuild();
                    };

                    PopupView.AddSubview(randomBtn);
                    PopupView.UserInteractionEnabled = true;
                    break;
                case 3://promote

                    float buttonHeight = 39;

                    arrowView = new UIImageView(UIImage.FromFile("Images/arrow-down.png"));
                    // Share popover: the arrow sits at x 260 under its toolbar button, and the
                    // popover at x 110.
                    arrowView.Frame = new RectangleF(260, View.Frame.Height - 43 - 11.5f, 28, 11.5f);
                    arrowView.Alpha = 0;
                    overlay.AddSubview(arrowView);

                    PopupView = new UIImageView(UIImage.FromFile("Images/popover_4x0.png"));
                    PopupView.Frame = new RectangleF(110, View.Frame.Height - 43 - 11.5f - (4 * buttonHeight + 8), (320 - 117), (4 * buttonHeight + 8));
                    PopupView.ContentMode = UIViewContentMode.ScaleToFill;
                    PopupView.Layer.ZPosition = 501;
                    PopupView.Alpha = 0;
                    overlay.AddSubview(PopupView);

                    UIButton fbBtn = Helper.BuildPopupButton(new RectangleF( 4, 4, PopupView.Frame.Width - 8, buttonHeight),
                                                             Translations.MSG("photos_facebook"), false);
                    fbBtn.TouchUpInside += (s, e) =>
                    {
                        // The photo to share is the one at position 0. If there is none, it is the
                        // first photo of the first visible row, at row × thumbs per row; row 3
                        // with 3 thumbs per row gives position 9.
                        Photo setPhoto = Model.GetPos(Controller.ListType, 0);
                        if (setPhoto == null)
                        {
                            int sRow = TableView.GetFirstVisibleRowIndex();
                            if (sRow >= 0)
                            {
                                int setFirstPos = sRow * ((PhotoTableViewDataSource)TableView.DataSource).ThumbsOnRow;
                                setPhoto = Model.GetPos(Controller.ListType, setFirstPos);
                            }
                        }
                        if (setPhoto != null)
                        {
                            Random lrand = new Random();
                            // Random.Next(1, 10) returns 1 to 9, so the key is evdavan_quote1 up
                            // to evdavan_quote9.
                            int quoteIndex = lrand.Next(1, 10);
                            // Facebook uses the link from the false variant. The wall post happens
                            // only when the link starts with "camorka", and that prefix is removed
                            // before it goes into the showlink query. The overlay stays open when
                            // no photo is found.
                            String setCc = BLService.GetCryptedLink(setPhoto.ContestID, setPhoto.ID,false);
                            if (setCc.StartsWith("camorka"))
                                MainSplashView.PostUserWall(this, Model.contest.DisplayName, setPhoto.Annotation, Translations.MSG("evdavan_quote" + quoteIndex), "http://www.photocontest.example/api/showlink.php?l=" + setCc.Replace("camorka://", ""), HttpSender.GetPhotoLink(setPhoto.ContestID, setPhoto.FileUID, setPhoto.FileType, "", false));
                            overlay.RemoveFromSuperview();
                        }
                    };

                    PopupView.AddSubview(fbBtn);

                    UIButton twBtn = Helper.BuildPopupButton(new RectangleF(4, 4 + 1 * buttonHeight, PopupView.Frame.Width - 8, buttonHeight),
                                                                       Translations.MSG("photos_twitter"), false);
                    twBtn.TouchUpInside += (s, e) =>
                    {
                        Photo setPhoto = Model.GetPos(Controller.ListType, 0);
                        if (setPhoto == null)
                        {
                            int sRow = TableView.GetFirstVisibleRowIndex();
                            if (sRow >= 0)
                            {
                                int setFirstPos = sRow * ((PhotoTableViewDataSource)TableView.DataSource).ThumbsOnRow;
                                setPhoto = Model.GetPos(Controller.ListType, setFirstPos);
                            }
                        }
                        if (setPhoto != null)
                        {
                            // Twitter and email use the true variant of the link. The text is the
                            // quoted contest name, the "open with" message and the link.
                            String setCc = BLService.GetCryptedLink(setPhoto.ContestID, setPhoto.ID,true);

                             Xamarin.Social.Services.TwitterService twitterService = new Xamarin.Social.Services.TwitterService() {ConsumerKey = "YOUR_TWITTER_CONSUMER_KEY" ,
                                                                                                                                  ConsumerSecret ="YOUR_TWITTER_CONSUMER_SECRET"};
                             
                            Xamarin.Social.Item sendItem = new Xamarin.Social.Item
                            {
                                    Text = "\"" + Model.contest.DisplayName + "\"  " + Translations.MSG("photos_openwith") + setCc,
                            };

                            Boolean isMerged;
                            // A cached "t6" thumbnail is attached when one exists; otherwise the
                            // tweet is text only.
                            UILib.UIImage thumb = Helper.GetThumbnail_cache("t6",setPhoto.ContestID,setPhoto.FileUID,setPhoto.FileType,out isMerged);
                            if (thumb != null)
                            {
                                Xamarin.Social.ImageData imageData = new Xamarin.Social.ImageData(thumb.GetBitmap());
                                sendItem.Images.Add(imageData);
                            }

                            Intent sendingIntent = twitterService.GetShareUI(this,
                                                                             sendItem,
                                                                             result =>
                                                                             {
                                // A completed share is registered on a background thread;
                                // OnActivityResult does not handle request 102.
                                if (result == Xamarin.Social.ShareResult.Done)
                                {
                                    Thread shareThread = new Thread(() => {
                                        BLService.RegisterSharing("twitter");
                                    });
                                    shareThread.Start();
                                }
                            });
                            this.StartActivityForResult(sendingIntent, 102);
                            // Rebuild runs right after the share screen is launched, without
                            // waiting for its result.
                            Rebuild();
                        }
                        overlay.RemoveFromSuperview();
                    };

                    PopupView.AddSubview(twBtn);

                    UIButton emailBtn = Helper.BuildPopupButton(new RectangleF( 4, 4 + 2 * buttonHeight, PopupView.Frame.Width - 8, buttonHeight),
                                                                     Translations.MSG("photos_email"), false);
                    emailBtn.TouchUpInside += (s, e) =>
                    {
                        Photo setPhoto = Model.GetPos(Controller.ListType, 0);
                        if (setPhoto == null)
                        {
                            int sRow = TableView.GetFirstVisibleRowIndex();
                            if (sRow >= 0)
                            {
                                int setFirstPos = sRow * ((PhotoTableViewDataSource)TableView.DataSource).ThumbsOnRow;
                                setPhoto = Model.GetPos(Controller.ListType, setFirstPos);
                            }
                        }
                        if (setPhoto != null)
                        {
                            // The message/rfc822 type offers the text to email apps. Request code
                            // 103 makes OnActivityResult register the share.
                            Intent send = new Intent(Intent.ActionSend);
                            // Add data to the intent, the receiving app will decide
                            // what to do with it.
                            String setCc = BLService.GetCryptedLink(setPhoto.ContestID, setPhoto.ID,true);
                            String[] recipients = { "", "" };
                            send.PutExtra(Intent.ExtraEmail, recipients);
                            String[] cc_tmp = { "" };
                            send.PutExtra(Intent.ExtraCc, cc_tmp);
                            send.PutExtra(Intent.ExtraText, "\"" + Model.contest.DisplayName + "\"  " + Translations.MSG("photos_openwith") + setCc);
                            send.SetType("message/rfc822");
                            StartActivityForResult(send, 103);
                            Rebuild();
                        }
                        overlay.RemoveFromSuperview();

                    };

                    PopupView.AddSubview(emailBtn);

                    UIButton inviteBtn = Helper.BuildPopupButton(new RectangleF(4, 4 + 3 * buttonHeight, PopupView.Frame.Width - 8, buttonHeight),
                                                                Translations.MSG("invite_title"), false);
                    // Inviting needs a Facebook token that is present and unexpired; otherwise an
                    // alert is shown instead of navigating to "invite/{contest id}/0".
                    inviteBtn.TouchUpInside += (s, e) =>
                    {
                        overlay.RemoveFromSuperview();
                        DateTime expireTime = DateTime.Now;
                        String fbToken = "";
                        // Fills both values by ref; an empty token left as is makes the check
                        // below show the alert.
                        MainSplashView.GetFBAccessInfo(ref fbToken, ref expireTime);
                        if (fbToken == "" || expireTime < DateTime.Now)
                        {
                            UIAlertView alert = new UIAlertView("", Translations.MSG("fb_login_missing"), null, "OK", null);
                            alert.Show(this);
                        }
                        else
                            Navigate("invite/" + Model.contest.ID + "/0");
                    };

                    PopupView.AddSubview(inviteBtn);
                    PopupView.UserInteractionEnabled = true;
                    break;
            }

            // Both fade in over half a second from fully transparent.
            if (PopupView != null)
                PopupView.AnimateAlpha(0, 1, 0.5f);
            if (arrowView != null)
                arrowView.AnimateAlpha(0, 1, 0.5f);

        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only the email share (103) is registered, on a background thread, whatever the
            // result code.
            if (requestCode == 103)
            {
                Thread thread = new Thread(()=> {
                    BLService.RegisterSharing("email");
                });
                thread.Start();
            }
        }

        #region tab changing
        /// <summary>
        /// Scrolls to the top only on a real tab change, and only tab 0 can scroll. Tab 0 hides the
        /// text panel. Any other tab moves the panel and its background to FirstCellHeight + 2,
        /// builds a small HTML page and shows both above everything.
        /// </summary>
        public void SetViewTab(int tab)
		{
            if (CurrentViewTab != tab)
            {
                TableView.ScrollToTop();
            }
            TableView.ScrollEnabled = (tab == 0);
            CurrentViewTab = tab;
            
            if (tab == 0)
            {
                detailTextView.Hidden = true;
                detailTextBg.Hidden = true;
                return;
            }
            
            detailTextView.Frame = new RectangleF(0, FirstCellHeight + 2, 320, View.Frame.Height - FirstCellHeight);
            detailTextBg.Frame = new RectangleF(0, FirstCellHeight + 2, 320, View.Frame.Height - FirstCellHeight);

            String html = "<html><head><meta name='format-detection' content='telephone=no'>";
            html += "</head>";
            html += "<body style='background-color:#e4e0d5;font-family: AvenirNextCn.ttf;' text='#58564f'>";

            // Tab 1 shows the rules, or the description when the rules are blank; every other
            // nonzero tab shows the prize text.
            if (tab == 1)
            {
                // TrimEnd(null) trims whitespace, so rules made only of whitespace count as empty.
                if (Model.contest.RulesText.TrimEnd(null).Length == 0)
                    html += Model.contest.Description;
                else
                    html += Model.contest.RulesText;
            }
            else
                html += Model.contest.PrizeText;

            html += "<br /></body></html>";
            detailTextView.LoadHtmlString(html, null);
            detailTextView.Hidden = false;

            detailTextBg.Hidden = false;
            // The background goes up first so the text stays above it.
            View.BringSubviewToFront(detailTextBg);
            View.BringSubviewToFront(detailTextView);
            detailTextView.UserInteractionEnabled =true;
        }
        #endregion

        #region search
        /// <summary>
        /// Prevents a second search from starting before RunSearch has navigated; RunSearch clears
        /// it afterwards.
        /// </summary>
        Boolean searchStarting;
        public void StartSearch(String search)
        {
            if (searchStarting) return;
            searchStarting = true;
            waitView.Hidden = false;
            waitView.StartAnimating();

            Thread thread = new Thread(RunSearch);
            thread.Start(search);
        }

        /// <summary>
        /// Runs on the worker started by StartSearch. Searching for "cats" gives the bytes 63 61 74
        /// 73 and the path "search/Y2F0cw==".
        /// </summary>
        public void RunSearch(object search)
        {
            // The search text is Base64-encoded so that slashes or spaces in it cannot break the
            // navigation path; Base64's own '/' and '+' become '_' and '-' (SearchController turns
            // them back).
            String setPath = "search/" + Convert.ToBase64String(Encoding.Default.GetBytes(search.ToString())).Replace('/', '_').Replace('+', '-');
            Navigate(setPath);
            searchStarting = false;
        }
        #endregion
    }
}
