// Stand-in for PullToRefreshListView (the pull-to-refresh ListView port): a ListView with a "Tap to refresh"
// header row; tapping it refreshes, as the original does when the list is not being pulled.
using Android.Content;
using Android.Views;
using Android.Widget;

public class PullToRefreshListView : ListView
{
	public interface OnRefreshListener
	{
		void onRefresh();
	}

	const string TapToRefresh = "Tap to refresh...", Loading = "Loading...";
	readonly TextView header;
	OnRefreshListener listener;
	bool refreshing;

	public bool ScrollEnabled { get; set; }

	public PullToRefreshListView(Context context) : base(context)
	{
		ScrollEnabled = true;
		header = new TextView(context) { Text = TapToRefresh };
		header.Click += (s, e) => Refresh();
		AddHeaderView(header);
	}

	public void SetOnRefreshListener(OnRefreshListener onRefreshListener) { listener = onRefreshListener; }

	void Refresh()
	{
		if (refreshing || listener == null) return;
		refreshing = true;
		header.Text = Loading;
		listener.onRefresh();
	}

	public void onRefreshComplete() { onRefreshComplete(false); }

	// keepScroll: stay where the list is; otherwise go back to the top row.
	public void onRefreshComplete(bool keepScroll)
	{
		refreshing = false;
		header.Text = TapToRefresh;
		if (!keepScroll) SetSelection(0);
	}
}
