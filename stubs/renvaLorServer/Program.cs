// Stand-in for the renvaLor server: an HTTP listener on 127.0.0.1 that answers the client's requests.
// POST <url>datarequest, form-urlencoded fields code, language, accountId, payload and, with a file,
// imageName and image (Base64): the answer of Store.Handle, UTF-8.
// GET <url>images/<ContestID>/<FileUID>.<FileType>?thumb=<code> and <url>images/profiles/<AccountID>/<Photo>: the
// uploaded photo (the same file for every thumbnail code) and profile image files, as HttpSender builds their links.
// GET <url>api/translations/version.txt: the translations version (the client's own built-in 386; no newer file).
// Start: mono renvaLorServer.exe [--url http://127.0.0.1:8085/]  (default: RENVALOR_SERVER, else that URL).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace renvaLorServer
{
	public class Server
	{
		public readonly Store Store = new Store();
		readonly HttpListener listener = new HttpListener();

		public Server(string url)
		{
			listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
		}

		public void Start()
		{
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); }
					catch (Exception) { return; }
					// One connection a request: the client sends a request again when a kept-alive connection closes
					// under it, which the listener does to idle ones, and a sign-up could then be made twice.
					context.Response.KeepAlive = false;
					try { Answer(context); }
					catch (Exception e) { Console.WriteLine(e); context.Response.StatusCode = 500; }
					finally { context.Response.Close(); }
				}
			}) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Stop();
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Trim('/');
			byte[] reply = null;
			lock (Store)
			{
				if (context.Request.HttpMethod == "POST" && path == "datarequest")
				{
					string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
					var form = HttpUtility.ParseQueryString(body, Encoding.UTF8);
					int accountID;
					int.TryParse(form["accountId"], out accountID);
					string image = form["image"];
					Console.WriteLine("request " + form["code"] + " from account " + accountID);
					reply = Encoding.UTF8.GetBytes(Store.Handle(form["code"] ?? "", form["language"] ?? "", accountID, form["payload"] ?? "",
						form["imageName"], string.IsNullOrEmpty(image) ? null : Convert.FromBase64String(image)));
				}
				else if (path == "api/translations/version.txt")
					reply = Encoding.UTF8.GetBytes("386");
				else if (path.StartsWith("images/profiles/"))
					Store.Files.TryGetValue("profiles/" + Path.GetFileName(path), out reply);
				else if (path.StartsWith("images/"))
					Store.Files.TryGetValue("images/" + Path.GetFileName(path), out reply);
			}
			if (reply == null)
				context.Response.StatusCode = 404;
			else
				context.Response.OutputStream.Write(reply, 0, reply.Length);
		}

		public static void Main(string[] args)
		{
			string url = args.Length > 1 && args[0] == "--url" ? args[1] : Environment.GetEnvironmentVariable("RENVALOR_SERVER");
			if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:8085/";
			new Server(url).Start();
			Console.WriteLine("renvaLor server stand-in listening on " + url);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
