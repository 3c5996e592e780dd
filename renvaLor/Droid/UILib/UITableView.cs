/*
 * Adapts a pull-to-refresh Android list to the UIView model used by table-style code. The list is
 * created in the constructors and attached to MainLayout by InitalizeView. Assigning DataSource
 * hands the adapter straight to the list. ReloadData refreshes the rows and, after layout,
 * switches scrolling off when every row fits and back on later. The flag scrollDisabledByReload
 * makes sure reload only undoes its own change, and any explicit ScrollEnabled assignment clears
 * it. RemoveAllViews and Dispose detach and release the list and its adapter.
 */
using System;
using System.Drawing;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace renvaLor.Droid.UILib
{
	public class UITableView : UIView
	{
		/// <summary>
		/// Is null when the JNI constructor was used, and again after Dispose.
		/// </summary>
		public PullToRefreshListView gv;
		private object dataSource;
		private bool scrollDisabledByReload;

        /// <summary>
        /// The getter casts the stored object, and the setter keeps the field and the list adapter
        /// in step.
        /// </summary>
        public IListAdapter DataSource { get { return (IListAdapter)dataSource; }  set { dataSource = value; gv.Adapter = value; } }
		public PullToRefreshListView.OnRefreshListener OnRefresh
		{
			set { gv.SetOnRefreshListener(value); }
		}
		public void OnRefreshComplete()
		{
			gv.onRefreshComplete(false);
		}
		public void OnRefreshComplete(bool keepScroll)
		{
			gv.onRefreshComplete(keepScroll);
		}

		/// <summary>
		/// This constructor does not create gv.
		/// </summary>
		public UITableView (nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		public UITableView()
		{
			// No separators are drawn between rows, headers or footers. In Normal transcript mode
			// the list follows new rows only when already scrolled to the end.
			gv = new PullToRefreshListView(Android.App.Application.Context);
			gv.DividerHeight = 0;
			gv.SetFooterDividersEnabled(false);
			gv.SetHeaderDividersEnabled(false);
			gv.TranscriptMode = TranscriptMode.Normal;
			gv.CacheColorHint = UIColor.Clear;
		}
		public UITableView(System.Drawing.RectangleF rect)
		{
			gv = new PullToRefreshListView(Android.App.Application.Context);
			Frame = rect;
			gv.DividerHeight = 0;
			gv.SetFooterDividersEnabled(false);
			gv.SetHeaderDividersEnabled(false);
			gv.TranscriptMode = TranscriptMode.Normal;
			gv.CacheColorHint = UIColor.Clear;
		}

        /// <summary>
        /// After this, gv is null, so no other member may be called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (gv != null)
            {
                gv.Dispose();
            }
            gv = null;
        }

		
		protected override void FrameChanged ()
		{
			// Reuses the list's existing RelativeLayout parameters when present. Otherwise it
			// starts from fill-parent in both directions, then pins the list to the top.
			RelativeLayout.LayoutParams paramsV1 = (RelativeLayout.LayoutParams)gv.LayoutParameters;
			if (paramsV1==null){
				paramsV1 = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.FillParent, RelativeLayout.LayoutParams.FillParent);
			}
			paramsV1.AddRule(LayoutRules.AlignParentTop);
			gv.LayoutParameters = paramsV1;
			gv.Invalidate();
		}
		
		public override void InitalizeView ()
		{
			// Gives gv its layout parameters before it is added.
			FrameChanged();
			MainLayout.AddView(gv);
		}

		public void ReloadData(){
			// Only adapters derived from BaseAdapter are notified; other adapters just get their
			// views redrawn.
			if (DataSource !=null && DataSource.GetType().IsSubclassOf(typeof(BaseAdapter))){
				((BaseAdapter)DataSource).NotifyDataSetChanged();
			}
            //http://stackoverflow.com/questions/6609541/updating-a-listview-resets-scroll-position-but-only-on-jb-android-device
            gv.InvalidateViews();
            // Runs after the list lays out. When the last row is already visible, scrolling is
            // switched off; a later ReloadData switches it back on once rows no longer fit.
            gv.Post(() =>
                {
                    // Example: with 10 rows and LastVisiblePosition 9, every row fits and
                    // scrolling turns off.
                    if(gv.Adapter.Count - 1 == gv.LastVisiblePosition)
                    {
                        // The flag is set only if scrolling was on, so a list the caller turned
                        // off stays off after later reloads.
                        if (this.ScrollEnabled)
                        {
                            scrollDisabledByReload = true;
                        }
                        gv.ScrollEnabled = false;
                    }
                    else if (scrollDisabledByReload)
                    {
                        scrollDisabledByReload = false;
                        gv.ScrollEnabled = true;
                    }
                });
		}
		
		public override void SetOnTouchListener (EvdavanSwipeDetector detector)
		{
			gv.SetOnTouchListener(detector);
		}

        public void ScrollToTop()
        {
            gv.SetSelectionAfterHeaderView();
        }

        /// <summary>
        /// With pre_last, the second-to-last row goes to the top and a single-row list is left as
        /// is. Example: Count 5 selects row 3, otherwise row 4.
        /// </summary>
        public void ScrollToBottom(bool pre_last)
        {
            if (DataSource.Count == 0)
            {
                return;
            }
            if (pre_last)
            {
                if (DataSource.Count > 1)
                {
                    gv.SetSelectionFromTop(DataSource.Count-2, 0);
                }
            }
            else
            {
                gv.SetSelectionFromTop(DataSource.Count-1, 0);
            }
        }

        public int GetFirstVisibleRowIndex()
        {
            return gv.FirstVisiblePosition;
        }

        public bool ScrollEnabled
        {
            get { return gv.ScrollEnabled; }
            // Clearing the flag stops a later ReloadData from overriding the caller's choice.
            set { scrollDisabledByReload = false; gv.ScrollEnabled = value; }
        }

        public UIImage BackgroundImage;

        public void SetBackgroundImage(UIImage img)
        {
            BackgroundImage = img;
            // A null image is stored but leaves the current background in place.
            if (BackgroundImage != null)
            {
                gv.SetBackgroundDrawable(new Android.Graphics.Drawables.BitmapDrawable(BackgroundImage.GetBitmap()));
            }
            
        }

        public override void RemoveAllViews()
        {
			// remove datasource to avoid system holding all rows, passing Dispose does not seem to help
			dataSource = null;
			// The adapter is disposed and unhooked before the base removes the child views.
			if (gv != null && gv.Adapter != null) {
				gv.Adapter.Dispose ();
				gv.Adapter = null;
			}
			
			base.RemoveAllViews ();
        }


    }
}
