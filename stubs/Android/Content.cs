// Stand-in for Android: Android.Content (+ PM, Res), Android.Database, Android.Preferences and Android.Provider.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Hosting;
using Android.OS;

namespace Android.Content
{
	public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768 }
	[Flags]
	public enum ActivityFlags
	{
		NoAnimation = 0x10000, ClearTask = 0x8000, ReorderToFront = 0x20000, ClearTop = 0x4000000,
		NewTask = 0x10000000, SingleTop = 0x20000000, NoHistory = 0x40000000
	}
	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

	public interface IDialogInterface { void Dismiss(); void Cancel(); }
	public interface IDialogInterfaceOnClickListener { void OnClick(IDialogInterface dialog, int which); }
	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; private set; }
	}

	public abstract class Context : Java.Lang.Object
	{
		public const string ConnectivityService = "connectivity", InputMethodService = "input_method", LocationService = "location",
			WindowService = "window", NotificationService = "notification", AudioService = "audio", LayoutInflaterService = "layout_inflater",
			TelephonyService = "phone", VibratorService = "vibrator", AlarmService = "alarm";
		public virtual Res.AssetManager Assets { get { return Device.Current.Assets; } }
		public virtual Res.Resources Resources { get { return Device.Current.Resources; } }
		public virtual Context ApplicationContext { get { return App.Application.Context; } }
		public virtual ContentResolver ContentResolver { get { return Device.Current.ContentResolver; } }
		public virtual PM.PackageManager PackageManager { get { return Device.Current.PackageManager; } }
		public virtual string PackageName { get { return Device.Current.PackageName; } }
		public virtual Java.IO.File FilesDir { get { return new Java.IO.File(Device.Dir("files")); } }
		public virtual Java.IO.File CacheDir { get { return new Java.IO.File(Device.Dir("cache")); } }
		/// <summary>
		/// The type is ignored here, so every type gives the same folder; Android gives a subfolder
		/// named by a non-null type.
		/// </summary>
		public virtual Java.IO.File GetExternalFilesDir(string type) { return new Java.IO.File(Device.Dir("sdcard/Android/data/" + PackageName + "/files")); }
		public virtual Java.Lang.Object GetSystemService(string name) { return Device.Current.SystemService(name); }
		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) { return SharedPreferences.Get(name); }
		public virtual void StartActivity(Intent intent) { Device.Current.StartActivity(this as App.Activity, intent, -1); }
		public virtual void SendBroadcast(Intent intent) { Device.Current.SendBroadcast(intent); }
		public virtual ComponentName StartService(Intent intent) { return Device.Current.StartService(intent); }
		/// <summary>
		/// Always true in this stub, which stops nothing; Android gives true only when a running
		/// service was stopped.
		/// </summary>
		public virtual bool StopService(Intent intent) { return true; }
		public string GetString(int resId) { return Resources.GetString(resId); }
		/// <summary>
		/// Placeholders are .NET ones ({0}) here, unlike Android, which fills Java format
		/// specifiers such as %s or %1$s; a string written with those comes back unfilled.
		/// </summary>
		public string GetString(int resId, params object[] args) { return string.Format(Resources.GetString(resId), args); }
		public Views.LayoutInflater LayoutInflater { get { return Views.LayoutInflater.From(this); } }
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper() { }
		public ContextWrapper(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { }
		/// <summary>
		/// This stub has no wrapped context and returns the wrapper itself, where Android returns
		/// the context passed in as the base.
		/// </summary>
		public Context BaseContext { get { return this; } }
	}

	public class ComponentName : Java.Lang.Object
	{
		/// <summary>
		/// The context's package and the package name are dropped here; Android keeps the package
		/// as well as the class name.
		/// </summary>
		public ComponentName(Context c, Type type) { ClassName = type.FullName; }
		public ComponentName(string pkg, string cls) { ClassName = cls; }
		public string ClassName { get; private set; }
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW",
			ActionPick = "android.intent.action.PICK", ActionSend = "android.intent.action.SEND", ActionSendto = "android.intent.action.SENDTO",
			ActionGetContent = "android.intent.action.GET_CONTENT", ActionChooser = "android.intent.action.CHOOSER",
			ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE", ActionDial = "android.intent.action.DIAL",
			CategoryDefault = "android.intent.category.DEFAULT", CategoryBrowsable = "android.intent.category.BROWSABLE",
			CategoryLauncher = "android.intent.category.LAUNCHER", CategoryOpenable = "android.intent.category.OPENABLE",
			ExtraEmail = "android.intent.extra.EMAIL", ExtraCc = "android.intent.extra.CC", ExtraBcc = "android.intent.extra.BCC",
			ExtraSubject = "android.intent.extra.SUBJECT", ExtraText = "android.intent.extra.TEXT", ExtraStream = "android.intent.extra.STREAM",
			ExtraTitle = "android.intent.extra.TITLE", ExtraIntent = "android.intent.extra.INTENT";

		Bundle extras;
		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
		public Intent(Context context, Type type) { Component = type; }
		public Intent(string action, Net.Uri uri, Context context, Type type) { Action = action; Data = uri; Component = type; }
		public Intent(Intent o)
		{
			Action = o.Action; Data = o.Data; Component = o.Component; Flags = o.Flags; Type = o.Type;
			Categories = new List<string>(o.Categories);
			if (o.extras != null) extras = new Bundle(o.extras);
		}
		public string Action { get; set; }
		public Net.Uri Data { get; set; }
		public string Type { get; set; }
		// The activity, service or receiver class an explicit intent names.
		public Type Component { get; set; }
		public ActivityFlags Flags { get; set; }
		public ICollection<string> Categories { get; private set; } = new List<string>();
		/// <summary>
		/// Extras that were all removed give null here, where Android still gives an empty bundle
		/// once any extra was added.
		/// </summary>
		public Bundle Extras { get { return extras == null || extras.IsEmpty ? null : new Bundle(extras); } }
		Bundle X { get { return extras ?? (extras = new Bundle()); } }

		public Intent SetAction(string action) { Action = action; return this; }
		public Intent SetData(Net.Uri data) { Data = data; return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public Intent SetDataAndType(Net.Uri data, string type) { Data = data; Type = type; return this; }
		public Intent SetClass(Context c, Type type) { Component = type; return this; }
		public Intent SetFlags(ActivityFlags f) { Flags = f; return this; }
		public Intent AddFlags(ActivityFlags f) { Flags |= f; return this; }
		public Intent AddCategory(string c) { Categories.Add(c); return this; }
		public Intent PutExtra(string name, string value) { X.PutString(name, value); return this; }
		public Intent PutExtra(string name, bool value) { X.PutBoolean(name, value); return this; }
		public Intent PutExtra(string name, int value) { X.PutInt(name, value); return this; }
		public Intent PutExtra(string name, long value) { X.PutLong(name, value); return this; }
		public Intent PutExtra(string name, double value) { X.PutDouble(name, value); return this; }
		public Intent PutExtra(string name, string[] value) { X.PutStringArray(name, value); return this; }
		public Intent PutExtra(string name, Bundle value) { X.PutBundle(name, value); return this; }
		public Intent PutExtra(string name, IParcelable value) { X.Map[name] = value; return this; }
		public Intent PutExtras(Bundle b) { X.PutAll(b); return this; }
		public bool HasExtra(string name) { return extras != null && extras.ContainsKey(name); }
		public void RemoveExtra(string name) { if (extras != null) extras.Remove(name); }
		public string GetStringExtra(string name) { return extras?.GetString(name); }
		public bool GetBooleanExtra(string name, bool def) { return extras == null ? def : extras.GetBoolean(name, def); }
		public int GetIntExtra(string name, int def) { return extras == null ? def : extras.GetInt(name, def); }
		public long GetLongExtra(string name, long def) { return extras == null ? def : extras.GetLong(name, def); }
		public string[] GetStringArrayExtra(string name) { return extras?.GetStringArray(name); }
		public Bundle GetBundleExtra(string name) { return extras?.GetBundle(name); }
		public Java.Lang.Object GetParcelableExtra(string name) { return extras?.Map.ContainsKey(name) == true ? Java.Lang.Object.Wrap(extras.Map[name]) : null; }
		internal object RawExtra(string name) { object v = null; extras?.Map.TryGetValue(name, out v); return v; }
		public static Intent CreateChooser(Intent target, string title)
		{
			return new Intent(ActionChooser).PutExtra(ExtraIntent, (IParcelable)new Parcel(target)).PutExtra(ExtraTitle, title);
		}
		internal class Parcel : Java.Lang.Object, IParcelable { public readonly Intent Target; public Parcel(Intent t) { Target = t; } }
		public override string ToString()
		{
			return "Intent { " + string.Join(" ", new[] { Action == null ? null : "act=" + Action, Data == null ? null : "dat=" + Data,
				Type == null ? null : "typ=" + Type, Component == null ? null : "cmp=" + Component.Name }.Where(s => s != null)) + " }";
		}
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
		/// <summary>
		/// Nothing is aborted in this stub, which returns true; Android's method returns nothing
		/// and stops an ordered broadcast from reaching later receivers.
		/// </summary>
		public bool AbortBroadcast() { return true; }
		public int ResultCode { get; set; }
	}

	public class ContentResolver : Java.Lang.Object
	{
		// Rows of content:// uris the device's gallery and camera made (uri -> file path).
		internal readonly Dictionary<string, string> Media = new Dictionary<string, string>();
		/// <summary>
		/// Projection, selection, arguments and sort order are ignored: a known uri gives one row
		/// with three fixed columns, any other an empty cursor, where Android honours the
		/// projection and asks the uri's provider.
		/// </summary>
		public Database.ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			string path;
			if (!Media.TryGetValue(uri.ToString(), out path)) return new Database.Cursor(new string[0], null);
			return new Database.Cursor(new[] { "_id", "_data", "_display_name" }, new[] { uri.LastPathSegment, path, Path.GetFileName(path) });
		}
		public Stream OpenInputStream(Net.Uri uri)
		{
			string path;
			if (Media.TryGetValue(uri.ToString(), out path) || uri.Scheme == "file" && (path = uri.Path) != null) return File.OpenRead(path);
			throw new Java.IO.FileNotFoundException("No content provider: " + uri);
		}
	}

	public interface ISharedPreferences
	{
		ISharedPreferencesEditor Edit();
		string GetString(string key, string defValue);
		int GetInt(string key, int defValue);
		long GetLong(string key, long defValue);
		bool GetBoolean(string key, bool defValue);
		float GetFloat(string key, float defValue);
		bool Contains(string key);
		IDictionary<string, object> All { get; }
	}
	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutFloat(string key, float value);
		ISharedPreferencesEditor Remove(string key);
		ISharedPreferencesEditor Clear();
		bool Commit();
		void Apply();
	}

	// Kept as an XML file per name in the app's data folder (shared_prefs/NAME.xml).
	class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
		readonly string file;
		readonly Dictionary<string, object> map = new Dictionary<string, object>();

		internal static SharedPreferences Get(string name)
		{
			lock (open)
			{
				string file = Path.Combine(Device.Dir("shared_prefs"), name + ".xml");
				SharedPreferences p;
				if (!open.TryGetValue(file, out p)) open[file] = p = new SharedPreferences(file);
				return p;
			}
		}
		// A new app process reads its preferences from the files again.
		internal static void Forget() { lock (open) open.Clear(); }
		SharedPreferences(string file)
		{
			this.file = file;
			if (!File.Exists(file)) return;
			// As Android's preferences writer, control characters are kept (written as character references).
			XElement root;
			using (var r = System.Xml.XmlReader.Create(file, new System.Xml.XmlReaderSettings { CheckCharacters = false })) root = XElement.Load(r);
			foreach (var e in root.Elements())
			{
				string k = (string)e.Attribute("name"), v = (string)e.Attribute("value") ?? e.Value;
				var inv = System.Globalization.CultureInfo.InvariantCulture;
				switch (e.Name.LocalName)
				{
					case "int": map[k] = int.Parse(v); break;
					case "long": map[k] = long.Parse(v); break;
					case "boolean": map[k] = bool.Parse(v); break;
					case "float": map[k] = float.Parse(v, inv); break;
					default: map[k] = v; break;
				}
			}
		}
		T Read<T>(string key, T def) { lock (map) { object v; return map.TryGetValue(key, out v) ? (T)v : def; } }
		public string GetString(string key, string defValue) { return Read(key, defValue); }
		public int GetInt(string key, int defValue) { return Read(key, defValue); }
		public long GetLong(string key, long defValue) { return Read(key, defValue); }
		public bool GetBoolean(string key, bool defValue) { return Read(key, defValue); }
		public float GetFloat(string key, float defValue) { return Read(key, defValue); }
		public bool Contains(string key) { lock (map) return map.ContainsKey(key); }
		public IDictionary<string, object> All { get { lock (map) return new Dictionary<string, object>(map); } }
		public ISharedPreferencesEditor Edit() { return new Editor(this); }

		class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences p;
			readonly List<Action<Dictionary<string, object>>> edits = new List<Action<Dictionary<string, object>>>();
			public Editor(SharedPreferences p) { this.p = p; }
			ISharedPreferencesEditor Put(string key, object v) { edits.Add(m => m[key] = v); return this; }
			public ISharedPreferencesEditor PutString(string key, string value) { return value == null ? Remove(key) : Put(key, value); }
			public ISharedPreferencesEditor PutInt(string key, int value) { return Put(key, value); }
			public ISharedPreferencesEditor PutLong(string key, long value) { return Put(key, value); }
			public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Put(key, value); }
			public ISharedPreferencesEditor PutFloat(string key, float value) { return Put(key, value); }
			public ISharedPreferencesEditor Remove(string key) { edits.Add(m => m.Remove(key)); return this; }
			// As on Android, a clear in the same edit runs before the puts.
			public ISharedPreferencesEditor Clear() { edits.Insert(0, m => m.Clear()); return this; }
			/// <summary>
			/// Apply writes the file at once here, unlike Android, which updates memory at once and
			/// writes the file in the background.
			/// </summary>
			public void Apply() { Commit(); }
			public bool Commit()
			{
				lock (p.map)
				{
					foreach (var e in edits) e(p.map);
					var inv = System.Globalization.CultureInfo.InvariantCulture;
					using (var w = System.Xml.XmlWriter.Create(p.file, new System.Xml.XmlWriterSettings { CheckCharacters = false, Indent = true }))
					new XElement("map", p.map.Select(kv => new XElement(
						kv.Value is int ? "int" : kv.Value is long ? "long" : kv.Value is bool ? "boolean" : kv.Value is float ? "float" : "string",
						new XAttribute("name", kv.Key), new XAttribute("value", Convert.ToString(kv.Value, inv))))).Save(w);
				}
				// A failed write throws here instead of giving false, as Android's commit does.
				return true;
			}
		}
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7 }
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
	[Flags] public enum ConfigChanges { Orientation = 128, KeyboardHidden = 32, Keyboard = 16, ScreenSize = 1024 }
	[Flags] public enum PackageInfoFlags { Activities = 1, MetaData = 128, MatchDefaultOnly = 65536 }
	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName, VersionName;
		public int VersionCode;
	}
	public class ResolveInfo : Java.Lang.Object { }
	public class PackageManager : Java.Lang.Object
	{
		public class NameNotFoundException : Java.Lang.Exception { public NameNotFoundException(string m) : base(m) { } }
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			var d = Device.Current;
			if (packageName != d.PackageName) throw new NameNotFoundException(packageName);
			return new PackageInfo { PackageName = packageName, VersionName = d.VersionName, VersionCode = d.VersionCode };
		}
		// Only the app itself is installed on the device.
		public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
		{
			return Device.Current.FindActivity(intent) != null ? new List<ResolveInfo> { new ResolveInfo() } : new List<ResolveInfo>();
		}
		public Intent GetLaunchIntentForPackage(string packageName)
		{
			var d = Device.Current;
			return packageName == d.PackageName ? new Intent(Intent.ActionMain) { Component = d.Launcher } : null;
		}
	}
}

namespace Android.Content.Res
{
	public class Configuration : Java.Lang.Object
	{
		public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
	}

	public class ColorStateList : Java.Lang.Object
	{
		public ColorStateList(int[][] states, int[] colors) { States = states; Colors = colors; }
		public int[][] States { get; private set; }
		public int[] Colors { get; private set; }
		/// <summary>
		/// The last color here, or 0 with none; Android takes the color of an entry with an empty
		/// state set, else the first color.
		/// </summary>
		public int DefaultColor { get { return Colors.Length > 0 ? Colors[Colors.Length - 1] : 0; } }
	}

	public class AssetFileDescriptor : Java.Lang.Object
	{
		internal AssetFileDescriptor(string path) { FileDescriptor = new Java.IO.FileDescriptor { Path = path }; Length = new FileInfo(path).Length; }
		public Java.IO.FileDescriptor FileDescriptor { get; private set; }
		/// <summary>
		/// Each asset is a file of its own here, so the offset is always 0; in an APK it is the
		/// asset's place inside the package file.
		/// </summary>
		public long StartOffset { get { return 0; } }
		public long Length { get; private set; }
		public void Close() { }
	}

	// The app's assets folder.
	public class AssetManager : Java.Lang.Object
	{
		readonly string root;
		internal AssetManager(string root) { this.root = root; }
		string PathOf(string name)
		{
			string p = root == null ? null : Path.Combine(root, name);
			if (p == null || !File.Exists(p)) throw new Java.IO.FileNotFoundException(name);
			return p;
		}
		public Stream Open(string fileName) { return File.OpenRead(PathOf(fileName)); }
		public AssetFileDescriptor OpenFd(string fileName) { return new AssetFileDescriptor(PathOf(fileName)); }
		public string[] List(string path)
		{
			string d = root == null ? null : Path.Combine(root, path);
			return d != null && Directory.Exists(d) ? Directory.GetFileSystemEntries(d).Select(Path.GetFileName).ToArray() : new string[0];
		}
	}

	// The app's resources: ids named through the app's Resource class, values from its res folder.
	public class Resources : Java.Lang.Object
	{
		public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string m) : base(m) { } }
		internal const int StatusBarHeightId = 17104896;
		readonly Device device;
		internal Resources(Device device) { this.device = device; }
		public AssetManager Assets { get { return device.Assets; } }
		public Configuration Configuration { get; } = new Configuration();
		public Util.DisplayMetrics DisplayMetrics { get { return new Util.DisplayMetrics(); } }
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			// Only status_bar_height as a dimen exists among the platform's names here; any other
			// gives 0.
			if (defPackage == "android") return name == "status_bar_height" && defType == "dimen" ? StatusBarHeightId : 0;
			return device.Ids.Id(defType, name);
		}
		public int GetDimensionPixelSize(int id)
		{
			if (id == StatusBarHeightId) return device.StatusBar;
			return (int)Math.Round(device.Ids.Dimension(id));
		}
		public float GetDimension(int id) { return device.Ids.Dimension(id); }
		public string GetString(int id) { return device.Ids.Value("string", id); }
		public string[] GetStringArray(int id) { return device.Ids.Array(id); }
		public Graphics.Color GetColor(int id) { return Graphics.Color.ParseColor(device.Ids.Value("color", id)); }
		public int GetInteger(int id) { return int.Parse(device.Ids.Value("integer", id)); }
		public bool GetBoolean(int id) { return bool.Parse(device.Ids.Value("bool", id)); }
		/// <summary>
		/// Every id gives an empty ColorDrawable here; Android loads the resource and throws
		/// NotFoundException for an unknown id.
		/// </summary>
		public Graphics.Drawables.Drawable GetDrawable(int id) { return new Graphics.Drawables.ColorDrawable(); }
	}
}

namespace Android.Database
{
	public interface ICursor : IDisposable
	{
		bool MoveToFirst();
		bool MoveToNext();
		int Count { get; }
		int GetColumnIndex(string name);
		int GetColumnIndexOrThrow(string name);
		string GetString(int column);
		void Close();
	}
	class Cursor : Java.Lang.Object, ICursor
	{
		readonly string[] columns, row;
		int pos = -1;
		public Cursor(string[] columns, string[] row) { this.columns = columns; this.row = row; }
		public int Count { get { return row == null ? 0 : 1; } }
		public bool MoveToFirst() { pos = 0; return row != null; }
		public bool MoveToNext() { pos++; return row != null && pos == 0; }
		public int GetColumnIndex(string name) { return Array.IndexOf(columns, name); }
		public int GetColumnIndexOrThrow(string name)
		{
			int i = GetColumnIndex(name);
			if (i < 0) throw new Java.Lang.Exception("column '" + name + "' does not exist");
			return i;
		}
		public string GetString(int column) { return row[column]; }
		public void Close() { }
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static Content.ISharedPreferences GetDefaultSharedPreferences(Content.Context context)
		{
			return context.GetSharedPreferences(context.PackageName + "_preferences", Content.FileCreationMode.Private);
		}
	}
}

namespace Android.Provider
{
	public static class Settings
	{
		public static class Secure
		{
			public const string AndroidId = "android_id";
			/// <summary>
			/// Only android_id has a value here; any other name gives null, where Android returns
			/// the stored setting.
			/// </summary>
			public static string GetString(Content.ContentResolver resolver, string name) { return name == AndroidId ? Device.Current.AndroidId : null; }
		}
	}
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE", ExtraOutput = "output";
		public static class Images
		{
			public static class Media
			{
				public static readonly Net.Uri ExternalContentUri = Net.Uri.Parse("content://media/external/images/media");
				public static class InterfaceConsts { public const string Data = "_data", Id = "_id", DisplayName = "_display_name"; }
			}
		}
	}
}
