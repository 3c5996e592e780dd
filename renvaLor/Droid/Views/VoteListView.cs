/*
 * Voting screen that takes the user through three steps, each showing a table of photos from the
 * controller's current list. StartSendLike shows the wait view and runs SendLike on a worker
 * thread. SendLike marks the photo voted and sends the like, then, on the main thread, advances
 * step, rebuilds the table through Controller.Rebuild and updates the step title. When step passes
 * 3 or the controller has nothing more to show, WasVotingCompleted is set, the screen goes back
 * and step resets to 1. OnResume makes the same advance when the static WasPhotoVoted flag is set,
 * and otherwise just reloads the table.
 */
using System;
using System.Drawing;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content;
using Android.Net;
using MonoCross.Navigation;
using renvaLor.Droid.UILib;
using renvaLor.Controllers;

namespace renvaLor.Droid.Views
{
    [DoNotShowNavBar()]
    [Activity(Label = "Voting list", ScreenOrientation = ScreenOrientation.Portrait)]
    public class VoteListView : UIViewActivity<VoteListSet, VoteListController>, PullToRefreshListView.OnRefreshListener
    {
        protected UITableView TableView;
        private const float kRefreshViewHeight = 65;
        private EvdavanFullscreenWaitView waitView = null;
        /// <summary>
        /// Static, so these are shared by every instance and outlive the activity; OnResume reads
        /// and clears WasPhotoVoted, and WasVotingCompleted is set true here whenever voting ends.
        /// </summary>
        public static bool WasPhotoVoted;
        public static bool WasVotingCompleted;

        /// <summary>
        /// Current voting step, from 1 to 3; the title text is chosen from it.
        /// </summary>
        public int step = 1;
        UILabel lbTitle;
        /// <summary>
        /// True while a like is in progress; StartSendLike ignores taps while it is set.
        /// </summary>
        bool likeRunning;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            RequestedOrientation = ScreenOrientation.Portrait;
            Helper.CalcThumbSizes(2);

            UIImageView im = new UIImageView(new RectangleF(0, 0, 320, View.Frame.Height));
            im.Image = UIImage.FromFile("Images/contest_bg.png");
            im.ContentMode = UIViewContentMode.ScaleToFill;
            View.AddSubview(im);

            if (waitView == null)
            {
                waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, View.Frame.Height));
                View.AddSubview(waitView);
            }

        }

        /// <summary>
        /// Asks the controller for the list of the current step, then installs a new data source.
        /// </summary>
        private void Rebuild()
        {
            Controller.Rebuild(step);
            RefreshTableView();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            // Clears the photo data source and detaches it, so the table does not keep it after
            // the activity is destroyed.
            if (TableView != null && TableView.DataSource != null && TableView.DataSource is PhotoTableViewDataSource)
            {
                ((PhotoTableViewDataSource)TableView.DataSource).Clear();
                TableView.DataSource = null;
            }
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Without a controller or a login this screen cannot work, so the whole app is
            // restarted instead.
            if (Controller == null || BLService.login == null)
            {
                Helper.RestartApp("VoteListView.OnResume");
                return;
            }
            Helper.CalcThumbSizes(2);
            // The table, header image and title are built only on the first resume; the header
            // views are added after the table so they draw on top of it.
            if (TableView == null)
            {

                TableView = new UITableView();
                TableView.ScrollEnabled = false;
                // The table starts at y 48, under the 56-high header image, and its height is the
                // view height minus 48.
                TableView.Frame = new RectangleF(0, 48, 320, View.Frame.Height - 44 - 4);
                View.AddSubview(TableView);

                RefreshTableView();

                UIImageView listTitle = new UIImageView(new RectangleF(0, 0, 320, 56));
                listTitle.Image = UIImage.FromFile("Images/votelist_header.png");
                View.AddSubview(listTitle);

                lbTitle = new UILabel(new RectangleF(12, 8, 306, 26));
                lbTitle.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 17);
                lbTitle.TextColor = Helper.DarkGrayTitleTextColor;
                lbTitle.BackgroundColor = UIColor.Clear;
                lbTitle.TextAlignment = UITextAlignment.Center;
                View.AddSubview(lbTitle);

            }

            // A pending vote advances the step the same way a successful SendLike does: past step
            // 3, or when Controller.Rebuild returns false, voting is marked complete, the screen
            // goes back and step resets to 1. When Controller.Rebuild returns true, Rebuild calls
            // it again for the same step and refreshes the table.
            if (WasPhotoVoted)
            {
                WasPhotoVoted = false;
                step++;
                if (step > 3)
                {
                    WasVotingCompleted = true;
                    OnBackPressed();
                    step = 1;
                    return;
                }

                if (!Controller.Rebuild(step))
                {
                    WasVotingCompleted = true;
                    OnBackPressed();
                    step = 1;
                    return;
                }
                Rebuild();
            }
            else
            {
                // With no vote the step stays the same and only the existing rows are reloaded.
                TableView.ReloadData();
            }

            // A step outside 1 to 3 leaves the title unchanged.
            switch (step)
            {
                case 1:
                    lbTitle.Text = Translations.MSG("votelist_step1");
                    break;
                case 2:
                    lbTitle.Text = Translations.MSG("votelist_step2");
                    break;
                case 3:
                    lbTitle.Text = Translations.MSG("votelist_step3");
                    break;
            }

            // Keeps the wait view above the table and header added on the first resume.
            View.BringSubviewToFront(waitView);
        }

        public override void Render()
        {
        }

        /// <summary>
        /// The new data source is installed before the old one is cleared, so the table never holds
        /// a cleared source; OnRefreshComplete then ends the refresh state.
        /// </summary>
        private void RefreshTableView()
        {
            Helper.CalcThumbSizes(2);

            TableView.BackgroundColor = UIColor.Clear;
            var oldSource = TableView.DataSource as PhotoTableViewDataSource;
            TableView.DataSource = new PhotoTableViewDataSource(Model, Controller.ListType, this, Controller.MenuGroup, Controller.ContestID);
            if (oldSource != null)
                oldSource.Clear();
            TableView.ReloadData();

            TableView.OnRefreshComplete();
        }


        public void StartSendLike(Photo p)
        {
            // Ignores taps while a like is being sent, so one tap sends one like. The flag is set
            // here on the UI thread, before the worker thread starts.
            if (likeRunning)
                return;
            likeRunning = true;

            waitView.Hidden = false;
            waitView.StartAnimating();

            Utility.AddToTextLog("SendLIke");


            (new Thread(SendLike)).Start(p);
        }

        /// <summary>
        /// Runs on the worker thread with the Photo passed to Thread.Start; the photo is marked
        /// voted before the server call, so the mark stays even if the server returns an error.
        /// </summary>
        public void SendLike(object param)
        {
            likeRunning = true;
            //SEND AS VOTED
            Photo p = (Photo)param;
            Controller.MarkVoted(p.ID);

            //SEND UPDATE TO SERVER
            DateTime dtLastAccessToFB = DateTime.Now;
            string accesstoken = "";
            // The token and the time are filled in by reference; only the token is passed on to
            // the service.
            MainSplashView.GetFBAccessInfo(ref accesstoken, ref dtLastAccessToFB);
            // An empty string means success; any other value is an error message to show.
            string ret = BLService.SendLike(p.ID, p.ContestID, Controller.ListType, 0, true, false, accesstoken);

            InvokeOnMainThread(new Action(() =>
            {
                waitView.StopAnimating();
                waitView.Hidden = true;

                // On error the step does not advance, so the same list stays up for another try.
                if (ret != "")
                {
                    UIAlertView alert = new UIAlertView("Error", ret, null, "OK", null);
                    alert.Show(this);
                    return;
                }

                //SEND NEW REQUEST OR ADD STEP
                step++;
                // e.g. a like at step 3 makes step 4, which ends the voting.
                if (step > 3)
                {
                    //STEPS COMPLETED
                    WasVotingCompleted = true;
                    OnBackPressed();
                    step = 1;
                    likeRunning = false;
                    return;
                }

                // A false result here ends voting early at step 2 or 3.
                if (!Controller.Rebuild(step))
                {
                    //VOTING COMPLETED
                    WasVotingCompleted = true;
                    OnBackPressed();
                    step = 1;
                    likeRunning = false;
                    return;
                }

                Rebuild();

                switch (step)
                {
                    case 1:
                        lbTitle.Text = Translations.MSG("votelist_step1");
                        break;
                    case 2:
                        lbTitle.Text = Translations.MSG("votelist_step2");
                        break;
                    case 3:
                        lbTitle.Text = Translations.MSG("votelist_step3");
                        break;
                }

            }));
            // Clears the busy flag so that StartSendLike accepts the next tap.
            likeRunning = false;
        }

        /// <summary>
        /// Pull-to-refresh callback; rebuilds the data source for the current step without
        /// advancing it.
        /// </summary>
        public void onRefresh()
        {
            RefreshTableView();
        }
    }

}
