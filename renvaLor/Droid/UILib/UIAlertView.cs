/*
 * Shows an Android alert dialog with a title, a message, a positive button and an optional
 * negative button, and passes either button's click to Clicked. Show builds a new dialog on each
 * call and keeps it in dlg, which dismissal and disposal then use. Errors while showing are
 * reported, not rethrown.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Views;

namespace renvaLor.Droid.UILib
{
	public class UIAlertView : IDisposable
	{
		public delegate void DialogClickEventHandler (object sender, DialogClickEventArgs args);
		/// <summary>
		/// Gets both buttons' sender and args unchanged, so handlers tell the buttons apart through
		/// the args.
		/// </summary>
		public DialogClickEventHandler Clicked;

		private string caption = "";
		private string message = "";
		private string btnOK = "";
		private string[] buttons;

		public bool CanCancel = true;
		
		private Android.App.AlertDialog dlg;
		
		public UIAlertView (string caption, string message, object x, string btnOK)
		{
			this.caption = caption;	// Title
			this.message = message; // Body
			this.btnOK = btnOK;	   // Btn title
		}
		
		public UIAlertView (string caption, string message, object x, string btnOK, object y)
		{
			this.caption = caption;	// Title
			this.message = message; // Body
			this.btnOK = btnOK;	   // Btn title
			// Only the first entry is used, as the negative button's label; a non-null y that is
			// not a string array throws here.
			this.buttons = (string[])y; // Ids

		#region IDisposable implementation

		}

		private bool disposed = false;

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed) 
			{
				if (disposing) 
				{
					if (dlg != null) { dlg.Dispose(); }
					dlg = null;
				}
			}
			disposed = true;
		}

		#endregion

		#region IDisposable implementation

		public void Dispose ()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		public void Show(Context ctx)
		{
			try {
				var dlgBuilder = new Android.App.AlertDialog.Builder (ctx);
				dlgBuilder.SetTitle (caption);
				dlgBuilder.SetMessage (message);
				if (buttons != null && buttons.Length > 0) {
					dlgBuilder.SetNegativeButton (buttons [0], OkClicked);
				}
				dlgBuilder.SetPositiveButton (btnOK, OkClicked);
				dlg = dlgBuilder.Create ();
				// When false, the dialog can close only through a button or
				// DismissWithClickedButtonIndex.
				if (!CanCancel) {
					dlg.SetCancelable (false);
				}
				dlg.Show ();
			} catch (Exception ex) {
				MainReceiver.SendErrorReport ("UIAlertView Show caught exception (ignore):" +
				                                                ex.Message + "\n" + ex.StackTrace);
			}
		}
	
		private void OkClicked (object sender, DialogClickEventArgs e)
		{
			if (Clicked != null)
				Clicked (sender, e);

		}
	
		/// <summary>
		/// Closes the dialog from the latest Show; does nothing before Show or after Dispose.
		/// </summary>
		public void DismissWithClickedButtonIndex (int index, bool animated)
		{
			if (dlg != null)
				dlg.Dismiss ();
		}

	}
}
