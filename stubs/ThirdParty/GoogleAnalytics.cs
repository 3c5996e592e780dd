// Stand-in for Google Analytics v2 (Xamarin.GoogleAnalyticsV2): a tracker that records nothing.
using Android.Content;

namespace Xamarin.GoogleAnalyticsV2.Tracking
{
	public class GoogleAnalytics
	{
		static readonly GoogleAnalytics instance = new GoogleAnalytics();
		public static GoogleAnalytics GetInstance(Context context) { return instance; }
		public Tracker GetTracker(string trackingId) { return new Tracker(); }
	}

	public class Tracker
	{
		public void SendView(string screenName) { }
		public void TrackEvent(string category, string action, string label, Java.Lang.Long value) { }
	}
}
