using System;
using System.Threading;
using System.Drawing;

using Android.App;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using Android.Graphics;
using Android.Webkit;
using Android.Content;

using MeltaTor;
using MeltaTor.Droid.UILib;
using MeltaTor.Controllers;

using MonoCross.Navigation;

namespace MeltaTor.Droid.Views
{
    [Activity (Label = "Challenges", ScreenOrientation=ScreenOrientation.Portrait)]
    public class ChallengesView : UIViewActivity<ChallengeList, ChallengesController>, PullToRefreshListView.OnRefreshListener
    {
        EvdavanFullscreenWaitView waitView = null;

        protected UIImageView PopupView;
        protected UITableView TableView;
        private UIButton btnBack;
        private UIView mainView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate (bundle);

            RequestedOrientation = ScreenOrientation.Portrait;

            var navBtn = Helper.SetNavBar (NavBar, Translations.MSG("challenge_title"), Helper.NavarButtonIcons.prev);
            navBtn.TouchUpInside+=delegate(object s,EventArgs e) {
                this.OnBackPressed();
            };

            mainView = new UIView ();
            mainView.Frame = View.Frame;
            mainView.BackgroundColor = Helper.NoisyBgBackColor;
            mainView.UserInteractionEnabled = true;
            View.AddSubview (mainView);

            UIImageView viewBg = new UIImageView (new RectangleF (0f, 44f, 320f, View.Frame.Height));
            viewBg.Image = UIImage.FromFile ("Images/form_bg.png");
            viewBg.ContentMode = UIViewContentMode.ScaleToFill;
            mainView.AddSubview (viewBg);

            mainView.Frame = View.Frame;

            if (waitView == null) {
                waitView = Helper.BuildWaitView (new RectangleF (0f, 0f, 320f, View.Frame.Height));
                View.AddSubview (waitView);
            }

            float top = 44+2f;

            TableView = new UITableView ();
            TableView.Frame = new RectangleF (0f, top, 320, View.Frame.Height-top-45f);
            TableView.OnRefresh = this;
            mainView.AddSubview (TableView);

            RefreshTableView ();
        }

        public override void OnBackPressed ()
        {
            base.OnBackPressed ();
        }

        protected override void OnDestroy ()
        {
            if (TableView.DataSource != null && TableView.DataSource is ChallengeTableViewDataSource) {
                ((ChallengeTableViewDataSource)TableView.DataSource).Clear ();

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

            if (waitView != null) {

                waitView.StopAnimating ();
                waitView.Hidden = true;
            }

            if (Controller == null) {
                Helper.RestartApp();
                return;
            }

            if (Controller == null) return;

            if (Controller.LastRebuild < BLService.LastUpdated) {

                th1 = new Thread (RefreshDataFromServer);
                th1.Start ();

               
            }

            if (lastRefresh < Controller.LastRebuild)
                this.Rebuild ();

            ((View)waitView).BringToFront ();
        }
        #region Override
        public override void Render ()
        {

        }
        DateTime lastRefresh = DateTime.Now.AddDays(-100);
        public void Rebuild(){
        
            lastRefresh = DateTime.Now;
            RefreshTableView ();
        }

        void RefreshTableView ()
        {
            TableView.BackgroundColor = UIColor.Clear;
            if (TableView.DataSource is ChallengeTableViewDataSource)
                ((ChallengeTableViewDataSource)TableView.DataSource).Clear ();
            TableView.DataSource = new ChallengeTableViewDataSource (Model, this);
            TableView.ReloadData ();
            TableView.OnRefreshComplete();
        }
        #endregion

        #region Refreshtable
        public void onRefresh()
        {
            this.CheckForTableRefresh();
        }
        void CheckForTableRefresh(){
            th1 = new Thread (RefreshDataFromServer);
            th1.Start ();
        }

        bool isUpdateRunning = false;
        public void RefreshDataFromServer()
        {
            if (isUpdateRunning)
                return;

            isUpdateRunning = true;
            InvokeOnMainThread(delegate {
                
              
                try {
                    if(waitView!=null){
                        waitView.Hidden = false;
                        waitView.StartAnimating ();
                    }

                }
                catch(Exception ex) {
                    Utility.AddToTextLog("Wait initalization: "+ex.Message);
                }   
          
            });

            try{
            Controller.Rebuild (true);
            }
            catch(Exception ex) {
              Utility.AddToTextLog("Refresh from sever failed: "+ex.Message);        
                InvokeOnMainThread(delegate {
                    UIAlertView alert = new UIAlertView("",ex.Message,null,"OK",null);
                    alert.Show(this);
                });

              }
    
            InvokeOnMainThread(delegate{
                
                try{
                this.Rebuild ();
                }
                catch(Exception ex) {
                    Utility.AddToTextLog("Refresh from sever UI update failed: "+ex.Message);
              
                }
                
                if(waitView!=null){
                    waitView.Hidden = true;
                    waitView.StopAnimating ();
                }
            });
            
            isUpdateRunning = false;
        }
        #endregion
        
        public void HandleSwipeLeft ()
        {

        }

        public void HandleSwipeRight ()
        {

        }

        #region Challenge Table
        public class ChallengeTableViewDataSource : BaseAdapter
        {
            private ChallengeList list;

            private IMXView parent;

            Thread thQueueWorker = null;
            bool runQueue = false;
            Thread th = null;
            UIImage imgWhite;
            UIImage imgOrangeLine;

            public static UIImage lineImage;
            public bool isInvite = true;

            UIFont font;
            int m = Helper.IsRetina ? 2 : 1;

            public ChallengeTableViewDataSource (ChallengeList list, IMXView parent)
            {
                font = UIFont.FromName (Helper.GameFontName, 14);
                this.list = list;
                this.parent = parent;

                thQueueWorker = new Thread (QueueWorker);
                thQueueWorker.Start ();

            }
            SingleItemQueue<ImageThreadParameters, UIImageView> queue = new SingleItemQueue<ImageThreadParameters, UIImageView>();
            SingleItemQueue<ImageThreadParameters, UIImageView> queue_retry = new SingleItemQueue<ImageThreadParameters, UIImageView>();

            public void Clear ()
            {
                System.Diagnostics.Debug.Print ("challenges data source cleared");
                System.Diagnostics.Debug.Flush ();
                Dispose (true);

            }

            protected override void Dispose (bool disposing)
            {
                runQueue = false;

                parent = null;
                list = null;

                base.Dispose (disposing);

                try {
                    thQueueWorker.Abort ();
                    thQueueWorker = null;
                } catch (Exception ex) {
                    Utility.AddToTextLog (ex.Message + "\n" + ex.StackTrace);
                }
                if (th != null && th.IsAlive) {
                    try {
                        th.Abort ();
                        th = null;
                    } catch {
                    }
                }

            }

            public class ImageThreadParameters
            {
                public UIImageView view { get; set; }

                public int accountID { get; set; }

                public string photoName { get; set; }

                public int pos { get; set; }

                public float width { get; set; }

                public float height { get; set; }

                public Challenge challenge;
            }

            #region implemented abstract members of BaseAdapter
            public override int Count {
                get {
                    return list.Count;
                }
            }

            public override Java.Lang.Object GetItem (int position)
            {
                return null;
            }

            public override long GetItemId (int position)
            {
                if (list.Count > position)
                    return list [position].AccountID;
                return 0;
            }

            protected void FaceClicked (object s, EventArgs e)
            {
            }

            private void ViewClicked (Object sender, EventArgs e)
            {
                Challenge ch = ((UIChallengeTableCell)((UIButton)((Android.Widget.Button)sender).Tag).ExtraTag).c;
                
                this.parent.Navigate ("challenge/" + ch.ID + "/0");

            }

            private void PlayClicked (Object sender, EventArgs e)
            {

                Challenge ch = ((UIChallengeTableCell)((UIButton)((Android.Widget.Button)sender).Tag).ExtraTag).c;
                String lastGame = Helper.ReadSetting ("LastGame");

                if (lastGame != "") {
                    //ask for reseting the game
                    UIAlertView alert = new UIAlertView ("", Translations.MSG ("game_losescore"), null, Translations.MSG ("no"), new string[] { Translations.MSG ("yes") });

                    alert.Clicked += delegate(object s1, DialogClickEventArgs ev) {
                        if (ev.Which == (int)DialogButtonType.Negative) {
                            ((ChallengesView)parent).waitView.Hidden = false;
                            ((ChallengesView)parent).waitView.StartAnimating ();

                            Helper.SaveSettings ("LastGame", "");
                            MXNavigationExtensions.Navigate ( null, "game/" + ch.ID);
                        }
                    };
                    alert.Show ((ChallengesView)parent);
                } 
                else {


                    ((ChallengesView)parent).waitView.Hidden = false;
                    ((ChallengesView)parent).waitView.StartAnimating ();

                    MXNavigationExtensions.Navigate ( null, "game/" + ch.ID);
                }
            }

            void QueueWorker ()
            {
                runQueue = true;
                bool firstRun = false;

                int emptycycle = 0;

                while (runQueue) {
                    if (queue.Count > 0) {
                        emptycycle = 0;
                        ImageThreadParameters param = queue.Dequeue ();
                        AsycPhotoLoad (param);
                        if (!firstRun) {
                            firstRun = true;
                        }
                    } else {
                        System.Threading.Thread.Sleep (10);

                        emptycycle++;
                        if (emptycycle > 100) {
                            if (queue_retry.Count > 0) {
                                ImageThreadParameters q_ret = queue_retry.Dequeue ();
                                AsycPhotoLoad (q_ret);
                            } else
                                emptycycle = 0;
                        
                        }
                    }
                } 
            }


            public override Android.Views.View GetView (int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
            {
                UIChallengeTableCell cell = null;

                if (convertView == null) {
                    cell = new UIChallengeTableCell (parent.Context);
                    cell.frame = new RectangleF (0f, 0, 320f, 100f);

                    if (imgOrangeLine == null)
                        imgOrangeLine = UIImage.FromFile ("Images/orange_line.png");

                    cell.cellLine = new UIImageView ();
                    cell.cellLine.Frame = new RectangleF (10f, 97, 300f, 3f);
                    cell.cellLine.Image = imgOrangeLine;
                    cell.AddSubview (cell.cellLine);



                    if (font == null)
                        font = UIFont.FromName (Helper.GameFontName, 14);

                    cell.lbPeriod = new UILabel ();
                    cell.lbPeriod.BackgroundColor = UIColor.Clear;
                    cell.lbPeriod.Frame = new RectangleF (65, 6f, 100f, 30f);
                    cell.lbPeriod.Font = font;
                    cell.lbPeriod.ShadowColor = Helper.LightGrayTextColor;
                    cell.lbPeriod.ShadowOffset = new SizeF (0.5f, 0.5f);
                    cell.AddSubview (cell.lbPeriod);

                    cell.lbParticpants = new UILabel ();
                    cell.lbParticpants.BackgroundColor = UIColor.Clear;
                    cell.lbParticpants.Frame = new RectangleF (180, 6f, 130f, 30f);
                    cell.lbParticpants.TextAlignment = UITextAlignment.Right;
                    cell.lbParticpants.Font = font;
                    cell.lbParticpants.TextColor = Helper.DarkGrayTitleTextColor;
                    cell.lbParticpants.ShadowColor = Helper.LightGrayTextColor;
                    cell.lbParticpants.ShadowOffset = new SizeF (0.5f, 0.5f);
                    cell.AddSubview (cell.lbParticpants);

                    cell.lbOwner = new UILabel ();
                    cell.lbOwner.BackgroundColor = UIColor.Clear;
                    cell.lbOwner.Frame = new RectangleF (65, 26, 170, 30f);
                    cell.lbOwner.Font = font;
                    cell.lbOwner.TextColor = Helper.DarkGrayTitleTextColor;
                    cell.lbOwner.ShadowColor = Helper.LightGrayTextColor;
                    cell.lbOwner.ShadowOffset = new SizeF (0.5f, 0.5f);
                    cell.AddSubview (cell.lbOwner);

                    cell.lbTopScore = new UILabel ();
                    cell.lbTopScore.BackgroundColor = UIColor.Clear;
                    cell.lbTopScore.Frame = new RectangleF (180, 26, 130f, 30f);
                    cell.lbTopScore.TextAlignment = UITextAlignment.Right;
                    cell.lbTopScore.Font = font;
                    cell.lbTopScore.TextColor = Helper.DarkGrayTitleTextColor;
                    cell.lbTopScore.ShadowColor = Helper.LightGrayTextColor;
                    cell.lbTopScore.ShadowOffset = new SizeF (0.5f, 0.5f);
                    cell.AddSubview (cell.lbTopScore);


                    cell.cellFace = new UIImageView ();
                    cell.cellFace.Frame = new RectangleF (13f, 12f, 46f, 46f);
                    cell.cellFace.Layer.ZPosition = 100;
                    cell.AddSubview (cell.cellFace);

                    cell.cellButtonFace = UIButton.FromType (UIButtonType.Custom);
                    cell.cellButtonFace.Frame = new RectangleF (11f, 10f, 50f, 50f);
                    cell.AddSubview (cell.cellButtonFace);

                    cell.cellFrame = new UIImageView ();
                    cell.cellFrame.Frame = new RectangleF (11f, 10f, 50f, 50f);
                    cell.cellFrame.Image = UIImage.FromFile ("Images/profileframe.png");
                    cell.cellFrame.Layer.ZPosition = 101;
                    cell.AddSubview (cell.cellFrame);

                    cell.cellViewBtn = Helper.BuildFuzzlinesButton (new RectangleF (120, 54f, 90f, 35f));
                    cell.cellViewBtn.Font = font;
                    cell.cellViewBtn.TitleEdgeInsets = new UIEdgeInsets (1, 0, 0, 0);
                    cell.cellViewBtn.SetTitle (Translations.MSG ("challenge_view"), UIControlState.Normal);
                    cell.AddSubview (cell.cellViewBtn);

                    cell.cellPlayBtn = Helper.BuildFuzzlinesButton (new RectangleF (220, 54f, 90f, 35f));
                    cell.cellPlayBtn.Font = font;
                    cell.cellPlayBtn.TitleEdgeInsets = new UIEdgeInsets (1, 0, 0, 0);
                    cell.cellPlayBtn.SetTitle (Translations.MSG ("challenge_play"), UIControlState.Normal);
                    cell.AddSubview (cell.cellPlayBtn);


                } else
                    cell = (UIChallengeTableCell)convertView;

                cell.cellButtonFace.TouchUpInside -= FaceClicked;
                cell.cellButtonFace.TouchUpInside += FaceClicked;

                if (position < 0 || position >= list.Count)
                    return null;

                cell.cellButtonFace.ExtraTag = cell;
                cell.cellPlayBtn.ExtraTag = cell;
                cell.cellViewBtn.ExtraTag = cell;


                Challenge ch = list [position];
                cell.c = ch;
                if (ch != null) {
                    cell.c = ch;

                    cell.cellFace.Image = UIImage.FromFile ("Images/noprofile.png");
                    cell.cellFace.Alpha = 1;

                    String name = "";


                    queue.Enqueue (new ImageThreadParameters () {
                        view = cell.cellFace,
                        challenge = ch,
                        accountID = ch.AccountID,
                        photoName = ch.PhotoLink,
                        pos = position,
                        width = 50 * m,
                        height = 50 * m
                    }, cell.cellFace);

                    name = ch.DisplayName;

                    cell.cellViewBtn.TouchUpInside -= this.ViewClicked;
                    cell.cellViewBtn.TouchUpInside += this.ViewClicked;

                    cell.cellPlayBtn.TouchUpInside -= this.PlayClicked;
                    cell.cellPlayBtn.TouchUpInside += this.PlayClicked;



                    if (ch.EndTime < DateTime.Now) {
                        cell.lbPeriod.Text = Translations.MSG ("challenge_ended");
                        cell.cellPlayBtn.Enabled = false;
                        cell.lbPeriod.TextColor = Helper.DarkGrayTitleTextColor;
                    } else {
                        String remain = "";
                        if ((ch.EndTime - DateTime.Now).TotalDays > 1)
                            remain = (int)(ch.EndTime - DateTime.Now).TotalDays + " " + Translations.MSG ("challenge_remaining_days");
                        else {
                            if ((ch.EndTime - DateTime.Now).TotalHours > 1)
                                remain = (int)(ch.EndTime - DateTime.Now).TotalHours + " " + Translations.MSG ("challenge_remaining_hours");
                            else
                                remain = (int)(ch.EndTime - DateTime.Now).TotalMinutes + " " + Translations.MSG ("challenge_remaining_minutes");
                        }
                        cell.lbPeriod.Text = remain;
                        cell.cellPlayBtn.Enabled = true;
                        cell.lbPeriod.TextColor = Helper.GreenTextColor;
                    }



                    if (ch.Participants == 1)
                        cell.lbParticpants.Text = ch.Participants + " " + Translations.MSG ("challenge_participant");
                    else
                        cell.lbParticpants.Text = ch.Participants + " " + Translations.MSG ("challenge_participants");

                    if (ch.Participants < 5) {
                        cell.lbParticpants.TextColor = Helper.RedTextColor;
                    }
                    else
                        cell.lbParticpants.TextColor = Helper.GameTextColor;




                    if (ch.AccountID == BLService.login.AccountID) {
                        cell.lbOwner.Text = Translations.MSG ("challenge_myself");
                        cell.lbOwner.TextColor = Helper.GreenTextColor;
                    } else {
                        cell.lbOwner.TextColor = Helper.DarkGrayTitleTextColor;
                        cell.lbOwner.Text = name.ToUpper ();
                    }

                    cell.lbTopScore.Text = Translations.MSG ("challenge_topscore") + " " + ch.TopScore;

                    if (position == list.Count - 1)
                        cell.cellLine.Hidden = true;
                    else
                        cell.cellLine.Hidden = false;
                }

                return cell;
            }

            public void AsycPhotoLoad (Object p)
            {
                if (p == null) {
#if DEBUG
                    System.Diagnostics.Debug.Print ("null item 1");
#endif
                    return;
                }



                ImageThreadParameters param = (ImageThreadParameters)p;
                if (param.photoName != "") {
                    bool isOnSd;
                    UIImage img = Helper.GetProfilePic_cache (param.accountID, param.photoName, (int)param.width, (int)param.height, out isOnSd); 
                    if (img != null && param.view != null) {
                        System.Diagnostics.Debug.Print ("FROM CACHE:" + param.photoName);
                        System.Diagnostics.Debug.Flush ();

                        ((Android.App.Activity)parent).RunOnUiThread( delegate {

                            if (param.view != null) {
                                param.view.Image = img;
                                param.view.ContentMode = UIViewContentMode.ScaleAspectFill;
                                param.view.Alpha = 1;
                            }
                        });

                    } else {
                        if (img == null && param.view != null) {
                        System.Diagnostics.Debug.Print ("NOT CACHE:" + param.photoName);
                        System.Diagnostics.Debug.Flush ();
                        
                            this.queue_retry.Enqueue (param, param.view);

                        }
                    }



                } else {
                    ((Android.App.Activity)parent).RunOnUiThread(
                        delegate {


                        if (param.view != null) {
                            param.view.Image = UIImage.FromFile ("Images/noprofile.png");
                            param.view.Alpha = 1;
                            param.view.ContentMode = UIViewContentMode.ScaleToFill;
                        }
                    });
                }
            }

            #endregion
        }

        #endregion

        #region Challenge

        public class UIChallengeTableCell : UITableViewCell
        {
            public Challenge c;
            public UIImageView cellBack;
            public UIImageView cellLine;
            public UIImageView cellFace;

            public UIButton cellButtonFace;
            public UIImageView cellFrame;
            public UIButton cellViewBtn;
            public UIButton cellPlayBtn;

            public UILabel lbPeriod;
            public UILabel lbParticpants;
            public UILabel lbOwner;
            public UILabel lbTopScore;

            public int follow = 0;


            public UIChallengeTableCell (Context ctx)
                : base(ctx)
            {
            }

            protected override void Dispose (bool disposing)
            {
                cellFace = null;
                cellFrame = null;
                lbOwner = null;

                base.Dispose (disposing);
            }

        }

        #endregion
    }
}
