/*
 * Wraps an Android bitmap loaded from app assets or from a file path, and reports its size, which
 * is zero when nothing is loaded. Asset loading prefers an @2x variant on screens scaled above
 * 1.5, then falls back to the plain name. Cache-file loading first reads only the image bounds to
 * pick a sample size near the requested dimensions, then decodes the reduced bitmap. Failed
 * decodes are retried once after Helper.RetireOldCacheItems(true). Disposing releases the held
 * bitmap, so a bitmap taken from GetBitmap is disposed along with this object.
 */
using System;
using System.Drawing;
using System.Linq;
using Android.Graphics;
using System.IO;
using Android.Media;
using Bitmap = Android.Graphics.Bitmap;
using Stream = System.IO.Stream;

namespace renvaLor.Droid.UILib
{
	public class UIImage : IDisposable
	{
		private Bitmap bmp;
		private bool disposed = false;

		public UIImage ()
		{
		}

		public UIImage (Bitmap b)
		{
			bmp = b;
		}

		protected virtual void Dispose (bool disposing)
			{
				if (!this.disposed)
				{
					if (disposing)
					{
						// Dispose managed resources.
						if (bmp!=null) bmp.Dispose();
						bmp = null;
					}
				}
				disposed = true;
			}
		
		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize(this);
		}

		public static UIImage FromFile (string file)
		{
			UIImage i = new UIImage ();
			BitmapFactory.Options o = new BitmapFactory.Options ();
			Stream s;

			// On a screen scaled above 1.5 on either axis, the high-resolution asset is tried
			// first; any exception is logged and loading continues with the plain name.
			if (UIView.ScreenKx > 1.5f || UIView.ScreenKy > 1.5f) {
				try {
					s = Android.App.Application.Context.Assets.Open (file.Replace (".", "@2x."));
					if (s != null) {
						i.bmp = BitmapFactory.DecodeStream (s, null, o);
						if (i != null)
							return i;
					}
				}
				catch (Exception e) {
					Utility.AddToTextLog("UIImage.FromFile exception: " + e.Message + "  file:" + file.Replace (".", "@2x."));
				}

			}

			try {
				s = Android.App.Application.Context.Assets.Open (file);
				i.bmp = BitmapFactory.DecodeStream (s, null, o);
				return i;
			} catch (Exception) {
				// A failed open or decode is retried once after Helper.RetireOldCacheItems(true);
				// a second failure returns null rather than throwing.
				try {
					Helper.RetireOldCacheItems (true);
					s = Android.App.Application.Context.Assets.Open (file);
					i.bmp = BitmapFactory.DecodeStream (s, null, o);
					return i;
				} catch (Exception) {
					return null;
				}
			}
		}

		

		public static UIImage FromBundle (string file)
		{
			return FromFile (file);
		}

		public static UIImage FromCacheFile(string filePath, int width, int height)
		{
			// A missing file gives null without decoding, and so does a decode that still fails
			// after the retry below.
			if (!File.Exists(filePath))
				return null;
			
			UIImage i = new UIImage ();

			try
			{
				i.bmp = decodeSampledBitmapFromFile(filePath, width, height);
			}
			catch (Exception)
			{
				Helper.RetireOldCacheItems (true);
				try{
					i.bmp = decodeSampledBitmapFromFile(filePath, width, height);
				} catch (Exception) {
					return null;
				}
			}

			return i;
		}

		/// <summary>
		/// If the image is stored in cache, that cachefile represents all assetfiles
		/// that are attached to other files. So the sizes are fix with these codes.
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <param name="thumCode">Thum code.</param>
		public static UIImage FromCacheFile(string filePath, string thumCode)
		{
			// Unknown or null codes keep 150, the same size as "t4", and the chosen width is
			// passed as both requested dimensions.
			int width = 150;

			switch (thumCode) {
				case "t":
				width = 66;
				break;
			case "t2":
				width = 75;
				break;
			case "t3":
				width = 132;
				break;
			case "t4":
				width = 150;
				break;
			case "t5":
				width = 300;
				break;
			case "t6":
				width = 560;
				break;
			case "t7":
				width = 960;
				break;
			}

			return FromCacheFile (filePath, width, width);

		}

		public Size Size
		{
			get
			{
				if (bmp == null) return new Size(0, 0);
				return new Size(bmp.Width, bmp.Height);
			}
		}

		public Bitmap GetBitmap()
		{
			return bmp;
		}

		public int Height
		{
			get{
				if (bmp != null) return bmp.Height;
				return 0;
			}
		}

		public int Width
		{
			get{
				if (bmp != null) return bmp.Width;
				return 0;
			}
		}

		public static Bitmap decodeSampledBitmapFromFile(String f, int reqWidth, int reqHeight)
		{
			// First decode with inJustDecodeBounds=true to check dimensions
			BitmapFactory.Options options = new BitmapFactory.Options();
			options.InJustDecodeBounds = true;
			BitmapFactory.DecodeFile(f, options);
			    
			// Calculate inSampleSize
			options.InSampleSize = calculateInSampleSize(options, Math.Max(reqWidth, reqHeight), Math.Max(reqWidth, reqHeight));

			// Decode bitmap with inSampleSize set
			options.InJustDecodeBounds = false;
			Bitmap bmp = null;

			// If this retry also throws, the exception reaches the caller.
			try{
				bmp = BitmapFactory.DecodeFile(f, options);
			} catch (Exception) {
				Helper.RetireOldCacheItems(true);
				bmp = BitmapFactory.DecodeFile(f, options);
			}

			return bmp;
		    
		}

		public static int calculateInSampleSize(
			Android.Graphics.BitmapFactory.Options options, int reqWidth, int reqHeight) 
		{
			// Raw height and width of image
			int height = options.OutHeight;
			int width = options.OutWidth;
			int inSampleSize = 1;

			// Only the shorter side is measured against its limit, and the ratio is rounded, not
			// floored: a 1200 by 800 image with a limit of 300 gives 800/300 = 2.67, which rounds
			// to an InSampleSize of 3.
			if (height > reqHeight || width > reqWidth) {
				// Calculate ratios of height and width to requested height and width

				if (width > height) {
					inSampleSize = (int)Math.Round((float)height / (float)reqHeight);
				} else {
					inSampleSize = (int)Math.Round((float)width / (float)reqWidth);
				}

			}

			return inSampleSize;
		}

		/// <summary>
		/// Rewrites the file in place as a JPEG at quality 90, rotated to match its EXIF
		/// Orientation: "6" turns 90 degrees, "3" 180, "8" 270. "1" leaves the file untouched,
		/// while any other value, including a missing tag, still re-encodes it unrotated. Every
		/// exception is swallowed.
		/// </summary>
		public static void RotateImageToExif(string fileName)
		{
			try{
				Bitmap bitmap = BitmapFactory.DecodeFile(fileName);
				Matrix matrix = new Matrix();
				Android.Media.ExifInterface exif = new Android.Media.ExifInterface(fileName);
				string orientString = exif.GetAttribute("Orientation");
				switch (orientString)
				{
					case "1": 
						// ok!
						break;
					case "6":
						matrix.PreRotate(90f);
						bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
						matrix.Dispose ();
						matrix = null;

						var fOut = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Delete);
						var bos = new BufferedStream(fOut);
						bitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, bos);
						bos.Close();
						fOut.Close();
					break;
					default:
						matrix.PreRotate(orientString == "3" ? 180f : orientString == "8" ? 270f : 0f);
						bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
						matrix.Dispose ();
						matrix = null;

						var fo = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Delete);
						var bo = new BufferedStream(fo);
						bitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, bo);
						bo.Close();
						fo.Close();
					break;
				}

				bitmap = null;
				GC.Collect ();
			} catch {

			}
		}

	}
}
