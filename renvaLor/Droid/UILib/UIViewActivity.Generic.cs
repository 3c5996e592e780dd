/*
 * Generic base activity for full-screen views, with the same layout setup as the dialog base, but
 * it brings the nav bar to the front and keeps the content frame at full screen height. Navigate
 * hands a URL to MXContainer with this activity as the source. InvokeOnMainThread blocks the
 * calling thread until the action has run on the UI thread. Background threads in th and th1
 * survive OnStop and are aborted only in OnDestroy, after short pauses. Back presses and
 * destruction force full garbage collections.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MonoCross.Droid;
using MonoCross;
using System.Drawing;
using System.Reflection;
using renvaLor.Droid.Views;
using System.Threading;
using System.Timers;
using Android.Hardware;

using Xamarin.GoogleAnalyticsV2.Tracking;

namespace renvaLor.Droid.UILib
{
	public class UIViewActivity<T, C>	: MXEvdavanActivityView<T, C>
	{
        public UIView View;
        public UIView NavBar;
		
		protected Thread th;
		protected Thread th1;

		public Tracker tracker;


		public UIViewActivity() : base() { } 
		
		/// <summary>
		/// Constructor used by the Xamarin.Android runtime when it must wrap an existing Java
		/// object handle.
		/// </summary>
		public UIViewActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public void Navigate(string url) { MonoCross.Navigation.MXContainer.Navigate(this, url); }
				
		protected override void OnCreate(Bundle bundle)
		{
			RequestWindowFeature(WindowFeatures.NoTitle);
            
			base.OnCreate(bundle);
			SessionState.CurrentActivityName = this.GetType().Name;

			SetContentView(2130903081);
			
			RelativeLayout baseLayout = (RelativeLayout)FindViewById(2131034187);
			RelativeLayout navBarLayout = (RelativeLayout)FindViewById(2131034188);
			RelativeLayout mainLayout = (RelativeLayout)FindViewById(2131034189);
			mainLayout.SetBackgroundColor(Helper.NoisyBgBackColor);
			
			this.View = new UIView(mainLayout);
			RelativeLayout.LayoutParams bparams = new RelativeLayout.LayoutParams(-1, -1);
			bparams.SetMargins((int)UIView.ScreenXMargin, (int)UIView.ScreenYMargin, (int)UIView.ScreenXMargin, 0);
			baseLayout.LayoutParameters = bparams;
			
			MemberInfo memberInfo = this.GetType();
			object[] attributes = memberInfo.GetCustomAttributes(typeof(DoNotShowNavBar), false);
			if(attributes.Length == 0){
				this.NavBar = Helper.BuildNavBar(navBarLayout);
				navBarLayout.AddView(this.NavBar);
				this.View.OffsetY = -44;
				// Keeps the nav bar drawn above the main layout, whose frame below stays at the
				// full screen height instead of being shortened as in the dialog base.
				navBarLayout.BringToFront();
			}


			RelativeLayout.LayoutParams mlpparams = new RelativeLayout.LayoutParams(-1, -1);

			this.View.LayoutParameters = mlpparams;
			this.View.frame = new RectangleF(0, 0, UIView.ScreenW, UIView.ScreenH);
		}
		
		
		
		protected override void OnStart(){
			base.OnStart();
			
			tracker = GoogleAnalytics.GetInstance(this).GetTracker("UA-XXXXXXXX-X");
			this.tracker.SendView(this.GetType().Name);
		}



		
		public override void Render ()
		{
		}




		public void InvokeOnMainThread(Action run)
		{
			// The event is set inside the posted lambda after run returns, so WaitOne releases the
			// caller only once the UI thread has executed the action.
			AutoResetEvent remoteCommandDoneEvent = new AutoResetEvent(false);
				base.RunOnUiThread(() => { run.Invoke ();  remoteCommandDoneEvent.Set(); });
			remoteCommandDoneEvent.WaitOne();
		}


		protected override void OnStop ()
		{
			base.OnStop();
		}



		/// <summary>
		/// An alive th gets two 250 ms pauses before Abort and an alive th1 gets one, so this can
		/// hold the calling thread for up to 750 ms; exceptions from Abort are swallowed and leave
		/// the field set.
		/// </summary>
		private void KillThreads(){
			if (th != null) {
				if (th.IsAlive) {
					Thread.Sleep (250);
					try {
						Thread.Sleep(250);
						th.Abort ();
						th = null;
					} catch {
					}
				}
			}
			
			if(th1 != null){
				if (th1.IsAlive) {
					try {
						Thread.Sleep(250);
						th1.Abort ();
						th1 = null;
					} catch {
					}
				}
			}
		}




		public override void OnBackPressed ()
		{
			System.GC.Collect();

			try{
				base.OnBackPressed ();
				// Applies the transition animation pair to the finish that base.OnBackPressed
				// starts; exceptions from either call are ignored.
				OverridePendingTransition(2130968578, 2130968579);
			}
			catch{	}
		}

		public override void OnLowMemory ()
		{
			base.OnLowMemory ();
			Utility.AddToTextLog("LOW MEMORY DETETCED!!!!");
			Helper.RetireOldCacheItems(true, null);
		}




		protected override void OnDestroy()
		{
			// Threads are stopped before the base teardown and before the view tree is unbound.
			KillThreads();

			base.OnDestroy();
			
			unbindDrawables(FindViewById(2131034187));
			System.GC.Collect();
		}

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
				Utility.AddToTextLog( "unbindDrawables type=" + ((view != null)? view.GetType().ToString() : "view=null") + " exception:" + ex.Message + "\n" + ex.StackTrace);
			}
		}

	}
}
