/*
 * Base Activity that builds a shared screen layout from Resource.Layout.UIViewActivity: an outer
 * frame, an optional nav bar, and a content UIView filling the screen. It also reports each screen
 * start to Google Analytics. Subclasses must call base.OnCreate before touching View or NavBar.
 * NavBar stays null when the concrete class carries DoNotShowNavBar.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using System.Drawing;
using Android.Widget;

namespace MeltaTor.Droid.UILib
{
    public class UIViewActivity : Activity
    {

        public UIView View;
        public UIView NavBar;

        public Xamarin.GoogleAnalyticsV2.Tracking.Tracker tracker;



        protected override void OnCreate (Bundle bundle)
        {
            // Window features must be requested before SetContentView adds content, so this call
            // stays first.
            RequestWindowFeature (WindowFeatures.NoTitle);
            base.OnCreate (bundle);


            SetContentView (Resource.Layout.UIViewActivity);

            RelativeLayout f = (RelativeLayout)this.FindViewById (Resource.Id.FrameRelativeLayout);
            RelativeLayout nbg = (RelativeLayout)this.FindViewById (Resource.Id.NavbarRelativeLayout);
            RelativeLayout vg = (RelativeLayout)this.FindViewById (Resource.Id.ViewRelativeLayout);
            vg.SetBackgroundColor (Helper.NoisyBgBackColor);

            View = new UIView (vg);
            f.SetPadding ((int)UIView.ScreenXMargin, (int)UIView.ScreenYMargin, 0, 0);

            RelativeLayout.LayoutParams lp0 = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.FillParent,
                                                  ViewGroup.LayoutParams.FillParent);
            lp0.SetMargins ((int)UIView.ScreenXMargin, (int)UIView.ScreenYMargin,
                (int)UIView.ScreenXMargin, 0);
            f.LayoutParameters = lp0;


            System.Reflection.MemberInfo info = this.GetType ();
            // The false argument means only an attribute placed directly on the concrete subclass
            // hides the nav bar; one inherited from a base class does not.
            object[] attributes = info.GetCustomAttributes (typeof(DoNotShowNavBar), false);
            if (attributes.Length == 0) {
                NavBar = Helper.BuildNavBar (nbg);

                nbg.AddView (NavBar);

                View.OffsetY = -44;
            }


            RelativeLayout.LayoutParams lp1 = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.FillParent,
                                                  ViewGroup.LayoutParams.FillParent);
            View.LayoutParameters = lp1;
            View.frame = new RectangleF (0, 0, UIView.ScreenW, UIView.ScreenH);
        }

        protected override void OnStart ()
        {
            base.OnStart ();
            // The tracker is created here rather than in OnCreate, so it is null until the first
            // OnStart. Each start sends a view named after the concrete type, for example
            // "ChallengesView".
            tracker = Xamarin.GoogleAnalyticsV2.Tracking.GoogleAnalytics
                .GetInstance (this).GetTracker (HttpSender.GoogleTrackingId);


            tracker.SendView (this.GetType ().Name);

        }

        /// <summary>
        /// Lets worker threads post UI updates; the action is queued to run on the UI thread.
        /// </summary>
        public void InvokeOnMainThread (Action run)
        {
            this.RunOnUiThread (run);
        }

        public override void OnBackPressed ()
        {
            // If the back navigation or the transition throws, the exception is not passed on and
            // the app is restarted instead.
            try {
                base.OnBackPressed ();
                OverridePendingTransition (Resource.Animation.HoldAnimation, Resource.Animation.FadeAnimation);
            } catch {
                Helper.RestartApp ();

            }
        }
    }
}
