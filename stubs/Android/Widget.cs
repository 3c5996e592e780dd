// Stand-in for Android: Android.Widget and Android.Webkit. Widgets keep their state (text, colours, images, checked, adapter rows).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hosting;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum LayoutRules
	{
		LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8,
		AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15
	}
	public enum Orientation { Horizontal = 0, Vertical = 1 }
	public enum ToastLength { Short = 0, Long = 1 }
	public enum TranscriptMode { Disabled = 0, Normal = 1, AlwaysScroll = 2 }

	public class RelativeLayout : ViewGroup
	{
		public new class LayoutParams : MarginLayoutParams
		{
			public const int True = -1;
			internal readonly int[] Rules = new int[16];
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
			public LayoutParams(MarginLayoutParams source) : base(source) { }
			public LayoutParams(LayoutParams source) : base(source) { Array.Copy(source.Rules, Rules, 16); }
			public void AddRule(LayoutRules verb) { Rules[(int)verb] = True; }
			public void AddRule(LayoutRules verb, int anchor) { Rules[(int)verb] = anchor; }
			public void RemoveRule(LayoutRules verb) { Rules[(int)verb] = 0; }
			public int[] GetRules() { return Rules; }
		}
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public RelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		public RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		internal override ViewGroup.LayoutParams DefaultParams() { return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent); }
		/// <summary>
		/// Gravity is ignored in this stub, unlike Android, where it positions the children inside
		/// the layout.
		/// </summary>
		public void SetGravity(GravityFlags g) { }
	}

	public class FrameLayout : ViewGroup
	{
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
			public GravityFlags Gravity { get; set; }
		}
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public class LinearLayout : ViewGroup
	{
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; }
		}
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public Orientation Orientation { get; set; }
		/// <summary>
		/// Gravity is ignored here, unlike Android, where it aligns the children.
		/// </summary>
		public void SetGravity(GravityFlags g) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		/// <summary>
		/// The scroll calls do nothing in this stub, unlike Android, where they move the visible
		/// content.
		/// </summary>
		public void ScrollTo(int x, int y) { }
		public void FullScroll(FocusSearchDirection d) { }
		public void SmoothScrollTo(int x, int y) { }
	}
	public enum FocusSearchDirection { Up = 33, Down = 130 }
	public class HorizontalScrollView : FrameLayout { public HorizontalScrollView(Context context) : base(context) { } }

	public class TextView : View
	{
		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, Views.InputMethods.ImeAction action, KeyEvent e) { Handled = handled; ActionId = action; Event = e; }
			public bool Handled { get; set; }
			public Views.InputMethods.ImeAction ActionId { get; private set; }
			public KeyEvent Event { get; private set; }
		}
		Java.Lang.ICharSequence text = new Java.Lang.String("");
		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public TextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		public TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public string Text { get { return text.ToString(); } set { TextFormatted = new Java.Lang.String(value ?? ""); } }
		public Java.Lang.ICharSequence TextFormatted
		{
			get { return text; }
			set
			{
				string before = text.ToString(), after = value?.ToString() ?? "";
				BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(before, 0, before.Length, after.Length));
				text = value ?? new Java.Lang.String("");
				TextChanged?.Invoke(this, new TextChangedEventArgs(after, 0, before.Length, after.Length));
				AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(after)));
			}
		}
		public void SetText(string s, BufferType type) { Text = s; }
		public void SetText(int resId) { Text = Context.GetString(resId); }
		public void Append(string s) { Text = Text + s; }
		public int Length() { return Text.Length; }
		public enum BufferType { Normal, Spannable, Editable }
		public string Hint { get; set; }
		public Java.Lang.ICharSequence HintFormatted { get { return Hint == null ? null : new Java.Lang.String(Hint); } set { Hint = value?.ToString(); } }
		public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;
		internal bool OnEditorAction(Views.InputMethods.ImeAction a)
		{
			if (EditorAction == null) return false;
			var e = new EditorActionEventArgs(false, a, null); EditorAction(this, e); return e.Handled;
		}

		public Color CurrentTextColor { get; private set; }
		public ColorStateList TextColors { get; private set; }
		public void SetTextColor(Color c) { CurrentTextColor = c; TextColors = null; }
		public void SetTextColor(ColorStateList c) { TextColors = c; CurrentTextColor = new Color(c.DefaultColor); }
		public void SetHintTextColor(Color c) { }
		public void SetHighlightColor(Color c) { }
		public void SetLinkTextColor(Color c) { }
		public void SetShadowLayer(float radius, float dx, float dy, Color c) { }
		public float TextSize { get; set; } = 14 * Device.Density;
		public void SetTextSize(ComplexUnitType unit, float size) { TextSize = TypedValue.ApplyDimension(unit, size, new DisplayMetrics()); }
		public Typeface Typeface { get; set; }
		public void SetTypeface(Typeface tf) { Typeface = tf; }
		/// <summary>
		/// The style argument is dropped, unlike Android, where it applies bold or italic even when
		/// the typeface lacks that style.
		/// </summary>
		public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; }
		public GravityFlags Gravity { get; set; }
		public InputTypes InputType { get; set; } = InputTypes.ClassText;
		public Views.InputMethods.ImeAction ImeOptions { get; set; }
		public void SetImeActionLabel(string label, Views.InputMethods.ImeAction id) { }
		public int MaxLines { get; private set; } = int.MaxValue;
		public void SetMaxLines(int n) { MaxLines = n; }
		/// <summary>
		/// Only the maximum is set here, unlike Android, whose setLines fixes both the minimum and
		/// maximum line count to n.
		/// </summary>
		public void SetLines(int n) { MaxLines = n; }
		public void SetMinLines(int n) { }
		public void SetSingleLine(bool single) { MaxLines = single ? 1 : int.MaxValue; }
		public void SetSingleLine() { SetSingleLine(true); }
		public void SetLineSpacing(float add, float mult) { }
		public void SetMaxWidth(int px) { }
		public void SetHorizontallyScrolling(bool b) { }
		public TextUtils.TruncateAt Ellipsize { get; set; }
		public Text.Method.IMovementMethod MovementMethod { get; set; }
		public Text.Method.ITransformationMethod TransformationMethod { get; set; }
		/// <summary>
		/// Both ends always give the text length, and EditText.SetSelection does nothing, unlike
		/// Android, which tracks the real cursor and selection.
		/// </summary>
		public int SelectionStart { get { return Text.Length; } }
		public int SelectionEnd { get { return Text.Length; } }
		/// <summary>
		/// Filters are discarded, so text is never limited or altered, unlike Android, which
		/// applies them to typed and set text.
		/// </summary>
		public void SetFilters(IInputFilter[] filters) { }
		public void SetCompoundDrawablesWithIntrinsicBounds(Drawable l, Drawable t, Drawable r, Drawable b) { }
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { Focusable = true; }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
		public EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public void SetSelection(int index) { }
		public void SetSelection(int start, int stop) { }
		public void SelectAll() { }
	}
	public class AutoCompleteTextView : EditText { public AutoCompleteTextView(Context context) : base(context) { } }

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		internal override bool DefaultClickable { get { return true; } }
	}

	public abstract class CompoundButton : Button
	{
		public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; } public bool IsChecked { get; private set; } }
		bool isChecked;
		protected CompoundButton(Context context) : base(context) { }
		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public bool Checked
		{
			get { return isChecked; }
			set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
		}
		public void Toggle() { Checked = !Checked; }
		public event EventHandler<CheckedChangeEventArgs> CheckedChange;
		public override bool PerformClick() { Toggle(); return base.PerformClick(); }
		public void SetButtonDrawable(Drawable d) { }
	}
	public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { } }
	public class RadioButton : CompoundButton { public RadioButton(Context context) : base(context) { } public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { } }
	public class ToggleButton : CompoundButton
	{
		public ToggleButton(Context context) : base(context) { }
		public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public string TextOn { get; set; }
		public string TextOff { get; set; }
	}

	public class ImageView : View
	{
		public enum ScaleType { Matrix, FitXy, FitStart, FitCenter, FitEnd, Center, CenterCrop, CenterInside }
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public Drawable Drawable { get; private set; }
		public void SetImageBitmap(Bitmap bm) { Drawable = bm == null ? null : new BitmapDrawable(bm); }
		public void SetImageDrawable(Drawable d) { Drawable = d; }
		/// <summary>
		/// Any resource id gives a blank ColorDrawable, unlike Android, which loads the drawable
		/// that the id names.
		/// </summary>
		public void SetImageResource(int resId) { Drawable = new ColorDrawable(); }
		public void SetImageURI(Net.Uri uri) { Drawable = new BitmapDrawable(BitmapFactory.DecodeFile(uri.Path)); }
		public ScaleType Scale { get; private set; }
		public void SetScaleType(ScaleType s) { Scale = s; }
		public void SetAdjustViewBounds(bool b) { }
		public void SetColorFilter(Color c) { }
		public void SetAlpha(int a) { }
	}
	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { }
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
		internal override bool DefaultClickable { get { return true; } }
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ProgressBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
		public bool Indeterminate { get; set; }
		public int Max { get; set; } = 100;
		/// <summary>
		/// Progress is stored as given, unlike Android, which keeps it between 0 and Max.
		/// </summary>
		public int Progress { get; set; }
	}

	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		int GetItemViewType(int position);
		View GetView(int position, View convertView, ViewGroup parent);
		int ViewTypeCount { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
		void RegisterDataSetObserver(Database.DataSetObserver observer);
		void UnregisterDataSetObserver(Database.DataSetObserver observer);
	}
	public interface IListAdapter : IAdapter, IDisposable
	{
		bool AreAllItemsEnabled();
		bool IsEnabled(int position);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		readonly List<Database.DataSetObserver> observers = new List<Database.DataSetObserver>();
		protected BaseAdapter() { }
		protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) { }
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual int GetItemViewType(int position) { return 0; }
		public virtual int ViewTypeCount { get { return 1; } }
		public virtual bool HasStableIds { get { return false; } }
		public virtual bool IsEmpty { get { return Count == 0; } }
		public virtual bool AreAllItemsEnabled() { return true; }
		public virtual bool IsEnabled(int position) { return true; }
		public void RegisterDataSetObserver(Database.DataSetObserver o) { observers.Add(o); }
		public void UnregisterDataSetObserver(Database.DataSetObserver o) { observers.Remove(o); }
		public virtual void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
		public virtual void NotifyDataSetInvalidated() { foreach (var o in observers.ToList()) o.OnInvalidated(); }
	}
	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
		public override Java.Lang.Object GetItem(int position) { return Java.Lang.Object.Wrap(this[position]); }
	}

	public class ArrayAdapter<T> : BaseAdapter<T>
	{
		readonly List<T> items;
		readonly Context context;
		/// <summary>
		/// The items are copied and the layout id is ignored, unlike Android's ArrayAdapter, which
		/// keeps the caller's list and inflates the given layout for each row.
		/// </summary>
		public ArrayAdapter(Context context, int layout, IList<T> items) { this.context = context; this.items = items.ToList(); }
		public ArrayAdapter(Context context, int layout, T[] items) : this(context, layout, (IList<T>)items) { }
		public override T this[int position] { get { return items[position]; } }
		public override int Count { get { return items.Count; } }
		public override long GetItemId(int position) { return position; }
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var tv = convertView as TextView ?? new TextView(context);
			tv.Text = Convert.ToString(items[position]);
			return tv;
		}
	}

	// Rows are made through the adapter by the device's layout pass, as many as fit, from the first visible position.
	public abstract class AdapterView : ViewGroup
	{
		public interface IOnItemClickListener { void OnItemClick(AdapterView parent, View view, int position, long id); }
		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}
		class Observer : Database.DataSetObserver
		{
			readonly AdapterView v; public Observer(AdapterView v) { this.v = v; }
			public override void OnChanged() { v.Dirty = true; }
			public override void OnInvalidated() { v.Dirty = true; }
		}
		IListAdapter adapter;
		readonly Observer observer;
		internal bool Dirty = true;
		internal Tuple<int, int, int> Filled;
		internal readonly Dictionary<int, View> Rows = new Dictionary<int, View>();
		internal readonly List<View> Headers = new List<View>(), Footers = new List<View>();
		protected AdapterView(Context context) : base(context) { observer = new Observer(this); }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }
		protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { observer = new Observer(this); }
		public virtual IListAdapter Adapter
		{
			get { return adapter; }
			set
			{
				adapter?.UnregisterDataSetObserver(observer);
				adapter = value;
				adapter?.RegisterDataSetObserver(observer);
				Rows.Clear(); Dirty = true; FirstVisiblePosition = 0;
			}
		}
		public int FirstVisiblePosition { get; internal set; }
		public int LastVisiblePosition { get { return Rows.Count == 0 ? FirstVisiblePosition - 1 : Rows.Keys.Max(); } }
		public int Count { get { return (adapter?.Count ?? 0) + Headers.Count + Footers.Count; } }
		public virtual void SetSelection(int position) { FirstVisiblePosition = Math.Max(0, position); Dirty = true; }
		public event EventHandler<ItemClickEventArgs> ItemClick;
		public IOnItemClickListener OnItemClickListener { get; set; }
		public bool PerformItemClick(View view, int position, long id)
		{
			bool any = ItemClick != null || OnItemClickListener != null;
			OnItemClickListener?.OnItemClick(this, view, position, id);
			ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
			return any;
		}
		public Java.Lang.Object GetItemAtPosition(int position) { return adapter?.GetItem(position - Headers.Count); }
		// A touch that no row took clicks the row under it.
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (e.Action != MotionEventActions.Up) return true;
			foreach (var p in Rows)
				if (e.RawY >= p.Value.frameY && e.RawY < p.Value.frameY + p.Value.height)
				{
					int i = p.Key - Headers.Count;
					PerformItemClick(p.Value, p.Key, i >= 0 && i < (adapter?.Count ?? 0) ? adapter.GetItemId(i) : -1);
				}
			return true;
		}
		// Position of a row view (headers count first, as on Android).
		internal int PositionOf(View row) { foreach (var p in Rows) if (p.Value == row) return p.Key; return -1; }
	}

	public abstract class AbsListView : AdapterView
	{
		public interface IOnScrollListener { void OnScroll(AbsListView view, int first, int visible, int total); void OnScrollStateChanged(AbsListView view, ScrollState state); }
		public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }
		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
		}
		protected AbsListView(Context context) : base(context) { }
		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public Color CacheColorHint { get; set; }
		public TranscriptMode TranscriptMode { get; set; }
		public bool StackFromBottom { get; set; }
		public bool ScrollingCacheEnabled { get; set; }
		public bool FastScrollEnabled { get; set; }
		public bool SmoothScrollbarEnabled { get; set; }
		public void InvalidateViews() { Dirty = true; }
		/// <summary>
		/// The listener is dropped, so scroll callbacks never fire, unlike Android.
		/// </summary>
		public void SetOnScrollListener(IOnScrollListener l) { }
		/// <summary>
		/// The list jumps to the position at once, where Android animates the scroll.
		/// </summary>
		public void SmoothScrollToPosition(int position) { SetSelection(position); }
		public void SetSelector(Drawable d) { }
		public void SetSelector(int id) { }
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public int DividerHeight { get; set; }
		public Drawable Divider { get; set; }
		public int HeaderViewsCount { get { return Headers.Count; } }
		public int FooterViewsCount { get { return Footers.Count; } }
		public void AddHeaderView(View v) { Headers.Add(v); Dirty = true; }
		public void AddHeaderView(View v, Java.Lang.Object data, bool selectable) { AddHeaderView(v); }
		public bool RemoveHeaderView(View v) { Dirty = true; return Headers.Remove(v); }
		public void AddFooterView(View v) { Footers.Add(v); Dirty = true; }
		public bool RemoveFooterView(View v) { Dirty = true; return Footers.Remove(v); }
		public void SetFooterDividersEnabled(bool b) { }
		public void SetHeaderDividersEnabled(bool b) { }
		public void SetSelectionAfterHeaderView() { SetSelection(Headers.Count); }
		/// <summary>
		/// The offset y from the top is ignored; Android places the row that far below the top
		/// edge.
		/// </summary>
		public void SetSelectionFromTop(int position, int y) { SetSelection(position); }
		public bool ItemsCanFocus { get; set; }
	}
	public class GridView : AbsListView
	{
		public GridView(Context context) : base(context) { }
		public int NumColumns { get; set; } = 1;
		public void SetNumColumns(int n) { NumColumns = n; }
	}

	public class Toast : Java.Lang.Object
	{
		Toast(string text, ToastLength d) { Text = text; Duration = d; }
		public string Text { get; private set; }
		public ToastLength Duration { get; set; }
		public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(text, duration); }
		public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) { return new Toast(text?.ToString(), duration); }
		public static Toast MakeText(Context context, int resId, ToastLength duration) { return new Toast(context.GetString(resId), duration); }
		public void SetText(string s) { Text = s; }
		public void SetGravity(GravityFlags g, int x, int y) { }
		public void Show() { Device.Current.Toast(Text); }
		public void Cancel() { }
	}
}

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged() { }
		public virtual void OnInvalidated() { }
	}
}

namespace Android.Webkit
{
	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		public bool BuiltInZoomControls { get; set; }
		public bool LoadWithOverviewMode { get; set; }
		public bool UseWideViewPort { get; set; }
		public string DefaultTextEncodingName { get; set; }
		public void SetSupportZoom(bool b) { }
	}
	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }
		public virtual void OnPageFinished(WebView view, string url) { }
	}
	public class WebChromeClient : Java.Lang.Object { }
	// Keeps what it was given to show; the device prints its text without the markup.
	public class WebView : ViewGroup
	{
		public WebView(Context context) : base(context) { }
		public WebView(Context context, Util.IAttributeSet attrs) : base(context, attrs) { }
		public WebSettings Settings { get; } = new WebSettings();
		public string Url { get; private set; }
		internal string Html;
		WebViewClient client;
		public void SetWebViewClient(WebViewClient c) { client = c; }
		public void SetWebChromeClient(WebChromeClient c) { }
		/// <summary>
		/// Nothing is fetched and the finished callback is posted at once, unlike Android, which
		/// loads the page before reporting it finished.
		/// </summary>
		public void LoadUrl(string url) { Url = url; Html = null; PageFinished(); }
		public void LoadData(string data, string mime, string encoding) { Html = data; PageFinished(); }
		public void LoadDataWithBaseURL(string baseUrl, string data, string mime, string encoding, string historyUrl) { Url = baseUrl; Html = data; PageFinished(); }
		void PageFinished() { var c = client; if (c != null) Post(() => c.OnPageFinished(this, Url)); }
		public void SetBackgroundColor(Color c) { Background = new ColorDrawable(c); }
		public void StopLoading() { }
		public void ClearCache(bool b) { }
		public void Reload() { }
		/// <summary>
		/// No history is kept, so back navigation is never possible and Reload does nothing, unlike
		/// Android.
		/// </summary>
		public bool CanGoBack() { return false; }
		public void GoBack() { }
		public void Destroy() { }
		internal bool OpenLink(string url) { return client != null && client.ShouldOverrideUrlLoading(this, url); }
	}
}
