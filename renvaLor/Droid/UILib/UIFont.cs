/*
 * Holds an Android typeface loaded from the assets' fonts folder with a size multiplied by
 * UIView.FontScale, releasing the typeface on Dispose.
 */
using System;

using Android.Graphics;

namespace renvaLor.Droid.UILib
{
	public class UIFont : IDisposable
	{
		public Android.Graphics.Typeface typeface;
		public float size;
		private bool disposed =false;

		public static UIFont FromName(String name, float size)
		{
			UIFont f = new UIFont ()
			{
				typeface = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/" + name),
				size = UIView.FontScale * size
			};

			return f;
		}

		protected virtual void Dispose (bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// Dispose managed resources
					if (typeface!=null) typeface.Dispose();
					typeface = null;
				}
			}
			// Set even when disposing is false, so a later Dispose() skips releasing the typeface.
			disposed = true;
		}

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize(this);
		}

	}
}
