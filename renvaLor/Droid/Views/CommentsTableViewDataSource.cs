/*
 * Supplies the rows of a comment list to an Android list view. Row 0 is a header, rows 1 to N show
 * the comments in `model.comments`, and the last row is an editor for adding a comment. Each
 * recycled cell builds its shared subviews once, and each call to `GetView` then reconfigures it
 * for its position by showing or hiding subviews. Profile pictures are loaded by a worker thread
 * started in the constructor. That thread drains `queue` and hands each image back to the UI
 * thread through `RunOnUiThread`, waiting until the UI thread has applied it. Taps start new
 * threads that call methods on the owning `PhotoCarouselView`, and `Dispose` stops the worker
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;

using renvaLor.Droid.UILib;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Text;
using Android.Text.Style;

using Android.Widget;

using MonoCross.Navigation;
using MonoCross.Utilities;

using Android.Graphics.Drawables;
using System.Threading;

using Android.Views.Animations;

namespace renvaLor.Droid.Views
{
    /// <summary>
    /// Adapter whose row count is the comment count plus two: one header row and one add-comment
    /// row.
    /// </summary>
    public class CommentsTableViewDataSource : BaseAdapter
    {
        public CarouselListSet model;
        /// <summary>
        /// Taken from `model.comments` once, in the constructor; `Count`, `GetItemId`, `GetView`
        /// and the prefetch loop all read this field rather than the model.
        /// </summary>
        public CommentList list;
        /// <summary>
        /// Cast to both `PhotoCarouselView` and `Activity` in the handlers, so the view passed in
        /// must be both.
        /// </summary>
        IMXView parent;
        /// <summary>
        /// Static, so it is shared by every instance: each newly built cell is added here, and any
        /// instance's `Dispose` clears it for all of them.
        /// </summary>
        public static List<UICommentTableCell> cells = new List<UICommentTableCell>();
        Thread thQueueWorker;

		/// <summary>
		/// Fonts used to build the text spans for the title, author, comment, add-comment prompt
		/// and like-count labels.
		/// </summary>
		UIFont TitleFont = UIFont.FromName("AvenirNextCnDemiBld.ttf", 15.0f);
		UIFont AuthorFont = UIFont.FromName("AvenirNextCnDemiBld.ttf", 13.5f);
		UIFont CommentFont = UIFont.FromName("AvenirNextCnMedium.ttf", 13.0f);
		UIFont AddCommentFont = UIFont.FromName("AvenirNextCnDemiBld.ttf", 13.5f);
		UIFont LikesFont = UIFont.FromName("AvenirNextBld.ttf", 13.0f);
		
        /// <summary>
        /// Scale factor for requested picture sizes: 50 * m gives 100 pixels when `Helper.IsRetina`
        /// is true and 50 otherwise.
        /// </summary>
        int m = Helper.IsRetina ? 2 :1;

        /// <summary>
        /// Each of these holds the last cell bound to the header row or the editor row; they are
        /// reassigned on every such bind.
        /// </summary>
        public UICommentTableCell TitleCell;
        public UICommentTableCell EditCell;

        /// <summary>
        /// One picture request for the worker. A null view means the picture is only fetched
        /// through the cache helper, with no UI update.
        /// </summary>
        public class ImageThreadParameters
        {
            public UIImageView view { get; set; }
            public int accountID { get; set; }
            public string photoName { get; set; }
            public int pos { get; set; }
            public float width { get; set; }
            public float height { get; set; }
        }

        /// <summary>
        /// One detector is shared by all cells; its handlers find the cell through the sender's
        /// `Tag` and then that view's `ExtraTag`.
        /// </summary>
        EvdavanSwipeDetector swipeDetectorCell;
        public CommentsTableViewDataSource(CarouselListSet model, IMXView parent)
        {
            this.model = model;
            this.list = this.model.comments;
            this.parent = parent;

            swipeDetectorCell = new EvdavanSwipeDetector();
            // The sender is the Android view, whose `Tag` is the wrapping `UIView`. `GetView` sets
            // that wrapper's `ExtraTag` to the cell on the title label, the like-count label and
            // the heart button.
            swipeDetectorCell.RightSwipe += (sender, e) => HandleCellSwipeRight((UIView)((View)sender).Tag);
            swipeDetectorCell.LeftSwipe += (sender, e) => HandleCellSwipeLeft((UIView)((View)sender).Tag);

            // The worker starts at once. This works because field initializers, including `queue`,
            // run before the constructor body.
            thQueueWorker = new Thread(new ThreadStart(this.QueueWorker));
            thQueueWorker.Start();
        }


        /// <summary>
        /// Sets the cell's `showDelete` flag only for a comment row. The comment must be the
        /// logged-in user's own, or the photo now shown at `ImageIndex` must belong to that user.
        /// If no photo is found at that index, it does nothing.
        /// </summary>
        public void HandleCellSwipeLeft(UIView v)
        {
            UICommentTableCell cell = (UICommentTableCell)v.ExtraTag;

            if (!cell.showDelete && cell.c != null)
            {
                Photo p = ((PhotoCarouselView)parent).Model.GetPos(((PhotoCarouselView)parent).Controller.ListType, ((PhotoCarouselView)parent).ImageIndex);

                if (p == null)
                    return;

                if (cell.c.AccountID == BLService.login.AccountID || p.AccountID == BLService.login.AccountID)
                {
                    cell.showDelete = true;
                }
            }
        }

        /// <summary>
        /// Clears `showDelete` whatever the cell's comment or owner.
        /// </summary>
        public void HandleCellSwipeRight(UIView v)
        {
            UICommentTableCell cell = (UICommentTableCell)v.ExtraTag;
            if (cell.showDelete)
            {
                cell.showDelete = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Ends the worker's `while` loop on its next pass; the thread is then given one 500 ms
            // wait before `Abort`.
            runQueue = false;

            cells.Clear();

            base.Dispose(disposing);

            try
            {
                if (thQueueWorker.IsAlive)
                {
                    Thread.Sleep(500);
                }
                if (thQueueWorker.IsAlive)
                {
                    thQueueWorker.Abort();
                }
                thQueueWorker = null;
            }
            catch (Exception eA)
            {
                // Any exception from the shutdown sequence is only logged, so `Dispose` does not
                // throw from here.
                Utility.AddToTextLog(eA.Message + "\n" + eA.StackTrace);
            }
        }

        /// <summary>
        /// Each request is enqueued with its target view as the second argument; prefetch requests
        /// pass null for both the view and that argument.
        /// </summary>
        SingleItemQueue<ImageThreadParameters, UIImageView> queue = new SingleItemQueue<ImageThreadParameters, UIImageView>();
        /// <summary>
        /// Public loop flag for the worker: set true when the worker starts and false in `Dispose`.
        /// </summary>
        public bool runQueue = true;

        /// <summary>
        /// Polls every 10 ms while the queue is empty and handles one request at a time. After the
        /// first request it runs a one-time prefetch that enqueues view-less requests for comment
        /// indices 100 down to 1 that exist. For example, with five comments it enqueues indices 4,
        /// 3, 2 and 1, never index 0. Any exception ends the thread without a log.
        /// </summary>
        private void QueueWorker()
        {
            runQueue = true;
            try
            {
                bool prefetched = false;
                while (runQueue)
                {
                    if (queue.Count > 0)
                    {
                        ImageThreadParameters parameters = queue.Dequeue();
                        // Blocks until the UI thread has applied the picture, so requests are
                        // finished strictly one after another.
                        this.AsycPhotoLoad(parameters);

                        if (!prefetched)
                        {
                            prefetched = true;
                            // Counting down from 100 caps the prefetch at 100 comments; `i <
                            // list.Count` skips indices past the end of the list.
                            for (int i = 100; i > 0; i--)
                            {
                                if (i < list.Count)
                                {
                                    Comment c = list[i];
                                    queue.Enqueue(new ImageThreadParameters()
                                    {
                                        view = null, accountID = c.AccountID, photoName = c.PhotoName, pos = i, width = 50 * m, height = 50 * m
                                    }, null);
                                }
                            }
                        }
                    }
                    else
                        Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// If the user already likes the comment or wrote it, this opens the likes list; otherwise
        /// it sends a like. Either call runs on a new thread with the comment ID. The cell is found
        /// through the Android button's `Tag` and then the wrapper's `ExtraTag`.
        /// </summary>
        protected void HeartClicked(object s, EventArgs e)
        {
            Utility.AddToTextLog("Open comment likes");

            Comment c = ((UICommentTableCell)((UIButton)((Button)s).Tag).ExtraTag).c;

            // The editor row has a null comment, so a heart tap there does nothing.
            if (c == null)
                return;


            if (c.MyLikes > 0 || c.AccountID == BLService.login.AccountID)
            {
                Utility.AddToTextLog("Open comment likes");
                Thread t = new Thread(new ParameterizedThreadStart(((PhotoCarouselView)parent).OpenCommentLikes));
                t.Start(((UICommentTableCell)((UIButton)((Button)s).Tag).ExtraTag).c.ID);
            }
            else
            {
                Thread t = new Thread(new ParameterizedThreadStart(((PhotoCarouselView)parent).SendLikeComment));
                t.Start(((UICommentTableCell)((UIButton)((Button)s).Tag).ExtraTag).c.ID);
            }

        }

        /// <summary>
        /// Opens the profile of the comment's author. In the editor row, where `c` is null, it
        /// opens the logged-in user's own profile.
        /// </summary>
        protected void FaceClicked(object s, EventArgs e)
        {
            
            Utility.AddToTextLog("Face clicked");
            Comment c = ((UICommentTableCell)((UIButton)((Button)s).Tag).ExtraTag).c;

            string href = "";

            if (c == null)
                href = "profile/" + BLService.login.AccountID;
            else
                href = "profile/" + c.AccountID;

            // Set before `Navigate` so the flag is already in place when navigation starts.
            PhotoCarouselView.RequestOpenWithComments = true; 
            parent.Navigate(href);

        }

        #region | Adapter Reporting |

        // Required by BaseAdapter extension
        public override int Count
        {
            get
            {
                // For example, with 3 comments this returns 5: row 0 is the header, rows 1 to 3
                // are the comments and row 4 is the editor.
                return list.Count + 2; //N cells
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // Indexes `list` with `position` directly and returns 0 when `position` is past the
            // end or the entry is null.
            if (list.Count <= position)
                return 0;
            Comment p = list[position];
            return p != null ? p.ID : 0;
        }

        /// <summary>
        /// A new cell gets every always-present subview and its face and heart handlers exactly
        /// once, so recycling never adds handlers twice. The title, activity indicator, editor and
        /// its buttons, and the delete button are created lazily by the branch that needs them.
        /// They then stay on the recycled cell, so every branch hides the other branches' optional
        /// parts, with null checks.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            //This returns the contents of a cell given its position.
            UICommentTableCell cell = null;

            if (convertView == null)
            {
                cell = new UICommentTableCell(parent.Context);

                cell.lbTitle1 = new UILabel();
                cell.lbTitle1.BackgroundColor = UIColor.Clear;
                cell.AddSubview(cell.lbTitle1);

                cell.lbLikes = new UILabel();
				cell.lbLikes.BackgroundColor = UIColor.Clear;
				cell.lbLikes.TextColor = Helper.DarkGrayTitleTextColor;
                cell.lbLikes.Font = LikesFont;
                cell.AddSubview(cell.lbLikes);

                cell.lbComment = new UILabel();
                cell.lbComment.BackgroundColor = UIColor.Clear;
                cell.AddSubview(cell.lbComment);


                cell.line = new UIImageView(UIImage.FromFile("Images/vert_line.png"));
                cell.line.Layer.ZPosition = 1;

                cell.AddSubview(cell.line);

                cell.lineExtend = new UIImageView(UIImage.FromFile("Images/emptt.png"));
                cell.AddSubview(cell.lineExtend);

                // Face picture, button and frame share the 50x50 rectangle at (21,5). Their
                // z-positions of 100 and 101 put the frame image above the picture.
                cell.cellFace = new UIImageView();
                cell.cellFace.Frame = new RectangleF(21, 5, 50, 50);
                cell.cellFace.Layer.ZPosition = 100;
                cell.cellFace.ContentMode = UIViewContentMode.ScaleAspectFill;
                cell.AddSubview(cell.cellFace);

                cell.cellButtonFace = UIButton.FromType(UIButtonType.Custom);
                cell.cellButtonFace.Frame = new RectangleF(21, 5, 50, 50);
                cell.AddSubview(cell.cellButtonFace);
                cell.cellButtonFace.TouchUpInside += FaceClicked;

                cell.cellFrame = new UIImageView();
                cell.cellFrame.Frame = new RectangleF(21, 5, 50, 50);
                cell.cellFrame.Image = UIImage.FromFile("Images/profileframe.png");
                cell.cellFrame.Layer.ZPosition = 101;
                cell.AddSubview(cell.cellFrame);

                cell.cellEditBg = new UIImageView();
                cell.cellEditBg.Frame = new RectangleF(83, 20, 220, 75);
                cell.cellEditBg.Image = UIImage.FromFile("Images/comment_editbox.png");

                cell.AddSubview(cell.cellEditBg);

                cell.cellButtonLike = UIButton.FromType(UIButtonType.Custom);
                cell.AddSubview(cell.cellButtonLike);
                cell.cellButtonLike.TouchUpInside += HeartClicked;

                // Only newly built cells are added, so the list holds one entry per distinct cell
                // the list view has created.
                cells.Add(cell);
            }
            else
            {
                cell = (UICommentTableCell)convertView;
            }

            float rowHeight = 60;
            float extraHeight = 0;
            // The text column starts at x 85 and is 220 wide; title labels in comment rows use a
            // 170 width instead.
            int textWidth = 220;
            int textX = 85;

            // Header row: shows only the centred title and the vertical line, and hides every
            // other subview.
            if (position == 0)
            {
                if (cell.lbTitle == null)
                {
                    cell.lbTitle = new UILabel(new RectangleF(0, 8, 320, 30));
                    cell.lbTitle.Text = Translations.MSG("carousel_commentstitle");
					cell.lbTitle.Font = UIFont.FromName("AvenirNextBld.ttf", 11.0f);
                    cell.lbTitle.Gone = true;
                    cell.lbTitle.BackgroundColor = UIColor.Clear;
                    cell.lbTitle.TextColor = Helper.FeedDarkTextColor;

                    cell.lbTitle.TextAlignment = UITextAlignment.Center;


                    // Estimates 11 units per character and centres the label in a 320-wide row.
                    // For example, 20 characters give width 220 and x = (320 - 220) / 2 = 50.
                    float width = cell.lbTitle.Text.Length * 11f;
                    cell.lbTitle.Frame = new RectangleF((320-width)/2, 8, width + 2, 30);

                    cell.AddSubview(cell.lbTitle);
                }

                cell.lbTitle.Gone = false;

                //hiding all other elements
                cell.cellFace.Gone = true;
                cell.cellButtonFace.Gone = true;
                cell.cellFrame.Gone = true;

                cell.lbTitle1.Gone = true;
                cell.lbComment.Gone = true;
                
                cell.cellEditBg.Gone = true;

                cell.lbLikes.Gone = true;
                cell.cellButtonLike.Gone = true;

                if (cell.cellEdit != null) cell.cellEdit.Gone = true;
                if (cell.cellButtonPost != null) cell.cellButtonPost.Gone = true;
                if (cell.cellButtonCancel != null) cell.cellButtonCancel.Gone = true;
                if (cell.cellButtonDelete != null) cell.cellButtonDelete.Gone = true;

                rowHeight = 35;
                // A 40-high line (35 + 5) at x 42, the same x the other rows use for their line.
                cell.line.Frame = new RectangleF(42, 0, 8, rowHeight + 5);
                cell.lineExtend.Frame = new RectangleF(0, 0, 1, 0);

                if (cell.activity == null)
                {
                    // Placed 15 units right of the title's right edge; this branch creates it
                    // hidden and does not show it.
                    cell.activity = new UIActivityIndicatorView(new RectangleF(cell.lbTitle.Frame.Right + 15, cell.lbTitle.Frame.Top + 4, 20, 20));
                    cell.activity.Gone = true;

                    cell.AddSubview(cell.activity);
                }


                TitleCell = cell;
            }
            else if (position == list.Count + 1)
            {
                rowHeight = 75 + 150;

                if (cell.lbTitle != null) cell.lbTitle.Gone = true;
                if (cell.activity != null)
                {
                    cell.activity.StopAnimating();
                    cell.activity.Gone = true;
                }

                cell.cellFace.Gone = false;
                cell.cellButtonFace.Gone = false;
                cell.cellFrame.Gone = false;

                cell.lbTitle1.Gone = false;
                cell.lbComment.Gone = true;

                cell.lbLikes.Gone = true;
                cell.cellButtonLike.Gone = true;

                cell.cellEditBg.Gone = false;

                if (cell.cellButtonDelete != null) cell.cellButtonDelete.Gone = true;

                // A null comment makes `FaceClicked` open the user's own profile and makes a left
                // swipe do nothing on this cell.
                cell.c = null;
                cell.showDelete = false;
                cell.cellButtonFace.ExtraTag = cell;

                cell.lbTitle1.Frame = new RectangleF(textX, 5, 170, 0);

                string msg = Translations.MSG("carousel_addcomment");
                SpannableString text = new SpannableString(msg);
				text.SetSpan(new CustomTextAppearanceSpan(AddCommentFont.typeface, AddCommentFont.size, Helper.DarkGrayTitleTextColor), 0, msg.Length, SpanTypes.InclusiveInclusive);

                cell.lbTitle1.tv.TextFormatted = text;
                cell.lbTitle1.tv.SetLineSpacing(0, UILabel.StandardSpacing);

                // The approximate text height less one 26-unit line, floored at zero.
                extraHeight = UILabel.GetApproxHeight(msg, cell.lbTitle1.frame.Width, 8) - 26;

                if (extraHeight < 0) extraHeight = 0;

                cell.lbTitle1.Frame = new RectangleF(textX, 0, 170, 26);

                if (cell.cellEdit == null)
                {
                    // Fits the text field inside the edit background at (83,20,220,75). It is
                    // inset by 2 on each side and by 6 at the top, giving (85,26,216,69).
                    cell.cellEdit = new UITextField(new RectangleF(cell.cellEditBg.Frame.X + 2, cell.cellEditBg.Frame.Y + 6, cell.cellEditBg.Frame.Width - 4, cell.cellEditBg.Frame.Height - 6));
					cell.cellEdit.Font = UIFont.FromName("AvenirNextMedium.ttf", 13.0f);
                    cell.cellEdit.TextColor = UIColor.Black;

                    cell.cellEdit.edit.Gravity = GravityFlags.Top;
                    cell.cellEdit.SetPadding(3, 3, 3, 3);

                    cell.cellEdit.edit.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagMultiLine;
                    cell.cellEdit.edit.ImeOptions = Android.Views.InputMethods.ImeAction.Send;
                    cell.cellEdit.edit.SetImeActionLabel(Translations.MSG("carousel_commentpost"), Android.Views.InputMethods.ImeAction.Send);


                    // Trims the text to its first 256 characters when editing ends.
                    cell.cellEdit.EditingDidEnd += delegate(object sender, EventArgs e)
                        {
                            Android.Widget.EditText edit = (Android.Widget.EditText)sender;
                            int max = 256;
                            if (edit.Text.Length > max)
                            {
                                edit.Text = edit.Text.Substring(0, max);
                            }
                        };

                    //Hides keyboard when user drags editing is over the list
                    cell.cellEdit.edit.FocusChange += new EventHandler<View.FocusChangeEventArgs>(delegate(object sendet_edit, View.FocusChangeEventArgs e)
                    {
                        // When the field gains focus outside design-time edit mode, the table
                        // scrolls to its bottom so the editor row is in view.
                        if (!((Android.Widget.EditText)sendet_edit).IsInEditMode)
                        {
                            if (e.HasFocus)
                            {
                                UITableView tw = ((PhotoCarouselView)this.parent).TableView;
                                tw.ScrollToBottom(false);
                            }
                        }
                    });

                    cell.AddSubview(cell.cellEdit);
                }
                else
                    cell.cellEdit.Gone = false;

                if (cell.cellButtonPost == null)
                {
                    // Right edge lines up with the edit background (303 gives x 228), and the top
                    // sits 3 below its bottom (95 gives y 98).
                    cell.cellButtonPost = Helper.BuildCamorkaOrangeButton(new RectangleF(cell.cellEditBg.Frame.Right - 75, cell.cellEditBg.Frame.Bottom + 3, 76, 35));
					cell.cellButtonPost.SetTitle(Translations.MSG("carousel_commentpost"), UIControlState.Normal);
					cell.cellButtonPost.Font = UIFont.FromName("AvenirNextCnBld.ttf", 12);
                    cell.cellButtonPost.ExtraTag = cell;

                    cell.cellButtonPost.TouchUpInside += delegate(object sender, EventArgs e)
                    {
                        UIButton b = (UIButton)((Button)sender).Tag;
                        UICommentTableCell c = (UICommentTableCell)b.ExtraTag;
                        
                        string commentText = c.cellEdit.Text;

                        // Text that is empty or only whitespace shows an alert. Otherwise the
                        // untrimmed text is sent by `SendComment` on a new thread.
                        if (commentText.Trim().Length < 1)
                        {
                            UIAlertView wrongumail = new UIAlertView("", Translations.MSG("carousel_commenttooshort"), null, "OK", null);
                            wrongumail.Show((PhotoCarouselView)this.parent);
                        }
                        else
                        {
                            Thread t = new Thread(new ParameterizedThreadStart(((PhotoCarouselView)this.parent).SendComment));
                            t.Start(commentText);
                        }

                        
                    };

                    cell.AddSubview(cell.cellButtonPost);
                }

                if (cell.cellButtonCancel == null)
                {
                    // Placed 80 units left of the Post button (x 148), on the same row.
                    cell.cellButtonCancel = Helper.BuildCamorkaOrangeButton(new RectangleF(cell.cellButtonPost.Frame.Left - 75 - 5, cell.cellEditBg.Frame.Bottom + 3, 76, 35));
					cell.cellButtonCancel.SetTitle(Translations.MSG("carousel_commentcancel"), UIControlState.Normal);
					cell.cellButtonCancel.Font = UIFont.FromName("AvenirNextCnBld.ttf", 12);

                    cell.AddSubview(cell.cellButtonCancel);

                    cell.cellButtonCancel.ExtraTag = cell;
                    cell.cellButtonCancel.TouchUpInside += delegate(object sender, EventArgs e)
                    {
                        UIButton b = (UIButton)((Button)sender).Tag;
                        UICommentTableCell c = (UICommentTableCell)b.ExtraTag;

                        // Hides the keyboard and clears the typed text; nothing is sent.
                        c.cellEdit.ResignFirstResponder(Android.Content.Context.InputMethodService);
                        c.cellEdit.Text = "";
                    };
                }

                cell.cellButtonPost.Gone = false;
                cell.cellButtonCancel.Gone = false;
                // The placeholder is shown first, then the user's own picture is queued for the
                // worker to apply to `cellFace`.
                cell.cellFace.Image = UIImage.FromFile("Images/noprofile.png");
                cell.cellFace.AnimateAlpha(0, 1, 0.01f);

                queue.Enqueue(new ImageThreadParameters() { 
                    view = cell.cellFace,
                    accountID = BLService.login.AccountID, 
                    photoName = BLService.login.PhotoName, 
                    pos = position,
                    width = 50 * m, 
                    height = 50 * m
                },cell.cellFace);

                // Line height is half the face button's bottom plus 2: 55 / 2 + 2 = 29.5.
                cell.line.Frame = new RectangleF(42, 0, 8, cell.cellButtonFace.frame.Bottom / 2 + 2);
                // The filler reaches 220 below the Cancel button's bottom: 133 + 220 = 353.
                cell.lineExtend.Frame = new RectangleF(0, 0, 1, cell.cellButtonCancel.Frame.Bottom + 220);

                EditCell = cell;
            }
            else
            {
                cell.cellFace.Gone = false;
                cell.cellButtonFace.Gone = false;
                cell.cellFrame.Gone = false;

                cell.lbTitle1.Gone = false;
                cell.lbComment.Gone = false;

                cell.lbLikes.Gone = false;
                cell.cellButtonLike.Gone = false;

                if (cell.activity != null)
                {
                    cell.activity.StopAnimating();
                    cell.activity.Gone = true;
                }
                if (cell.lbTitle != null) cell.lbTitle.Gone = true;
                cell.cellEditBg.Gone = true;

                if (cell.cellEdit != null) cell.cellEdit.Gone = true;
                if (cell.cellButtonPost != null) cell.cellButtonPost.Gone = true;
                if (cell.cellButtonCancel != null) cell.cellButtonCancel.Gone = true;

                // Comment rows are offset by one because of the header, so position 1 shows
                // `list[0]`.
                Comment c = list[position - 1];

                // `showDelete` is reset only when a recycled cell now shows a comment with a
                // different ID. Re-binding the same comment keeps its revealed state.
                if (cell.c != null)
                {
                    if (cell.c.ID != c.ID)
                        cell.showDelete = false;
                }
                cell.c = c;

                cell.cellFace.Image = UIImage.FromFile("Images/noprofile.png");
                cell.cellFace.Alpha = 1;
                cell.cellButtonFace.ExtraTag = cell;

                queue.Enqueue(new ImageThreadParameters()
                {
                    view = cell.cellFace, 
                    accountID = c.AccountID, 
                    photoName = c.PhotoName, 
                    pos = position,
                    width = 50 * m,
                    height = 50 * m
                },
                cell.cellFace);

                cell.lbTitle1.Frame = new RectangleF(textX, 0, 170, 0);

                // Age measured from `CommentAdded` to the local current time.
                TimeSpan ago = DateTime.Now - c.CommentAdded;
                string ts = "  " + Translations.MakeTimeAgoString(ago);

                string cmnt = c.DisplayName + " " + ts;
                SpannableString comment = new SpannableString(cmnt);
				// The name and its trailing space use `TitleFont`; the time-ago text after them
				// uses `AuthorFont`. Both spans are end-exclusive, so the first ends exactly where
				// the second starts.
				comment.SetSpan(new CustomTextAppearanceSpan(TitleFont.typeface, TitleFont.size, Helper.DarkGrayTitleTextColor), 0, (c.DisplayName + " ").Length, SpanTypes.ExclusiveExclusive);
				comment.SetSpan(new CustomTextAppearanceSpan(AuthorFont.typeface, AuthorFont.size, Helper.DarkGrayTitleTextColor), (c.DisplayName + " ").Length, (c.DisplayName + " " + ts).Length, SpanTypes.ExclusiveExclusive);
               
                cell.lbTitle1.tv.TextFormatted = comment;
                cell.lbTitle1.tv.SetLineSpacing(0, UILabel.StandardSpacing);
                
                // Extra height for a wrapped name line: the approximate height less one 26-unit
                // line, floored at zero. It grows the title label and shifts the comment below it.
                extraHeight = UILabel.GetApproxHeight(cmnt, cell.lbTitle1.frame.Width, 8) - 26;
                if (extraHeight < 0) extraHeight = 0;

                cell.lbTitle1.Frame = new RectangleF(textX, 0, 170, 26 + extraHeight);
                cell.lbTitle1.ExtraTag = cell;
                // Swipes on the title label reach the shared detector, which finds this cell
                // through `ExtraTag`.
                cell.lbTitle1.SetOnTouchListener(swipeDetectorCell);



                cell.lbComment.Frame = new RectangleF(textX, cell.lbTitle1.Frame.Bottom + 3, textWidth, 0);

                cmnt = "\"" + c.CommentText + "\"";
                comment = new SpannableString(cmnt);
				comment.SetSpan(new CustomTextAppearanceSpan(CommentFont.typeface, CommentFont.size, Helper.DarkGrayTitleTextColor), 0, cmnt.Length, SpanTypes.InclusiveInclusive);

                // Turns matching parts of the quoted text into links that call `LinkClicked`; the
                // link movement method makes them respond to touch.
                UILabel.LinkifySpannable(comment, cmnt, new EventHandler(LinkClicked));

                cell.lbComment.tv.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
                cell.lbComment.tv.TextFormatted = comment;
                cell.lbComment.tv.SetLineSpacing(0, UILabel.StandardSpacing);
                cell.lbComment.ExtraTag = cell;

                // Comment label height is 1, plus the approximate text height at width 220, plus
                // 15 of padding; its bottom also sets `rowHeight`.
                cell.lbComment.Frame = new RectangleF(textX, cell.lbTitle1.Frame.Bottom + 3, textWidth, 1 + UILabel.GetApproxHeight(cmnt, textWidth, 10) + 15);

                rowHeight = cell.lbComment.Frame.Bottom;

                // The vertical line reaches 10 past whichever is lower: the title block (26 +
                // extraHeight) or the comment label's bottom.
                cell.line.Frame = new RectangleF(42, -1, 8, Math.Max(26 + extraHeight + 10, cell.lbComment.Frame.Bottom + 10));
                cell.lineExtend.Frame = new RectangleF(0, 0, 1, 0);

                // Estimates the width as font size times digit count. For example, "42" gives 13 *
                // 2 = 26, so the label sits at x 320 - 26 - 30 = 264 and is 46 wide.
                float lblWidth = LikesFont.size * c.Likes.ToString().Length;

                cell.lbLikes.Frame = new RectangleF(320f - lblWidth - 30, 0, lblWidth + 20, 27);
                cell.lbLikes.Text = c.Likes.ToString();
                cell.lbLikes.ExtraTag = cell;
                cell.lbLikes.SetOnTouchListener(swipeDetectorCell);

                // The 13x12 heart sits 15 units left of the like-count label.
                cell.cellButtonLike.Frame = new RectangleF(cell.lbLikes.Frame.Left - 15, 6, 13, 12);

                // Matches `HeartClicked`: a gray heart marks the case where a tap opens the likes
                // list, and a red heart marks the case where a tap sends a like.
                if (c.MyLikes > 0 || c.AccountID == BLService.login.AccountID)
                {
                    cell.cellButtonLike.SetBackgroundImage(UIImage.FromFile("Images/gray_heart.png"), UIControlState.Normal);
                }
                else
                {
                    cell.cellButtonLike.SetBackgroundImage(UIImage.FromFile("Images/red_heart.png"), UIControlState.Normal);
                }

                cell.cellButtonLike.ExtraTag = cell;
                cell.cellButtonLike.SetOnTouchListener(swipeDetectorCell);

                // Built once per cell. Its width is 8 per title character plus 20, and it sits 100
                // units right of where the likes formula would place it. For example, a
                // 10-character title gives width 100 and x = 320 - 80 - 30 + 100 = 310.
                if (cell.cellButtonDelete == null)
                {
                    cell.cellButtonDelete = UIButton.FromType(UIButtonType.Custom);
                    cell.cellButtonDelete.SetBackgroundImage(UIImage.FromBundle("Images/contest_detailsbtn.png"), UIControlState.Normal);
                    cell.cellButtonDelete.Font = AuthorFont;
                    cell.cellButtonDelete.SetTitle(Translations.MSG("carousel_deletecomment"), UIControlState.Normal);
                    lblWidth = Translations.MSG("carousel_deletecomment").Length * 8;
                    cell.cellButtonDelete.Frame = new RectangleF(320f - lblWidth - 30 + 100, -1, lblWidth + 20, 27);
                    cell.cellButtonDelete.SetTitleColor(Helper.ContestDetailsBtnTextColor, UIControlState.Normal);
                    cell.cellButtonDelete.TitleEdgeInsets = new UIEdgeInsets(2, 0, 0, 0);
                    cell.AddSubview(cell.cellButtonDelete);

                    cell.cellButtonDelete.TouchUpInside += delegate(object sender, EventArgs e)
                    {
                        Thread t = new Thread(new ParameterizedThreadStart(((PhotoCarouselView)this.parent).SendDeleteComment));
                        // The comment ID is read from the cell when the button is tapped, so it
                        // follows whatever comment the recycled cell shows at that moment.
                        t.Start(((UICommentTableCell)((UIButton)((Button)sender).Tag).ExtraTag).c.ID);
                    };

                    cell.cellButtonDelete.ExtraTag = cell;
                }
            }

            return cell;
        }

        /// <summary>
        /// Passes the selected text of the tapped `TextView` to `StartSearch`. Any exception, such
        /// as a failed cast or an invalid selection range, is ignored.
        /// </summary>
        void LinkClicked(object widget, EventArgs e)
        {
            try
            {
                TextView theTextView = (TextView)widget;
                string theString = theTextView.Text.Substring(theTextView.SelectionStart, theTextView.SelectionEnd - theTextView.SelectionStart);
                ((PhotoCarouselView)parent).StartSearch(theString);
            }
            catch { }
        }

        /// <summary>
        /// Runs on the worker thread. With a photo name, it fetches the picture through the cache
        /// helper and, when both a picture and a target view exist, fades it in on the UI thread.
        /// With an empty name, it sets the placeholder on the UI thread. The fade lasts 0.5 s when
        /// `wasDownloaded` is set and 0.3 s otherwise. A running alpha animation is cancelled first
        /// so two fades don't overlap.
        /// </summary>
        public void AsycPhotoLoad(object p)
        {
            if (p == null)
            {
                return;
            }
            ImageThreadParameters param = (ImageThreadParameters)p;

            if (param.photoName != "")
            {
                bool wasDownloaded;
                UIImage pic = Helper.GetProfilePic_cache(param.accountID, param.photoName, (int)param.width, (int)param.height, out wasDownloaded);

                if (pic != null && param.view != null)
                {
                    // Lets the worker wait for the UI-thread delegate, so the next request waits
                    // until this view is updated.
                    AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);

                    ((Activity)this.parent).RunOnUiThread(() =>
                    {
                        if (param.view != null)
                        {
                            UIImageView v = (UIImageView)param.view;
                            v.Image = pic;
                            v.ContentMode = UIViewContentMode.ScaleAspectFill;

                            if (v.Animation != null)
                            {
                                if (v.Animation.HasStarted && !v.Animation.HasEnded)
                                {
                                    if (v.Animation.GetType() == typeof(AlphaAnimation))
                                    {
                                        Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
                                        v.Animation.Cancel();
                                    }
                                }
                            }
                            v.AnimateAlpha(0, 1, wasDownloaded ? 0.5f : 0.3f);
                        }
                        
                        remoteCommandDoneEvent.Set();
                    });

                    // Blocks the worker until the delegate above has called `Set`.
                    remoteCommandDoneEvent.WaitOne();
                }
            }
            else
            {
                // The placeholder path posts to the UI thread and waits even when the view is
                // null, as it is for prefetch requests with an empty name.
                AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);
                ((Activity)this.parent).RunOnUiThread(() =>
                {
                    if (param.view != null)
                    {
                        UIImageView v = (UIImageView)param.view;
                        v.Image = UIImage.FromFile("Images/noprofile.png");
                        if (v.Animation != null)
                        {
                            if (v.Animation.HasStarted && !v.Animation.HasEnded)
                            {
                                if (v.Animation.GetType() == typeof(AlphaAnimation))
                                {
                                    Utility.AddToTextLog("AsycPhotoLoad Cancelling prev animation");
                                    v.Animation.Cancel();
                                }
                            }
                        }
                        v.Alpha = 1;
                        // The placeholder is stretched to fill the view, while downloaded pictures
                        // use aspect fill.
                        v.ContentMode = UIViewContentMode.ScaleToFill;
                    }
                    
                    remoteCommandDoneEvent.Set();
                });

                remoteCommandDoneEvent.WaitOne();
            }
        }

        #endregion
    }
}
