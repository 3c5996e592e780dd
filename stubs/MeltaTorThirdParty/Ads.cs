// Stand-in for AdMob's legacy SDK (Com.Google.Ads): the banner view stays empty, no ad is ever loaded or shown,
// so PresentScreen (an ad was opened) never fires.
using System;
using Android.App;
using Android.Widget;

namespace Com.Google.Ads
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public int Width { get; private set; }
		public int Height { get; private set; }
		public AdSize(int width, int height) { Width = width; Height = height; }
	}

	public class AdRequest { }

	public class AdView : RelativeLayout
	{
		public event EventHandler PresentScreen;

		public AdView(Activity activity, AdSize size, string adUnitId) : base(activity) { }

		public void LoadAd(AdRequest request) { }
	}
}

// Named in a using line only.
namespace Android.Gms.Ads { internal class NamespaceMarker { } }
