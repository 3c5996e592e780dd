/*
 * Wraps an Android EditText in a UIView and raises EditingDidBegin and EditingDidEnd from the text
 * control's events. The parameterless constructor maps before and after text changes to begin and
 * end. The rectangle constructor maps gaining focus to begin, and losing focus or any text change
 * to end. Setting Text from code suppresses both events through the eventsDisabled flag. Layout,
 * font and colour are applied in InitalizeView, which adds the EditText to MainLayout.
 */
using System;

using Android.Content;
using Android.Support.V4.View;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Views.InputMethods;
using Android.Graphics;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Text;

using System.Drawing;

namespace MeltaTor.Droid.UILib
{
	public class UITextField: UIView
	{
		public EditText edit;
		UIFont font;
		public Android.Graphics.Color TextColor;
        public EventHandler EditingDidBegin;
        public EventHandler EditingDidEnd;

        public UITextField(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public UITextField ()
		{
			this.edit = new EditText (global::Android.App.Application.Context);
			// Plain text entry with keyboard suggestions turned off.
			this.edit.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagNoSuggestions;
			this.edit.BeforeTextChanged+= new EventHandler<Android.Text.TextChangedEventArgs> (before_Edit);
            this.edit.AfterTextChanged += new EventHandler<Android.Text.AfterTextChangedEventArgs>(after_Edit);
            // The Tag points back to this wrapper, so a handler that gets the EditText as sender
            // can reach it.
            this.edit.Tag = this;
        }

		public UITextField (RectangleF rect)
		{
			this.edit = new EditText (global::Android.App.Application.Context);
			this.edit.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagNoSuggestions;
			// In this constructor, focus changes drive both events rather than text changes.
			this.edit.FocusChange += (object s, Android.Views.View.FocusChangeEventArgs e) => {
				if (e.HasFocus)
					before_Edit (s, e);
				else
					after_Edit (s, e);
			};
			// This also fires after every text change, so EditingDidEnd can be raised many times
			// while typing.
			this.edit.AfterTextChanged+= new EventHandler<Android.Text.AfterTextChangedEventArgs> (after_Edit);
            this.Frame = rect;
            this.edit.Tag = this;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (edit != null)
            {
                try
                {
                    // A new delegate for the same method and target compares equal, so this
                    // removes the handler that was added earlier. Failures during cleanup are
                    // ignored.
                    this.edit.AfterTextChanged -= new EventHandler<Android.Text.AfterTextChangedEventArgs>(after_Edit);
                    this.edit.Dispose();
                }
                catch { }
            }
            edit = null;
        }

		/// <summary>
		/// The font is only stored here. It takes effect when InitalizeView applies it.
		/// </summary>
		public UIFont Font {
			set {
				this.font = value;
			}
		}

        public string Text
        {
            get { return edit.Text; }
            set
            {
                // The flag is raised around the assignment, so text set from code raises neither
                // EditingDidBegin nor EditingDidEnd.
                eventsDisabled = true;
                edit.Text = value;
                eventsDisabled = false;
            }
        }

        public Android.Text.InputTypes InputType
        {
            get { return edit.InputType; }
            set
            {
                edit.InputType = value;
            }
        }

		protected override void FrameChanged ()
		{
			RelativeLayout.LayoutParams layoutParams = (RelativeLayout.LayoutParams)this.edit.LayoutParameters;
			if (layoutParams == null)
                layoutParams = new RelativeLayout.LayoutParams(-1, -1);
            // CenterHorizontal is added before the switch, so a Left or Right content mode adds
            // its alignment on top of it.
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
			switch (this.ContentMode) {
			case UIViewContentMode.Center:
				layoutParams.AddRule (LayoutRules.CenterHorizontal);
				break;
			case UIViewContentMode.Left:
				layoutParams.AddRule (LayoutRules.AlignParentLeft);
				break;
			case UIViewContentMode.Right:
				layoutParams.AddRule (LayoutRules.AlignParentRight);
				break;
			}

            // The bottom padding is 5 scaled by ScreenKy. For example, a ScreenKy of 2 gives 10
            // pixels.
            this.edit.SetPadding(0, 0, 0, (int)(5 * UIView.ScreenKy));
            this.edit.LayoutParameters = layoutParams;
			this.edit.Invalidate ();
		}

		public override void InitalizeView ()
		{
			this.FrameChanged ();
			this.edit.SetBackgroundColor (this.BackgroundColor);
			if (this.font != null) {
				this.edit.SetTypeface (this.font.typeface, Android.Graphics.TypefaceStyle.Normal);
				// The font size is applied in scaled pixels, so it follows the user's text size
				// setting.
				this.edit.SetTextSize (Android.Util.ComplexUnitType.Sp, font.size);
			}
			this.MainLayout.AddView (this.edit);
			this.RefreshColors ();
		}

		private void RefreshColors ()
		{
			// Each state gets the same TextColor. The empty array matches any state, so it has to
			// come last or it would hide the other entries.
			int[][] states = new int[][] { 
				new int[] { Android.Resource.Attribute.StateFocused }, // focused
                new int[] { Android.Resource.Attribute.StatePressed }, // pressed
				new int[] { Android.Resource.Attribute.StateSelected }, // selected
				new int[] { } // normal
			};
			int[] colors = new int[] {
				this.TextColor,
				this.TextColor,
				this.TextColor,
				this.TextColor
			};
			
			ColorStateList colorList = new ColorStateList (states, colors);
			
			this.edit.SetTextColor (colorList);			
		}


		#region events
        
        /// <summary>
        /// Checked by both handlers. Only the Text setter turns it on.
        /// </summary>
        bool eventsDisabled = false;
        void before_Edit(object sender, System.EventArgs e)
        {
            if (eventsDisabled)
                return;
            if (EditingDidBegin != null)
                EditingDidBegin(sender, e);
        }

        void after_Edit(object sender, System.EventArgs e)
        {
            if (eventsDisabled)
                return;
            if (EditingDidEnd != null)
                EditingDidEnd(sender, e);
        }

		/// <summary>
		/// The caller passes the system service name. If that service is not an InputMethodManager,
		/// im is null, and the resulting exception is caught and logged.
		/// </summary>
		public void ResignFirstResponder (string service)
		{
			try {
                InputMethodManager im = global::Android.App.Application.Context.GetSystemService(service) as InputMethodManager;
				im.HideSoftInputFromWindow (this.edit.WindowToken, HideSoftInputFlags.None);
			} catch (Exception e) {
                Utility.AddToTextLog("ResignFirstResponder exception: "+e.ToString());
			}
		}

		#endregion

		/// <summary>
		/// Touches are routed to the EditText itself, because it is what receives them.
		/// </summary>
		public override void SetOnTouchListener (EvdavanSwipeDetector detector)
		{
			this.edit.SetOnTouchListener (detector);
		}
	}
}
