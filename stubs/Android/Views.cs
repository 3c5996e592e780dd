// Stand-in for Android: Android.Views (+ Animations, InputMethods). Views keep their state and give it back; drawing does nothing.
// Frames (Left/Top/Width/Height) are set by the device's layout pass (Android.Hosting.Layout).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hosting;
using Android.OS;
using Android.Views.Animations;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }
	public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
	public enum Keycode { Unknown = 0, Home = 3, Back = 4, Call = 5, Num0 = 7, DpadCenter = 23, VolumeUp = 24, VolumeDown = 25, Camera = 27, Tab = 61, Space = 62, Enter = 66, Del = 67, Menu = 82, Search = 84 }
	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, FillHorizontal = 7, CenterVertical = 16, Center = 17,
		Top = 48, Bottom = 80, FillVertical = 112, Fill = 119, Start = 8388611, End = 8388613
	}
	[Flags]
	public enum SoftInput
	{
		StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5,
		AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48
	}
	public enum WindowFeatures { OptionsPanel = 0, NoTitle = 1, Progress = 2, IndeterminateProgress = 5, CustomTitle = 7, ActionBar = 8 }
	[Flags]
	public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, ForceNotFullscreen = 2048, DimBehind = 2 }
	public enum SoundEffects { Click = 0 }
	public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3 }

	public interface IViewParent { }
	public interface IWindowManager { Display DefaultDisplay { get; } }
	public interface IMenu { }
	public interface IMenuItem { }

	public class Display : Java.Lang.Object
	{
		public int Width { get { return Device.ScreenWidth; } }
		public int Height { get { return Device.ScreenHeight; } }
		/// <summary>
		/// Always 0; Android gives the screen's current rotation.
		/// </summary>
		public int Rotation { get { return 0; } }
		public void GetMetrics(Util.DisplayMetrics m) { Device.FillMetrics(m); }
		public void GetSize(Point p) { p.X = Width; p.Y = Height; }
	}

	public class Window : Java.Lang.Object
	{
		internal WindowManagerFlags Flags;
		internal SoftInput SoftInputMode;
		internal Window(ViewGroup decor) { DecorView = decor; }
		public View DecorView { get; private set; }
		public void AddFlags(WindowManagerFlags f) { Flags |= f; }
		public void ClearFlags(WindowManagerFlags f) { Flags &= ~f; }
		public void SetFlags(WindowManagerFlags f, WindowManagerFlags mask) { Flags = Flags & ~mask | f & mask; }
		public void SetSoftInputMode(SoftInput mode) { SoftInputMode = mode; }
		public bool RequestFeature(WindowFeatures f) { return true; }
		public void SetBackgroundDrawable(Drawable d) { DecorView.Background = d; }
		/// <summary>
		/// Both ignore their arguments here; Android sizes and places the window with them.
		/// </summary>
		public void SetLayout(int width, int height) { }
		public void SetGravity(GravityFlags g) { }
		public View CurrentFocus { get { return Device.Current.Focused != null && Device.Current.Focused.IsIn(DecorView) ? Device.Current.Focused : null; } }
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEventActions Action { get; private set; }
		public Keycode KeyCode { get; private set; }
	}

	public class MotionEvent : Java.Lang.Object
	{
		internal float x, y;
		internal MotionEvent(MotionEventActions action, float rawX, float rawY) { Action = action; RawX = x = rawX; RawY = y = rawY; }
		/// <summary>
		/// The times and meta state are dropped; the event has one pointer, and its EventTime is
		/// read when asked, not when the event happened.
		/// </summary>
		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) { return new MotionEvent(action, x, y); }
		public MotionEventActions Action { get; private set; }
		public MotionEventActions ActionMasked { get { return Action; } }
		public float RawX { get; private set; }
		public float RawY { get; private set; }
		public float X { get { return x; } }
		public float Y { get { return y; } }
		public float GetX() { return x; }
		public float GetY() { return y; }
		public float GetX(int pointer) { return x; }
		public float GetY(int pointer) { return y; }
		public int PointerCount { get { return 1; } }
		public long EventTime { get { return System.Environment.TickCount; } }
		public void Recycle() { }
	}

	public class ViewConfiguration : Java.Lang.Object
	{
		public static ViewConfiguration Get(Context c) { return new ViewConfiguration(); }
		public int ScaledTouchSlop { get { return (int)(8 * Device.Density); } }
		public int ScaledMinimumFlingVelocity { get { return (int)(50 * Device.Density); } }
		public int ScaledMaximumFlingVelocity { get { return (int)(8000 * Device.Density); } }
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;
		LayoutInflater(Context c) { context = c; }
		public static LayoutInflater From(Context c) { return new LayoutInflater(c); }
		public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }
		public View Inflate(int resource, ViewGroup root, bool attachToRoot) { return Inflater.Inflate(context, resource, root, attachToRoot); }
	}

	class Binder : Java.Lang.Object, IBinder { }

	public class View : Java.Lang.Object, Drawable.ICallback
	{
		public interface IOnClickListener { void OnClick(View v); }
		public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
		public interface IOnLongClickListener { bool OnLongClick(View v); }
		public interface IOnKeyListener { bool OnKey(View v, Keycode keyCode, KeyEvent e); }
		public interface IOnFocusChangeListener { void OnFocusChange(View v, bool hasFocus); }
		public class TouchEventArgs : EventArgs { public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; } public bool Handled { get; set; } public MotionEvent Event { get; private set; } }
		public class KeyEventArgs : EventArgs { public KeyEventArgs(bool handled, Keycode code, KeyEvent e) { Handled = handled; KeyCode = code; Event = e; } public bool Handled { get; set; } public Keycode KeyCode { get; private set; } public KeyEvent Event { get; private set; } }
		public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; private set; } }
		public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }

		static readonly IBinder token = new Binder();
		internal int frameX, frameY, width, height;
		internal IOnClickListener clickListener;
		internal IOnTouchListener touchListener;
		IOnKeyListener keyListener;
		IOnFocusChangeListener focusListener;
		EventHandler click;
		bool? clickable;
		bool enabled = true;
		readonly Dictionary<int, Java.Lang.Object> tags = new Dictionary<int, Java.Lang.Object>();

		public View(Context context) { Context = context ?? App.Application.Context; }
		public View(Context context, Util.IAttributeSet attrs) : this(context) { }
		public View(Context context, Util.IAttributeSet attrs, int defStyle) : this(context) { }
		public View(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { Context = App.Application.Context; }

		public Context Context { get; private set; }
		public int Id { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public Java.Lang.Object GetTag(int key) { Java.Lang.Object o; return tags.TryGetValue(key, out o) ? o : null; }
		public void SetTag(int key, Java.Lang.Object o) { tags[key] = o; }
		public ViewStates Visibility { get; set; }
		public virtual bool Enabled { get { return enabled; } set { enabled = value; } }
		public bool Selected { get; set; }
		public bool Pressed { get; set; }
		public bool Focusable { get; set; }
		public bool FocusableInTouchMode { get; set; }
		public bool Clickable { get { return clickable ?? (click != null || clickListener != null || DefaultClickable); } set { clickable = value; } }
		internal virtual bool DefaultClickable { get { return false; } }
		public bool LongClickable { get; set; }
		public bool KeepScreenOn { get; set; }
		public bool SoundEffectsEnabled { get; set; } = true;
		public bool HapticFeedbackEnabled { get; set; } = true;
		public bool IsInEditMode { get { return false; } }
		public float Alpha { get; set; } = 1;
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public string ContentDescription { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public IViewParent Parent { get; internal set; }
		public Drawable Background { get; set; }
		/// <summary>
		/// One shared token for every view, never null, where Android gives null for a view not
		/// attached to a window.
		/// </summary>
		public IBinder WindowToken { get { return token; } }
		public View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }

		public void SetBackgroundColor(Color c) { Background = new ColorDrawable(c); }
		public void SetBackgroundDrawable(Drawable d) { Background = d; }
		/// <summary>
		/// The id is ignored and the background becomes an empty ColorDrawable, not the resource's
		/// drawable.
		/// </summary>
		public void SetBackgroundResource(int id) { Background = new ColorDrawable(); }

		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }

		// The frame from the last layout pass, relative to the parent.
		public int Left { get { return frameX - ((Parent as View)?.frameX ?? 0); } }
		public int Top { get { return frameY - ((Parent as View)?.frameY ?? 0); } }
		public int Right { get { return Left + width; } }
		public int Bottom { get { return Top + height; } }
		public int Width { get { return width; } }
		public int Height { get { return height; } }
		public int MeasuredWidth { get { return width; } }
		public int MeasuredHeight { get { return height; } }
		/// <summary>
		/// TranslationX and TranslationY are not added, unlike Android's getX and getY.
		/// </summary>
		public float GetX() { return Left; }
		public float GetY() { return Top; }
		public void GetLocationOnScreen(int[] loc) { loc[0] = frameX; loc[1] = frameY; }
		public void GetLocationInWindow(int[] loc) { GetLocationOnScreen(loc); }
		/// <summary>
		/// Not clipped by parents or the screen, unlike Android; true only when the view has both a
		/// width and a height.
		/// </summary>
		public bool GetLocalVisibleRect(Rect r) { r.Left = 0; r.Top = 0; r.Right = width; r.Bottom = height; return width > 0 && height > 0; }
		public void GetHitRect(Rect r) { r.Left = Left; r.Top = Top; r.Right = Right; r.Bottom = Bottom; }
		/// <summary>
		/// Both do nothing; the frame comes only from SetFrame, and MeasuredWidth and
		/// MeasuredHeight just return that frame's size.
		/// </summary>
		public void Measure(int widthSpec, int heightSpec) { }
		public void Layout(int l, int t, int r, int b) { }
		internal void SetFrame(int x, int y, int w, int h)
		{
			bool changed = w != width || h != height;
			int ow = width, oh = height;
			frameX = x; frameY = y; width = w; height = h;
			if (changed) OnSizeChanged(w, h, ow, oh);
		}
		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
		protected virtual void OnDraw(Canvas canvas) { }
		public virtual void Invalidate() { }
		public void PostInvalidate() { }
		public virtual void RequestLayout() { }
		public void ForceLayout() { }
		internal bool IsIn(View root) { for (View v = this; v != null; v = v.Parent as View) if (v == root) return true; return false; }
		internal bool Shown { get { for (View v = this; v != null; v = v.Parent as View) if (v.Visibility != ViewStates.Visible) return false; return true; } }

		public void BringToFront() { (Parent as ViewGroup)?.BringChildToFront(this); }

		public Animation Animation { get; set; }
		public void StartAnimation(Animation a) { Animation = a; a.Run(this); }
		public void ClearAnimation() { Animation?.Cancel(); Animation = null; }

		public bool Post(Action action) { Looper.MainLooper.Enqueue(action, 0, this); return true; }
		public bool PostDelayed(Action action, long delay) { Looper.MainLooper.Enqueue(action, delay, this); return true; }
		public bool RemoveCallbacks(Action action) { Looper.MainLooper.Remove(this, action, int.MinValue); return true; }

		public event EventHandler Click { add { click += value; } remove { click -= value; } }
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<KeyEventArgs> KeyPress;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public void SetOnClickListener(IOnClickListener l) { clickListener = l; }
		public void SetOnTouchListener(IOnTouchListener l) { touchListener = l; }
		/// <summary>
		/// The listener is dropped, so PerformLongClick reaches only the LongClick event; Android
		/// keeps it and makes the view long-clickable.
		/// </summary>
		public void SetOnLongClickListener(IOnLongClickListener l) { }
		public void SetOnKeyListener(IOnKeyListener l) { keyListener = l; }
		public void SetOnFocusChangeListener(IOnFocusChangeListener l) { focusListener = l; }
		internal bool HasClickHandler { get { return click != null || clickListener != null; } }
		internal bool HasTouchHandler { get { return touchListener != null || Touch != null; } }

		public virtual bool PerformClick()
		{
			bool any = HasClickHandler;
			clickListener?.OnClick(this);
			click?.Invoke(this, EventArgs.Empty);
			return any;
		}
		public bool PerformLongClick() { var e = new LongClickEventArgs(false); LongClick?.Invoke(this, e); return e.Handled; }
		public void PlaySoundEffect(SoundEffects effect) { }
		public bool PerformHapticFeedback(FeedbackConstants c) { return true; }

		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			if (touchListener != null && Enabled && touchListener.OnTouch(this, e)) return true;
			if (Touch != null && Enabled) { var a = new TouchEventArgs(true, e); Touch(this, a); if (a.Handled) return true; }
			return OnTouchEvent(e);
		}
		public virtual bool OnTouchEvent(MotionEvent e)
		{
			if (!Clickable) return false;
			if (Enabled && e.Action == MotionEventActions.Up) PerformClick();
			return true;
		}
		// A key from the device: key listeners first, then the view's own handling.
		internal virtual bool DispatchKey(KeyEvent e)
		{
			if (keyListener != null && keyListener.OnKey(this, e.KeyCode, e)) return true;
			if (KeyPress != null) { var a = new KeyEventArgs(true, e.KeyCode, e); KeyPress(this, a); if (a.Handled) return true; }
			return false;
		}

		public bool IsFocused { get { return Device.Current.Focused == this; } }
		/// <summary>
		/// True only for the focused view itself; Android's hasFocus is also true when a view
		/// inside holds the focus.
		/// </summary>
		public bool HasFocus { get { return IsFocused; } }
		/// <summary>
		/// Focusable and visibility are not checked and the result is always true; Android refuses
		/// focus to views that cannot take it.
		/// </summary>
		public bool RequestFocus()
		{
			var d = Device.Current; var old = d.Focused;
			if (old == this) return true;
			d.Focused = this;
			old?.FocusChanged(false);
			FocusChanged(true);
			return true;
		}
		// As Android's ViewGroup.clearFocus, this also clears the focus of a view inside.
		public void ClearFocus() { var f = Device.Current.Focused; if (f != null && f.IsIn(this)) { Device.Current.Focused = null; f.FocusChanged(false); } }
		void FocusChanged(bool has) { focusListener?.OnFocusChange(this, has); FocusChange?.Invoke(this, new FocusChangeEventArgs(has)); }

		public virtual View FindViewById(int id) { return id == Id && id != 0 ? this : null; }
		public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }
		public View FindViewWithTag(Java.Lang.Object tag) { return Device.All(this).FirstOrDefault(v => Equals(v.Tag, tag)); }
	}

	public abstract class ViewGroup : View, IViewParent
	{
		public class LayoutParams : Java.Lang.Object
		{
			public const int FillParent = -1, MatchParent = -1, WrapContent = -2;
			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
			public int Width { get; set; }
			public int Height { get; set; }
		}
		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public MarginLayoutParams(LayoutParams source) : base(source) { }
			public MarginLayoutParams(MarginLayoutParams source) : base(source)
			{
				LeftMargin = source.LeftMargin; TopMargin = source.TopMargin; RightMargin = source.RightMargin; BottomMargin = source.BottomMargin;
			}
			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }
			public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}

		internal readonly List<View> children = new List<View>();
		View touchTarget;
		protected ViewGroup(Context context) : base(context) { }
		protected ViewGroup(Context context, Util.IAttributeSet attrs) : base(context, attrs) { }
		protected ViewGroup(Context context, Util.IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		protected ViewGroup(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		internal virtual LayoutParams DefaultParams() { return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent); }
		public int ChildCount { get { return children.Count; } }
		public View GetChildAt(int index) { return index >= 0 && index < children.Count ? children[index] : null; }
		public int IndexOfChild(View child) { return children.IndexOf(child); }
		public virtual void AddView(View child) { AddView(child, -1, child.LayoutParameters ?? DefaultParams()); }
		public virtual void AddView(View child, int index) { AddView(child, index, child.LayoutParameters ?? DefaultParams()); }
		public virtual void AddView(View child, LayoutParams lp) { AddView(child, -1, lp); }
		public virtual void AddView(View child, int width, int height) { AddView(child, -1, new LayoutParams(width, height)); }
		public virtual void AddView(View child, int index, LayoutParams lp)
		{
			if (child.Parent != null) throw new Java.Lang.RuntimeException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.LayoutParameters = lp;
			child.Parent = this;
			if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
		}
		public virtual void RemoveView(View view) { if (children.Remove(view)) Detach(view); }
		public void RemoveViewAt(int index) { var v = children[index]; children.RemoveAt(index); Detach(v); }
		public void RemoveViewInLayout(View view) { RemoveView(view); }
		public virtual void RemoveAllViews() { foreach (var v in children.ToList()) Detach(v); children.Clear(); }
		public void RemoveAllViewsInLayout() { RemoveAllViews(); }
		void Detach(View v) { v.Parent = null; if (touchTarget == v) touchTarget = null; }
		public void BringChildToFront(View child) { if (children.Remove(child)) children.Add(child); }
		public override View FindViewById(int id)
		{
			if (id != 0 && id == Id) return this;
			foreach (var c in children) { var f = c.FindViewById(id); if (f != null) return f; }
			return null;
		}
		public virtual bool OnInterceptTouchEvent(MotionEvent e) { return false; }

		// Down picks the topmost child under the point that takes it; the rest of the gesture goes to that child.
		public override bool DispatchTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down)
			{
				touchTarget = null;
				if (!OnInterceptTouchEvent(e))
					for (int i = children.Count - 1; i >= 0; i--)
					{
						var c = children[i];
						if (c.Visibility != ViewStates.Visible || e.RawX < c.frameX || e.RawX >= c.frameX + c.width || e.RawY < c.frameY || e.RawY >= c.frameY + c.height) continue;
						if (c.DispatchTouchEvent(Local(e, c))) { touchTarget = c; return true; }
					}
			}
			else if (touchTarget != null)
			{
				var t = touchTarget;
				if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel) touchTarget = null;
				if (OnInterceptTouchEvent(e)) { t.DispatchTouchEvent(Local(new MotionEvent(MotionEventActions.Cancel, e.RawX, e.RawY), t)); return base.DispatchTouchEvent(Local(e, this)); }
				return t.DispatchTouchEvent(Local(e, t));
			}
			return base.DispatchTouchEvent(e);
		}
		static MotionEvent Local(MotionEvent e, View v) { return new MotionEvent(e.Action, e.RawX, e.RawY) { x = e.RawX - v.frameX, y = e.RawY - v.frameY }; }
	}
}

namespace Android.Views.Animations
{
	public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }
	public interface IInterpolator { }
	public class LinearInterpolator : Java.Lang.Object, IInterpolator { }
	public class AccelerateInterpolator : Java.Lang.Object, IInterpolator { public AccelerateInterpolator() { } public AccelerateInterpolator(float f) { } }
	public class DecelerateInterpolator : Java.Lang.Object, IInterpolator { public DecelerateInterpolator() { } public DecelerateInterpolator(float f) { } }
	public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator { }

	// Nothing moves on the device; an animation only keeps time: it starts at once and ends after its duration.
	public class Animation : Java.Lang.Object
	{
		public interface IAnimationListener { void OnAnimationStart(Animation a); void OnAnimationEnd(Animation a); void OnAnimationRepeat(Animation a); }
		public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs(Animation a) { Animation = a; } public Animation Animation { get; private set; } }
		public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation a) { Animation = a; } public Animation Animation { get; private set; } }
		public class AnimationRepeatEventArgs : EventArgs { public AnimationRepeatEventArgs(Animation a) { Animation = a; } public Animation Animation { get; private set; } }
		IAnimationListener listener;
		int run;
		public virtual long Duration { get; set; }
		public long StartOffset { get; set; }
		public bool FillAfter { get; set; }
		public bool FillBefore { get; set; }
		public bool FillEnabled { get; set; }
		public int RepeatCount { get; set; }
		public IInterpolator Interpolator { get; set; }
		public bool HasStarted { get; private set; }
		public bool HasEnded { get; private set; }
		public event EventHandler<AnimationStartEventArgs> AnimationStart;
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;
		public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;
		public void SetAnimationListener(IAnimationListener l) { listener = l; }
		internal void Run(View v)
		{
			int me = ++run;
			HasStarted = true; HasEnded = false;
			listener?.OnAnimationStart(this);
			AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
			// A negative RepeatCount, which in Android repeats forever, ends after one duration
			// here, and AnimationRepeat is never raised.
			Looper.MainLooper.Enqueue(() => { if (run == me && !HasEnded) End(); }, StartOffset + Duration * (RepeatCount < 0 ? 1 : RepeatCount + 1), this);
		}
		void End()
		{
			HasEnded = true;
			listener?.OnAnimationEnd(this);
			AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
		}
		public void Cancel() { if (HasStarted && !HasEnded) End(); run++; }
		public void Reset() { run++; HasStarted = HasEnded = false; }
		/// <summary>
		/// Does nothing; only View.StartAnimation runs the timer, where Android's start marks the
		/// animation to begin on the next frame.
		/// </summary>
		public void Start() { }
	}
	public class AlphaAnimation : Animation { public AlphaAnimation(float from, float to) { } }
	public class TranslateAnimation : Animation
	{
		public TranslateAnimation(float fromX, float toX, float fromY, float toY) { }
		public TranslateAnimation(Dimension fxt, float fx, Dimension txt, float tx, Dimension fyt, float fy, Dimension tyt, float ty) { }
	}
	public class ScaleAnimation : Animation
	{
		public ScaleAnimation(float fromX, float toX, float fromY, float toY) { }
		public ScaleAnimation(float fromX, float toX, float fromY, float toY, Dimension pxt, float px, Dimension pyt, float py) { }
	}
	public class RotateAnimation : Animation
	{
		public RotateAnimation(float from, float to) { }
		public RotateAnimation(float from, float to, Dimension pxt, float px, Dimension pyt, float py) { }
	}
	public class AnimationSet : Animation
	{
		readonly List<Animation> parts = new List<Animation>();
		long? duration;
		public AnimationSet(bool shareInterpolator) { }
		public void AddAnimation(Animation a) { parts.Add(a); }
		public IList<Animation> Animations { get { return parts; } }
		public override long Duration { get { return duration ?? (parts.Count == 0 ? 0 : parts.Max(p => p.StartOffset + p.Duration)); } set { duration = value; } }
	}
	public static class AnimationUtils
	{
		// An animation resource becomes a timed animation of the duration its XML names (300 ms when none).
		public static Animation LoadAnimation(Context context, int id) { return new AnimationSet(true) { Duration = Inflater.AnimationDuration(id) }; }
	}
}

namespace Android.Views.InputMethods
{
	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
	public enum ShowFlags { Implicit = 1, Forced = 2 }
	public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
	public class InputMethodManager : Java.Lang.Object
	{
		public bool HideSoftInputFromWindow(IBinder token, HideSoftInputFlags flags) { return true; }
		public bool ShowSoftInput(View view, ShowFlags flags) { return true; }
		public void ToggleSoftInput(ShowFlags show, HideSoftInputFlags hide) { }
		/// <summary>
		/// Always false; Android's isActive tells whether an input method is active.
		/// </summary>
		public bool IsActive { get { return false; } }
	}
}
