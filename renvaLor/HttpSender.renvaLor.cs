using System;
using System.IO;
using System.Net;
using System.Text;

// HttpSender's static links and downloads the renvaLor Android layer calls (MeltaTor's layer calls them too: MELTATOR).
// Every link is on ServerUrl: a link field keeps only the path of the address assigned to it.
#if MELTATOR
namespace MeltaTor
#else
namespace renvaLor
#endif
{
	public partial class HttpSender
	{
		static string bucketPath = "", destinationPath = "api/datarequest.php", translationsPath = "api/translations/";

		static string PathOf(string url) { return new Uri(url).AbsolutePath.TrimStart('/'); }

		public static string bucketLink { get { return ServerUrl + bucketPath; } set { bucketPath = PathOf(value); } }
		public static string destination { get { return ServerUrl + destinationPath; } set { destinationPath = PathOf(value); } }
		public static string translations { get { return ServerUrl + translationsPath; } set { translationsPath = PathOf(value); } }

		public static string GetPhotoLink(int contestID, string fileUID, string fileType, string thumbCode)
		{
			return bucketLink + "images/" + contestID + "/" + fileUID + "." + fileType + "?thumb=" + thumbCode;
		}

		public static string GetPhotoLink(int contestID, string fileUID, string fileType, string thumbCode, bool secure)
		{
			return GetPhotoLink(contestID, fileUID, fileType, thumbCode);
		}

		// Saves the photo as folder/{contestID}_{fileUID}_{thumbCode}.{fileType}, the name Helper reads.
		public static bool DownloadImage(int contestID, string fileUID, string fileType, string thumbCode, string folder, bool thumbnail)
		{
			return DownloadRemoteImageFile(GetPhotoLink(contestID, fileUID, fileType, thumbCode),
				Path.Combine(folder, contestID + "_" + fileUID + "_" + thumbCode + "." + fileType));
		}

		// Saves the picture as folder/{accountID}_{fileName}, the name Helper reads.
		public static bool DownloadProfileImage(int accountID, string fileName, string folder)
		{
			return DownloadRemoteImageFile(bucketLink + "images/profiles/" + accountID + "/" + fileName, Path.Combine(folder, accountID + "_" + fileName));
		}

		// False when the download fails; no partial file is left behind.
		public static bool DownloadRemoteImageFile(string url, string path)
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				byte[] data;
				using (WebClient client = new WebClient()) data = client.DownloadData(url);
				File.WriteAllBytes(path, data);
				return true;
			}
			catch (Exception e)
			{
				Utility.AddToTextLog("download failed " + url + ": " + e.Message);
				return false;
			}
		}

		// The text at url (UTF-8 when encoding is null), or null when it can't be had.
		public static string DownloadText(string url, Encoding encoding)
		{
			try
			{
				using (WebClient client = new WebClient())
					return (encoding ?? Encoding.UTF8).GetString(client.DownloadData(url));
			}
			catch (Exception e)
			{
				Utility.AddToTextLog("download failed " + url + ": " + e.Message);
				return null;
			}
		}

		// Posts text as a form field "data" to the path of url on ServerUrl; a network failure throws.
		public static void POSTString(string url, string text)
		{
			using (WebClient client = new WebClient())
			{
				client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
				client.UploadString(ServerUrl + PathOf(url), "data=" + Uri.EscapeDataString(text));
			}
		}
	}
}
