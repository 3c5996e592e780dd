/*
 * The EditText is built on the first GetView and reused afterwards; each call wraps it in a new
 * vertical row under a caption label. Typing changes DateValue only when the whole text parses in
 * the exact format.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Dialog;
using Android.Views;
using Android.Widget;

namespace renvaLor.Droid.Views
{
	/// <summary>
	/// A form row holding a date and time, typed as yyyy-MM-dd HH:mm; DateChanged is raised when
	/// the text makes a new valid date.
	/// </summary>
	public class DateTimeElementEx : Element
	{
		const string Format = "yyyy-MM-dd HH:mm";
		EditText entry;

		public DateTime DateValue { get; private set; }
		public event EventHandler DateChanged;

		public DateTimeElementEx(Context context, string caption, DateTime date) : base(caption)
		{
			DateValue = date;
		}

		public override View GetView(Context context, View convertView, ViewGroup parent)
		{
			if (entry == null)
			{
				entry = new EditText(context) { Hint = Caption, Text = DateValue.ToString(Format, CultureInfo.InvariantCulture) };
				entry.TextChanged += (s, e) =>
				{
					DateTime date;
					// Partial or invalid text, such as a time missing its minutes, is ignored, and
					// text giving the current value raises no event.
					if (DateTime.TryParseExact(entry.Text, Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) && date != DateValue)
					{
						DateValue = date;
						if (DateChanged != null) DateChanged(this, EventArgs.Empty);
					}
				};
			}
			// A view can have only one parent, so the reused entry leaves its old row before
			// joining the new one.
			if (entry.Parent is ViewGroup) ((ViewGroup)entry.Parent).RemoveView(entry);
			LinearLayout row = new LinearLayout(context) { Orientation = Orientation.Vertical };
			row.AddView(new TextView(context) { Text = Caption });
			row.AddView(entry);
			return row;
		}
	}
}
