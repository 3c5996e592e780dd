// Stand-in for Android: Android.App (activities, dialogs, notifications, services) and the manifest attributes.
// The activity stack, dialogs, toasts and notifications live in the device (Android.Hosting.Device).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Hosting;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
	public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }
	[Flags] public enum NotificationFlags { ShowLights = 1, OngoingEvent = 2, Insistent = 4, OnlyAlertOnce = 8, AutoCancel = 16, NoClear = 32 }
	[Flags] public enum NotificationDefaults { All = -1, Sound = 1, Vibrate = 2, Lights = 4 }
	[Flags] public enum PendingIntentFlags { UpdateCurrent = 134217728, CancelCurrent = 268435456, NoCreate = 536870912, OneShot = 1073741824 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public string Permission { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
		public bool Exported { get; set; }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; private set; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
		public string DataHost { get; set; }
		public string DataMimeType { get; set; }
		public int Priority { get; set; }
		public string Label { get; set; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute { public string Name { get; set; } public bool Exported { get; set; } public string Permission { get; set; } public string Label { get; set; } }
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
	public sealed class ApplicationAttribute : Attribute { public string Label { get; set; } public string Icon { get; set; } public string Theme { get; set; } public bool Debuggable { get; set; } }
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class UsesPermissionAttribute : Attribute { public UsesPermissionAttribute() { } public UsesPermissionAttribute(string name) { Name = name; } public string Name { get; set; } }
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, AllowMultiple = true)]
	public sealed class PermissionAttribute : Attribute { public string Name { get; set; } public string ProtectionLevel { get; set; } }
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, AllowMultiple = true)]
	public sealed class MetaDataAttribute : Attribute { public MetaDataAttribute(string name) { } public string Value { get; set; } }

	public class Application : ContextWrapper
	{
		public Application() { }
		public Application(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { }
		// The application's own context, set by the device when it starts the app.
		public static Context Context { get; internal set; }
		public virtual void OnCreate() { }
		public virtual void OnLowMemory() { }
	}

	public class Activity : ContextWrapper
	{
		internal readonly ViewGroup Decor;
		internal Activity Caller;
		internal int RequestCode = -1;
		internal Result ResultCode = Result.Canceled;
		internal Intent ResultData;
		internal bool Created, Resumed, Stopped, Destroyed;
		readonly Dictionary<int, Dialog> managedDialogs = new Dictionary<int, Dialog>();

		public Activity() { Decor = new FrameLayout(this) { Id = Android.Resource.Id.Content }; Window = new Window(Decor); }
		public Activity(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : this() { }

		public Intent Intent { get; set; }
		public Window Window { get; private set; }
		public IWindowManager WindowManager { get { return (IWindowManager)Device.Current.SystemService(WindowService); } }
		public Application Application { get { return (Application)App.Application.Context; } }
		public ScreenOrientation RequestedOrientation { get; set; }
		public bool IsFinishing { get; internal set; }
		public string Title { get; set; }
		public View CurrentFocus { get { return Window.CurrentFocus; } }
		public Activity Parent { get { return null; } }
		public override Context ApplicationContext { get { return App.Application.Context; } }

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnRestart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnNewIntent(Intent intent) { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		protected virtual Dialog OnCreateDialog(int id) { return null; }
		protected virtual void OnPrepareDialog(int id, Dialog dialog) { }
		protected virtual void OnSaveInstanceState(Bundle outState) { }
		public virtual void OnLowMemory() { }
		public virtual void OnBackPressed() { Finish(); }
		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Back) { OnBackPressed(); return true; }
			return false;
		}
		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) { return false; }
		public virtual void OnWindowFocusChanged(bool hasFocus) { }
		public virtual bool OnCreateOptionsMenu(IMenu menu) { return false; }

		// The device runs these, in Android's order.
		internal void DoCreate() { Created = true; OnCreate(null); }
		internal void DoStart(bool restart) { Stopped = false; if (restart) OnRestart(); OnStart(); }
		internal void DoResume() { Resumed = true; OnResume(); }
		internal void DoPause() { Resumed = false; OnPause(); }
		internal void DoStop() { Stopped = true; OnStop(); }
		internal void DoDestroy() { Destroyed = true; OnDestroy(); }
		internal void DoNewIntent(Intent i) { OnNewIntent(i); }
		internal void DoResult(int code, Result result, Intent data) { OnActivityResult(code, result, data); }

		public bool RequestWindowFeature(WindowFeatures f) { return true; }
		public virtual void SetContentView(int layoutResId) { Decor.RemoveAllViews(); Inflater.Inflate(this, layoutResId, Decor, true); }
		public virtual void SetContentView(View view) { SetContentView(view, new ViewGroup.LayoutParams(-1, -1)); }
		public virtual void SetContentView(View view, ViewGroup.LayoutParams lp) { Decor.RemoveAllViews(); Decor.AddView(view, lp); }
		public void AddContentView(View view, ViewGroup.LayoutParams lp) { Decor.AddView(view, lp); }
		public View FindViewById(int id) { return Decor.FindViewById(id); }
		public T FindViewById<T>(int id) where T : View { return (T)Decor.FindViewById(id); }
		public LayoutInflater LayoutInflater { get { return LayoutInflater.From(this); } }

		public void RunOnUiThread(Action action)
		{
			if (Looper.MainLooper.IsCurrent) action(); else Looper.MainLooper.Enqueue(action, 0, this);
		}
		public virtual void Finish() { Device.Current.Finish(this); }
		public void SetResult(Result resultCode) { SetResult(resultCode, null); }
		public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
		public void StartActivityForResult(Intent intent, int requestCode) { Device.Current.StartActivity(this, intent, requestCode); }
		public void StartActivityForResult(Type type, int requestCode) { StartActivityForResult(new Intent(this, type), requestCode); }
		public void StartActivity(Type type) { StartActivity(new Intent(this, type)); }
		/// <summary>
		/// Does nothing in this stub; Android plays the given enter and exit animations on the next
		/// activity change.
		/// </summary>
		public void OverridePendingTransition(int enterAnim, int exitAnim) { }
		public void ShowDialog(int id)
		{
			Dialog d;
			if (!managedDialogs.TryGetValue(id, out d)) { d = OnCreateDialog(id); if (d == null) return; managedDialogs[id] = d; }
			OnPrepareDialog(id, d);
			d.Show();
		}
		public void DismissDialog(int id) { Dialog d; if (managedDialogs.TryGetValue(id, out d)) d.Dismiss(); }
		public void RemoveDialog(int id) { Dialog d; if (managedDialogs.TryGetValue(id, out d)) { d.Dismiss(); managedDialogs.Remove(id); } }
		public void SetTitle(int resId) { Title = GetString(resId); }
		/// <summary>
		/// Does nothing in this stub and returns no value, while Android sends the task to the back
		/// and returns a bool telling whether it did.
		/// </summary>
		public void MoveTaskToBack(bool nonRoot) { }
	}

	public class ListActivity : Activity
	{
		ListView list;
		public ListView ListView
		{
			get
			{
				if (list == null)
				{
					list = new ListView(this);
					list.ItemClick += (s, e) => OnListItemClick(list, e.View, e.Position, e.Id);
					SetContentView(list);
				}
				return list;
			}
		}
		public Widget.IListAdapter ListAdapter { get { return ListView.Adapter; } set { ListView.Adapter = value; } }
		protected virtual void OnListItemClick(ListView l, View v, int position, long id) { }
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public class DialogCancelEventArgs : EventArgs { }
		internal readonly ViewGroup Content;
		internal bool Cancelable = true;
		public Dialog(Context context) { Context = context; Content = new FrameLayout(context); }
		/// <summary>
		/// The theme argument is ignored here, while Android styles the dialog with it.
		/// </summary>
		public Dialog(Context context, int theme) : this(context) { }
		public Context Context { get; private set; }
		public bool IsShowing { get; private set; }
		public string Title { get; private set; }
		public void SetTitle(string title) { Title = title; }
		public void SetTitle(int resId) { Title = Context.GetString(resId); }
		public void SetCancelable(bool flag) { Cancelable = flag; }
		public void SetCanceledOnTouchOutside(bool flag) { }
		public Window Window { get { return new Window(Content); } }
		public bool RequestWindowFeature(int f) { return true; }
		public void SetContentView(View view) { Content.RemoveAllViews(); Content.AddView(view, new ViewGroup.LayoutParams(-1, -2)); }
		public void SetContentView(int layoutResId) { Content.RemoveAllViews(); Inflater.Inflate(Context, layoutResId, Content, true); }
		public View FindViewById(int id) { return Content.FindViewById(id); }
		public event EventHandler DismissEvent;
		public event EventHandler CancelEvent;
		protected virtual void OnCreate(Bundle savedInstanceState) { }
		bool created;
		public virtual void Show()
		{
			if (!created) { created = true; OnCreate(null); }
			IsShowing = true; Device.Current.ShowDialog(this);
		}
		public virtual void Dismiss()
		{
			if (!IsShowing) return;
			IsShowing = false; Device.Current.DismissDialog(this);
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}
		/// <summary>
		/// Android's Hide only makes the dialog invisible, keeping it for a later Show without
		/// raising DismissEvent; here it dismisses the dialog and raises DismissEvent.
		/// </summary>
		public void Hide() { Dismiss(); }
		public void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
	}

	public class AlertDialog : Dialog
	{
		internal readonly SortedDictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>> Buttons = new SortedDictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>>();
		internal string[] Items;
		internal EventHandler<DialogClickEventArgs> ItemClicked;
		protected AlertDialog(Context context) : base(context) { }
		public string Message { get; private set; }
		public void SetMessage(string message) { Message = message; }
		public void SetView(View view) { SetContentView(view); }
		public void SetIcon(int resId) { }
		public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) { Buttons[whichButton] = Tuple.Create(text, handler); }
		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) { SetButton((int)DialogButtonType.Positive, text, handler); }
		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) { SetButton((int)DialogButtonType.Negative, text, handler); }
		public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler) { SetButton((int)DialogButtonType.Neutral, text, handler); }
		/// <summary>
		/// Always null in this stub, whereas Android returns the dialog's button once the dialog
		/// has been shown.
		/// </summary>
		public Button GetButton(int whichButton) { return null; }
		// A button or list item from the device: its handler runs, then the dialog closes.
		internal void Click(int which, bool item)
		{
			var h = item ? ItemClicked : Buttons[which].Item2;
			h?.Invoke(this, new DialogClickEventArgs(which));
			Dismiss();
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog d;
			public Builder(Context context) { d = new AlertDialog(context); }
			public Builder(Context context, int theme) : this(context) { }
			public Builder SetTitle(string title) { d.SetTitle(title); return this; }
			public Builder SetTitle(int resId) { d.SetTitle(resId); return this; }
			public Builder SetMessage(string message) { d.SetMessage(message); return this; }
			public Builder SetMessage(int resId) { d.SetMessage(d.Context.GetString(resId)); return this; }
			public Builder SetIcon(int resId) { return this; }
			public Builder SetView(View view) { d.SetView(view); return this; }
			public Builder SetCancelable(bool flag) { d.SetCancelable(flag); return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { d.SetButton(-1, text, handler); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { d.SetButton(-2, text, handler); return this; }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { d.SetButton(-3, text, handler); return this; }
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { d.Items = items; d.ItemClicked = handler; return this; }
			public AlertDialog Create() { return d; }
			public AlertDialog Show() { d.Show(); return d; }
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }
		public ProgressDialog(Context context, int theme) : base(context) { }
		public int Max { get; set; } = 100;
		public int Progress { get; set; }
		public bool Indeterminate { get; set; }
		public ProgressDialogStyle Style { get; private set; }
		public void SetProgressStyle(ProgressDialogStyle style) { Style = style; }
		public static ProgressDialog Show(Context context, string title, string message) { return Show(context, title, message, false, false); }
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate) { return Show(context, title, message, indeterminate, false); }
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
		{
			var d = new ProgressDialog(context) { Indeterminate = indeterminate };
			d.SetTitle(title); d.SetMessage(message); d.SetCancelable(cancelable); d.Show();
			return d;
		}
	}

	public class PendingIntent : Java.Lang.Object
	{
		internal Intent Intent;
		internal bool Activity;
		/// <summary>
		/// Both factories ignore requestCode and flags here; Android uses them to match an existing
		/// pending intent and to update, cancel or reuse it.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return new PendingIntent { Intent = intent, Activity = true }; }
		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return new PendingIntent { Intent = intent }; }
		public void Send()
		{
			if (Activity) Device.Current.StartActivity(null, new Intent(Intent).AddFlags(ActivityFlags.NewTask), -1);
			else Device.Current.SendBroadcast(Intent);
		}
	}

	public class Notification : Java.Lang.Object
	{
		public Notification() { }
		public Notification(int icon, string tickerText) { Icon = icon; TickerText = tickerText; }
		/// <summary>
		/// The when argument is dropped here, leaving When at 0, while Android stores it as the
		/// notification's time.
		/// </summary>
		public Notification(int icon, string tickerText, long when) : this(icon, tickerText) { }
		public int Icon;
		public string TickerText;
		public NotificationFlags Flags;
		public NotificationDefaults Defaults;
		public long When;
		public int Number;
		internal string Title, Text;
		public PendingIntent ContentIntent;
		public void SetLatestEventInfo(Context context, string title, string text, PendingIntent intent) { Title = title; Text = text; ContentIntent = intent; }
	}

	public class NotificationManager : Java.Lang.Object
	{
		public void Notify(int id, Notification n) { Device.Current.Notify(id, n); }
		/// <summary>
		/// The tag is ignored here, so a tagged and an untagged notification with the same id
		/// replace each other; Android keys notifications by tag and id together.
		/// </summary>
		public void Notify(string tag, int id, Notification n) { Notify(id, n); }
		public void Cancel(int id) { Device.Current.CancelNotification(id); }
		public void CancelAll() { Device.Current.CancelNotification(null); }
	}

	public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }
	[Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

	public abstract class Service : ContextWrapper
	{
		protected Service() { }
		protected Service(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { }
		public virtual void OnCreate() { }
		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) { return StartCommandResult.Sticky; }
		public abstract IBinder OnBind(Intent intent);
		public virtual void OnDestroy() { }
		/// <summary>
		/// Does nothing in this stub; Android stops the service and calls OnDestroy.
		/// </summary>
		public void StopSelf() { }
	}

	public abstract class IntentService : Service
	{
		protected IntentService() { }
		/// <summary>
		/// The name is dropped here; Android uses it to name the worker thread.
		/// </summary>
		protected IntentService(string name) { }
		protected abstract void OnHandleIntent(Intent intent);
		public override IBinder OnBind(Intent intent) { return null; }
		// Runs the intent on a worker thread, as Android's IntentService does.
		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			// Each call starts its own thread, so intents may run at the same time and out of
			// order. Android queues them on one worker thread, handles them one at a time and
			// stops the service when the queue is empty.
			new System.Threading.Thread(() => OnHandleIntent(intent)) { IsBackground = true }.Start();
			return StartCommandResult.NotSticky;
		}
	}
}

namespace Android.Content
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; } = true;
		public bool Exported { get; set; }
		public string Permission { get; set; }
		public string Name { get; set; }
		public string Label { get; set; }
	}
}
