using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Java.IO;
using Android.Graphics;
#if MELTATOR
using MeltaTor;
#endif
using Android.Content.PM;
using Android.Provider;
using Java.Lang;
using Android.Text;
using Android.Text.Style;

#if MELTATOR
namespace MeltaTor.Droid.UILib
#else
namespace renvaLor.Droid.UILib
#endif
{
    /// <summary>
    /// Wraps an Android ImageView so it can be used like an iOS image view. The wrapped view is
    /// tagged back to this wrapper.
    /// </summary>
    public class UIImageView : UIView
    {
		public ImageView iv;
      
		public ImageClickHandler ImageClicked;

        /// <summary>
        /// Set-only. A null value clears the bitmap but leaves ImageSize at the last image's size.
        /// </summary>
        public UIImage Image { set
            {
                if (value != null)
                {
                    // ImageSize is recorded even when there is no inner view yet, so size reads
                    // still work before one exists.
                    ImageSize = new System.Drawing.SizeF((float)value.Width, (float)value.Height);

                    if (iv != null)
                    {
                        // Clears any earlier drawable so the new bitmap replaces it and is not
                        // layered on top.
                        iv.SetImageDrawable(null);
                        iv.SetImageBitmap(value.GetBitmap());
                        iv.Invalidate();
                    }
                   
                } else if (iv != null) {
                    iv.SetImageBitmap(null);
                }
            }
        }
        /// <summary>
        /// Stays 0x0 until an image is assigned.
        /// </summary>
        public System.Drawing.SizeF ImageSize = new System.Drawing.SizeF(0, 0);

        /// <summary>
        /// Constructor for the Java runtime. It creates no ImageView, so iv stays null and the null
        /// checks below cover that case.
        /// </summary>
        public UIImageView(IntPtr javaReference, JniHandleOwnership transfer) :
        base(javaReference, transfer)
        {}

        public UIImageView()
        {
            iv = new ImageView(Application.Context);
            iv.SetAdjustViewBounds(true);
            iv.Tag = this;
        }

        public UIImageView(System.Drawing.RectangleF rect)
        {
            iv = new ImageView(Application.Context);
            iv.SetAdjustViewBounds(true);
            frame = rect;
            // The frame is applied right away so the layout params are in place before the view is
            // added.
            FrameChanged();
            iv.Tag = this;
        }
        
        public UIImageView(UIImage img)
        {
            iv = new ImageView(Application.Context);
            iv.SetAdjustViewBounds(true);
            Image = img;
            iv.Tag = this;
        }

        public override void Invalidate()
        {
            // The wrapper may be disposed, or built by the runtime constructor, with no inner
            // view.
            if (iv == null)
                return;
            base.Invalidate();
            if (MainLayout != null)
                MainLayout.Invalidate();
            iv.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // iv is set to null after disposal so later calls that check for null become no-ops.
            if (iv != null)
                iv.Dispose();
            iv = null;
            base.Dispose(disposing);
        }

        protected override void FrameChanged()
        {
            // Reuses existing params so rules added earlier are kept. New params fill the parent.
            RelativeLayout.LayoutParams lp = (RelativeLayout.LayoutParams) iv.LayoutParameters;
            if (lp==null)
                lp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent , ViewGroup.LayoutParams.MatchParent);
            // Horizontal centring is always added, whatever the content mode.
            lp.AddRule(LayoutRules.CenterHorizontal);

            switch (ContentMode)
            {
                case UIViewContentMode.Center:
                    lp.AddRule(LayoutRules.CenterHorizontal);
                    break;
                case UIViewContentMode.Left:
                    lp.AddRule(LayoutRules.AlignLeft);
                    break;
                case UIViewContentMode.Right:
                    lp.AddRule(LayoutRules.AlignRight);
                    break;
                
                case UIViewContentMode.ScaleAspectFill:
				iv.SetScaleType( ImageView.ScaleType.CenterCrop);  
                    break;

                case UIViewContentMode.ScaleToFill:
				 iv.SetScaleType( ImageView.ScaleType.FitXy);  
                    break;

                case UIViewContentMode.ScaleAspectFit:
				 iv.SetScaleType( ImageView.ScaleType.FitCenter);  
                    break;


            }
            iv.LayoutParameters = lp;
            iv.Invalidate();
        
        }

        /// <summary>
        /// The frame must be applied before the view is added to MainLayout.
        /// </summary>
        public override void InitalizeView()
        {
            FrameChanged();
            MainLayout.AddView(iv);
        }

        public override void SetOnTouchListener(EvdavanSwipeDetector detector)
        {
            iv.SetOnTouchListener(detector);
        }

        /// <summary>
        /// The padding w in pixels is the border width, because the background colour shows through
        /// it.
        /// </summary>
        public void SetWhiteBorder(int w)
        {
            MainLayout.SetBackgroundColor(UIColor.White);
            MainLayout.SetPadding(w, w, w, w);

        }

        public delegate void ImageClickHandler(UIImageView sender, MotionEvent e);
    }
}
