// Stand-in for Android: the device's commands and its screen as text (part of Android.Hosting.Device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Android.Hosting
{
	public partial class Device
	{
		public const string Help = "commands: screen | tap <text or id> | type <id or hint (\"\" for none)> <text> | key <enter|search|back|del> | touch <x> <y> [<x2> <y2>] | back | pick <file> | open <url> | broadcast <action> [key=value ...] | wait <ms> | quit";

		// Runs one command on the UI thread, waits until the queue is idle, and returns what happened (errors first).
		public string Run(string line)
		{
			line = (line ?? "").Trim();
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			string answer = "";
			try
			{
				switch (cmd)
				{
					case "": break;
					case "screen": answer = Screen(); break;
					case "wait": Thread.Sleep(int.Parse(arg)); break;
					case "quit": Stop(); return "bye";
					case "help": answer = Help; break;
					default:
						ui.Invoke(() => answer = Command(cmd, arg));
						break;
				}
			}
			catch (System.Exception e) { Report("main", e); }
			if (cmd != "screen") WaitIdle();
			string[] ev;
			lock (events) { ev = events.ToArray(); events.Clear(); }
			return string.Join("\n", ev.Concat(new[] { answer }).Where(s => s != ""));
		}

		// Idle: nothing due on the queue within a second but a repeating timer's ticks, nothing else ran for 100 ms
		// (700 ms while ticks go on), and a layout pass changed nothing. A screen that never goes quiet gets 3 s, then a layout pass.
		public void WaitIdle()
		{
			var until = DateTime.UtcNow.AddSeconds(3);
			while (DateTime.UtcNow < until)
			{
				if (!ui.IsIdle(1000, 100, 700)) { Thread.Sleep(20); continue; }
				ui.Invoke(LayoutPass);
				if (ui.IsIdle(1000, 0, 0)) return;
			}
			ui.Invoke(LayoutPass);
		}

		void LayoutPass()
		{
			try
			{
				var top = Top;
				if (top != null)
				{
					int y = top.Window.Flags.HasFlag(WindowManagerFlags.Fullscreen) ? 0 : StatusBar;
					Layout.Place(top.Decor, 0, y, ScreenWidth, ScreenHeight - y);
				}
				foreach (var d in OpenDialogs)
				{
					var size = Layout.Measure(d.Content, ScreenWidth * 9 / 10, ScreenHeight * 8 / 10);
					Layout.Place(d.Content, ScreenWidth / 20, (ScreenHeight - size.Item2) / 2, ScreenWidth * 9 / 10, size.Item2);
				}
			}
			catch (System.Exception e) { Report("main", e); }
		}

		string Command(string cmd, string arg)
		{
			switch (cmd)
			{
				case "tap": return Tap(arg);
				case "type": return TypeText(arg);
				case "key": return Key(arg);
				case "touch":
					{
						var p = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
						return Touch(p[0], p[1], p.Length > 3 ? p[2] : p[0], p.Length > 3 ? p[3] : p[1]);
					}
				case "back": return Back();
				case "pick": return Pick(arg);
				case "open":
					{
						if (Launcher == null) return "no launcher activity";
						var i = new Intent(Intent.ActionView, Net.Uri.Parse(arg)) { Component = Launcher, Flags = ActivityFlags.NewTask };
						i.AddCategory(Intent.CategoryBrowsable);
						StartActivity(null, i, -1);
						return "";
					}
				case "broadcast":
					{
						var parts = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						var i = new Intent(parts[0]);
						foreach (var kv in parts.Skip(1)) { int eq = kv.IndexOf('='); i.PutExtra(eq < 0 ? kv : kv.Substring(0, eq), eq < 0 ? "" : kv.Substring(eq + 1)); }
						SendBroadcast(i);
						return "";
					}
				default: return "unknown command '" + cmd + "'; " + Help;
			}
		}

		// ---- screen ----
		// The screen once the UI thread is idle (callable from any thread).
		public string Screen()
		{
			if (ui.IsCurrent) return ScreenText();
			WaitIdle();
			string text = null;
			ui.Invoke(() => text = ScreenText());
			return text;
		}
		string ScreenText()
		{
			var sb = new StringBuilder();
			var top = Top;
			if (top == null) sb.AppendLine("(no activity: the app is closed)");
			else
			{
				sb.AppendLine(top.GetType().Name + (string.IsNullOrEmpty(top.Title) ? "" : " \"" + top.Title + "\""));
				Render(top.Decor, 1, sb, true);
			}
			if (outside != null) sb.AppendLine("outside the app: " + outside.Intent + (outside.Code >= 0 ? "  (answer with `pick <file>` or `back`)" : "  (`back` returns)"));
			foreach (var d in OpenDialogs)
			{
				var a = d as AlertDialog;
				var p = d as ProgressDialog;
				sb.AppendLine("dialog" + (d.Title != null ? " \"" + d.Title + "\"" : "") + (a?.Message != null ? ": " + a.Message : "")
					+ (p != null && !p.Indeterminate && p.Style == ProgressDialogStyle.Horizontal ? " (" + p.Progress + "/" + p.Max + ")" : ""));
				if (a != null && a.Buttons.Count > 0) sb.AppendLine("  " + string.Join(" ", a.Buttons.Reverse().Select(b => "[" + b.Value.Item1 + "]")));
				if (a?.Items != null) foreach (var item in a.Items) sb.AppendLine("  - " + item);
				Render(d.Content, 1, sb, true);
			}
			lock (toasts) { foreach (var t in toasts) sb.AppendLine("toast: " + t); toasts.Clear(); }
			lock (sounds) { foreach (var s in sounds) sb.AppendLine("sound: " + AudioName(s)); sounds.Clear(); }
			lock (playing) foreach (var p in playing.Values) sb.AppendLine("playing: " + AudioName(p));
			lock (notes) foreach (var n in notes) sb.AppendLine("notification: " + (n.Value.Title ?? n.Value.TickerText) + (n.Value.Text == null ? "" : " - " + n.Value.Text));
			return sb.ToString().TrimEnd();
		}

		internal string IdName(View v)
		{
			if (v.Id == 0) return null;
			var f = v.Id >= 0x01000000 && v.Id < 0x02000000 ? typeof(Android.Resource.Id).GetFields().FirstOrDefault(x => (int)x.GetValue(null) == v.Id) : null;
			return f != null ? "android:id/" + f.Name.ToLowerInvariant() : Ids.Name("id", v.Id);
		}
		static string Image(View v)
		{
			return ((v as ImageView)?.Drawable as BitmapDrawable)?.Describe() ?? (v.Background as BitmapDrawable)?.Describe();
		}
		string Describe(View v, out bool plain)
		{
			var parts = new List<string>();
			string id = IdName(v);
			if (id != null) parts.Add("#" + id);
			var tv = v as TextView;
			if (tv != null && tv.Text != "") parts.Add("\"" + tv.Text.Replace("\n", "\\n") + "\"");
			if (tv is EditText || tv != null && tv.Text == "" && tv.Hint != null) parts.Add("hint=\"" + tv.Hint + "\"");
			if (!string.IsNullOrEmpty(v.ContentDescription)) parts.Add("desc=\"" + v.ContentDescription + "\"");
			if (v is CompoundButton cb) parts.Add(cb.Checked ? "[x]" : "[ ]");
			var img = Image(v);
			if (img != null) parts.Add("image=" + img);
			if (v is Webkit.WebView wv)
			{
				var page = System.Text.RegularExpressions.Regex.Replace(Html.FromHtml(wv.Html ?? wv.Url ?? "").ToString(), @"\s+", " ").Trim();
				parts.Add("\"" + (page.Length > 200 ? page.Substring(0, 200) + "..." : page) + "\"");
			}
			if (v is AdapterView av) parts.Add("(" + av.Count + " rows)");
			if (v is ProgressBar pb) parts.Add(pb.Indeterminate ? "(busy)" : "(" + pb.Progress + "/" + pb.Max + ")");
			bool handler = v.HasClickHandler || v.HasTouchHandler;
			plain = parts.Count == 0 && !handler && !(v is TextView);
			if (!v.Enabled) parts.Add("(disabled)");
			string name = v.GetType().Name;
			int tick = name.IndexOf('`'); if (tick > 0) name = name.Substring(0, tick);
			return name + (parts.Count > 0 ? " " + string.Join(" ", parts) : "") + " @" + v.frameX + "," + v.frameY + " " + v.width + "x" + v.height;
		}
		// Plain containers (nothing to show, no handlers) are left out and their children shown in their place.
		void Render(View v, int depth, StringBuilder sb, bool root)
		{
			if (v.Visibility != ViewStates.Visible) return;
			bool plain;
			string text = Describe(v, out plain);
			bool show = !root && !plain && OnScreen(v);
			if (show) sb.Append(' ', depth * 2).AppendLine(text);
			if (v is ViewGroup g) foreach (var c in g.children.ToList()) Render(c, show ? depth + 1 : depth, sb, false);
		}

		internal static IEnumerable<View> All(View v)
		{
			yield return v;
			if (v is ViewGroup g) foreach (var c in g.children.ToList()) foreach (var x in All(c)) yield return x;
		}
		// A view whose frame lies wholly outside the screen (a side menu slid away) is not shown; its children may be.
		static bool OnScreen(View v)
		{
			return v.width == 0 || v.height == 0 || v.frameX + v.width > 0 && v.frameX < ScreenWidth && v.frameY + v.height > 0 && v.frameY < ScreenHeight;
		}
		IEnumerable<View> Visible(View v)
		{
			if (v.Visibility != ViewStates.Visible) yield break;
			if (OnScreen(v)) yield return v;
			if (v is ViewGroup g) foreach (var c in g.children.ToList()) foreach (var x in Visible(c)) yield return x;
		}
		View Root { get { var d = OpenDialogs.LastOrDefault(); return d != null ? d.Content : Top?.Decor; } }

		static bool Same(string a, string b) { return a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase); }
		bool Named(View v, string s)
		{
			var img = Image(v);
			return Same(IdName(v), s) || Same((v as TextView)?.Text, s) || Same((v as TextView)?.Hint, s) || Same(v.ContentDescription, s)
				|| img != null && (Same(img, s) || Same(Path.GetFileNameWithoutExtension(img), s));
		}

		// ---- tap, type, key, touch, back, pick ----
		string Tap(string what)
		{
			var dlg = OpenDialogs.LastOrDefault();
			if (dlg is AlertDialog a)
			{
				foreach (var b in a.Buttons) if (Same(b.Value.Item1, what)) { a.Click(b.Key, false); return "tapped [" + b.Value.Item1 + "]"; }
				if (a.Items != null) for (int i = 0; i < a.Items.Length; i++) if (Same(a.Items[i], what)) { a.Click(i, true); return "tapped - " + a.Items[i]; }
			}
			if (dlg == null && outside != null) return "the screen is outside the app (" + outside.Intent + "): use pick or back";
			var root = Root;
			if (root != null)
			{
				// The first match that something would act on (a click handler, a list row, a touch listener), else the first match.
				var matches = Visible(root).Where(x => Named(x, what)).ToList();
				var v = matches.FirstOrDefault(Actionable) ?? matches.FirstOrDefault();
				if (v != null) return Click(v);
				foreach (var tv in Visible(root).OfType<TextView>())
					if (tv.TextFormatted is SpannableString ss)
						foreach (var s in ss.Spans)
							if (s.Item1 is Text.Style.ClickableSpan cs && Same(ss.ToString().Substring(s.Item2, s.Item3 - s.Item2), what))
							{ cs.OnClick(tv); return "tapped link \"" + what + "\""; }
			}
			if (dlg == null)
				lock (notes)
					foreach (var n in notes)
						if (Same(n.Value.Title, what) || Same(n.Value.Text, what) || Same(n.Value.TickerText, what))
						{
							if (n.Value.Flags.HasFlag(NotificationFlags.AutoCancel)) notes.Remove(n.Key);
							n.Value.ContentIntent?.Send();
							return "tapped notification";
						}
			return "nothing visible matches '" + what + "'";
		}

		static bool Actionable(View target)
		{
			for (View v = target; v != null; v = v.Parent as View)
				if (v.HasClickHandler || v is CompoundButton || v.HasTouchHandler || v.Parent is AdapterView av && av.PositionOf(v) >= 0) return true;
			return false;
		}

		string Click(View target)
		{
			for (View v = target; v != null; v = v.Parent as View)
			{
				if (v.HasClickHandler || v is CompoundButton)
				{
					if (!v.Enabled) return "'" + Describe(v, out _) + "' is disabled";
					v.PerformClick();
					return "tapped " + Describe(v, out _);
				}
				if (v.Parent is AdapterView av && av.PositionOf(v) >= 0)
				{
					int pos = av.PositionOf(v);
					long id = pos - av.Headers.Count >= 0 && pos - av.Headers.Count < (av.Adapter?.Count ?? 0) ? av.Adapter.GetItemId(pos - av.Headers.Count) : -1;
					av.PerformItemClick(v, pos, id);
					return "tapped row " + pos + " of " + Describe(av, out _);
				}
			}
			int x = target.frameX + target.width / 2, y = target.frameY + target.height / 2;
			var r = Touch(x, y, x, y);
			return "touched " + Describe(target, out _) + (r == "" ? "" : " (" + r + ")");
		}

		// A touch, or with a second point a drag there (down, move, up).
		string Touch(int x, int y, int x2, int y2)
		{
			var root = Root;
			if (root == null) return "no screen";
			bool down = root.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, x, y));
			if (x2 != x || y2 != y) root.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, x2, y2));
			root.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, x2, y2));
			return down ? "" : "nothing took the touch";
		}

		string TypeText(string arg)
		{
			var root = Root;
			if (root == null) return "no screen";
			var words = arg.Split(' ');
			for (int k = words.Length - 1; k >= 1; k--)
			{
				string target = string.Join(" ", words.Take(k)).Trim('"'), text = string.Join(" ", words.Skip(k));
				var fields = Visible(root).OfType<TextView>().ToList();
				var tv = fields.OfType<EditText>().FirstOrDefault(f => Same(IdName(f), target) || Same(f.Hint ?? "", target))
					?? fields.FirstOrDefault(f => Same(IdName(f), target));
				if (tv == null) continue;
				if (!tv.Enabled) return "'" + target + "' is disabled";
				tv.RequestFocus();
				tv.Text = text;
				return "typed into " + Describe(tv, out _);
			}
			return "no text field '" + arg + "'";
		}

		string Key(string name)
		{
			Keycode code;
			switch (name.ToLowerInvariant())
			{
				case "enter": code = Keycode.Enter; break;
				case "search": code = Keycode.Search; break;
				case "back": code = Keycode.Back; break;
				case "del": code = Keycode.Del; break;
				default: return "unknown key '" + name + "'";
			}
			var f = Focused;
			if (f != null && f.IsIn(Root))
			{
				// As on Android, the key's release goes to the view focused then (none, if the press cleared the focus).
				if (f.DispatchKey(new KeyEvent(KeyEventActions.Down, code))) { var g = Focused; if (g != null && g.IsIn(Root)) g.DispatchKey(new KeyEvent(KeyEventActions.Up, code)); return ""; }
				if (code == Keycode.Enter && f is TextView tv && tv.OnEditorAction(tv.ImeOptions)) return "";
			}
			if (code == Keycode.Back) return Back();
			return "";
		}

		string Back()
		{
			var d = OpenDialogs.LastOrDefault();
			if (d != null)
			{
				if (!d.Cancelable) return "the dialog cannot be cancelled";
				d.Cancel();
				return "dialog cancelled";
			}
			if (outside != null) { CloseOutside(Result.Canceled, null); return "back from outside the app"; }
			var top = Top;
			if (top == null) return "the app is closed";
			top.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
			top.OnKeyUp(Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back));
			return "";
		}

		// Answers the pending outside activity as a gallery, camera or editor would: with the file (copied to the camera's output).
		string Pick(string file)
		{
			if (outside == null) return "nothing is waiting for a file";
			var path = Path.GetFullPath(file);
			if (!File.Exists(path)) return "no file " + path;
			var i = outside.Intent;
			Intent data;
			var output = i.RawExtra(Provider.MediaStore.ExtraOutput) as Net.Uri;
			if (output != null)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(output.Path));
				File.Copy(path, output.Path, true);
				data = new Intent();
			}
			else if (i.Action == Intent.ActionPick || i.Action == Intent.ActionGetContent)
			{
				var uri = Net.Uri.Parse(Provider.MediaStore.Images.Media.ExternalContentUri + "/" + ++mediaIds);
				ContentResolver.Media[uri.ToString()] = path;
				data = new Intent { Data = uri };
			}
			else data = new Intent { Data = Net.Uri.FromFile(new Java.IO.File(path)) };
			CloseOutside(Result.Ok, data);
			return "picked " + Path.GetFileName(path);
		}
	}
}
