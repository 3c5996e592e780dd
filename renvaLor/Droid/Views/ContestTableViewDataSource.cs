/*
 * Feeds a list of contests to an Android list view and loads each row's three thumbnails on a
 * background thread. GetView builds or recycles a UIContestTableCell, places its title, time and
 * image slots at fixed coordinates, then queues an ImageThreadParameters request for that row. The
 * worker thread started by the constructor takes requests from that queue and passes them to
 * AsycPhotoLoad. Thumbnails are fetched on the worker, and any change it makes to a view is posted
 * back through InvokeOnMainThread. Requests with a missing image go to a retry queue, served only
 * after about a second with no new requests. runQueue is the shared stop flag, cleared by Dispose
 * and by a row tap.
 */
using System;

using MonoCross.Navigation;
using System.Drawing;
using UILib=renvaLor.Droid.UILib;
using Android.Widget;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Java.Lang;
using renvaLor.Controllers;
using MonoCross.Navigation;

using System.IO;
using renvaLor.Droid.UILib;
using Android.Text;

namespace renvaLor.Droid.Views
{
	/// <summary>
	/// Adapter whose rows are UIContestTableCell instances; Parent must be a ContestListView,
	/// because the UI-thread calls, search, swipe detector and navigation all cast it to that type.
	/// </summary>
	public class ContestTableViewDataSource : BaseAdapter
	{
		IContestListSet list;
		/// <summary>
		/// Read by the worker loop on every pass; setting it false lets the worker thread leave its
		/// loop and end.
		/// </summary>
		public bool runQueue = false;
		public ContestListType listType;
		protected IMXView Parent;
		System.Threading.Thread thQueueWorker;
		UIFont contestTitleFont,contestTimeFont; 
		/// <summary>
		/// Pixel multiplier for requested thumbnail sizes: on a retina device the 150x150 slot asks
		/// for 300x300.
		/// </summary>
		int m=Helper.IsRetina ? 2 : 1;
		/// <summary>
		/// Main request queue filled by GetView; each request carries the small image view's handle
		/// as its second argument.
		/// </summary>
		SingleItemQueue<ImageThreadParameters,IntPtr?> queue=new SingleItemQueue<ImageThreadParameters,IntPtr?>();
		/// <summary>
		/// Requests with at least one image that failed to load; the worker serves them only while
		/// the main queue stays empty.
		/// </summary>
		SingleItemQueue<ImageThreadParameters,IntPtr?> queue_retry=new SingleItemQueue<ImageThreadParameters,IntPtr?>();
		
		/// <summary>
		/// The worker thread starts here, so requests queued by the first GetView calls have a
		/// consumer.
		/// </summary>
		public ContestTableViewDataSource (IContestListSet list, ContestListType listType, IMXView parent) : base ()
		{ 
			contestTitleFont=UIFont.FromName ("AvenirNextCnDemiBld.ttf",17);
			contestTimeFont=UIFont.FromName ("AvenirNextCnDemiBld.ttf",13);
			this.list=list;
			this.Parent = parent;
			this.listType = listType;
			StartWorker ();
		}
		/// <summary>
		/// A dead or missing thread is replaced by a new one. A live thread only has runQueue set
		/// back to true, so a stop that it has not yet acted on is cancelled.
		/// </summary>
		public void StartWorker(){
			
			if (thQueueWorker==null || (!thQueueWorker.IsAlive)){
				thQueueWorker=new System.Threading.Thread(new System.Threading.ThreadStart(QueueWorker));
				thQueueWorker.Start();
			}else{
				runQueue=true;
			}
		}
		/// <summary>
		/// RunOnUiThread only exists on the ContestListView, so this throws if Parent is any other
		/// IMXView.
		/// </summary>
		public void InvokeOnMainThread (Action run){
			((ContestListView)Parent).RunOnUiThread (run);
		}

		/// <summary>
		/// The row count comes from the same list and type that GetItemId and GetView index into
		/// with GetPos.
		/// </summary>
		public override int Count {
			get {return list.GetListByType(listType).Count;
			}
		}

		public override Java.Lang.Object GetItem (int position) {
			return null;  
		}

		/// <summary>
		/// The contest ID serves as the stable row id.
		/// </summary>
		public override long GetItemId (int position) {
			return list.GetPos(listType, position).ID;
		}

		/// <summary>
		/// Only the main queue is affected; pending retries in queue_retry are kept.
		/// </summary>
		public void ClearQueue(bool onlyWithNull){
			queue.Clear (onlyWithNull);
		}
		/// <summary>
		/// runQueue is cleared first, so the worker can finish its current request and exit during
		/// the wait below before Abort is used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			runQueue=false;
			base.Dispose (disposing);
			try{
				if (thQueueWorker!=null){
					if (thQueueWorker.IsAlive){
                        // Gives the loop up to half a second to notice runQueue is false, longer
                        // if it is inside a slow thumbnail fetch.
                        System.Threading.Thread.Sleep(500);
					}
					if (thQueueWorker.IsAlive){
						thQueueWorker.Abort ();
					}
					thQueueWorker=null;
				}
			}catch(System.Exception e){
				Utility.AddToTextLog(e.Message+"\n"+e.StackTrace);
			}
		}
		/// <summary>
		/// Runs on the background thread. Any exception ends the loop silently, and the thread then
		/// exits until StartWorker is called again.
		/// </summary>
		private void QueueWorker(){
			runQueue = true;
			try{
				bool allLoaded=false;
				int iCountMissing=0;
				while (runQueue) {
					if (queue.Count > 0) {
						iCountMissing=0;
						ImageThreadParameters param=queue.Dequeue();
						AsycPhotoLoad(param);
						if (!allLoaded && iCountMissing>99){
							allLoaded=true;
							for (int i=100; i>0; i--){
								if (i<list.GetCount(listType)){
									Contest c=list.GetPos(listType, i);
									queue.Enqueue(new ImageThreadParameters() {
										view1 = null,
										photo1 = c.photo1,
										pos=i,
										width1=150*m,
										height1=150*m,
										
										view2 = null,
										photo2 = c.photo2,
										width2=150*m,
										height2=75*m,
										
										view3 = null,
										photo3 = c.photo3,
										width3=75*m,
										height3=75*m
									},null);

								}
							}
						}
					} else {
						// Idle tick: each empty pass sleeps 10 ms and counts toward the retry
						// threshold.
						System.Threading.Thread.Sleep(10);
						iCountMissing+=1;
						// More than 100 empty ticks, so about one second with no new requests. The
						// counter is not reset after a retry, so further retries then run every 10
						// ms until queue_retry is empty.
						if (iCountMissing>100){
							if (queue_retry.Count>0){
								ImageThreadParameters param=queue_retry.Dequeue();
								// The retry is dropped when its cell now shows a different contest.
								UIContestTableCell cell=(param==null || param.view3==null) ? null : param.view3.Parent as UIContestTableCell;
								if (cell!=null && cell.c==param.contest){
									AsycPhotoLoad(param);
								}
							} else {
								// With nothing left to retry the idle count restarts, so the loop
								// keeps sleeping in 10 ms steps.
								iCountMissing=0;
							}
						}
					}
				}
			}catch(System.Exception){
			}
		}
		/// <summary>
		/// Starts a search with whatever text of the title is selected. Any failure, such as a
		/// negative length when nothing is selected, is swallowed.
		/// </summary>
		void LinkClicked (object widget, EventArgs e)
		{
			try{
				TextView textView=(TextView)widget;
				string data=textView.Text.Substring(textView.SelectionStart,textView.SelectionEnd-textView.SelectionStart);
				((ContestListView)Parent).StartSearch(data);
			}catch{}
		}
		/// <summary>
		/// A view is reused only when its exact runtime type is UIContestTableCell; anything else
		/// gets a new cell built with all of its subviews.
		/// </summary>
		public override Android.Views.View GetView (int position, Android.Views.View convertView, Android.Views.ViewGroup parent) {
			UIContestTableCell cell=null;
			if (convertView!=null && convertView.GetType ()==typeof(UIContestTableCell)){
				try{
					cell=(UIContestTableCell)convertView;
				}catch(System.Exception){
				}
			} 
			
			if (cell==null){
				Utility.AddToTextLog("ContestListView new CELL");
				// The 320x228 frame is kept in the cell and later supplies Bounds.Width for the
				// separator line.
				cell = new UIContestTableCell(parent.Context, new RectangleF(0, 0,320, 228));
				cell.cellArea=new UIImageView(UIImage.FromFile("Images/contest_area.png"));
				cell.AddSubview(cell.cellArea);
				cell.cellBig=new UIImageView();
				cell.cellBig.ContentMode=UIViewContentMode.ScaleAspectFill;
				cell.AddSubview(cell.cellBig);
				cell.cellMedium=new UIImageView();
				cell.cellMedium.ContentMode=UIViewContentMode.ScaleAspectFill;
				cell.AddSubview(cell.cellMedium);
				cell.cellSmall=new UIImageView();
				cell.cellSmall.ContentMode=UIViewContentMode.ScaleAspectFill;
				cell.AddSubview(cell.cellSmall);
				cell.line=new UIImageView(UIImage.FromFile("Images/contest_sep.png"));
				cell.AddSubview (cell.line);
				cell.lbTitle=new UILabel();
				cell.lbTitle.Font=contestTitleFont;
				cell.lbTitle.TextColor=Helper.DarkGrayTitleTextColor;
				cell.lbTitle.BackgroundColor=UIColor.Clear;
				cell.AddSubview(cell.lbTitle);

				cell.lbTime=new UILabel();
				cell.lbTime.Font=contestTimeFont;
				cell.lbTime.TextColor=Helper.LightGrayTextColor;
				cell.lbTime.BackgroundColor=UIColor.Clear;
				cell.AddSubview(cell.lbTime);
				
				cell.cellPrize=new UIImageView(UIImage.FromFile("Images/prize.png"));
				cell.AddSubview(cell.cellPrize);

				// The place numbers start as 01, 02 and 03; AsycPhotoLoad may shift or blank them
				// when a contest logo takes up a slot.
				cell.lbPlace1 = new UILabel ();
				cell.lbPlace1.Text = "01";
				cell.lbPlace1.Font = UIFont.FromName ("AvenirNextBld.ttf", 17);
				cell.lbPlace1.TextColor=UIColor.FromRGBA(1.0f,1.0f,1.0f,0.8f);
				cell.lbPlace1.BackgroundColor=UIColor.Clear;
				cell.AddSubview (cell.lbPlace1);
				cell.lbPlace2 = new UILabel ();
				cell.lbPlace2.Text = "02";
				cell.lbPlace2.Font = UIFont.FromName ("AvenirNextBld.ttf", 17);
				cell.lbPlace2.TextColor=UIColor.FromRGBA(1.0f,1.0f,1.0f,0.8f);
				cell.lbPlace2.BackgroundColor=UIColor.Clear;
				cell.AddSubview (cell.lbPlace2);
				cell.lbPlace3 = new UILabel ();
				cell.lbPlace3.Text = "03";
				cell.lbPlace3.Font = UIFont.FromName ("AvenirNextBld.ttf", 17);
				cell.lbPlace3.TextColor=UIColor.FromRGBA(1.0f,1.0f,1.0f,0.8f);
				cell.lbPlace3.BackgroundColor=UIColor.Clear;
				cell.AddSubview (cell.lbPlace3);

				cell.lbTotal=new UILabel();
				cell.lbTotal.Text="";
				cell.lbTotal.Font=UIFont.FromName ("AvenirNextBld.ttf", 19);
				cell.lbTotal.TextColor=Helper.LightGrayTextColor;
				cell.lbTotal.BackgroundColor=UIColor.Clear;
				cell.lbTotal.TextAlignment=UITextAlignment.Center;
				cell.AddSubview(cell.lbTotal);
				
				cell.lbViewAll=new UILabel();
				cell.lbViewAll.Text=Translations.MSG("viewall");
				cell.lbViewAll.Font=UIFont.FromName ("AvenirNextCn.ttf", 16);
				cell.lbViewAll.TextColor=Helper.LightGrayTextColor;
				cell.lbViewAll.BackgroundColor=UIColor.Clear;
				cell.lbViewAll.TextAlignment=UITextAlignment.Center;
				cell.AddSubview(cell.lbViewAll);
			}
			
			float f_frame_h_contest=210;
			// c is the vertical offset that pushes the image block below the title and time rows;
			// it is set to 18 further down.
			float c=0;
			Contest contest=list.GetPos(listType, position);
			cell.c=contest;
			cell.lbTitle.Frame=new RectangleF(12,10,280,24);
			cell.lbTime.Frame=new RectangleF(12,cell.lbTitle.Frame.Bottom,270,20);
			// A negative span means the contest has ended: the time row then shows the ended text,
			// in the ended color.
			TimeSpan timeLeft=contest.EndTime-System.DateTime.Now;
			string timeLeftString="";
			if( timeLeft.TotalSeconds<0) 
			{
				timeLeftString+=Translations.MSG("contests_endedtext");
			} else{
				timeLeftString+=Translations.MakeTimeLeftString(timeLeft);
			}
			// The owner suffix is appended only for a non-empty name, giving for example "<time
			// left>, <contestby text> Name".
			if (contest.OwnerName!=null && contest.OwnerName!=""){
				timeLeftString=timeLeftString+", "+Translations.MSG("contests_contestby")+" "+contest.OwnerName;
			}
			cell.lbTitle.Text=contest.DisplayName;
			// The span applies the title font and color to the whole name before link detection,
			// and LinkClicked receives any link that is tapped.
			SpannableString spannableTitle = new SpannableString(contest.DisplayName);
			spannableTitle.SetSpan(new CustomTextAppearanceSpan(contestTitleFont.typeface, contestTitleFont.size,
			                                                    Helper.DarkGrayTitleTextColor),
			                       0, contest.DisplayName.Length, SpanTypes.InclusiveInclusive);
			UILabel.LinkifySpannable(spannableTitle, contest.DisplayName, LinkClicked);
			cell.lbTitle.tv.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
			cell.lbTitle.tv.TextFormatted = spannableTitle;
			cell.lbTime.Text=timeLeftString;
			cell.lbTime.TextColor=(timeLeft.TotalSeconds<0) ? Helper.EndedContestTextColor : Helper.LightGrayTextColor;
			
			// With c = 18 the image area starts at y = 56 and the big image covers y 60 to 210,
			// below the title (y 10 to 34) and the time row (y 34 to 54).
			c=18;
			cell.cellArea.Frame=new RectangleF(3,38+c,313,162);
			cell.cellBig.Frame=new RectangleF(9,42+c,150,150);
			cell.cellMedium.Frame=new RectangleF(160,42+c,150,75);
			cell.cellSmall.Frame=new RectangleF(160,118+c,75,74);
			cell.cellPrize.Frame=new RectangleF(263,0,57,57);
			cell.cellPrize.Hidden=!contest.HasPrize;

			
			float place1_h = 28;
			// Each place label sits 28 px above the bottom edge of its image. Place 1 is at y =
			// 42+18+150-28 = 182 in the big image's corner, and place 2 at y = 107 in the medium
			// image.
			cell.lbPlace1.Frame = new RectangleF (133, 42 + c + 150 - place1_h, 30, 30);
			cell.lbPlace2.Frame = new RectangleF (283, 42 + c + 75 - place1_h, 30, 30);
			cell.lbPlace3.Frame = new RectangleF (208, 42 + c + 150 - place1_h, 30, 30);
			cell.lbTotal.Frame=new RectangleF(235,42+c+75+22,75,20);
			cell.lbViewAll.Frame=new RectangleF(235,42+c+75+43,75,20);
			// Three photos are shown, so the counter shows the rest: Photos = 10 gives "+" plus
			// CountToString(7), and 3 or fewer leaves it blank.
			int more=contest.Photos-3;
			if (more<0) {more=0;}
			if (more>0){
				cell.lbTotal.Text="+"+Helper.CountToString(more);
			}else{
				cell.lbTotal.Text="";	
			}
			// c + 210 = 228, so the separator's bottom edge lands on the cell's 228 px height.
			cell.line.Frame=new RectangleF(0,c+f_frame_h_contest-cell.line.ImageSize.Height,cell.Bounds.Width-0,cell.line.ImageSize.Height);
			
			// A recycled cell would still show the previous contest's pictures, so they are hidden
			// at once and faded in by the worker when the new thumbnails arrive.
			cell.cellBig.AnimateAlpha(0,0,0);
			cell.cellMedium.AnimateAlpha(0,0,0);
			cell.cellSmall.AnimateAlpha(0,0,0);
			
			Photo photoLogo=null;
			// Photo is built from the logo file name: for "logo.png" the UID is "logo" and the
			// type is "png", under this contest's ID.
			if (contest.LogoImage!=null && contest.LogoImage!=""){
				photoLogo=new Photo(0,contest.ID, "", DateTime.Now, Path.GetFileNameWithoutExtension(contest.LogoImage),
				                    Path.GetExtension(contest.LogoImage).Replace(".",""), "",0,false,0,0,0);
			}
			Utility.AddToTextLog("queue.Enqueue: "+position+" "+((Java.Lang.Object)cell.cellSmall).Handle);
			// The small view's handle passed here is the same value the retry path passes for this
			// cell.
			queue.Enqueue(new ImageThreadParameters() {
					view1 = cell.cellBig,
					photo1 = contest.photo1,
					pos=position,
					width1=150*m,
					height1=150*m,

					view2 = cell.cellMedium,
					photo2 = contest.photo2,
					width2=150*m,
					height2=75*m,

					view3 = cell.cellSmall,
					photo3 = contest.photo3,
					width3=75*m,
					height3=75*m,
					
					lbPlace1=cell.lbPlace1,
					lbPlace2=cell.lbPlace2,
					lbPlace3=cell.lbPlace3,
					
					contest=contest,
					photoLogo=photoLogo
					},((renvaLor.Droid.UILib.UIView)cell.cellSmall).Handle);
			
			// Each bind replaces the overlay button, so the old click handler, which closed over
			// the old contest, is dropped along with the view.
			if (cell.cellButton!=null){
				((ViewGroup)cell).RemoveView(cell.cellButton);
				cell.cellButton.Dispose();
			}
			cell.cellButton=UIButton.FromType (UIButtonType.Custom);
			cell.cellButton.BackgroundColor=UIColor.Clear;
			cell.AddSubview(cell.cellButton);
			// Added last, the transparent button covers the whole 320x210 row above every other
			// subview and receives the touches.
			cell.cellButton.Frame=new RectangleF(0,0,320,f_frame_h_contest);
			cell.cellButton.ExtraTag=contest;
			cell.cellButton.SetOnTouchListener (((ContestListView)Parent).swipeDetector);
			// The contest is read back from the button's ExtraTag at tap time instead of the
			// closure variable. Tapping stops the image worker before navigating to
			// "photolist/<group>/<id>".
			cell.cellButton.TouchUpInside+=(object sender, EventArgs e) => {
				var button= (UIButton)(((Button)sender).Tag);
				var _c=(Contest)button.ExtraTag;
				string s="photolist/"+ list.ContestGroup+"/"+_c.ID;
				runQueue = false;
				Parent.Navigate(s);
			};
			return cell;
		}
		/// <summary>
		/// Loads one thumbnail and, when a view is given, posts its fade-in to the UI thread. It
		/// returns false only when a view and a non-empty FileUID were given but no image came
		/// back, which marks the slot for a retry.
		/// </summary>
		public bool AsycPhotoLoad(Photo photo, UIImageView view, float width, float height, bool isLogoImage, ref UIImage outImage)
		{ 
			// A zero width marks a slot already loaded during an earlier attempt, so retries skip
			// it.
			if (width == 0)
				return true;
			if (photo != null) {

				Action run=null;
				{
					bool wasDownloaded=false;
					UIImage thumbImage=null;
					// The logo is fetched without a size code; ordinary photos use the code chosen
					// for the requested pixel width.
					if (isLogoImage){
						thumbImage = Helper.GetThumbnail_cache(photo.ContestID, photo.FileUID, photo.FileType, out wasDownloaded);
					}else{
						thumbImage = Helper.GetThumbnail_cache(Helper.GetThubCodeForWidth(width), 
                                                               photo.ContestID, photo.FileUID, photo.FileType, out wasDownloaded);
					}
					if (isLogoImage){
						// Set even when the fetch returned null, so the caller must test outImage
						// itself.
						outImage=thumbImage;
					}
					if (thumbImage != null && view != null) {
						if (run==null){
							run = new Action (() => {
								if (view != null){
									var _view = view;
									_view.Image = thumbImage;
									// A fade still running from an earlier load of the same
									// recycled view is cancelled before the new one starts.
									if (_view.Animation!=null && _view.Animation.HasStarted && 
									    !_view.Animation.HasEnded && _view.Animation.GetType()==typeof(AlphaAnimation)){
										Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
										_view.Animation.Cancel();
									}
									Utility.AddToTextLog("Animating image: "+photo.FileUID+"  view:"+((Java.Lang.Object)view).Handle.ToString()+
									                     "  size: ("+view.Frame.X.ToString()+
									                     ","+view.Frame.Y.ToString()+
									                     ","+view.Frame.Width.ToString()+
									                     ","+view.Frame.Height.ToString()+
									                     ")");
									// Freshly downloaded images fade in over 0.5, cached ones over
									// 0.3.
									_view.AnimateAlpha(0,1,wasDownloaded ? 0.5f : 0.3f);}
							});
						}
						InvokeOnMainThread(run);
						return true;
					} else {
						// A null view, as in the logo call, or an empty FileUID never asks for a
						// retry, so both end in the final return true.
						if (view!=null && photo.FileUID.Length>0) {
							return false;
						}
					}
				}
			} else {
				Action run=null;
				if (run==null){
					// With no photo the slot gets the placeholder image stretched with
					// ScaleToFill, and it counts as loaded.
					run = new Action (() => {
						if (view != null){
							var _view = view;
							_view.Image = UIImage.FromFile("Images/empty.png");
							_view.ContentMode=UIViewContentMode.ScaleToFill;
						}
					});
				}
				InvokeOnMainThread(run);
			}
			return true;
		}

		/// <summary>
		/// Worker entry point for one row. It places the logo if there is one, loads the three
		/// slots, and queues the slots that failed for a retry.
		/// </summary>
		public void AsycPhotoLoad (object p)
		{
			Action reusedAction=null;
			Action reusedAction2=null;
			Action reusedAction3=null;
			if (p == null) {
				return;
			}
			ImageThreadParameters param = (ImageThreadParameters)p;
			
			UIImage bigImage=null;
			// The view is null, so this call always returns true; only a non-null bigImage shows
			// that a logo exists.
			bool hasLogoImage=AsycPhotoLoad(param.photoLogo, null, param.width1, param.height1, true,ref bigImage);
			if (hasLogoImage && bigImage!=null){
				var s=bigImage.Size;
				// A logo more than 1.5 times wider than it is tall, e.g. 300x150 (300 > 225), goes
				// into the 2:1 medium slot. The second photo then moves to the small slot, the
				// third is dropped, and the medium slot is fitted rather than cropped.
				if (s.Width>bigImage.Size.Height*1.5f){
					param.photo3=param.photo2;
					param.photo2=param.photoLogo;
					if (reusedAction==null){
						reusedAction = new Action (() => {
							if (param.view1 != null){
								param.view1.ContentMode=UIViewContentMode.ScaleAspectFill;
							}
							if (param.view2 != null){
								param.view2.ContentMode=UIViewContentMode.ScaleAspectFit;}
							if (param.view3 != null){
								param.view3.ContentMode=UIViewContentMode.ScaleAspectFill;
							}
							param.lbPlace3.Text=param.lbPlace2.Text;
							param.lbPlace2.Text="";
						});
					}
					InvokeOnMainThread(reusedAction);//(there is a landscape image)
				}else{
					// A logo that is not wide takes the big slot, fitted whole, and each photo
					// moves down one slot, as do the place numbers, leaving slot 1 unnumbered.
					param.photo3=param.photo2;
					param.photo2=param.photo1;
					param.photo1=param.photoLogo;
					if (reusedAction2==null) {
						reusedAction2 = new Action (() => {
							if (param.view1 != null){
								param.view1.ContentMode=UIViewContentMode.ScaleAspectFit;
							}
							if (param.view2 != null){
								param.view2.ContentMode=UIViewContentMode.ScaleAspectFill;
							}
							if (param.view3 != null){
								param.view3.ContentMode=UIViewContentMode.ScaleAspectFill;
							}
							param.lbPlace3.Text=param.lbPlace2.Text ;
							param.lbPlace2.Text=param.lbPlace1.Text ;
							param.lbPlace1.Text="" ;
						});
					}
					InvokeOnMainThread(reusedAction2);
				}
			}else{
				// Without a logo every slot goes back to ScaleAspectFill, undoing the fit mode a
				// recycled cell may still have from a logo row.
				if (reusedAction3==null){
					reusedAction3 = new Action (() => {
						if (param.view1 != null){
							param.view1.ContentMode=UIViewContentMode.ScaleAspectFill;
						}
						if (param.view2 != null){
							param.view2.ContentMode=UIViewContentMode.ScaleAspectFill;
						}
						if (param.view3 != null){
							param.view3.ContentMode=UIViewContentMode.ScaleAspectFill;
						}
					});
				}
				// These layout actions are posted before the image loads below, so the UI thread
				// applies the content modes before any new image appears.
				InvokeOnMainThread(reusedAction3);
			}
			bool a = AsycPhotoLoad (param.photo1, param.view1, param.width1, param.height1, false, ref bigImage);
			bool b = AsycPhotoLoad (param.photo2, param.view2, param.width2, param.height3, false, ref bigImage);
			bool c = AsycPhotoLoad (param.photo3, param.view3, param.width3, param.height2, false, ref bigImage);
			// Successful slots get width 0 so only failed ones are fetched again: a = true, b =
			// false, c = true leaves only slot 2 to retry.
			if (!a || !b || !c){
				if (a) param.width1=0;
				if (b) param.width2=0;
				if (c) param.width3=0;
				// Preload requests have a null view3, and the cast to UIView then yields null.
				queue_retry.Enqueue(param,((renvaLor.Droid.UILib.UIView)param.view3).Handle);
			}
		}
		/// <summary>
		/// One row's image request. Slot 1 is the big view, slot 2 the medium and slot 3 the small;
		/// contest lets the retry path check that the cell still shows the same contest.
		/// </summary>
		public class ImageThreadParameters
		{
			public UIImageView view1 { get; set; }
			public UIImageView view2 { get; set; }
			public UIImageView view3 { get; set; }
			public UILabel lbPlace1 { get; set; }
			public UILabel lbPlace2 { get; set; }
			public UILabel lbPlace3 { get; set; }
			public Photo photoLogo { get; set; }
			public Contest contest { get; set; }
			public Photo photo1 { get; set; }
			public Photo photo2 { get; set; }
			public Photo photo3 { get; set; }
			public int  pos { get; set; }
			public float width1 { get; set; }
			public float height1 { get; set; }
			
			public float width2 { get; set; }
			public float height2 { get; set; }
			
			public float width3 { get; set; }
			public float height3{ get; set; }
			
		}
		/// <summary>
		/// Row view holding a public reference to each subview, so GetView can reposition and
		/// refill them on every bind.
		/// </summary>
		public class UIContestTableCell : RelativeLayout{
			public Contest c;
			public UIImageView cellBg;
			public UIImageView cellArea;
			public UIImageView cellBig;
			public UIImageView cellMedium;
			public UIImageView cellSmall;
			public UIImageView cellPrize;
			
			public UIImageView line;
			
			public UILabel lbTitle;
			public UILabel lbTime;
			public UILabel lbPlace1;
			public UILabel lbPlace2;
			public UILabel lbPlace3;
			public UILabel lbTotal;
			public UILabel lbViewAll;
			
			
			public UIButton cellButton;
			public RectangleF frame;
			/// <summary>
			/// Gives the size of the frame given at construction; it does not track later layout
			/// changes.
			/// </summary>
			public SizeF Bounds { get{
					return (SizeF)frame.Size;
				}}
			public UIContestTableCell(Android.Content.Context ctx, RectangleF frame): base(ctx){
				this.frame=frame;
			}
			protected override void Dispose (bool disposing)
			{
				base.Dispose (disposing);
			}
			/// <summary>
			/// Each subview is attached and initialized here, so its frame and setup take effect
			/// inside this cell.
			/// </summary>
			public void AddSubview(UIView v){
				base.AddView(v);
				v.Frame=v.Frame;//fix height of view with scaling
				v.InitalizeView();
				
			}
		}
	}
	
}
