/*
 * Base activity for dialog-style screens. On create it hides the title bar, loads a fixed layout
 * and wraps its main area in a UIView. It adds a nav bar unless the concrete type carries
 * DoNotShowNavBar. Each start sends Google Analytics a screen view named after the activity type.
 * Subclasses may run background work on th and th1; OnStop aborts whichever is still alive, and
 * OnDestroy detaches drawables from the view tree before forcing a generation-0 collection.
 */
using System;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MonoCross.Droid;
using System.Reflection;
using MonoCross;
using System.Drawing;
using renvaLor.Droid.Views;
using Android.Hardware;
using Xamarin.GoogleAnalyticsV2.Tracking;

namespace renvaLor.Droid.UILib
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
			// Must come before base.OnCreate and SetContentView, because Android rejects window
			// feature requests once content has been added.
			RequestWindowFeature(WindowFeatures.NoTitle);
            
			base.OnCreate(bundle);
			SessionState.CurrentActivityName = this.GetType().Name;

			SetContentView(2130903082);

			RelativeLayout baseLayout = (RelativeLayout)FindViewById(2131034191);
			RelativeLayout navBarLayout = (RelativeLayout)FindViewById(2131034192);
			RelativeLayout mainLayout = (RelativeLayout)FindViewById(2131034193);
			mainLayout.SetBackgroundColor(Helper.NoisyBgBackColor);

			this.View = new UIView(mainLayout);
			// -1 is MATCH_PARENT for width and height; the base layout is inset by the screen
			// margins on the left, top and right, but not at the bottom.
			RelativeLayout.LayoutParams bparams = new RelativeLayout.LayoutParams(-1, -1);
			bparams.SetMargins((int)UIView.ScreenXMargin, (int)UIView.ScreenYMargin, (int)UIView.ScreenXMargin, 0);
			baseLayout.LayoutParameters = bparams;

			MemberInfo memberInfo = this.GetType();
			// inherit is false, so only an attribute placed on the concrete type hides the nav
			// bar; one on a base class does not.
			object[] attributes = memberInfo.GetCustomAttributes(typeof(DoNotShowNavBar), false);
			if(attributes.Length == 0){
				this.NavBar = Helper.BuildNavBar(navBarLayout);
				navBarLayout.AddView(this.NavBar);
				this.View.OffsetY = -44;

			}



			RelativeLayout.LayoutParams mlpparams = new RelativeLayout.LayoutParams(-1, -1);

			this.View.LayoutParameters = mlpparams;
			// With a nav bar the frame is 44 shorter than the screen, e.g. ScreenH 480 gives 436;
			// without one it keeps the full height.
			this.View.frame = new RectangleF(0, 0, UIView.ScreenW, UIView.ScreenH + ((this.NavBar == null)?0:-44));
		}



		protected override void OnStart(){
			base.OnStart();
						
			tracker = GoogleAnalytics.GetInstance(this).GetTracker("UA-XXXXXXXX-X");
			this.tracker.SendView(this.GetType().Name);
		}
		
		public override void Render ()
		{
		}

		protected override void OnStop ()
		{
			base.OnStop();
			// A thread is set to null only if it is still alive and Abort does not throw; a thread
			// that has already finished keeps its reference.
			if (th != null) {
				if (th.IsAlive) {
					try {
						th.Abort();
						th = null;
					} catch {
					}
				}
			}
			
			if(th1 != null){
				if (th1.IsAlive) {
					try {
						th1.Abort ();
						th1 = null;
					} catch {
					}
				}
			}
		}




		/// <summary>
		/// Posts run to the UI thread and returns at once, so callers cannot assume the action has
		/// already run.
		/// </summary>
		public void InvokeOnMainThread(Action run)
		{
			base.RunOnUiThread(run);
		}




		public override void OnLowMemory ()
		{
			base.OnLowMemory ();
			Utility.AddToTextLog("LOW MEMORY DETETCED!!!!");
			Helper.RetireOldCacheItems(true, null);
		}





		protected override void OnDestroy()
		{
			base.OnDestroy();

			unbindDrawables(FindViewById(2131034187));
			System.GC.Collect(0);
		}

		/// <summary>
		/// Walks the tree depth first: it clears each background's callback and handles children
		/// before RemoveAllViews detaches them; any exception is logged with the failing view's
		/// type rather than rethrown.
		/// </summary>
		private void unbindDrawables(View view) {
			if (view == null)
				return;

			try {
				if (view.Background != null) {
					view.Background.SetCallback(null);
				}
				if ( typeof(ViewGroup).IsInstanceOfType(view) ) {
					for ( int i = 0; i < ((ViewGroup) view).ChildCount; i++ ) {
						unbindDrawables(((ViewGroup) view).GetChildAt(i));
					}
					((ViewGroup) view).RemoveAllViews();
				}
			} catch (Exception ex) {
				Utility.AddToTextLog( "unbindDrawables type=" + ((view != null)? view.GetType().ToString() : "view=null " ) + " exception:" + ex.Message + "\n" + ex.StackTrace);
			}
		}	
				
	}
}
