// Stand-in for Android: the host's part. Android.Hosting.Device loads an app assembly, runs its activities, receivers and services
// on one UI thread, shows its screen as text and takes the device commands (also usable in-process from tests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Hosting
{
	public partial class Device
	{
		public const int ScreenWidth = 480, ScreenHeight = 800;
		public const float Density = 1.5f;
		internal int StatusBar { get { return (int)(25 * Density); } }
		public static Device Current { get; private set; }
		public static string DataDir { get { return Current?.dataDir ?? Path.Combine(Path.GetTempPath(), "android-device"); } }
		public static string Language { get { return System.Environment.GetEnvironmentVariable("DEVICE_LANG") ?? "en"; } }
		internal static string Dir(string sub) { var d = Path.Combine(DataDir, sub); Directory.CreateDirectory(d); return d; }
		/// <summary>
		/// Every device reports the same 480×800 screen at density 1.5 (240 dpi), whereas Android
		/// fills these metrics from the real display.
		/// </summary>
		internal static void FillMetrics(Util.DisplayMetrics m)
		{
			m.Density = Density; m.ScaledDensity = Density; m.DensityDpi = Util.DisplayMetricsDensity.High;
			m.WidthPixels = ScreenWidth; m.HeightPixels = ScreenHeight; m.Xdpi = m.Ydpi = 240;
		}
		static TextWriter log;
		internal static void Log(string line) { var l = log; if (l != null) lock (l) l.WriteLine(line); }
		internal static string ShortName(string path)
		{
			var a = Current?.assetsDir;
			if (a != null && path.StartsWith(a)) return path.Substring(a.Length).TrimStart('/');
			return Path.GetFileName(path);
		}

		public Assembly App { get; private set; }
		readonly string dataDir, resDir, assetsDir;
		readonly Looper ui;
		internal AssetManager Assets;
		internal Resources Resources;
		internal ContentResolver ContentResolver = new ContentResolver();
		internal Content.PM.PackageManager PackageManager = new Content.PM.PackageManager();
		internal ResTable Ids;
		internal string PackageName, VersionName = "1.0", AndroidId;
		internal int VersionCode = 1;
		internal Type Launcher;
		internal View Focused;
		readonly List<Assembly> appAssemblies;
		readonly List<Activity> stack = new List<Activity>();
		readonly List<Dialog> dialogs = new List<Dialog>();
		readonly List<string> toasts = new List<string>(), events = new List<string>();
		readonly SortedDictionary<int, Notification> notes = new SortedDictionary<int, Notification>();
		readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
		readonly Dictionary<string, Java.Lang.Object> systemServices = new Dictionary<string, Java.Lang.Object>();
		External outside;
		int serviceStarts, mediaIds;
		class External { public Activity Caller; public int Code; public Intent Intent; }

		Device(Assembly app, string resDir, string assetsDir, string dataDir)
		{
			App = app; this.resDir = resDir; this.assetsDir = assetsDir; this.dataDir = dataDir;
			Current = this;
			Directory.CreateDirectory(dataDir);
			log = TextWriter.Synchronized(new StreamWriter(new FileStream(Path.Combine(dataDir, "device.log"), FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true });
			appAssemblies = AppAssemblies(app);
			Assets = new AssetManager(assetsDir);
			Resources = new Resources(this);
			Ids = new ResTable(app, resDir);
			// Without an AndroidManifest.xml next to the res folder, the package name is built
			// from the assembly name. On Android it comes from the manifest.
			PackageName = "com." + app.GetName().Name.ToLowerInvariant();
			var manifest = resDir == null ? null : Path.Combine(Path.GetDirectoryName(resDir), "AndroidManifest.xml");
			if (manifest != null && File.Exists(manifest))
			{
				var m = XElement.Load(manifest);
				PackageName = (string)m.Attribute("package") ?? PackageName;
				VersionName = (string)m.Attributes().FirstOrDefault(a => a.Name.LocalName == "versionName") ?? VersionName;
				int.TryParse((string)m.Attributes().FirstOrDefault(a => a.Name.LocalName == "versionCode"), out VersionCode);
			}
			var idFile = Path.Combine(dataDir, "android_id");
			if (!File.Exists(idFile)) File.WriteAllText(idFile, Guid.NewGuid().ToString("N").Substring(0, 16));
			AndroidId = File.ReadAllText(idFile).Trim();
			Launcher = appAssemblies.SelectMany(Types).FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			AppDomain.CurrentDomain.UnhandledException += (s, e) => Report("thread", e.ExceptionObject as System.Exception);
			// Exceptions handed to this callback are logged and listed as events. On Android, an
			// uncaught exception on the main thread ends the app's process.
			ui = Looper.StartMain(e => Report("main", e));
			ui.Drained = LayoutPass;
		}

		// Loads the app and starts its MainLauncher activity. Folders default to Resources/, Assets/ found next to the app
		// (upwards from the assembly), and DEVICE_DATA or device-data/ beside the assembly.
		public static Device Start(string appPath, string resDir = null, string assetsDir = null, string dataDir = null)
		{
			var full = Path.GetFullPath(appPath);
			var asm = Assembly.LoadFrom(full);
			string dir = Path.GetDirectoryName(full);
			resDir = resDir ?? Find(dir, "Resources");
			assetsDir = assetsDir ?? Find(dir, "Assets");
			dataDir = Path.GetFullPath(dataDir ?? System.Environment.GetEnvironmentVariable("DEVICE_DATA") ?? Path.Combine(dir, "device-data"));
			var d = new Device(asm, resDir, assetsDir == null ? null : Path.GetFullPath(assetsDir), dataDir);
			SharedPreferences.Forget();
			d.ui.Invoke(() =>
			{
				var appType = d.appAssemblies.SelectMany(Types).FirstOrDefault(t => t.IsSubclassOf(typeof(Application)) && !t.IsAbstract);
				var application = appType == null ? new Application() : (Application)Activator.CreateInstance(appType);
				Application.Context = application;
				application.OnCreate();
				if (d.Launcher == null) throw new InvalidOperationException("No activity is marked MainLauncher in " + asm.GetName().Name);
				var i = new Intent(Intent.ActionMain) { Component = d.Launcher, Flags = ActivityFlags.NewTask };
				i.AddCategory(Intent.CategoryLauncher);
				d.StartActivity(null, i, -1);
			});
			d.WaitIdle();
			return d;
		}
		static string Find(string dir, string name)
		{
			for (int i = 0; i < 6 && dir != null; i++, dir = Path.GetDirectoryName(dir))
				if (Directory.Exists(Path.Combine(dir, name))) return Path.Combine(dir, name);
			return null;
		}
		static List<Assembly> AppAssemblies(Assembly app)
		{
			var list = new List<Assembly> { app };
			for (int i = 0; i < list.Count; i++)
				foreach (var r in list[i].GetReferencedAssemblies())
				{
					Assembly a;
					try { a = Assembly.Load(r); } catch { continue; }
					if (a != typeof(View).Assembly && !list.Contains(a) && a.GetReferencedAssemblies().Any(n => n.Name == "Android")) list.Add(a);
				}
			return list;
		}
		internal static IEnumerable<Type> Types(Assembly a)
		{
			try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}

		// The app ends: its activities are destroyed first, so their timers and threads stop as with the app's process.
		public void Stop()
		{
			// Android does not promise onDestroy when it ends a process, but here every activity
			// on the stack is destroyed, topmost first.
			try { ui.Invoke(() => { foreach (var a in stack.AsEnumerable().Reverse().ToList()) Destroy(a); }); }
			catch (System.Exception e) { Report("main", e); }
			ui.Quit();
			if (Current == this) Current = null;
		}

		void Report(string where, System.Exception e)
		{
			if (e == null) return;
			while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
			Log("! " + where + ": " + e);
			var lines = e.ToString().Split('\n').Take(6).Select(l => l.TrimEnd());
			Event("! " + (where == "main" ? "" : "(" + where + ") ") + string.Join("\n  ", lines));
		}
		void Event(string s) { lock (events) events.Add(s); }
		void Post(Action a) { ui.Enqueue(a, 0, this); }

		// ---- activities ----
		internal Activity Top { get { return stack.LastOrDefault(); } }

		internal Type FindActivity(Intent intent)
		{
			if (intent.Component != null) return typeof(Activity).IsAssignableFrom(intent.Component) ? intent.Component : null;
			return appAssemblies.SelectMany(Types).FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && Matches(t, intent));
		}
		/// <summary>
		/// Unlike Android, a filter need not list CATEGORY_DEFAULT for an implicit intent to reach
		/// it. Data is compared by scheme alone, not by host, path or MIME type.
		/// </summary>
		static bool Matches(Type t, Intent i)
		{
			return t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
				f.Actions != null && f.Actions.Contains(i.Action)
				&& i.Categories.All(c => c == Intent.CategoryDefault || (f.Categories ?? new string[0]).Contains(c))
				&& (f.DataScheme == null ? i.Data == null || i.Data.Scheme == null : i.Data != null && i.Data.Scheme == f.DataScheme));
		}

		internal void StartActivity(Activity from, Intent intent, int requestCode)
		{
			var i = new Intent(intent);
			Post(() => Launch(from, i, requestCode));
		}

		void Launch(Activity from, Intent intent, int code)
		{
			var type = FindActivity(intent);
			var top = Top;
			// An intent that no activity of the app matches does not throw
			// ActivityNotFoundException, as Android does when nothing on the device resolves it.
			// Instead it is kept as an outside screen, and the top activity is paused and stopped
			// until CloseOutside returns a result.
			if (type == null)
			{
				var shown = intent.Action == Intent.ActionChooser ? (intent.RawExtra(Intent.ExtraIntent) as Intent.Parcel)?.Target ?? intent : intent;
				outside = new External { Caller = code >= 0 ? from : null, Code = code, Intent = shown };
				if (top != null) { if (top.Resumed) top.DoPause(); if (!top.Stopped) top.DoStop(); }
				return;
			}
			var attr = type.GetCustomAttribute<ActivityAttribute>();
			bool singleTop = attr?.LaunchMode == Content.PM.LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop);
			if (intent.Flags.HasFlag(ActivityFlags.ClearTop) && stack.Any(a => a.GetType() == type))
			{
				var keep = stack.Last(a => a.GetType() == type);
				foreach (var a in stack.Skip(stack.IndexOf(keep) + 1).Reverse().ToList()) Destroy(a);
				top = Top;
				if (!singleTop) { Destroy(keep); top = Top; }
			}
			if (top != null && top.GetType() == type && singleTop)
			{
				if (top.Resumed) top.DoPause();
				top.DoNewIntent(intent);
				if (top.Stopped) top.DoStart(true);
				top.DoResume();
				return;
			}
			var act = (Activity)Activator.CreateInstance(type);
			act.Intent = intent;
			act.Caller = code >= 0 ? from : null;
			act.RequestCode = code;
			if (top != null && top.Resumed) top.DoPause();
			stack.Add(act);
			try
			{
				act.DoCreate();
				if (!act.IsFinishing) { act.DoStart(false); act.DoResume(); }
			}
			finally
			{
				if (top != null && stack.Contains(top) && top != Top)
				{
					if (!top.Stopped) top.DoStop();
					if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Destroy(top);
				}
			}
		}

		void Destroy(Activity a)
		{
			a.IsFinishing = true;
			if (a.Resumed) a.DoPause();
			stack.Remove(a);
			foreach (var d in dialogs.Where(d => d.Context == a).ToList()) d.Dismiss();
			if (!a.Stopped) a.DoStop();
			if (!a.Destroyed) a.DoDestroy();
		}

		internal void Finish(Activity a)
		{
			if (a.IsFinishing) return;
			a.IsFinishing = true;
			Post(() =>
			{
				if (!stack.Contains(a)) return;
				bool wasTop = a == Top;
				if (a.Resumed) a.DoPause();
				stack.Remove(a);
				var next = Top;
				if (wasTop && next != null && outside == null) Return(next, a.Caller == next ? a.RequestCode : -1, a.ResultCode, a.ResultData);
				foreach (var d in dialogs.Where(d => d.Context == a).ToList()) d.Dismiss();
				if (!a.Stopped) a.DoStop();
				a.DoDestroy();
				if (stack.Count == 0) Event("(the app has closed; `open <url>` starts it again)");
			});
		}

		// Back on top: restart if stopped, deliver a result, resume.
		void Return(Activity next, int code, Result result, Intent data)
		{
			if (next.Stopped) next.DoStart(true);
			if (code >= 0) next.DoResult(code, result, data);
			if (!next.Resumed && next == Top) next.DoResume();
		}

		void CloseOutside(Result result, Intent data)
		{
			var o = outside; outside = null;
			var top = Top;
			if (top != null) Return(top, o.Caller == top ? o.Code : -1, result, data);
		}

		// ---- broadcasts and services ----
		internal void SendBroadcast(Intent intent)
		{
			var i = new Intent(intent);
			Post(() =>
			{
				var targets = i.Component != null ? new[] { i.Component } :
					appAssemblies.SelectMany(Types).Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
						&& t.GetCustomAttribute<BroadcastReceiverAttribute>() != null && Matches(t, i)).ToArray();
				// A receiver that throws is reported and the remaining receivers still run. On
				// Android such an exception ends the process.
				foreach (var t in targets)
					try { ((BroadcastReceiver)Activator.CreateInstance(t)).OnReceive(Application.Context, i); }
					catch (System.Exception e) { Report("main", e); }
			});
		}

		internal ComponentName StartService(Intent intent)
		{
			var type = intent.Component ?? appAssemblies.SelectMany(Types).FirstOrDefault(t => typeof(Service).IsAssignableFrom(t) && !t.IsAbstract && Matches(t, intent));
			if (type == null) return null;
			var i = new Intent(intent);
			Post(() =>
			{
				Service s;
				if (!services.TryGetValue(type, out s)) { services[type] = s = (Service)Activator.CreateInstance(type); s.OnCreate(); }
				// The start id here counts across all services together, while Android numbers
				// each service's starts on its own.
				s.OnStartCommand(i, 0, ++serviceStarts);
			});
			return new ComponentName(Application.Context, type);
		}

		internal Java.Lang.Object SystemService(string name)
		{
			lock (systemServices)
			{
				Java.Lang.Object s;
				if (systemServices.TryGetValue(name, out s)) return s;
				// Names outside these cases give null, though Android supplies many more system
				// services.
				switch (name)
				{
					case Context.WindowService: s = new Views.WindowManagerImpl(); break;
					case Context.LocationService: s = new Locations.LocationManager(); break;
					case Context.ConnectivityService: s = new Net.ConnectivityManager(); break;
					case Context.InputMethodService: s = new Views.InputMethods.InputMethodManager(); break;
					case Context.NotificationService: s = new NotificationManager(); break;
					case Context.AudioService: s = new Media.AudioManager(); break;
					case Context.LayoutInflaterService: return LayoutInflater.From(Application.Context);
					default: return null;
				}
				return systemServices[name] = s;
			}
		}

		// ---- what the device shows ----
		internal void ShowDialog(Dialog d) { if (!dialogs.Contains(d)) dialogs.Add(d); }
		internal void DismissDialog(Dialog d) { dialogs.Remove(d); if (Focused != null && Focused.IsIn(d.Content)) Focused = null; }
		internal void Toast(string text) { lock (toasts) toasts.Add(text); }
		internal void Notify(int id, Notification n) { lock (notes) notes[id] = n; }
		internal void CancelNotification(int? id) { lock (notes) { if (id == null) notes.Clear(); else notes.Remove(id.Value); } }
		readonly Dictionary<object, string> playing = new Dictionary<object, string>();
		readonly List<string> sounds = new List<string>();
		internal void Play(object player, string file) { lock (playing) { if (file == null) playing.Remove(player); else playing[player] = file; } }
		internal void Sound(string file) { lock (sounds) if (!sounds.Contains(file)) sounds.Add(file); }
		string AudioName(string path) { return path.StartsWith(dataDir + "/") ? path.Substring(dataDir.Length + 1) : ShortName(path); }
		List<Dialog> OpenDialogs { get { var top = Top; return dialogs.Where(d => d.IsShowing && (d.Context == top || !(d.Context is Activity))).ToList(); } }
	}
}

namespace Android.Views
{
	class WindowManagerImpl : Java.Lang.Object, IWindowManager { public Display DefaultDisplay { get; } = new Display(); }
}
