/*
 * Wraps an Android Button in a UIView so it can be positioned through Frame and styled with
 * per-state colors, background images and a title. The constructor creates the Button, tags it
 * with this wrapper and forwards its clicks to TouchUpInside. The Button is attached only when
 * InitalizeView runs, which AddSubview calls after the frame is applied. Per-state colors and
 * images are kept in fields and pushed to the Button by RefreshColors, SetBackgroundImage and the
 * Enabled setter, so toggling Enabled switches between the normal and disabled look.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.Res;
using System.Drawing;

namespace renvaLor.Droid.UILib
{
	public class UIButton: UIView
	{
		/// <summary>
		/// The wrapped Android widget. Its Tag points back to this wrapper, and it becomes null
		/// after Dispose.
		/// </summary>
		public Button button;
		/// <summary>
		/// Stored by the Font setter and applied only in InitalizeView, so a font assigned after
		/// the button is added is not pushed to the widget.
		/// </summary>
		private UIFont font;
		/// <summary>
		/// The highlighted color defaults to the filter-button selected color and the disabled
		/// color to mid grey. TitleColor keeps its default value until set.
		/// </summary>
		public Android.Graphics.Color TitleColor, TitleColorHighlighted = Helper.FilterButtonSelectedTextColor, TitleColorDisabled = UIColor.FromRGB(128,128,128), TitleShadowColor;
		public UIImage BackgroundImage, BackgroundImageDisabled, BackgroundImageHighlighted;
		public string Title;

		public UIButton (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer):base(javaReference, transfer)
		{
		}
		
		/// <summary>
		/// The base UIView() constructor runs first and sets ContentMode while MainLayout is still
		/// null, so the overridden FrameChanged, which needs button, is not reached before button
		/// exists.
		/// </summary>
		public UIButton ()
		{
			button = new Button(Android.App.Application.Context);
			button.Tag = this;
			button.Click += new EventHandler(button_Click);
			// The Enabled setter acts only when the value differs from button.Enabled. On a new
			// Button that is already enabled, this applies no colors or images.
			this.Enabled = true;
			
		}
		
		public UIButton(System.Drawing.RectangleF rect){
			button = new Button(Android.App.Application.Context);
			button.Click += this.button_Click;
			button.Tag = this;
			// Assigning Frame calls FrameChanged, which uses button, so button must be created
			// before this line.
			this.Frame = rect;
			this.Enabled = true;
		}
		
		/// <summary>
		/// type is not consulted; every call returns a plain button.
		/// </summary>
		public static UIButton FromType(UIButtonType type){
			return new UIButton();
		}

		/**
		 * <summary>Destroys a button</summary>
		 * <param name="disposing">bool</param>
		 */
		protected override void Dispose (bool disposing)
		{
			// button is nulled after the first call, so a second Dispose skips this block and goes
			// straight to the base cleanup.
			if(button != null){
				try{
					BackgroundImage = null;
					button.Dispose();
					button = null;
				}
				catch{
					
				}
				
			}
			base.Dispose (disposing);
		}
		
		public UIFont Font{
			set{
				font = value;
			}
		}
		
		public void SetTitleColor(Android.Graphics.Color color, UIControlState state)
		{
			// Only these three states store a color. Any other state just triggers the refresh.
			switch(state){
			case UIControlState.Normal:
				TitleColor = color;
				break;
			case UIControlState.Highlighted:
				TitleColorHighlighted = color;
				break;
			case UIControlState.Disabled:
				TitleColorDisabled = color;
				break;
			}
			RefreshColors();
		}
		
		void RefreshColors(){
			// ColorStateList uses the first entry whose states match, so the empty default set
			// must stay last. Focused shows TitleColor, while pressed or selected (Highlighted)
			// shows TitleColorHighlighted. The disabled color is not in this list; the Enabled
			// setter applies it separately.
			int[][] states = new int[][] {
				    new int[] { Android.Resource.Attribute.StateFocused}, // focused
				    new int[] { Android.Resource.Attribute.StatePressed},  // pressed
				    new int[] { Android.Resource.Attribute.StateSelected},  // selected
				    new int[] { }  // default
				};
			int[] colors = new int[] {
			        TitleColor,
			        TitleColorHighlighted,
					TitleColorHighlighted,
			        TitleColor
			    };
			ColorStateList myList = new ColorStateList(states, colors);
			button.SetTextColor(myList);
			
		}
		
		public void SetTitleShadowColor(Android.Graphics.Color color, UIControlState state)
		{
			// The state argument is ignored: one shadow color covers all states.
			TitleShadowColor = color;
		}
		
		public void SetBackgroundImage(UIImage img, UIControlState state)
		{
			switch(state){
			case UIControlState.Normal:
				BackgroundImage = img;
				break;
			case UIControlState.Disabled:
				BackgroundImageDisabled = img;
				break;
			case UIControlState.Highlighted:
				BackgroundImageHighlighted = img;
				break;
			}
			
			// An image is pushed to the Button only when its state matches the current enabled
			// status. A highlighted image, or one for the inactive state, is only stored.
			if(this.Enabled && state == UIControlState.Normal){
				if(BackgroundImage != null){
					var d = new BitmapDrawable(BackgroundImage.GetBitmap());
					if(d != null)
						button.SetBackgroundDrawable(d);
				}
			}
			
			if(!this.Enabled && state == UIControlState.Disabled && BackgroundImageDisabled != null){
				var d = new BitmapDrawable(BackgroundImageDisabled.GetBitmap());
				if(d != null)
					button.SetBackgroundDrawable(d);
			}
			
			
		}
		
		public SizeF TitleShadowOffset {get;set;}
		
		public UIEdgeInsets TitleEdgeInsets{
			get;set;
		}
		
		public void SetTitle(string title, UIControlState state)
		{
			// state is ignored, so one title covers all states. After Dispose the title is only
			// stored.
			Title = title;
			if(button != null){
				button.Text = Title;
				button.Invalidate();
			}
		}
		
		/**
		 * <summary>Checks whether a button is enabled or not</summary>
		 * <returns><c>bool</c></returns>
		 */
		public override bool Enabled{
			get{
				if(button == null)
					return false;
			return button.Enabled;
			}
			set{
				if(button != null && value != button.Enabled){
					// Enabling rebuilds the color list, which disabling had replaced with a single
					// color, and restores the normal image. Disabling applies the grey text and
					// the disabled image. If the matching image is null, the current background
					// stays.
					if(value){
						RefreshColors();
						if(BackgroundImage != null){
							button.SetBackgroundDrawable(new BitmapDrawable(BackgroundImage.GetBitmap()));
						}
					}else{
						button.SetTextColor(TitleColorDisabled);
						if(BackgroundImageDisabled != null){
							button.SetBackgroundDrawable(new BitmapDrawable(BackgroundImageDisabled.GetBitmap()));
						}	
			
					}
					button.Enabled = value;
				}
			}
		}
		
		
        
		/**
		 * <summary>Checks whether a button is highlighted</summary>
		 * <returns><c>bool</c></returns>
		 */
		public virtual bool Highlighted{
			get{
				// Highlighted maps onto the Button's selected state, which RefreshColors' list
				// shows with TitleColorHighlighted.
				return button.Selected;
			}
			set{
				button.Selected = value;
			}
		}
		
		public UIControlContentHorizontalAlignment HorizontalAlignment{ get;set;}
		
		/**
		 * <summary>Callback triggered when the button frame is changed</summary>
		 */
		protected override void FrameChanged ()
		{
			// Existing params are reused, so rules added by earlier frame changes remain alongside
			// the new ones.
			RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams)button.LayoutParameters;
			if(lp == null)
				lp = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent,RelativeLayout.LayoutParams.MatchParent);
			
			lp.AddRule(LayoutRules.CenterVertical);
			switch(HorizontalAlignment){
			case UIControlContentHorizontalAlignment.Center:
				lp.AddRule(LayoutRules.CenterHorizontal);
				button.Gravity = GravityFlags.Center;
				break;
			case UIControlContentHorizontalAlignment.Left:
				lp.AddRule(LayoutRules.AlignLeft);
				button.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
				break;
			case UIControlContentHorizontalAlignment.Right:
				lp.AddRule(LayoutRules.AlignRight);
				button.Gravity = GravityFlags.Right | GravityFlags.CenterVertical;
				break;
			}
			
			// Insets are in design units and are scaled like the frame. Without insets the title
			// gets a 5-unit bottom padding, e.g. 10 px when ScreenKy is 2.
			if(TitleEdgeInsets != null)
				button.SetPadding((int)(UIView.ScreenKx*TitleEdgeInsets.left),(int)(UIView.ScreenKy*TitleEdgeInsets.top),(int)(UIView.ScreenKx*TitleEdgeInsets.right),(int)(UIView.ScreenKy*TitleEdgeInsets.bottom));
			else
				button.SetPadding(0,0,0,(int)(UIView.ScreenKy*5));
			button.LayoutParameters = lp;
			button.Invalidate();
			
		}
		
		/**
		 * <summary>Initializes button</summary>
		 */
		public override void InitalizeView ()
		{
			// FrameChanged runs first so the Button's params are set before it is added at the
			// end. A background image, when present, replaces the color set just before it.
			FrameChanged();
			button.Text = Title;
			button.SetBackgroundColor(BackgroundColor);
			button.SetHighlightColor(TitleColorHighlighted);
			if(BackgroundImage != null){
				button.SetBackgroundDrawable(new BitmapDrawable(BackgroundImage.GetBitmap()));
			}
			
			if(font != null)
			{
				button.SetTypeface(font.typeface, TypefaceStyle.Normal);
				button.SetTextSize(Android.Util.ComplexUnitType.Sp,font.size);
			}
			RefreshColors();
			MainLayout.AddView(button);
			
		}
		
		public EventHandler TouchDown, TouchUpInside;
		
		private void button_Click(object sender, EventArgs e)
		{
			// sender is the Android Button, not this wrapper; handlers can reach the wrapper
			// through the Button's Tag.
			if(TouchUpInside != null)
				TouchUpInside(sender,e);
		}

		/**
		 * <summary>Sets the OnTouchListener</summary>
		 * <param name="detector"></param>
		 */
		public override void SetOnTouchListener(EvdavanSwipeDetector detector){
			// Routes touches to the inner Button instead of MainLayout as the base method does.
			button.SetOnTouchListener(detector);
		}
	}
}
