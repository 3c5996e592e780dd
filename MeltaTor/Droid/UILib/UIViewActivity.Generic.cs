/*
 * Base activity for these screens: OnCreate loads the shared layout, wraps its "front" layout in a
 * UIView and adds the navigation bar unless the concrete class carries DoNotShowNavBar. OnStart
 * reports each screen view to Google Analytics under the class name. InvokeOnMainThread lets
 * worker threads kept in th and th1 run code on the UI thread and wait for it to finish. OnDestroy
 * aborts those threads, then walks the stage layout to detach drawables and empty its view groups.
 */
using System;
using MonoCross;
using MonoCross.Navigation;

using Android;
using Android.OS;
using Android.App;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;

using Java.IO;

using Android.Content;
using System.Drawing;
using Android.Graphics.Drawables;
using MeltaTor.Droid;
using MeltaTor;

using System.Threading;
using Android.Webkit;
using Android.Net;
using Java.Net;
using Xamarin.GoogleAnalyticsV2.Tracking;
using System.Reflection;

namespace MeltaTor.Droid.UILib
{
    public class UIViewActivity<T, C> : MonoCross.Droid.MXEvdavanActivityView<T, C>
	{
		public UIView View;
		public UIView NavBar;
		/// <summary>
		/// Worker threads started by subclasses; KillThreads aborts whichever is still alive when
		/// the activity is destroyed.
		/// </summary>
		protected Thread th;
		protected Thread th1;
		public Tracker tracker;

		protected override void OnCreate (Bundle bundle)
		{
            // Android accepts window features only before content is set, so this has to come
            // before SetContentView.
            this.RequestWindowFeature(WindowFeatures.NoTitle);
			base.OnCreate(bundle);			
	        SetContentView (Resource.Layout.UIViewActivityLayout);
			
			RelativeLayout tmpMainLayout = FindViewById<RelativeLayout>(Resource.Id.stage);
			
			RelativeLayout nav_layout = FindViewById<RelativeLayout>(Resource.Id.nav);
			RelativeLayout layout = FindViewById<RelativeLayout>(Resource.Id.front);
			layout.SetBackgroundColor(MeltaTor.Droid.Helper.NoisyBgBackColor);
			View = new UIView(layout);
			RelativeLayout.LayoutParams Params = new RelativeLayout.LayoutParams(-1,-1);
			// -1 is MATCH_PARENT; the stage is inset by the screen margins on the left, top and
			// right, with no bottom margin.
			Params.SetMargins((int)UIView.ScreenXMargin,(int)UIView.ScreenYMargin,(int)UIView.ScreenXMargin,0);
            tmpMainLayout.LayoutParameters = Params;
			
			// show the navigation barr				
			// get the meta data
			MemberInfo inf = this.GetType();
			// Passing false for inherit means only an attribute declared on the concrete subclass
			// hides the bar, not one on a base class.
			var attribs = inf.GetCustomAttributes(typeof(DoNotShowNavBar), false);
			// are we trying to show it
			if(attribs.Length==0)
			{
				NavBar = Helper.BuildNavBar(nav_layout);
				nav_layout.AddView(NavBar);
				// The content view gets OffsetY -44 only when a bar is built; screens without a
				// bar keep their offset.
				View.OffsetY = -44;
	           // Brought to front so the bar draws over the front layout it shares the stage with.
	           nav_layout.BringToFront();
			}
		
            RelativeLayout.LayoutParams ViewParams = new RelativeLayout.LayoutParams(-1,-1);
			View.LayoutParameters = ViewParams;
			View.frame = new RectangleF(0,0,UIView.ScreenW,UIView.ScreenH);
		}

        protected override void OnStart()
        {
            base.OnStart();
            // The tracker is fetched on every start, and the view name is the concrete type name,
            // such as "PhotoView".
            tracker = GoogleAnalytics.GetInstance(this).GetTracker(HttpSender.GoogleTrackingId);
            tracker.SendView(GetType().Name);
        }

		public override void Render ()
		{
		}
		
		/// <summary>
		/// Posts run to the UI thread and blocks the caller until it has run; when already on the
		/// UI thread, RunOnUiThread runs it at once, so the event is set before WaitOne.
		/// </summary>
		public void InvokeOnMainThread (Action run)
		{		
			AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);				
			RunOnUiThread(delegate()			                
			{			
				run();					
				remoteCommandDoneEvent.Set();
				
			});
			remoteCommandDoneEvent.WaitOne();		
		}                                              

        protected override void OnStop()
        {
            base.OnStop();
        }

		/// <summary>
		/// Each exception from Abort is swallowed; a field is set to null only after its Abort
		/// returns.
		/// </summary>
		private void KillThreads()
		{
			// remove destroy threads
			if(th!=null)
				if(th.IsAlive)
				{
					try {th.Abort();		th = null; } catch { }
				}
			if(th1!=null)
				if(th1.IsAlive)
				{
					try { th1.Abort();		th1 = null; } catch { }
				}
			
		}
		
        public override void OnBackPressed()
        {
            System.GC.Collect();
            try
            {
                base.OnBackPressed();
                // Runs after the base has left, so the push animation applies to that transition.
                OverridePendingTransition(Resource.Animation.left_right_push, Resource.Animation.left_right_push2);
            }
            catch
            {
                // If going back or the transition throws, the app is restarted rather than left in
                // that state.
                Helper.RestartApp();
            }
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            MeltaTor.Utility.AddToTextLog("LOW MEMORY DETETCED!!!!");
            // Besides logging, the cache helper is asked to retire its old items.
            Helper.RetireOldCacheItems(true, null);
        }
        protected override void OnDestroy()
        {
            // Threads are stopped first so none keeps working against views that are about to be
            // unbound.
            KillThreads();
            base.OnDestroy();
            unbindDrawables(FindViewById(Resource.Id.stage));
            System.GC.Collect();
        }

        /// <summary>
        /// Depth first: each view's background drawable is detached, its children are unbound, then
        /// the group is emptied; any exception is logged with the view type and stack trace and
        /// ends the walk of that subtree.
        /// </summary>
        private void unbindDrawables(Android.Views.View view)
        {
            if (view == null) return;
            try
            {
                if (view.Background != null)
                {
                    // With the callback cleared, the drawable no longer points back at the view.
                    view.Background.SetCallback(null);
                }
                if (typeof(ViewGroup).IsInstanceOfType(view))
                {
                    // Children are visited before RemoveAllViews, so ChildCount stays stable
                    // through the loop.
                    for (int i = 0; i < ((ViewGroup)view).ChildCount; i++)
                    {
                        this.unbindDrawables(((ViewGroup)view).GetChildAt(i));
                    }
                    ((ViewGroup)view).RemoveAllViews();
                }
            }
            catch (Exception e)
            {
                MeltaTor.Utility.AddToTextLog("unbindDrawables type=" + (view != null ? view.GetType().ToString() : "view=null") +
                    " exception:" + e.Message + "\n" + e.StackTrace);
            }
        }

	}
}
