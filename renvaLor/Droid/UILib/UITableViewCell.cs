/*
 * Provides a RelativeLayout-based row for table cells. It keeps a frame rectangle whose size is
 * exposed as Bounds. AddSubview attaches a UIView, reapplies its Frame and initializes it, in that
 * order. On disposal it walks the view tree depth-first, clearing background callbacks and
 * removing children before the base class releases the cell.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using RectangleF = System.Drawing.RectangleF;

namespace renvaLor.Droid.UILib
{
	/// <summary>
	/// UITableViewCell for Android to be used with UITableViewCell and UITableViewCellAdapter.
	/// </summary>
	public class UITableViewCell: RelativeLayout
	{
		/// <summary>
		/// Stays at its default, with Bounds of zero size, when the context-only constructor is
		/// used.
		/// </summary>
		public RectangleF frame;

        public SizeF Bounds
        {
            get { return frame.Size; }
        }

		public UITableViewCell(Context ctx, RectangleF frame) : base (ctx)
		{
			this.frame = frame;
		}

        public UITableViewCell(Context ctx)
            : base(ctx)
        {
            
        }
		
		public UITableViewCell (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

        /// <summary>
        /// Recurses into every child before clearing that group's children. Any exception is logged
        /// and not rethrown.
        /// </summary>
        private void unbindDrawables(Android.Views.View view)
        {
            try
            {
                if (view.Background != null)
                {
                    view.Background.SetCallback(null);
                }
                if (typeof(ViewGroup).IsInstanceOfType(view))
                {

                    for (int i = 0; i < ((ViewGroup)view).ChildCount; i++)
                    {
                        unbindDrawables(((ViewGroup)view).GetChildAt(i));
                    }
                    ((ViewGroup)view).RemoveAllViews();
                }
            }
            catch (System.Exception ex)
            {

                Utility.AddToTextLog("unbindDrawables type=" +
                    (view != null ? view.GetType().ToString() : "view=null ")
                    + " exception:" + ex.Message +
                    "\n" + ex.StackTrace);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed disposal unbinds. Failures are swallowed so base.Dispose still runs.
            if (disposing)
            {
                try
                {
                    unbindDrawables(this);
                    this.RemoveAllViews();
                }
                catch { }
            }
            base.Dispose(disposing);
        }

        public void AddSubview(UIView v)
        {
            this.AddView(v);
            // Reassigns the same Frame now that v has a parent, so the Frame setter runs again
            // with the view attached.
            v.Frame = v.Frame;
            // Initialization runs last, once v is in the cell.
            v.InitalizeView();
        }
	}
}
