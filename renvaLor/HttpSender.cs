using System;
using System.IO;
using System.Net;
using System.Text;

// The network part of HttpSender, compiled into both apps (MeltaTor defines MELTATOR).
// Wire format: an HTTP POST of application/x-www-form-urlencoded fields code, language, accountId,
// payload and, when a file goes along, imageName and image (the file's bytes in Base64) to
// ServerUrl + "datarequest"; the reply body is the answer's bytes.
#if MELTATOR
namespace MeltaTor
#else
namespace renvaLor
#endif
{
	public partial class HttpSender
	{
#if MELTATOR
		const string ServerSetting = "MELTATOR_SERVER", DefaultServer = "http://127.0.0.1:8086/";
#else
		const string ServerSetting = "RENVALOR_SERVER", DefaultServer = "http://127.0.0.1:8085/";
#endif
		// The server's address: the environment variable named by ServerSetting, else this machine.
		public static string ServerUrl
		{
			get
			{
				string url = Environment.GetEnvironmentVariable(ServerSetting);
				if (string.IsNullOrEmpty(url)) url = DefaultServer;
				return url.EndsWith("/") ? url : url + "/";
			}
		}

		public delegate void ProgressUpdatedHandler(int current, int max);
		public event ProgressUpdatedHandler progressUpdated;

		public byte[] returned;

		public static string GetStringForBytes(byte[] bytes)
		{
			return bytes == null ? "" : Encoding.UTF8.GetString(bytes);
		}

		// Sends the request and leaves the reply in returned; a network failure throws.
		public void PostData(Messages.DataRequest request)
		{
			StringBuilder form = new StringBuilder();
			form.Append("code=").Append(WebUtility.UrlEncode(request.code ?? ""));
			form.Append("&language=").Append(WebUtility.UrlEncode(request.language ?? ""));
			form.Append("&accountId=").Append(WebUtility.UrlEncode(request.accountId ?? ""));
			form.Append("&payload=").Append(WebUtility.UrlEncode(request.payload ?? ""));
			if (!string.IsNullOrEmpty(request.imagePath))
			{
				form.Append("&imageName=").Append(WebUtility.UrlEncode(Path.GetFileName(request.imagePath)));
				form.Append("&image=").Append(WebUtility.UrlEncode(Convert.ToBase64String(File.ReadAllBytes(request.imagePath))));
			}
			byte[] body = Encoding.UTF8.GetBytes(form.ToString());

			HttpWebRequest web = (HttpWebRequest)WebRequest.Create(ServerUrl + "datarequest");
			web.Method = "POST";
			web.ContentType = "application/x-www-form-urlencoded";
			web.ContentLength = body.Length;
			using (Stream output = web.GetRequestStream())
			{
				for (int sent = 0; sent < body.Length; )
				{
					int chunk = Math.Min(65536, body.Length - sent);
					output.Write(body, sent, chunk);
					sent += chunk;
					if (progressUpdated != null) progressUpdated(sent, body.Length);
				}
			}
			using (WebResponse response = web.GetResponse())
			using (Stream input = response.GetResponseStream())
			using (MemoryStream reply = new MemoryStream())
			{
				input.CopyTo(reply);
				returned = reply.ToArray();
			}
		}
	}
}
