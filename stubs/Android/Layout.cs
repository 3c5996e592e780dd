// Stand-in for Android: layout XML inflation, the app's resource table (ids named through the app's Resource class, values
// from its res folder) and a plain layout pass that gives views their frames (part of the device, Android.Hosting).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Android.Hosting
{
	class ResTable
	{
		static readonly Dictionary<string, string> kinds = new Dictionary<string, string> { { "animation", "anim" }, { "attribute", "attr" }, { "dimension", "dimen" }, { "boolean", "bool" } };
		readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();
		readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>>();
		readonly Dictionary<string, Dictionary<string, XElement>> values = new Dictionary<string, Dictionary<string, XElement>>();
		readonly string resDir;
		int nextId = 0x7f0f0000;

		public ResTable(Assembly app, string resDir)
		{
			this.resDir = resDir;
			var res = Device.Types(app).FirstOrDefault(t => t.Name == "Resource" && !t.IsNested && t.GetNestedTypes().Any());
			if (res != null)
				foreach (var nested in res.GetNestedTypes())
				{
					string k = nested.Name.ToLowerInvariant();
					k = kinds.ContainsKey(k) ? kinds[k] : k;
					foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
						Add(k, f.Name, (int)f.GetValue(null));
				}
			// Only res/values is read, so qualified folders such as values-fr are never chosen by
			// language or screen as Android would.
			if (resDir != null && Directory.Exists(Path.Combine(resDir, "values")))
				foreach (var file in Directory.GetFiles(Path.Combine(resDir, "values"), "*.xml"))
					foreach (var e in XElement.Load(file).Elements())
					{
						string k = e.Name.LocalName == "string-array" ? "array" : e.Name.LocalName, n = (string)e.Attribute("name");
						if (n == null) continue;
						if (!values.ContainsKey(k)) values[k] = new Dictionary<string, XElement>();
						values[k][n] = e;
					}
		}
		void Add(string kind, string name, int id)
		{
			if (!ids.ContainsKey(kind)) { ids[kind] = new Dictionary<string, int>(); names[kind] = new Dictionary<int, string>(); }
			ids[kind][name] = id;
			if (!names[kind].ContainsKey(id)) names[kind][id] = name;
		}
		public int Id(string kind, string name) { Dictionary<string, int> m; int id; return ids.TryGetValue(kind, out m) && m.TryGetValue(name, out id) ? id : 0; }
		// An id a layout names that the Resource class lacks gets a fresh number.
		public int Ensure(string kind, string name)
		{
			lock (ids) { int id = Id(kind, name); if (id == 0) Add(kind, name, id = nextId++); return id; }
		}
		public string Name(string kind, int id) { Dictionary<int, string> m; string n; return names.TryGetValue(kind, out m) && m.TryGetValue(id, out n) ? n : null; }
		XElement Element(string kind, int id)
		{
			string n = Name(kind, id);
			Dictionary<string, XElement> m; XElement e;
			if (n == null || !values.TryGetValue(kind, out m) || !m.TryGetValue(n, out e))
				throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + (n == null ? "" : " (" + kind + "/" + n + ")"));
			return e;
		}
		/// <summary>
		/// The element's text is returned as written. Android's unescaping of backslash sequences
		/// and quotes in string resources is not done.
		/// </summary>
		public string Value(string kind, int id) { return Element(kind, id).Value; }
		public string[] Array(int id) { return Element("array", id).Elements("item").Select(i => i.Value).ToArray(); }
		public float Dimension(int id) { return Inflater.Size(Value("dimen", id)); }
		public string Resolve(string s)
		{
			if (s == null || !s.StartsWith("@") || !s.Contains("/")) return s;
			var p = s.Substring(1).Split('/');
			Dictionary<string, XElement> m; XElement e;
			return values.TryGetValue(p[0], out m) && m.TryGetValue(p[1], out e) ? e.Value : s;
		}
		public string File(string folder, int id)
		{
			string n = Name(folder, id);
			string p = n == null || resDir == null ? null : Path.Combine(resDir, folder, n + ".xml");
			return p != null && System.IO.File.Exists(p) ? p : null;
		}
	}

	static class Inflater
	{
		internal static float Size(string s)
		{
			var m = System.Text.RegularExpressions.Regex.Match(s ?? "", @"^(-?[\d.]+)(dp|dip|sp|px|pt)?$");
			if (!m.Success) return 0;
			float v = float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
			// A pt value is scaled like dp here, whereas Android makes a point 1/72 inch. Units
			// the pattern lacks, such as mm or in, give 0.
			return m.Groups[2].Value == "px" ? v : v * Device.Density;
		}
		static int LayoutSize(string s) { return s == "match_parent" || s == "fill_parent" ? -1 : s == "wrap_content" || s == null ? -2 : (int)Size(s); }

		internal static long AnimationDuration(int id)
		{
			var f = Device.Current.Ids.File("anim", id);
			if (f == null) return 300;
			var ds = XElement.Load(f).DescendantsAndSelf().Select(e => A(e, "duration")).Where(d => d != null).Select(long.Parse).ToList();
			return ds.Count == 0 ? 300 : ds.Max();
		}

		public static View Inflate(Context ctx, int id, ViewGroup root, bool attach)
		{
			var file = Device.Current.Ids.File("layout", id);
			if (file == null) throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + " (layout/" + Device.Current.Ids.Name("layout", id) + ") has no layout file");
			var x = XElement.Load(file);
			// Android throws an InflateException for merge unless a root is given and attach is
			// true; here the children are simply added to root.
			if (x.Name.LocalName == "merge") { foreach (var c in x.Elements()) Child(ctx, c, root); return root; }
			var v = Create(ctx, x, root);
			if (root != null && attach) { root.AddView(v, v.LayoutParameters); return root; }
			return v;
		}

		static string A(XElement e, string name) { return (string)e.Attributes().FirstOrDefault(a => a.Name.LocalName == name); }

		// "@android:id/list" and the like name the framework's ids (android.R.id).
		static int? FrameworkId(string s)
		{
			if (!s.StartsWith("@android:id/")) return null;
			var f = typeof(Android.Resource.Id).GetFields().FirstOrDefault(x => string.Equals(x.Name, s.Substring(12).Replace("_", ""), StringComparison.OrdinalIgnoreCase));
			return f == null ? (int?)null : (int)f.GetValue(null);
		}

		static void Child(Context ctx, XElement c, ViewGroup g)
		{
			if (c.Name.LocalName == "include")
			{
				// The include's own id and layout_* attributes are not applied to the included
				// view, as Android would apply them.
				var layout = A(c, "layout");
				Inflate(ctx, Device.Current.Ids.Id("layout", layout.Substring(layout.IndexOf('/') + 1)), g, true);
				return;
			}
			if (c.Name.LocalName == "requestFocus") return;
			var v = Create(ctx, c, g);
			g.AddView(v, v.LayoutParameters);
		}

		static Type Resolve(string name)
		{
			var android = typeof(View).Assembly;
			if (!name.Contains('.'))
				return new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => android.GetType(ns + name)).FirstOrDefault(t => t != null)
					?? throw new InvalidOperationException("Binary XML: no view class " + name);
			return Device.Current.App.GetType(name, false, true)
				?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false, true)).FirstOrDefault(t => t != null)
				?? throw new InvalidOperationException("Binary XML: no view class " + name);
		}

		static View Create(Context ctx, XElement e, ViewGroup parent)
		{
			var type = Resolve(e.Name.LocalName == "view" ? A(e, "class") : e.Name.LocalName);
			// Android inflates through the (Context, IAttributeSet) constructor with the XML
			// attributes. This stub prefers the Context-only constructor, otherwise passes null
			// attributes, and applies only the attributes read below.
			var ctor = type.GetConstructor(new[] { typeof(Context) });
			var v = ctor != null ? (View)ctor.Invoke(new object[] { ctx })
				: (View)type.GetConstructor(new[] { typeof(Context), typeof(Util.IAttributeSet) }).Invoke(new object[] { ctx, null });
			var ids = Device.Current.Ids;
			Func<string, string> a = n => ids.Resolve(A(e, n));
			var id = A(e, "id");
			if (id != null) v.Id = FrameworkId(id) ?? ids.Ensure("id", id.Substring(id.IndexOf('/') + 1));
			switch (a("visibility")) { case "invisible": v.Visibility = ViewStates.Invisible; break; case "gone": v.Visibility = ViewStates.Gone; break; }
			if (a("enabled") == "false") v.Enabled = false;
			var bg = a("background");
			if (bg != null && bg.StartsWith("#")) v.SetBackgroundColor(Color.ParseColor(bg));
			if (a("padding") != null) { int p = (int)Size(a("padding")); v.SetPadding(p, p, p, p); }
			if (a("paddingLeft") != null || a("paddingTop") != null || a("paddingRight") != null || a("paddingBottom") != null)
				v.SetPadding((int)Size(a("paddingLeft")), (int)Size(a("paddingTop")), (int)Size(a("paddingRight")), (int)Size(a("paddingBottom")));
			if (a("contentDescription") != null) v.ContentDescription = a("contentDescription");
			if (v is TextView tv)
			{
				if (a("text") != null) tv.Text = a("text");
				if (a("hint") != null) tv.Hint = a("hint");
				if (a("textSize") != null) tv.TextSize = Size(a("textSize"));
				var input = a("inputType") ?? "";
				if (input.Contains("Password")) tv.InputType = Text.InputTypes.ClassText | Text.InputTypes.TextVariationPassword;
				else if (input.Contains("Email")) tv.InputType = Text.InputTypes.ClassText | Text.InputTypes.TextVariationEmailAddress;
				else if (input == "number") tv.InputType = Text.InputTypes.ClassNumber;
			}
			if (v is CompoundButton cb && a("checked") == "true") cb.Checked = true;
			if (v is LinearLayout ll && a("orientation") == "vertical") ll.Orientation = Widget.Orientation.Vertical;

			int w = LayoutSize(a("layout_width")), h = LayoutSize(a("layout_height"));
			// Params follow the parent's type only for LinearLayout and FrameLayout; any other
			// parent, or none, gets RelativeLayout params. layout_gravity is never read.
			ViewGroup.MarginLayoutParams lp = parent is LinearLayout ? new LinearLayout.LayoutParams(w, h)
				: parent is FrameLayout ? new FrameLayout.LayoutParams(w, h) : (ViewGroup.MarginLayoutParams)new RelativeLayout.LayoutParams(w, h);
			int m = (int)Size(a("layout_margin"));
			lp.SetMargins(a("layout_marginLeft") != null ? (int)Size(a("layout_marginLeft")) : m, a("layout_marginTop") != null ? (int)Size(a("layout_marginTop")) : m,
				a("layout_marginRight") != null ? (int)Size(a("layout_marginRight")) : m, a("layout_marginBottom") != null ? (int)Size(a("layout_marginBottom")) : m);
			if (lp is LinearLayout.LayoutParams llp && a("layout_weight") != null) llp.Weight = float.Parse(a("layout_weight"), CultureInfo.InvariantCulture);
			if (lp is RelativeLayout.LayoutParams rlp)
			{
				var rules = new Dictionary<string, LayoutRules> {
					{ "layout_toLeftOf", LayoutRules.LeftOf }, { "layout_toRightOf", LayoutRules.RightOf }, { "layout_above", LayoutRules.Above },
					{ "layout_below", LayoutRules.Below }, { "layout_alignLeft", LayoutRules.AlignLeft }, { "layout_alignTop", LayoutRules.AlignTop },
					{ "layout_alignRight", LayoutRules.AlignRight }, { "layout_alignBottom", LayoutRules.AlignBottom },
					{ "layout_alignParentLeft", LayoutRules.AlignParentLeft }, { "layout_alignParentTop", LayoutRules.AlignParentTop },
					{ "layout_alignParentRight", LayoutRules.AlignParentRight }, { "layout_alignParentBottom", LayoutRules.AlignParentBottom },
					{ "layout_centerInParent", LayoutRules.CenterInParent }, { "layout_centerHorizontal", LayoutRules.CenterHorizontal },
					{ "layout_centerVertical", LayoutRules.CenterVertical } };
				foreach (var r in rules)
				{
					var val = A(e, r.Key);
					if (val == "true") rlp.AddRule(r.Value);
					else if (val != null && val.StartsWith("@")) rlp.AddRule(r.Value, FrameworkId(val) ?? ids.Ensure("id", val.Substring(val.IndexOf('/') + 1)));
				}
			}
			v.LayoutParameters = lp;
			if (v is ViewGroup g) foreach (var c in e.Elements()) Child(ctx, c, g);
			return v;
		}
	}

	// Frames for the screen: sizes from layout params (wrap_content estimated from text and images), positions from margins,
	// RelativeLayout rules, LinearLayout stacking and list rows.
	static class Layout
	{
		static int M(int margin) { return margin < -100000 ? 0 : margin; }
		static void Margins(View c, out int l, out int t, out int r, out int b)
		{
			var mp = c.LayoutParameters as ViewGroup.MarginLayoutParams;
			l = M(mp?.LeftMargin ?? 0); t = M(mp?.TopMargin ?? 0); r = M(mp?.RightMargin ?? 0); b = M(mp?.BottomMargin ?? 0);
		}

		internal static Tuple<int, int> Measure(View v, int availW, int availH, bool row = false)
		{
			var lp = v.LayoutParameters;
			int w = lp?.Width ?? -2, h = lp?.Height ?? -2;
			int W = w >= 0 ? w : w == -1 ? availW : Wrap(v, availW, availH).Item1;
			int H = h >= 0 ? h : h == -1 && !row ? availH : Wrap(v, W, availH).Item2;
			return Tuple.Create(Math.Max(0, W), Math.Max(0, H));
		}

		static Tuple<int, int> Wrap(View v, int availW, int availH)
		{
			int px = v.PaddingLeft + v.PaddingRight, py = v.PaddingTop + v.PaddingBottom;
			if (v is TextView tv)
			{
				// Text size is estimated at 0.55 × text size per character and 1.3 × text size per
				// line, not measured with font metrics.
				float cw = Math.Max(1, tv.TextSize * 0.55f);
				int perLine = Math.Max(1, (int)((availW - px) / cw));
				var lines = (tv.Text.Length > 0 ? tv.Text : tv.Hint ?? "").Split('\n');
				int count = Math.Min(tv.MaxLines, lines.Sum(l => Math.Max(1, (l.Length + perLine - 1) / perLine)));
				int W = Math.Min(availW, px + (int)Math.Ceiling(lines.Max(l => l.Length) * cw)), H = py + (int)(count * tv.TextSize * 1.3f);
				if (v is Button) { W = Math.Max(W, (int)(64 * Device.Density)); H = Math.Max(H, (int)(48 * Device.Density)); }
				return Tuple.Create(W, H);
			}
			if (v is ImageView iv) return Tuple.Create(Math.Max(0, iv.Drawable?.IntrinsicWidth ?? 0) + px, Math.Max(0, iv.Drawable?.IntrinsicHeight ?? 0) + py);
			if (v is AdapterView) return Tuple.Create(availW, availH);
			if (v is ViewGroup g)
			{
				int W = 0, H = 0;
				foreach (var c in g.children.Where(c => c.Visibility != ViewStates.Gone))
				{
					int l, t, r, b; Margins(c, out l, out t, out r, out b);
					var s = Measure(c, availW - px - l - r, availH - py - t - b, true);
					if (g is LinearLayout ll && ll.Orientation == Widget.Orientation.Vertical) { W = Math.Max(W, l + s.Item1 + r); H += t + s.Item2 + b; }
					else if (g is LinearLayout) { W += l + s.Item1 + r; H = Math.Max(H, t + s.Item2 + b); }
					else { W = Math.Max(W, l + s.Item1 + r); H = Math.Max(H, t + s.Item2 + b); }
				}
				return Tuple.Create(W + px, H + py);
			}
			return Tuple.Create(px, py);
		}

		internal static void Place(View v, int x, int y, int w, int h)
		{
			v.SetFrame(x, y, w, h);
			var g = v as ViewGroup;
			if (g == null || g is Webkit.WebView) return;
			int ix = x + v.PaddingLeft, iy = y + v.PaddingTop, iw = Math.Max(0, w - v.PaddingLeft - v.PaddingRight), ih = Math.Max(0, h - v.PaddingTop - v.PaddingBottom);
			if (g is AdapterView av) { Rows(av, ix, iy, iw, ih); return; }
			int pos = 0;
			var placed = new Dictionary<int, View>();
			var kids = g.children.ToList();
			// A RelativeLayout places the children laid out against siblings after the others, whatever their order (as Android does).
			foreach (var c in kids.OrderBy(c => (c.LayoutParameters as RelativeLayout.LayoutParams)?.Rules.Take(9).Any(id => id > 0 && kids.Any(k => k.Id == id)) == true ? 1 : 0))
			{
				if (c.Visibility == ViewStates.Gone) continue;
				int l, t, r, b; Margins(c, out l, out t, out r, out b);
				var s = Measure(c, iw - l - r, ih - t - b);
				int cw = s.Item1, ch = s.Item2, cx = l, cy = t;
				// layout_weight is parsed by the inflater but not used when placing, and children
				// are stacked without gravity.
				if (g is LinearLayout ll)
				{
					if (ll.Orientation == Widget.Orientation.Vertical) { cy = pos + t; pos = cy + ch + b; }
					else { cx = pos + l; pos = cx + cw + r; }
				}
				else if (c.LayoutParameters is RelativeLayout.LayoutParams rl)
				{
					var R = rl.Rules;
					// An anchor is found only if it was placed earlier in this pass. Android sorts
					// relative children by their dependencies, so a chain listed out of order
					// loses its rule here.
					Func<LayoutRules, View> anchor = k => { View a; return R[(int)k] > 0 && placed.TryGetValue(R[(int)k], out a) ? a : null; };
					View an;
					if ((an = anchor(LayoutRules.RightOf)) != null) cx = an.frameX - ix + an.width + l;
					if ((an = anchor(LayoutRules.AlignLeft)) != null) cx = an.frameX - ix + l;
					if ((an = anchor(LayoutRules.LeftOf)) != null) cx = an.frameX - ix - cw - r;
					if ((an = anchor(LayoutRules.AlignRight)) != null) cx = an.frameX - ix + an.width - cw - r;
					if ((an = anchor(LayoutRules.Below)) != null) cy = an.frameY - iy + an.height + t;
					if ((an = anchor(LayoutRules.AlignTop)) != null) cy = an.frameY - iy + t;
					if ((an = anchor(LayoutRules.Above)) != null) cy = an.frameY - iy - ch - b;
					if ((an = anchor(LayoutRules.AlignBottom)) != null) cy = an.frameY - iy + an.height - ch - b;
					if (R[(int)LayoutRules.AlignParentRight] != 0) cx = iw - cw - r;
					if (R[(int)LayoutRules.AlignParentBottom] != 0) cy = ih - ch - b;
					if (R[(int)LayoutRules.CenterHorizontal] != 0 || R[(int)LayoutRules.CenterInParent] != 0) cx = (iw - cw) / 2;
					if (R[(int)LayoutRules.CenterVertical] != 0 || R[(int)LayoutRules.CenterInParent] != 0) cy = (ih - ch) / 2;
				}
				else if (c.LayoutParameters is FrameLayout.LayoutParams fl)
				{
					var gr = (int)fl.Gravity;
					if ((gr & 7) == 1) cx = (iw - cw) / 2; else if ((gr & 7) == 5) cx = iw - cw - r;
					if ((gr & 0x70) == 0x10) cy = (ih - ch) / 2; else if ((gr & 0x70) == 0x50) cy = ih - ch - b;
				}
				Place(c, ix + cx, iy + cy, cw, ch);
				if (c.Id != 0) placed[c.Id] = c;
			}
		}

		// Rows made through the adapter from the first visible position until the list is full (at most 100).
		static void Rows(AdapterView av, int x, int y, int w, int h)
		{
			int divider = (av as ListView)?.DividerHeight ?? 0, top = 0;
			if (!av.Dirty && Equals(av.Filled, Tuple.Create(w, h, av.FirstVisiblePosition)))
			{
				foreach (var row in av.children) { var s = Measure(row, w, h, true); Place(row, x, y + top, s.Item1, s.Item2); top += s.Item2 + divider; }
				return;
			}
			av.Filled = Tuple.Create(w, h, av.FirstVisiblePosition);
			var adapter = av.Adapter;
			int count = adapter?.Count ?? 0, n = av.Headers.Count, made = 0;
			var old = new Dictionary<int, View>(av.Rows);
			foreach (var r in av.children) r.Parent = null;
			av.children.Clear();
			av.Rows.Clear();
			for (int pos = av.FirstVisiblePosition; pos < n + count + av.Footers.Count; pos++)
			{
				if (made >= 100 || made > 0 && h > 0 && top >= h) break;
				// The view that last showed this same position is passed as the convertView,
				// whereas Android hands the adapter a recycled view of the same type from any
				// position.
				View o; old.TryGetValue(pos, out o);
				var row = pos < n ? av.Headers[pos] : pos < n + count ? adapter.GetView(pos - n, o, av) : av.Footers[pos - n - count];
				if (row == null) continue;
				if (row.Parent is ViewGroup p && p != av) p.RemoveView(row);
				row.Parent = av;
				if (row.LayoutParameters == null) row.LayoutParameters = new AbsListView.LayoutParams(-1, -2);
				av.children.Add(row);
				av.Rows[pos] = row;
				var s = Measure(row, w, h, true);
				Place(row, x, y + top, s.Item1, s.Item2);
				top += s.Item2 + divider;
				made++;
			}
			av.Dirty = false;
		}
	}
}
