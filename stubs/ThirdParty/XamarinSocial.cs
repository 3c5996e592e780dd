// Stand-in for Xamarin.Social: GetShareUI gives an intent to a plain share screen that shows the post and answers
// Done ("Send") or Cancelled ("Cancel" or back) to the caller's callback. Nothing leaves the device.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;

namespace Xamarin.Social
{
	public enum ShareResult { Cancelled, Done }

	public class ImageData
	{
		public Bitmap Image { get; private set; }
		public ImageData(Bitmap image) { Image = image; }
	}

	public class Item
	{
		public string Text { get; set; }
		public List<ImageData> Images { get; private set; }
		public Item() { Images = new List<ImageData>(); }
	}

	public abstract class Service
	{
		internal static readonly Dictionary<int, Tuple<string, Item, Action<ShareResult>>> Pending = new Dictionary<int, Tuple<string, Item, Action<ShareResult>>>();
		static int lastId;

		public abstract string Title { get; }

		public Intent GetShareUI(Activity activity, Item item, Action<ShareResult> completionHandler)
		{
			int id;
			lock (Pending) { id = ++lastId; Pending[id] = Tuple.Create(Title, item, completionHandler); }
			Intent intent = new Intent(activity, typeof(ShareActivity));
			intent.PutExtra("share", id);
			return intent;
		}
	}

	[Activity(Label = "Share")]
	public class ShareActivity : Activity
	{
		Tuple<string, Item, Action<ShareResult>> share;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			int id = Intent.GetIntExtra("share", 0);
			lock (Service.Pending) { Service.Pending.TryGetValue(id, out share); Service.Pending.Remove(id); }
			LinearLayout layout = new LinearLayout(this) { Orientation = Orientation.Vertical };
			TextView text = new TextView(this);
			text.Text = share.Item1 + ": " + share.Item2.Text + (share.Item2.Images.Count > 0 ? " [" + share.Item2.Images.Count + " image(s)]" : "");
			layout.AddView(text);
			Button send = new Button(this) { Text = "Send" };
			send.Click += (s, e) => Done(ShareResult.Done);
			layout.AddView(send);
			Button cancel = new Button(this) { Text = "Cancel" };
			cancel.Click += (s, e) => Done(ShareResult.Cancelled);
			layout.AddView(cancel);
			SetContentView(layout);
		}

		public override void OnBackPressed() { Done(ShareResult.Cancelled); }

		void Done(ShareResult result)
		{
			if (share != null) share.Item3(result);
			share = null;
			SetResult(result == ShareResult.Done ? Result.Ok : Result.Canceled);
			Finish();
		}
	}
}

namespace Xamarin.Social.Services
{
	/// <summary>
	/// ConsumerKey and ConsumerSecret are stored but never read here; Xamarin.Social's
	/// TwitterService signs its Twitter requests with them.
	/// </summary>
	public class TwitterService : Service
	{
		public string ConsumerKey { get; set; }
		public string ConsumerSecret { get; set; }
		public override string Title { get { return "Twitter"; } }
	}
}
