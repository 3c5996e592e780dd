/*
 * Wraps an indeterminate Android ProgressBar in a UIView so shared layout code can show a busy
 * spinner. The constructors create the bar, InitalizeView lays it out through FrameChanged and
 * adds it as a child, and Start/StopAnimating change only the view's visibility.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Drawing;
using System;

namespace renvaLor.Droid.UILib
{
    public class UIActivityIndicatorView: UIView
    {        
		ProgressBar pb;
		/// <summary>
		/// Runtime-handle constructor; it creates no ProgressBar.
		/// </summary>
		public UIActivityIndicatorView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
		
		public UIActivityIndicatorView ()
		{
			pb = new ProgressBar(Application.Context);
			pb.Indeterminate = true;
			pb.KeepScreenOn = true;
		}
		
		public UIActivityIndicatorView(RectangleF rect)
		{
			pb = new ProgressBar(Application.Context);
			pb.Indeterminate = true;
			pb.KeepScreenOn = true;
			this.Frame = rect;
		}

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (pb != null)
                pb.Dispose();
            // Cleared after disposal so a second Dispose call skips the bar.
            pb = null;
        }
		
		protected override void FrameChanged ()
		{
			RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams)pb.LayoutParameters;
            
			// A bar not yet attached has no layout params; the fallback fills the parent, since -1
			// is MATCH_PARENT.
			if (lp == null) {
				lp = new RelativeLayout.LayoutParams(-1,-1);
			}
			
			// Added before the switch, so the Left and Right cases end up combined with horizontal
			// centering.
			lp.AddRule(LayoutRules.CenterHorizontal);
			switch (ContentMode)
            {
            	case UIViewContentMode.Center:
					lp.AddRule(LayoutRules.CenterHorizontal);
                	break;
            	case UIViewContentMode.Left:
                	lp.AddRule(LayoutRules.AlignLeft);
                	break;
            	case UIViewContentMode.Right:
            		lp.AddRule(LayoutRules.AlignRight);
                	break;
            }
			
			pb.LayoutParameters = lp;
			pb.Invalidate();
		}
		
		public override void InitalizeView ()
		{
			FrameChanged ();
			AddView(pb);
		}
        		
		public void StopAnimating()
        {
			Hidden = true;
        }
		
		public void StartAnimating()
        {
			Hidden = false;

			// Raised above its siblings so content added later does not cover the spinner.
			this.BringToFront();
        }
    }
}
