/*
 * Backs a comment row in a table, exposing its child views as public fields for other code to
 * create and lay out. Within this file it only shows or hides a busy spinner, swaps the like count
 * and like button for a delete button with animations, and releases the views on dispose.
 * showDelete expects cellButtonLike and lbLikes to be set whenever cellButtonDelete is set. Hiding
 * the delete button keeps it on screen until the like count has faded back in, and only then marks
 * it hidden and gone.
 */
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using renvaLor.Droid.UILib;

namespace renvaLor.Droid.Views
{
	public class UICommentTableCell : UITableViewCell
	{
		public Comment c;

		public UIImageView cellFace = null;
		public UIButton cellButtonFace = null;
		public UIImageView cellFrame = null;
		public UIImageView line = null;

		public UIImageView lineExtend = null;

		public UIImageView cellEditBg = null;
		public UITextField cellEdit = null;

		public UILabel lbTitle1 = null;
		public UILabel lbComment = null;
		public UILabel lbTitle = null;
		public UIButton cellButtonPost = null;
		public UIButton cellButtonCancel = null;

		public UIButton cellButtonDelete = null;
		public UIButton cellButtonLike = null;
		public UILabel lbLikes = null;
		public UIActivityIndicatorView activity = null;
		
		/// <summary>
		/// Write-only, and does nothing while activity is null, so setting it before the spinner
		/// exists has no effect.
		/// </summary>
		public bool runAnimate
		{
			set
			{
                if (activity != null)
				{
					if (value)
					{
						activity.Hidden = false;
						activity.StartAnimating();
					}
					else
					{
						activity.Hidden = true;
						activity.StopAnimating();
					}
				}
			}
		}

        private bool _showDelete;
		/// <summary>
		/// The flag is stored even when cellButtonDelete is null, so the value read back may not
		/// match what is on screen.
		/// </summary>
		public bool showDelete 
		{
			get
			{
				return _showDelete;
			}
			set
			{
				_showDelete = value;
                if (cellButtonDelete != null)
				{
					// Showing: the like count and like button fade out over 0.7 while the delete
					// button slides sideways into place.
					if (value)
					{
						var frame = cellButtonDelete.Frame;
						cellButtonDelete.Hidden = false;
						cellButtonDelete.Gone = false;
						cellButtonDelete.Alpha = 1;

                        Thread.Sleep(2);

						cellButtonLike.BringToFront();

						lbLikes.AnimateAlpha(1, 0, 0.7f);
						cellButtonLike.AnimateAlpha(1, 0, 0.7f);
						cellButtonDelete.AnimateTranslateXRelativeOrigin(1, -100, 0.7f);
					}
					else
					{
						// Hiding: the delete button must stay visible while it slides back, so it
						// is not hidden here.
						var frame = cellButtonDelete.Frame;

						cellButtonDelete.Hidden = false;
						cellButtonDelete.Gone = false;
						cellButtonDelete.AnimateTranslateXRelativeOrigin(0, 0, 0.7f);
						cellButtonLike.AnimateAlpha(0, 1, 0.7f);
                        AlphaAnimation a = lbLikes.AnimateAlpha(0, 1, 0.7f);

                        // The end handler hangs on the like count's fade, which runs for the same
                        // 0.7 as the slide back.
                        a.AnimationEnd += (s, e) => { DidEndHideDeleteAnimation(); };
                        
                    }
				}
			}		
		}
        void DidEndHideDeleteAnimation()
        {
            // Dispose nulls this field, so the animation can end after the cell is gone.
            if (cellButtonDelete == null)
                return;
            cellButtonDelete.Hidden = true;
            cellButtonDelete.Gone = true;			
        }
		

		public UICommentTableCell(Context ctx) : base(ctx) { }

		#region Disposable

		/// <summary>
		/// Each view that is still set is disposed and its field nulled, so later calls to
		/// runAnimate or showDelete find null and skip their work.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (activity != null)
			{
				activity.Dispose();
				activity = null;
			}
			if (cellButtonPost != null)
			{
				cellButtonPost.Dispose();
				cellButtonPost = null;
			}
			if (cellButtonCancel != null)
			{
				cellButtonCancel.Dispose();
				cellButtonCancel = null;
			}
			if (cellEdit != null)
			{
				cellEdit.Dispose();
				cellEdit = null;
			}
			if (cellEditBg != null)
			{
				cellEditBg.Dispose();
				cellEditBg = null;
			}
			if (cellFace != null)
			{
				cellFace.Dispose();
				cellFace = null;
			}
			if (cellFrame != null)
			{
				cellFrame.Dispose();
				cellFrame = null;
			}
			if (line != null)
			{
				line.Dispose();
				line = null;
			}
			if (lineExtend != null)
			{
				lineExtend.Dispose();
				lineExtend = null;
			}
			if (lbComment != null)
			{
				lbComment.Dispose();
				lbComment = null;
			}
			if (lbTitle != null)
			{
				lbTitle.Dispose();
				lbTitle = null;
			}
			if (lbTitle1 != null)
			{
				lbTitle1.Dispose();
				lbTitle1 = null;
			}
			if (cellButtonDelete != null)
			{
				cellButtonDelete.Dispose();
				cellButtonDelete = null;
			}
			if (cellButtonLike != null)
			{
				cellButtonLike.Dispose();
				cellButtonLike = null;
			}
			if (lbLikes != null)
			{
				lbLikes.Dispose();
				lbLikes = null;
			}

			base.Dispose(disposing);
		}

		#endregion
	}
}
