using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Java.IO;
using Java.Lang;
using Android.Graphics;
using System.Text.RegularExpressions;
using Android.Text;
using Android.Text.Style;
using Android.Telephony;
using Android.Content.PM;
using Android.Runtime;

#if MELTATOR
namespace MeltaTor.Droid.UILib
#else
namespace renvaLor.Droid.UILib
#endif
{
    /// <summary>
    /// Wraps an Android TextView so it can be used like an iOS label.
    /// </summary>
    public class UILabel : UIView
    {
        public TextView tv;
        /// <summary>
        /// Font, colours and shadow are stored only here and reach the TextView in InitalizeView,
        /// so set them before that call.
        /// </summary>
        private UIFont font = null;
        public Color ShadowColor;

        public UILabel(IntPtr javaReference, JniHandleOwnership transfer) :
        base(javaReference, transfer)
        {}

        public UILabel()
        {
            tv = new TextView(Application.Context);
            tv.Tag = this;
        }

        public UILabel(System.Drawing.RectangleF rect)
        {
            tv = new TextView(Application.Context);
            Frame = rect;
            tv.Tag = this;
        }

        /// <summary>
        /// Shared line-spacing factor. It is not read in this class.
        /// </summary>
        static public float StandardSpacing = 0.93f;
        /// <summary>
        /// Forwards straight to the TextView, so this setter throws if tv is null.
        /// </summary>
        public int Lines { set { tv.SetMaxLines(value); } }
        public bool ClipsToBounds { get; set; }
        public UIFont Font { set { font = value; }  }
        public void SetShadowColor(Color color) { ShadowColor = color;
        }
        public System.Drawing.SizeF ShadowOffset { get; set; }
        public string Text {
            set { tv.Text = value; }
            get { return tv.Text; }
        }
        public void SetText(string text) { Text = text; }
        public UITextAlignment TextAlignment { get; set;
        }
        public Color TextColor { get; set;
        }
        public void SetHtmlText(string html)
        {
            tv.TextFormatted = Html.FromHtml(html);
        }

        protected override void Dispose(bool disposing)
        {
            // Unlike the image view, the base class is disposed before the TextView.
            base.Dispose(disposing);
            if (tv != null)
                tv.Dispose();
            tv = null;
        }

        protected override void FrameChanged()
        {
            RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams) tv.LayoutParameters;
            if (lp==null)
                lp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent , ViewGroup.LayoutParams.WrapContent);
            // Every alignment except the two top ones starts out centred both ways. The switch
            // below then overrides the gravity.
            if (TextAlignment != UITextAlignment.Top && TextAlignment != UITextAlignment.TopCenter)
            {
                lp.AddRule(LayoutRules.CenterHorizontal);
                lp.AddRule(LayoutRules.CenterVertical);
                tv.Gravity = GravityFlags.Center;

            }

            switch (TextAlignment)
            {
                case UITextAlignment.Center:
                    lp.AddRule(LayoutRules.CenterHorizontal);
                    tv.Gravity = GravityFlags.Center;
                    break;
                case UITextAlignment.Left:
                    lp.AddRule(LayoutRules.AlignLeft);
                    tv.Gravity = GravityFlags.Left;
                    break;
                case UITextAlignment.Right:
                    lp.AddRule(LayoutRules.AlignRight);
                    tv.Gravity = GravityFlags.Right;
                    break;
                case UITextAlignment.Top:
                    lp.AddRule(LayoutRules.AlignTop);
                    tv.Gravity = GravityFlags.Top;
                    break;
                case UITextAlignment.TopCenter:
                    lp.AddRule(LayoutRules.CenterHorizontal);
                    tv.Gravity = GravityFlags.CenterHorizontal | GravityFlags.Top;
                    break;
            }
            tv.LayoutParameters = lp;
            // A fixed 1-pixel padding keeps text from touching the edges.
            tv.SetPadding(1, 1, 1, 1);
            tv.Invalidate();
        
        }

        public override void InitalizeView()
        {
            tv.SetTextColor(TextColor);
            tv.SetBackgroundColor(BackgroundColor);
            // The shadow blur is fixed at 1.5. The offset comes from ShadowOffset.
            tv.SetShadowLayer(1.5f, ShadowOffset.Width, ShadowOffset.Height, ShadowColor);
            if (font != null)
            {
                tv.SetTypeface(font.typeface, TypefaceStyle.Normal);
                // The size is in scaled pixels, so the user's font-size setting applies on top of
                // the FontScale already in font.size.
                tv.SetTextSize(Android.Util.ComplexUnitType.Sp, font.size);
            }
           
            FrameChanged();
            MainLayout.AddView(tv);
        }

        public override void SetOnTouchListener(EvdavanSwipeDetector detector)
        {
            tv.SetOnTouchListener(detector);
        }

        /// <summary>
        /// Rough height: characters per line is width / fontsize, and each line adds one extra row.
        /// For example, width 100 and font 10 give 10 characters per line, so the text
        /// "abcdefghijklmnopqrstuvwxy" (25 characters) counts as 3 rows, which is 30. The width
        /// must be at least fontsize; otherwise cnt is 0 and the division throws.
        /// </summary>
        public static float GetApproxHeight(string s, float width, float fontsize)
        {
            string[] lines = s.Split(new[] { '\n' });
            int lncnt = 0;
            int cnt = (int)(width / fontsize);
            foreach (var line in lines)
                lncnt += (line.Length / cnt) + 1;
            return lncnt * fontsize;
        }


        public static void LinkifySpannable(SpannableString ss, string text, EventHandler linkClicked)
        {
            // Matches hashtags that start the text or follow whitespace and contain at least one
            // letter or underscore. "#123" is not linked.
            for (Match m = Regex.Match(text, "(?:(?<=\\s)|^)#(\\w*[A-Za-z_]+\\w*)"); m.Success; m = m.NextMatch())
            {
                // The span covers the '#' as well, because m.Index is the index of the whole
                // match.
                ss.SetSpan(new InernalUrlSpan(new EventHandler((s,e)=> { linkClicked(s, e); })), m.Index, m.Index + m.Length, SpanTypes.InclusiveInclusive);
            }
        }
    }
#if MELTATOR
    public class UIFont : IDisposable
    {
        public Typeface typeface;
        public float size;
        public void Dispose()
        {
            if (typeface != null)
                typeface.Dispose();
            typeface = null;
        }
        public static UIFont FromName(string name, float size)
        {
            UIFont font = new UIFont();
            // Loads from the assets folder "fonts/". A missing file throws from the Android
            // runtime.
            font.typeface = Typeface.CreateFromAsset(Application.Context.Assets, "fonts/" + name);
            // The stored size is already multiplied by the global FontScale.
            font.size = UIView.FontScale * size;
            return font;
        }
    }
#endif

    public class UIEdgeInsets
    {
        public float left, right, top, bottom;
        /// <summary>
        /// The argument order is top, left, bottom, right, as in UIKit, and not the field order.
        /// </summary>
        public UIEdgeInsets(float top, float left, float bottom, float right)
        {
            this.left = left; this.top = top; this.right = right; this.bottom = bottom;
        }
    }
}
