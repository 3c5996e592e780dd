// Stand-in for MonoDroid.Dialog (namespace Android.Dialog), the parts MeltaTor's forms add: plain string rows and
// radio choices. A root element with a RadioGroup, tapped, lists its radio elements in a dialog; picking one
// selects it and tells RadioChanged (the sender is the element picked).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.Dialog
{
	public class StringElement : Element
	{
		public StringElement(string caption) : base(caption) { }
	}

	public class RadioGroup : Group
	{
		public string Key { get; private set; }
		public int Selected { get; set; }
		public RadioGroup(string key, int selected) { Key = key; Selected = selected; }
	}

	public class RadioElement : StringElement
	{
		public string Group;
		public RadioElement(string caption) : base(caption) { }
	}

	public partial class RootElement
	{
		public event EventHandler RadioChanged;

		public int RadioSelected
		{
			get { RadioGroup g = Group as RadioGroup; return g == null ? 0 : g.Selected; }
			set { RadioGroup g = Group as RadioGroup; if (g != null) g.Selected = value; }
		}

		public override void Selected()
		{
			List<RadioElement> radios = this.SelectMany(s => s.Elements).OfType<RadioElement>().ToList();
			if (!(Group is RadioGroup) || radios.Count == 0) { base.Selected(); return; }
			new AlertDialog.Builder(Application.Context).SetTitle(Caption)
				.SetItems(radios.Select(r => r.Caption).ToArray(), (s, e) =>
				{
					RadioSelected = e.Which;
					if (RadioChanged != null) RadioChanged(radios[e.Which], EventArgs.Empty);
				})
				.Create().Show();
		}
	}
}
