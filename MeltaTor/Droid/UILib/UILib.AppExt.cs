using System;
using System.Linq;
using System.Drawing;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Bitmap = Android.Graphics.Bitmap;
using MonoCross.Navigation;
using System.IO;
using Android.Provider;
using Android.Text;




namespace MeltaTor.Droid.UILib
{
    public class UIActivityIndicatorView : UIView
    {
        /// <summary>
        /// The spinner widget. InitalizeView adds it as this view's child; Dispose releases it.
        /// </summary>
        ProgressBar pb;

        public UIActivityIndicatorView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }


        public UIActivityIndicatorView()
        {
            pb = new ProgressBar(Android.App.Application.Context);
            // Indeterminate mode shows a spinning circle with no progress value. KeepScreenOn
            // stops the display sleeping while the spinner is shown.
            pb.Indeterminate = true;
            pb.KeepScreenOn = true;   
        }

        public UIActivityIndicatorView(System.Drawing.RectangleF rect)
        {
            pb = new ProgressBar(Android.App.Application.Context);
            pb.Indeterminate = true;
            pb.KeepScreenOn = true;   
            Frame = rect;
        }
        protected override void Dispose(bool disposing)
        {
         
            // The base view is disposed first, then the progress bar is disposed and its reference
            // cleared.
            base.Dispose(disposing);
            if (pb != null)
                pb.Dispose();
            pb = null;
        }
        protected override void FrameChanged()
        {
            Android.Widget.RelativeLayout.LayoutParams rParams = (RelativeLayout.LayoutParams)pb.LayoutParameters;
            if (rParams == null)
            {
                // The first layout pass uses -1 by -1, which is MATCH_PARENT in both directions.
                // Later passes reuse the existing parameters, so rules added earlier stay on them.
                rParams = new RelativeLayout.LayoutParams(-1, -1);
            }

            // Horizontal centring is added on every pass. The ContentMode case below only adds a
            // rule on top of it.
            rParams.AddRule(Android.Widget.LayoutRules.CenterHorizontal);

            switch (ContentMode)
            {
                case UIViewContentMode.Center:
                    rParams.AddRule(LayoutRules.CenterHorizontal);
                    break;
                case UIViewContentMode.Left:
                    rParams.AddRule(LayoutRules.AlignLeft);
                    break;
                case UIViewContentMode.Right:
                    rParams.AddRule(LayoutRules.AlignRight);
                    break;
            }

            pb.LayoutParameters = rParams;
            pb.Invalidate();

        }

        public override void InitalizeView()
        {
            // The layout parameters are set before the bar is added, so it joins the view with its
            // centring rules already in place.
            this.FrameChanged();
            this.AddView(pb);
        }

        public void StopAnimating() {
            // Hiding the view stands in for stopping; the bar itself keeps its indeterminate mode.
            this.Hidden = true;
        }
        public void StartAnimating() {

            this.Hidden = false;
            // The view is raised above its siblings so the spinner is not drawn under other
            // content.
            this.BringToFront();
        }
    }

    /// <summary>
    /// Builds an AlertDialog from stored texts. The x and y parameters follow the iOS call shape;
    /// only y is read, as the extra button titles.
    /// </summary>
    public class UIAlertView :IDisposable
    {
        string caption="";
        string message="";
        string btnOK="";
        string[] buttons;
        public delegate void DialogClickEventHandler(object sender, DialogClickEventArgs args);
        /// <summary>
        /// Called for both dialog buttons. The DialogClickEventArgs carry which button was pressed.
        /// </summary>
        public DialogClickEventHandler Clicked;

        public UIAlertView(string caption, string message, object x, string btnOK)
        {
            this.caption = caption;
            this.message = message;
            this.btnOK = btnOK;
        }

        public UIAlertView(string caption, string message, object x, string btnOK, object y)
        {
            this.caption = caption;
            this.message = message;
            this.btnOK = btnOK;
            // y must be a string array or null; any other type makes this cast throw.
            buttons = (string[])y;
        }


        public void Dispose()
        {
            if (dlg != null)
                dlg.Dispose();
            dlg = null;
        }
        AlertDialog dlg;
        public void Show(Context ctx)
        {
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(ctx);
                builder.SetTitle(caption);
                builder.SetMessage(message);
                if (buttons != null && buttons.Length > 0)
                    builder.SetNegativeButton(buttons[0], OkClicked);
                builder.SetPositiveButton(btnOK, OkClicked);
                // The dialog is stored so DismissWithClickedButtonIndex and Dispose can reach it
                // later.
                dlg = builder.Create();
                dlg.Show();
            }
        }

 

      

        void OkClicked(object sender, DialogClickEventArgs e)
        {
            if (Clicked != null)
                Clicked(sender, e);
        }



        public void DismissWithClickedButtonIndex(int index, bool animated)
        {
            // Dismisses the dialog Show created. The index and animated arguments do not change
            // what happens.
            if (dlg != null)
                dlg.Dismiss();
        }
    }

    public class UIImage  : IDisposable
    {
        /// <summary>
        /// Null until a load succeeds. Size, Width and Height report 0 while it is null.
        /// </summary>
        Bitmap bmp;
        
        public UIImage()
        {
          
        }
        public UIImage(Bitmap b)
        {
            this.bmp = b;
        }
        public static UIImage FromFile(string file)
        {
            UIImage img = new UIImage();
            
            var options = new BitmapFactory.Options();
            Stream s;
            if (UIView.ScreenKx > 1.5f || UIView.ScreenKy > 1.5f)
            {
                try
                {
                    s= Application.Context.Assets.Open(file.Replace(".", "@2x."));
                    if (s != null)
                    {
                        img.bmp = BitmapFactory.DecodeStream(s, null, options);
                        if (img != null)
                            return img;
                    }
                }
                catch (Exception ex)
                {
                    // A missing or failing @2x asset is only logged. Loading then goes on with the
                    // plain file name.
                    Utility.AddToTextLog("UIImage.FromFile exception: " + ex.Message + "  file:" + file.Replace(".", "@2x."));
                  }
            }
            try
            {
                s = Application.Context.Assets.Open(file);
                img.bmp = BitmapFactory.DecodeStream(s, null, options);
                return img;
            }
            catch
            {
                try
                {
                    // After a failed decode, old cache items are retired and the plain asset is
                    // tried once more. If that also fails, the method returns null.
                    Helper.RetireOldCacheItems(true, null);
                    s = Application.Context.Assets.Open(file);
                    img.bmp = BitmapFactory.DecodeStream(s, null, options);
                    return img;
                }
                catch
                {
                }
                return null;
            }
        }

        public static UIImage FromBundle(string file)
        {
            return FromFile(file);
        }
        public static UIImage FromCacheFile(string filePath, int width, int height)
        {


            // Returns null at once when the file does not exist, before any decoding.
            if (!File.Exists(filePath))
                return null;
            UIImage img = new UIImage();

            try
            {
                img.bmp = decodeSampledBitmapFromFile(filePath, width, height);
            }
            catch
            {
            // The retry after retiring cache items is the last attempt. A second exception makes
            // the method return null.
            Helper.RetireOldCacheItems(true, null);
            try
            {
                img.bmp = decodeSampledBitmapFromFile(filePath, width, height);
            }
            catch
            {
                return null;
            }
            }
            return img;
        }

        public static UIImage FromCacheFile(string filePath, string thumCode)
        {
            
            // Maps a thumbnail code to a square bound in pixels. An unknown code, or "t4", gives
            // 150. For example, "t3" decodes within 132 by 132.
            int height = 150;
                switch (thumCode)
                {
                    case "t":
                        height = 66;
                        break;
                    case "t2":
                        height = 75;
                        break;
                    case "t3":
                        height = 132;
                        break;
                    case "t4":
                        height = 150;
                        break;
                    case "t5":
                        height = 300;
                        break;
                    case "t6":
                        height = 560;
                        break;
                    case "t7":
                        height = 960;
                        break;
                }
             return FromCacheFile(filePath, height, height);
           
        
        }

        public System.Drawing.Size Size
        { 
            get { return this.bmp == null ? new Size(0,0) : new System.Drawing.Size(this.bmp.Width,this.bmp.Height); } 
        }

        public Bitmap GetBitmap()
        {
            return bmp;
        }


        public int Height
        {
            get { return bmp == null ? 0 : bmp.Height;  }
        }

        public int Width
        {
            get { return bmp == null ? 0 : bmp.Width; }
        }

        public static Bitmap decodeSampledBitmapFromFile(String f,
            int reqWidth, int reqHeight)
        {

            var options = new BitmapFactory.Options();
            // First pass: with InJustDecodeBounds set, DecodeFile only fills OutWidth and
            // OutHeight and returns no pixels.
            options.InJustDecodeBounds = true;
            BitmapFactory.DecodeFile(f, options);
            // The larger requested side is passed as both width and height, so the target is a
            // square bound.
            options.InSampleSize = calculateInSampleSize(
                            options, Math.Max(reqWidth,reqHeight), Math.Max(reqWidth, reqHeight));
            // Second pass: real decoding with the chosen sample size. If it throws, cache items
            // are retired and the decode is tried once more.
            options.InJustDecodeBounds = false;
            Bitmap bm = null;
            try{
             bm = BitmapFactory.DecodeFile(f, options);
            }
            catch{ 
            Helper.RetireOldCacheItems(true, null);
            bm = BitmapFactory.DecodeFile(f, options);
            }
               
            return bm;
        }

   public static int calculateInSampleSize(
            BitmapFactory.Options options, int reqWidth, int reqHeight)
    {
            // Raw height and width of image
         int   height = options.OutHeight;
         int  width = options.OutWidth;
         int inSampleSize = 1;
            // The factor is the smaller image side divided by the requested size, rounded. For
            // example, 2000x1000 with a bound of 300 gives round(1000/300) = 3, so the image
            // decodes at about 667x333.
            if (height > reqHeight || width > reqWidth)
            {
                      if (width > height)
                      {
                          // Calculate ratios of height and width to requested height and width
                          inSampleSize = (int)Math.Round((float)height / (float)reqHeight);
                      }
                      else
                      {
                          inSampleSize = (int)Math.Round((float)width / (float)reqWidth);
                      }
    
            }

            return inSampleSize;
    }



        #region IDisposable Members

        public void Dispose()
        {
            // The bitmap is disposed and the field cleared, so later size queries return 0.
            if (bmp != null)
                bmp.Dispose();
            bmp = null;
        }

        #endregion
    }
}
