/*
 * Wraps an Android WebView, created on the application context by each constructor except the JNI
 * one, inside a UIView. InitalizeView sizes and aligns the WebView through FrameChanged and then
 * adds it to MainLayout. LoadHtmlString and LoadRequest hand content to it, and Dispose releases
 * it and sets the field to null.
 */
using System;
using MonoCross;
using System.Drawing;
using Android.Webkit;
using Android.Widget;

namespace MeltaTor.Droid.UILib
{
	public class UIWebView : UIView
	{
		private WebView wv;

		public UIWebView (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		
		// ctor
		public UIWebView()
		{
			this.wv = new WebView(Android.App.Application.Context);
		}
		public UIWebView(RectangleF rect)
		{	
			this.wv = new WebView(Android.App.Application.Context);
			this.Frame = rect;
		}
		public UIWebView(UIImage img)
		{
			this.wv = new WebView(Android.App.Application.Context);
		}
		
		//---- useful wrapers ----
		public override void Invalidate()
		{
			// A null WebView occurs after Dispose or after the JNI constructor, so both redraws
			// are skipped.
			if(wv==null || MainLayout==null) return;
			base.Invalidate();
			MainLayout.Invalidate();
            wv.Invalidate();
		}
		protected override void Dispose (bool disposing)
		{
			base.Dispose(disposing);
			if(wv!=null) wv.Dispose();
			wv=null;
		}
		protected override void FrameChanged()
		{
			
			RelativeLayout.LayoutParams Params = (RelativeLayout.LayoutParams)wv.LayoutParameters;
			// Parameters of -1 mean match parent, so a WebView without layout parameters fills its
			// container.
			if(Params==null) Params = new RelativeLayout.LayoutParams(-1,-1);
			
			Params.AddRule(LayoutRules.CenterHorizontal);
			
		    switch(ContentMode)
			{
                case UIViewContentMode.Center: Params.AddRule(LayoutRules.CenterHorizontal); break;
				case UIViewContentMode.Left: Params.AddRule(LayoutRules.AlignLeft); break;
                case UIViewContentMode.Right: Params.AddRule(LayoutRules.AlignRight); break;
			}
			
			wv.LayoutParameters = Params;
			wv.Invalidate();
		}
		public override void InitalizeView()
		{
			FrameChanged();
			MainLayout.AddView(wv);
		}
		public override void SetOnTouchListener (EvdavanSwipeDetector detector)
		{ 
			wv.SetOnTouchListener(detector);
		}
		
		// html string & url target 
		public void LoadHtmlString(string html,object nil)
		{
			// The base URL makes relative references in the HTML resolve against the app's raw
			// resources.
			wv.LoadDataWithBaseURL("file:///android_res/raw/",html,"text/html","UTF-8",null);
		}
		public void LoadRequest(string url)
		{
			wv.LoadUrl(url);
		}
		
	}
}
