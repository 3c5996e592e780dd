/*
 * Supplies the challenge screen's participant list from list.invites, building each row cell in
 * GetView or reusing a recycled one. Photos are not loaded in GetView: each shown invite enqueues
 * a request that the constructor's worker thread takes and passes to AsycPhotoLoad, which reads
 * through Helper.GetProfilePic_cache and posts the image to the parent activity's UI thread. Loads
 * that return no photo go to a second queue tried while idle. The message button opens a text
 * prompt whose OK handler sends through the parent's SendMessage, and Clear ends the worker loop
 * and drops list and parent.
 */
using System;
using System.Drawing;
using System.Linq;
using MeltaTor.Controllers;
using Android.Content;
using MonoCross.Navigation;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MeltaTor.Droid.UILib;
using MonoCross.Droid;
using Java.Net;
using Java.IO;
using System.Threading;

namespace MeltaTor.Droid.Views
{
	public partial class ChallengeDetailView
	{
		/// <summary>
		/// Adapter for the participant list; it owns a worker thread that loads profile photos one
		/// queued request at a time.
		/// </summary>
		public class ChallengeDetailTableViewDataSource : BaseAdapter
		{
			/// <summary>
			/// Model whose invites give Count, item IDs and row content; Dispose sets it to null,
			/// and GetView checks for that before reading it.
			/// </summary>
			private ChallengesSet list;
			private IMXView parent;
			public bool isInvite = true;
			private Thread thQueueWorker=null;
			private bool runQueue = false;
			private Thread th;
			private UIImage imgWhite =null;
			private UIImage imgOrangeLine = null;
			private UIFont font=null;
			private View text_entry_view = null;
			/// <summary>
			/// Carries the recipient from MsgClicked to EditOkClicked, because the dialog callback
			/// receives no cell or invite.
			/// </summary>
			private int lastMessageAccountID = 0;
			public static UIImage lineImage;

			/// <summary>
			/// Photo sizes are doubled on retina screens.
			/// </summary>
			private int m = Helper.IsRetina ? 2 : 1;
			
			public ChallengeDetailTableViewDataSource (ChallengesSet list, ChallengeDetailView parent)
			{
				font = UIFont.FromName  (Helper.GameFontName, 14);
				this.list = list;
				this.parent = parent;
				
				// The worker starts at construction, so each new data source adds a thread until
				// Dispose stops it.
				thQueueWorker = new Thread(new ThreadStart(QueueWorker));
				thQueueWorker.Start();
			}

			public void Clear ()
			{
				this.Dispose (true);
			}

			/// <summary>
			/// Stops both the queue loop and the worker thread; parent and list are cleared so
			/// later callbacks find nothing to update.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				// Clearing runQueue ends the worker loop at its next check, and the Abort below
				// also stops the thread while it sleeps or loads.
				runQueue = false;
				parent = null;
				list = null;
				
				base.Dispose (disposing);
				try
				{
					// An exception from Abort is only logged, so the rest of Dispose still runs.
					thQueueWorker.Abort();
					thQueueWorker = null;
				} catch (Exception ex)
				{
					Utility.AddToTextLog (ex.Message + "\n" + ex.StackTrace);
				}
				
				if (th != null && th.IsAlive)
				{
					try
					{
						th.Abort();
						th = null;
					} catch{}
				}
			}
			
			/// <summary>
			/// A single-item queue keyed by image view, so a recycled cell keeps only its latest
			/// request.
			/// </summary>
			private SingleItemQueue<ImageThreadParameters,UIImageView> queue = new SingleItemQueue<ImageThreadParameters,UIImageView>();
			/// <summary>
			/// Holds requests whose cache lookup returned no photo; keyed by view like queue, so
			/// each view has at most one pending retry.
			/// </summary>
			private SingleItemQueue<ImageThreadParameters,UIImageView> queue_retry = new SingleItemQueue<ImageThreadParameters,UIImageView>();

			public override int Count
			{
				// Read from the model on each call, so the row count follows whatever list.invites
				// holds now.
				get { return list.invites.Count; }
			}

			/// <summary>
			/// Rows are built from list.invites directly in GetView, so no item object is returned.
			/// </summary>
			public override Java.Lang.Object GetItem (int position)
			{
				return null;
			}

			public override long GetItemId (int position)
			{
				// A position past the end returns ID 0 instead of throwing.
				if (list.invites.Count > position) 
				{
					return list.invites[position].ID;
				} else
				{
					return 0;
				}
			}
			
			/// <summary>
			/// One photo request; width and height are pixels, 50 times the retina factor, so 100
			/// on retina screens.
			/// </summary>
			public class ImageThreadParameters 
			{
				public ChallengeInvite challengeinvite;

				public UIImageView view { get; set; }
				
				public int accountID { get; set; }

				public string photoName { get; set; }
				public int pos { get; set; }
				
				public float width { get; set; }
				public float height { get; set; }
			}

			protected void FaceClicked(Object s, EventArgs e)
			{
			}		
			
			private void MsgClicked(Object sender, EventArgs e)
			{
				// The button's Tag holds the UIButton wrapper, and its ExtraTag holds the cell
				// that owns the invite.
				ChallengeInvite c = ((UIChallengeDetailTableCell)((UIButton)(((Android.Widget.Button)sender).Tag)).ExtraTag).c;
				this.lastMessageAccountID = c.AccountID;
				
				// The parent is cast back to the activity to serve as context for both the
				// inflater and the dialog.
				LayoutInflater factory = LayoutInflater.From((ChallengeDetailView)parent);
                text_entry_view = factory.Inflate(Resource.Layout.OneFieldInputPrompt, null);
                
				Android.App.AlertDialog.Builder alert = new AlertDialog.Builder ((ChallengeDetailView)parent);				
				alert.SetTitle (Translations.MSG("challengedetail_messagetitle"));
				alert.SetView (text_entry_view);
				alert.SetPositiveButton (Translations.MSG("OK"), EditOkClicked);
				alert.SetNegativeButton (Translations.MSG("Cancel"), CancelClicked);
				
				var dlg = alert.Create();
                dlg.Show();
				
			}

			private void EditOkClicked (object sender, DialogClickEventArgs e)
			{
				// Reads the field from the prompt inflated in the latest MsgClicked call.
				var txt = text_entry_view.FindViewById<EditText>(Resource.Id.txtAnswer);
				string message = txt.Text;
				ChallengeDetailView view = (ChallengeDetailView)parent;
				// Recipient and text are copied into locals, so the lambda keeps these values even
				// if another MsgClicked changes lastMessageAccountID; the send runs on a new
				// thread because SendMessage blocks on the network.
				int to = this.lastMessageAccountID;
				new System.Threading.Thread (() => view.SendMessage(to, message.Trim())).Start ();
                        
				// Uses the field's window token to close the soft keyboard left open by the
				// prompt.
				InputMethodManager imm = (InputMethodManager)((ChallengeDetailView)(this.parent)).GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(text_entry_view.FindViewById<EditText>(Resource.Id.txtAnswer).WindowToken, 0);
			}
			
			private void CancelClicked(object sender, DialogClickEventArgs e)
			{
			}
			
			
			/// <summary>
			/// Loads queued photos right away; after about 100 idle 10 ms sleeps, about a second,
			/// it retries one failed load per idle pass.
			/// </summary>
			private void QueueWorker()
			{
				this.runQueue = true;
				bool init = false;
				int count = 0;
				while (this.runQueue)
				{
					// The main queue always goes first and resets count, so retries wait until
					// about a second with no new requests.
					if (queue.Count > 0)
					{
						count=0;
						ImageThreadParameters p = queue.Dequeue();
						AsycPhotoLoad(p);
						if (!init)
						{
							init = true;
						}
					} else
					{
						System.Threading.Thread.Sleep(10);
						count++;
						// Example: after 101 idle sleeps count is 101, so one retry runs; count is
						// not reset while retries remain, so each later idle pass sleeps 10 ms and
						// then retries one more, and count returns to 0 only once queue_retry is
						// empty.
						if (count>100)
						{
							if (queue_retry.Count>0)
							{
								ImageThreadParameters p = queue_retry.Dequeue();
								AsycPhotoLoad(p);
							} else
							{
								count=0;
							}
						}
					}
				}
				
			}
		
			/// <summary>
			/// Recycles convertView when given; the face and message handlers are removed before
			/// being added so a reused cell never fires twice.
			/// </summary>
			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				UIChallengeDetailTableCell view = null;
				if (convertView == null) {
					// A new cell gets a fixed 320 by 100 frame and all its subviews once; a
					// recycled cell keeps them and only has its content reset below.
					view = new UIChallengeDetailTableCell (parent.Context);
					view.frame = new RectangleF(0,0,320,100);
					// The divider image is loaded once and kept in a field for every later cell.
					if (imgOrangeLine == null) imgOrangeLine = UIImage.FromFile("Images/orange_line.png");
					
					view.cellLine = new UIImageView();
					view.cellLine.Frame = new RectangleF(10,80,300,3);
					view.cellLine.Image = imgOrangeLine;
					view.AddSubview(view.cellLine);
					
					if (font == null) font = UIFont.FromName(Helper.GameFontName,14);
					view.lbOwner = new UILabel();
					view.lbOwner.BackgroundColor = UIColor.Clear;
					view.lbOwner.Frame= new RectangleF(65,6,170,30);
					view.lbOwner.Font = font;
					view.lbOwner.TextColor = Helper.DarkGrayTitleTextColor;
					view.lbOwner.ShadowColor = Helper.LightGrayTextColor;
					view.lbOwner.ShadowOffset = new SizeF(0.5f,0.5f);
					view.AddSubview(view.lbOwner);
					
					view.lbTopScore = new UILabel();
					view.lbTopScore.BackgroundColor = UIColor.Clear;
					// Owner, score and tries labels stack 18 points apart, at y 6, 24 and 42.
					view.lbTopScore.Frame= new RectangleF(65,view.lbOwner.Frame.Top+18,170,30);
					view.lbTopScore.TextAlignment = UITextAlignment.Left;
					view.lbTopScore.Font = font;
					view.lbTopScore.TextColor = Helper.DarkGrayTitleTextColor;
					view.lbTopScore.ShadowColor = Helper.LightGrayTextColor;
					view.lbTopScore.ShadowOffset = new SizeF(0.5f,0.5f);
					view.AddSubview(view.lbTopScore);
					
					view.lbTries = new UILabel();
					view.lbTries.BackgroundColor = UIColor.Clear;
					view.lbTries.Frame= new RectangleF(65,view.lbTopScore.Frame.Top+18,170,30);
					view.lbTries.TextAlignment = UITextAlignment.Left;
					view.lbTries.Font = font;
					view.lbTries.TextColor = Helper.DarkGrayTitleTextColor;
					view.lbTries.ShadowColor = Helper.LightGrayTextColor;
					view.lbTries.ShadowOffset = new SizeF(0.5f,0.5f);
					view.AddSubview(view.lbTries);
					
					view.cellFace = new UIImageView();
					// The 46-point photo at (13,12) sits inside the 50-point frame at (11,10),
					// leaving a 2-point border on each side.
					view.cellFace.Frame = new RectangleF(13,12,46,46);
					view.cellFace.Layer.ZPosition = 100;
					view.AddSubview(view.cellFace);
					
					// A transparent button over the photo takes face taps for FaceClicked.
					view.cellButtonFace = UIButton.FromType(UIButtonType.Custom);
					view.cellButtonFace.Frame = new RectangleF(11,10,50,50);
					view.AddSubview(view.cellButtonFace);
					
					view.cellFrame = new UIImageView();
					view.cellFrame.Frame = new System.Drawing.RectangleF(11,10,50,50);
					view.cellFrame.Image = UIImage.FromFile("Images/profileframe.png");
					view.cellFrame.Layer.ZPosition = 101;
					view.AddSubview(view.cellFrame);
					
					view.cellMsgBtn = Helper.BuildFuzzlinesButton(new RectangleF(220,14,90,35));
					view.cellMsgBtn.Font = font;
					view.cellMsgBtn.SetBackgroundImage(UIImage.FromFile("Images/contest_detailsbtn.png"), UIControlState.Normal);
					view.cellMsgBtn.TitleEdgeInsets = new UIEdgeInsets(1,0,0,0);
					view.cellMsgBtn.SetTitle(Translations.MSG("challengedetail_message"),UIControlState.Normal);
					view.AddSubview(view.cellMsgBtn);
					
				} else {
					view = (UIChallengeDetailTableCell)convertView;
				}
				
				view.cellButtonFace.TouchUpInside -= FaceClicked;
				view.cellButtonFace.TouchUpInside += FaceClicked;

				ChallengeInvite c = null;
				// With list null or the position out of range, c stays null and the cell is
				// returned without being filled.
				if (list != null && position >= 0 && position < list.invites.Count) 
				{
					c = list.invites[position];
				}
				if (c != null) 
				{
					view.c = c;
					// A placeholder is shown at once, so a recycled cell never shows the previous
					// player's photo while the new one loads.
					view.cellFace.Image = UIImage.FromFile("Images/noprofile.png");
					view.cellFace.Alpha = 1;
					string str = "";
					// Enqueuing under the cell's image view replaces any request still pending for
					// that view, so fast scrolling loads only the latest row shown in it.
					queue.Enqueue(
						new ImageThreadParameters
						{
							view = view.cellFace,
							challengeinvite = c,
							accountID = c.AccountID, 
							photoName = c.PhotoLink, 
							pos = position, 
							width = 50*m, 
							height = 50*m
						}, view.cellFace
					);
					str = c.DisplayName;
					
					view.cellMsgBtn.TouchUpInside -= (MsgClicked);
					view.cellMsgBtn.TouchUpInside += (MsgClicked);
					// The player's own row shows the translated self label and hides the message
					// button, since there is no one to write to.
					if (c.AccountID == BLService.login.AccountID)
					{
						view.lbOwner.Text = Translations.MSG("challenge_myself");
						view.cellMsgBtn.Hidden = true;
					} else
					{
						view.lbOwner.Text = str.ToUpper();
						view.cellMsgBtn.Hidden = false;
					}
					
					// Zero tries marks a player who is invited but has not played; both branches
					// set the colour, because a recycled cell may carry the red from an earlier
					// row.
					if (c.Tries ==0)
					{
						view.lbTopScore.Text = Translations.MSG("challengedetail_invited");
						view.lbTries.Text = "";
						view.lbTopScore.TextColor = Helper.RedTextColor;
					} else
					{
						view.lbTopScore.Text = Translations.MSG("challengedetail_score") + " " + c.TopScore;
						view.lbTries.Text = Translations.MSG("challengedetail_tries") + " " + c.Tries;
						view.lbTopScore.TextColor = Helper.DarkGrayTitleTextColor;
					}
					
					// The last row has no divider line under it.
					if (position == list.invites.Count - 1)
					{
						view.cellLine.Hidden = true;
					} else
					{
						view.cellLine.Hidden = false;
					}
				}
				return view;
			}			
			
			/// <summary>
			/// Runs on the worker thread; the cached photo is applied on the UI thread, a missing
			/// photo goes to the retry queue, and an empty photo name gets the placeholder.
			/// </summary>
			public void AsycPhotoLoad (Object p)
			{
				if (p == null) return;
				ImageThreadParameters param = (ImageThreadParameters)p;
				
				if(param.photoName != "")
				{
					bool needupdate = false;
					UIImage photo = Helper.GetProfilePic_cache (param.accountID, param.photoName, (int)param.width,(int)param.height, out needupdate);
					if (photo!=null && param.view != null)
					{
						// This method runs on the worker thread, so the view is updated through
						// the activity's RunOnUiThread.
						Activity a = (Activity)this.parent;
						Action update = new Action(delegate() {
							UIImageView pholder = param.view;
							if (pholder != null)
							{
								pholder.Image = photo;
								pholder.ContentMode = UIViewContentMode.ScaleAspectFill;
								pholder.Alpha = 1;
							}				
						});
						a.RunOnUiThread (update);
					} else if (photo == null && param.view != null)
					{
						// The request goes to queue_retry, where QueueWorker takes it up again
						// once the main queue has been idle.
						queue_retry.Enqueue(param, param.view);						
					}
				} else
				{
				
					Activity a = (Activity)this.parent;
					Action update = new Action(delegate() {
					
						var pholder = param.view;
						if (pholder != null)
						{
							// The placeholder is stretched with ScaleToFill, while loaded photos
							// use ScaleAspectFill and are cropped to the square.
							pholder.Image = UIImage.FromFile("Images/noprofile.png");
							pholder.Alpha = 1;
							pholder.ContentMode = UIViewContentMode.ScaleToFill;
						}				
						
					});
					a.RunOnUiThread (update);
				}
			}	
		}
	}
}
