namespace Messages
{
	/// <summary>
	/// One request to the server: what HttpSender.PostData sends. Shared by both apps.
	/// </summary>
	public class DataRequest
	{
		public string code;
		public string language;
		public string accountId;
		public string payload;
		// A local file sent along with the request (photo upload, profile picture).
		public string imagePath;
	}
}
