using System;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;

#if MELTATOR
namespace MeltaTor.Droid.UILib
#else
namespace renvaLor.Droid.UILib
#endif
{
    /// <summary>
    /// A typeface span that applies a Typeface object instead of a family name. The family passed
    /// to the base class is not used for drawing.
    /// </summary>
    public class CustomTypefaceSpan : TypefaceSpan
    {
        private Typeface newType;

        public CustomTypefaceSpan(string family, Typeface type) : base(family)
        {
            newType = type;
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            applyCustomTypeFace(ds, newType);
        }

        public override void UpdateMeasureState(TextPaint paint)
        {
            applyCustomTypeFace(paint, newType);
        }

        private static void applyCustomTypeFace(Paint paint, Typeface tf)
        {
            paint.SetTypeface(tf);
        }
    }

    /// <summary>
    /// Clickable span that forwards the click to a .NET handler. The event args are always null.
    /// </summary>
    public class InernalUrlSpan : ClickableSpan
    {
        private EventHandler mListener;

        public InernalUrlSpan(EventHandler listener)
        {
            mListener = listener;
        }

        public override void OnClick(Android.Views.View widget)
        {
            if (mListener != null)
                mListener(widget, null);
        }
    }

    public class CustomTextAppearanceSpan : TextAppearanceSpan
    {
        private Typeface newType;
        private Color color;
        private float size;

        public CustomTextAppearanceSpan(Typeface type, float size, Color color)
            : base("", TypefaceStyle.Normal, (int)size, null, null)
        {
            newType = type;
            this.size = size;
            this.color = color;
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            applyCustomTypeFace(ds, newType, size, color);
        }

        public override void UpdateMeasureState(TextPaint paint)
        {
            applyCustomTypeFace(paint, newType, size, color);
        }

        private static void applyCustomTypeFace(Paint paint, Typeface tf, float size, Color color)
        {
            paint.Color = color;
            // The size is multiplied by ScreenKx, so callers pass unscaled sizes. The base class
            // gets the unscaled value.
            paint.TextSize = size * UIView.ScreenKx;
            paint.SetTypeface(tf);
        }
    }
}
