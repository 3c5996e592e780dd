// Stand-in for Android: the Java.* namespaces the apps call (Java.Lang, Java.IO, Java.Util, Java.Net, ...).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Java.Lang
{
	public interface ICharSequence { }
	public interface IRunnable { void Run(); }

	public class Object : IDisposable
	{
		static long next;
		/// <summary>
		/// Handle is only a per-object counter value, not a JNI reference as in Xamarin.Android.
		/// </summary>
		IntPtr handle = new IntPtr(Interlocked.Increment(ref next));
		public Object() { }
		/// <summary>
		/// Both arguments are ignored and no Java reference is wrapped, unlike Xamarin.Android,
		/// where this constructor binds the object to the given handle.
		/// </summary>
		public Object(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
		public IntPtr Handle { get { return handle; } }
		public void Dispose() { Dispose(true); }
		/// <summary>
		/// Empty here, since there is no Java peer to release.
		/// </summary>
		protected virtual void Dispose(bool disposing) { }
		internal virtual object Value { get { return this; } }
		public static implicit operator Object(string s) { return s == null ? null : new Boxed(s); }
		public static implicit operator Object(int v) { return new Boxed(v); }
		public static implicit operator Object(long v) { return new Boxed(v); }
		public static implicit operator Object(bool v) { return new Boxed(v); }
		public static implicit operator Object(double v) { return new Boxed(v); }
		public static explicit operator string(Object o) { return o == null ? null : o.ToString(); }
		public static explicit operator int(Object o) { return Convert.ToInt32(o.Value); }
		public static explicit operator long(Object o) { return Convert.ToInt64(o.Value); }
		public static explicit operator bool(Object o) { return Convert.ToBoolean(o.Value); }
		internal static Object Wrap(object v) { return v == null ? null : v as Object ?? new Boxed(v); }
	}

	// A .NET value handed to code that takes a Java object.
	class Boxed : Object, ICharSequence
	{
		readonly object v;
		public Boxed(object v) { this.v = v; }
		internal override object Value { get { return v; } }
		public override string ToString() { return v.ToString(); }
		public override bool Equals(object o) { return o is Boxed b && Equals(v, b.v); }
		public override int GetHashCode() { return v.GetHashCode(); }
	}

	public class String : Object, ICharSequence
	{
		readonly string s;
		public String(string s) { this.s = s; }
		public override string ToString() { return s; }
	}

	public class Long : Object
	{
		readonly long v;
		public Long(long v) { this.v = v; }
		internal override object Value { get { return v; } }
		public long LongValue() { return v; }
		public override string ToString() { return v.ToString(); }
	}

	public class Throwable : System.Exception
	{
		public Throwable() { }
		public Throwable(string message) : base(message) { }
	}
	public class Exception : Throwable { public Exception() { } public Exception(string m) : base(m) { } }
	public class RuntimeException : Exception { public RuntimeException() { } public RuntimeException(string m) : base(m) { } }
}

namespace Java.IO
{
	public class IOException : Java.Lang.Exception { public IOException() { } public IOException(string m) : base(m) { } }
	public class FileNotFoundException : IOException { public FileNotFoundException(string m) : base(m) { } }
	public class FileDescriptor : Java.Lang.Object { internal string Path; }

	public class File : Java.Lang.Object
	{
		public File(string path) { Path = path; }
		public File(string parent, string child) { Path = System.IO.Path.Combine(parent, child); }
		public File(File parent, string child) : this(parent.Path, child) { }
		public string Path { get; private set; }
		public string AbsolutePath { get { return System.IO.Path.GetFullPath(Path); } }
		public string Name { get { return System.IO.Path.GetFileName(Path); } }
		public string Parent { get { return System.IO.Path.GetDirectoryName(Path); } }
		public bool Exists() { return System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path); }
		public bool IsDirectory { get { return System.IO.Directory.Exists(Path); } }
		public long Length() { return System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0; }
		public bool Mkdirs() { if (Exists()) return false; System.IO.Directory.CreateDirectory(Path); return true; }
		public bool Delete()
		{
			// A directory that is not empty makes Directory.Delete throw, whereas Java's
			// File.delete returns false.
			if (System.IO.File.Exists(Path)) System.IO.File.Delete(Path);
			else if (System.IO.Directory.Exists(Path)) System.IO.Directory.Delete(Path);
			else return false;
			return true;
		}
		public override string ToString() { return Path; }
	}
}

namespace Java.Util
{
	public class Date : Java.Lang.Object
	{
		readonly DateTime d;
		// Java's deprecated Date(year - 1900, month 0-11, day).
		public Date(int year, int month, int day) { d = new DateTime(year + 1900, 1, 1).AddMonths(month).AddDays(day - 1); }
		public long Time { get { return (long)(d.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds; } }
		/// <summary>
		/// Java's Date.toString also prints the time zone before the year; this format leaves it
		/// out.
		/// </summary>
		public override string ToString() { return d.ToString("ddd MMM dd HH:mm:ss yyyy"); }
	}

	public class Locale : Java.Lang.Object
	{
		public Locale(string language) { Language = language; }
		public string Language { get; private set; }
		public static Locale Default { get { return new Locale(Android.Hosting.Device.Language); } }
		public override string ToString() { return Language; }
	}
}

// Namespaces the apps name in using lines.
namespace Java.Net { public class NamespaceMarker { } }
namespace Java.Nio.Charset { public class NamespaceMarker { } }
namespace Java.Text { public class NamespaceMarker { } }
namespace Java.Lang.Reflect { public class NamespaceMarker { } }
namespace Android.Hardware { public class NamespaceMarker { } }
namespace Android.Telephony { public class NamespaceMarker { } }
namespace Android.Text.Util { public class NamespaceMarker { } }
namespace Android.Graphics.Drawables.Shapes { public class NamespaceMarker { } }
namespace Android.Bluetooth { public class NamespaceMarker { } }
namespace Android.Support.V4.View { public class NamespaceMarker { } }
namespace Android.Support.V4.App { public class NamespaceMarker { } }
