/*
 * Builds a dialog activity screen. The base OnCreate checks login, binds the model and controller,
 * and calls Render. After that, this class inflates its layout, wraps one RelativeLayout in a
 * UIView, and adds a navigation bar unless the concrete class carries DoNotShowNavBar. OnStart
 * reports the class name as a screen view to the tracker. Subclasses may keep background work in
 * th and th1, which OnStop aborts if still alive. OnDestroy walks the content layout, detaching
 * drawable callbacks and removing child views.
 */
using System;
using System.Drawing;
using System.Threading;
using Android.OS;
using Android.Views;
using Android.Widget;
using MonoCross.Droid;
using Xamarin.GoogleAnalyticsV2.Tracking;

namespace MeltaTor.Droid.UILib
{
    public class UIDialogViewActivity<T, C> : MXEvdavanDialogActivityView<T, C>
    {
        public UIView View;
        public UIView NavBar;
        public Thread th;
        public Thread th1;
        public Tracker tracker;

        protected override void OnCreate(Bundle bundle)
        {
            // Android accepts window features only before content is added, so the title bar is
            // removed before base.OnCreate and SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);
            // The base calls Render here, before View and NavBar are assigned below, so Render
            // overrides cannot use them.
            base.OnCreate(bundle);
            SetContentView(2130903082);

            RelativeLayout contentLayout = (RelativeLayout)FindViewById(2131034191);
            RelativeLayout navBarLayout = (RelativeLayout)FindViewById(2131034192);
            RelativeLayout viewLayout = (RelativeLayout)FindViewById(2131034193);
            viewLayout.SetBackgroundColor(Helper.NoisyBgBackColor);
            View = new UIView(viewLayout);

            RelativeLayout.LayoutParams contentParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Margins are applied on the left, top and right only, with bottom 0.
            contentParams.SetMargins((int)UIView.ScreenXMargin, (int)UIView.ScreenYMargin, (int)UIView.ScreenXMargin, 0);
            contentLayout.LayoutParameters = contentParams;

            // Passing false means only attributes declared on the concrete class count, not ones
            // inherited from a base class.
            object[] attributes = GetType().GetCustomAttributes(typeof(DoNotShowNavBar), false);
            if (attributes.Length == 0)
            {
                NavBar = Helper.BuildNavBar(navBarLayout);
                navBarLayout.AddView(NavBar);
                View.OffsetY = -44f;
            }

            RelativeLayout.LayoutParams viewParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            View.LayoutParameters = viewParams;
            // With a nav bar the height loses 44. For example, ScreenH 480 gives 436, matching the
            // -44 OffsetY above.
            View.frame = new RectangleF(0f, 0f, UIView.ScreenW, UIView.ScreenH + (NavBar == null ? 0 : -44));
        }

        protected override void OnStart()
        {
            base.OnStart();
            tracker = GoogleAnalytics.GetInstance(this).GetTracker(HttpSender.GoogleTrackingId);
            tracker.SendView(GetType().Name);
        }

        public override void Render()
        {
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Abort failures are swallowed. The field is cleared only when Abort returns normally.
            if (th != null && th.IsAlive)
            {
                try
                {
                    th.Abort();
                    th = null;
                }
                catch
                {
                }
            }
            if (th1 != null && th1.IsAlive)
            {
                try
                {
                    th1.Abort();
                    th1 = null;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Worker threads use this to run UI work, such as dismissing dialogs, on the UI thread.
        /// </summary>
        public void InvokeOnMainThread(Action run)
        {
            RunOnUiThread(run);
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            Utility.AddToTextLog("LOW MEMORY DETETCED!!!!");
            Helper.RetireOldCacheItems(true, null);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            unbindDrawables(FindViewById(2131034191));
            // Collects generation 0 only.
            GC.Collect(0);
        }

        /// <summary>
        /// Works depth first, unbinding each child before the group's RemoveAllViews. Any exception
        /// is logged with the view's type and stops the walk at that level.
        /// </summary>
        private void unbindDrawables(Android.Views.View view)
        {
            try
            {
                if (view.Background != null)
                    view.Background.SetCallback(null);
                if (view is ViewGroup)
                {
                    ViewGroup group = (ViewGroup)view;
                    for (int i = 0; i < group.ChildCount; i++)
                        unbindDrawables(group.GetChildAt(i));
                    group.RemoveAllViews();
                }
            }
            catch (Exception ex)
            {
                Utility.AddToTextLog("unbindDrawables type=" + (view != null ? view.GetType().ToString() : "view=null ") + " exception:" + ex.Message + "\n" + ex.StackTrace);
            }
        }
    }
}
