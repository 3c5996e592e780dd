// Stand-in for Android: Android.OS (the UI thread's queue, Handler, Bundle, Environment), Android.Net, Android.Locations, Android.Util.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Android.OS
{
	public interface IBinder { }
	public interface IParcelable { }

	// The one UI thread: a queue of actions run in order of due time.
	public sealed class Looper : Java.Lang.Object
	{
		class Item { public long Due, Seq; public Action Run; public object Owner; public int What = int.MinValue; public bool Periodic; }
		readonly List<Item> queue = new List<Item>();
		// Per posting code: when it last posted and how many posts in a row came less than a second apart.
		readonly Dictionary<System.Reflection.MethodInfo, long[]> posts = new Dictionary<System.Reflection.MethodInfo, long[]>();
		readonly Stopwatch clock = Stopwatch.StartNew();
		readonly Action<System.Exception> onError;
		Thread thread;
		long seq, lastRun, lastTick = -1000, lastDrain = -1000;
		internal Action Drained;
		bool quit, busy;

		public static Looper MainLooper { get; private set; }
		public static Looper MyLooper() { return MainLooper != null && MainLooper.IsCurrent ? MainLooper : null; }
		/// <summary>
		/// Does nothing here; Android's prepare gives the calling thread a looper of its own and
		/// throws when that thread already has one.
		/// </summary>
		public static void Prepare() { }

		Looper(Action<System.Exception> onError) { this.onError = onError; }
		internal static Looper StartMain(Action<System.Exception> onError)
		{
			var l = new Looper(onError);
			l.thread = new Thread(l.Loop) { Name = "main", IsBackground = true };
			MainLooper = l;
			l.thread.Start();
			return l;
		}
		internal bool IsCurrent { get { return Thread.CurrentThread == thread; } }
		internal long Now { get { return clock.ElapsedMilliseconds; } }

		internal void Enqueue(Action run, long delay, object owner, int what = int.MinValue)
		{
			lock (queue)
			{
				// A repeating timer's tick (the same code posted again and again) is periodic, not work a command waits for;
				// an animation's end (one for each animation, however many run) is not.
				long[] p = null;
				if (owner != this && !(owner is Views.Animations.Animation) && !posts.TryGetValue(run.Method, out p)) posts[run.Method] = p = new long[] { -1000, 0 };
				if (p != null) { p[1] = Now - p[0] < 1000 ? p[1] + 1 : 0; p[0] = Now; }
				queue.Add(new Item { Due = Now + Math.Max(0, delay), Seq = seq++, Run = run, Owner = owner, What = what, Periodic = p != null && p[1] >= 3 });
				Monitor.PulseAll(queue);
			}
		}
		internal void Remove(object owner, Action run, int what)
		{
			lock (queue) queue.RemoveAll(i => i.Owner == owner && (run == null || i.Run == run) && (what == int.MinValue || i.What == what));
		}
		internal void RemoveOwner(object owner) { lock (queue) queue.RemoveAll(i => i.Owner == owner); }

		// Runs the action on the UI thread and waits for it (at once when already there).
		internal void Invoke(Action run)
		{
			if (IsCurrent) { run(); return; }
			var done = new ManualResetEventSlim();
			System.Exception error = null;
			Enqueue(() => { try { run(); } catch (System.Exception e) { error = e; } finally { done.Set(); } }, 0, this);
			done.Wait();
			if (error != null) throw new AggregateException(error);
		}

		// Nothing running, nothing ran for the last quiet ms, and nothing due within horizon ms but periodic ticks,
		// which count as idle once the rest has been still for settle ms (time for the ticks to show what was done).
		internal bool IsIdle(long horizon, long quiet, long settle)
		{
			lock (queue)
			{
				return !busy && Now - lastRun >= quiet && queue.All(i => i.Periodic || i.Due > Now + horizon) && (Now - lastTick >= 1000 || Now - lastRun >= settle);
			}
		}

		internal void Quit() { lock (queue) { quit = true; Monitor.PulseAll(queue); } }

		void Loop()
		{
			while (true)
			{
				Item next;
				lock (queue)
				{
					while (true)
					{
						if (quit) return;
						next = queue.OrderBy(i => i.Due).ThenBy(i => i.Seq).FirstOrDefault();
						if (next != null && next.Due <= Now) break;
						Monitor.Wait(queue, next == null ? 1000 : (int)Math.Max(1, next.Due - Now));
					}
					queue.Remove(next);
					busy = !next.Periodic;
				}
				try { next.Run(); }
				catch (ThreadAbortException) { Thread.ResetAbort(); }
				catch (System.Exception e) { onError(e); }
				finally { lock (queue) { if (next.Periodic) lastTick = Now; else { busy = false; lastRun = Now; } } }
				// Like a frame: when nothing else is due, lay the screen out (at most every 30 ms).
				bool drained;
				lock (queue) drained = !queue.Any(i => i.Due <= Now);
				if (drained && Drained != null && Now - lastDrain >= 30) { lastDrain = Now; try { Drained(); } catch (System.Exception e) { onError(e); } }
			}
		}
	}

	public class Message : Java.Lang.Object
	{
		public int What, Arg1, Arg2;
		public Java.Lang.Object Obj;
		public Bundle Data { get; set; }
		public static Message Obtain() { return new Message(); }
	}

	public class Handler : Java.Lang.Object
	{
		public Handler() { }
		/// <summary>
		/// The looper is ignored: every handler in this stub posts to the main looper, where
		/// Android posts to the looper it is given.
		/// </summary>
		public Handler(Looper looper) { }
		public Handler(Action<Message> handler) { this.handler = handler; }
		readonly Action<Message> handler;
		static Looper Main { get { return Looper.MainLooper; } }
		public bool Post(Action action) { Main.Enqueue(action, 0, this); return true; }
		public bool PostDelayed(Action action, long delayMillis) { Main.Enqueue(action, delayMillis, this); return true; }
		public void RemoveCallbacks(Action action) { Main.Remove(this, action, int.MinValue); }
		/// <summary>
		/// The token is ignored and all of this handler's posts and messages are removed, where
		/// Android, given a non-null token, removes only those whose object is that token.
		/// </summary>
		public void RemoveCallbacksAndMessages(Java.Lang.Object token) { Main.RemoveOwner(this); }
		public virtual void HandleMessage(Message msg) { if (handler != null) handler(msg); }
		public void DispatchMessage(Message msg) { HandleMessage(msg); }
		public bool SendMessage(Message msg) { return SendMessageDelayed(msg, 0); }
		public bool SendMessageDelayed(Message msg, long delay) { Main.Enqueue(() => HandleMessage(msg), delay, this, msg.What); return true; }
		public bool SendEmptyMessage(int what) { return SendMessage(new Message { What = what }); }
		public bool SendEmptyMessageDelayed(int what, long delay) { return SendMessageDelayed(new Message { What = what }, delay); }
		public void RemoveMessages(int what) { Main.Remove(this, null, what); }
		/// <summary>
		/// Always false here, even with a message of that code still queued; Android reports
		/// whether one is pending.
		/// </summary>
		public bool HasMessages(int what) { return false; }
		public Message ObtainMessage() { return new Message(); }
		public Message ObtainMessage(int what) { return new Message { What = what }; }
		public Message ObtainMessage(int what, Java.Lang.Object obj) { return new Message { What = what, Obj = obj }; }
	}

	public class Bundle : Java.Lang.Object, IParcelable
	{
		internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();
		public Bundle() { }
		public Bundle(Bundle other) { foreach (var p in other.Map) Map[p.Key] = p.Value; }
		public bool ContainsKey(string key) { return Map.ContainsKey(key); }
		public bool IsEmpty { get { return Map.Count == 0; } }
		public int Size() { return Map.Count; }
		public ICollection<string> KeySet() { return Map.Keys.ToList(); }
		public Java.Lang.Object Get(string key) { object v; return Map.TryGetValue(key, out v) ? Java.Lang.Object.Wrap(v) : null; }
		public void Remove(string key) { Map.Remove(key); }
		public void Clear() { Map.Clear(); }
		public void PutAll(Bundle b) { foreach (var p in b.Map) Map[p.Key] = p.Value; }
		T Read<T>(string key, T def) { object v; return Map.TryGetValue(key, out v) && v is T ? (T)v : def; }
		public void PutString(string key, string value) { Map[key] = value; }
		public string GetString(string key) { return Read<string>(key, null); }
		public string GetString(string key, string def) { return Read(key, def); }
		public void PutInt(string key, int value) { Map[key] = value; }
		public int GetInt(string key) { return Read(key, 0); }
		public int GetInt(string key, int def) { return Read(key, def); }
		public void PutLong(string key, long value) { Map[key] = value; }
		public long GetLong(string key) { return Read(key, 0L); }
		public long GetLong(string key, long def) { return Read(key, def); }
		public void PutBoolean(string key, bool value) { Map[key] = value; }
		public bool GetBoolean(string key) { return Read(key, false); }
		public bool GetBoolean(string key, bool def) { return Read(key, def); }
		public void PutDouble(string key, double value) { Map[key] = value; }
		public double GetDouble(string key) { return Read(key, 0.0); }
		public void PutStringArray(string key, string[] value) { Map[key] = value; }
		public string[] GetStringArray(string key) { return Read<string[]>(key, null); }
		public void PutBundle(string key, Bundle value) { Map[key] = value; }
		public Bundle GetBundle(string key) { return Read<Bundle>(key, null); }
		public override string ToString() { return "Bundle[" + string.Join(", ", Map.Select(p => p.Key + "=" + p.Value)) + "]"; }
	}

	public static class Environment
	{
		public const string DirectoryPictures = "Pictures", DirectoryDcim = "DCIM", DirectoryDownloads = "Download", MediaMounted = "mounted";
		static string Root { get { var d = System.IO.Path.Combine(Android.Hosting.Device.DataDir, "sdcard"); System.IO.Directory.CreateDirectory(d); return d; } }
		public static Java.IO.File ExternalStorageDirectory { get { return new Java.IO.File(Root); } }
		/// <summary>
		/// Always mounted in this stub; Android reports the storage's real state.
		/// </summary>
		public static string ExternalStorageState { get { return MediaMounted; } }
		public static Java.IO.File GetExternalStoragePublicDirectory(string type) { return new Java.IO.File(Root, type); }
	}

	public enum BuildVersionCodes { Base = 1, Froyo = 8, Gingerbread = 9, Honeycomb = 11, IceCreamSandwich = 14, JellyBean = 16, Kitkat = 19 }
	public static class Build
	{
		public const string Model = "Device", Manufacturer = "Stand-in", Brand = "stand-in";
		public static class VERSION { public const int SdkInt = 17; public const string Release = "4.2.2"; }
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object, OS.IParcelable
	{
		readonly string s;
		Uri(string s) { this.s = s; }
		public static Uri Parse(string s) { return new Uri(s); }
		public static Uri FromFile(Java.IO.File f) { return new Uri("file://" + f.AbsolutePath); }
		public string Scheme { get { int i = s.IndexOf(':'); return i > 0 ? s.Substring(0, i) : null; } }
		string Rest { get { int i = s.IndexOf(':'); return i > 0 ? s.Substring(i + 1) : s; } }
		public string Host { get { var r = Rest; if (!r.StartsWith("//")) return null; r = r.Substring(2); int e = r.IndexOfAny(new[] { '/', '?', '#' }); return e < 0 ? r : r.Substring(0, e); } }
		public string Path
		{
			get
			{
				var r = Rest.Split('?', '#')[0];
				if (r.StartsWith("//")) { int e = r.IndexOf('/', 2); return e < 0 ? "" : r.Substring(e); }
				return r;
			}
		}
		public string LastPathSegment { get { var p = Path ?? ""; return p.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault(); } }
		public string GetQueryParameter(string key)
		{
			int q = s.IndexOf('?'); if (q < 0) return null;
			foreach (var part in s.Substring(q + 1).Split('#')[0].Split('&'))
			{
				var kv = part.Split(new[] { '=' }, 2);
				if (kv[0] == key) return kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1]) : "";
			}
			return null;
		}
		public override string ToString() { return s; }
		public override bool Equals(object o) { return o is Uri u && u.s == s; }
		public override int GetHashCode() { return s.GetHashCode(); }
	}

	public class NetworkInfo : Java.Lang.Object
	{
		/// <summary>
		/// Always true, and ActiveNetworkInfo below is never null; Android gives null from that
		/// property when no network is active.
		/// </summary>
		public bool IsConnected { get { return true; } }
		public bool IsConnectedOrConnecting { get { return true; } }
		public bool IsAvailable { get { return true; } }
	}
	public class ConnectivityManager : Java.Lang.Object
	{
		public NetworkInfo ActiveNetworkInfo { get { return new NetworkInfo(); } }
	}
}

namespace Android.Locations
{
	public class Location : Java.Lang.Object
	{
		public Location(string provider) { Provider = provider; }
		public string Provider { get; private set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public long Time { get; set; }
	}
	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps", NetworkProvider = "network";
		/// <summary>
		/// enabledOnly is ignored and only the network provider is listed, and any provider counts
		/// as enabled.
		/// </summary>
		public IList<string> GetProviders(bool enabledOnly) { return new List<string> { NetworkProvider }; }
		public bool IsProviderEnabled(string provider) { return true; }
		// The device's last fix: DEVICE_LOCATION="lat,lon" or the default.
		public Location GetLastKnownLocation(string provider)
		{
			// The provider is ignored and a fix is always returned, where Android may return null;
			// both parts must parse as invariant-culture numbers.
			var p = (System.Environment.GetEnvironmentVariable("DEVICE_LOCATION") ?? "59.437,24.7536").Split(',');
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			return new Location(provider) { Latitude = double.Parse(p[0], inv), Longitude = double.Parse(p[1], inv) };
		}
	}
}

namespace Android.Util
{
	public interface IAttributeSet { }
	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }
	public enum DisplayMetricsDensity { Low = 120, Medium = 160, Default = 160, Tv = 213, High = 240, Xhigh = 320, Xxhigh = 480 }

	public class DisplayMetrics : Java.Lang.Object
	{
		/// <summary>
		/// Filled from the device at once, where Android's new DisplayMetrics holds zeros until
		/// something fills it.
		/// </summary>
		public DisplayMetrics() { Hosting.Device.FillMetrics(this); }
		public float Density { get; set; }
		public DisplayMetricsDensity DensityDpi { get; set; }
		public float ScaledDensity { get; set; }
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
		public float Xdpi { get; set; }
		public float Ydpi { get; set; }
	}

	public static class TypedValue
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics m)
		{
			switch (unit)
			{
				case ComplexUnitType.Dip: return value * m.Density;
				case ComplexUnitType.Sp: return value * m.ScaledDensity;
				// Px, Pt, In and Mm come back unchanged; Android converts pt, in and mm with Xdpi.
				default: return value;
			}
		}
	}

	// Log lines go to the device's log file (DEVICE_LOG), not the screen.
	public static class Log
	{
		/// <summary>
		/// Returns 0, where Android's Log methods return the number of bytes written.
		/// </summary>
		static int Write(string level, string tag, string msg) { Hosting.Device.Log(level + "/" + tag + ": " + msg); return 0; }
		public static int Debug(string tag, string msg) { return Write("D", tag, msg); }
		public static int Info(string tag, string msg) { return Write("I", tag, msg); }
		public static int Warn(string tag, string msg) { return Write("W", tag, msg); }
		public static int Error(string tag, string msg) { return Write("E", tag, msg); }
		public static int Verbose(string tag, string msg) { return Write("V", tag, msg); }
		public static int Verbose(string tag, string format, params object[] args) { return Write("V", tag, string.Format(format, args)); }
		public static int Debug(string tag, string format, params object[] args) { return Write("D", tag, string.Format(format, args)); }
	}
}
