/*
 * Maps a design coordinate space, 320 units wide, onto Android pixels using RelativeLayout sizes
 * and margins. SetScreenCoeficients computes shared static scale factors, and Frame triggers it on
 * first assignment if it has not run yet. The Frame setter converts the design frame plus the
 * parent's offsets into layout params, then calls the FrameChanged hook that subclasses override.
 * Subviews live in MainLayout, an inner RelativeLayout; AddSubview sets the parent, re-applies the
 * frame and calls InitalizeView, in that order. The animation helpers run Android view animations
 * that do not keep their transform, then assign the final Frame when the animation ends.
 */
using System;
using System.Linq;
using Android.Widget;
using Android.Views.Animations;
using System.Drawing;
using Android.Views;
using Android.Graphics;
using Android.Content;
using Android.Runtime;
using Android.Text.Method;

namespace renvaLor.Droid.UILib
{
    public class UIView: RelativeLayout
    {
		/// <summary>
		/// Set by AddSubview only while still null. Its OffsetX and OffsetY are added to this
		/// view's position in design units.
		/// </summary>
		public UIView parent;
		private RelativeLayout rl;
		/// <summary>
		/// Design-unit shift added to the positions of this view's children in Frame, Sx and Sy.
		/// </summary>
		public float OffsetY;
		public float OffsetX;
		/// <summary>
		/// Design-unit rectangle. Assigning the field directly, as the constructors do, skips the
		/// layout update done by Frame.
		/// </summary>
		public RectangleF frame;

		/**
		 * <summary>Gets view's MainLayout</summary>
		 * <returns><c>RelativeLayout</c></returns>
		 */
		public RelativeLayout MainLayout { 
			get{
				return rl;
			}
			set{
				rl = value;
			}
		}

		/**
		 * <summary>Sets screen Constants important for normalisation on different screen resolutions</summary>
		 */
		public static void SetScreenCoeficients()
		{
			int statusBar = 0;
			// The flag is set before any work, so Frame will not call this method again.
			uiConstantsInitalized = true;
			int resourceId = Android.App.Application.Context.Resources.GetIdentifier("status_bar_height", "dimen", "android");
			// The status bar height is subtracted only when IsStatusBarVisible is true, so that
			// flag must be set before this runs.
			if (resourceId > 0 && IsStatusBarVisible) {
				statusBar = Android.App.Application.Context.Resources.GetDimensionPixelSize(resourceId);
			}
			
			Java.Lang.Object objectService = Android.App.Application.Context.GetSystemService(Context.WindowService);
			IWindowManager windowManager = objectService.JavaCast<IWindowManager>();
			Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();
			windowManager.DefaultDisplay.GetMetrics(metrics);
			// Densities not listed leave FontScale at its previous value, .95 initially.
			switch (metrics.DensityDpi) {
				case Android.Util.DisplayMetricsDensity.Low:
					FontScale = (.7F);
					break;
				case Android.Util.DisplayMetricsDensity.Medium:
					FontScale = (.75F);
					break;
				case Android.Util.DisplayMetricsDensity.High:
					FontScale = (.85F);
					break;
				case Android.Util.DisplayMetricsDensity.Xhigh:
					FontScale = (.95F);
					break;
			}
			
			Display display = windowManager.DefaultDisplay;
			float screenW = display.Width;
			float screenH = display.Height-statusBar;
			
			// This check uses the raw display height, not the height minus the status bar. A
			// display 480 px tall or shorter gets .7 whatever its density.
			if(display.Height <= 480)
				FontScale = .7F;
			
			UIView.ScreenW = 320;
			UIView.ScreenH = 480;
			
			// Taller screens get a taller design height. For example, 720×1230 usable px gives
			// 480+(1230−720/.666)×.666 ≈ 579.2, so ScreenKx = 720/320 = 2.25 and ScreenKy ≈
			// 1230/579.2 ≈ 2.12.
			UIView.ScreenH = 480F+(screenH-screenW/.666F)*.666F;
			
			// Wider screens keep a height of 480 and narrow the used width to .66×height, centred
			// by ScreenXMargin. For example, 800×1000 px gives a margin of (800−660)/2 = 70,
			// ScreenKx ≈ 2.06 and ScreenKy ≈ 2.08.
			if(UIView.ScreenH < 480F){
				UIView.ScreenH = 480;
				
				UIView.ScreenXMargin = (screenW-.66F*screenH)/2F;
				screenW = .66F*screenH;
			}
			UIView.ScreenKx = screenW/UIView.ScreenW;
			UIView.ScreenKy = screenH/UIView.ScreenH;
		}
		
		/**
		 * <summary>Frame </summary>
		 * <returns><c>RectangleF</c></returns>
		 */
		public RectangleF Frame{
			get{
				return frame;
			}
			set{
				this.frame = value;
				if(!uiConstantsInitalized)
					UIView.SetScreenCoeficients();
				
				RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams)LayoutParameters;
				// Params are created on the first assignment and reused afterwards.
				if(lp == null)
					lp = new RelativeLayout.LayoutParams((int)System.Math.Round(frame.Width * UIView.ScreenKx,0), (int)System.Math.Round(frame.Height * UIView.ScreenKy,0));
				else{
					lp.Width = (int)System.Math.Round(frame.Width * UIView.ScreenKx,0);
					lp.Height = (int)System.Math.Round(frame.Height * UIView.ScreenKy,0);
				}
				// Margins add the parent's offset before scaling. Math.Round with a digit count
				// rounds halves to even, so X 10 at ScreenKx 2.25 gives 22.5 and a LeftMargin of
				// 22.
				lp.LeftMargin = (int)System.Math.Round(((parent != null ? parent.OffsetX : 0)+frame.X)*UIView.ScreenKx,0);
					
				lp.TopMargin = (int)System.Math.Round(((parent != null ? parent.OffsetY : 0) + frame.Y)*UIView.ScreenKy,0);
				if(lp != null){
					
				// Rules are added to the reused params without clearing earlier ones, so
				// content-mode rules accumulate across assignments.
				switch(ContentMode){
				case UIViewContentMode.Center:
					lp.AddRule(LayoutRules.CenterHorizontal);
					break;
				case UIViewContentMode.Left:
					lp.AddRule(LayoutRules.AlignLeft);
					break;
				case UIViewContentMode.Right:
					lp.AddRule(LayoutRules.AlignRight);
					break;
				case UIViewContentMode.ParentTop:
					lp.AddRule(LayoutRules.AlignParentTop);
					break;
				
				}
					lp.RightMargin = int.MinValue;
					lp.BottomMargin = int.MinValue;
					LayoutParameters = lp;
				}
				// The subclass hook runs after this view's params are in place.
				FrameChanged();
				if(MainLayout != null)
					MainLayout.RequestLayout();
				Invalidate();
			}
		}
		
		/**
		 * <summary>Screens rationing along x-axis</summary>
		 * <param name="x">X</param>
		 */
		public float SreenSizeX(float x)
		{
			// Returns a whole pixel count as a float and adds no parent offset, so it suits sizes
			// and distances.
			return (int)System.Math.Round(x*UIView.ScreenKx,0);
		}
		
		/**
		 * <summary>Screen rationing along y-axis</summary>
		 * <param name="y">Y</param>
		 */
		public float SreenSizeY(float y)
		{
			return (int)System.Math.Round(y*UIView.ScreenKy,0);
		}

		public float Sx(float x)
		{
			// Position variant: adds the parent's offset before scaling, the same way Frame
			// computes margins.
			return (int)System.Math.Round(((parent != null ? parent.OffsetX : 0)+x)*UIView.ScreenKx,0);
		}
		
		public float Sy(float y)
		{
			return (int)System.Math.Round(((parent != null ? parent.OffsetY : 0)+y)*UIView.ScreenKy,0);
		}
		
		public float Rx(float x)
		{
			// Inverse of Sx: converts a pixel position back to design units relative to the
			// parent. For example, with ScreenKx 2 and parent OffsetX 10, Sx(5) = 30 and Rx(30) =
			// 5.
			return (x-(parent != null ? parent.OffsetX : 0)*UIView.ScreenKx)/UIView.ScreenKx;
		}
		
		public float Ry(float y)
		{
			return (y-(parent != null ? parent.OffsetY : 0)*UIView.ScreenKy)/UIView.ScreenKy;
		}

		/**
		 * <summary>Checks whether a view is enabled or not</summary>
		 * <returns><c>bool</c></returns>
		 */
		public bool UserInteractionEnabled{
			get{
				return Enabled;
			}
			set{
				Enabled = value;
			}
		}
		
		/**
		 * <summary>Checks whether a view is hidden or not</summary>
		 * <returns><c>bool</c></returns>
		 */
		public bool Hidden{
			get{
				// Also true when Gone, since anything not Visible counts as hidden.
				return !(Visibility == ViewStates.Visible);
			}
			set{
				
				// Hiding uses Invisible, which keeps the view's layout space. Setting false makes
				// the view Visible, which also undoes Gone.
				Visibility = value ? ViewStates.Invisible : ViewStates.Visible;
				Invalidate();
			}
		}

		
		
		/**
		 * <summary>Checks whether a view is shown or not</summary>
		 * <returns><c>bool</c></returns>
		 */
		public bool Gone{
			get{
				return Visibility == ViewStates.Gone;
			}
			set{
				// Gone frees the layout space. Setting false makes the view Visible, which also
				// clears Hidden.
				Visibility = value ? ViewStates.Gone : ViewStates.Visible;
				Invalidate();
			}
		}
		
		
		/**
		 * <summary>Gets view's Bounds</summary>
		 * <returns><c>SizeF</c></returns>
		 */
		public SizeF Bounds{
			get{
				// Size of the design-unit frame, not the size in pixels.
				return frame.Size;
			}
		}
		
		/**
		 * <summary>Sets an Extra Tag to be used with a view</summary>
		 * <returns><c>object</c></returns>
		 */
		public object ExtraTag{ set; get;}
		
		/**
		 * <summary>Sets the transparency level of a view</summary>
		 * 
		 */
		public float Alpha
		{
			get{return alpha;}
			
			// The change runs as a roughly 1 ms AnimateAlpha starting from the stored value, so
			// the level is held by a fill-after animation.
			set{ AnimateAlpha(alpha,value,.001F); alpha = value;
				Invalidate();
			}
		}
		
		/// <summary>
		/// The level the last alpha animation ended at; starts fully opaque.
		/// </summary>
		private float alpha=1;
		
		public UIView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
		                : base(javaReference, transfer)
		{

			
		}
		/**
		 * <summary>Constructor</summary>
		 * <param name="useLayout">RelativeLayout</param>
		 */
		public UIView(RelativeLayout useLayout):base(Android.App.Application.Context)
		{
			// ContentMode is set while MainLayout is still null, so no FrameChanged runs here. The
			// given layout becomes MainLayout but is not added as a child of this view.
			ContentMode = UIViewContentMode.ScaleToFill;
			MainLayout = useLayout;
			// ScreenW and ScreenH stay 0 until SetScreenCoeficients runs, so a view built earlier
			// starts with a 0×0 frame.
			frame = new RectangleF(0,0,UIView.ScreenW,UIView.ScreenH);
		}
		
		/**
		 * <summary>Takes no arguments. Automatically sets main layout and default view frame</summary>
		 */
		public UIView():base(Android.App.Application.Context)
		{
			ContentMode = UIViewContentMode.ScaleToFill;
			
			if(MainLayout == null){
				// The inner layout fills this view; subviews and a button's widget are placed in
				// it, not directly in this view.
				MainLayout = new RelativeLayout(Context);
				MainLayout.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
				AddView(MainLayout);
			}
			frame = new RectangleF(0,0,UIView.ScreenW,UIView.ScreenH);
			
		}
		/**
		 * <summary>Use this constructor if Android.Context, default main layout, and default frame are required.</summary>
		 * <param name="ctx">Android.Context</param>
		 */
		public UIView(Context ctx):base(ctx)
		{
			ContentMode = UIViewContentMode.ScaleToFill;
			
			if(MainLayout == null){
				MainLayout = new RelativeLayout(Context);
				MainLayout.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
				AddView(MainLayout);
			}
			frame = new RectangleF(0,0,UIView.ScreenW,UIView.ScreenH);
		}
		
		/**
		 * <summary>Destroys a view by freeing up graphical resources used by itself.</summary>
		 * <param name="disposing">bool</param>
		 */
		private bool disposed;
		protected override void Dispose (bool disposing)
		{
			// The flag makes repeated calls skip both the cleanup and the base call. MainLayout is
			// torn down only when disposing is true.
			if(!disposed){
				try{
					if(disposing){
						if(MainLayout != null){
							MainLayout.RemoveAllViewsInLayout();
							MainLayout.Dispose();
							MainLayout = null;
						}
					}
				}catch{
					
				}
				base.Dispose(disposing);
			}
			disposed = true;
		}
		
		/**
		 * <summary>Adds a subview</summary>
		 * <param name="v">UIView</param>
		 */
		public void AddSubview(UIView v)
		{
			
			// A view keeps its first parent, so adding it somewhere else later does not change the
			// offsets it uses.
			if(v.parent == null)
				v.parent = this;
			
			MainLayout.AddView(v);
			// Re-running the setter now that parent is known carries the parent's offsets into the
			// margins. InitalizeView comes after, so subclasses see the final params.
			v.Frame = v.Frame;
			v.InitalizeView();
		}

		public UILayer Layer = new UILayer();

		private Android.Graphics.Color backgroundColor;
		/**
		 * <summary>sets background color to a view</summary>
		 * <param name="value">Color</param>
		 */
		public Android.Graphics.Color BackgroundColor{
			get{
				return backgroundColor;
			}
			set{
				this.backgroundColor = value;
				// The field is kept because UIButton's InitalizeView passes it to its inner
				// widget.
				SetBackgroundColor(backgroundColor);
			}
		}
		/**
		 * <summary>Sets the color for a view - Highlight state</summary>
		 * <param name="color">Color</param>
		 * <param name="state">UIControlState</param>
		 */
		public void SetBackgroundImage(Android.Graphics.Color color, UIControlState state)
		{
			// The state is ignored; the color becomes the background for every state.
			BackgroundColor = color;
		}

		
		private UIViewContentMode contentMode;
		
		/**
		 * <summary>Sets the content mode for a view</summary>
		 * <param name="value">UIViewContentMode</param>
		 */
		public UIViewContentMode ContentMode{
			get{ return contentMode; }
			// FrameChanged is called only once MainLayout exists, which stops constructors from
			// reaching subclass overrides early.
			set{ contentMode = value; if(MainLayout != null) {FrameChanged();} }
		}
		
		/**
		 * <summary>Triggered when a frame has been changed</summary>
		 * <seealso cref="InitalizeView" />
		 */
		protected virtual void FrameChanged(){
			
		}
		
		/**
		 * <summary>Initializes a view from libs</summary>
		 */
		public virtual void InitalizeView(){
			
		}
		
		/**
		 * <summary>invalidates child layouts</summary>
		 * <seealso cref="BringSubviewToFront" />
		 */
		protected void InvalidateChilds()
		{
			if(MainLayout != null)
				for(int i=0;i<MainLayout.ChildCount;i++){
					// Only direct children of MainLayout are invalidated.
					MainLayout.GetChildAt(i).Invalidate();
				}
		}
		
		/**
		 * <summary>Brings a view to the front</summary>
		 */
		public virtual void BringSubviewToFront(){
			// Moves the whole MainLayout to the front of this view's children, not any particular
			// subview.
			if(MainLayout != null)
				this.MainLayout.BringToFront();
		}
		
		/**
		 * <summary>Bring a sub view to the front</summary>
		 * <param name="child">UIView</param>
		 */
		public virtual void BringSubviewToFront(UIView child){
			if(MainLayout != null && child != null && child.MainLayout != null){
				// Acts only when the child has its own MainLayout. The child is raised within
				// whatever parent holds it, then both layouts are re-laid out and redrawn.
				child.BringToFront();
				child.MainLayout.RequestLayout();
				MainLayout.RequestLayout();
				
				InvalidateChilds();
			}
		}
		
		/**
		 * <summary>Send a subview to back</summary>
		 * <param name="child">UIView</param>
		 */
		public virtual void SendSubviewToBack(UIView child){
			if(MainLayout != null && child != null && child.MainLayout != null){
				var parent     = MainLayout;
				var childIndex = parent.IndexOfChild(child);
				// A snapshot is needed because BringChildToFront reorders the live child list
				// during the loop.
				var children   = Enumerable.Range(0, parent.ChildCount).Select(i => parent.GetChildAt(i)).ToList();

				// Every other child is brought to the front in its current order, which leaves the
				// target at the back. For example, [A,B,C] with B gives [B,C,A] then [B,A,C]. For
				// a view that is not a direct child, the index is −1 and the order ends unchanged.
				for(int i = 0; i < children.Count; i ++) {
					if(i != childIndex) {
						parent.BringChildToFront(children[i]);
					}
				}
			}
		}

		
		/**
		 * <summary>Remove a view from its superview</summary>
		 */
		public void RemoveFromSuperview(){
			
			// Empties the inner layout, then detaches it and this view only from RelativeLayout
			// parents; other parent types keep their links.
			if(MainLayout != null){
				MainLayout.RemoveAllViewsInLayout();
			}
			if(MainLayout != null && MainLayout.Parent != null){
				if((MainLayout.Parent).GetType() == typeof(RelativeLayout) || (MainLayout.Parent).GetType().IsSubclassOf(typeof(RelativeLayout))){
					((RelativeLayout)MainLayout.Parent).RemoveView(MainLayout);
				}
			
			}
			
			if(Parent != null){
				if((Parent).GetType() == typeof(RelativeLayout) || (Parent).GetType().IsSubclassOf(typeof(RelativeLayout))){
					((RelativeLayout)Parent).RemoveView(this);
				}
			}
			// With MainLayout null, the methods that null-check it do nothing afterwards.
			MainLayout = null;
			
		}
		

		/**
		 * <summary>Animates the alpha of the background color</summary>
		 * <param name="start">float</param>
		 * <param name="end">float</param>
		 * <param name="duration">float</param>
		 */
		public AlphaAnimation AnimateAlpha(float start, float end, float duration)
		{
			try{
				AlphaAnimation anim = new AlphaAnimation(start, end);
				// duration is in seconds and is converted to milliseconds. FillAfter holds the end
				// alpha after the animation finishes.
				anim.Duration = (long)(1000*duration);
				anim.FillEnabled = true;
				anim.FillAfter=true;
				this.StartAnimation(anim);
				alpha = end;
				return anim;
			}catch(Exception){
				
			}
			// Reached only when something above throws; alpha is then left unchanged.
			return null;
		}
		
		/**
		 * <summary>Sets the On touch listener</summary>
		 * <param name="detector"></param>
		 */
		public virtual void SetOnTouchListener(EvdavanSwipeDetector detector){
			MainLayout.SetOnTouchListener(detector);
		}
		
		
		
		/// <summary>
		/// Captured by the first animation call or by SetAnimationOriginalToCurrent. The
		/// relative-origin methods measure their offsets from it.
		/// </summary>
		private RectangleF? originalFrame = null;
		
        /// <summary>
        /// Scale requested by the previous center-scale animation, already applied to the frame.
        /// </summary>
        private SizeF lastScale = new SizeF(1F,1F);
		/**
		 * <summary>Resets last scale</summary>
		 */
		public void ResetLastScale() {lastScale = new SizeF(1F,1F);}
        
		public void AnimateCenterScaleTranslateX(float newAlpha, float scaleX, float scaleY, float translateX, float translateY, float duration){
			AnimateCenterScaleTranslateX(newAlpha,scaleX,scaleY,translateX,translateY,duration,null);
		}
        
		public void AnimateCenterScaleTranslateX(float newAlpha, float scaleX, float scaleY, float translateX, float translateY, float duration, EventHandler finished){
			if(originalFrame == null)
				originalFrame = new RectangleF(this.frame.X,this.frame.Y,this.frame.Width,this.frame.Height);
			
			// The requested scale is relative to the size before any scaling, so the scale already
			// applied is divided out. For example, width 100 with scaleX 2 ends at 200; a later
			// scaleX 3 gives absScaleX 1.5 and a width of 300.
			float absScaleX = scaleX/lastScale.Width;
			float absScaleY = scaleY/lastScale.Height;
			
			
			// translateX and translateY are the target center in design units; each delta is
			// measured from the current center.
			float deltaX = translateX-(this.frame.X+frame.Width/2F);
			float deltaY = translateY-(this.frame.Y+frame.Height/2F);
			
			TranslateAnimation move = new TranslateAnimation(0F, SreenSizeX(deltaX),0F,SreenSizeY(deltaY));
			// Move and scale do not persist, because the end handler assigns the resulting Frame.
			// The alpha animation does persist.
			move.FillEnabled = true;move.FillAfter=false;
			move.Duration = (long)(1000*duration);
			
			ScaleAnimation scale = new ScaleAnimation(1,absScaleX,1,absScaleY,Dimension.RelativeToSelf,.5F,Dimension.RelativeToSelf,.5F);
			scale.FillEnabled = true;scale.FillAfter=false;
			scale.Duration = (long)(1000*duration);
			
			AlphaAnimation anim = null;
			if(alpha != newAlpha){
			anim = new AlphaAnimation(alpha, newAlpha);
			anim.Duration = (long)(1000*duration);
			anim.FillEnabled = true;
			anim.FillAfter=true;
			}
			
			AnimationSet animationSet = new AnimationSet(true);
			animationSet.AddAnimation(scale);animationSet.AddAnimation(move);
			
			if(anim != null)
				animationSet.AddAnimation(anim);
			
			animationSet.AnimationEnd += delegate(object s, Android.Views.Animations.Animation.AnimationEndEventArgs e) { 
				
				// The new frame is centered on (translateX, translateY) with the scaled size.
				this.Frame = new RectangleF(translateX-this.frame.Width*absScaleX/2F,translateY-this.frame.Height*absScaleY/2F,this.frame.Width*absScaleX,this.frame.Height*absScaleY);
				lastScale.Width = scaleX;
				lastScale.Height = scaleY;
				// A zero-length animation holds newAlpha and records it as alpha.
				AnimateAlpha(newAlpha,newAlpha,0F);
				
				System.Threading.Thread.Sleep(2);
				if(finished != null)
					finished(s,e); 
			};
			
			StartAnimation(animationSet);
		}

		public void SetAnimationOriginalToCurrent()
		{
			// Makes the current frame the reference for later relative-origin animations.
			originalFrame = new RectangleF(this.frame.X,this.frame.Y,this.frame.Width,this.frame.Height);
		}
        
		public void AnimateTranslateYRelativeOrigin(float newAlpha, float translateY, float duration){
			AnimateTranslateYRelativeOrigin(newAlpha,translateY,duration,null);
		}
		
		public void AnimateTranslateYRelativeOrigin(float newAlpha, float translateY, float duration, EventHandler finished){
			if(originalFrame == null)
				originalFrame = new RectangleF(this.frame.X,this.frame.Y,this.frame.Width,this.frame.Height);
			// translateY is an offset from the original Y, and deltaY is what remains of it. For
			// example, original Y 100, current Y 130 and translateY 50 give deltaY 20, ending at Y
			// 150.
			float deltaY = translateY-(frame.Y-originalFrame.Value.Y);

			
			TranslateAnimation move = new TranslateAnimation(0F, 0F,0F,SreenSizeY(deltaY));
			move.FillEnabled = true;move.FillAfter=false;
			move.Duration = (long)(1000*duration);
			
			AlphaAnimation anim = null;
			if(alpha != newAlpha){
			anim = new AlphaAnimation(alpha, newAlpha);
			anim.Duration = (long)(1000*duration);
			anim.FillEnabled = true;
			anim.FillAfter=true;
			}
			
			AnimationSet animationSet = new AnimationSet(true);
			animationSet.AddAnimation(move);
			
			if(anim != null)
				animationSet.AddAnimation(anim);
			
			animationSet.AnimationEnd += delegate(object s, Android.Views.Animations.Animation.AnimationEndEventArgs e) { 
				// The end frame is shifted by deltaY from the frame current when the animation
				// ends.
				Frame = new RectangleF(this.frame.X,this.frame.Y+deltaY,this.frame.Width,this.frame.Height);
				if(finished != null)
					finished(s,e); 
			};
			
			StartAnimation(animationSet);
		}
		
		public void AnimateTranslateXRelativeOrigin(float newAlpha, float translateX, float duration){
			AnimateTranslateXRelativeOrigin(newAlpha,translateX,duration,null);
		}
		
		public void AnimateTranslateXRelativeOrigin(float newAlpha, float translateX, float duration, EventHandler finished){
			if(originalFrame == null)
				originalFrame = new RectangleF(this.frame.X,this.frame.Y,this.frame.Width,this.frame.Height);
			// Same as the Y variant along x: translateX is measured from originalFrame.X.
			float deltaX = translateX-(frame.X-originalFrame.Value.X);

			
			TranslateAnimation move = new TranslateAnimation(0F, SreenSizeX(deltaX),0F,0F);
			move.FillEnabled = true;move.FillAfter=false;
			move.Duration = (long)(1000*duration);
			
			AlphaAnimation anim=null;
			if(alpha != newAlpha){
			anim = new AlphaAnimation(alpha, newAlpha);
			anim.Duration = (long)(1000*duration);
			anim.FillEnabled = true;
			anim.FillAfter=true;
			}
			AnimationSet animationSet = new AnimationSet(true);
			animationSet.AddAnimation(move);

			if(anim != null)
				animationSet.AddAnimation(anim);
			
			animationSet.AnimationEnd += delegate(object s, Android.Views.Animations.Animation.AnimationEndEventArgs e) { 
				Frame = new RectangleF(this.frame.X+deltaX,this.frame.Y,this.frame.Width,this.frame.Height);
				if(finished != null)
					finished(s,e); 
			};
			
			StartAnimation(animationSet);
		}
		
		public bool ContainsPoint(float x, float y){
			int[] localtion = new int[2];
			this.GetLocationOnScreen(localtion);
			
			var leftViewMarginScreenCoordinates=localtion[0];
			var topViewMarginScreenCoordinates=localtion[1];
			
			// Compares raw screen pixels. Because the comparisons are strict, points on the edges
			// count as outside.
			if((x > leftViewMarginScreenCoordinates && x < leftViewMarginScreenCoordinates+Width) && (y >topViewMarginScreenCoordinates && y < topViewMarginScreenCoordinates+Height))
			   return true;
			return false;
		}
		
       
		/* Multicount, overall auto count is needed, in order to avoid ID mix ups
		 * */
		public static int GlobalCount=0;
		/* Common static screen settings
		 * */
		public static float ScreenKx = 1F;
		/// <summary>
		/// ScreenKx and ScreenKy stay 1 until SetScreenCoeficients runs, so earlier conversions
		/// treat design units as pixels.
		/// </summary>
		public static float ScreenKy = 1F;
		/// <summary>
		/// Written only for screens wider than the design ratio; otherwise it keeps its previous
		/// value.
		/// </summary>
		public static float ScreenXMargin = 0F;
		public static float ScreenYMargin = 0F;
		/// <summary>
		/// After initialization the design width is 320 and the height is at least 480; both are 0
		/// before.
		/// </summary>
		public static float ScreenW = 0F;
		public static float ScreenH = 0F;
		
		/// <summary>
		/// By default this is YES. Specifies whether the status bar should be visible or not.
		/// </summary>
		public static bool IsStatusBarVisible = true;
		
		/// <summary>
		/// Set from the screen density in SetScreenCoeficients; .95 until then.
		/// </summary>
		public static float FontScale = .95F;
		/// <summary>
		/// Frame checks this flag and computes the factors on first use.
		/// </summary>
		static bool uiConstantsInitalized=false;
    }
}
