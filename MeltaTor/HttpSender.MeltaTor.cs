// HttpSender's links the MeltaTor Android layer reads (MeltaTor only); its downloads and the links
// bucketLink, destination and translations come from renvaLor/HttpSender.renvaLor.cs.
// Every link is on ServerUrl, as there.
namespace MeltaTor
{
	public partial class HttpSender
	{
		static string musicPath = "music";

		// The music tracks: musicLink + "/t1.mp3" ...
		public static string musicLink { get { return ServerUrl + musicPath; } set { musicPath = PathOf(value); } }

		// The two server sets the splash screen can switch between.
		public static string bucketLink0 { get { return ServerUrl; } }
		public static string bucketLink1 { get { return ServerUrl; } }
		public static string destination0 { get { return ServerUrl + "api/datarequest.php"; } }
		public static string destination1 { get { return ServerUrl + "api/datarequest.php"; } }
		public static string translations0 { get { return ServerUrl + "api/translations/"; } }
		public static string translations1 { get { return ServerUrl + "api/translations/"; } }
		public static string musicLink0 { get { return ServerUrl + "music"; } }
		public static string musicLink1 { get { return ServerUrl + "music"; } }

		public static string errorHandler { get { return ServerUrl + "api/sendreport.php"; } }

		public const string FacebookAppId = "0000000000000000", GoogleTrackingId = "UA-00000000-0";

		// Saves the file at url to path (kind: what it is, e.g. "audio"); false when it can't be had.
		public static bool DownloadRemoteFile(string url, string path, string kind)
		{
			return DownloadRemoteImageFile(url, path);
		}
	}
}
