// Stand-in for Android: Android.Graphics (+ Drawables), Android.Text (+ Style, Method) and Android.Media. Drawing does nothing;
// bitmaps keep their size and bytes and the name of what they were decoded from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;
		public Color(int argb) { this.argb = argb; }
		public Color(int r, int g, int b) : this(255, r, g, b, 0) { }
		public Color(int r, int g, int b, int a) : this(a, r, g, b, 0) { }
		Color(int a, int r, int g, int b, int _) { argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }
		public byte A { get { return (byte)(argb >> 24); } }
		public byte R { get { return (byte)(argb >> 16); } }
		public byte G { get { return (byte)(argb >> 8); } }
		public byte B { get { return (byte)argb; } }
		public int ToArgb() { return argb; }
		public static Color Argb(int a, int r, int g, int b) { return new Color(a, r, g, b, 0); }
		public static Color Rgb(int r, int g, int b) { return new Color(255, r, g, b, 0); }
		/// <summary>
		/// Reads any hex string, with or without '#', and no color names, while Android requires
		/// '#' or a known name.
		/// </summary>
		public static Color ParseColor(string s)
		{
			s = s.TrimStart('#');
			if (s.Length == 6) s = "ff" + s;
			return new Color(unchecked((int)Convert.ToUInt32(s, 16)));
		}
		public static implicit operator int(Color c) { return c.argb; }
		public static bool operator ==(Color a, Color b) { return a.argb == b.argb; }
		public static bool operator !=(Color a, Color b) { return a.argb != b.argb; }
		public override bool Equals(object o) { return o is Color c && c.argb == argb; }
		public override int GetHashCode() { return argb; }
		public override string ToString() { return "#" + argb.ToString("x8"); }
		public static Color Transparent { get { return new Color(0); } }
		public static Color Black { get { return Rgb(0, 0, 0); } }
		public static Color White { get { return Rgb(255, 255, 255); } }
		public static Color Red { get { return Rgb(255, 0, 0); } }
		public static Color Green { get { return Rgb(0, 255, 0); } }
		public static Color Blue { get { return Rgb(0, 0, 255); } }
		public static Color Gray { get { return Rgb(136, 136, 136); } }
		public static Color DarkGray { get { return Rgb(68, 68, 68); } }
		public static Color LightGray { get { return Rgb(204, 204, 204); } }
		public static Color Yellow { get { return Rgb(255, 255, 0); } }
	}

	public class Point : Java.Lang.Object { public int X, Y; public Point() { } public Point(int x, int y) { X = x; Y = y; } }
	public class PointF : Java.Lang.Object { public float X, Y; public PointF() { } public PointF(float x, float y) { X = x; Y = y; } }
	public class Rect : Java.Lang.Object
	{
		public int Left, Top, Right, Bottom;
		public Rect() { }
		public Rect(int l, int t, int r, int b) { Left = l; Top = t; Right = r; Bottom = b; }
		public int Width() { return Right - Left; }
		public int Height() { return Bottom - Top; }
		public bool Contains(int x, int y) { return x >= Left && x < Right && y >= Top && y < Bottom; }
	}
	public class RectF : Java.Lang.Object
	{
		public float Left, Top, Right, Bottom;
		public RectF() { }
		public RectF(float l, float t, float r, float b) { Left = l; Top = t; Right = r; Bottom = b; }
	}

	public class Matrix : Java.Lang.Object
	{
		internal float Rotation, ScaleX = 1, ScaleY = 1;
		public bool PreRotate(float degrees) { Rotation += degrees; return true; }
		public bool PostRotate(float degrees) { Rotation += degrees; return true; }
		public void SetRotate(float degrees) { Rotation = degrees; }
		public bool PostScale(float sx, float sy) { ScaleX *= sx; ScaleY *= sy; return true; }
		public bool PreScale(float sx, float sy) { return PostScale(sx, sy); }
		public void SetScale(float sx, float sy) { ScaleX = sx; ScaleY = sy; }
	}

	public class Bitmap : Java.Lang.Object
	{
		public enum CompressFormat { Jpeg, Png, Webp }
		public enum Config { Alpha8, Argb4444, Argb8888, Rgb565 }
		internal byte[] Bytes;
		internal Bitmap(int w, int h, string source, byte[] bytes) { Width = w; Height = h; Source = source; Bytes = bytes; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		// What the bitmap was decoded from (shown on the device's screen).
		public string Source { get; private set; }
		public bool IsRecycled { get; private set; }
		public void Recycle() { IsRecycled = true; }
		/// <summary>
		/// Always true here; on Android it depends on the config and pixels.
		/// </summary>
		public bool HasAlpha { get { return true; } }
		/// <summary>
		/// Always counts 4 bytes a pixel, while Android counts by the config (2 for Rgb565).
		/// </summary>
		public int ByteCount { get { return Width * Height * 4; } }
		/// <summary>
		/// Writes the decoded bytes unchanged, whatever the format and quality; Android encodes the
		/// pixels anew.
		/// </summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			if (Bytes != null) stream.Write(Bytes, 0, Bytes.Length);
			return true;
		}
		public static Bitmap CreateBitmap(int width, int height, Config config) { return new Bitmap(width, height, "(" + width + "x" + height + ")", null); }
		public static Bitmap CreateBitmap(Bitmap src, int x, int y, int width, int height, Matrix m, bool filter)
		{
			bool turn = m != null && Math.Abs(m.Rotation % 180) == 90;
			float sx = m == null ? 1 : m.ScaleX, sy = m == null ? 1 : m.ScaleY;
			int w = (int)(width * sx), h = (int)(height * sy);
			return new Bitmap(turn ? h : w, turn ? w : h, src.Source, src.Bytes);
		}
		public static Bitmap CreateScaledBitmap(Bitmap src, int width, int height, bool filter) { return new Bitmap(width, height, src.Source, src.Bytes); }
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; }
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
			public bool InPurgeable { get; set; }
			public bool InInputShareable { get; set; }
			public bool InDither { get; set; }
			public Bitmap.Config InPreferredConfig { get; set; }
			public byte[] InTempStorage { get; set; }
		}

		// Reads the size from a PNG, GIF or JPEG header; null when the bytes are no image (as on Android).
		internal static bool Size(byte[] b, out int w, out int h)
		{
			w = h = 0;
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{ w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19]; h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]; return true; }
			if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F') { w = b[6] | b[7] << 8; h = b[8] | b[9] << 8; return true; }
			if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < b.Length)
				{
					if (b[i] != 0xFF) { i++; continue; }
					int marker = b[i + 1], len = b[i + 2] << 8 | b[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{ h = b[i + 5] << 8 | b[i + 6]; w = b[i + 7] << 8 | b[i + 8]; return true; }
					i += 2 + len;
				}
			}
			return false;
		}

		static Bitmap Decode(byte[] bytes, string source, Options o)
		{
			int w, h;
			if (!Size(bytes, out w, out h)) { if (o != null) o.OutWidth = o.OutHeight = -1; return null; }
			// Divides by InSampleSize as given, while Android rounds it down to a power of 2.
			int s = o != null && o.InSampleSize > 1 ? o.InSampleSize : 1;
			if (o != null) { o.OutWidth = w / s; o.OutHeight = h / s; if (o.InJustDecodeBounds) return null; }
			return new Bitmap(w / s, h / s, source, bytes);
		}
		public static Bitmap DecodeFile(string path) { return DecodeFile(path, null); }
		public static Bitmap DecodeFile(string path, Options o) { return File.Exists(path) ? Decode(File.ReadAllBytes(path), path, o) : null; }
		public static Bitmap DecodeStream(Stream s) { return DecodeStream(s, null, null); }
		public static Bitmap DecodeStream(Stream s, Rect outPadding, Options o)
		{
			var ms = new MemoryStream(); s.CopyTo(ms);
			return Decode(ms.ToArray(), (s as FileStream)?.Name is string n ? Hosting.Device.ShortName(n) : "(stream)", o);
		}
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length) { return DecodeByteArray(data, offset, length, null); }
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options o) { return Decode(data.Skip(offset).Take(length).ToArray(), "(bytes)", o); }
		/// <summary>
		/// This stub always gives null, while Android decodes the resource's image.
		/// </summary>
		public static Bitmap DecodeResource(Content.Res.Resources res, int id) { return null; }
	}

	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }
	public class Typeface : Java.Lang.Object
	{
		internal string Name;
		public static readonly Typeface Default = new Typeface { Name = "default" }, DefaultBold = new Typeface { Name = "default-bold" };
		public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path)
		{
			using (mgr.Open(path)) { }
			return new Typeface { Name = path };
		}
		/// <summary>
		/// The style is ignored and the family is returned as is, unlike Android, which gives the
		/// bold or italic face.
		/// </summary>
		public static Typeface Create(Typeface family, TypefaceStyle style) { return family ?? Default; }
	}

	public class Paint : Java.Lang.Object
	{
		public Color Color { get; set; }
		public float TextSize { get; set; }
		public bool AntiAlias { get; set; }
		public Typeface Typeface { get; private set; }
		public Typeface SetTypeface(Typeface t) { Typeface = t; return t; }
		public float TextSkewX { get; set; }
		public bool FakeBoldText { get; set; }
		public bool UnderlineText { get; set; }
	}

	public class Canvas : Java.Lang.Object
	{
		public Canvas() { }
		public Canvas(Bitmap b) { }
		public void DrawColor(Color c) { }
		public void DrawBitmap(Bitmap b, float left, float top, Paint p) { }
		public void DrawBitmap(Bitmap b, Rect src, Rect dst, Paint p) { }
		public void DrawText(string text, float x, float y, Paint p) { }
		public void DrawRect(float l, float t, float r, float b, Paint p) { }
		public void DrawLine(float x1, float y1, float x2, float y2, Paint p) { }
		public void DrawCircle(float cx, float cy, float r, Paint p) { }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		public interface ICallback { }
		public void SetCallback(ICallback cb) { }
		public virtual int IntrinsicWidth { get { return -1; } }
		public virtual int IntrinsicHeight { get { return -1; } }
		public int Alpha { get; set; }
		public void SetAlpha(int a) { Alpha = a; }
		public void SetBounds(int l, int t, int r, int b) { }
		// Named on the device's screen.
		internal virtual string Describe() { return null; }
	}
	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
		public BitmapDrawable(Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; private set; }
		public override int IntrinsicWidth { get { return Bitmap == null ? -1 : Bitmap.Width; } }
		public override int IntrinsicHeight { get { return Bitmap == null ? -1 : Bitmap.Height; } }
		internal override string Describe() { return Bitmap?.Source; }
	}
	public class ColorDrawable : Drawable
	{
		public ColorDrawable() { }
		public ColorDrawable(Color c) { Color = c; }
		public Color Color { get; set; }
	}
}

namespace Android.Text
{
	public interface ISpanned : Java.Lang.ICharSequence { }
	public interface ISpannable : ISpanned { }
	public interface IEditable : ISpannable { }
	public interface ITextWatcher { }
	public interface IInputFilter { }
	[Flags]
	public enum InputTypes
	{
		Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, MaskClass = 15,
		TextVariationUri = 16, TextVariationEmailAddress = 32, TextVariationPersonName = 96, TextVariationPassword = 128,
		TextVariationVisiblePassword = 144, TextVariationFilter = 176, MaskVariation = 4080,
		NumberFlagSigned = 4096, NumberFlagDecimal = 8192, TextFlagCapCharacters = 4096, TextFlagCapWords = 8192,
		TextFlagCapSentences = 16384, TextFlagAutoCorrect = 32768, TextFlagMultiLine = 131072, TextFlagNoSuggestions = 524288
	}
	public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34 }

	public class SpannableString : Java.Lang.Object, ISpannable
	{
		readonly string text;
		internal readonly List<Tuple<Java.Lang.Object, int, int>> Spans = new List<Tuple<Java.Lang.Object, int, int>>();
		public SpannableString(string text) { this.text = text ?? ""; }
		public SpannableString(Java.Lang.ICharSequence text)
		{
			this.text = text?.ToString() ?? "";
			if (text is SpannableString s) Spans.AddRange(s.Spans);
		}
		public int Length() { return text.Length; }
		public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
		{
			if (start < 0 || end > text.Length || start > end) throw new IndexOutOfRangeException("setSpan (" + start + " ... " + end + ") ends beyond length " + text.Length);
			Spans.Add(Tuple.Create(what, start, end));
		}
		public void RemoveSpan(Java.Lang.Object what) { Spans.RemoveAll(s => s.Item1 == what); }
		public override string ToString() { return text; }
	}
	public class SpannedString : SpannableString { public SpannedString(string s) : base(s) { } }

	public static class Html
	{
		/// <summary>
		/// Gives plain text with no spans, unlike Android, which keeps bold, links and other markup
		/// as spans.
		/// </summary>
		public static ISpanned FromHtml(string html)
		{
			var s = Regex.Replace(html ?? "", @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
			s = Regex.Replace(s, "<[^>]*>", "");
			return new SpannedString(System.Net.WebUtility.HtmlDecode(s));
		}
	}
	public static class TextUtils
	{
		public enum TruncateAt { Start, Middle, End, Marquee }
		public static bool IsEmpty(string s) { return string.IsNullOrEmpty(s); }
	}

	public class TextPaint : Graphics.Paint { public int LinkColor; public int BgColor; }

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
		public IEnumerable<char> Text { get; private set; }
		public int Start { get; private set; }
		public int BeforeCount { get; private set; }
		public int AfterCount { get; private set; }
	}
	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
		public IEditable Editable { get; private set; }
	}
	public class Editable : SpannableString, IEditable { public Editable(string s) : base(s) { } }
}

namespace Android.Text.Style
{
	public abstract class CharacterStyle : Java.Lang.Object { public abstract void UpdateDrawState(TextPaint tp); }
	public abstract class MetricAffectingSpan : CharacterStyle { public abstract void UpdateMeasureState(TextPaint p); }
	public class TypefaceSpan : MetricAffectingSpan
	{
		public TypefaceSpan(string family) { Family = family; }
		public string Family { get; private set; }
		public override void UpdateDrawState(TextPaint tp) { }
		public override void UpdateMeasureState(TextPaint p) { }
	}
	public class TextAppearanceSpan : MetricAffectingSpan
	{
		public TextAppearanceSpan(string family, Graphics.TypefaceStyle style, int size, Content.Res.ColorStateList color, Content.Res.ColorStateList linkColor) { }
		public TextAppearanceSpan(Content.Context context, int appearance) { }
		public override void UpdateDrawState(TextPaint tp) { }
		public override void UpdateMeasureState(TextPaint p) { }
	}
	public abstract class ClickableSpan : CharacterStyle
	{
		public abstract void OnClick(Views.View widget);
		public override void UpdateDrawState(TextPaint ds) { }
	}
	public class ForegroundColorSpan : CharacterStyle
	{
		public ForegroundColorSpan(Graphics.Color c) { }
		public ForegroundColorSpan(int c) { }
		public override void UpdateDrawState(TextPaint tp) { }
	}
	public class StyleSpan : CharacterStyle { public StyleSpan(Graphics.TypefaceStyle s) { } public override void UpdateDrawState(TextPaint tp) { } }
	public class UnderlineSpan : CharacterStyle { public override void UpdateDrawState(TextPaint tp) { } }
}

namespace Android.Text.Method
{
	public interface IMovementMethod { }
	public interface ITransformationMethod { }
	public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
	{
		public static IMovementMethod Instance { get; } = new LinkMovementMethod();
	}
	public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
	{
		public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
	}
}

namespace Android.Media
{
	public enum Stream { VoiceCall = 0, System = 1, Ring = 2, Music = 3, Alarm = 4, Notification = 5 }

	public class ExifInterface : Java.Lang.Object
	{
		public const string TagOrientation = "Orientation", TagDatetime = "DateTime";
		public const int OrientationUndefined = 0, OrientationNormal = 1, OrientationRotate180 = 3, OrientationRotate90 = 6, OrientationRotate270 = 8;
		readonly int orientation = -1;
		public ExifInterface(string path)
		{
			var b = File.ReadAllBytes(path);
			// JPEG APP1 "Exif": the TIFF header, then IFD0's entries; tag 0x0112 is the orientation.
			for (int i = 2; i + 4 < b.Length && b[i] == 0xFF; i += 2 + (b[i + 2] << 8 | b[i + 3]))
			{
				if (b[i + 1] != 0xE1 || i + 20 > b.Length || b[i + 4] != 'E' || b[i + 5] != 'x') continue;
				int t = i + 10; bool le = b[t] == 'I';
				Func<int, int> u16 = p => le ? b[p] | b[p + 1] << 8 : b[p] << 8 | b[p + 1];
				Func<int, int> u32 = p => le ? u16(p) | u16(p + 2) << 16 : u16(p) << 16 | u16(p + 2);
				int ifd = t + u32(t + 4), n = u16(ifd);
				for (int e = 0; e < n; e++) { int p = ifd + 2 + e * 12; if (u16(p) == 0x0112) orientation = u16(p + 8); }
				break;
			}
		}
		/// <summary>
		/// Only the orientation is read, so every other tag gives null here.
		/// </summary>
		public string GetAttribute(string tag) { return tag == TagOrientation && orientation >= 0 ? orientation.ToString() : null; }
		public int GetAttributeInt(string tag, int defaultValue) { return tag == TagOrientation && orientation >= 0 ? orientation : defaultValue; }
	}

	public class MediaPlayer : Java.Lang.Object
	{
		public interface IOnCompletionListener { void OnCompletion(MediaPlayer mp); }
		IOnCompletionListener listener;
		string source;
		// The device shows what plays (the track never ends here).
		public bool IsPlaying { get; private set; }
		public void Reset() { Stop(); source = null; }
		public void SetDataSource(string path) { source = path; }
		public void Prepare() { }
		public void Start() { IsPlaying = true; Hosting.Device.Current?.Play(this, source); }
		public void Stop() { IsPlaying = false; Hosting.Device.Current?.Play(this, null); }
		public void Pause() { Stop(); }
		public void Release() { Stop(); }
		public void SetVolume(float l, float r) { }
		public bool Looping { get; set; }
		public void SetOnCompletionListener(IOnCompletionListener l) { listener = l; }
	}

	public class SoundPool : Java.Lang.Object
	{
		int next;
		readonly Dictionary<int, string> loaded = new Dictionary<int, string>();
		public SoundPool(int maxStreams, Stream streamType, int srcQuality) { }
		public int Load(Java.IO.FileDescriptor fd, long offset, long length, int priority) { return Load(fd.Path, priority); }
		public int Load(string path, int priority) { loaded[++next] = path; return next; }
		// The device shows the sounds played.
		public int Play(int soundId, float left, float right, int priority, int loop, float rate)
		{
			string file;
			if (!loaded.TryGetValue(soundId, out file)) return 0;
			Hosting.Device.Current?.Sound(file);
			// Returns the sound ID as the stream ID, while Android gives a new stream ID for each
			// play.
			return soundId;
		}
		public void Stop(int streamId) { }
		public void Release() { }
	}

	public class AudioManager : Java.Lang.Object
	{
		/// <summary>
		/// Fixed values here; Android reports the stream's real volume and maximum.
		/// </summary>
		public int GetStreamVolume(Stream s) { return 5; }
		public int GetStreamMaxVolume(Stream s) { return 10; }
	}
}

namespace Android.Opengl
{
	// The device draws nothing: an upload goes to the GL stand-in in use, if one listens (to name the bound texture).
	public static class GLUtils
	{
		public static event Action<Graphics.Bitmap> Uploaded;
		public static void TexImage2D(int target, int level, int internalFormat, Graphics.Bitmap bitmap, int border) { Uploaded?.Invoke(bitmap); }
	}
}
