/*
 * Wraps an Android WebView in the UIView layer. The constructors create the WebView, and
 * InitalizeView lays it out through FrameChanged and adds it to MainLayout. LoadHtmlString then
 * renders an HTML string in it. Invalidate and Dispose check for a missing WebView.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using System.Drawing;

namespace renvaLor.Droid.UILib
{
	public class UIWebView : UIView
	{
		WebView wv;

		public UIWebView (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{

		}

		public UIWebView(Context ctx) : base()
		{
			this.wv = new WebView(ctx);
		}

		public UIWebView(Context ctx, System.Drawing.RectangleF rect) : base()
		{
			this.wv = new WebView(ctx);
			this.Frame = rect;
		}

		public UIWebView(Context ctx, UIImage img) : base()
		{
			this.wv = new WebView(ctx);
		}

		public override void Invalidate ()
		{
			if (this.wv == null)
				return;
			
			// Both the WebView and MainLayout must exist; if either is null the call returns
			// without redrawing anything, the base view included.
			if (MainLayout == null)
				return;

			base.Invalidate ();
			this.MainLayout.Invalidate ();
			this.wv.Invalidate();
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			
			if (this.wv != null) {
				this.wv.Dispose();
			}
			wv = null;
		}

		protected override void FrameChanged ()
		{
			// Existing RelativeLayout params are reused; otherwise -1,-1 fills the parent.
			var layout = (RelativeLayout.LayoutParams)wv.LayoutParameters;
			
			if(layout == null) {
				layout = new RelativeLayout.LayoutParams(-1,-1);
			}
			
			layout.AddRule (LayoutRules.CenterHorizontal);

			switch(this.ContentMode){
				case UIViewContentMode.Center:
				layout.AddRule (LayoutRules.CenterHorizontal);
				break;
				case UIViewContentMode.Left:
				layout.AddRule (LayoutRules.AlignLeft);
				break;
				case UIViewContentMode.Right:
				layout.AddRule (LayoutRules.AlignRight);
				break;
			}
			
			wv.LayoutParameters = layout;
			wv.Invalidate ();
		}

		public override void InitalizeView ()
		{
			FrameChanged ();

			this.MainLayout.AddView (wv);
		}

		public override void SetOnTouchListener(EvdavanSwipeDetector detector)
		{
			wv.SetOnTouchListener (detector);
		}

		public void LoadHtmlString(string html, object nil)
		{	
			// The base URL points at the app's raw resources, so a relative reference in html such
			// as "logo.png" resolves to a file under res/raw. The history URL is left null.
			wv.LoadDataWithBaseURL("file:///android_res/raw/", html, "text/html", "UTF-8", null);
		}
	}
}
