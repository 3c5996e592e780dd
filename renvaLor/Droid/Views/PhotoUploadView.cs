/*
 * Runs a portrait Android screen where the user picks or shoots a photo, can edit it in an
 * external editor, types a title, chooses whether to post to Facebook, and uploads it through the
 * controller. OnCreate lays out every view in absolute coordinates and wires the handlers.
 * OnResume opens the picker until Controller.FirstRunDone is set, and OnActivityResult stores the
 * chosen path in Model.Filename and shows a downsampled preview. The send button either authorizes
 * with Facebook first, with LoginDialogListener calling LaunchUpload afterwards, or calls
 * LaunchUpload directly; that method starts Upload on a worker thread while ProgressHandler polls
 * the controller's counters on the UI thread. The isUploading flag is shared by the photo tap
 * handler, LaunchUpload, ProgressHandler and Upload.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Lang.Reflect;
using Java.Net;
using Java.Util;
using MonoCross.Navigation;
using renvaLor.Controllers;
using renvaLor.Droid.UILib;

using System.Threading;
using Java.IO;
using Android.Net;
using Android.Util;
using System.Drawing;
using Bitmap = Android.Graphics.Bitmap;
using System.IO;
using Android.Provider;
using Android.Content.PM;
using Android.Views.Animations;
using Android.Views.InputMethods;
using System.Timers;

using Android.Text;

#region MD.Views

namespace renvaLor.Droid.Views
{
	/// <summary>
	/// Portrait is fixed both here and again through RequestedOrientation in OnCreate, so the
	/// absolute layout below always sees the same width.
	/// </summary>
	[Activity(Label="Photo upload view", ScreenOrientation=ScreenOrientation.Portrait, NoHistory=false, Permission="android.permission.CAMERA")]
	public class PhotoUploadView : UIViewActivity<PhotoUpload,PhotoUploadController>
	{
        /// <summary>
        /// OnCreateDialog has a case only for DIALOG_PROGRESS; any other id, including
        /// DIALOG_TEXT_ENTRY, falls through to a null return.
        /// </summary>
        const int DIALOG_PROGRESS = 4;
        const int DIALOG_TEXT_ENTRY = 7;

		/// <summary>
		/// The photo box is 280 by 280 and centred, then moved by _verticalOffset plus a per-view
		/// shift. With a 480-high view, imageView's top is (480 - 280) / 2 - 25 + 22 = 97.
		/// </summary>
		const float _width = 280;
        const float _height = 280;
		const float _verticalOffset = - 25;
		
		/// <summary>
		/// Created in LaunchUpload and in OnCreateDialog, updated by ProgressHandler, and dismissed
		/// by ProgressHandler or Upload. ProgressHandler nulls it, which is how its hide step runs
		/// only once.
		/// </summary>
		ProgressDialog progress_dialog;                
        Handler progress_handler;
        /// <summary>
        /// Set in LaunchUpload on the UI thread and cleared in Upload on the worker thread. While
        /// it is true, photo taps are ignored and ProgressHandler keeps re-posting its tick.
        /// </summary>
        bool isUploading;
        System.Threading.Thread thProgressUpdate;

        UIButton btnSend;
        UITextField tbTitle;
		UIImageView bgTitle;
		
        UIImageView backView;

		UIImageView tooltipView;
		UILabel tooltipLabel;


        UIImageView imageView;

		UILabel lbAuthor, lbInfo, lbPublishFB;
		UIButton btnPublishFBChk, btnPublishFB;
		
		public EvdavanSwipeDetector swipeDetector;
		
		UIButton btnRight;

		UIFont imageAuthorByFont;
		UIFont imageAuthorNameFont;
		
		UIActivityIndicatorView activityView;

		/// <summary>
		/// Target file for a camera capture. Its name is also saved under the "lastfile" setting,
		/// so OnActivityResult can rebuild it if the field is null when the result arrives.
		/// </summary>
		Java.IO.File _file;

        /// <summary>
        /// Views are stacked with Layer.ZPosition: background -100, photo frame -99, photo 10,
        /// tooltip 14 and tooltip text 15. Handlers that read Model run later, when the user acts.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            // The nav bar's back button behaves like the hardware back key.
            var button = Helper.SetNavBar(this.NavBar, Translations.MSG("photoupload_title"), Helper.NavarButtonIcons.prev);
			button.TouchUpInside+=delegate {  this.OnBackPressed();  };

		   
            // The handler is built here on the UI thread, so its HandleMessage runs there and can
            // touch views, while Upload runs on another thread.
            progress_handler = new ProgressHandler(this);
            
			backView = new UIImageView(new RectangleF(0, 0, 320, View.Frame.Height));
			backView.Image = UIImage.FromFile("Images/contest_bg.png");
			backView.ContentMode = UIViewContentMode.ScaleToFill;
			backView.Layer.ZPosition = -100;
            View.AddSubview(backView);




			//Обрамление фотографии
			UIImageView bgImageFrame = new UIImageView(new RectangleF(0, (View.Bounds.Height - _height) / 2 + _verticalOffset + 8, 320, 264));
			bgImageFrame.Image = UIImage.FromFile("Images/carousel_bg.png");
			bgImageFrame.ContentMode = UIViewContentMode.ScaleToFill;
			bgImageFrame.Layer.ZPosition = -99;
            View.AddSubview(bgImageFrame);


            
        	lbInfo = new UILabel(new RectangleF(20, 150, 280, 40));
        	lbInfo.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 18);
			lbInfo.TextColor = Helper.LightGrayTextColor;
			lbInfo.Lines = 2;
            lbInfo.BackgroundColor =  UIColor.Clear;
			
			// Picks a message suffix from 1 to 5 using the clock's seconds. At second 37, 37 % 5 =
			// 2, so the key is "photoupload_uploading3". The label stays hidden until HideControls
			// fades it in.
			int rnd = (int)(1 + (DateTime.Now.Second % 5));
			lbInfo.Text = Translations.MSG("photoupload_uploading" + rnd);
            lbInfo.TextAlignment = UITextAlignment.Center;
            lbInfo.Hidden = true;
            View.AddSubview(lbInfo);
            
            

            // The textbox image sits 4 px above the text field, which is drawn over it. Both are
            // hidden and shown together everywhere below.
            bgTitle = new UIImageView(new RectangleF(20, 58, View.Bounds.Width - 40, 36));
        	bgTitle.Image = UIImage.FromFile("Images/textbox.png");
            View.AddSubview(bgTitle);

            tbTitle = new UITextField(new RectangleF(20, 62, View.Bounds.Width - 40, 30));
            tbTitle.Font = UIFont.FromName("AvenirNextCnMedium.ttf", 17);
            tbTitle.TextColor = UIColor.Black;
            tbTitle.edit.Gravity = GravityFlags.Center;
			tbTitle.SetPadding(3, 3, 3, 3);
            tbTitle.InputType = InputTypes.ClassText | InputTypes.TextFlagNoSuggestions;
			// Model.Annotation changes only when editing ends, not on each keystroke. A
			// 75-character title is cut to its first 60 characters, and the field is rewritten
			// too.
			tbTitle.EditingDidEnd += delegate(object sender, EventArgs e) { 
				var textbox = (EditText)sender;
				var limit=60;
				
				if (textbox.Text.Length > limit)
                	textbox.Text = textbox.Text.Substring(0, limit);
				
				Model.Annotation = textbox.Text;
					
			};
			
			tbTitle.edit.Hint = Translations.MSG("upload_addtitlehere");
            View.AddSubview(tbTitle);
            
            
			lbAuthor = new UILabel();
			imageAuthorByFont = UIFont.FromName("AvenirNextCn.ttf", 12);
			imageAuthorNameFont = UIFont.FromName("AvenirNextCnDemiBld.ttf", 13);
			lbAuthor.BackgroundColor = UIColor.Clear;
            View.AddSubview(lbAuthor);

    		// The label holds two styled runs: the "by" prefix in a small light-gray font and the
    		// user's name in a bold dark-gray font. "..." is shown when no one is logged in.
    		var aclprefix = Translations.MSG("carousel_by") + "  ";
			string login = BLService.login == null ? "..." : BLService.login.DisplayName;

            SpannableString content = new SpannableString(aclprefix + login);

            // The span ranges split at the prefix length. With a 4-character prefix and a
            // 5-character name, the first style covers 0 to 4 and the second 4 to 9.
            content.SetSpan(new CustomTextAppearanceSpan(imageAuthorByFont.typeface, imageAuthorByFont.size, Helper.LightGrayTextColor), 0, aclprefix.Length, SpanTypes.InclusiveInclusive);
	        content.SetSpan(new CustomTextAppearanceSpan(imageAuthorNameFont.typeface , imageAuthorNameFont.size, Helper.DarkGrayTitleTextColor), aclprefix.Length, (aclprefix + login).Length, SpanTypes.InclusiveInclusive);

			lbAuthor.Frame =  new RectangleF(12, View.Frame.Height - 125 + 44, 160, 30);
				
			lbAuthor.tv.TextFormatted = content;
			lbAuthor.tv.SetLineSpacing(0, renvaLor.Droid.UILib.UILabel.StandardSpacing);


			// The Facebook label sits 8 px above the author line. The invisible btnPublishFB gets
			// the same frame so that tapping the text works, and the checkbox is placed 28 px to
			// its left.
			lbPublishFB = new UILabel(new RectangleF(234, lbAuthor.Frame.Top-8, 78, 35));
			lbPublishFB.Text = Translations.MSG("photoupload_publishtofb");
			lbPublishFB.Lines = 2;
			lbPublishFB.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 13);
            lbPublishFB.TextColor = Helper.DarkGrayTitleTextColor;
            lbPublishFB.TextAlignment = UITextAlignment.Left;
            lbPublishFB.BackgroundColor = UIColor.Clear;
			View.AddSubview(lbPublishFB);

			btnPublishFB = UIButton.FromType(UIButtonType.Custom);
			btnPublishFB.Frame = lbPublishFB.Frame;
			View.AddSubview(btnPublishFB);

			btnPublishFBChk = UIButton.FromType(UIButtonType.Custom);
			btnPublishFBChk.Frame = new RectangleF(lbPublishFB.Frame.Left - 28, lbPublishFB.Frame.Top + 2, 28, 26);
			// The checkbox image starts from the current Model.PublishToFB value. The two toggle
			// handlers further down keep the image and the flag in step.
			if (Model.PublishToFB)
				btnPublishFBChk.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
			else 
				btnPublishFBChk.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
			View.AddSubview(btnPublishFBChk);


			//Следим за тем, действителен ли FB токен
			var d = DateTime.Now;
			string token = "";
			MainSplashView.GetFBAccessInfo(ref token, ref d);

			if (token == "" || d < DateTime.Now) {
				Model.PublishToFBEnabled = false;
				Model.UseFBToken = "";
			}
			else {
				Model.PublishToFBEnabled = true;
				Model.UseFBToken = token;
			}
			
			
			
			// A 30 px spinner centred over the photo area. It stays hidden until ProgressHandler's
			// final tick shows it during the server-side refresh.
			activityView = new UIActivityIndicatorView(new RectangleF((View.Bounds.Width - 30) / 2, (View.Bounds.Height - 30) / 2 + _verticalOffset + 22, 30, 30));
            activityView.Hidden = true;
            View.AddSubview(activityView);



			tooltipView = new UIImageView();
			tooltipView.ContentMode = UIViewContentMode.ScaleAspectFit;
			tooltipView.Image = UIImage.FromFile("Images/tooltip.png");
			tooltipView.Frame = new RectangleF(37, View.Bounds.Height - 170 + 44, 246, 61);
			tooltipView.Layer.ZPosition = 14;
			View.AddSubview(tooltipView);
			tooltipView.Hidden = true;
			
			tooltipLabel = new UILabel();
			tooltipLabel.Frame = new RectangleF(37, View.Bounds.Height - 170 + 15 + 44, 246, 20);
			tooltipLabel.TextAlignment = UITextAlignment.Center;
			tooltipLabel.TextColor = UIColor.White;
			tooltipLabel.BackgroundColor = UIColor.Clear;
			tooltipLabel.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15);
			tooltipLabel.Text = Translations.MSG("photoupload_tooltip");
			tooltipLabel.Layer.ZPosition = 15;
            View.AddSubview(tooltipLabel);
			tooltipLabel.Hidden = true;



			//Фотография
            imageView = new UIImageView();
			// Aspect-fill crops any picked image to the square frame. The placeholder image stays
			// until OnActivityResult sets a bitmap.
			imageView.ContentMode = UIViewContentMode.ScaleAspectFill;
			
            imageView.Image = UIImage.FromFile("Images/missing.png");
			
			imageView.Frame = new RectangleF((View.Bounds.Width - _width) / 2, (View.Bounds.Height - _height) / 2 + _verticalOffset + 22, _width, _height);

            View.AddSubview(imageView);
            
			imageView.Layer.ZPosition = 10;



				
            //Добавляем обработку tap'a по картинке

			swipeDetector= new EvdavanSwipeDetector();

			// The swipe detector is attached as the touch listener. The tap handler below opens
			// the picker only when no upload is running.
			imageView.SetOnTouchListener(swipeDetector);

            
			imageView.ImageClicked += delegate(UIImageView s, MotionEvent e) {
				if (!isUploading) 
				{
					StartPhotoPick();
				}
			};



			//Отобразить тултип при первом запуске



			var p_settings = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this.View.Context);
			// A count of how many times the tooltip has been shown, kept in the default shared
			// preferences. A stored 2 becomes 3, which is saved and shown; a stored 3 becomes 4,
			// which is neither saved nor shown, so the value stays at 3.
			int UploadTooltipShown = p_settings.GetInt("UploadTooltipShown", 0);
			
			++UploadTooltipShown;
			if (UploadTooltipShown <= 3) {
				p_settings.Edit().PutInt("UploadTooltipShown", UploadTooltipShown).Commit();

				tooltipView.Hidden = false;
				tooltipLabel.Hidden = false;
			}
			
			
			// Resets the spinner to hidden and stopped before any upload starts.
			if (activityView != null)
			{
				activityView.Hidden = true;
            	activityView.StopAnimating();
			}




			imageView.SetWhiteBorder(4);
			

			// The checkbox and the label button run the same toggle, so a tap on either flips
			// Model.PublishToFB and swaps the checkbox image.
			btnPublishFBChk.TouchUpInside += delegate {
   				if (Model.PublishToFB) {
					btnPublishFBChk.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
					Model.PublishToFB = false;
				}
				else {
					btnPublishFBChk.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
					Model.PublishToFB = true;
				}
        	};
			btnPublishFB.TouchUpInside += delegate {
   				if (Model.PublishToFB) {
					btnPublishFBChk.SetBackgroundImage(UIImage.FromFile("Images/checkbox0.png"), UIControlState.Normal);
					Model.PublishToFB = false;
				}
				else {
					btnPublishFBChk.SetBackgroundImage(UIImage.FromFile("Images/checkbox1.png"), UIControlState.Normal);
					Model.PublishToFB = true;
				}
        	};


            // The guard means the upload toolbar and its handlers are attached only once per
            // btnSend instance.
            if (btnSend == null)
            {
                Helper.AddUploadToolbar(View, out btnSend, out btnRight);

                btnSend.TouchUpInside += delegate
                {
                    //Show FB share?
					if (Model.PublishToFBEnabled && Model.PublishToFB && !MainSplashView.HasFBPermission("publish_stream")) {
						AskPublishPermissions();
						return;
					}
					
					LaunchUpload();
                }; 
            	
				// The toolbar's right button opens the external image editor on the current
				// Model.Filename.
				btnRight.TouchUpInside += delegate {
					RunAviary();
				};
			}


			if (!tooltipView.Hidden) {
	            tooltipView.BringToFront();
	            tooltipLabel.BringToFront();
				
				
	            // A one-shot 15-second fade for the tooltip. Elapsed runs on a pool thread, so
	            // checking Enabled and then calling Stop lets the fade run once, and the view work
	            // is posted with RunOnUiThread. Errors in the fade are swallowed.
	            System.Timers.Timer timer = new System.Timers.Timer();
	            timer.Interval = 15 * 1000;
	            timer.Elapsed += new System.Timers.ElapsedEventHandler (delegate 
				{
	                if (timer.Enabled)
	                {
						timer.Stop();
		                this.RunOnUiThread(() =>
		                {
			                try{
			                    if (!tooltipView.Hidden && tooltipView.Alpha > 0f)
			                    {
			                        tooltipView.AnimateAlpha(1.0f, 0f, 0.7f);
			                        tooltipLabel.AnimateAlpha(1.0f, 0f, 0.7f);
			                    }
			                }
			                catch{}
		                });
						
	                    timer.Dispose();
	                }
	            });
	            timer.Start();
	         }
			
			
			
            // If a vote was recorded elsewhere, the flag is cleared and the screen jumps to the
            // carousel for the newest photo, or goes back when none exists. For contest 12 and
            // photo 345, the route is "carousel/all/12/345/0/0".
            if (VoteListView.WasPhotoVoted) {
                VoteListView.WasPhotoVoted = false;
                try
                {
                    int first_photo_id = BLService.GetLastCreatedPhoto();

                    if (first_photo_id > 0)
                    {
						var action = "carousel/all/" + Model.Contest.ID + "/" + first_photo_id + "/0/" + 0;
						
						this.Navigate( action );
                        this.Finish();
                    }
                    else
                        this.OnBackPressed();
                }
                catch (System.Exception) {}
            }
        }

        /// <summary>
        /// Has three cases. If idle with a file chosen, it starts an upload. If idle with no file,
        /// it restores the controls and aborts a worker that is still alive. If an upload is
        /// already running, it does nothing. It is also called back from
        /// LoginDialogListener.OnComplete.
        /// </summary>
        public void LaunchUpload()
        {
            try
            {   
                // The timestamp is updated on every call, even when no upload starts.
                BLService.LastUpdated = DateTime.Now;


                if ( !isUploading && Model.Filename != "") 
                {

                    isUploading = true;
                    // Fades the form out. The Hidden flags are set later by DidHideControls, when
                    // lbInfo's fade-in ends.
                    HideControls(true);

                    tbTitle.Hidden = true;
					bgTitle.Hidden = true;



                    int rnd = (int)(1 + (DateTime.Now.Second % 5));
                    lbInfo.Text = Translations.MSG("photoupload_uploading" + rnd);
					tooltipLabel.Hidden = true;
					tooltipView.Hidden = true;

                    //Show the progress                    
                    progress_dialog = new ProgressDialog(this);
                    // On the first show of this id, ShowDialog builds the dialog through
                    // OnCreateDialog, which assigns progress_dialog again.
                    ShowDialog(DIALOG_PROGRESS);

                    //Upload on the thread:
                    progress_dialog.Progress = 0;                    
                    // Clearing pending tick messages before posting the first one keeps a single
                    // polling loop running. ProgressHandler re-posts itself every 100 ms from here
                    // on.
                    progress_handler.RemoveMessages(0);
                    progress_handler.SendEmptyMessage(0);

                    // Upload blocks on Controller.Upload, so it runs off the UI thread. It posts
                    // its UI work back through InvokeOnMainThread.
                    th = new System.Threading.Thread(Upload);
                    th.Start();
                }
                else if (!isUploading)
                {
                    //Как только доходим сюда - перестаем ждать отмены загрузки
                    HideControls(false);


                    // Only a still-running worker needs undoing. Its flag, title, spinner, dialog
                    // and threads are reset, and any exception from aborting is ignored.
                    if (th != null && th.IsAlive)
                    {
                        isUploading = false;

                        tbTitle.Hidden = false;
						bgTitle.Hidden = false;

                        activityView.StopAnimating();
                        activityView.Hidden = true;                        
                        
                        try
                        {
                            th.Abort();
                            progress_dialog.Dismiss();
                            th = null;
                        
                            thProgressUpdate.Abort();
                            thProgressUpdate = null;
                        }
                        catch {}
                    }
                    
                }
                
            }
            catch (System.Exception ex)
            {
                // Any exception raised while starting or cancelling shows a connection-error alert
                // and leaves the screen.
                UIAlertView alert = new UIAlertView("", Translations.MSG("connection_error"), null, "OK", null);
                alert.Show(this);
                
                this.OnBackPressed();
            }

        }

		/// <summary>
		/// A title of "..." is treated as empty. The soft keyboard is forced open before the
		/// DIALOG_TEXT_ENTRY request.
		/// </summary>
		protected void EditTitle() {
			
			var title = Model.Annotation;
			
			if (title == "...") 
				title = "";
			
			// Показываем клавиатуру
            InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            imm.ToggleSoftInput(ShowFlags.Forced, 0);		
			
			
			// показываем диалог для ввода названия
			
			ShowDialog(DIALOG_TEXT_ENTRY);
		}

		
		/// <summary>
		/// True fades out the title, photo and author and fades in the info label; false does the
		/// reverse. Each fade lasts 0.5 s, so the end of lbInfo's animation marks the end of all of
		/// them and then sets the final Hidden flags.
		/// </summary>
		private void HideControls(bool hideshow) {



			if (hideshow) {
				
            	tbTitle.AnimateAlpha(1.0f, 0f, 0.5f);
            	bgTitle.AnimateAlpha(1.0f, 0f, 0.5f);
            	imageView.AnimateAlpha(1.0f, 0f, 0.5f);
            	lbAuthor.AnimateAlpha(1.0f, 0f, 0.5f);
            	var a = lbInfo.AnimateAlpha(0f, 1.0f, 0.5f);
				
				// The tooltip is faded only if it is still visible, so a tooltip that is already
				// hidden is not animated.
				if (!tooltipView.Hidden) {
					tooltipView.AnimateAlpha(1.0f, 0f, 0.5f);
            		tooltipLabel.AnimateAlpha(1.0f, 0f, 0.5f);
            	}
				
				a.AnimationEnd += delegate(object s, Android.Views.Animations.Animation.AnimationEndEventArgs e) { DidHideControls(); };
			}
			else {
				
            	tbTitle.AnimateAlpha(0f, 1.0f, 0.5f);
            	bgTitle.AnimateAlpha(0f, 1.0f, 0.5f);
				
            	imageView.AnimateAlpha(0f, 1.0f, 0.5f);
				
				lbAuthor.AnimateAlpha(0f, 1.0f, 0.5f);
				
				
            	var a = lbInfo.AnimateAlpha(1.0f, 0f, 0.5f);
				
				a.AnimationEnd += delegate(object s, Android.Views.Animations.Animation.AnimationEndEventArgs e) { DidShowControls(); };
			}
		}
		
		/// <summary>
		/// Runs after the fade-out. It hides the form, shows the info label and hides the tooltip
		/// for the rest of the screen's life.
		/// </summary>
		private void DidHideControls() {
			bool hide = true;
				
            tbTitle.Hidden = hide;
            bgTitle.Hidden = hide;
            imageView.Hidden = hide;
				
			lbAuthor.Hidden = hide;
				
            lbInfo.Hidden = !hide;
			tooltipView.Hidden = true;
			tooltipLabel.Hidden = true;
		}
		/// <summary>
		/// Runs after the fade-in and reverses DidHideControls. The tooltip is not brought back.
		/// </summary>
		private void DidShowControls() {
				bool hide = false;
			
            	tbTitle.Hidden = hide;
            	bgTitle.Hidden = hide;
            	imageView.Hidden = hide;
				
				lbAuthor.Hidden = hide;
			
            	lbInfo.Hidden = !hide;
		}
        
		/// <summary>
		/// SelectedMediaType 1 opens the camera, with request code 2, writing to a new GUID-named
		/// JPEG in a folder under the public Pictures directory. Any other value opens the gallery
		/// picker with request code 1. Setting FirstRunDone stops OnResume from opening the picker
		/// again.
		/// </summary>
		private void StartPhotoPick() {
			
			System.GC.Collect();
			

            Controller.FirstRunDone = true;
			
			if (Controller.SelectedMediaType == 1) {
                // The capture folder is created if it is missing, before the camera is asked to
                // write into it.
                string path = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures) + "/camorka";
				if (!System.IO.Directory.Exists(path))
					System.IO.Directory.CreateDirectory(path);
                Intent i = new Intent(Android.Provider.MediaStore.ActionImageCapture);
				
                string file = string.Format("{0}.jpg", System.Guid.NewGuid());
				// The file name is saved so the request-2 result can rebuild _file when the field
				// is null.
				Helper.SaveSetting("lastfile", file);
                _file = new Java.IO.File(path, file);
                i.PutExtra(Android.Provider.MediaStore.ExtraOutput, Android.Net.Uri.FromFile(_file));
                StartActivityForResult(i, 2);
            }
            else
            {
                Intent i = new Intent(Intent.ActionPick, Android.Provider.MediaStore.Images.Media.ExternalContentUri);
                  
                StartActivityForResult(i, 1);
            }
		}

        /// <summary>
        /// Clearing Filename makes LaunchUpload refuse to upload until a photo has been chosen in
        /// OnActivityResult.
        /// </summary>
        public override void Render()
        {
            Model.Filename = "";
            Model.Annotation = "";
        }
        
        
        /// <summary>
        /// Drops focus from the title field and asks for the keyboard to close; keyboard errors are
        /// only logged. Focus then moves to the main layout.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            this.tbTitle.ClearFocus();
			
			try {
            	this.tbTitle.ResignFirstResponder("input_method");
            } catch (System.Exception e) {
				Utility.AddToTextLog("Keyboard exception: " + e.ToString());
			}
			
			
			
            View.MainLayout.RequestFocus();


            // Without a controller or a login the screen cannot work, so the app restarts.
            // Otherwise a finished vote sends the user back, and the first visit opens the photo
            // picker.
            if (Controller == null || BLService.login == null)
            {
                Helper.RestartApp("PhotoUploadView.OnResume");
            }
            else
			{
                if (VoteListView.WasVotingCompleted) {
                    VoteListView.WasVotingCompleted = false;
                    try
                    {
                        this.OnBackPressed();
                    }
                    catch (System.Exception) { }
                }
                else if (!Controller.FirstRunDone)
                {
                    StartPhotoPick();
                }
            }
        }
        
        
        /// <summary>
        /// When the screen is no longer visible, the form is faded back in and the spinner is
        /// stopped.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            
            
            //При сворачивании - отменяем блокировку экрана
            if (activityView != null)
            {
                activityView.Hidden = false;
                activityView.StopAnimating();
                HideControls(false);
            }
        }
       


        /// <summary>
        /// Builds the horizontal upload dialog on a 0 to 100 scale. ProgressHandler later
        /// overwrites Max with the controller's real total.
        /// </summary>
        protected override Dialog OnCreateDialog(int id)
        {

            switch (id)
            {
                case DIALOG_PROGRESS:
                    
                    progress_dialog = new ProgressDialog(this);
                    progress_dialog.SetTitle(Translations.MSG("photoupload_uploading_progress"));
                    progress_dialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
                    progress_dialog.Max = 100;
                    progress_dialog.Progress = 0;


					// The negative button is labelled Cancel and dismisses the dialog through the
					// standard dialog behaviour. A touch outside the dialog does not close it.
					progress_dialog.SetButton((int)DialogButtonType.Negative, Translations.MSG("Cancel"), CancelClicked);
           			progress_dialog.SetCanceledOnTouchOutside(false);
            
                    return progress_dialog;
            
            }
            
            return null;
        }
        
        private void CancelClicked(object sender, DialogClickEventArgs e) 
        {

        }
        
        /// <summary>
        /// Polls upload progress every 100 ms by re-posting message 0 to itself, which keeps the
        /// loop going while an upload runs and the activity is not finishing. Each tick either copies Controller.max and
        /// Controller.progress into the dialog, or, once progress reaches max, dismisses the dialog
        /// once and switches to the refreshing spinner.
        /// </summary>
        class ProgressHandler : Handler
        {
            /// <summary>
            /// The activity whose controller, dialog, labels and spinner each tick reads and
            /// changes.
            /// </summary>
            PhotoUploadView view;
            public ProgressHandler(PhotoUploadView samples)
            {
                view = samples;
            }
            
            public override void HandleMessage(Message msg)
            {
                base.HandleMessage(msg);
                // A negative max, or progress that has reached max, takes the finish branch. For
                // example, with max 200 and progress 150 the dialog shows 150 of 200, and at
                // progress 200 it switches to the spinner.
                if (view.Controller.max >=0 && view.Controller.progress < view.Controller.max)
                {
                    if (view.progress_dialog != null)
                    {
                        view.progress_dialog.Max = view.Controller.max;
                        view.progress_dialog.Progress = view.Controller.progress;
                    }
                }
                else
                {
                    if (view.progress_dialog != null)
                    {
                        Utility.AddToTextLog("HandleMessage  - hiding");
                        view.progress_dialog.Dismiss();
                        view.progress_dialog = null;
                        
                        
                        // Chooses a random "refreshing" message from five, the same way as the
                        // uploading text, for the wait after the transfer.
                        int rnd = (int)(1 + (DateTime.Now.Second % 5));
                        view.lbInfo.Text = Translations.MSG("photoupload_refreshing" + rnd);
                        view.activityView.Hidden = false;
                        view.activityView.StartAnimating();
                        view.activityView.BringToFront();
                    }
                }
                // This re-post runs on every tick whatever the branch, until the upload ends or
                // the activity finishes.
                if (view.isUploading && !view.IsFinishing)
                    view.progress_handler.SendEmptyMessageDelayed(0, 100);
            }
        }

        /// <summary>
        /// Runs on the worker thread started by LaunchUpload. An empty string from
        /// Controller.Upload means success; any other value is an error message shown to the user.
        /// Clearing isUploading before the UI post lets ProgressHandler stop on its next tick.
        /// </summary>
        public void Upload() 
        {
            // Resetting progress to 0 means ProgressHandler's first ticks see a partial upload
            // rather than a finished one left from a previous run.
            Controller.progress = 0;
            string ret = Controller.Upload();
			

			Utility.AddToTextLog("Upload finished ret=" + ret);

			isUploading = false;
			
            InvokeOnMainThread(delegate
            {
				
				activityView.Hidden = true;
                
                if (ret == "")
                {
                    //IF GOOD UPLOAD
					Utility.AddToTextLog("Upload hiding progress");
                    
                    if (progress_dialog != null)
                        progress_dialog.Dismiss();
                    
					bgTitle.Hidden = false;
                    tbTitle.Hidden = false;
                    
                    // More than five votable photos opens voting, for example
                    // "vote/{MenuGroup}/{ContestID}" with 6 photos. With 5 or fewer, the screen
                    // opens the carousel for the newest photo, or goes back when none exists.
                    if (Controller.GetVotablePhotosCount() > 5)
					{
                        this.Navigate("vote/" + Controller.MenuGroup + "/" + Controller.ContestID);
					}
                    else
                    {
                        int first_photo_id = BLService.GetLastCreatedPhoto();
						
						if (first_photo_id > 0)
                        {
							var action = "carousel/all/" + Model.Contest.ID + "/" + first_photo_id + "/0/" + 0;
							this.Navigate(action);
                            this.Finish();
                        }
                        else
                            this.OnBackPressed();
                    }
                }
                else
                {
					
	                    if (progress_dialog != null)
	                        progress_dialog.Dismiss();
						
						bgTitle.Hidden = false;
	                    tbTitle.Hidden = false;
	                    
	                    UIAlertView alert = new UIAlertView(Translations.MSG("photoupload_error"), ret, null, "OK", null);
	                    alert.Show(this);
	                    
	                    // After a failure the preview is reloaded from the cached "t6" image of
	                    // the same file and the form is faded back in, so the user can try again.
	                    imageView.Image = UIImage.FromCacheFile(Model.Filename, "t6");
						
						
						HideControls(false);
                }    
            });
        }	
		
		
		
		//FB Authentication and posting

		protected void AskPublishPermissions() {
			
			// Runs on the main thread because Authorize shows UI. A new Facebook object is made
			// only when there is none or its session is not open. The result arrives in
			// LoginDialogListener.
			this.InvokeOnMainThread(delegate {
				
				if (SessionState.mFacebook == null || SessionState.mFacebook.Session == null || !SessionState.mFacebook.Session.IsOpened)
				{
					SessionState.mFacebook = new Com.Facebook.Android.Facebook("YOUR_FACEBOOK_APP_ID");
				}
               	SessionState.mFacebook.Authorize(this, new string[] { "email", "user_birthday", "publish_stream", "publish_actions" }, new LoginDialogListener(this));
			});
		}
		
    	/// <summary>
    	/// Receives the result of the Facebook authorization. Success saves the token to the model
    	/// and to storage, then restarts LaunchUpload. Either error turns publishing off and shows
    	/// the message on the UI thread. Cancel only logs, so no upload starts.
    	/// </summary>
    	public class LoginDialogListener : Java.Lang.Object,  Com.Facebook.Android.Facebook.IDialogListener
    	{
    		public PhotoUploadView owner;
    		
    		public LoginDialogListener(PhotoUploadView owner) { 
				this.owner = owner; 
			}

				
            public void OnComplete(Bundle values)
            {
                Utility.AddToTextLog("CAMORKA LoginDialogListener: on complete");

				// The new token replaces the one OnCreate read from storage, so the upload that
				// follows uses it.
				owner.Model.UseFBToken = SessionState.mFacebook.AccessToken;
			
				MainSplashView.SaveFBAuthorization();
				
				owner.LaunchUpload();
			}

            public void OnFacebookError(Com.Facebook.Android.FacebookError error)
            {
                Utility.AddToTextLog("CAMORKA LoginDialogListener: on OnFacebookError");
                // Only the flag is cleared here, so the next send skips Facebook and goes straight
                // to LaunchUpload.
                owner.Model.PublishToFB = false;
				
				owner.InvokeOnMainThread(delegate {
						
					var toast= new UIAlertView("Error", error.Message, null,"Ok",null);
                    toast.Show(owner);
				});
			}

            public void OnError(Com.Facebook.Android.DialogError error)
            {
                Utility.AddToTextLog("CAMORKA LoginDialogListener: on OnError");
                owner.Model.PublishToFB = false;
				
				owner.InvokeOnMainThread(delegate {
						
					var toast= new UIAlertView("Error", error.Message, null,"Ok",null);
                    toast.Show(owner);
				});
			}

            public void OnCancel()
            {
                Utility.AddToTextLog("CAMORKA LoginDialogListener: on OnCancel");
            }
    	}
	
	
	/// <summary>
	/// Asks the package manager for activities that answer the editor's edit action for image
	/// types. A count above zero means an editor is installed.
	/// </summary>
	public bool isAviaryInstalled()
	{
		Intent intent = new Intent( "aviary.intent.action.EDIT" );
		intent.SetType( "image/*" );
		//Returns a list with all compatible activities installed.
		int num_compatible_apps = PackageManager.QueryIntentActivities( intent, PackageInfoFlags.MatchDefaultOnly ).Count;

		return (num_compatible_apps > 0);
	}
	
	/// <summary>
	/// Without an installed editor, a yes/no alert is shown, and the yes button (Which is -1,
	/// Android's positive button) opens the store page. Otherwise the editor gets the current file
	/// as a file URI plus this package name, and returns with request code 3.
	/// </summary>
	protected void RunAviary()
	{
		if (!isAviaryInstalled())
		{
			var alert = new UIAlertView( "", Translations.MSG("photoupload_getaviary"), null, Translations.MSG("delete_yes"), new string[] { Translations.MSG("delete_no") });
			alert.Clicked += delegate(object alertSender, DialogClickEventArgs args) 
			{  
				if (args.Which == -1)
				{
					Intent intent = new Intent(Intent.ActionView);
					intent.SetData(Android.Net.Uri.Parse("market://details?id=com.aviary.android.feather"));
					StartActivity(intent);
				}
			};
			alert.Show(this);
            return;
        }


        Intent imageEditor = new Intent("aviary.intent.action.EDIT");
        Java.IO.File file = new Java.IO.File(Model.Filename);

		
        Android.Net.Uri uri = Android.Net.Uri.FromFile(file);
        imageEditor.SetDataAndType(uri, "image/*");
        imageEditor.PutExtra("app-id", PackageName);

		StartActivityForResult(imageEditor, 3);
	}
	
	
        /// <summary>
        /// Request codes come from StartPhotoPick (1 for gallery, 2 for camera) and from RunAviary
        /// (3). A forced full collection runs first, before any bitmap is decoded.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced);
       
            // Gallery result: the content URI is resolved to a path, decoded at the preview's
            // pixel size, and stored as Model.Filename. A cancelled pick leaves the screen.
            if (requestCode == 1) {
                if (resultCode == Result.Ok && (data != null) && (data.Data != null))
                {
					string fileLink = "";
					
					//Мы проверим код загрузки фоки и сохраним ее название
					try
					{
						fileLink = GetFileNameByUri(data.Data);
					}
					catch 
					{ 
							UIAlertView alert = new UIAlertView(Translations.MSG("error"), Translations.MSG("could_not_open_photo"), null, "OK", null);
							alert.Show(this);

						
						return; 
					}
					
					
					// Decode size is the frame size times the screen factor. A 280-wide frame with
					// ScreenKx of 1.5 asks for a 420-pixel-wide bitmap.
					Bitmap bitmap = UIImage.decodeSampledBitmapFromFile(fileLink, (int)(imageView.Frame.Width * UIView.ScreenKx), (int)(imageView.Frame.Height * UIView.ScreenKy));
					
					
					//Небольшое отображение в маленьком формате
                    imageView.iv.SetImageBitmap(bitmap);


                    Controller.Model.Filename = fileLink;
                }
                else
					this.OnBackPressed();
            } 
            
            if (requestCode == 2) {

                // Camera result: a media-scan broadcast makes the new file appear in the gallery,
                // and the image is rotated to match its EXIF orientation before the preview is
                // decoded.
                if (resultCode == Result.Ok) {
                    // broadcasts to see the file in gallery view
                    Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                    // Rebuilds the capture path from the saved "lastfile" name when the field is
                    // null.
                    if (_file == null)
                    {
                        string path = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures) + "/camorka";
                        string sfile = Helper.ReadSetting("lastfile");
                        _file = new Java.IO.File(path, sfile);
                    }
                    Android.Net.Uri contentUri = Android.Net.Uri.FromFile(_file);
                    mediaScanIntent.SetData(contentUri);
                    this.SendBroadcast(mediaScanIntent);

                    UIImage.RotateImageToExif(_file.Path);

                    Bitmap bitmap = UIImage.decodeSampledBitmapFromFile(_file.Path, (int)(imageView.Frame.Width * UIView.ScreenKx), (int)(imageView.Frame.Height * UIView.ScreenKy));
                    imageView.iv.SetImageBitmap(bitmap);

                    
                    Controller.Model.Filename = _file.Path;
                } else {
					this.OnBackPressed();
				}
            }     
                  
            // Editor result: the original file is rescanned in every case. Without returned data
            // the current file stays selected. With data, Model.Filename points at the edited
            // image. Here _file is a local variable, so the camera field is left unchanged.
            if (requestCode == 3)
            {
				
				
				var mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                var _file = new Java.IO.File(Model.Filename);
                var orig_contentUri = Android.Net.Uri.FromFile(_file);
                mediaScanIntent.SetData(orig_contentUri);
                this.SendBroadcast(mediaScanIntent);
				
				if (data == null || data.Data == null)
					return;
				
				//Грузим ссылку на измененную картинку
				var contentUri = data.Data;
				
                Model.Filename = contentUri.Path;
				
				
				_file = new Java.IO.File(Model.Filename);
				
				
                mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                mediaScanIntent.SetData(orig_contentUri);
                this.SendBroadcast(mediaScanIntent);


				
                // Model.Filename has already changed by this point, but the preview is redrawn
                // only when the editor reports Ok.
                if (resultCode == Result.Ok) {
                    // display in imageView using bitmap or so...
                    Bitmap bitmap = UIImage.decodeSampledBitmapFromFile(_file.Path, (int)(imageView.Frame.Width * UIView.ScreenKx), (int)(imageView.Frame.Height * UIView.ScreenKy));
                    imageView.iv.SetImageBitmap(bitmap);
                } 
            }
        }
		
		
		
		/// <summary>
		/// For a content URI, the MediaStore data column of the first row gives the file path. For
		/// file and other schemes, the URI's own string is returned, scheme included. "unknown"
		/// remains when the query returns no rows.
		/// </summary>
		public string GetFileNameByUri(Android.Net.Uri uri) {
            string filepath = "unknown";//default fileName
            Android.Net.Uri filePathUri = uri;
           
            if (uri.Scheme.ToString().Equals("content")) {
                Android.Database.ICursor cursor = ApplicationContext.ContentResolver.Query(uri, null, null, null, null);
                if (cursor.MoveToFirst()) {
                    int column_index = cursor.GetColumnIndexOrThrow(Android.Provider.MediaStore.Images.Media.InterfaceConsts.Data);
                    filePathUri = Android.Net.Uri.Parse(cursor.GetString(column_index));
                    filepath = filePathUri.ToString();
                }
            } else if (uri.Scheme.Equals("file")) {
                filepath = filePathUri.ToString();
            } else {
                filepath = filePathUri.ToString();
            }
           
            return filepath;
        }
	}
	
}

#endregion
