/*
 * Wraps an Android EditText in the shared UIView layer so screens can use it as a text field. Each
 * constructor creates the EditText and hooks its events to before_Edit and after_Edit. Those
 * forward to EditingDidBegin and EditingDidEnd unless eventsDisabled is set. Font and TextColor
 * are only stored; InitalizeView applies them, lays out the EditText and adds it to MainLayout, so
 * set them before that call.
 */
using System;
using System.Drawing;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Runtime;
using Android.Util;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text.Method;
using System.Runtime;
using Android.Views.InputMethods;
using Android.Text;
using Android.Text.Style;

namespace renvaLor.Droid.UILib
{
	public class UITextField : UIView
	{
		public EditText edit;
		UIFont font;
		public Android.Graphics.Color TextColor;
		/// <summary>
		/// True only while the Text setter writes to edit, so the text-change events that write
		/// raises do not reach EditingDidBegin or EditingDidEnd.
		/// </summary>
		private bool eventsDisabled = false;

		public UITextField (IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public UITextField () : base()
		{
			edit = new EditText (Android.App.Application.Context);
			edit.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagNoSuggestions ;

			// In this constructor, editing "begins" on every BeforeTextChanged, that is before
			// each text change, not on focus.
			edit.BeforeTextChanged += before_Edit;
			
			edit.AfterTextChanged += after_Edit;
			// Storing the wrapper in Tag lets code holding only the EditText, such as the sender
			// in the handlers, reach this UITextField.
			edit.Tag = this;
		}

		public UITextField(System.Drawing.RectangleF rect) : base()
		{
			edit = new EditText (Android.App.Application.Context);
			edit.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagNoSuggestions ;
			// Here begin and end follow focus: gaining focus calls before_Edit and losing it calls
			// after_Edit. AfterTextChanged is also wired to after_Edit, so EditingDidEnd fires on
			// each text change as well as on blur.
			edit.FocusChange += (object s, View.FocusChangeEventArgs e) => {	
				if(e.HasFocus)
					before_Edit(s, e);
				else
					after_Edit(s, e);
			};
			edit.AfterTextChanged += after_Edit;
			this.Frame = rect;
			edit.Tag = this;
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			
			// Only AfterTextChanged is detached here. Exceptions from detaching or disposing are
			// swallowed, so edit still ends up null.
			if (this.edit != null) {
				try {
					edit.AfterTextChanged -= after_Edit;
					edit.Dispose();
				} catch { }
			}
			edit = null;
		}

		public UIFont Font {
			set { this.font = value; }
		}

		public string Text {
			get { return edit.Text; }
			set 
			{
				eventsDisabled = true;
				edit.Text = value;
				eventsDisabled = false;
			}
		}

		public Android.Text.InputTypes InputType {
			get { return edit.InputType; }
			set { edit.InputType = value; }
		}

		protected override void FrameChanged ()
		{
			// Existing params are reused so earlier rules survive; when none are set, -1,-1 makes
			// the field match its parent in both directions.
			var layout = (RelativeLayout.LayoutParams)edit.LayoutParameters;
			
			if(layout == null) {
				layout = new RelativeLayout.LayoutParams(-1,-1);
			}

			layout.AddRule (LayoutRules.CenterHorizontal);

			switch(this.ContentMode){
				case UIViewContentMode.Center:
				layout.AddRule (LayoutRules.CenterHorizontal);
				break;
				case UIViewContentMode.Left:
				layout.AddRule (LayoutRules.AlignParentLeft);
				break;
				case UIViewContentMode.Right:
				layout.AddRule (LayoutRules.AlignParentRight);
				break;
			}
			edit.SetPadding(0, 0, 0, (int)(5 * ScreenKy)); 
			
			edit.LayoutParameters = layout;
			edit.Invalidate ();
		}
		
		public override void InitalizeView ()
		{
			FrameChanged ();
			
			edit.SetBackgroundColor(this.BackgroundColor);
			
			if (font != null) {
				edit.SetTypeface(font.typeface, TypefaceStyle.Normal);
				edit.SetTextSize(Android.Util.ComplexUnitType.Sp, font.size);
			}

			MainLayout.AddView (edit);
			RefreshColors();
		}

		void RefreshColors()
		{
			// A ColorStateList picks the first matching row, so the empty state set goes last to
			// catch every other state. All four rows use TextColor, so the colour stays the same
			// on focus, press or selection.
			int[][] states = new int[][] {
				new int[] { Android.Resource.Attribute.StateFocused},
				new int[] { Android.Resource.Attribute.StatePressed},
				new int[] { Android.Resource.Attribute.StateSelected},
				new int[] { } }; 

			int[] colors = new int[] {
				(int)TextColor, (int)TextColor, (int)TextColor, (int)TextColor };

			var ourStates = new Android.Content.Res.ColorStateList(states, colors);
			edit.SetTextColor(ourStates);
		}

		private void before_Edit(object sender, EventArgs e)
		{
			if (eventsDisabled)
				return;
			
			if (EditingDidBegin != null) 
				EditingDidBegin (sender, e);
		}

		private void after_Edit(object sender, EventArgs e)
		{
			if (eventsDisabled)
				return;

			if (EditingDidEnd != null) 
				EditingDidEnd (sender, e);
		}

		public EventHandler EditingDidBegin;
		public EventHandler EditingDidEnd;

		/// <summary>
		/// If the given service name does not resolve to an InputMethodManager, imm is null; the
		/// resulting exception is caught and logged rather than thrown.
		/// </summary>
		public void ResignFirstResponder(string service)
		{
			try {
				var imm = Android.App.Application.Context.GetSystemService(service) as InputMethodManager;
				imm.HideSoftInputFromWindow(edit.WindowToken, HideSoftInputFlags.None);
			} catch(Exception e) {
				Utility.AddToTextLog("ResignFirstResponder exception: " + e.ToString());
			}
		}

		/// <summary>
		/// Touches land on the EditText itself, so the detector goes there.
		/// </summary>
		public override void SetOnTouchListener(EvdavanSwipeDetector detector)
		{
			edit.SetOnTouchListener(detector);
		}
	}
}
