// Stand-in for MonoDroid.Dialog (namespace Android.Dialog): forms built from sections of elements, shown in the
// activity's ListView (@android:id/list) as plain Android views: captions, text fields, check boxes and rows that
// can be tapped.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Android.Dialog
{
	public class Group { }

	public class Element
	{
		public string Caption { get; set; }
		public Section Parent { get; set; }
		public event EventHandler Click;

		public Element(string caption) { Caption = caption; }

		public virtual View GetView(Context context, View convertView, ViewGroup parent)
		{
			return new TextView(context) { Text = Caption };
		}

		// A tap on the element's row.
		public virtual void Selected()
		{
			if (Click != null) Click(this, EventArgs.Empty);
		}
	}

	public class EntryElement : Element
	{
		string value;
		protected EditText entry;
		public string Hint { get; set; }
		public bool Password { get; set; }
		public bool Email { get; set; }

		public EntryElement(string caption, string value) : base(caption) { this.value = value; }
		// Argument orders as the callers give them: EntryElement (caption, value, hint), MultilineEntryElement (caption, hint, value).
		public EntryElement(string caption, string value, string hint) : this(caption, value) { Hint = hint; }

		public string Value
		{
			get { return value; }
			set { this.value = value; if (entry != null && entry.Text != value) entry.Text = value; }
		}

		public override View GetView(Context context, View convertView, ViewGroup parent)
		{
			if (entry == null)
			{
				entry = new EditText(context);
				// Without a hint of its own the field is named by its caption.
				entry.Hint = string.IsNullOrEmpty(Hint) ? Caption : Hint;
				entry.Text = value;
				if (Password) entry.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
				else if (Email) entry.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
				Configure(entry);
				entry.TextChanged += (s, e) => value = entry.Text;
			}
			return Row(context, Caption, entry);
		}

		protected virtual void Configure(EditText entry) { entry.SetSingleLine(true); }

		internal static View Row(Context context, string caption, View field)
		{
			if (field.Parent is ViewGroup) ((ViewGroup)field.Parent).RemoveView(field);
			LinearLayout row = new LinearLayout(context) { Orientation = Orientation.Vertical };
			row.AddView(new TextView(context) { Text = caption });
			row.AddView(field);
			return row;
		}
	}

	public class MultilineEntryElement : EntryElement
	{
		public MultilineEntryElement(string caption, string value) : base(caption, value) { }
		public MultilineEntryElement(string caption, string hint, string value) : base(caption, value, hint) { }

		protected override void Configure(EditText entry)
		{
			entry.SetSingleLine(false);
			entry.SetLines(4);
		}
	}

	public class BooleanElement : Element
	{
		bool value;
		CheckBox box;

		public BooleanElement(string caption, bool value) : base(caption) { this.value = value; }

		public event EventHandler ValueChanged;

		public bool Value
		{
			get { return value; }
			set
			{
				bool changed = this.value != value;
				this.value = value;
				if (box != null && box.Checked != value) box.Checked = value;
				if (changed && ValueChanged != null) ValueChanged(this, EventArgs.Empty);
			}
		}

		public override View GetView(Context context, View convertView, ViewGroup parent)
		{
			if (box == null)
			{
				box = new CheckBox(context) { Text = Caption, Checked = value };
				box.CheckedChange += (s, e) => Value = box.Checked;
			}
			if (box.Parent is ViewGroup) ((ViewGroup)box.Parent).RemoveView(box);
			return box;
		}
	}

	public class Section : Element, IEnumerable<Element>
	{
		public List<Element> Elements { get; private set; }
		public View HeaderView { get; set; }

		public Section() : this("") { }
		public Section(string caption) : base(caption) { Elements = new List<Element>(); }

		public void Add(Element element)
		{
			element.Parent = this;
			Elements.Add(element);
		}

		public int Count { get { return Elements.Count; } }
		public Element this[int index] { get { return Elements[index]; } }
		public IEnumerator<Element> GetEnumerator() { return Elements.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public partial class RootElement : Element, IEnumerable<Section>
	{
		readonly List<Section> sections = new List<Section>();
		public Group Group { get; set; }
		// Shown after the caption on the element's row.
		public string Value { get; set; }

		public RootElement(string caption) : base(caption) { }
		public RootElement(string caption, Group group) : base(caption) { Group = group; }

		public void Add(Section section) { sections.Add(section); }
		public void Clear() { sections.Clear(); }
		public int Count { get { return sections.Count; } }
		public Section this[int index] { get { return sections[index]; } }
		public IEnumerator<Section> GetEnumerator() { return sections.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public override View GetView(Context context, View convertView, ViewGroup parent)
		{
			return new TextView(context) { Text = string.IsNullOrEmpty(Value) ? Caption : Caption + "  " + Value };
		}
	}

	// One row per section header view and per element, in order.
	public class DialogAdapter : BaseAdapter
	{
		readonly Context context;
		public RootElement Root { get; private set; }

		public DialogAdapter(Context context, RootElement root)
		{
			this.context = context;
			Root = root;
		}

		List<object> Rows()
		{
			List<object> rows = new List<object>();
			foreach (Section section in Root)
			{
				if (section.HeaderView != null) rows.Add(section.HeaderView);
				rows.AddRange(section.Elements);
			}
			return rows;
		}

		public override int Count { get { return Rows().Count; } }
		public override Java.Lang.Object GetItem(int position) { return null; }
		public override long GetItemId(int position) { return position; }

		public Element ElementAt(int position) { return Rows()[position] as Element; }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			object row = Rows()[position];
			Element element = row as Element;
			if (element == null)
			{
				View header = (View)row;
				if (header.Parent is ViewGroup) ((ViewGroup)header.Parent).RemoveView(header);
				return header;
			}
			View own;
			rows.TryGetValue(element, out own);
			return rows[element] = element.GetView(context, own, parent);
		}

		// The row view each element made last, handed back to it as a list hands back a row of its kind.
		readonly Dictionary<Element, View> rows = new Dictionary<Element, View>();
	}

	// A ListActivity-like screen whose list shows Root; before any layout is set, a list of its own is the content.
	public class DialogActivity : Activity
	{
		RootElement root;
		DialogAdapter adapter;
		ListView list;

		public RootElement Root
		{
			get { return root; }
			set
			{
				root = value;
				adapter = value == null ? null : new DialogAdapter(this, value);
				ListView.Adapter = adapter;
			}
		}

		public ListView ListView
		{
			get
			{
				if (list == null)
				{
					list = new ListView(this);
					list.ItemClick += OnItemClick;
					SetContentView(list);
				}
				return list;
			}
		}

		// The form's list is the content's @android:id/list once a layout is set.
		public override void SetContentView(int layoutResId)
		{
			base.SetContentView(layoutResId);
			ListView found = FindViewById<ListView>(Android.Resource.Id.List);
			if (found == null || found == list) return;
			list = found;
			list.ItemClick += OnItemClick;
			list.Adapter = adapter;
		}

		void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			Element element = adapter == null ? null : adapter.ElementAt(e.Position);
			if (element != null) element.Selected();
		}
	}
}
