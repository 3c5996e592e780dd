/*
 * Base activity for the app's screens. It inflates the shared page layout and wraps its host
 * RelativeLayout in a UIView that subclasses fill. It adds a nav bar unless the concrete activity
 * type carries DoNotShowNavBar. It also runs work on the UI thread and plays a slide animation on
 * back navigation, restarting the app if that fails.
 */
using System;
using System.Drawing;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Runtime;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using System.Reflection;
using renvaLor.Droid.Views;

namespace renvaLor.Droid.UILib
{
	
	public class UIViewActivity : Activity
	{
		public UIView View = null;
		public UIView NavBar = null;

		public UIViewActivity (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			
		}

		public UIViewActivity () : base()
		{
		}
		
		protected override void OnCreate (Bundle bundle)
		{
			// Window features must be requested before SetContentView adds content, so this comes
			// first.
			this.RequestWindowFeature (WindowFeatures.NoTitle);
			
			base.OnCreate (bundle);

			SessionState.CurrentActivityName = this.GetType().Name;

			SetContentView(Resource.Layout.PageLayout);
			
			var mainview = (RelativeLayout)FindViewById (Resource.Id.mainview);
			var navbar = (RelativeLayout)FindViewById (Resource.Id.NavBarView);
			var mainhost = (RelativeLayout)FindViewById (Resource.Id.MainViewHost);
			
			mainhost.SetBackgroundColor(Helper.NoisyBgBackColor);
			
			View = new UIView(mainhost);
			
			mainview.SetPadding((int)UIView.ScreenXMargin, (int)UIView.ScreenYMargin, 0, 0);
			var mainparams = new RelativeLayout.LayoutParams(-1, -1);
			mainparams.SetMargins((int)UIView.ScreenXMargin, (int)UIView.ScreenYMargin, (int)UIView.ScreenXMargin, 0);
			mainview.LayoutParameters = mainparams;
			
			MemberInfo info = this.GetType();
			// inherit is false, so only an attribute on the concrete subclass itself hides the nav
			// bar; one on an intermediate base class is ignored.
			object[] attributes = info.GetCustomAttributes(typeof(DoNotShowNavBar), false);
			
			if (attributes.Length == 0) {
				NavBar = Helper.BuildNavBar(navbar);
				
				navbar.AddView(NavBar);
				
				// OffsetY is set to -44 only when the nav bar is built.
				View.OffsetY = -44f;
			}  
			
			var mvparams = new RelativeLayout.LayoutParams(-1, -1);
			View.LayoutParameters = mvparams;
			
			View.frame = new RectangleF(0, 0, UIView.ScreenW, UIView.ScreenH);
		}

		public void InvokeOnMainThread(Action run)
		{
			this.RunOnUiThread(run);
		}

		public override void OnBackPressed ()
		{
			try {
				base.OnBackPressed ();
				// The transition is applied after base.OnBackPressed has handled the back step;
				// any exception in either leads to an app restart through Helper.
				OverridePendingTransition(Resource.Animation.push_left_in, Resource.Animation.push_left_out);
			} catch { 
				Helper.RestartApp("UIView.OnBackPressed");
			}
		}
	} 
}
