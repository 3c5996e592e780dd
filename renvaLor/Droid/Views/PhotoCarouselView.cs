/*
 * Runs an Android screen that shows a contest's photos as a swipeable carousel, with a comments
 * panel that slides up from below. Four image views act as rotating slots: left, main, right, and
 * an incoming view parked off screen. ImageIndex tracks the photo in the main slot and is mirrored
 * into the controller. Thumbnails come from the cache or, when missing, from a background worker
 * that drains a load queue and a retry queue and posts each result back to the main thread. Likes,
 * power likes, delete, report, sharing and comment actions each make their service call on a new
 * thread, then update the UI through InvokeOnMainThread; DidEndAnimation redraws the overlay
 * labels and buttons after image changes and data rebuilds.
 */
using MonoCross.Navigation;
using renvaLor.Controllers;
using System;
using System.IO;
using System.Drawing;
using System.Threading; 
using System.Linq;
using System.Timers;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Content;
using Android.Text;
using Android.Util;
using renvaLor.Droid.UILib;
using renvaLor.Droid.Views;
using renvaLor.Droid;

namespace renvaLor.Droid.Views
{
	/// <summary>
	/// Portrait orientation is set here and again in OnCreate. The whole layout below uses absolute
	/// coordinates based on a 320-wide view, so it depends on that orientation.
	/// </summary>
	[Activity (Label = "Photo carousel", WindowSoftInputMode = SoftInput.AdjustPan, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class PhotoCarouselView : UIViewActivity<CarouselListSet, PhotoCarouselController>, PullToRefreshListView.OnRefreshListener
	{
		private const float kRefreshViewHeight = 65f;
		
		/// <summary>
		/// Size of the main carousel image. OnCreate, changeImage and DidEndAnimation all center a
		/// 280x280 box at ((W-280)/2, (H-280)/2 + _verticalOffset); with W=320 its left edge is at
		/// x=20.
		/// </summary>
		const float _width = 280f;
		const float _height = 280f;
		const float _verticalOffset = 0f;
		
		/// <summary>
		/// Static, so they outlive any one instance and act as one-shot requests for the next time
		/// this screen appears. OpenCommentLikes sets the comments flag so comments reopen on
		/// return; OnResume clears it after use, and OnCreate resets the image ID to 0 once it has
		/// been applied.
		/// </summary>
		public static bool RequestOpenWithComments = false;
		public static int RequestOpenWithImageID = 0;

		/// <summary>
		/// The setter pushes a new value into Controller.CurrentPos and calls RegisterCurrPosView
		/// only when it differs from the controller's current value. This avoids re-registering
		/// when the index is simply read back from the controller.
		/// </summary>
		public int ImageIndex {
			get {
				return _imageIndex;
			}
			set {
				_imageIndex = value;
				if (Controller != null && Controller.CurrentPos != value) {
					Controller.CurrentPos = value;
					Controller.RegisterCurrPosView();
				}
			}
		}
		/// <summary>
		/// True while the comments panel is slid up. The swipe and tap handlers check it so that
		/// left/right swipes and taps on the carousel are ignored while comments cover the screen.
		/// </summary>
		private bool isCommentsOpen = false;
		private UIImageView backView;
		/// <summary>
		/// Carousel slots. The references are swapped in changeImage, so after a swipe a given
		/// field can point at a different physical view; code must always go through these fields
		/// and never cache a view as "the main one".
		/// </summary>
		private UIImageView mainView;
		private UIImageView rightView;
		private UIImageView leftView;
		private UIImageView newView;
		private UILabel descriptionView;
		private UILabel timeView;
		private UILabel lbTitle;
		private UIButton btnTitle;
		private UILabel lbAuthor;
		private UIActivityIndicatorView activityView;
		private UIFont imageAuthorByFont;
		private UIFont imageAuthorNameFont;
		private UIButton likeBtn;
		private UIButton commentBtn;
		private UIButton powerlikeBtn;
		private UIButton deleteBtn;
		private UIButton reportBtn;
		private UIButton authorBtn;
		private UIFont photoTitleFont;
		private EvdavanFullscreenWaitView waitView;
		protected UIImageView PopupView;
		private UIView carouselBaseView;
		public UITableView TableView;
		private UIImageView vertLine;
		public EvdavanSwipeDetector swipeDetector;
		UIImage imgLikes;
		UIImage imgLikesRed;

		private int _imageIndex;
		/// <summary>
		/// Vertical center line of the main image (its top plus half of the 280 height). It is
		/// passed to every slot animation, so all slots slide along the same horizontal axis.
		/// </summary>
		private float _midline;
		private UIButton btnLeft;
		private UIButton btnRight;
		private UIButton btnCenter;
		private UIImageView toolbarBack;
		/// <summary>
		/// Fade-out timer created by DidEndAnimation. Each call replaces it. It disposes itself
		/// after firing, and OnBackPressed stops it.
		/// </summary>
		private System.Timers.Timer timer;
		
		/// <summary>
		/// Code passed to every thumbnail cache lookup, so cache checks and loads refer to the same
		/// stored variant.
		/// </summary>
		private string thumbCode="t6";
		/// <summary>
		/// One image load request. pos is the index in the controller's current list type. view is
		/// the image view waiting for the result, or null for background prefetches; only requests
		/// with a view go to the retry queue on failure.
		/// </summary>
		public class ImageThreadParameters
		{
			public Photo photo { get; set; }
			public int pos { get; set; }
			public int retries { get; set; }
			public object view { get; set; }
		}
		
		/// <summary>
		/// queue holds first-attempt loads from RequestImage and from the worker's prefetch.
		/// queue_retry holds loads whose bitmap came back null, and is drained only while the main
		/// queue has been idle for a while.
		/// </summary>
		private SingleItemQueue<ImageThreadParameters, IntPtr?> queue = new SingleItemQueue<ImageThreadParameters, IntPtr?>();
		private SingleItemQueue<ImageThreadParameters, IntPtr?> queue_retry = new SingleItemQueue<ImageThreadParameters, IntPtr?>();
		private Thread thQueueWorker = null;
		/// <summary>
		/// Shared stop flag for QueueWorker. OnPause, OnStop and OnBackPressed clear it;
		/// StartWorker and OnResume set it. The worker checks it once per loop pass.
		/// </summary>
		private bool runQueue = false;
		public PhotoCarouselView()
		{
		}

		/// <summary>
		/// Background loop feeding AsycPhotoLoad. It takes from queue whenever items are present.
		/// After the first image it prefetches up to 20 positions. When idle it polls every 20 ms
		/// and turns to the retry queue after about two seconds. Any exception ends the thread
		/// silently; StartWorker then sees !IsAlive and starts a new one.
		/// </summary>
		private void QueueWorker()
		{
			try
			{
				runQueue = true;
				bool startedBG=false;
				int i=0;
				while (runQueue)
				{
					if (queue.Count > 0)
					{
						ImageThreadParameters param = queue.Dequeue();
						AsycPhotoLoad(param);
						// on first image, fill the queue by loading the next photos
						if (!startedBG)
						{
							startedBG = true;
							// Prefetch walks positions 20 down to 1, skips indexes beyond the list
							// (e.g. with 8 photos only 7..1 are queued), and stops early if
							// runQueue goes false. Position 0 is not prefetched here.
							for (int pos=20; pos >0 && runQueue; pos--)
							{
								if (pos < CountImages())
								{
									Photo p = Model.GetPos(Controller.ListType, pos);
									if (p!=null)
										queue.Enqueue(new ImageThreadParameters{view=null, photo=p, pos=pos}, null);
								}
							}
						}
					}
					else
					{
						// After 100 empty polls (about 2 s), each further empty pass takes one
						// retry item. The counter is reset only when the retry queue is also
						// empty, so retries then drain at the polling rate until none are left.
						System.Threading.Thread.Sleep(20);
						i++;
						if (i>100)
						{
							Utility.AddToTextLog ("Carousel QueueWorker Idle");
							if (queue_retry.Count > 0)
							{
								ImageThreadParameters param = queue_retry.Dequeue();
								AsycPhotoLoad(param);
							} else i=0;
						}
					}
				}
			}
			catch(System.Exception)
			{
			}
		}
		
		/// <summary>
		/// lastAnimationTime lets the fade timer tell whether a newer DidEndAnimation happened.
		/// lastRefresh lets OnResume tell whether the controller rebuilt its data after this screen
		/// last reloaded its images.
		/// </summary>
		private DateTime lastAnimationTime = DateTime.Now;
		private DateTime lastRefresh = DateTime.Now;
		/// <summary>
		/// The whole layout is built in OnCreate; this render hook does nothing.
		/// </summary>
		public override void Render()
		{
		}

		/// <summary>
		/// Builds the whole view tree. Order matters here: background, table and wait view, then
		/// carouselBaseView with its labels, buttons and image slots. Then it picks the starting
		/// image, starts the worker, requests the first three images, and finally builds the
		/// toolbar once.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
    	{
    		base.OnCreate(bundle); 

			RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
    		
         	this.Window.AddFlags(WindowManagerFlags.ForceNotFullscreen);
    		// Clears fullscreen so the status bar stays visible above the nav bar.
    		this.Window.ClearFlags(WindowManagerFlags.Fullscreen);

         	// -- Navbar                     
			var btnBack = Helper.SetNavBar ( NavBar, Model.contest.DisplayName.ToUpper (), Helper.NavarButtonIcons.prev );
			btnBack.TouchUpInside += (sender,e) => OnBackPressed();
	
			// Full-height backdrop, added first so everything else is drawn over it.
			backView = new UIImageView(new RectangleF(0,0, 320, View.Frame.Height));
			backView.Image = UIImage.FromFile ("Images/contest_bg.png");
			backView.ContentMode = UIViewContentMode.ScaleToFill;
			View.AddSubview (backView);
			// Carousel strip placed 8 px below the main image's top and 264 high, so it ends 8 px
			// above the image's bottom. With H=640 the image top is 180, so the strip spans
			// 188..452. ZPosition -99 keeps it behind the slots.
			UIImageView carbackgr = new UIImageView(new RectangleF(0, (View.Bounds.Height - _height) / 2 + _verticalOffset+8, 320, 264));
			carbackgr.Image = UIImage.FromFile ("Images/carousel_bg.png");
			carbackgr.ContentMode = UIViewContentMode.ScaleToFill;
			carbackgr.Layer.ZPosition = -99;
			View.AddSubview (carbackgr);
			
			if (TableView==null)
			{	
				// The comments table starts with its top at H-40, so only a 40 px strip shows
				// until HandleSwipeUp slides it up. It is created only if absent.
				TableView = new UITableView(new RectangleF(0, View.Frame.Height - 40, View.Frame.Width, View.Frame.Height));
				TableView.SetBackgroundImage (UIImage.FromFile ("Images/noisy_bg.png"));
				View.AddSubview (TableView);
			}
			
			
			if (waitView == null)
			{
				waitView = Helper.BuildWaitView(new RectangleF(0, 0, 320, View.Frame.Height));
				View.AddSubview (waitView);	
			}
			
			carouselBaseView = new UIView();
			carouselBaseView.Frame = new RectangleF(0, 0, 320, View.Frame.Height);
			View.AddSubview (carouselBaseView);
			
			imgLikes = UIImage.FromBundle("Images/likes_btn.png");
			imgLikesRed = UIImage.FromBundle("Images/likes_red_btn.png");
			float h, vgap, ytop;
			h = 17;
			// vgap is the free space above the main image. The title (2 rows) and author (1 row)
			// are centered in the part of it below the 44 px nav bar. With H=640: vgap=180 and
			// ytop=(180-44-51)/2=42.5.
			vgap = (View.Bounds.Height - _height) / 2 + _verticalOffset;
			ytop = (vgap - 44f - 3f*h) / 2f;
			if (ytop<1) ytop=0.5f;
			// On short screens the three rows do not fit at 17 px, so the row height shrinks to
			// fill the space. With H=460: vgap=90, 90-44=46<51, h=15.33 and ytop=0.5.
			if ((vgap - 44f) < (h*3f))
			{
				h = (vgap - 44f)/3f;
				ytop = 0.5f;
			}
			lbTitle = new UILabel();
			lbTitle.Frame = new RectangleF( 20f, 44f + ytop, View.Bounds.Width-40, h*2f);
  			lbTitle.TextAlignment = UITextAlignment.TopCenter;
  			lbTitle.TextColor = Helper.DarkGrayTitleTextColor;
  			lbTitle.BackgroundColor = UIColor.Clear;
			lbTitle.Font = UIFont.FromName("AvenirNextBld.ttf", 13f);
			lbTitle.Text = "";
			lbTitle.Lines = 2;
			// Font kept separately because DidEndAnimation builds the title span from its typeface
			// and size rather than from lbTitle.Font.
			photoTitleFont = UIFont.FromName("AvenirNextBld.ttf", 13f);
  			carouselBaseView.AddSubview (lbTitle);

			lbAuthor = new UILabel ();
			lbAuthor.Frame = new RectangleF (0f, lbTitle.Frame.Y + lbTitle.Frame.Height + 0.5f, 320, h);
			lbAuthor.TextAlignment = UITextAlignment.TopCenter;
			imageAuthorByFont = UIFont.FromName("AvenirNextCn.ttf", 12f);
			imageAuthorNameFont = UIFont.FromName("AvenirNextCnDemiBld.ttf", 13f);
  			lbAuthor.BackgroundColor = UIColor.Clear;
  			carouselBaseView.AddSubview (lbAuthor);
  			authorBtn = UIButton.FromType (UIButtonType.Custom);
  			// Invisible button covering the title and author rows (title height plus 18), so a tap
  			// anywhere there opens the author's profile.
  			authorBtn.Frame = new RectangleF(lbAuthor.Frame.X, lbTitle.Frame.Y, lbAuthor.Frame.Width, lbTitle.Frame.Height + 18);
  			authorBtn.TouchUpInside += (sender,e) => AuthorClicked();
  			carouselBaseView.AddSubview (authorBtn); 
			
			deleteBtn = UIButton.FromType (UIButtonType.Custom);
			deleteBtn.Frame = new RectangleF(90, View.Frame.Height - 130, 46, 29);
			deleteBtn.SetBackgroundImage (UIImage.FromBundle ("Images/delete_btn.png"), UIControlState.Normal);	
			deleteBtn.SetTitleColor (Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
			deleteBtn.Font = UIFont.FromName ("AvenirNextCnBld.ttf", 12);
			deleteBtn.TitleEdgeInsets = new UIEdgeInsets (2, 20, 0, 0);
			deleteBtn.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			deleteBtn.Layer.ZPosition = 105; // -- higher than powerlikeBtn
			deleteBtn.TouchUpInside += (sender,e) => DeletePhoto();
			// Hidden until the ownership check further down decides between delete and report.
			// DidEndAnimation later repeats that decision per photo.
			deleteBtn.Gone = true;
			carouselBaseView.AddSubview (deleteBtn);

			reportBtn = UIButton.FromType (UIButtonType.Custom);
			reportBtn.Frame = new RectangleF(90, View.Frame.Height - 85, 46, 29);
			reportBtn.SetBackgroundImage (UIImage.FromBundle ("Images/flag_icon.png"), UIControlState.Normal);	
			reportBtn.SetTitleColor (Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
			reportBtn.Font = UIFont.FromName ("AvenirNextCnBld.ttf", 12);
			reportBtn.TitleEdgeInsets = new UIEdgeInsets (2, 20, 0, 0);
			reportBtn.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			reportBtn.Layer.ZPosition = 106;  // -- higher than deleteBtn
			reportBtn.TouchUpInside += (sender,e) => ReportPhoto();
			carouselBaseView.AddSubview (reportBtn);
			
  			commentBtn = UIButton.FromType (UIButtonType.Custom);
			commentBtn.Frame = new RectangleF(5, UIView.ScreenH - 78, 46, 29);
			commentBtn.SetBackgroundImage (UIImage.FromBundle ("Images/comments_btn.png"), UIControlState.Normal);	
			commentBtn.SetTitleColor (Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
			commentBtn.SetTitleColor (Helper.LightGrayTextColor, UIControlState.Disabled);
			commentBtn.Font = UIFont.FromName ("AvenirNextCnBld.ttf", 12);
			commentBtn.TitleEdgeInsets = new UIEdgeInsets (2, 20, 0, 0);
			commentBtn.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			commentBtn.Layer.ZPosition = 100;
  			commentBtn.TouchUpInside += (sender,e) => { this.HandleSwipeUp(); };
			carouselBaseView.AddSubview (commentBtn);

  			powerlikeBtn = UIButton.FromType (UIButtonType.Custom);
			powerlikeBtn.Frame = new RectangleF(205, UIView.ScreenH - 78, 46, 29);
			powerlikeBtn.SetBackgroundImage (UIImage.FromBundle ("Images/powerlike_short.png"), UIControlState.Normal);	
			powerlikeBtn.SetTitleColor (Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
			powerlikeBtn.Font = UIFont.FromName ("AvenirNextCnBld.ttf", 12);
			powerlikeBtn.TitleEdgeInsets = new UIEdgeInsets (2, 20, 0, 0);
			powerlikeBtn.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			powerlikeBtn.Layer.ZPosition = 100;
  			// Power like. With no power likes left it only explains how to get more. Otherwise it
  			// sends the vote on a new thread via SendPowerLike and shows the spinner until
  			// SendLike's UI callback hides it.
  			powerlikeBtn.TouchUpInside += (sender,e) => 
  				{ 
  					Photo p = Model.GetPos(Controller.ListType, ImageIndex);
  					if (p==null) return;
  					if (BLService.login.Powerlikes == 0)
  					{
						string msg = Translations.MSG("carousel_nopowerlikes") 
							+ "\n\n" + Translations.MSG("profile_powerlike_info1")
							+ "\n" + Translations.MSG("profile_powerlike_info2")
							+ "\n" + Translations.MSG("profile_powerlike_info3");
						UIAlertView alert = new UIAlertView("",msg,null,"OK",null);
			 			alert.Show(this);
  					}
  					else
  					{
	    				activityView.Hidden = false;
						activityView.StartAnimating();
	    				th = new Thread(new ParameterizedThreadStart(SendPowerLike));
						th.Start (p);
  						// CanVote is cleared at once, before the server replies, so a second tap
  						// in the meantime no longer sends another vote.
  						p.CanVote = false;
  					}
  				}; 
			carouselBaseView.AddSubview (powerlikeBtn); 
  			
			likeBtn = UIButton.FromType(UIButtonType.Custom);
			likeBtn.Frame = new RectangleF( powerlikeBtn.Frame.Right + 5, powerlikeBtn.Frame.Top, 46, 29);
			likeBtn.SetBackgroundImage(imgLikes, UIControlState.Normal);	
			likeBtn.SetTitleColor (Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
			likeBtn.SetTitleColor (Helper.LightGrayTextColor, UIControlState.Disabled);
			likeBtn.Font = UIFont.FromName ("AvenirNextCnBld.ttf", 12);
			likeBtn.TitleEdgeInsets = new UIEdgeInsets (2, 20, 0, 0);
			likeBtn.HorizontalAlignment = UIControlContentHorizontalAlignment.Center;
			likeBtn.Layer.ZPosition = 100;
  			// The like button has two roles. If the photo can still be voted on, it sends a like.
  			// If it cannot (already voted), it loads the vote list and ReadVotes navigates to the
  			// likes screen. The button is disabled until the background call's UI callback
  			// re-enables it.
  			likeBtn.TouchUpInside += (sender,e) => { 
    			Photo p = Model.GetPos(Controller.ListType, ImageIndex);
    			if (p==null) return;
    			if (!p.CanVote)
    			{
    				if (waitView!=null)
    				{
	    				waitView.Hidden = false;
						waitView.StartAnimating();
					}
     				likeBtn.Enabled = false;
	    			th = new Thread(new ParameterizedThreadStart(ReadVotes));
					th.Start (p);
    			}
    			else
    			{
     				likeBtn.Enabled = false;
    				activityView.Hidden = false;
					activityView.StartAnimating();
	    			th = new Thread(new ParameterizedThreadStart(SendLike));
					th.Start (p);
  					p.CanVote = false;
    			}
  			}; 
			carouselBaseView.AddSubview (likeBtn); 
			
			vertLine = new UIImageView(UIImage.FromFile ("Images/vert_line.png")); 
			vertLine.Frame = new RectangleF(42, 140, 8, 440);
			vertLine.Layer.ZPosition = 1;
			vertLine.Hidden = true;
			carouselBaseView.AddSubview (vertLine); 
			
			mainView = new UIImageView();
			mainView.ContentMode = UIViewContentMode.ScaleAspectFill;
			mainView.SetWhiteBorder(4);
			// The main slot sits at the centered 280x280 box. The other slots copy this frame and
			// are then moved and scaled by the animations below.
			mainView.Frame = new RectangleF((View.Bounds.Width - _width) / 2, 
				(View.Bounds.Height - _height) / 2 + _verticalOffset, _width, _height);
			
			rightView = new UIImageView();
			rightView.ContentMode = UIViewContentMode.ScaleAspectFill;
			rightView.SetWhiteBorder(4); 
			rightView.Frame = mainView.Frame;
			
			leftView = new UIImageView();
			leftView.ContentMode = UIViewContentMode.ScaleAspectFill;
			leftView.SetWhiteBorder(4); 
			leftView.Frame = mainView.Frame;
			
			newView = new UIImageView();
			newView.ContentMode = UIViewContentMode.ScaleAspectFill;
			newView.SetWhiteBorder(4); 
			newView.Frame = mainView.Frame;
			
			carouselBaseView.AddSubview (leftView);
			carouselBaseView.AddSubview (rightView);
			carouselBaseView.AddSubview (mainView);
			// Added in this order, newView ends on top of mainView. changeImage calls BringToFront
			// afterwards to fix the order for whichever view becomes main.
			carouselBaseView.AddSubview (newView);
			
			// 140 is half the 280 image height, so this is the main image's vertical center.
			_midline = mainView.Frame.Y+140;
			// Zero-duration calls place the side slots at once: right at x=330, left at x=-10, and
			// the incoming slot parked at x=-300, all at 0.5 scale on the midline.
			rightView.AnimateCenterScaleTranslateX(0.3f, 0.5f, 0.5f, 330, _midline, 0);
			leftView.AnimateCenterScaleTranslateX(0.3f, 0.5f, 0.5f, -10, _midline, 0);
			newView.AnimateCenterScaleTranslateX(0.3f, 0.5f, 0.5f, -300, _midline, 0);
			

			descriptionView = new UILabel(new RectangleF(0, 0, _width-30, 30));
			descriptionView.Frame = mainView.Frame;
			descriptionView.BackgroundColor = UIColor.Clear;
			descriptionView.TextColor = UIColor.White;
			descriptionView.Font = UIFont.FromName("AvenirNextBld.ttf", 15f);
			descriptionView.TextAlignment = UITextAlignment.Right;
			descriptionView.Layer.ZPosition = 50;
			carouselBaseView.AddSubview (descriptionView);

			timeView = new UILabel(new RectangleF(0, 0, _width-30, 30));
			timeView.Frame = mainView.Frame;
			timeView.BackgroundColor = UIColor.Clear;
			timeView.TextColor = UIColor.White;
			timeView.Font = UIFont.FromName("AvenirNextBld.ttf", 11f);
			timeView.TextAlignment = UITextAlignment.Center;
			timeView.Layer.ZPosition = 50;
			carouselBaseView.AddSubview (timeView);

			this.activityView = new UIActivityIndicatorView(new RectangleF((View.Bounds.Width - 30) / 2, (View.Bounds.Height - 30) / 2 + _verticalOffset, 30, 30));
			this.activityView.Hidden = true;
			this.activityView.Layer.ZPosition = 1000;
			carouselBaseView.AddSubview (this.activityView);
			#region Gestures
			// The detector is attached to the root, the base view and every slot and label,
			// because each of these consumes touches itself and would otherwise stop swipes
			// reaching the root.
			swipeDetector = new EvdavanSwipeDetector();
			swipeDetector.RightSwipe += (s,e) => { this.HandleSwipeRight(); };
			swipeDetector.LeftSwipe += (s,e) => { this.HandleSwipeLeft(); };
			swipeDetector.UpSwipe += (s,e) => { this.HandleSwipeUp (); };
			swipeDetector.DownSwipe += (s,e) => { this.HandleSwipeDown (); };
			View.SetOnTouchListener (swipeDetector);
			descriptionView.SetOnTouchListener (swipeDetector);
			timeView.SetOnTouchListener (swipeDetector);
			newView.SetOnTouchListener (swipeDetector);
			mainView.SetOnTouchListener (swipeDetector);
			leftView.SetOnTouchListener (swipeDetector);
			rightView.SetOnTouchListener (swipeDetector);
			carouselBaseView.SetOnTouchListener (swipeDetector);
			
			// Taps on any slot open the photo detail, which is also where taps over the delete or
			// report icons are routed.
			mainView.ImageClicked += HandleTap;
			leftView.ImageClicked += HandleTap;
			rightView.ImageClicked += HandleTap;
			newView.ImageClicked += HandleTap;
			#endregion
			
			Utility.AddToTextLog("Carousel ViewWillAppear: " + Controller.ContestID 
				+ ", " + (Model.contest == null ? "null" : "" + Model.contest.ID) 
				+ "   RequestOpenWithImageID:" + RequestOpenWithImageID);
			// Initial choice based on contest ownership alone. The contest owner gets delete and
			// everyone else gets report; DidEndAnimation refines this per photo.
			if (Model.contest.AccountID != BLService.login.AccountID)
			{
				deleteBtn.Gone = true;
				reportBtn.Gone = false;
			}
			else 
			{
				deleteBtn.Gone = false;
				reportBtn.Gone = true;
			}
			// A photo-list shortcut is added to the nav bar only when this screen was not opened
			// from the photo list, which avoids offering a route straight back to the screen
			// below.
			if (this.Intent.Extras.ContainsKey("fromView"))
			{
				string fromView = this.Intent.Extras.GetString("fromView");
				if (!fromView.Contains("PhotoListView"))
				{
					UIButton btnPhotolist = Helper.SetNavBarRightBtn ( NavBar, Helper.NavarButtonIcons.photolist );
    				btnPhotolist.BringToFront ();
					btnPhotolist.TouchUpInside += (sender, e) => 
					{ 
						string entry = "photolist/"+Controller.MenuGroup+"/"+Controller.ContestID;
						this.Navigate (entry);
					}; 
				}
			}

			// -- set image 
        	if (RequestOpenWithImageID > 0)
        	{
        		// Assigning ImageIndex here writes the looked-up position into
        		// Controller.CurrentPos through the setter. The next line then reads that same
        		// value back, so a requested image ID wins over the stored position. The ID is
        		// reset so it applies only once.
        		ImageIndex = Model.GetPosByID(Controller.ListType, RequestOpenWithImageID);
        		RequestOpenWithImageID = 0;
        	}
			ImageIndex = Controller.CurrentPos;  
	
			// The worker is started before the first RequestImage calls, so any missing thumbnails
			// they queue are picked up at once.
			StartWorker ();
        	
			// Neighbors wrap around. With 5 photos and index 0, next is 1 and previous is 4; with
			// index 4, next is 0 and previous is 3.
			if (ImageIndex >= 0 && CountImages() > 0)
			{
				mainView.Image = RequestImage (ImageIndex, mainView);
				int nextView = (ImageIndex + 1) % CountImages(), 
					prevView = ImageIndex > 0 ? ImageIndex - 1 : CountImages() - 1;
				leftView.Image = RequestImage (prevView, leftView);
				rightView.Image = RequestImage (nextView, rightView);
			}
			Helper.DrawBorder(mainView,_width,_height);
			Helper.DrawBorder(rightView,_width,_height);
			Helper.DrawBorder(leftView,_width,_height);
			Helper.DrawBorder(newView,_width,_height);
			
			// Pull-to-refresh on the comments table calls back into onRefresh on this activity.
			TableView.OnRefresh = this;
			
			View.BringSubviewToFront (waitView);
			
			// The toolbar and its three popups are created once; btnLeft doubles as the "already
			// built" marker.
			if (btnLeft==null)
			{
				toolbarBack = Helper.AddContestToolbar (View, out btnLeft, out btnCenter, out btnRight);
				btnCenter.TouchUpInside += (sender, e) => {
				    // Upload is refused once the contest has ended, and also when the user already
				    // has a photo in a contest that does not allow multiple uploads.
				    if (Model.contest.EndTime < DateTime.Now) {
				
				        UIAlertView alert = new UIAlertView(Translations.MSG("message"), Translations.MSG("contest_expired"), null, Translations.MSG("OK"));
				        alert.Show(this);
				        return;
				
				    }
				
				    // -- can only upload once if not in Free2all mode
				    if (Model.contest.MyPhotos > 0 && Model.contest.AllowMultiple == 0) {
				        UIAlertView alert = new UIAlertView(Translations.MSG("message"), Translations.MSG("already_uploaded"), null, Translations.MSG("OK"));
				        alert.Show(this);
				        return;
				    }
				
					BuildToolbarPopup(1);
				};
				btnLeft.TouchUpInside += (sender, e) => {
					BuildToolbarPopup(2);
				};
				btnRight.TouchUpInside += (sender, e) => {
					BuildToolbarPopup(3);
				};
			}
			View.RequestLayout();
    	}
		
		/// <summary>
		/// Pausing stops both the image worker and the comments data source's own queue. OnResume
		/// sets both flags back on.
		/// </summary>
		protected override void OnPause()
		{
			base.OnPause();
			if (TableView!=null && TableView.DataSource!=null && TableView.DataSource is CommentsTableViewDataSource)
				(TableView.DataSource as CommentsTableViewDataSource).runQueue = false;
			runQueue = false;
		}

		/// <summary>
		/// Navigation happens first; teardown follows. Unless a return to comments was requested,
		/// the panel is closed, the timer and worker are stopped, and the comments data source is
		/// disposed. Then the views are released on the main thread after a one-second delay.
		/// </summary>
		public override void OnBackPressed()
		{
			if (SessionState.LastActivityName == "MainSplashView")
			{
				this.Navigate ("all");
			}
			else base.OnBackPressed();

			try
            {
            	if (!RequestOpenWithComments)
            		this.HandleSwipeDown();
				runQueue = false;
				if (timer != null)
				{
					timer.Enabled = false;
					timer.Stop();
					timer.Dispose();
					timer = null;
				}
				// Waits up to 700 ms in total for the worker to see runQueue=false and exit, then
				// aborts it if it is still alive.
				if (thQueueWorker != null && thQueueWorker.IsAlive)
				{
					System.Threading.Thread.Sleep (200);
					if (thQueueWorker.IsAlive)
						System.Threading.Thread.Sleep (500);
					if (thQueueWorker.IsAlive)
						thQueueWorker.Abort ();
					thQueueWorker = null;
				}
				if (TableView!=null && TableView.DataSource!=null)
				{
					(TableView.DataSource as CommentsTableViewDataSource).Dispose();
					TableView.DataSource = null;
					lastDataSource = null;
				}
            }
            catch(System.Exception)
            {            	
            }
			// The delayed main-thread block nulls images and fonts and disposes every view it
			// holds. Each call is null-checked, and any exception is swallowed. It ends with a
			// forced full garbage collection.
			new System.Threading.Thread(new ThreadStart( () => {
				System.Threading.Thread.Sleep(1000);
				InvokeOnMainThread( () => { 
					try {
						if (View != null) View.SetOnTouchListener(null);
						swipeDetector = null;
						if (mainView != null) {
							mainView.Image = null;
            				rightView.Image = null;
            				leftView.Image = null;
							newView.Image = null;
							mainView.Dispose();
						}
						if (rightView!=null) rightView.Dispose();
						if (leftView!=null) leftView.Dispose();
						if (newView!=null) newView.Dispose();
						mainView = null;
						rightView=null; leftView=null; newView=null;

						if (descriptionView!=null) 
						{
							descriptionView.Font = null;
							descriptionView.Dispose();
						}
						if (timeView!=null) 
						{
							timeView.Font = null;
							timeView.Dispose();
						}
						
						if (lbTitle!=null) 
						{
							lbTitle.Font = null;
							lbTitle.Dispose();
						}
						if (lbAuthor!=null) 
						{
							lbAuthor.Font = null;
							lbAuthor.Dispose();
						}
						if (imageAuthorByFont!=null) {
							imageAuthorByFont.Dispose();
							imageAuthorByFont = null;
						}
						if (imageAuthorNameFont!=null) {
							imageAuthorNameFont.Dispose();
							imageAuthorNameFont = null;
						}
						
						if (likeBtn!=null) 
						{
							likeBtn.SetBackgroundImage(null, UIControlState.Normal);
							likeBtn.Dispose();
						}
						if (commentBtn!=null)
						{
							commentBtn.SetBackgroundImage(null, UIControlState.Normal);
							commentBtn.Dispose();
						}
						if (deleteBtn!=null) 
						{
							deleteBtn.SetBackgroundImage(null, UIControlState.Normal);
							deleteBtn.Dispose();
						}
						if (reportBtn!=null) 
						{
							reportBtn.SetBackgroundImage(null, UIControlState.Normal);
							reportBtn.Dispose();
						}
						if (authorBtn!=null) 
						{
							authorBtn.SetBackgroundImage(null, UIControlState.Normal);
							authorBtn.Dispose();
						}
						
						if (photoTitleFont!=null) 
						{
							photoTitleFont.Dispose();
							photoTitleFont = null;
						}

						if (PopupView!=null) { PopupView.Dispose(); PopupView = null; }
						if (carouselBaseView!=null) { carouselBaseView.Dispose(); carouselBaseView = null; }
						if (vertLine!=null) { vertLine.Dispose(); vertLine = null; }
						toolbarBack = null;
						
						if (backView!=null) 
						{ 
							backView.Image = null;
							backView.Dispose();
							backView = null;
						}
						if (TableView!=null) 
						{
							TableView.SetBackgroundImage(null);
							TableView = null;
						}
						
						if (toolbarBack!=null) {
							toolbarBack.Image = null;
							toolbarBack.Dispose();
							toolbarBack=null;
						}
						if (btnLeft!=null) {
							btnLeft.SetBackgroundImage(null, UIControlState.Normal);
							btnLeft.Dispose();
							btnLeft=null;
						}
						if (btnCenter!=null) {
							btnCenter.SetBackgroundImage(null, UIControlState.Normal);
							btnCenter.Dispose();
							btnCenter=null;
						}
						if (btnRight!=null) {
							btnRight.SetBackgroundImage(null, UIControlState.Normal);
							btnRight.Dispose();
							btnRight=null;
						}

						GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
						
					} catch(System.Exception)
					{
					}
				});
			})).Start();			
		}
		
		/// <summary>
		/// Stopping also halts the worker and hides the wait spinner, so it is not left running
		/// when the user comes back.
		/// </summary>
		protected override void OnStop()
		{
			base.OnStop();
			runQueue = false;
			if (waitView!=null)
			{
				waitView.Hidden = true;
				waitView.StopAnimating();
			}
		}
		
		/// <summary>
		/// Restarts the queues, restarts the app if the controller or login is gone, and rebuilds
		/// data if needed. It then redraws the overlays, reopens comments if requested, and makes
		/// sure the worker thread exists.
		/// </summary>
		protected override void OnResume()
    	{
    		base.OnResume();
    		
    		runQueue = true;
			if (TableView!=null && TableView.DataSource!=null && TableView.DataSource is CommentsTableViewDataSource)
				(TableView.DataSource as CommentsTableViewDataSource).runQueue = true;
    		
    		// --
    		if (Controller == null || BLService.login == null)
    		{
    			Helper.RestartApp("PhotoCarouselView.OnResume");
    			return;
    		}
    		// -- check if rebuild is needed - if the app was running for a long time while being paused
        	if (Controller.LastRebuild < BLService.LastUpdated)
        	{
				Controller.ListType = Controller.GetContestLastListType(Controller.ContestID);
    			Controller.Rebuild(Controller.MenuGroup, Controller.ContestID, Controller.ListType);
			} else if (lastRefresh < Controller.LastRebuild)
			{
				// Service data is current but the controller rebuilt after this screen last
				// refreshed its images, so only the local view reload is needed.
				Rebuild(0);
			}
			DidEndAnimation(null, null);	// -- refresh buttons
			
			// check if instantly open comments
			if (RequestOpenWithComments) 
			{
				// Clears the one-shot request before opening, so a later resume does not reopen
				// the panel.
				RequestOpenWithComments = false;
				if (!isCommentsOpen)
					this.HandleSwipeUp();
			}
			
			StartWorker ();			
    	}

		/// <summary>
		/// runQueue is set first, so a worker that is still looping keeps running. A new thread, at
		/// below-normal priority, is made only when none is alive.
		/// </summary>
		public void StartWorker()
		{
			runQueue = true;
			if (thQueueWorker == null || !thQueueWorker.IsAlive)
			{
				thQueueWorker = new Thread(QueueWorker);
				thQueueWorker.Priority = ThreadPriority.BelowNormal;
				thQueueWorker.Start();
			}
		}


		#region Functions

		/// <summary>
		/// Counts the photos in the list type currently chosen on the controller. Every index in
		/// this class refers to that list, so changing ListType changes what each index means.
		/// </summary>
		private int CountImages ()
		{
			return Model.GetCount(Controller.ListType);
		}
		
		/// <summary>
		/// True only when a photo exists at pos and its thumbnail is already in the cache.
		/// </summary>
		private bool ExistsImage(int pos)
		{
			Photo p = Model.GetPos(Controller.ListType, pos);
			if (p==null) return false;
			return Helper.IsPhotoCached(thumbCode, p.FileUID);
		}
		
		/// <summary>
		/// Returns an image for the slot at once. It gives null for an out-of-range index, the
		/// cached thumbnail when present, and otherwise a placeholder while an async load is queued
		/// with the view. A null photo at a middle position also starts a page load.
		/// </summary>
		private UIImage RequestImage (int ndx, UIImageView imageview)
		{
			if (ndx < 0 || Model.GetCount(Controller.ListType) <= ndx) return null;

			Photo photo = Model.GetPos(Controller.ListType, ndx);
			if (photo == null) 
			{ 
				// An index inside the list with no photo object means that page is not loaded yet.
				// The first and last positions are excluded from forcing a load.
				if (ndx != 0 && ndx != Model.GetCount(Controller.ListType) - 1) LoadPhotosForPos(ndx); // -- to force loading
				return null;
			}

			UIImage image=null;
			if (ExistsImage(ndx))
			{
				bool isBackThread;
				// -- try to load the cached File, if present
				image = Helper.GetThumbnail_cache(thumbCode, Controller.ContestID, photo.FileUID, photo.FileType, out isBackThread);
			}
			if (image == null)		// -- retrieve the image asynchronously
			{
				// The spinner stays until AsycPhotoLoad sets the main image or sees the queue
				// empty, or until DidEndAnimation finds nothing pending.
				activityView.StartAnimating();
				activityView.Hidden = false;
				if (imageview != null)
				{
					queue.Enqueue(new ImageThreadParameters{view=imageview, photo=photo, pos=ndx, retries=0}, imageview.Handle);
				}
				else queue.Enqueue(new ImageThreadParameters{view=null, photo=photo, pos=ndx, retries=0}, null);
				Utility.AddToTextLog("SENDING MISSING IMAGE " + ndx + ", " + (imageview==null ? "v=null" : "v!=null") + " photo=" + photo.FileUID);
				return UIImage.FromBundle("Images/missing.png");
			}

			return image;
		}
		private bool loadPhotosRunning = false;
		/// <summary>
		/// Loads the server page containing pos, then refreshes all three visible slots.
		/// loadPhotosRunning drops overlapping calls. The flag is cleared by the worker 500 ms
		/// after it finishes, so bursts of requests from nearby positions collapse into one load.
		/// </summary>
		public void LoadPhotosForPos(int pos)
		{
			if (loadPhotosRunning) return;
			loadPhotosRunning = true;
			InvokeOnMainThread(()=>{ 
				if (waitView!=null)
				{
					waitView.Hidden = false;
					waitView.StartAnimating();
				}
			});
			Thread th = new Thread(new ParameterizedThreadStart(LoadPhotosBackgroundWorker));
			th.Start(pos);
		}
		
		/// <summary>
		/// Runs on its own thread. The service and controller calls happen here; all view updates
		/// are posted to the main thread. On failure only the wait spinner is hidden, and the slots
		/// keep their old images.
		/// </summary>
		private void LoadPhotosBackgroundWorker(object pos)
		{
			Action act=null;
			try
			{
				BLService.EnsureContest(Model.contest.ID, Controller.ListType, 0, (int)pos);	// -- load single page
				Controller.Rebuild(Controller.MenuGroup, Controller.ContestID, Controller.ListType);
				if (act == null) act =  () => 
				{
					lastRefresh = DateTime.Now;
					int nextView = 0;
					if (CountImages() > 0) nextView = (ImageIndex + 1) % CountImages();
					int prevView = ImageIndex > 0 ? ImageIndex - 1 : CountImages() - 1;
					if (leftView != null) leftView.Image = RequestImage(prevView, leftView);
					if (rightView != null) rightView.Image = RequestImage(nextView, rightView);
					if (mainView != null) mainView.Image = RequestImage(ImageIndex, mainView);
					if (waitView!=null)
					{
						waitView.Hidden = true;
						waitView.StopAnimating();
					}
					DidEndAnimation(null,null);
				};
				InvokeOnMainThread(act);
			} catch(System.Exception)
			{
				InvokeOnMainThread(() => {
					if (waitView!=null)
					{
						waitView.Hidden = true;
						waitView.StopAnimating();
					}
				});
			}
			// Holds the guard a little longer after completion before allowing the next page load.
			System.Threading.Thread.Sleep(500);
			loadPhotosRunning = false;
		}

		/// <summary>
		/// Asks for confirmation, then deletes the current photo on a new thread. The button stays
		/// disabled until SendDelete's UI callback re-enables it.
		/// </summary>
		protected void DeletePhoto()
		{
			Photo p = Model.GetPos(Controller.ListType, ImageIndex); if (p == null) return;
			UIAlertView alert = new UIAlertView("", Translations.MSG("delete_photo"),
					null, Translations.MSG("delete_yes"), new string[] {Translations.MSG("delete_no")});
    		alert.Clicked += (alertSender, args) => {
         		if (args.Which == -1) // OK option has index -1
         		{
		    		deleteBtn.Enabled = false;
    				activityView.Hidden = false;
					activityView.StartAnimating();
					activityView.BringToFront();
	    			new Thread(new ParameterizedThreadStart(SendDelete)).Start(p);
				}
    		};
			alert.Show(this);
		} 
		
		/// <summary>
		/// Same confirmation flow as DeletePhoto, but it reports the current photo via SendReport.
		/// </summary>
		protected void ReportPhoto()
		{
			Photo p = Model.GetPos(Controller.ListType, ImageIndex); if (p == null) return;
        	UIAlertView alert = new UIAlertView("", Translations.MSG("report_photo"),
					null, Translations.MSG("report_yes"), new string[] {Translations.MSG("report_no")});
    		alert.Clicked += (alertSender, args) => {
         		if (args.Which == -1) // OK option has index -1
         		{
		    		reportBtn.Enabled = false;
    				activityView.Hidden = false;
					activityView.StartAnimating();
					activityView.BringToFront();
	    			new Thread(new ParameterizedThreadStart(SendReport)).Start(p);
				}
    		};
			alert.Show(this);
		} 
		
		/// <summary>
		/// Gesture handlers may run off the UI thread, so the slide is posted to the UI thread. The
		/// lock covers only the posting.
		/// </summary>
		public void ChangeImage(bool next)
		{
			Action act=null;
			lock(BLService.login)
			{
				if (act == null) act = () => { changeImage(next); };
				RunOnUiThread (act);
			}
		}
		
		/// <summary>
		/// Slides the carousel by one. It loads the image two steps ahead into the spare slot,
		/// starts the slot animations, rotates the slot references, and updates ImageIndex.
		/// DidEndAnimation runs as the incoming slot's completion callback to redraw the overlays.
		/// </summary>
		private void changeImage(bool next)
		{
			if (CountImages() == 0)
				return;
			float anim=0.4f;
			if (next)
			{
				// The incoming photo is two ahead because after the slide it becomes the right
				// neighbor. With 5 photos at index 4 it loads (4+2)%5 = 1, and the index becomes
				// 0.
				int ni = (ImageIndex + 2) % CountImages();
				newView.Image = RequestImage(ni, newView);
				newView.Frame = new RectangleF((View.Bounds.Width - _width) / 2 + 400, 
					(View.Bounds.Height - _height) / 2 + _verticalOffset, _width, _height);
				newView.Alpha = 0.7f;
				newView.ResetLastScale();
				Helper.DrawBorder(newView,_width,_height);
			
				// Overlays are hidden at once during the slide and faded back in at the end of
				// this method; DidEndAnimation then sets their text and positions for the new
				// photo.
				descriptionView.Alpha = 0;	timeView.Alpha = 0;	deleteBtn.Alpha = 0;	reportBtn.Alpha = 0;
				leftView.AnimateAlpha(0.3f, 0f, 0.001f);
				Thread.Sleep(2);
				leftView.AnimateCenterScaleTranslateX(0.3f, 0.5f, 0.5f, -310, _midline, anim);
				mainView.AnimateCenterScaleTranslateX(0.3f, 0.5f, 0.5f, -10, _midline, anim);
				rightView.AnimateCenterScaleTranslateX(1, 1, 1, 160, _midline, anim);
				newView.AnimateCenterScaleTranslateX(0.3f, 0.5f, 0.5f, 330, _midline, anim, new EventHandler(DidEndAnimation));
				// Rotation for "next": left, main, right and new holding a, b, c, d become b, c,
				// d, a. So main was right, right was the incoming slot, and the old left becomes
				// the spare.
				Helper.Swap(ref leftView, ref mainView);
				Helper.Swap(ref mainView, ref rightView);
				Helper.Swap(ref rightView, ref newView);
				ImageIndex = (ImageIndex + 1) % CountImages();
			}
			else
			{
				// Two back, wrapped once. With 5 photos at index 1 it loads -1+5 = 4, and the
				// index becomes 0.
				int pi = ImageIndex - 2;
				if (pi < 0) pi += CountImages ();
				newView.Image = RequestImage(pi, newView);
				newView.Frame = new RectangleF((View.Bounds.Width - _width) / 2 - 400, 
					(View.Bounds.Height - _height) / 2 + _verticalOffset, _width, _height);
				newView.Alpha = 0.7f;
				newView.ResetLastScale();
				Helper.DrawBorder(newView,_width,_height);
				
				descriptionView.Alpha = 0;		timeView.Alpha = 0;		deleteBtn.Alpha = 0;	reportBtn.Alpha = 0;
				rightView.AnimateAlpha(0.3f, 0f, 0.001f);
				Thread.Sleep(2);
				rightView.AnimateCenterScaleTranslateX(0.3f, 0.5f, 0.5f, -330, _midline, anim);
				mainView.AnimateCenterScaleTranslateX(0.3f, 0.5f, 0.5f, 330, _midline, anim);
				leftView.AnimateCenterScaleTranslateX(1, 1, 1, 160, _midline, anim);
				newView.AnimateCenterScaleTranslateX(0.3f, 0.5f, 0.5f, -10, _midline, anim, new EventHandler(DidEndAnimation));
				// Rotation for "previous": left, main, right and new holding a, b, c, d become d,
				// a, b, c. So main was left, left was the incoming slot, and the old right becomes
				// the spare.
				Helper.Swap(ref rightView, ref mainView);
				Helper.Swap(ref mainView, ref leftView);
				Helper.Swap(ref newView, ref leftView);
				ImageIndex = ImageIndex - 1;
				if (ImageIndex < 0) ImageIndex = CountImages() - 1;
			}
        	// Restores z-order after the swaps: the new main image, then its overlay labels and
        	// icons and the title, in front.
        	mainView.BringToFront ();
        	descriptionView.BringToFront ();
        	descriptionView.AnimateAlpha(1f, 0f, 0.1f);
        	timeView.BringToFront ();
        	timeView.AnimateAlpha(1f, 0f, 0.1f);
        	reportBtn.BringToFront ();
        	deleteBtn.BringToFront ();
        	lbTitle.BringToFront ();
		}
		
		private bool searchStarting = false;
		/// <summary>
		/// Starts a hashtag/link search; searchStarting drops repeated taps until RunSearch has
		/// navigated.
		/// </summary>
		public void StartSearch(string search)
		{
			if (searchStarting) return;
			searchStarting = true;
			waitView.Hidden = false;
			waitView.StartAnimating();
			
			Thread th = new Thread(new ParameterizedThreadStart(RunSearch));
			th.Start(search);
		}
		public void RunSearch(object search)
		{
			// The search term is Base64-encoded so slashes or other separators in it cannot break
			// the route segments; Base64's own '/' and '+' become '_' and '-'.
			string entry = "search/" + System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(search.ToString())).Replace('/', '_').Replace('+', '-');
			this.Navigate(entry);
			searchStarting = false;
		}
		/// <summary>
		/// Click handler for links in the title. The search term is the span between the TextView's
		/// selection start and end; any failure, such as no selection, is ignored.
		/// </summary>
		private void LinkClicked(object widget, EventArgs e)
		{
			try
			{
				TextView tv = (TextView)widget;
				string searcher = tv.Text.Substring(tv.SelectionStart, tv.SelectionEnd - tv.SelectionStart);
				this.StartSearch(searcher);
			} catch {
			}
		}
		
		/// <summary>
		/// Redraws everything tied to the current photo: ranking, time, delete/report icon, title,
		/// author, like and comment counts. It also restarts the five-second fade timer. The login
		/// is checked first. If key views have been disposed, it navigates to a fresh carousel
		/// instead of touching them.
		/// </summary>
		private void DidEndAnimation(object s, EventArgs e)
		{
			BLService.AssertLogin(Android.App.Application.Context.PackageManager.GetPackageInfo (
				Android.App.Application.Context.PackageName, 0).VersionName);
			if (Model == null || Controller==null || BLService.login == null) 
			{
				Helper.RestartApp("PhotoCarouselView.DidEndAmination");
				return;
			}
			// These fields are nulled by the delayed teardown in OnBackPressed, so a late
			// animation callback can land here after the views are gone.
			if (descriptionView == null || timeView == null || reportBtn == null || deleteBtn == null 
				|| lbTitle == null || imageAuthorByFont == null)
			{
				this.Navigate ("carousel/" + Controller.MenuGroup + "/" + Controller.ContestID + "/" + Controller.PhotoID+"/0/0");
				return;
			}
			try
			{
				// Clamps the index to the list. An index past the end becomes the last position. A
				// negative index becomes 1 when the list is not empty; with an empty list the
				// method returns without drawing.
				if (ImageIndex >= Model.GetCount(Controller.ListType)) 
					ImageIndex = Model.GetCount(Controller.ListType)-1;
				if (ImageIndex < 0) 
				{
					if (Model.GetCount(Controller.ListType) > 0)
						ImageIndex = 1;
					else return;
				}
				Photo photo = Model.GetPos(Controller.ListType, ImageIndex); 
				if (photo == null) 
				{ 
					Utility.AddToTextLog("Carousel found NULL image");
					return;
				}
				bool imageNotCached = !ExistsImage(ImageIndex);
				// The spinner shows only while the current thumbnail is missing from the cache and
				// loads are still pending.
				bool busy = imageNotCached && queue != null && queue.Count > 0;
				if (activityView!=null)
				{
					activityView.Hidden = !busy;
					if (busy)
						activityView.StartAnimating();
					else
						activityView.StopAnimating();
				}
       
				// The ranking label's right edge lines up near the image's right edge. With W=320
				// it spans x=240..292 (the image ends at 300), 32 px above the image bottom.
				descriptionView.Frame = new RectangleF((View.Bounds.Width - _width) / 2 + _width-50-10, 
					(View.Bounds.Height - _height) / 2 + _verticalOffset + _height - 32, 52, 30);
				// D02 pads to two digits, so a ranking of 7 shows as #07 and 123 as #123.
				descriptionView.Text = "#" + photo.Ranking.ToString("D02");
				descriptionView.AnimateAlpha(0f, 1f, 0.2f);
				
				timeView.Frame = new RectangleF((View.Bounds.Width - _width) / 2 + _width/2 - 50, 
					(View.Bounds.Height - _height) / 2 + _verticalOffset + _height - 32, 100, 30);
				timeView.Text = photo.SubmitTime.ToString("dd.MM.yyyy HH:mm");
				timeView.AnimateAlpha(0f, 1f, 0.2f);
				
				// The photo's author or the contest owner gets the delete icon in the image's
				// bottom-left corner; anyone else gets the report icon in the same spot.
				if (photo.AccountID == BLService.login.AccountID || Model.contest.AccountID == BLService.login.AccountID)
				{
					deleteBtn.Frame = new RectangleF((View.Bounds.Width-_width)/2 + 12, (View.Bounds.Height - _height) / 2 + _verticalOffset + _height - 26, 18, 18);
					deleteBtn.Gone = false;
					deleteBtn.AnimateAlpha (0f, 1f, 0.1f);
					deleteBtn.BringToFront ();
					reportBtn.Gone = true;
					reportBtn.AnimateAlpha (1f, 0f, 0.1f);
				}
				else 
				{
					deleteBtn.Gone = true;
					deleteBtn.Alpha = 0f;
					reportBtn.Frame = new RectangleF((View.Bounds.Width-_width)/2 + 12, (View.Bounds.Height - _height) / 2 + _verticalOffset + _height - 26, 18, 18);
					reportBtn.Gone = false;
					reportBtn.Alpha = 1f;
					reportBtn.BringToFront ();
				}
          
				// The label first gets a quoted ellipsis. title is replaced by the quoted
				// annotation when there is one, and is then applied as a styled span that
				// UILabel.LinkifySpannable turns into clickable search links.
				var title = lbTitle.Text = "\"...\"";
				if (photo.Annotation != "")
					title = "\"" + photo.Annotation + "\"";
				SpannableString spannable = new SpannableString(title);
				spannable.SetSpan(new CustomTextAppearanceSpan(photoTitleFont.typeface, photoTitleFont.size, Helper.DarkGrayTitleTextColor),  0, title.Length, SpanTypes.ExclusiveInclusive);
	
				UILabel.LinkifySpannable(spannable,title,LinkClicked);
				lbTitle.tv.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
				lbTitle.tv.TextFormatted = spannable;
				// The prefix, with its two trailing spaces, gets the light "by" style. The name
				// gets the link style from prefix.Length to the end, so with a prefix of length 4
				// and a name of length 5 the spans are 0..4 and 4..9.
				string prefix = Translations.MSG("carousel_by") + "  ";
				string authorName = photo.Username;
				SpannableString spannableAuthor = new SpannableString(prefix + authorName);
				spannableAuthor.SetSpan(new CustomTextAppearanceSpan(imageAuthorByFont.typeface, imageAuthorByFont.size, Helper.LightGrayTextColor),  0, prefix.Length, SpanTypes.ExclusiveInclusive);
				spannableAuthor.SetSpan(new CustomTextAppearanceSpan(imageAuthorNameFont.typeface, imageAuthorNameFont.size, Helper.LinkColor),  prefix.Length, (prefix + authorName).Length, SpanTypes.ExclusiveInclusive);
				lbAuthor.TextAlignment = UITextAlignment.Center;
				lbAuthor.tv.TextFormatted = spannableAuthor;
				lbAuthor.tv.SetLineSpacing (0, UILabel.StandardSpacing);
				authorBtn.BringToFront ();
				
				// Score is shown times 100 and truncated, so 0.237 shows as 23.
				int likes = (int)(photo.Score*100);
				string str = ((likes).ToString());
	    		likeBtn.SetTitle (str, UIControlState.Normal);
	    		commentBtn.SetTitle (Controller.GetCommentsCount(photo.ID).ToString(), UIControlState.Normal);
 				// The red background marks a photo that can still be voted on; the plain one marks
 				// a photo already voted on.
 				if (!photo.CanVote)
					likeBtn.SetBackgroundImage(imgLikes, UIControlState.Normal);
				else
					likeBtn.SetBackgroundImage(imgLikesRed, UIControlState.Normal);
				// The timer fires after 5.1 s and fades the overlays out only if no newer redraw
				// came in the last 5 s. Since each call replaces the timer, only the latest one
				// matters. It stops and disposes itself after firing.
				lastAnimationTime = DateTime.Now;
				if (timer != null) timer.Stop();
				timer = new System.Timers.Timer();
				timer.Interval = 5100;
				timer.Elapsed += (db,dbe) => {
					if (timer.Enabled)
					{
						timer.Stop();
						if ((DateTime.Now - lastAnimationTime).TotalSeconds > 5)
						{
							RunOnUiThread(() => {
								descriptionView.AnimateAlpha(1f, 0f, 0.4f);
								timeView.AnimateAlpha(1f, 0f, 0.4f);
								deleteBtn.AnimateAlpha(1f, 0f, 0.4f);
								reportBtn.AnimateAlpha(1f, 0f, 0.4f);
								GC.Collect(0);
							});
						}
						timer.Dispose(); timer = null;
					}
				};
			}
			catch
			{
				// Any failure while drawing leaves the screen through the back path and its
				// teardown.
				OnBackPressed();
			}
			// Started only after the try block, so a failed redraw that cleared the timer does not
			// start one.
			if (timer != null) timer.Start ();
		}
		
		/// <summary>
		/// Rebuilds the controller's list on the calling thread. A positive keepPhotoID then
		/// re-finds that photo's new index, while 0 or -1 keeps the current index. Slot images and
		/// overlays are refreshed on the main thread.
		/// </summary>
		public void Rebuild(int keepPhotoID)
		{
			Controller.Rebuild(Controller.MenuGroup, Controller.ContestID, Controller.ListType);
			if (keepPhotoID > 0) ImageIndex = Controller.GetPosByID(keepPhotoID);
			InvokeOnMainThread( () => { 
			    lastRefresh = DateTime.Now;
			    int nextView = 0;
			    if (CountImages() > 0) nextView = (ImageIndex + 1) % CountImages();
			    int prevView = ImageIndex > 0 ? ImageIndex - 1 : CountImages() - 1;
			    if (leftView != null) leftView.Image = RequestImage(prevView, leftView);
			    if (rightView != null) rightView.Image = RequestImage(nextView, rightView);
			    if (mainView != null) mainView.Image = RequestImage(ImageIndex, mainView);
			    DidEndAnimation(null, null);
			});
		}
		
		// ----------------------------------------------- Gestures --------------------------------------------------------------
		// these handlers can be called from background threads !
		
		public void HandleSwipeLeft()
		{
			Utility.AddToTextLog("Swipe Left");
			// Ignored while comments are open, so swipes on the comments panel do not move the
			// carousel.
			if (isCommentsOpen) return;
			ChangeImage(true);
		}
		public void HandleSwipeRight()
		{
			Utility.AddToTextLog("Swipe Right");
			if (isCommentsOpen) return;
			ChangeImage(false);
		}
		/// <summary>
		/// A tap on a slot first checks whether it hit the visible delete or report icon, using raw
		/// screen coordinates, because the slot takes the touch before the icon can. Otherwise it
		/// opens the photo detail for the current index.
		/// </summary>
		public void HandleTap(UIImageView iv, Android.Views.MotionEvent e)
		{
			if (isCommentsOpen) return;
			string entry = null;
			if (deleteBtn.Gone == false && deleteBtn.ContainsPoint(e.RawX, e.RawY)) 
			{
				this.DeletePhoto();
				return;
			}
			else if (reportBtn.Gone == false && reportBtn.ContainsPoint(e.RawX, e.RawY)) 
			{
				this.ReportPhoto();
				return;
			} 
			try
			{
				// The detail route carries the menu group, contest, photo ID, a flag that is 1
				// only for the vote list, and the list type as a number.
				if (Controller.ListType == PhotoListType.ListByVote)
					entry =	"photo/" + Controller.MenuGroup + "/" + Controller.ContestID + "/" + Model.GetPos(Controller.ListType, ImageIndex).ID + "/" + "1"+"/" + (int)Controller.ListType;
				else
					entry =	"photo/" + Controller.MenuGroup + "/" + Controller.ContestID + "/" + Model.GetPos(Controller.ListType, ImageIndex).ID + "/" + "0"+"/" + (int)Controller.ListType;
				this.Navigate(entry);
			} catch(System.Exception)
			{
			}
		}
		
		/// <summary>
		/// Closes comments. It shows the toolbar again, fades the action buttons back in, hides the
		/// vertical line, and slides the carousel and table back to their original positions.
		/// </summary>
		public void HandleSwipeDown()
		{
			Utility.AddToTextLog("Swipe Down");
			if (!isCommentsOpen) return;
			isCommentsOpen = false;
			ShowHideToolbar(true);
			AnimateToolbar(true);
			commentBtn.AnimateAlpha(0f, 1f, 0.7f);
			powerlikeBtn.AnimateAlpha(0f, 1f, 0.7f);
			likeBtn.AnimateAlpha(0f, 1f, 0.7f);
			if (!deleteBtn.Gone) deleteBtn.AnimateAlpha(0f, 1f, 0.7f);
			reportBtn.AnimateAlpha(0f, 1f, 0.7f);
			lbAuthor.AnimateAlpha(0f, 1f, 0.7f);
			vertLine.AnimateAlpha(1f, 0f, 0.7f);
			carouselBaseView.AnimateTranslateYRelativeOrigin(1, 0, 0.7f);
			TableView.AnimateTranslateYRelativeOrigin(0, 0, 0.7f, new EventHandler(DidCloseCommentsAnimation));
		}

		/// <summary>
		/// Opens comments. It hides the toolbar and action buttons, slides the carousel and table
		/// up, then loads this photo's comments into the table and brings it forward.
		/// </summary>
		public void HandleSwipeUp()
		{
			Utility.AddToTextLog("Swipe Up");
			if (isCommentsOpen) return;
			isCommentsOpen = true;
			vertLine.AnimateAlpha(0f, 1f, 0.7f);
			vertLine.Hidden = false;
			AnimateToolbar(false);
			commentBtn.AnimateAlpha(1f, 0f, 0.7f);
			powerlikeBtn.AnimateAlpha(1f, 0f, 0.7f);
			likeBtn.AnimateAlpha(1f, 0f, 0.7f);
			lbAuthor.AnimateAlpha(1f, 0f, 0.7f);
			if (!deleteBtn.Gone) deleteBtn.AnimateAlpha(1f, 0f, 0.7f);
			// The carousel keeps about 260 px showing and the table stops 40 px lower. With H=640
			// the offsets are -380 and -420, so the table, which starts at 600, ends at 180.
			carouselBaseView.AnimateTranslateYRelativeOrigin(1, -View.Frame.Height+200+60, 0.7f);
			TableView.AnimateTranslateYRelativeOrigin(1, -View.Frame.Height+200+20, 0.7f, new EventHandler(DidOpenCommentsAnimation));
			RefreshCommentsTableView();
			TableView.BringToFront ();
			TableView.Invalidate(); // trigger measureChildren
		}
		
		
		/// <summary>
		/// Slides the four toolbar parts down by 100 to hide them, or back to their origin to show
		/// them; when showing, they are brought in front of the carousel again.
		/// </summary>
		private void AnimateToolbar(bool show)
		{
			float toolbarPos = 100;
			if (!show)
			{
				btnLeft.AnimateTranslateYRelativeOrigin(0f, toolbarPos, 0.1f);
				btnRight.AnimateTranslateYRelativeOrigin(0f, toolbarPos, 0.1f);
				btnCenter.AnimateTranslateYRelativeOrigin(0f, toolbarPos, 0.1f);
				toolbarBack.AnimateTranslateYRelativeOrigin(0f, toolbarPos, 0.1f);
			}
			else
			{
				btnLeft.AnimateTranslateYRelativeOrigin(1, 0, 0.1f);
				btnRight.AnimateTranslateYRelativeOrigin(1, 0, 0.1f);
				btnCenter.AnimateTranslateYRelativeOrigin(1, 0, 0.1f);
				toolbarBack.AnimateTranslateYRelativeOrigin(1, 0, 0.1f);				
				toolbarBack.BringToFront ();
				btnCenter.BringToFront ();
				btnRight.BringToFront ();
				btnLeft.BringToFront ();
			}
		}
		
		private void ShowHideToolbar(bool show)
		{
			btnLeft.Hidden = !show;
			btnRight.Hidden = !show;
			btnCenter.Hidden = !show;
			toolbarBack.Hidden = !show;
		}
		
		/// <summary>
		/// Toolbar views are hidden only after the open animation ends, so they slide away first;
		/// HandleSwipeDown unhides them before sliding them back.
		/// </summary>
		private void DidOpenCommentsAnimation(object sender, EventArgs e)
		{
			ShowHideToolbar(false);
		}
		private void DidCloseCommentsAnimation(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// Called by the worker thread. It gets the thumbnail (from the cache or loaded by the
		/// helper) and posts it to whichever visible slot shows that position. Failed loads that
		/// have a target view go to the retry queue; failed prefetches are dropped.
		/// </summary>
		public void AsycPhotoLoad(object p)
    	{
    		if (p==null) return;
    		ImageThreadParameters param = (ImageThreadParameters)p;
    		Photo photo = param.photo;
    		if (photo == null) return;
    		Utility.AddToTextLog ("AsycPhotoLoad photo = " + photo.FileUID);
    		try
    		{	    		
    			bool isBackThread;
				// -- try to load the cached File, if present
    			UIImage bitmap = Helper.GetThumbnail_cache(thumbCode, photo.ContestID, photo.FileUID, photo.FileType, out isBackThread);
	    		if (bitmap!=null)
	    		{
    				Utility.AddToTextLog ("AsycPhotoLoad pos = " + param.pos + ", ImageIndex=" + ImageIndex);
		    		
		    		// předpokládám, že jsem v asynchronním vláknu
	    			InvokeOnMainThread(()=>{ 
	    				if (param.pos == ImageIndex)
	    				{
							mainView.Image = bitmap;
							Helper.DrawBorder(mainView,_width,_height);
			    			activityView.StopAnimating();
			    			activityView.Hidden = true;
			    			Utility.AddToTextLog ("AsycPhotoLoad MainImage is set");
	    				}
						// The right slot is filled only when pos is exactly the next index without
						// wrapping. With 5 photos at index 4, position 0 is not placed here.
						if (ImageIndex + 1 < CountImages() && param.pos == ImageIndex + 1 && rightView != null)
						{
							rightView.Image = bitmap;
							Helper.DrawBorder(rightView,_width,_height);
						}
						// The left neighbor does wrap. At index 0 with 5 photos, a result for
						// position 4 goes into the left slot.
						int nextView = ImageIndex - 1; if (nextView<0) nextView+=CountImages();
						if (param.pos == nextView && leftView != null)
						{
							leftView.Image = bitmap;
							Helper.DrawBorder(leftView,_width,_height);
						}
			    		if (activityView!=null && !activityView.Hidden && queue.Count==0) 
			    		{
			    			activityView.StopAnimating();
			    			activityView.Hidden = true;
			    		}
					});
				} else 
				{
					Utility.AddToTextLog("AsycPhotoLoad bitmap = null " + (param.view==null ? "param==null" : ""));
					if (bitmap == null && param.view != null)
						{
							Utility.AddToTextLog("AsycPhotoLoad sending retry queue");
							// -- queue the image load again
							queue_retry.Enqueue(param, ((UIView)param.view).Handle);
						}
				}
    		} catch (OutOfMemoryException ex)
    		{
		   		Utility.AddToTextLog("AsycPhotoLoad got low memory");
				OnLowMemory();
				// After an out-of-memory error the load is queued for retry. The cast to UIView
				// assumes a target view, which prefetch requests do not have.
				queue_retry.Enqueue(param, ((UIView)param.view).Handle);
    		}
    	}
		
   		/// <summary>
   		/// Builds one of three toolbar popups over a full-screen transparent overlay, which closes
   		/// the popup when touched. Tab 1 is upload, tab 2 is list order, tab 3 is sharing. Each
   		/// choice removes the overlay before acting. The popup and its arrow fade in at the end.
   		/// </summary>
   		private void BuildToolbarPopup (int tab)
   		{
   			// -- Transparent overlay that closes the popup on touch

   			UIButton overlay = UIButton.FromType(UIButtonType.Custom);
			overlay.BackgroundColor = UIColor.Clear;
			overlay.Frame = View.Frame;
   			overlay.Layer.ZPosition = 500;
			// Touching the overlay outside the popup removes the popup and then the overlay
			// itself, which closes the menu.
			overlay.TouchUpInside += (object s, EventArgs e) => {
			    if (PopupView != null) {
			        PopupView.RemoveFromSuperview();
			        PopupView = null;
			    }
				(((Android.Widget.Button)s).Tag as UIButton).RemoveFromSuperview();
			};
			View.AddSubview(overlay);
			UIImageView lbl = null;
   			
   			switch (tab)
   			{
   				case 1: // -- "Upload photo" popup
	   				float _popH=39;
	   				lbl = new UIImageView(UIImage.FromFile ("Images/arrow-down.png"));
	    			lbl.Frame = new RectangleF (146, View.Frame.Height - 63f-11.5f, 28, 11.5f);
	    			lbl.Alpha = 0f;
	    			overlay.AddSubview(lbl);
	    			
	   				PopupView = new UIImageView(UIImage.FromFile ("Images/popover_2x0.png"));
	    			PopupView.Frame = new RectangleF (58.5f, View.Frame.Height - 63f-11.5f-86, 203, 86);
	    			PopupView.ContentMode = UIViewContentMode.ScaleToFill;
	    			PopupView.Layer.ZPosition = 501;
	    			PopupView.Alpha = 0;
	   				overlay.AddSubview(PopupView);
	   				
					UIButton upload = Helper.BuildPopupButton(new RectangleF (4, 4, 195, _popH), Translations.MSG("photos_choosephoto"), false);
					upload.TouchUpInside += (s, e) =>
					{
						overlay.RemoveFromSuperview();
			    		// The upload route ends with a mode flag (2 here, 1 for the camera button
			    		// below) and the current list type.
			    		string entry = "upload/" + Controller.MenuGroup + "/" + Controller.ContestID + "/2/"+(int)Controller.ListType;
			    		this.Navigate (entry);
					};
					PopupView.AddSubview(upload);
					UIButton takephoto = Helper.BuildPopupButton(new RectangleF (4, 4+1*_popH, 195, _popH), Translations.MSG("photos_takephoto"), false);
					takephoto.TouchUpInside += (s, e) =>
					{
						overlay.RemoveFromSuperview();
			    		string entry = "upload/" + Controller.MenuGroup + "/" + Controller.ContestID + "/1/"+(int)Controller.ListType;
			    		this.Navigate (entry);
					};
					PopupView.AddSubview(takephoto);
					
   					PopupView.UserInteractionEnabled = true;
					break;
				case 2: // -- photo list order popup
   					_popH=39;
					lbl = new UIImageView(UIImage.FromFile ("Images/arrow-down.png"));
	    			lbl.Frame = new RectangleF (40, View.Frame.Height - 43f-11.5f, 28, 11.5f);
	    			lbl.Alpha = 0f;
	    			overlay.AddSubview(lbl);
	    			// The popover image shows which sort order is active: list type values 0..2
	    			// map to images 1..3, and anything out of range falls back to 1.
	    			int popNumber = 1+((int)Controller.ListType); if (popNumber<0 || popNumber>3) popNumber=1;
	   				PopupView = new UIImageView(UIImage.FromFile ("Images/popover_3x"+popNumber+".png"));
	    			PopupView.Frame = new RectangleF (17, View.Frame.Height - 43f-11.5f-125, 203, 125);
	    			PopupView.ContentMode = UIViewContentMode.ScaleToFill;
	    			PopupView.Layer.ZPosition = 501;
	    			PopupView.Alpha = 0;
	   				overlay.AddSubview(PopupView);
	   				
					UIButton highest = Helper.BuildPopupButton(new RectangleF (4, 4, 195, _popH), Translations.MSG("photos_highest"), Controller.ListType==PhotoListType.ListByTop);
					highest.TouchUpInside += (s, e) =>
					{
						Controller.ListType = PhotoListType.ListByTop;
						overlay.RemoveFromSuperview();
						// When the contest has more photos than its read limit, the new order must
						// be paged from the server around the current index; otherwise the local
						// lists are rebuilt.
						if (Model.contest.ReadLimit > 0 && Model.contest.Photos > Model.contest.ReadLimit)
						{
							LoadPhotosForPos(ImageIndex);
							TableView.ScrollToTop();
						}
						else
							Rebuild(0);
					};
					PopupView.AddSubview(highest);
					UIButton latest = Helper.BuildPopupButton(new RectangleF (4, 4+1*_popH, 195, _popH), Translations.MSG("photos_recent"), Controller.ListType==PhotoListType.ListByTime);
					latest.TouchUpInside += (s, e) =>
					{
						Controller.ListType = PhotoListType.ListByTime;
						overlay.RemoveFromSuperview();
						if (Model.contest.ReadLimit > 0 && Model.contest.Photos > Model.contest.ReadLimit)
						{
							LoadPhotosForPos(ImageIndex);
							TableView.ScrollToTop();
						}
						else
							Rebuild(0);
					};
					PopupView.AddSubview(latest);
					UIButton random = Helper.BuildPopupButton(new RectangleF (4, 4+2*_popH, 195, _popH), Translations.MSG("photos_random"), Controller.ListType==PhotoListType.ListByRandom);
					random.TouchUpInside += (s, e) =>
					{
						Controller.ListType = PhotoListType.ListByRandom;
						overlay.RemoveFromSuperview();
						if (Model.contest.ReadLimit > 0 && Model.contest.Photos > Model.contest.ReadLimit)
						{
							LoadPhotosForPos(ImageIndex);
							TableView.ScrollToTop();
						}
						else
							Rebuild(0);
					};
					PopupView.AddSubview(random);
   					PopupView.UserInteractionEnabled = true;
					break;
				case 3: // -- contest share popup
	   				_popH=39;
					lbl = new UIImageView(UIImage.FromFile ("Images/arrow-down.png"));
	    			lbl.Frame = new RectangleF (260, View.Frame.Height - 43f-11.5f, 28, 11.5f);
	    			lbl.Alpha = 0f;
	    			overlay.AddSubview(lbl);
	    			
	   				PopupView = new UIImageView(UIImage.FromFile ("Images/popover_4x0.png"));
	    			PopupView.Frame = new RectangleF (110, View.Frame.Height - 43f-11.5f-164, 203, 164);
	    			PopupView.ContentMode = UIViewContentMode.ScaleToFill;
	    			PopupView.Layer.ZPosition = 501;
	    			PopupView.Alpha = 0;
	   				overlay.AddSubview(PopupView);
	   				
					UIButton facebook = Helper.BuildPopupButton(new RectangleF (4, 4, 195, _popH), Translations.MSG("photos_facebook"), false);
					facebook.TouchUpInside += (s, e) =>
					{
						Photo onPhoto = Model.GetPos(Controller.ListType, ImageIndex); 
						if (onPhoto != null)
						{
							// Next(1,10) gives 1..9, which chooses one of nine quote message keys.
							Random rnd = new Random();
							int rndID = rnd.Next(1,10);
							string link = BLService.GetCryptedLink(onPhoto.ContestID, onPhoto.ID, false);
							// The post is made only when the crypted link has the expected scheme
							// prefix, which is stripped before it is put in the share URL.
							if (link.StartsWith("camorka"))
								MainSplashView.PostUserWall ( this, Model.contest.DisplayName, onPhoto.Annotation, Translations.MSG("evdavan_quote" + rndID), 
									"http://www.photocontest.example/api/showlink.php?l=" + link.Replace("camorka://",""), HttpSender.GetPhotoLink(onPhoto.ContestID, onPhoto.FileUID, onPhoto.FileType, "") );
							Rebuild(0);
							overlay.RemoveFromSuperview();
						}
					};
					PopupView.AddSubview(facebook);
					UIButton twitter = Helper.BuildPopupButton(new RectangleF (4, 4+1*_popH, 195, _popH), Translations.MSG("photos_twitter"), false);
					twitter.TouchUpInside += (s, e) =>
					{
						Photo photo = Model.GetPos(Controller.ListType, ImageIndex);
						if (photo  != null)
						{
							string link = BLService.GetCryptedLink(photo.ContestID, photo.ID, true);
                        	var twitterService = new Xamarin.Social.Services.TwitterService {
                            	ConsumerKey = "YOUR_TWITTER_CONSUMER_KEY", 
                            	ConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET"};                        
                       		var item = new Xamarin.Social.Item {
                           		Text = "\"" + photo.Annotation + "\"  " + Translations.MSG("photos_openwith") + link
                        	};
						    bool isBackThread;
			    			UIImage bitmap = Helper.GetThumbnail_cache("t6", photo.ContestID, photo.FileUID, photo.FileType, out isBackThread);
			    			if (bitmap != null)
			    			{
                            	var imageData = new Xamarin.Social.ImageData(bitmap.GetBitmap());
                            	item.Images.Add(imageData);
                        	}
                        	// A share registered as done is reported to the service on a
                        	// background thread. The activity result for request code 102 is not
                        	// handled in OnActivityResult.
                        	var twitterUI = twitterService.GetShareUI(this, item, result => {
			    				if (result == Xamarin.Social.ShareResult.Done)
			    				{
			    					new System.Threading.Thread(new ThreadStart(() => {  // -- use thread because of potential AssertLogin delay 
			    						BLService.RegisterSharing("twitter");
			    					})).Start();
			    				}
                        	});
                        	StartActivityForResult(twitterUI, 102);
							Rebuild(0);
							overlay.RemoveFromSuperview();
						}
					};
					PopupView.AddSubview(twitter);
					UIButton email = Helper.BuildPopupButton(new RectangleF (4, 4+2*_popH, 195, _popH), Translations.MSG("photos_email"), false);
					email.TouchUpInside += (s, e) =>
					{
                        // The email intent uses the message/rfc822 type; request code 103 makes
                        // OnActivityResult register the share when this activity returns.
                        Intent send = new Intent(Intent.ActionSend);
						Photo onPhoto = Model.GetPos(Controller.ListType, ImageIndex);
						if (onPhoto != null)
						{
							string link = BLService.GetCryptedLink(onPhoto.ContestID, onPhoto.ID,true);
                        	send.PutExtra(Intent.ExtraEmail, new string[] {"", ""});
                        	send.PutExtra(Intent.ExtraCc, new string [] {""});
                        	send.PutExtra(Intent.ExtraSubject, "Evdavan");
                        	send.PutExtra(Intent.ExtraText, "\"" + Model.contest.DisplayName + "\"  " + Translations.MSG("photos_openwith") + link);
                        	send.SetType("message/rfc822");
                        	StartActivityForResult(send,103);
						}
						overlay.RemoveFromSuperview();
					};
					PopupView.AddSubview(email);
					UIButton invite = Helper.BuildPopupButton(new RectangleF (4, 4+3*_popH, 195, _popH), Translations.MSG("invite_title"), false);
					invite.TouchUpInside += (s, e) =>
					{
						overlay.RemoveFromSuperview();
						DateTime fb_token_until = DateTime.Now;
						string facebook_access_token = "";
						MainSplashView.GetFBAccessInfo(ref facebook_access_token, ref fb_token_until);
					 	// Inviting needs a stored access token that has not expired; otherwise an
					 	// alert asks the user to log in first.
					 	if (facebook_access_token == "" || fb_token_until < DateTime.Now)
            			{
			                UIAlertView alert = new UIAlertView("", Translations.MSG("fb_login_missing"), null, "OK", null);
				            alert.Show(this);
			                return;
            			}
						this.Navigate ("invite/"+Model.contest.ID+"/0");
					};
					PopupView.AddSubview(invite);
					
					PopupView.UserInteractionEnabled = true;
					break;
   			}
   			if (PopupView!=null)
   				PopupView.AnimateAlpha(0f, 1f, 0.5f);
   			if (lbl!=null)
   				lbl.AnimateAlpha(0f, 1f, 0.5f);
   		}

		// -- track share results
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			// Only the email request is tracked here, and it is registered whatever the result
			// code.
			if (requestCode == 103) //email
			{
		    	new System.Threading.Thread(new ThreadStart(() => {  // -- use thread because of potential AssertLogin delay 
			    	BLService.RegisterSharing("email");
		    	})).Start();
			}
		}		

		/// <summary>
		/// Thread entry point; the parameter must be a Photo, as passed by the like button.
		/// </summary>
		public void SendLike(object param)
		{
			Photo p = (Photo)param;
			SendLike(p, false);
		}
		public void SendPowerLike(object param)
		{
			Photo p = (Photo)param;
			SendLike(p, true);
		}
		/// <summary>
		/// Sends a like or power like for the current list and index, passing the stored access
		/// token. The photo is marked voted in the controller whatever the reply. UI updates run on
		/// the main thread, where an empty reply string means success.
		/// </summary>
		public void SendLike(Photo p, bool isPowerlike)
		{
			DateTime fb_token_until = DateTime.Now;
			string facebook_access_token = "";
			MainSplashView.GetFBAccessInfo(ref facebook_access_token, ref fb_token_until);
			string ret = BLService.SendLike(p.ID, p.ContestID, Controller.ListType, ImageIndex, false, isPowerlike, facebook_access_token);
			Controller.SetPhotoVoted(p.ID);
			InvokeOnMainThread(() =>  { 
			    likeBtn.Enabled = true;
        		if (activityView!=null) 
				{
					activityView.Hidden = true;
    				activityView.StopAnimating();
				}
				if (ret != "")
	    		{
			        UIAlertView alert = new UIAlertView("Error", ret, null, "OK", null);
			        alert.Show(this);
				}
				else
				{
					// On success the power like count drops locally by one, and the like button
					// shows the already-voted background.
					p.CanVote = false;
					if (isPowerlike)
						BLService.login.Powerlikes--;
					likeBtn.SetBackgroundImage(UIImage.FromBundle("Images/likes_btn.png"), UIControlState.Normal);
					// When the controller was opened for a single vote, the voting list is flagged
					// and this screen is closed; otherwise the score and title are refreshed in
					// place.
					if (Controller.FinishAfterVote > 0)
					{
						VoteListView.WasPhotoVoted = true;
						try {							
							this.OnBackPressed ();
						} catch(System.Exception) { }
					} else
					{
						if (isPowerlike)
						{
				        	UIAlertView alert = new UIAlertView("", string.Format(Translations.MSG("carousel_powervoted"), BLService.login.Powerlikes), null, "OK", null);
					        alert.Show(this);
						}
						Controller.UpdatePhotoScore(p);
        				string str = ((int)(p.Score * 100)).ToString();
						likeBtn.SetTitle (str, UIControlState.Normal);
					}
				}
			}); 
		}
		
		/// <summary>
		/// Thread entry point. It deletes on the server, then calls Rebuild(-1), which reloads the
		/// list but keeps the current index because -1 is not positive, so the next photo moves
		/// into that position.
		/// </summary>
		public void SendDelete(object param)
		{
			Photo p = (Photo)param;
			string ret = BLService.SendDelete(p.ID, p.ContestID, Controller.ListType, ImageIndex);
			Rebuild(-1);

			InvokeOnMainThread(() =>  { 
			    deleteBtn.Enabled = true; 
        		if (activityView!=null) 
				{
					activityView.Hidden = true;
    				activityView.StopAnimating();
				}
				if (ret != "")
	    		{
			        UIAlertView alert = new UIAlertView("Error", ret, null, "OK", null);
			        alert.Show(this);
				}
			}); 
		}
		
		/// <summary>
		/// Same flow as SendDelete, for a report: server call, list rebuild keeping the index, then
		/// a UI callback that re-enables the button and shows any error.
		/// </summary>
		public void SendReport(object param)
		{
			Photo p = (Photo)param;
			string ret = BLService.SendReport(p.ID, p.ContestID, Controller.ListType, ImageIndex);
			Rebuild(-1);

			InvokeOnMainThread(() =>  { 
			    reportBtn.Enabled = true;
        		if (activityView!=null) 
				{
					activityView.Hidden = true;
    				activityView.StopAnimating();
				}
				if (ret != "")
	    		{
			        UIAlertView alert = new UIAlertView("Error", ret, null, "OK", null);
			        alert.Show(this);
				}
			}); 
		}
		
		/// <summary>
		/// Loads the votes for the photo (comment ID 0) and, on an empty reply, opens the likes
		/// screen; the wait spinner is hidden on both outcomes.
		/// </summary>
		public void ReadVotes(object param)
		{
			Photo p = (Photo)param;
			string ret = BLService.LoadVotes(p.ID, 0);
			InvokeOnMainThread(() =>  { 
			    if (ret != "")
	    		{
			    	likeBtn.Enabled = true;
			        UIAlertView alert = new UIAlertView("", ret, null, "OK", null);
			        alert.Show(this);
					if (waitView!=null)
					{
						waitView.Hidden = true;
						waitView.StopAnimating();
					}				
				}
				else
				{
			    	likeBtn.Enabled = true;
			    	this.Navigate ("likes/" + p.ID+"/0");
					if (waitView!=null)
					{
						waitView.Hidden = true;
						waitView.StopAnimating();
					}				
				}
			}); 
		}
		
		/// <summary>
		/// Opens the profile of the current photo's author; does nothing when there is no photo at
		/// the index.
		/// </summary>
		private void AuthorClicked()
		{
			Photo photo = Model.GetPos(Controller.ListType, ImageIndex);
			if (photo == null) return;
			this.Navigate ("profile/" + photo.AccountID);
		}
		
		/// <summary>
		/// Like ReadVotes but for one comment's likes. It also sets RequestOpenWithComments before
		/// navigating, so coming back reopens the comments panel.
		/// </summary>
		public void OpenCommentLikes(object param)
		{
			Photo p = Model.GetPos(Controller.ListType, ImageIndex);
			int commentID = (int)param;
			string ret = BLService.LoadVotes(p.ID, commentID);
			
			InvokeOnMainThread(() =>  { 
			    if (ret != "")
	    		{
			        UIAlertView alert = new UIAlertView("", ret, null, "OK", null);
			        alert.Show(this);
					if (waitView!=null)
					{
						waitView.Hidden = true;
						waitView.StopAnimating();
					}				
				}
				else
				{
					RequestOpenWithComments = true;
			    	this.Navigate ("likes/" + p.ID + "/" + commentID);
					if (waitView!=null)
					{
						waitView.Hidden = true;
						waitView.StopAnimating();
					}				
				}
			}); 
		}

		// -------------------------- COMMENTS VIEW ---------------------------------
		private void RefreshCommentsTableView()
		{
				// Loads comments for the current photo, or for ID 0 when there is none, then binds
				// them to the table.
				Photo photo = Model.GetPos(Controller.ListType, ImageIndex);
				Controller.LoadPhotoComments(photo==null ? 0 : photo.ID);
				// -- refresh Comments list
				TableView.BackgroundColor = UIColor.White;
				// The data source is created once and then reused with new model and comment
				// references, so per-cell state kept by it survives refreshes. OnBackPressed
				// disposes it and clears this field.
				if (lastDataSource == null)
				{
					lastDataSource = new CommentsTableViewDataSource(Model, this); 
				}
				else 
				{ 
					lastDataSource.model = Model;
					lastDataSource.list = Model.comments;
				}
				TableView.DataSource = lastDataSource;
				TableView.ReloadData();
				TableView.RequestLayout();
				if (photo!=null)
					commentBtn.SetTitle (Controller.GetCommentsCount(photo.ID).ToString(), UIControlState.Normal);
		}
		
		// -- we are within UI thread
		public void onRefresh()
		{	
			// 1. Load data from server
			if (!isCommentUpdateRunning)
			{
				Utility.AddToTextLog ("Update data from server....");
				// Pull-to-refresh runs on the UI thread, so the server update goes to a new
				// thread; the running flag skips overlapping refreshes.
				Thread th = new Thread(new ThreadStart(RefreshCommentDataFromServer));
				th.Start();
			}
		}
		
		/// <summary>
		/// Shared by the refresh, send, delete and like comment operations, so only one of them
		/// runs at a time; a call that finds it set returns at once.
		/// </summary>
		private bool isCommentUpdateRunning = false;
		private CommentsTableViewDataSource lastDataSource = null;
		
		// --- on background thread
		public void RefreshCommentDataFromServer()
		{
			// Shows the header cell's animation, fetches comments from the server, then on the
			// main thread ends pull-to-refresh, shows any error message, and rebinds the table. A
			// thrown service error is only logged and treated as an empty reply.
			if (isCommentUpdateRunning) return;
			isCommentUpdateRunning = true;
			Photo photo = Model.GetPos(Controller.ListType, ImageIndex);
			if (photo == null) { isCommentUpdateRunning = false; return; }
			
			InvokeOnMainThread(() => { 
				try {
					if (lastDataSource != null && lastDataSource.TitleCell != null)
						lastDataSource.TitleCell.runAnimate = true;
				}
				catch (System.Exception exx)
				{
					Utility.AddToTextLog("RefreshCommentDataFromServer 1: " + exx.Message);
				}
			} );

			string ret="";
			try {
			 ret = BLService.UpdateComments (Controller.ContestID, photo.ID);
			} catch (System.Exception wex)
			{
				Utility.AddToTextLog("RefreshCommentDataFromServer failed: " + wex.Message);
			}
			InvokeOnMainThread(() => { 
				try {
					if (TableView!=null) 
						TableView.OnRefreshComplete();
					if (lastDataSource != null && lastDataSource.TitleCell != null)
						lastDataSource.TitleCell.runAnimate = false;
					if (ret != "")
					{
				        UIAlertView alert = new UIAlertView("", ret, null, "OK", null);
				        alert.Show(this);
					}
				
					RefreshCommentsTableView();
				} catch (System.Exception ex)
				{
					Utility.AddToTextLog("RefreshCommentDataFromServer 2: " + ex.Message + "\n" + ex.StackTrace);
				}
			} );
			
			// Cleared once the final UI update has been posted, which can be before it runs.
			isCommentUpdateRunning = false;
		}
		
		/// <summary>
		/// Posts a new comment for the current photo from the logged-in account, clears the edit
		/// field and hides the keyboard, then reloads the list. The parameter is converted with
		/// ToString.
		/// </summary>
		public void SendComment(object param)
		{
			if (isCommentUpdateRunning) return;
			string comment = param.ToString();
			Photo photo = Model.GetPos(Controller.ListType, ImageIndex);
			if (photo == null) return;

			isCommentUpdateRunning = true;
			
			InvokeOnMainThread(() => { 
				try {
					if (lastDataSource != null && lastDataSource.TitleCell != null)
						lastDataSource.TitleCell.runAnimate = true;
				}
				catch (System.Exception exx)
				{
					Utility.AddToTextLog("SendComment 1: " + exx.Message);
				}
			} );
			string ret="";
			try {
				ret = BLService.SendNewComment(BLService.login.AccountID, photo.ID, comment);
 			} catch (System.Exception wex)
			{
				Utility.AddToTextLog("SendComment failed: " + wex.Message);
			}
			
			InvokeOnMainThread(() => { 
				try {
					if (lastDataSource!=null)
					{
						if (lastDataSource.TitleCell!=null)
							lastDataSource.TitleCell.runAnimate = false;
						// The input is emptied whatever the reply, including after a failed send.
						if (lastDataSource.EditCell!=null)
						{
							lastDataSource.EditCell.cellEdit.Text = "";
							lastDataSource.EditCell.cellEdit.ResignFirstResponder("input_method");
							Utility.AddToTextLog("Should be hiding keyboard");
						}
					}
					if (ret != "")
					{
				        UIAlertView alert = new UIAlertView("", ret, null, "OK", null);
				        alert.Show(this);
					}
				
					RefreshCommentsTableView();
				} catch (System.Exception ex)
				{
					Utility.AddToTextLog("SendComment 2: " + ex.Message + "\n" + ex.StackTrace);
				}
			} );
			
			isCommentUpdateRunning = false;
		}
		

		/// <summary>
		/// Deletes the comment whose ID is passed and reloads the list, with the same guard, header
		/// animation and error alert as the other comment operations.
		/// </summary>
		public void SendDeleteComment(object param)
		{
			if (isCommentUpdateRunning) return;
			int commentID = (int)param;

			isCommentUpdateRunning = true;
			
			InvokeOnMainThread(() => { 
				try {
					if (lastDataSource != null && lastDataSource.TitleCell != null)
						lastDataSource.TitleCell.runAnimate = true;
				}
				catch (System.Exception exx)
				{
					Utility.AddToTextLog("SendDeleteComment 1: " + exx.Message);
				}
			} );

			string ret="";
			try {
				ret = BLService.SendDeleteComment(commentID);
 			} catch (System.Exception wex)
			{
				Utility.AddToTextLog("SendDeleteComment failed: " + wex.Message);
			}
			InvokeOnMainThread(() => { 
				try {
					if (lastDataSource != null && lastDataSource.TitleCell != null)
						lastDataSource.TitleCell.runAnimate = false;
					if (ret != "")
					{
				        UIAlertView alert = new UIAlertView("", ret, null, "OK", null);
				        alert.Show(this);
					}
				
					RefreshCommentsTableView();
				} catch (System.Exception ex)
				{
					Utility.AddToTextLog("SendDeleteComment 2: " + ex.Message + "\n" + ex.StackTrace);
				}
			} );
			
			isCommentUpdateRunning = false;
		}

		/// <summary>
		/// Likes the comment whose ID is passed and then reloads the list; the flow matches
		/// SendDeleteComment.
		/// </summary>
		public void SendLikeComment(object param)
		{
			if (isCommentUpdateRunning) return;
			int commentID = (int)param;

			isCommentUpdateRunning = true;
			
			InvokeOnMainThread(() => { 
				try {
					if (lastDataSource != null && lastDataSource.TitleCell != null)
						lastDataSource.TitleCell.runAnimate = true;
				}
				catch (System.Exception exx)
				{
					Utility.AddToTextLog("SendLikeComment 1: " + exx.Message);
				}
			} );

			string ret="";
			try {
				ret = BLService.SendLikeComment(commentID);
 			} catch (System.Exception wex)
			{
				Utility.AddToTextLog("SendLikeComment failed: " + wex.Message);
			}
			InvokeOnMainThread(() => { 
				try {
					if (lastDataSource != null && lastDataSource.TitleCell != null)
						lastDataSource.TitleCell.runAnimate = false;
					if (ret != "")
					{
				        UIAlertView alert = new UIAlertView("", ret, null, "OK", null);
				        alert.Show(this);
					}
				
					RefreshCommentsTableView();
				} catch (System.Exception ex)
				{
					Utility.AddToTextLog("SendLikeComment 2: " + ex.Message + "\n" + ex.StackTrace);
				}
			} );
			
			isCommentUpdateRunning = false;
		}
		
		#endregion
	}
}
