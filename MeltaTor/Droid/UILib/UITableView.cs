/*
 * Wraps a PullToRefreshListView in a UIView so that code written against a table-view style API
 * can drive an Android list. The constructors create and configure the list, FrameChanged lays it
 * out, and InitalizeView adds it to MainLayout. The adapter set through DataSource is stored and
 * handed to the list. ReloadData, the scroll helpers and RemoveAllViews all work through that
 * adapter. UITableViewCell is a RelativeLayout row that keeps its frame and, when disposed,
 * detaches background drawables from its whole subtree.
 */
using System;
using Android.Content;
using Android.Support.V4.View;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Graphics.Drawables;
using Java.Lang;
using Android.Support.V4.App;

using System.Drawing;

namespace MeltaTor.Droid.UILib
{
    public class UITableView : UIView
	{
        public PullToRefreshListView gv;

        /// <summary>
        /// This is kept in step with gv.Adapter by the DataSource setter and cleared together with
        /// it in RemoveAllViews.
        /// </summary>
        IListAdapter dataSource;

        public IListAdapter DataSource { 
			get { 
				return dataSource; 
			}
			set {
				dataSource = value;
				gv.Adapter = value;
            }
		}

        public UIImage BackgroundImage;

        public UITableView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        /// <summary>
        /// Write-only: the listener is passed straight to the inner list and not stored here.
        /// </summary>
        public PullToRefreshListView.OnRefreshListener OnRefresh { 
            set
            {
                gv.SetOnRefreshListener(value);
            }
        }

		public void OnRefreshComplete ()
		{
			gv.onRefreshComplete ();
        }

        public UITableView() : base()
        {
            gv = new PullToRefreshListView(global::Android.App.Application.Context);
            gv.DividerHeight = 0;
            gv.SetFooterDividersEnabled(false);
            gv.SetHeaderDividersEnabled(false);
            // With AlwaysScroll and StackFromBottom, rows fill from the bottom and the list
            // scrolls to the end when its data changes.
            gv.TranscriptMode = Android.Widget.TranscriptMode.AlwaysScroll;
            gv.StackFromBottom = true;
            // A clear cache color hint keeps a transparent background from being painted over
            // while scrolling.
            gv.CacheColorHint = UIColor.Clear;
        }

        /// <summary>
        /// Same list setup as the parameterless constructor, plus the initial frame.
        /// </summary>
        public UITableView(System.Drawing.RectangleF rect)
        {
            gv = new PullToRefreshListView(global::Android.App.Application.Context);
            this.Frame = rect;
            gv.DividerHeight = 0;
            gv.SetFooterDividersEnabled(false);
            gv.SetHeaderDividersEnabled(false);
            gv.TranscriptMode = Android.Widget.TranscriptMode.AlwaysScroll;
            gv.StackFromBottom = true;
            gv.CacheColorHint = UIColor.Clear;
        }

        protected override void Dispose(bool disposing)
        {
            // The base view is disposed first, and then the inner list. gv is set to null so a
            // second Dispose skips it.
            base.Dispose(disposing);
            if (gv != null)
                gv.Dispose();
            gv = null;
        }

		protected override void FrameChanged ()
		{
			// Existing layout parameters are reused. When there are none, the list fills its
			// parent.
			RelativeLayout.LayoutParams layoutParams = (RelativeLayout.LayoutParams)this.gv.LayoutParameters;
			if (layoutParams == null)
				layoutParams = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);
			layoutParams.AddRule (LayoutRules.CenterHorizontal);
			this.gv.LayoutParameters = layoutParams;
			this.gv.Invalidate ();
		}

		public override void InitalizeView ()
		{
			this.FrameChanged ();
			this.MainLayout.AddView (this.gv);
		}

		public void ReloadData ()
		{
            // Only adapters derived from BaseAdapter get NotifyDataSetChanged; other adapters just
            // get the redraw below.
            if(this.DataSource!=null && this.DataSource.GetType().IsSubclassOf(typeof(BaseAdapter))) 
			    ((BaseAdapter)this.DataSource).NotifyDataSetChanged ();
			
			// InvalidateViews rebuilds and redraws the visible rows.
			this.gv.InvalidateViews();
		}

		public override void SetOnTouchListener (EvdavanSwipeDetector detector)
		{
			this.gv.SetOnTouchListener (detector);
		}

		public void ScrollToTop ()
		{
			// Selects the first item after the list's header views, which scrolls to the top.
			this.gv.SetSelectionAfterHeaderView ();
		}

		/// <summary>
		/// For example, with 5 rows the last row (4) is selected, or row 3 when pre_last is true.
		/// With 1 row and pre_last set, nothing happens.
		/// </summary>
		public void ScrollToBottom (bool pre_last)
		{
            if (this.DataSource.Count == 0)
                return;
            if (pre_last)
            {
                if (this.DataSource.Count > 1)
                    gv.SetSelection(this.DataSource.Count - 2);
            }
            else
                gv.SetSelection(this.DataSource.Count - 1);
		}

		public int GetFirstVisibleRowIndex ()
		{
			return this.gv.FirstVisiblePosition;
        }

        public bool ScrollEnabled 
        {
            get { return gv.ScrollEnabled; }
            set { gv.ScrollEnabled = value; }
        }

        public void SetBackgroundImage(UIImage img)
        {
            this.BackgroundImage = img;
            // A null image leaves the current background in place.
            if (this.BackgroundImage != null)
                this.gv.SetBackgroundDrawable(new Android.Graphics.Drawables.BitmapDrawable(this.BackgroundImage.GetBitmap()));
        }

        public override void RemoveAllViews()
        {
            this.dataSource = null;
            
            // The adapter is disposed and detached before the base class removes the child views.
            if (this.gv != null && this.gv.Adapter != null)
            {
                ((System.IDisposable)this.gv.Adapter).Dispose();
                this.gv.Adapter = null;
            }

            base.RemoveAllViews();
        }



    }

    public class UITableViewCell : RelativeLayout
    {
        public System.Drawing.RectangleF frame;

        public UITableViewCell(Context ctx, System.Drawing.RectangleF frame) : base(ctx)
        {
            this.frame= frame;
        }

        public UITableViewCell(Context ctx) : base(ctx)
        {            
        }

        public System.Drawing.SizeF Bounds
        {
            get { return frame.Size; }
        }

        /// <summary>
        /// Walks the view tree depth-first: clears each background's callback, recurses into the
        /// children, and only then removes them. Exceptions are logged and swallowed.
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
            catch (System.Exception exc)
            {
                Utility.AddToTextLog("unbindDrawables type=" + (view != null ? view.GetType().ToString() : "view=null ") + " exception:" + exc.Message + "\n" + exc.StackTrace);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The tree is unbound only on an explicit Dispose, not on finalization.
            if (disposing)
            {
                unbindDrawables(this);
                this.RemoveAllViews();
            }
            base.Dispose(disposing);
        }

        public void AddSubview(UIView v)
        {
            this.AddView(v);
            // Reassigns the view's current frame now that it has a parent, so the Frame setter
            // runs again with the view attached.
            v.Frame = v.Frame;
            // InitalizeView runs last, after the view is in this cell.
            v.InitalizeView();
        }

    }


}
