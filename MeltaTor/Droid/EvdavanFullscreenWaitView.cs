using System.Drawing;
using Android.Views;
#if MELTATOR
using MeltaTor.Droid.UILib;

namespace MeltaTor.Droid {
#else
using renvaLor.Droid.UILib;

namespace renvaLor.Droid {
#endif
	public class EvdavanFullscreenWaitView : UIView, View.IOnTouchListener, View.IOnClickListener {
		UIImageView background;
		UIActivityIndicatorView spinner;
		
		public EvdavanFullscreenWaitView () {
			this.Frame = new RectangleF (0, 0, UIView.ScreenW, UIView.ScreenH);
			// High Z position keeps the overlay drawn above sibling views while it is shown.
			this.Layer.ZPosition = 2000;
			
			background = new UIImageView (new RectangleF (0, 0, Frame.Width, Frame.Height));
			background.ContentMode = UIViewContentMode.ScaleToFill;
			background.Image = UIImage.FromFile ("Images/wait_base.png");
			AddSubview (background);
			
			// Spinner is 30x30, centred horizontally and set 15 points above vertical centre; on a
			// 320x480 screen it sits at (145, 210).
			spinner = new UIActivityIndicatorView (new RectangleF ((Frame.Width - 30) / 2, (Frame.Height - 60) / 2, 30, 30));
			AddSubview (spinner);
			
			this.UserInteractionEnabled = true;
			this.Hidden = true;
			background.UserInteractionEnabled = true;
			
			this.SetOnTouchListener (this);
			this.SetOnClickListener (this);
			
		}
		
		// on touch and on click - empty
		public bool OnTouch (View v, MotionEvent e) {
			// Consuming every touch is what blocks taps reaching views underneath.
			return true;
		}
		public void OnClick (View v) {
		}
		
		public void StopAnimating () {
			spinner.StopAnimating ();
		}
		
		public void StartAnimating () {
			spinner.StartAnimating ();
			// Brought to front on each start so views added after it stay covered.
			this.BringToFront();
		}
	}
}
