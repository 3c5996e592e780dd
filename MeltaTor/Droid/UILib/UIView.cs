/*
 * Lays out Android views from frames given in a design coordinate space 320 units wide, scaled to
 * device pixels by the static ScreenKx and ScreenKy, which SetScreenCoeficients computes lazily on
 * the first Frame assignment. Each view may host an inner RelativeLayout, MainLayout, that
 * receives subviews. AddSubview sets the child's parent, adds it there, reapplies its Frame so the
 * margins include the parent's OffsetX and OffsetY, then calls the child's InitalizeView. The
 * Frame setter calls the virtual FrameChanged so subclasses can lay out inner widgets. Animations
 * use Android view animations and, when they end, write the resulting geometry back through Frame.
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
  public class UIView : RelativeLayout
  {
    public UIView parent;
	private RelativeLayout rl;
    /// <summary>
    /// Hosts subviews; the parameterless and Context constructors create it and add it as this
    /// view's child, while UIView(RelativeLayout) uses the given layout without adding it.
    /// </summary>
    public RelativeLayout  MainLayout
    {
      get { 
      	return rl;
      }
      set{
      	rl = value;
      }
    }

    public static int GlobalCount=0;

    /// <summary>
    /// Pixels per design unit on each axis; 1 until SetScreenCoeficients runs.
    /// </summary>
    public static float ScreenKx = 1.0f;
    public static float ScreenKy = 1.0f;
    public static float ScreenXMargin = 0;
    public static float ScreenYMargin = 0;
    public static float ScreenW = 0;
    public static float ScreenH = 0;   
    public static bool IsStatusBarVisible = true;
    public static float FontScale = .95f;
    static bool uiConstantsInitalized = false;

    /// <summary>
    /// Design-unit offset added to the position of each child whose parent is this view, both in
    /// the Frame margins and in Sx, Sy, Rx and Ry.
    /// </summary>
    public float OffsetY, OffsetX;
	
    /// <summary>
    /// Runs once, from the first Frame assignment unless called directly, so IsStatusBarVisible
    /// must be set before then.
    /// </summary>
    public static void SetScreenCoeficients ()
    {
    	uiConstantsInitalized = true;

    	int sbHeight = 0;
		int resourceId = Application.Context.Resources.GetIdentifier("status_bar_height","dimen", "android");

		if(resourceId>0 && IsStatusBarVisible){
			sbHeight = Application.Context.Resources.GetDimensionPixelSize(resourceId);
		}
    	
		var wm = Application.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>(); 

		var p = new DisplayMetrics();
		wm.DefaultDisplay.GetMetrics(p);

		System.Console.WriteLine("Density = "+p.DensityDpi);

		// Densities not listed keep the previous FontScale, .95 at first.
		switch (p.DensityDpi){
		case DisplayMetricsDensity.Low: FontScale = .7f;
			break;
		case DisplayMetricsDensity.Medium: FontScale = .75f;
			break;
		case DisplayMetricsDensity.High: FontScale = .85f;
			break;
		case DisplayMetricsDensity.Xhigh: FontScale = 1.05f;
			break;
		}

		var display = wm.DefaultDisplay; 
		float W = display.Width;
		float H = display.Height-sbHeight; 
		
		ScreenW = 320;
		ScreenH = 480;
		
		// The design width stays 320 while the design height grows with the screen's height beyond
		// a 2:3 shape. For a 720 x 1280 display with a 50 px status bar, H is 1230 and ScreenH is
		// 480 + (1230 - 1081.1) * 0.666, about 579.2, giving ScreenKx 2.25 and ScreenKy about
		// 2.12.
		ScreenH = 480 + (H-(W/0.666f))*0.666f;
		
		// On a wide screen such as 1280 x 720 with no status bar, ScreenH falls below the limit,
		// so it is reset to 480 and the usable width becomes 0.66 * 720 = 475.2 px, giving
		// ScreenKx 1.485 and ScreenKy 1.5; half the leftover width goes to ScreenXMargin.
		if(ScreenH<480-sbHeight){
			ScreenH = 480;
			ScreenXMargin = (W-0.66f*H)/2;
			W = 0.66f*H;
		}
		
		ScreenKx = W / ScreenW;
		ScreenKy = H / ScreenH;
    }

    public RectangleF Frame
    {
		get{
		  return frame;
		}
		// Sizes and margins are rounded to whole pixels; e.g. X 10 in a parent with OffsetX 5 and
		// ScreenKx 2.25 gives a left margin of round(33.75) = 34.
		set {
		  frame = value;
			if(!uiConstantsInitalized) SetScreenCoeficients();
			
		  RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams) this.LayoutParameters;
		  
		  if (lp == null) {
		    lp = new RelativeLayout.LayoutParams((int)System.Math.Round(frame.Width * ScreenKx, 0), (int)System.Math.Round(frame.Height * ScreenKy, 0));
		  } else {
		    lp.Width = (int)System.Math.Round(frame.Width * ScreenKx, 0);
		    lp.Height = (int)System.Math.Round(frame.Height * ScreenKy, 0);
		  }
		  
		  lp.LeftMargin = (int)System.Math.Round(((parent != null? parent.OffsetX : 0) + frame.X) * ScreenKx, 0);
		  lp.TopMargin = (int)System.Math.Round(((parent != null? parent.OffsetY : 0) + frame.Y) * ScreenKy, 0);
		  
		  switch(ContentMode){
		  case UIViewContentMode.Center: lp.AddRule(LayoutRules.CenterHorizontal);
		    break;
		  case UIViewContentMode.Left: lp.AddRule(LayoutRules.AlignLeft);
		    break;
		  case UIViewContentMode.Right: lp.AddRule(LayoutRules.AlignRight);
		    break;
		  }
		  
		  lp.RightMargin = int.MinValue;
		  lp.BottomMargin = int.MinValue;
		  
		  LayoutParameters = lp;
		  
		  // Runs after the params are stored so subclass overrides see this view's new size.
		  FrameChanged();
		  
		  if(rl != null) rl.RequestLayout();
		  
		  Invalidate();
		}	
    }
    
    public bool UserInteractionEnabled
    {
		get{
		return Enabled;
		}
		set{
		Enabled = value;
		}
    }

    /// <summary>
    /// The getter reports true for both Invisible and Gone, while the setter uses Invisible, which
    /// keeps the view's space in the layout; Gone releases it.
    /// </summary>
    public bool Hidden
    {
		get{
		    return Visibility == ViewStates.Visible ? false : true;
		}
		set{
	        Visibility = value == true ? ViewStates.Invisible : ViewStates.Visible;
		    Invalidate();
		}
    }

    public bool Gone
    {
		get{
		    return Visibility == ViewStates.Gone ? true : false;
		}
		set{
	        Visibility = value == true ? ViewStates.Gone : ViewStates.Visible;
		    Invalidate();
		}
    }
    
    public SizeF Bounds
    {
      get
      {
	      return frame.Size;
      }
    }
    
    public object ExtraTag { get; set; }


    private float alpha = 1f;
    public float Alpha
    {
      get
      {
      	return alpha;
      }
      set
      {
		// Android view animations leave the view's real alpha unchanged, so the value is shown by
		// an almost instant animation whose FillAfter keeps the end transparency.
		AnimateAlpha(alpha, value, 0.001f);
		alpha = value;
      	Invalidate();
      }
    }
    
    
    public UILayer Layer = new UILayer();
    /// <summary>
    /// Frame in design units as last assigned; views made before the coefficients are computed
    /// start at 0 x 0, since ScreenW and ScreenH are 0 until then.
    /// </summary>
    public RectangleF frame;
    private bool disposed = false;

    public UIView (IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }
    
    public UIView (RelativeLayout useLayout) : base(Application.Context)
    {
		ContentMode = UIViewContentMode.ScaleToFill;
    	MainLayout = useLayout;
		frame = new RectangleF(0,0,ScreenW,ScreenH);
    }

    public UIView () : base(Application.Context)
    {
		ContentMode = UIViewContentMode.ScaleToFill;
		if (MainLayout == null) {
		    MainLayout = new RelativeLayout(Context);
		    RelativeLayout.LayoutParams p = new RelativeLayout.LayoutParams(LayoutParams.FillParent, LayoutParams.FillParent);
		    MainLayout.LayoutParameters = p;
		    this.AddView(MainLayout);
		}
		frame = new RectangleF(0,0,ScreenW,ScreenH);
    }

    public UIView (Context ctx): base(ctx)
    {
		ContentMode = UIViewContentMode.ScaleToFill;
		if (MainLayout == null) {
		    MainLayout = new RelativeLayout(Context);
		    RelativeLayout.LayoutParams p = new RelativeLayout.LayoutParams(LayoutParams.FillParent, LayoutParams.FillParent);
		    MainLayout.LayoutParameters = p;
		    this.AddView(MainLayout);
		}
		frame = new RectangleF(0,0,ScreenW,ScreenH);
    }
    
    /// <summary>
    /// The disposed flag makes repeated calls harmless; the inner layout is emptied and disposed
    /// only on managed disposal.
    /// </summary>
    protected override void Dispose (bool disposing)
    {
        if (!disposed) {
		    if (disposing) {
		        if (rl != null){
		        	rl.RemoveAllViewsInLayout();
		        	rl.Dispose();
		        	rl = null;
		        }
		    }
		    base.Dispose(disposing);
		}
		disposed = true;
    }

    /// <summary>
    /// Needs MainLayout, which RemoveFromSuperview clears. Reassigning v.Frame after the parent
    /// link is set recomputes its margins with this view's offsets, and InitalizeView comes last so
    /// subclasses add their widgets after layout.
    /// </summary>
    public void AddSubview (UIView v)
    {
		if (v.parent == null) {
		    v.parent = this;
		}
		
		rl.AddView(v);
		
		v.Frame = v.Frame;
		
		v.InitalizeView();
    }

    public virtual void SetOnTouchListener (global::EvdavanSwipeDetector detector)
    {
		MainLayout.SetOnTouchListener(detector);
    }
    private Android.Graphics.Color backgroundColor;

    public Android.Graphics.Color BackgroundColor
    {
		get{
		return backgroundColor;
		}
		set{
		backgroundColor = value;
		this.SetBackgroundColor(backgroundColor);
		}
    }

    public void SetBackgroundImage (Android.Graphics.Color color, UIControlState state)
    {
		BackgroundColor = color;
    }

    public UIViewContentMode ContentMode { get; set; }

    protected virtual void FrameChanged ()
    {
    }

    public virtual void InitalizeView ()
    {
    }


    

    protected void InvalidateChilds(){
      if(rl != null){
		for(int i=0; i<rl.ChildCount; i++){
		  View v = rl.GetChildAt(i);
		  v.Invalidate();
		}
	  }
    }
    
    
    
    /// <summary>
    /// Brings this view's own MainLayout to the front within this view, not a child.
    /// </summary>
    public virtual void BringSubviewToFront ()
    {
      if(rl != null){
      	 rl.BringToFront();
      }
    }

    

    public virtual void BringSubviewToFront (UIView child)
    {
      if(rl != null && child != null && child.rl != null){
      	 child.BringToFront();
      	 child.rl.RequestLayout();
      	 rl.RequestLayout();
      	 InvalidateChilds();
      }
    }

    

    /// <summary>
    /// Snapshots the children, then brings each other child to the front in original order, leaving
    /// child first in drawing order. For [A, B, C] with child B: A to front gives [B, C, A], then C
    /// gives [B, A, C].
    /// </summary>
    public virtual void SendSubviewToBack (UIView child)
    {
      if(rl != null && child != null && child.rl != null){
        ViewGroup p = rl;
        int i = p.IndexOfChild(child);
        int n = p.ChildCount;
        View[] childs = new View[n];
        for(int ch=0; ch<n; ch++) childs[ch] = p.GetChildAt(ch);
        for(int ch=0; ch<n; ch++){
        	if(ch != i)
        	  p.BringChildToFront(childs[ch]);
        }
      }
    }

    /// <summary>
    /// Empties MainLayout, detaches it and then this view from RelativeLayout parents, and clears
    /// rl, so this view cannot take subviews again.
    /// </summary>
    public void RemoveFromSuperview ()
    {
      if(rl != null){
      	rl.RemoveAllViewsInLayout();        	
      }

      
      if(rl != null  && rl.Parent != null){
		if(rl.Parent.GetType() == typeof (RelativeLayout)||
		   rl.Parent.GetType().IsSubclassOf(typeof (RelativeLayout))){
		  (rl.Parent as RelativeLayout).RemoveView(rl);
		}
      }

      if(Parent != null){
		if(Parent.GetType() == typeof (RelativeLayout)||
		   Parent.GetType().IsSubclassOf(typeof (RelativeLayout))){
		  (Parent as RelativeLayout).RemoveView(this);
		}
      }
      
      rl = null;
    }
    
    /// <summary>
    /// Captured by the first animation call and replaced only by SetAnimationOriginalToCurrent;
    /// relative translations are measured from it.
    /// </summary>
    private Nullable<RectangleF> originalFrame = null;
    /// <summary>
    /// Scale passed to the last completed AnimateCenterScaleTranslateX; the next call scales
    /// relative to it until ResetLastScale.
    /// </summary>
    private SizeF lastScale = new SizeF(1, 1);

    /// <summary>
    /// Duration is in seconds, converted to milliseconds; the stored alpha becomes end at once,
    /// before the animation finishes.
    /// </summary>
    public AlphaAnimation AnimateAlpha (float start, float end, float duration)
    {
		AlphaAnimation alpha = new AlphaAnimation(start, end);
		alpha.Duration = (long)(1000 * duration);
		alpha.FillEnabled = true;
		alpha.FillAfter = true;
		StartAnimation(alpha);
		this.alpha = end;
		return alpha;
    }

    public void ResetLastScale ()
    {
      lastScale = new SizeF(1, 1);
    }
    
    public void AnimateCenterScaleTranslateX(float newAlpha, float scaleX, float scaleY, float translateX, float translateY, float duration)
    {
      AnimateCenterScaleTranslateX(newAlpha, scaleX, scaleY, translateX, translateY, duration, null);
    }
    
    /// <summary>
    /// Moves the view's center to (translateX, translateY) in design units while scaling. With
    /// lastScale 1, Frame (100, 100, 50, 40), target (200, 150) and scale 2, the deltas are 75 and
    /// 30 and the end handler sets Frame to (150, 110, 100, 80).
    /// </summary>
    public void AnimateCenterScaleTranslateX(float newAlpha, float scaleX, float scaleY, float translateX, float translateY, float duration, EventHandler finished)
    {
      if(!originalFrame.HasValue)
		originalFrame = new Nullable<RectangleF>(new RectangleF(Frame.X, Frame.Y, Frame.Width, Frame.Height));

      // A scale of 3 after a previous 2 animates by 1.5 from the current size, since Frame already
      // holds the earlier scaling.
      float absScaleX = scaleX/lastScale.Width;
      float absScaleY = scaleY/lastScale.Height;

      float deltaX = translateX - (Frame.X + Frame.Width/2);
      float deltaY = translateY - (Frame.Y + Frame.Height/2);

      TranslateAnimation translate = new TranslateAnimation(0, SreenSizeX(deltaX), 0, SreenSizeY(deltaY));
      translate.FillEnabled  = true;
      // Scale and translation do not fill after because the end handler writes the final geometry
      // into Frame; alpha fills after because it is never written into the layout.
      translate.FillAfter = false;
      translate.Duration = (long)(1000 * duration);
      
      ScaleAnimation scale = new ScaleAnimation(1, absScaleX, 1, absScaleY, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
      scale.FillEnabled  = true;
      scale.FillAfter = false;
      scale.Duration = (long)(1000 * duration);

		
      AlphaAnimation alpha = null;
      if(this.alpha != newAlpha){
      alpha = new AlphaAnimation(this.alpha, newAlpha);
      alpha.Duration = (long)(1000 * duration);
      alpha.FillEnabled = true;
      alpha.FillAfter = true;
      }
      
      AnimationSet _as = new AnimationSet(true);
      _as.AddAnimation(scale);
      _as.AddAnimation(translate);
      if(alpha != null) _as.AddAnimation(alpha);
      
      _as.AnimationEnd += delegate(object s, Animation.AnimationEndEventArgs e) {
		  Frame = new RectangleF(translateX - Frame.Width*absScaleX/2, translateY - Frame.Height*absScaleY/2, Frame.Width*absScaleX, Frame.Height*absScaleY);
		  lastScale.Width = scaleX;
		  lastScale.Height = scaleY;
		  // Holds newAlpha with a zero-length filled animation after the set ends.
		  AnimateAlpha(newAlpha, newAlpha, 0);
		  System.Threading.Thread.Sleep(2);
		  if(finished != null) finished(s, e);
      };
      StartAnimation(_as);
    }
    
    public void SetAnimationOriginalToCurrent(){
          originalFrame = new Nullable<RectangleF>(new RectangleF(Frame.X, Frame.Y, Frame.Width, Frame.Height));
    }

    public void AnimateTranslateYRelativeOrigin (float newAlpha, float translateY, float duration)
    {
      AnimateTranslateYRelativeOrigin(newAlpha, translateY, duration, null);
    }

    /// <summary>
    /// translateY is the wanted offset from originalFrame.Y, not from the current position: with
    /// original Y 100, current Y 130 and translateY 50, deltaY is 20 and the end handler moves
    /// Frame to Y 150.
    /// </summary>
    public void AnimateTranslateYRelativeOrigin (float newAlpha, float translateY, float duration, EventHandler finished)
    {
      if(!originalFrame.HasValue)
      	originalFrame = new Nullable<RectangleF>(new RectangleF(Frame.X, Frame.Y, Frame.Width, Frame.Height));
      

      float deltaY = translateY - (Frame.Y - originalFrame.Value.Y);

      TranslateAnimation translate = new TranslateAnimation(0, 0, 0, SreenSizeY(deltaY));
      translate.FillEnabled  = true;
      translate.FillAfter = false;
      translate.Duration = (long)(1000 * duration);
      
      AlphaAnimation alpha = null;
      if(this.alpha != newAlpha){
      alpha = new AlphaAnimation(this.alpha, newAlpha);
      alpha.Duration = (long)(1000 * duration);
      alpha.FillEnabled = true;
      alpha.FillAfter = true;
      }
      
      AnimationSet _as = new AnimationSet(true);
      _as.AddAnimation(translate);
      if(alpha != null) _as.AddAnimation(alpha);
      
      _as.AnimationEnd += delegate(object s, Animation.AnimationEndEventArgs e) {
		  Frame = new RectangleF(Frame.X, Frame.Y + deltaY, Frame.Width, Frame.Height);
		  if(finished != null) finished(s, e);
      };
      
      StartAnimation(_as);

    }
    
    public void AnimateTranslateXRelativeOrigin(float newAlpha, float translateX, float duration)
    {
      AnimateTranslateXRelativeOrigin(newAlpha, translateX, duration, null);
    }

    /// <summary>
    /// Same as the Y version on the X axis; repeating a finished call with the same translateX
    /// gives a zero delta.
    /// </summary>
    public void AnimateTranslateXRelativeOrigin(float newAlpha, float translateX, float duration, EventHandler finished)
    {
      if(!originalFrame.HasValue)
		originalFrame = new Nullable<RectangleF>(new RectangleF(Frame.X, Frame.Y, Frame.Width, Frame.Height));

      float deltaX = translateX - (Frame.X - originalFrame.Value.X);


      TranslateAnimation translate = new TranslateAnimation(0, SreenSizeX(deltaX), 0, 0	);
      translate.FillEnabled  = true;
      translate.FillAfter = false;
      translate.Duration = (long)(1000 * duration);
      
      AlphaAnimation alpha = null;
      if(this.alpha != newAlpha){
      alpha = new AlphaAnimation(this.alpha, newAlpha);
      alpha.Duration = (long)(1000 * duration);
      alpha.FillEnabled = true;
      alpha.FillAfter = true;
      }
      
      AnimationSet _as = new AnimationSet(true);
      _as.AddAnimation(translate);
      if(alpha != null) _as.AddAnimation(alpha);
      
      _as.AnimationEnd += delegate(object s, Animation.AnimationEndEventArgs e) {
		  Frame = new RectangleF(Frame.X+deltaX, Frame.Y, Frame.Width, Frame.Height);
		  if(finished != null) finished(s, e);
      };
      
      StartAnimation(_as);

    }
    
    /// <summary>
    /// x and y are screen pixels compared with the view's on-screen location; points on the edges
    /// count as outside.
    /// </summary>
    public bool ContainsPoint(float x, float y)
    {
      int[] xy = new int[2];
      GetLocationOnScreen(xy);
      int sx = xy[0];
      int sy = xy[1];
      
      if(x>sx && x<(sx+Width) && y>sy && y<(sy+Height)){
      	return true;
      }
      return false;
    }
    
    /// <summary>
    /// Scales a design length to whole pixels with no offset.
    /// </summary>
    public float SreenSizeX(float x){
		return (int)System.Math.Round(x * ScreenKx, 0);
    }
    
    public float SreenSizeY(float y){
		return (int)System.Math.Round(y * ScreenKy, 0);
    }
	  
    /// <summary>
    /// Converts a design coordinate to pixels as the Frame setter does for margins, including the
    /// parent's offset.
    /// </summary>
    public float Sx(float x){
		return (int)System.Math.Round(((parent != null? parent.OffsetX : 0) + x) * ScreenKx, 0);
    }

    public float Sy(float y){
		return (int)System.Math.Round(((parent != null? parent.OffsetY : 0) + y) * ScreenKy, 0);  
    }
    
    /// <summary>
    /// Inverts Sx without rounding: with parent OffsetX 5 and ScreenKx 2, Sx(10) is 30 and Rx(30)
    /// is (30 - 10) / 2 = 10.
    /// </summary>
    public float Rx(float x){//Screen to native coords
      return (x-(parent != null? parent.OffsetX : 0)*ScreenKx)/ScreenKx;
    }

    public float Ry(float y){//Screen to native coords
      return (y-(parent != null? parent.OffsetY : 0)*ScreenKy)/ScreenKy;
    }
}

}
