/*
 * Wraps a native Android Button inside a UIView so callers can drive it through per-state titles,
 * colors and background images. The wrapped button is created in the constructor. It is laid out
 * by FrameChanged whenever the inherited Frame setter runs, and it is styled and attached to
 * MainLayout by InitalizeView, which AddSubview calls. Title colors become one ColorStateList,
 * which RefreshColors rebuilds when a color or Enabled changes. Highlighted maps onto the button's
 * selected state so the highlighted color shows. Clicks are forwarded as TouchUpInside.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Graphics;
using System.Drawing;
using Android.Graphics.Drawables;
using Android.Content.PM;

namespace MeltaTor.Droid.UILib
{
	public class UIButton : UIView
	{
	  public Android.Graphics.Color TitleColorHighlighted = Helper.FilterButtonSelectedTextColor;
	  public Android.Graphics.Color TitleColorDisabled = UIColor.FromRGB(128, 128, 128);
	  public Android.Graphics.Color TitleColor;
	  public Android.Graphics.Color TitleShadowColor;
	  
	  public UIImage BackgroundImage;
	  public UIImage BackgroundImageDisabled;
	  public UIImage BackgroundImageHighlighted;
	  
	  public string Title;
	  
	  public Button button;
	  
	  public EventHandler TouchDown;
	  public EventHandler TouchUpInside;
	  
	  private UIFont font;

	  
	  public UIButton (IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
	  {
	  }
	  
		public UIButton()
		{
			button = new Button(Application.Context);
			button.Tag = this;
			button.Click+=button_Click;
			Enabled = true;
		}
		
		public UIButton(RectangleF rect)
		{
			button = new Button(Application.Context);
			button.Click+=button_Click;
			button.Tag = this;
			// Frame is set after button exists because the Frame setter calls the overridden
			// FrameChanged, which reads button.LayoutParameters.
			Frame = rect;
			Enabled = true;
		}

     public static UIButton FromType(UIButtonType type)
     {
       return new UIButton();
     }
     
	  /// <summary>
	  /// Disposes the wrapped button before the base class disposes MainLayout; an exception from
	  /// the native dispose is caught so the base dispose still runs, and button is cleared
	  /// afterwards so Enabled then reads false.
	  /// </summary>
	  protected override void Dispose (bool disposing)
	  {
		  if (button != null) {
		      try {
                  BackgroundImage = null;
		          button.Dispose();
		      } catch {}
		  }
		  
		  base.Dispose(disposing);
		  button = null;
	  }
	  
	  /// <summary>
	  /// Only stored; typeface and size are applied in InitalizeView, so set Font before the button
	  /// is added with AddSubview.
	  /// </summary>
	  public UIFont Font
	  {
	    set
	    {
	      font = value;
	    }
	  }
	  
	  public void SetTitleColor(Android.Graphics.Color color, UIControlState state)
	  {
	    switch(state){
	    case UIControlState.Normal: TitleColor = color; break;
	    case UIControlState.Highlighted: TitleColorHighlighted = color; break;
	    case UIControlState.Disabled: TitleColorDisabled = color; break;
	    }
	    
	    RefreshColors();
	  }
	  
	  /// <summary>
	  /// While enabled, the list maps focused to TitleColor, pressed and selected to
	  /// TitleColorHighlighted, and any other state to TitleColor; Android takes the first matching
	  /// entry, so a button both focused and pressed shows TitleColor. While disabled, all four
	  /// entries are TitleColorDisabled.
	  /// </summary>
	  private void RefreshColors()
	  {
		int[][] states = new int[][]{new int[]{Android.Resource.Attribute.StateFocused}, new int[]{Android.Resource.Attribute.StatePressed}, new int[]{Android.Resource.Attribute.StateSelected}, new int[]{}};
		ColorStateList csl = new ColorStateList(states, new int[]{(Enabled?TitleColor:TitleColorDisabled), (Enabled?TitleColorHighlighted:TitleColorDisabled), (Enabled?TitleColorHighlighted:TitleColorDisabled), (Enabled?TitleColor:TitleColorDisabled)});
		button.SetTextColor(csl);
	  }
	  
	  public void SetTitleShadowColor(Android.Graphics.Color color, UIControlState state)
	  {
	    TitleShadowColor = color;
	  }
	  
	  /// <summary>
	  /// The image is stored for its state but applied at once only when it belongs to the current
	  /// one: a Normal image while enabled or a Disabled image while disabled.
	  /// </summary>
	  public void SetBackgroundImage(UIImage img, UIControlState state)
	  {
	    switch(state){
	    case UIControlState.Normal: BackgroundImage = img; break;
	    case UIControlState.Disabled: BackgroundImageDisabled = img; break;
	    case UIControlState.Highlighted: BackgroundImageHighlighted = img; break;
	    }
	    
	    if(Enabled && state == UIControlState.Normal){
	      if(BackgroundImage != null) button.SetBackgroundDrawable(new BitmapDrawable(BackgroundImage.GetBitmap()));
	    }
	    if(!Enabled && state == UIControlState.Disabled){
	      if(BackgroundImageDisabled != null) button.SetBackgroundDrawable(new BitmapDrawable(BackgroundImageDisabled.GetBitmap()));
	    }
	    
	  }
	  
	  public SizeF TitleShadowOffset { get; set; }
	  
	  public UIEdgeInsets TitleEdgeInsets { get; set; }
	  
	  public void SetTitle(string title, UIControlState state)
	  {
	    Title = title;
	      if(button != null){
		  button.Text = Title;
		  button.Invalidate();
	      }
	  }
	  
	  public override bool Enabled
	  {
	    get
	    {
		  if(button == null) return false;
	      return button.Enabled;
	    }
	    set
	    {
	      // Acts only on a real change; a change rebuilds the title colors and swaps in the
	      // background image for the new state, keeping the current background when that image is
	      // null.
	      if(button != null && value != button.Enabled){
	        button.Enabled = value;
		    RefreshColors();
		    if(value){//Enabled
		       if(BackgroundImage != null) button.SetBackgroundDrawable(new BitmapDrawable(BackgroundImage.GetBitmap()));
		    }else{//Disabled
		       if(BackgroundImageDisabled != null) button.SetBackgroundDrawable(new BitmapDrawable(BackgroundImageDisabled.GetBitmap()));
		    }
	      }
	    }
	  }
	  
	  /// <summary>
	  /// Maps to the native selected state, which the ColorStateList from RefreshColors draws in
	  /// TitleColorHighlighted.
	  /// </summary>
	  public virtual bool Highlighted
	  {
	    get
	    {
	      return button.Selected;
	    }
	    set
	    {
	      button.Selected = value;
	    }
	  }
	  
	  public UIControlContentHorizontalAlignment HorizontalAlignment { get; set; }
	  
	  /// <summary>
	  /// Runs from the inherited Frame setter after this view's own layout params are set; the
	  /// wrapped button fills the view, is centered vertically and takes the gravity and layout
	  /// rule of HorizontalAlignment.
	  /// </summary>
	  protected override void FrameChanged ()
	  {
		RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams) button.LayoutParameters;
		  
		if (lp == null) {
		    lp = new RelativeLayout.LayoutParams(LayoutParams.FillParent, LayoutParams.FillParent);
		}
		
		lp.AddRule (LayoutRules.CenterVertical);

		switch(HorizontalAlignment){
		case UIControlContentHorizontalAlignment.Center: 
		  lp.AddRule(LayoutRules.CenterHorizontal);
		  button.Gravity = GravityFlags.Center;
		  break;
		case UIControlContentHorizontalAlignment.Left:   
		  lp.AddRule(LayoutRules.AlignLeft);
		  button.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
		  break;
		case UIControlContentHorizontalAlignment.Right:  
		  lp.AddRule(LayoutRules.AlignRight);
		  button.Gravity = GravityFlags.CenterVertical | GravityFlags.Right;
		  break;
		}
		
		// Insets are in design units and scaled per axis; without insets only a bottom padding of
		// 5 units is set, e.g. 10 px when ScreenKy is 2.
		if(TitleEdgeInsets != null)
		    button.SetPadding ((int)(ScreenKx * TitleEdgeInsets.left), (int)(ScreenKy * TitleEdgeInsets.top), (int)(ScreenKx * TitleEdgeInsets.right), (int)(ScreenKy * TitleEdgeInsets.bottom)); 
		else 
		    button.SetPadding (0, 0, 0, (int)(ScreenKy * 5)); 
		
		button.LayoutParameters = lp;
		
		button.Invalidate();
	  }
	  
	  /// <summary>
	  /// Called by AddSubview after the Frame is reapplied; it adds the button to MainLayout, so it
	  /// must run only once per button because an Android view cannot be added while it already has
	  /// a parent.
	  /// </summary>
	  public override void InitalizeView ()
	  {
		FrameChanged();
		
		button.Text = Title;
        button.SetBackgroundColor(BackgroundColor);
		button.SetHighlightColor(TitleColorHighlighted);
	    if(BackgroundImage != null)button.SetBackgroundDrawable(new BitmapDrawable(BackgroundImage.GetBitmap()));
		
		if(font != null){
	        button.SetTypeface(font.typeface, Android.Graphics.TypefaceStyle.Normal);
	        button.SetTextSize(ComplexUnitType.Sp, font.size);
		}
		
		RefreshColors();
		
		MainLayout.AddView(button);
	  }
	  
	  /// <summary>
	  /// Each native click is reported as TouchUpInside, with the native button as sender.
	  /// </summary>
	  void button_Click(object sender, EventArgs e)
	  {
	    if(TouchUpInside != null)
	      TouchUpInside(sender, e);
	  }
	  
	  /// <summary>
	  /// Attaches the detector to the wrapped button rather than to MainLayout, so touches on the
	  /// button reach it.
	  /// </summary>
	  public override void SetOnTouchListener (global::EvdavanSwipeDetector detector)
	  {
		button.SetOnTouchListener(detector);
	  }

	}
}
