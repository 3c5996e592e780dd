/*
 * Renders a contest's photos as an Android list: for every list type but Users, row 0 is a title
 * card with the contest's name, description, time left, owner, optional logo, prize flag and three
 * tab buttons. The other rows hold thumbnail buttons, four per row, or two larger ones with a
 * corner vote button for Users. Images load off the UI thread: GetView puts ImageThreadParameters
 * on a queue keyed by the target view's handle, and a worker thread started by the constructor
 * passes them to AsycPhotoLoad, which fetches the thumbnail and applies it on the UI thread. Loads
 * that return no image go to a retry queue, which the worker drains only after the main queue has
 * been idle about two seconds. Dispose stops the loop through runQueue, empties both queues and
 * ends the worker; parent is cast to PhotoListView, VoteListView or Activity depending on the
 * path.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using renvaLor.Droid.UILib;
using MonoCross.Droid;
using MonoCross.Navigation;

namespace renvaLor.Droid.Views
{
	public class PhotoTableViewDataSource : BaseAdapter
	{
		private string menuGroup;
		private int contestID;
		/// <summary>
		/// Shared by every CamorkaThumbButton of every adapter; the first button constructed loads
		/// the image and the font, and later ones reuse them.
		/// </summary>
		public static UIImage imgStaticBg;
		public static UIFont fntStaticTitle;

		private Contest contest;
		private MonoCross.Navigation.IMXView parent;
		private IPhotoListSet list;
		public PhotoListType listType;
		
		private UIButton Menu1;
		private UIButton Menu2;
		private UIButton Menu3;
		/// <summary>
		/// Main load queue; thumbnail entries use the button's Handle as key so GetView can remove
		/// them when a button is reused or hidden, while logo and prefetch entries use a null key.
		/// </summary>
		private readonly SingleItemQueue<ImageThreadParameters, nint?> queue = new SingleItemQueue<ImageThreadParameters, nint?>();
		/// <summary>
		/// Filled by AsycPhotoLoad when a view-bound entry gets no image; the worker reads it only
		/// while the main queue is empty.
		/// </summary>
		private readonly SingleItemQueue<ImageThreadParameters, nint?> queue_retry = new SingleItemQueue<ImageThreadParameters, nint?>();
		public System.Threading.Thread thQueueWorker;
		/// <summary>
		/// Loop flag for QueueWorker; Dispose clears it to end the loop, and StartWorker and the
		/// worker itself set it.
		/// </summary>
		public bool runQueue;

		/// <summary>
		/// Reset on every GetView call: 4 thumbnails per row, or 2 for Users.
		/// </summary>
		public int ThumbsOnRow = 4;

		public PhotoTableViewDataSource(IPhotoListSet list, PhotoListType listType, MonoCross.Navigation.IMXView parent, string menuGroup, int contestID)
		{
			this.list = list;
			this.contest = list.GetContest();
			this.parent = parent;
			this.menuGroup = menuGroup;
			this.contestID = contestID;
			this.listType = listType;
			// The worker starts here so entries queued by the first GetView calls are processed.
			StartWorker();
		}

		public void StartWorker()
		{
			// A new thread is made only when none exists or the previous one has finished;
			// otherwise only runQueue is set again.
			if (thQueueWorker == null || thQueueWorker.IsAlive == false)
			{
				thQueueWorker = new System.Threading.Thread(QueueWorker);
				thQueueWorker.Priority = System.Threading.ThreadPriority.BelowNormal;
				thQueueWorker.Start();
			}
			runQueue = true;
		}

		public void Clear()
		{
			Dispose(true);
		}

		protected override void Dispose(bool disposing)
		{
			Utility.AddToTextLog("PhotoTableViewDataSource DISPOSE called");
			// The flag is cleared first so the worker loop leaves on its next check; list and
			// parent are dropped so later Count calls return 1.
			runQueue = false;
			list = null;
			parent = null;
			
			base.Dispose(disposing);
			try
			{
				queue.Clear(false);
				queue_retry.Clear(false);

				if (Menu1 != null)
				{
					Menu1.Dispose();
					Menu1 = null;
				}
				if (Menu2 != null)
				{
					Menu2.Dispose();
					Menu2 = null;
				}
				if (Menu3 != null)
				{
					Menu3.Dispose();
					Menu3 = null;
				}
				// The worker gets one 500 ms grace period to leave its loop before Abort; any
				// exception in this teardown is caught and ignored.
				if (thQueueWorker.IsAlive)
				{
					System.Threading.Thread.Sleep(500);
				}
				if (thQueueWorker.IsAlive)
				{
					thQueueWorker.Abort();
				}
				thQueueWorker = null;
			}
			catch (System.Exception)
			{
			}
		}
		
		public override int Count
		{
			get
			{
				// With no list, one row is reported.
				if (list == null) 
					return 1;
				// Row count is the rows of four thumbnails (two for Users) plus one header row,
				// which Users does not have. For example, 9 photos give 9/4 = 2, the remainder 1
				// adds one more, and the header makes 4.
				var perRow = listType == PhotoListType.Users ? 2 : 4;
				var x = list.GetCount(listType) / perRow;
				if (list.GetCount(listType) % perRow > 0) x++;
				return listType == PhotoListType.Users ? x : x+1;
			}
		}
		
		public override Java.Lang.Object GetItem(int position)
		{
			// Items are read from list by index in GetView and GetItemId, not through this adapter
			// item.
			return null;
		}
		
		public override long GetItemId(int position)
		{
			// The position is passed to GetPos as it is; the returned photo is disposed after its
			// ID is read, and 0 stands for no photo.
			using (var newPhoto = list.GetPos(listType, position))
			{
				if (newPhoto != null)
					return newPhoto.ID;
			}
			return 0;
		}
		
		// Return 0 if this is a photo cell, and 1 if this is a Titlecell
		public override int GetItemViewType(int position)
		{
			return position == 0 && listType != PhotoListType.Users ? 1 : 0;
		}
		
		/// <summary>
		/// Two view types, title card and photo row, only when the list has a header row; this
		/// matches GetItemViewType.
		/// </summary>
		public override int ViewTypeCount { get { return listType != PhotoListType.Users ? 2 : 1; } }

		// Threaded Photoloader
		public class ImageThreadParameters
		{
			/// <summary>
			/// view is a CamorkaThumbButton, a UIImageView for the logo, or null for prefetch; pos
			/// is the photo index, or -1 for the logo.
			/// </summary>
			public object view { get; set; }
			public Photo photo { get; set; }
			public int pos { get; set; }
		}
		
		private void QueueWorker()
		{
			// Waits 200 ms before looping, then sets runQueue itself.
			System.Threading.Thread.Sleep(200);
			runQueue = true;

			// Any exception escaping the loop ends the worker; StartWorker can then create a new
			// thread because the old one is no longer alive.
			try
			{
				var first = false;
				var wait = 0;

				while (runQueue)
				{
					if (queue.Count > 0)
					{
						wait = 0;
						var param = queue.Dequeue();
						AsycPhotoLoad(param);

						// After the first main-queue entry, prefetch entries with no view are
						// queued once for photo indices 100 down to 1 that exist; with 30 photos
						// that is indices 29 to 1.
						if (first == false)
						{
							first = true;
							for (var i = 100; i > 0 && runQueue; i--)
							{
								if (i < list.GetCount(listType))
								{
									var pD = list.GetPos(listType, i);
									
									if (pD != null)
									{
										var param2 = new ImageThreadParameters { view = null, photo = pD, pos = i };
										queue.Enqueue(param2, null);
									}
								}
							}
						}
					}
					else
					{
						// Each idle pass sleeps 20 ms; after more than 100 passes (about 2 s) wait
						// stays above 100, so one retry is processed every 20 ms until the retry
						// queue is empty, which resets wait, or a main entry arrives.
						System.Threading.Thread.Sleep(20);
						wait++;
						if (wait > 100)
						{
							if (queue_retry.Count > 0)
							{
								var param = queue_retry.Dequeue();
								AsycPhotoLoad(param);
							}
							else
								wait = 0;
						}
					}
				}

			}
			catch (System.Exception)
			{
			}
		}
		
		/// <summary>
		/// The clicked link is read as the TextView's current selection range and given to
		/// PhotoListView.StartSearch; any failure is ignored.
		/// </summary>
		private void LinkClicked(object widget, System.EventArgs e)
		{
			/* Capture URLClicked on hyperlink */
			try
			{
				var textview = (TextView)widget;
				var linkText = textview.Text.Substring(textview.SelectionStart, textview.SelectionEnd - textview.SelectionStart);
				var p = (PhotoListView)parent;
				p.StartSearch(linkText);
			}
			catch {}
		}
		
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// render Contest Title Card:
			if (position == 0 && listType != PhotoListType.Users)
			{
				UITableViewCell cellTop = null;

				// Only an exact UITableViewCell is reused, so a UIPhotoTableCell is never taken
				// here, and a reused card is returned as it is, without rebuilding its content.
				if (convertView != null && convertView.GetType() == typeof(UITableViewCell))
				{
					try
					{
						cellTop = (UITableViewCell)convertView;
					}
					catch (System.Exception) { }
				}
				if (cellTop == null)
				{
					UILabel lblTitle;
					RectangleF rectTitle;

					Utility.AddToTextLog("PhotoListView new MENU CELL");
					lblTitle = new UILabel();

					lblTitle.BackgroundColor = UIColor.Clear;
					// Width is 260 without a logo and 210 with one, leaving room for the 90-pixel
					// logo at x 223.
					lblTitle.Frame = new RectangleF(12, 12, 210 + (contest.LogoImage == "" ? 50 : 0), 1000);

					var desc = "\n" + contest.Description;
					// desc starts with a newline that counts toward the limit; anything over 180
					// characters is cut and "..." is added.
					if (desc.Length > 180) desc = desc.Substring(0, 180) + "...";

					// A negative span means the contest has ended and the ended text replaces the
					// time-left string.
					var time_left = contest.EndTime - System.DateTime.Now;

					var s2 = "\n";
					if (time_left.TotalSeconds < 0)
						s2 += Translations.MSG("contests_endedtext");
					else
						s2 += Translations.MakeTimeLeftString(time_left);

					if (contest.OwnerName != "")
						s2 += ", " + Translations.MSG("contests_contestby") + " " + contest.OwnerName;

					var first = contest.DisplayName;
					// Three spans split the concatenated text by length: for name "Sea" and desc
					// "\nBlue" they cover [0,3) title style, [3,8) light description, and [8,end)
					// the time and owner line.
					var fullString = new Android.Text.SpannableString(first + desc + s2);
					fullString.SetSpan(new CustomTextAppearanceSpan(UIFont.FromName("AvenirNextCnDemiBld.ttf", 15f).typeface, 16.5f, Helper.DarkGrayTitleTextColor), 0, first.Length, Android.Text.SpanTypes.ExclusiveExclusive);
					fullString.SetSpan(new CustomTextAppearanceSpan(UIFont.FromName("AvenirNextCnDemiBld.ttf", 15f).typeface, 13.5f, Helper.LightGrayTextColor), contest.DisplayName.Length, (contest.DisplayName + desc).Length, Android.Text.SpanTypes.ExclusiveExclusive);
					fullString.SetSpan(new CustomTextAppearanceSpan(UIFont.FromName("AvenirNextCnDemiBld.ttf", 15f).typeface, 13.5f, Helper.DarkGrayTitleTextColor), (contest.DisplayName + desc).Length, (contest.DisplayName + desc + s2).Length, Android.Text.SpanTypes.ExclusiveExclusive);

					lblTitle.TextAlignment = UITextAlignment.Top;
					UILabel.LinkifySpannable(fullString, first + desc + s2, new System.EventHandler(LinkClicked));
					lblTitle.tv.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
					lblTitle.tv.TextFormatted = fullString;
					lblTitle.tv.SetLineSpacing(0f, UILabel.StandardSpacing);
					var tvHeight = lblTitle.tv.MeasuredHeight;
					// The label height is estimated: 10 extra for a name over 20 characters plus
					// 12 per full 30 characters of desc; a 95-character desc gives 36 and a frame
					// height of 62+36+20 = 118.
					var adjHeight = (contest.DisplayName.Length > 20 ? 10f : 0f) + (desc.Length / 30) * 12f;
					if (adjHeight < 0) adjHeight = 0;

					lblTitle.Frame = new RectangleF(12, 12, 210 + (contest.LogoImage == "" ? 50 : 0), 62 + adjHeight + 20);
					rectTitle = lblTitle.Frame;

					// Calculate the size:
					float sizeTitle = System.Math.Max(rectTitle.Height + lblTitle.Frame.Top, contest.LogoImage != "" ? 100 : 0) + 3;
					// sizeTitle above is the larger of the label bottom and 100 when a logo
					// exists, plus 3 (118+12 gives 133); sizeBottom is the tab bar height.
					var sizeBottom = 38;

					// cellTop is always null here, so the cell is always created, in 320-wide
					// design units.
					if (cellTop == null)
					{
						cellTop = new UITableViewCell(parent.Context, new RectangleF(0, 0, 320, sizeTitle + sizeBottom + 4));
					}

					// Set the layout for the cell:
					var param = new AbsListView.LayoutParams((int)System.Math.Round(320.0f * UIView.ScreenKx), (int)System.Math.Round((sizeTitle + sizeBottom + 8) * UIView.ScreenKy));
					
					// The layout size scales the 320-unit design by ScreenKx and ScreenKy.
					cellTop.LayoutParameters = param;
					
					// Create the title_bar:
					UIImageView cellTitleBg = new UIImageView(new RectangleF(0, -4, 320, 4 + sizeTitle + sizeBottom + 4));
					cellTitleBg.Image = UIImage.FromFile("Images/contest_title_bg.png");
					cellTitleBg.ContentMode = UIViewContentMode.ScaleToFill;
					cellTop.AddSubview(cellTitleBg);
					
					// Create the title:
					cellTop.AddSubview(lblTitle);
					
					// If possible create a IMAGE
					if (contest.LogoImage != "")
					{
						var imgo = new UIImageView(UIImage.FromFile("Images/empty.png"));
						imgo.ContentMode = UIViewContentMode.ScaleAspectFit;
						cellTop.AddSubview(imgo);
						imgo.Frame = new RectangleF(223, 5, 90, 90);

						// A placeholder Photo is built from the logo file name: the name without
						// extension as FileUID and the extension without its dot as FileType,
						// queued with a null key.
						var p = new Photo(0, contest.ID, "", System.DateTime.Now, Path.GetFileNameWithoutExtension(contest.LogoImage), Path.GetExtension(contest.LogoImage).Replace(".", ""), "", 0, false, 0, 0, 0m);
						var param2 = new ImageThreadParameters { view = imgo, photo = p, pos = -1 };
						queue.Enqueue(param2, null);
					}

					// if contest has a PRIZE: draw flag, cannot touch menu3
					var imga2 = new UIImageView(UIImage.FromFile("Images/prize.png"));
					cellTop.AddSubview(imga2);
					imga2.Frame = new RectangleF(263f, 0, 57f, 57f);
					// The prize flag is always added and only hidden when the contest has no
					// prize.
					imga2.Hidden = !contest.HasPrize;
					
					// Create the background for the title:
					((PhotoListView)this.parent).FirstCellHeight= (sizeTitle + sizeBottom + 44 + 4);
					
					// The line above gives PhotoListView the header height plus 48.
					var cellBg = new UIImageView(new RectangleF(0, sizeTitle, 320, sizeBottom));
					cellBg.Image = UIImage.FromFile("Images/menu_white_bg.png");
					cellTop.AddSubview(cellBg);

					// 320 / 3 is integer division, so the separators sit at x 106 and 213, between
					// tabs at 0, 107 and 214.
					var imgsep1 = new UIImageView(new RectangleF((320 / 3), sizeTitle, 1, sizeBottom + 4));
					imgsep1.Image = UIImage.FromFile("Images/menu_white_sep.png");
					cellTop.AddSubview(imgsep1);

					var imgsep2 = new UIImageView(new RectangleF((320 / 3) * 2 + 1, sizeTitle, 1, sizeBottom + 4));
					imgsep2.Image = UIImage.FromFile("Images/menu_white_sep.png");
					cellTop.AddSubview(imgsep2);
					
					// Highlight the button that is selected:
					var ct = ((PhotoListView)this.parent).CurrentViewTab;

					#region Menu1
					Menu1 = UIButton.FromType(UIButtonType.Custom);
					Menu1.Frame = new RectangleF(0, cellBg.Frame.Y, 320 / 3, cellBg.Frame.Height);
					Menu1.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15f);
					// The tab matching PhotoListView.CurrentViewTab (0, 1 or 2) gets the selected
					// colour.
					Menu1.SetTitleColor(ct == 0 ? Helper.SelectedMenuColor : Helper.FeedLightTextColor, UIControlState.Normal);
					Menu1.SetTitleColor(ct == 0 ? Helper.SelectedMenuColor : Helper.FeedLightTextColor, UIControlState.Highlighted);
					Menu1.SetTitleColor(ct == 0 ? Helper.SelectedMenuColor : Helper.FeedLightTextColor, UIControlState.Disabled);
					Menu1.ContentMode = UIViewContentMode.Left;
					Menu1.TitleEdgeInsets = new UIEdgeInsets(3, 0, 0, 0);
					Menu1.SetTitle(Translations.MSG("photos_photos"), UIControlState.Normal);
					cellTop.AddSubview(Menu1);
					#endregion
					#region Menu2
					Menu2 = UIButton.FromType(UIButtonType.Custom);
					Menu2.Frame = new RectangleF((320 / 3) + 1, cellBg.Frame.Y, 106, cellBg.Frame.Height);
					Menu2.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15f);
					Menu2.BackgroundColor = UIColor.Clear;
					Menu2.SetTitle(Translations.MSG("photos_rules"), UIControlState.Normal);
					Menu2.SetTitleColor(ct == 1 ? Helper.SelectedMenuColor : Helper.FeedLightTextColor, UIControlState.Normal);
					Menu2.SetTitleColor(ct == 1 ? Helper.SelectedMenuColor : Helper.FeedLightTextColor, UIControlState.Highlighted);
					Menu2.SetTitleColor(ct == 1 ? Helper.SelectedMenuColor : Helper.FeedLightTextColor, UIControlState.Disabled);
					Menu2.ContentMode = UIViewContentMode.Left;
					Menu2.TitleEdgeInsets = new UIEdgeInsets(3, 0, 0, 0);
					cellTop.AddSubview(Menu2);
					Menu2.UserInteractionEnabled = true;
					#endregion
					#region Menu3
					Menu3 = UIButton.FromType(UIButtonType.Custom);
					Menu3.Frame = new RectangleF((320 / 3) * 2 + 2, cellBg.Frame.Y, 320 / 3, cellBg.Frame.Height);
					Menu3.Font = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15f);
					Menu3.BackgroundColor = UIColor.Clear;
					Menu3.SetTitle(Translations.MSG("photos_prizes"), UIControlState.Normal);
					Menu3.SetTitleColor(ct == 2 ? Helper.SelectedMenuColor : Helper.FeedLightTextColor, UIControlState.Normal);
					Menu3.SetTitleColor(ct == 2 ? Helper.SelectedMenuColor : Helper.FeedLightTextColor, UIControlState.Highlighted);
					Menu3.SetTitleColor(ct == 2 ? Helper.SelectedMenuColor : Helper.FeedLightTextColor, UIControlState.Disabled);
					Menu3.ContentMode = UIViewContentMode.Left;
					Menu3.TitleEdgeInsets = new UIEdgeInsets(3, 0, 0, 0);
					cellTop.AddSubview(Menu3);
					Menu3.UserInteractionEnabled = true;

					// Without a prize or prize text, the third tab is disabled and greyed.
					if (!contest.HasPrize || contest.PrizeText == "")
					{
						Menu3.Enabled = false;
						Menu3.SetTitleColor(Helper.NoisyBgBackColor, UIControlState.Normal);
					}
					#endregion

					// The handlers use the Menu fields and read parent at click time; they call
					// SetViewTab only when the tab changes and skip recolouring a disabled Menu3
					// so it stays grey.
					Menu1.TouchUpInside += delegate 
					{
						var cc = (PhotoListView)this.parent;
						if (cc.CurrentViewTab != 0)
						{
							cc.SetViewTab(0);
							Menu1.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
							Menu2.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
							if (Menu3.Enabled)
								Menu3.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
						}
					};
					Menu2.TouchUpInside += delegate 
					{
						var cc = (PhotoListView)this.parent;
						if (cc.CurrentViewTab != 1)
						{
							cc.SetViewTab(1);
							Menu2.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
							Menu1.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
							if (Menu3.Enabled)
								Menu3.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
						}
					};
					Menu3.TouchUpInside += delegate 
					{
						var cc = (PhotoListView)this.parent;
						if (cc.CurrentViewTab != 2)
						{
							cc.SetViewTab(2);
							Menu3.SetTitleColor(Helper.SelectedMenuColor, UIControlState.Normal);
							Menu1.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
							Menu2.SetTitleColor(Helper.FeedLightTextColor, UIControlState.Normal);
						}
					};
				}
				return cellTop;
			}

			// Default return cell
			{
				// get the cell we are going to use
				UIPhotoTableCell cell = null;
				// Only an exact UIPhotoTableCell is reused; anything else, including a title card,
				// is replaced.
				if (convertView == null || convertView.GetType() != typeof(UIPhotoTableCell))
				{
					Utility.AddToTextLog("PhotoListView new CELL");
					cell = new UIPhotoTableCell(parent.Context);
				}
				else
				{
					Utility.AddToTextLog("PhotoListView Existing CELL");
					cell = (UIPhotoTableCell)convertView;
				}
				
				// Calculate the size:
				ThumbsOnRow = 4;

				const int padding = 3;
				var start = 0;
				// pos is the photo-row index: position - 1 below the header, position itself for
				// Users; position 3 with four per row covers photos 8 to 11.
				var pos = position - 1;

				// Determine the size of the button
				var itemWidth = 78.5f;
				var itemHeight = 78.5f;
				var max = list.GetCount(listType);
				if (listType == PhotoListType.Users)
				{
					ThumbsOnRow = 2;
					itemWidth *= 2;
					itemHeight *= 2;
					pos = position;
				}

				// Create the UIPhotoTableCell
				int i;
				for (i = start; i < ThumbsOnRow; i++)
				{
					// Stops at the photo count; i then marks the first unused slot for the hiding
					// loop below.
					if ((ThumbsOnRow * pos) + i >= max) 
						break;
					// A missing photo on a header list asks PhotoListView to load that index; the
					// slot is still shown with an empty title.
					var newPhoto = list.GetPos(listType, (ThumbsOnRow * pos) + (i - start));
					
					// SEEK the new photo if not found
					if (newPhoto == null && listType != PhotoListType.Users)
					{
						((PhotoListView)this.parent).LoadPhotosForPos((ThumbsOnRow * pos) + (i - start));
					}
					CamorkaThumbButton p;

					// Buttons are created lazily and stored in cell.list by slot, so a reused cell
					// keeps its buttons and their handlers.
					if (cell.list.Count >= i + 1)
					{
						p = cell.list[i];
					}
					else
					{
						p = new CamorkaThumbButton();
						// Slot x is 3 plus width times slot: 3, 81.5, 160 and 238.5 for small
						// buttons, 3 and 160 for Users.
						p.Init(new RectangleF(padding + itemWidth * (i - start), 0, itemWidth, itemHeight), listType == PhotoListType.Users);
						p.ContentMode = UIViewContentMode.Left;
						cell.list.Add(p);
						p.Btn.TouchUpInside += delegate(object s, System.EventArgs e)
						{
							// The thumb is found through Tag and ExtraTag, which GetView refreshes
							// on every reuse, so a tap uses the current Url; an empty Url does
							// nothing.
							var btn = (UIButton)((Android.Widget.Button)s).Tag;
							if (((CamorkaThumbButton)btn.ExtraTag).Url != "")
							{
								this.parent.Navigate(((CamorkaThumbButton)btn.ExtraTag).Url);
							}
							else
							{
								Utility.AddToTextLog("Url has not been refreshed!");
							}
						};

						// MEGVÁLASZTÁS BTN:
						if (listType == PhotoListType.Users)
						{
							// The corner vote button exists only on Users lists.
							p.Corner.ExtraTag = p; 							
							p.Corner.TouchUpInside += CornerClicked;
						}

						cell.AddSubview(p);
					}
					p.Hidden = false;
					// Set before queueing so AsycPhotoLoad can drop an image that arrives after
					// this button was given another photo.
					p.ButtonPhoto = newPhoto;

					p.BackgroundColor = UIColor.Clear;
					p.Bg.Hidden = false;
					p.Btn.SetBackgroundImage(null, UIControlState.Normal);
					p.Btn.ExtraTag = p;
					p.ExtraTag = cell;
					// Cleared so a tap on a slot without a photo does nothing.
					p.Url = "";

					if (newPhoto != null)
					{
						// Users open the photo route with flag 1, others the carousel with flag 0;
						// the list type goes last as an integer.
						p.Url = listType == PhotoListType.Users ? 
							string.Format("photo/{0}/{1}/{2}/1/{3}", menuGroup, contestID, newPhoto.ID, (int)listType) : 
							string.Format("carousel/{0}/{1}/{2}/0/{3}", menuGroup, contestID, newPhoto.ID, (int)listType);

						// Ranking is padded to two digits, so 7 shows as "07".
						var displayRanking = listType == PhotoListType.Users ? "" : newPhoto.Ranking.ToString("D02");
						p.Title.Text = displayRanking;
						
						// The button stays transparent until AsycPhotoLoad fades the image in.
						p.Btn.Alpha = 0.0f;
						p.Btn.Hidden = false;
						
						// THREADED Load picture (accurate one)
						var param = new ImageThreadParameters { view = p, photo = newPhoto, pos = (ThumbsOnRow * pos) + (i - start) };
						// Any pending retry for this button is dropped and a fresh load is queued
						// under its handle.
						queue_retry.Remove(p.Handle);
						queue.Enqueue(param, p.Handle);

						Utility.AddToTextLog("GetView photo:" + newPhoto.Ranking);
					}
					else
					{
						var t = "";
						Utility.AddToTextLog("Skipping NULL photo?!?");
						p.Title.Text = t;
					}
				}
				
				// Remove buttons from the view if there are no Images
				for (var j = i; j < cell.list.Count; j++)
				{
					// Unused slots lose pending loads and photo and are hidden; a last row with 2
					// photos hides slots 2 and 3.
					var p = cell.list[j];
					queue.Remove(p.Handle);
					queue_retry.Remove(p.Handle);
					p.ButtonPhoto = null;

					p.BackgroundColor = UIColor.Clear;
					p.Btn.SetBackgroundImage(null, UIControlState.Normal);
					p.Bg.Hidden = true;
					p.Title.Text = "";
					p.Btn.Hidden = true;
					p.Hidden = true;
				}

				return cell;
			}
		}

		public class UIPhotoTableCell : UITableViewCell
		{
			/// <summary>
			/// Thumb buttons in slot order, indexed by GetView.
			/// </summary>
			public List<CamorkaThumbButton> list = new List<CamorkaThumbButton>();
			
			public UIPhotoTableCell(Context ctx) : base(ctx) { }
			
			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);
			}
		}
		
		// Megvalasztas button click
		public void CornerClicked(object sender, System.EventArgs e)
		{
			// Here parent is cast to VoteListView; the like is sent for the photo currently on the
			// tapped thumb.
			var p1 = (VoteListView)this.parent;

			var btn = (UIButton)((Android.Widget.Button)sender).Tag;
			p1.StartSendLike(((CamorkaThumbButton)btn.ExtraTag).ButtonPhoto);
		}

		/// <summary>
		/// Runs on the worker thread: fetches the thumbnail, then, if there is an image and a view,
		/// applies it on the UI thread and waits for that to finish; prefetch entries without a
		/// view stop after the fetch.
		/// </summary>
		public void AsycPhotoLoad(System.Object p)
		{
			if (p == null) 
				return;

			Photo photo = null;
			try
			{
				var param = (ImageThreadParameters)p;
				bool wasDownloaded;
				photo = param.photo;

				// wasDownloaded picks the fade length: 0.5 s after a download, 0.1 s otherwise.
				var image = Helper.GetThumbnail_cache(photo.ContestID, photo.FileUID, photo.FileType, out wasDownloaded);

				if (image != null && param.view != null)
				{
					var remoteCommandDoneEvent = new System.Threading.AutoResetEvent(false);
					((Activity)this.parent).RunOnUiThread(() =>
					{
						if (param.view != null)
						{
							// Only applied if the button still shows the same photo; a recycled
							// button with another photo is left alone.
							if (param.view.GetType() == typeof(CamorkaThumbButton) && ((CamorkaThumbButton)param.view).ButtonPhoto == param.photo)
							{
								var btn = (CamorkaThumbButton)param.view;
								
								if (btn.ButtonPhoto != null)
								{
									Utility.AddToTextLog("AsyncLoad: " + btn.ButtonPhoto.Ranking);
								}
								btn.ContentMode = UIViewContentMode.Left;
								if (btn.Btn != null)
								{
									btn.Btn.SetBackgroundImage(image, UIControlState.Normal);

									// A running alpha animation is cancelled so the new fade
									// starts from 0.
									if (btn.Btn.Animation != null && btn.Btn.Animation.HasStarted && !btn.Btn.Animation.HasEnded
										&& btn.Btn.Animation.GetType() == typeof(Android.Views.Animations.AlphaAnimation))
									{
										Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
										btn.Btn.Animation.Cancel();
									}
									btn.Btn.AnimateAlpha(0.0f, 1.0f, wasDownloaded ? 0.5f : 0.1f);
								}
								else
								{
									MainReceiver.SendErrorReport("PhotoListView AsycPhotoLoad btn.Btn = NULL");
								}
							}
							else if (param.view.GetType() == typeof(UIImageView))
							{
								var item = (UIImageView)param.view;
								item.ContentMode = UIViewContentMode.ScaleAspectFill;
								// For the logo path the image is disposed right after it is
								// assigned to the view.
								item.Image = image;
								image.Dispose();
							}
						}
						remoteCommandDoneEvent.Set();
					});

					// Blocking here keeps at most one UI update pending per worker.
					remoteCommandDoneEvent.WaitOne(); // Block until done executing remote command.
				}
				else
				{
					// A missing image for a view-bound entry is retried later under the view's
					// handle.
					if (image == null && param.view != null)
						queue_retry.Enqueue(param, ((UIView)param.view).Handle);
				}
			}
			catch (System.Exception)
			{}
		}
		
		#region CamorkaThumbButton
		/// <summary>
		/// Thumbnail composite: background image, the tappable image button Btn, a ranking Title
		/// and a Corner vote button that starts hidden.
		/// </summary>
		public class CamorkaThumbButton : UIView
		{
			public UIButton Btn;
			public UIImageView Bg;
			public UILabel Title;
			public UIButton Corner;
			
			public string Url { get; set; }
			public Photo ButtonPhoto { get; set; }

			public CamorkaThumbButton()
			{
				BackgroundColor = UIColor.Clear;

				if (imgStaticBg == null) imgStaticBg = UIImage.FromFile("Images/thumb_bg.png");
				Bg = new UIImageView(imgStaticBg);
				AddSubview(Bg);

				Btn = UIButton.FromType(UIButtonType.Custom);
				AddSubview(Btn);
				
				Btn.ExtraTag = this;

				Title = new UILabel();
				if (fntStaticTitle == null) fntStaticTitle = UIFont.FromName("AvenirNextBld.ttf", 15f);
				Title.Font = fntStaticTitle;
				Title.TextColor = UIColor.FromRGBA(1.0f, 1.0f, 1.0f, 0.8f);
				Title.BackgroundColor = UIColor.Clear;
				AddSubview(Title);
				
				Corner = UIButton.FromType(UIButtonType.Custom);
				Corner.Hidden = true;
				AddSubview(Corner);
			}

			/// <summary>
			/// Small layout with 78.5: Bg 76.5 square at (1,1), Btn 65.5 square at (7,5). Big
			/// layout with 157: Bg 155, Btn 135 by 136.25 at (12,7.25), no title, Corner 48 by 47
			/// at x 99.
			/// </summary>
			public void Init(RectangleF rect, bool bigButton)
			{
				Frame = rect;
				RectangleF childRect;
				if (!bigButton)
				{
					childRect = new RectangleF(1.0f, 1.0f, rect.Width - 2.0f, rect.Height - 2.0f);
					Bg.Frame = childRect; 
					childRect = new RectangleF(7, 5, childRect.Width-11, childRect.Height - 11);
					Btn.Frame = childRect;
					Title.Frame = new RectangleF(10, 51, 60, 20);
					Title.TextAlignment = UITextAlignment.Right;
				}
				else
				{
					childRect = new RectangleF(1.0f, 1.0f, rect.Width - 2.0f, rect.Height - 2.0f);
					Bg.Frame = childRect;
					childRect = new RectangleF(12, 7.25f, childRect.Width - 20, childRect.Height - 18.75f);
					Btn.Frame = childRect;
					Title.Frame = new RectangleF(0, 0, 0, 0);
					
					Corner.SetBackgroundImage(UIImage.FromFile("Images/vote_corner.png"), UIControlState.Normal);
					Corner.Hidden = false;
					Corner.Frame = new RectangleF(childRect.X + childRect.Width - 48, childRect.Y, 48, 47);
				}
			}
		}
		#endregion
	}
}
