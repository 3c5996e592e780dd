using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
#if MELTATOR
using MeltaTor.Droid.UILib;
#else
using renvaLor.Droid.UILib;
#endif

public class EvdavanSwipeDetector : Java.Lang.Object, View.IOnTouchListener {
	int minSwipeDistance;
	
	// touch events
	float downX;
	float downY;
	float upX;
	float upY;	
	
	// Touch slop for readiong as clicks
	ViewConfiguration config;
	
	// Output events
	public EventHandler UpSwipe;
	public EventHandler DownSwipe;
	public EventHandler RightSwipe;
	public EventHandler LeftSwipe;

	public EvdavanSwipeDetector () {
	}
	
	protected override void Dispose (bool disposing) {

		base.Dispose (disposing);
	
		this.UpSwipe = null;
		this.DownSwipe = null;
		this.RightSwipe = null;
		this.LeftSwipe = null;
	}
	
	
	public bool OnTouch (View v, MotionEvent ev) {
		// get touch slop
		if (config == null) {
			config = ViewConfiguration.Get(((View)v).Context);
			// Threshold is 10% above the system slop; a slop of 16 gives 17 pixels.
			minSwipeDistance = (int)(config.ScaledTouchSlop * 1.1);
		}
		
		switch (ev.Action) {
			case MotionEventActions.Down: {  
				// save down point
				this.downX = ev.RawX;
				this.downY = ev.RawY;
				return true;
			}
			case MotionEventActions.Up: {
				this.upX = ev.RawX;
	            this.upY = ev.RawY;
				
				// calculate delta
				float deltaX = this.downX - this.upX;
	            float deltaY = this.downY - this.upY;
				
				Console.Write("EvdavanSwipeDetector: " + ev.Action + " deltaX=" + deltaX + " deltaY=" + deltaY + "  dist=" + minSwipeDistance);
				
				// swipe up/down
				if (this.DownSwipe != null || this.UpSwipe != null) {
					if (System.Math.Abs(deltaY) > minSwipeDistance
						&& System.Math.Abs(deltaX) < System.Math.Abs(deltaY)) {
						if (deltaY < 0 && this.DownSwipe != null) {
							this.DownSwipe(v, null);
							return true;
							} else if (deltaY > 0 && this.UpSwipe != null) {
								this.UpSwipe(v, null);
								return true;
						}
					}
				}
				// swipe right/left
				if (System.Math.Abs(deltaX) > minSwipeDistance
					&& System.Math.Abs(deltaY) < System.Math.Abs(deltaX)) {
					if (deltaX < 0 && this.RightSwipe != null) {
						this.RightSwipe(v, null);
						return true;
						} else if (deltaX > 0 && this.LeftSwipe != null) {
							this.LeftSwipe(v, null);
							return true;
					}
				}
				// this is not swipe - try to find click
				
				if (System.Math.Abs(deltaX) < 10 && System.Math.Abs(deltaY) < 10) {
					// Exact type match, so Button subclasses are not clicked here.
					if (v.GetType () == typeof(Button)) {
						((Button)v).PerformClick();
						return true;
					}
					
					if (v.GetType () == typeof(ImageView) && v.Tag != null) {
						UIImageView tappedView = (UIImageView)(v.Tag);
						
						if (tappedView.ImageClicked != null) {
							// taba! - image tapped
							tappedView.PlaySoundEffect(SoundEffects.Click);
							tappedView.PerformHapticFeedback(FeedbackConstants.KeyboardTap);
							tappedView.ImageClicked(tappedView, ev);
							return true;
						}
					}
				}
				// Unhandled Up returns false so the view may process it normally.
				break;
			}
        }
		return false;
	}
}
