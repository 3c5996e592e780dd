// Stand-in for the MeltaTor game server. It answers the client's requests (POST <url>datarequest, form fields
// code, language, accountId, payload[, imageName, image]) from state kept in memory, and serves the files the
// client downloads: GET <url>music/t1.mp3 .. t17.mp3 (silent tracks) and <url>translations/version.txt.
// Start: mono stubs/MeltaTorServer/bin/Debug/net48/MeltaTorServer.exe [--url http://127.0.0.1:8086/]
// (else the MELTATOR_SERVER setting, else http://127.0.0.1:8086/).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace MeltaTorServer
{
	class Account
	{
		public int ID, RegionID, CountryID, IsPublic = 1, DetectLocation, HighScore, Tools1 = 3, Tools2 = 3, Tools3, AdsStatus = 1, AdsClicked, MovesWithAds;
		public string Email = "", Password = "", DisplayName = "", FullName = "", Lang = "en", Photo = "", FbToken = "", AcceptedEULA = "", PushToken = "";
		public DateTime LastUpdate = DateTime.UtcNow;
		public List<string> InvitedEmails = new List<string>(), InvitedFB = new List<string>();
	}

	class Game { public int ID, AccountID, GameType, Score, Moves, Elapsed, ChallengeID; }

	class Player { public int ID, AccountID, TopScore, Tries; }

	class Challenge
	{
		public int ID, GameID, AccountID, Seed, Score, Moves;
		public DateTime EndTime;
		public List<Player> Players = new List<Player>();
		public int TopScore { get { return Players.Count == 0 ? 0 : Players.Max(p => p.TopScore); } }
	}

	public static class Server
	{
		const string Tables =
			"CREATE TABLE IF NOT EXISTS A_Account (_id INTEGER PRIMARY KEY, ID INTEGER, Email TEXT, Password TEXT, DisplayName TEXT, FullName TEXT, RegionID INTEGER, Zip TEXT, StreetAddress TEXT, LastUpdate TEXT, Language TEXT, CountryID INTEGER, IsPublic INTEGER, DetectLocation INTEGER, ShareFacebook INTEGER, ShareTwitter INTEGER, LocationName TEXT, Photo TEXT, TeamplaysCount INTEGER, ChallengesCount INTEGER, AcceptedEULA TEXT, HighScore INTEGER, Tools1 INTEGER, Tools2 INTEGER, Tools3 INTEGER, AdsStatus INTEGER)\u0002" +
			"CREATE TABLE IF NOT EXISTS P_Country (ID INTEGER, NameEN TEXT)\u0002" +
			"CREATE TABLE IF NOT EXISTS P_Region (ID INTEGER, NameEN TEXT, CountryID INTEGER)\u0002" +
			"CREATE TABLE IF NOT EXISTS T_Invite (AccountID INTEGER, DisplayName TEXT, FBID TEXT, Email TEXT, PhotoLinkExternal TEXT, PhotoLink TEXT, InviteFB INTEGER, Following INTEGER)\u0002" +
			"CREATE TABLE IF NOT EXISTS T_Ranking (AccountID INTEGER, DisplayName TEXT, PhotoLink TEXT, RankType INTEGER, RowType INTEGER, Rank INTEGER, Points INTEGER)\u0002" +
			"CREATE TABLE IF NOT EXISTS T_Challenge (ID INTEGER, GameID INTEGER, AccountID INTEGER, DisplayName TEXT, PhotoLink TEXT, EndTime TEXT, TopScore INTEGER, ChallengeScore INTEGER, ChallengeMoves INTEGER, Participants INTEGER, Seed INTEGER)\u0002" +
			"CREATE TABLE IF NOT EXISTS T_ChallengeDetail (ID INTEGER, GameID INTEGER, AccountID INTEGER, DisplayName TEXT, PhotoLink TEXT, EndTime TEXT, TopScore INTEGER, ChallengeScore INTEGER, ChallengeMoves INTEGER, Participants INTEGER, Seed INTEGER)\u0002" +
			"CREATE TABLE IF NOT EXISTS T_ChallengeInvite (ID INTEGER, AccountID INTEGER, Email TEXT, DisplayName TEXT, PhotoLink TEXT, TopScore INTEGER, Tries INTEGER)\u0002" +
			"CREATE TABLE IF NOT EXISTS T_Return (LastID INTEGER)\u0002";
		const int TranslationsVersion = 183, MusicTracks = 17;

		static readonly object sync = new object();
		static readonly Dictionary<int, string> countries = new Dictionary<int, string> { { 1, "Estonia" }, { 2, "Finland" }, { 3, "Latvia" } };
		static readonly int[][] regionCountry = { new[] { 1, 1 }, new[] { 2, 1 }, new[] { 3, 2 }, new[] { 4, 2 }, new[] { 5, 3 } };
		static readonly string[] regionNames = { "", "Harju", "Tartu", "Uusimaa", "Pirkanmaa", "Riga" };
		static readonly List<Account> accounts = new List<Account>();
		static readonly List<Game> games = new List<Game>();
		static readonly List<Challenge> challenges = new List<Challenge>();
		static readonly List<string> messages = new List<string>();
		static readonly Random random = new Random();
		static int lastPlayerID;
		static string baseUrl;

		static void Main(string[] args)
		{
			int i = Array.IndexOf(args, "--url");
			string url = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("MELTATOR_SERVER");
			if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:8086/";
			Start(url);
			Console.WriteLine("MeltaTor server stand-in listening on " + url);
			Thread.Sleep(Timeout.Infinite);
		}

		// Starts listening on the url (e.g. http://127.0.0.1:8086/) and answers on a background thread.
		public static HttpListener Start(string url)
		{
			var listener = new HttpListener();
			listener.Prefixes.Add(baseUrl = url.EndsWith("/") ? url : url + "/");
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext ctx = null;
					try { ctx = listener.GetContext(); Serve(ctx); }
					catch (Exception) { try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { } }
				}
			}) { IsBackground = true }.Start();
			return listener;
		}

		static void Serve(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath, file = path.Substring(path.LastIndexOf('/') + 1);
			byte[] reply = null;
			if (ctx.Request.HttpMethod == "POST" && path.EndsWith("/datarequest"))
			{
				var form = new Dictionary<string, string>();
				using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
					foreach (string pair in reader.ReadToEnd().Split('&'))
					{
						int eq = pair.IndexOf('=');
						if (eq > 0) form[pair.Substring(0, eq)] = WebUtility.UrlDecode(pair.Substring(eq + 1));
					}
				Func<string, string> f = k => form.ContainsKey(k) ? form[k] : "";
				int accountId;
				int.TryParse(f("accountId"), out accountId);
				string answer;
				lock (sync) answer = Handle(f("code"), f("language"), accountId, f("payload"), f("imageName"));
				reply = Encoding.UTF8.GetBytes(answer);
			}
			else if (path.EndsWith("/translations/version.txt"))
				reply = Encoding.UTF8.GetBytes(TranslationsVersion.ToString());
			else if (path.EndsWith("/music/" + file) && Enumerable.Range(1, MusicTracks).Any(n => file == "t" + n + ".mp3"))
				reply = SilentMp3();
			ctx.Response.StatusCode = reply == null ? 404 : 200;
			if (reply != null) ctx.Response.OutputStream.Write(reply, 0, reply.Length);
			ctx.Response.Close();
		}

		// About one second of silence: 38 MPEG-1 Layer III frames (128 kbit/s, 44.1 kHz) with empty audio data.
		static byte[] SilentMp3()
		{
			byte[] mp3 = new byte[417 * 38];
			for (int i = 0; i < mp3.Length; i += 417) { mp3[i] = 0xFF; mp3[i + 1] = 0xFB; mp3[i + 2] = 0x90; mp3[i + 3] = 0x64; }
			return mp3;
		}

		static string Error(string message) { return "1\u0001" + message; }
		static string Q(string s) { return "'" + (s ?? "").Replace("\u0001", "").Replace("\u0002", "").Replace("'", "''") + "'"; }
		static string Date(DateTime d) { return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
		static int ToInt(string s) { int v; return int.TryParse(s, out v) ? v : 0; }
		static int Int(string[] fields, int i) { return i < fields.Length ? ToInt(fields[i]) : 0; }
		static Account Find(int id) { return accounts.FirstOrDefault(a => a.ID == id); }
		static string Name(int accountId) { var a = Find(accountId); return a == null ? "" : a.DisplayName; }
		static string Photo(int accountId) { var a = Find(accountId); return a == null ? "" : a.Photo; }

		static string Handle(string code, string language, int accountId, string payload, string imageName)
		{
			string[] p = payload.Split('\u0001');
			Account me = Find(accountId);
			switch (code)
			{
				case "init": return Init(p, me, language);
				case "reset":
					return accounts.Any(a => a.Email.Equals(payload, StringComparison.OrdinalIgnoreCase)) ? "" : Error("Unknown e-mail");
				case "create":
					if (p.Length < 5 || p[0] == "" || accounts.Any(a => a.Email.Equals(p[0], StringComparison.OrdinalIgnoreCase)))
						return Error("This e-mail cannot be used");
					Account created = NewAccount(p[0], "", p[1], language);
					created.FullName = p[2]; created.CountryID = Int(p, 3); created.RegionID = Int(p, 4);
					return "";
				// Regions are served without an account too (the app asks as account 0 when nobody is signed in).
				case "getregions":
					return "\u0001" + Tables + "DELETE FROM P_Region WHERE CountryID=" + Int(p, 0) + "\u0002" + Regions(Int(p, 0));
			}
			if (me == null) return Error("Unknown account");
			switch (code)
			{
				case "update":
				case "updateaccount":
					string uses = code == "update" ? (p.Length > 3 ? p[3] : "") : payload;
					foreach (string use in uses.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
					{
						int tool = Int(use.Split(','), 1);
						if (tool == 1) me.Tools1 = Math.Max(0, me.Tools1 - 1);
						if (tool == 2) me.Tools2 = Math.Max(0, me.Tools2 - 1);
						if (tool == 3) me.Tools3 = Math.Max(0, me.Tools3 - 1);
					}
					return "\u0001" + FullDump(me);
				case "accepteula":
					me.AcceptedEULA = Date(DateTime.UtcNow);
					return "";
				case "savesettings":
					int region = Int(p, 0);
					if (region < 0 || region >= regionNames.Length) return Error("Unknown region");
					me.RegionID = region;
					if (region > 0) me.CountryID = regionCountry[region - 1][1];
					me.DetectLocation = Int(p, 1); me.IsPublic = Int(p, 2);
					return "\u0001UPDATE A_Account SET RegionID=" + me.RegionID + ",CountryID=" + me.CountryID + ",DetectLocation=" + me.DetectLocation +
						",IsPublic=" + me.IsPublic + ",LocationName=" + Q(regionNames[me.RegionID]) + " WHERE ID=" + me.ID;
				case "saveprofile":
					string email = p.Length > 1 ? p[1] : "";
					if (p[0] == "" || email == "") return Error("Name and e-mail are needed");
					if (accounts.Any(a => a != me && a.Email.Equals(email, StringComparison.OrdinalIgnoreCase))) return Error("This e-mail is taken");
					me.DisplayName = p[0]; me.Email = email;
					if (imageName != "") me.Photo = me.ID + "_" + Path.GetFileName(imageName);
					return "\u0001UPDATE A_Account SET DisplayName=" + Q(me.DisplayName) + ",Email=" + Q(me.Email) + ",Photo=" + Q(me.Photo) + " WHERE ID=" + me.ID;
				case "getlink":
					return "\u0001" + baseUrl + "link/" + Int(p, 0) + "/" + Int(p, 1);
				case "loadprofiletemp":
					return Find(Int(p, 0)) == null ? Error("Unknown account") : "\u0001";
				case "registerapn":
				case "registergcm":
					me.PushToken = Int(p, 0) == 1 && p.Length > 1 ? p[1] : "";
					return "";
				case "loadinvites": return "\u0001" + Tables + Invites(me);
				case "saveads":
					string[] ads = payload.Split(',');
					me.AdsClicked += Int(ads, 0); me.MovesWithAds += Int(ads, 1);
					return "";
				case "savefinishedgame": return SaveGame(me, payload.Split(','));
				case "sendpurchase": return Error("Purchases go through the store's billing service, which is not available");
				case "saveinviteemail":
					if (!payload.Contains("@")) return Error("Wrong e-mail");
					if (!me.InvitedEmails.Contains(payload)) me.InvitedEmails.Add(payload);
					return "";
				case "saveinvitefblist":
					me.InvitedFB.AddRange(payload.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Except(me.InvitedFB).ToList());
					return "";
				case "loadranking": return "\u0001" + Tables + Ranking(me);
				case "loadchallenges": return "\u0001" + Tables + Challenges(me);
				case "loadchallenge":
					Challenge c = challenges.FirstOrDefault(x => x.ID == Int(p, 0));
					return c == null ? Error("Unknown challenge") : "\u0001" + Tables + ChallengeDetail(c);
				case "sendmessage":
					if (Find(Int(p, 0)) == null) return Error("Unknown player");
					messages.Add(me.ID + ">" + Int(p, 0) + ": " + (p.Length > 1 ? p[1] : ""));
					return "\u0001";
				case "sendchallengeinvites": return SendChallengeInvites(me, p);
			}
			return Error("Unknown request");
		}

		static Account NewAccount(string email, string password, string name, string language)
		{
			var a = new Account { ID = accounts.Count == 0 ? 1 : accounts.Max(x => x.ID) + 1, Email = email, Password = password, DisplayName = name, Lang = language == "et" ? "et" : "en" };
			accounts.Add(a);
			return a;
		}

		// Payload login, password, fbToken, location, linkcode: e-mail login, sign-up ("createnewaccount:<name>" in
		// fbToken), Facebook (the token names the account), or auto-login by the accountId alone.
		static string Init(string[] p, Account me, string language)
		{
			string login = p[0], password = p.Length > 1 ? p[1] : "", token = p.Length > 2 ? p[2] : "", link = p.Length > 4 ? p[4] : "";
			if (token.StartsWith("createnewaccount:"))
			{
				string name = token.Substring(17);
				if (login == "" || !login.Contains("@") || password == "" || name == "") return Error("E-mail, password and name are needed");
				if (accounts.Any(a => a.Email.Equals(login, StringComparison.OrdinalIgnoreCase))) return Error("This e-mail is already registered");
				me = NewAccount(login, password, name, language);
			}
			else if (login != "")
			{
				me = accounts.FirstOrDefault(a => a.Email.Equals(login, StringComparison.OrdinalIgnoreCase) && a.Password != "" && a.Password == password);
				if (me == null) return Error("Wrong e-mail or password");
			}
			else if (token != "")
				me = accounts.FirstOrDefault(a => a.FbToken == token) ?? NewAccount("", "", token.StartsWith("fbtoken:") ? token.Substring(8) : "Facebook player", language);
			if (me == null) return Error("Unknown account");
			if (token != "" && !token.StartsWith("createnewaccount:")) me.FbToken = token;
			me.LastUpdate = DateTime.UtcNow;
			Challenge linked = link.StartsWith("c:") ? challenges.FirstOrDefault(c => c.ID == ToInt(link.Substring(2))) : null;
			if (linked != null) Invite(linked, me.ID);
			return "\u0001" + FullDump(me);
		}

		static string FullDump(Account a)
		{
			var sb = new StringBuilder(Tables);
			sb.Append("INSERT INTO A_Account VALUES (1,").Append(a.ID).Append(',').Append(Q(a.Email)).Append(',').Append(Q(a.Password)).Append(',')
				.Append(Q(a.DisplayName)).Append(',').Append(Q(a.FullName)).Append(',').Append(a.RegionID).Append(",'','',").Append(Q(Date(a.LastUpdate))).Append(',')
				.Append(Q(a.Lang)).Append(',').Append(a.CountryID).Append(',').Append(a.IsPublic).Append(',').Append(a.DetectLocation).Append(",0,0,")
				.Append(Q(regionNames[a.RegionID])).Append(',').Append(Q(a.Photo)).Append(",0,").Append(ChallengesOf(a.ID).Count()).Append(',')
				.Append(Q(a.AcceptedEULA)).Append(',').Append(a.HighScore).Append(',').Append(a.Tools1).Append(',').Append(a.Tools2).Append(',')
				.Append(a.Tools3).Append(',').Append(a.AdsStatus).Append(")\u0002");
			foreach (var c in countries) sb.Append("INSERT INTO P_Country VALUES (").Append(c.Key).Append(',').Append(Q(c.Value)).Append(")\u0002");
			foreach (int country in countries.Keys) sb.Append(Regions(country));
			return sb.Append(Invites(a)).Append(Ranking(a)).Append(Challenges(a)).ToString();
		}

		static string Regions(int country)
		{
			var sb = new StringBuilder();
			foreach (int[] r in regionCountry.Where(r => r[1] == country))
				sb.Append("INSERT INTO P_Region VALUES (").Append(r[0]).Append(',').Append(Q(regionNames[r[0]])).Append(',').Append(r[1]).Append(")\u0002");
			return sb.ToString();
		}

		// Members (AccountID > 0; Following when met in a challenge) and the people this account invited (AccountID 0).
		static string Invites(Account me)
		{
			var known = new HashSet<int>(ChallengesOf(me.ID).SelectMany(c => c.Players).Select(x => x.AccountID));
			var sb = new StringBuilder("DELETE FROM T_Invite\u0002");
			foreach (Account a in accounts.Where(a => a != me && a.IsPublic == 1))
				sb.Append("INSERT INTO T_Invite VALUES (").Append(a.ID).Append(',').Append(Q(a.DisplayName)).Append(",'',").Append(Q(a.Email))
					.Append(",'',").Append(Q(a.Photo)).Append(",0,").Append(known.Contains(a.ID) ? 1 : 0).Append(")\u0002");
			foreach (string e in me.InvitedEmails) sb.Append("INSERT INTO T_Invite VALUES (0,").Append(Q(e)).Append(",'',").Append(Q(e)).Append(",'','',0,0)\u0002");
			foreach (string fb in me.InvitedFB) sb.Append("INSERT INTO T_Invite VALUES (0,").Append(Q(fb)).Append(',').Append(Q(fb)).Append(",'','','',1,0)\u0002");
			return sb.ToString();
		}

		// RankType 1: the world by high score; RankType 2: the account's region.
		static string Ranking(Account me)
		{
			var sb = new StringBuilder("DELETE FROM T_Ranking\u0002");
			for (int type = 1; type <= 2; type++)
			{
				int rank = 0;
				foreach (Account a in accounts.Where(a => a.HighScore > 0 && (type == 1 || (me.RegionID > 0 && a.RegionID == me.RegionID))).OrderByDescending(a => a.HighScore).Take(100))
					sb.Append("INSERT INTO T_Ranking VALUES (").Append(a.ID).Append(',').Append(Q(a.DisplayName)).Append(',').Append(Q(a.Photo)).Append(',')
						.Append(type).Append(",0,").Append(++rank).Append(',').Append(a.HighScore).Append(")\u0002");
			}
			return sb.ToString();
		}

		static IEnumerable<Challenge> ChallengesOf(int accountId) { return challenges.Where(c => c.Players.Any(x => x.AccountID == accountId)); }

		static string ChallengeRow(string table, Challenge c)
		{
			return "INSERT INTO " + table + " VALUES (" + c.ID + "," + c.GameID + "," + c.AccountID + "," + Q(Name(c.AccountID)) + "," + Q(Photo(c.AccountID)) + "," +
				Q(Date(c.EndTime)) + "," + c.TopScore + "," + c.Score + "," + c.Moves + "," + c.Players.Count + "," + c.Seed + ")\u0002";
		}

		static string Challenges(Account me)
		{
			return "DELETE FROM T_Challenge\u0002" + string.Concat(ChallengesOf(me.ID).OrderByDescending(c => c.EndTime).Select(c => ChallengeRow("T_Challenge", c)));
		}

		static string ChallengeDetail(Challenge c)
		{
			return "DELETE FROM T_ChallengeDetail\u0002DELETE FROM T_ChallengeInvite\u0002" + ChallengeRow("T_ChallengeDetail", c) + ChallengeInvites(c);
		}

		static string ChallengeInvites(Challenge c)
		{
			return string.Concat(c.Players.OrderByDescending(x => x.TopScore).Select(x => "INSERT INTO T_ChallengeInvite VALUES (" + x.ID + "," + x.AccountID + "," +
				Q(Find(x.AccountID).Email) + "," + Q(Name(x.AccountID)) + "," + Q(Photo(x.AccountID)) + "," + x.TopScore + "," + x.Tries + ")\u0002"));
		}

		static Player Invite(Challenge c, int accountId)
		{
			Player player = c.Players.FirstOrDefault(x => x.AccountID == accountId);
			if (player == null) c.Players.Add(player = new Player { ID = ++lastPlayerID, AccountID = accountId });
			return player;
		}

		// Payload gametype,score,moves,elapsed,AdsClicked,MovesWithAds,createChallenge,GameSeed,challengeID.
		static string SaveGame(Account me, string[] p)
		{
			if (p.Length < 9) return Error("Incomplete game");
			var g = new Game { ID = games.Count + 1, AccountID = me.ID, GameType = Int(p, 0), Score = Int(p, 1), Moves = Int(p, 2), Elapsed = Int(p, 3), ChallengeID = Int(p, 8) };
			games.Add(g);
			me.HighScore = Math.Max(me.HighScore, g.Score);
			me.AdsClicked += Int(p, 4); me.MovesWithAds += Int(p, 5);
			Challenge played = challenges.FirstOrDefault(c => c.ID == g.ChallengeID && c.EndTime > DateTime.UtcNow);
			if (played != null)
			{
				Player player = Invite(played, me.ID);
				player.TopScore = Math.Max(player.TopScore, g.Score);
				player.Tries++;
			}
			string ret = "";
			if (Int(p, 6) == 1)
			{
				var c = new Challenge { ID = challenges.Count + 1, GameID = g.ID, AccountID = me.ID, Seed = Int(p, 7), Score = g.Score, Moves = g.Moves, EndTime = DateTime.UtcNow.AddDays(7) };
				challenges.Add(c);
				Player owner = Invite(c, me.ID);
				owner.TopScore = g.Score; owner.Tries = 1;
				ret = Tables + "DELETE FROM T_Return\u0002INSERT INTO T_Return VALUES (" + c.ID + ")\u0002";
			}
			return "\u0001UPDATE A_Account SET HighScore=" + me.HighScore + ",ChallengesCount=" + ChallengesOf(me.ID).Count() + ",Tools1=" + me.Tools1 +
				",Tools2=" + me.Tools2 + ",Tools3=" + me.Tools3 + " WHERE ID=" + me.ID + "\u0002" + ret;
		}

		// Payload challengeID, fbToken, fromLast, allKnown, fbFriends, localRandom, globalRandom (0/1 each). Facebook friends
		// cannot be looked up here, so that choice adds no one.
		static string SendChallengeInvites(Account me, string[] p)
		{
			Challenge c = challenges.FirstOrDefault(x => x.ID == Int(p, 0));
			if (c == null) return Error("Unknown challenge");
			var add = new List<int>();
			Challenge last = ChallengesOf(me.ID).Where(x => x.ID < c.ID).OrderByDescending(x => x.ID).FirstOrDefault();
			if (Int(p, 2) == 1 && last != null) add.AddRange(last.Players.Select(x => x.AccountID));
			if (Int(p, 3) == 1) add.AddRange(ChallengesOf(me.ID).SelectMany(x => x.Players).Select(x => x.AccountID));
			Func<Func<Account, bool>, IEnumerable<int>> randomFive = where => accounts.Where(a => a.IsPublic == 1 && a != me && where(a)).OrderBy(a => random.Next()).Take(5).Select(a => a.ID);
			if (Int(p, 5) == 1 && me.RegionID > 0) add.AddRange(randomFive(a => a.RegionID == me.RegionID));
			if (Int(p, 6) == 1) add.AddRange(randomFive(a => true));
			foreach (int id in add.Distinct()) Invite(c, id);
			return "\u0001" + Tables + "DELETE FROM T_ChallengeInvite\u0002" + ChallengeInvites(c);
		}
	}
}
