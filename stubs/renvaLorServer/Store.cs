// Stand-in for the renvaLor server: the members, contests, photos and the rest, kept in memory, and the
// answer to each request code of the client (renvaLor.BLService and PhotoUploadController's "fileup").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace renvaLorServer
{
	public class Account
	{
		public int ID, RegionID, CountryID, IsPublic = 1, DetectLocation, ShareFacebook, ShareTwitter, NotificationFlags = 63, Powerlikes = 3;
		public string Email, Password, DisplayName, FullName = "", Language = "en", Photo = "", FacebookID = "", PushToken = "", InvitedFB = "";
		public DateTime? AcceptedEULA;
		public DateTime FeedRead;
	}

	public class Contest
	{
		public int ID, OwnerID, CountryID, AllowMultiple, PhotoLimit = 1, IsPublic = 1;
		public string Name, Description, Organizer = "", LogoImage = "", PrizeText = "", PrizeImage = "", RulesText = "";
		public DateTime Start, End;
	}

	public class Photo
	{
		public int ID, ContestID, AccountID, Orientation, Reports;
		public string Annotation, FileUID, FileType;
		public DateTime Submitted;
	}

	public class Vote { public int AccountID, PhotoID; public bool Power; public DateTime Time; }
	public class Comment { public int ID, PhotoID, AccountID; public string Text; public DateTime Created; }
	public class CommentLike { public int CommentID, AccountID; public DateTime Time; }
	public class Follow { public int Target, Follower; }

	public class Store
	{
		public readonly List<Account> Accounts = new List<Account>();
		public readonly List<Contest> Contests = new List<Contest>();
		public readonly List<Photo> Photos = new List<Photo>();
		public readonly List<Vote> Votes = new List<Vote>();
		public readonly List<Comment> Comments = new List<Comment>();
		public readonly List<CommentLike> CommentLikes = new List<CommentLike>();
		public readonly List<Follow> Follows = new List<Follow>();
		public readonly Dictionary<string, int[]> Links = new Dictionary<string, int[]>();
		// Uploaded files by URL path: "images/<FileUID>.<FileType>" and "profiles/<Photo>".
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		int nextID = 1;

		// Reference data: countries and regions (ID, country, English name).
		static readonly object[][] Countries = { new object[] { 1, "Estonia" }, new object[] { 2, "Finland" }, new object[] { 3, "Latvia" } };
		static readonly object[][] Regions = { new object[] { 11, 1, "Harju" }, new object[] { 12, 1, "Tartu" }, new object[] { 21, 2, "Uusimaa" }, new object[] { 31, 3, "Riga" } };

		static DateTime Now { get { return DateTime.UtcNow; } }
		static string Ok(Batch b) { return "\x01" + b; }
		static string Err(string message) { return "ERR\x01" + message; }
		static int Int(string s) { int i; int.TryParse(s, out i); return i; }

		Account Acc(int id) { return Accounts.FirstOrDefault(a => a.ID == id); }
		string Name(int id) { Account a = Acc(id); return a == null ? "" : a.DisplayName; }
		string Face(int id) { Account a = Acc(id); return a == null ? "" : a.Photo; }
		bool IsFollowing(int follower, int target) { return Follows.Any(f => f.Follower == follower && f.Target == target); }
		static bool Running(Contest c) { return c.Start <= Now && Now < c.End; }
		int VoteCount(Photo p) { return Votes.Count(v => v.PhotoID == p.ID); }
		int Score(Photo p) { return Votes.Where(v => v.PhotoID == p.ID).Sum(v => v.Power ? 3 : 1); }
		int PhotoPts(int id) { return Photos.Where(p => p.AccountID == id).Sum(Score); }
		int CriticPts(int id) { return Votes.Count(v => v.AccountID == id); }
		int Points(Account a) { return PhotoPts(a.ID) + CriticPts(a.ID); }
		bool CanVote(Account me, Photo p)
		{
			return me != null && p.AccountID != me.ID && Running(Contests.First(c => c.ID == p.ContestID)) && !Votes.Any(v => v.PhotoID == p.ID && v.AccountID == me.ID);
		}
		List<Photo> Ranked(int contestID)
		{
			return Photos.Where(p => p.ContestID == contestID).OrderByDescending(Score).ThenBy(p => p.Submitted).ToList();
		}
		bool Visible(Contest c, Account me)
		{
			return c.IsPublic == 1 || (me != null && (c.OwnerID == me.ID || IsFollowing(me.ID, c.OwnerID) || Photos.Any(p => p.ContestID == c.ID && p.AccountID == me.ID)));
		}
		string RegionName(Account a)
		{
			object[] r = Regions.FirstOrDefault(x => (int)x[0] == a.RegionID);
			object[] c = Countries.FirstOrDefault(x => (int)x[0] == a.CountryID);
			return r != null ? (string)r[2] : c != null ? (string)c[1] : "";
		}

		// ---- rows of the client's tables ----

		void AccountRow(Batch b, string table, Account a, Account me)
		{
			bool own = me != null && a.ID == me.ID;
			var row = new List<object> { a.ID, a.ID, own ? a.Email : "", "", a.DisplayName, a.FullName, a.RegionID, "", "", Now, a.Language, a.CountryID,
				a.IsPublic, a.DetectLocation, a.ShareFacebook, a.ShareTwitter, RegionName(a), a.Photo, PhotoPts(a.ID), CriticPts(a.ID), Photos.Count(p => p.AccountID == a.ID) };
			if (table == "A_Account")
				row.AddRange(new object[] { Feed(a.ID).Count(e => (DateTime)e[11] > a.FeedRead), a.AcceptedEULA.HasValue ? Batch.Time(a.AcceptedEULA.Value) : "", a.NotificationFlags, a.Powerlikes, a.FacebookID });
			else
				row.AddRange(new object[] { own ? a.NotificationFlags : 0, own ? a.Powerlikes : 0, Ranking(Accounts).IndexOf(a) + 1, a.FacebookID });
			b.Insert(table, row.ToArray());
		}

		void ContestRow(Batch b, string table, Contest c, Account me, int listType)
		{
			List<Photo> ranked = Ranked(c.ID);
			int myID = me == null ? 0 : me.ID;
			int myRank = ranked.FindIndex(p => p.AccountID == myID) + 1;
			var top = new List<object>();
			for (int i = 0; i < 3; i++) { top.Add(i < ranked.Count ? ranked[i].FileUID : ""); top.Add(i < ranked.Count ? ranked[i].FileType : ""); }
			var row = new List<object> { c.ID, c.Name, c.Description, c.Start, c.End, c.PrizeText != "", ranked.Count, ranked.Sum(VoteCount), c.AllowMultiple, myRank, ranked.Count(p => p.AccountID == myID) };
			row.AddRange(top);
			row.AddRange(new object[] { -1, 0, listType, c.OwnerID, Name(c.OwnerID), c.Organizer, c.LogoImage,
				me != null && c.CountryID > 0 && c.CountryID == me.CountryID, 0, c.CountryID, c.PhotoLimit, c.PrizeText, c.PrizeImage, c.RulesText });
			b.Insert(table, row.ToArray());
		}

		void PhotoRows(Batch b, string table, IEnumerable<Photo> photos, Account me, params object[] extra)
		{
			foreach (Photo p in photos)
			{
				var row = new List<object> { p.ID, p.ContestID, p.Annotation, p.Submitted, p.FileUID, p.FileType, Name(p.AccountID), VoteCount(p), CanVote(me, p),
					Ranked(p.ContestID).IndexOf(p) + 1, p.AccountID, (double)Score(p) };
				row.AddRange(extra);
				b.Insert(table, row.ToArray());
			}
		}

		void CommentRows(Batch b, string where, IEnumerable<Comment> comments, Account me)
		{
			b.Clear("A_Comment", where);
			foreach (Comment c in comments)
				b.Insert("A_Comment", c.ID, Photos.First(p => p.ID == c.PhotoID).ContestID, c.PhotoID, c.AccountID, c.Created, c.Text, Name(c.AccountID), Face(c.AccountID),
					CommentLikes.Count(l => l.CommentID == c.ID), CommentLikes.Any(l => l.CommentID == c.ID && l.AccountID == me.ID));
		}

		void CommentRows(Batch b, int photoID, Account me)
		{
			CommentRows(b, "PhotoID=" + photoID, Comments.Where(c => c.PhotoID == photoID), me);
		}

		// The contest row with all its photos (ReadLimit -1: the client sorts them) and their comments.
		void ContestData(Batch b, Contest c, Account me, int listType)
		{
			b.Clear("A_Contest", "ID=" + c.ID);
			ContestRow(b, "A_Contest", c, me, listType);
			b.Clear("A_Photo", "ContestID=" + c.ID);
			PhotoRows(b, "A_Photo", Photos.Where(p => p.ContestID == c.ID), me);
			CommentRows(b, "ContestID=" + c.ID, Comments.Where(x => Photos.Any(p => p.ID == x.PhotoID && p.ContestID == c.ID)), me);
		}

		void FollowRows(Batch b, int accountID, Account me)
		{
			b.Clear("T_Follow", "TargetAccountID=" + accountID + " OR FollowerAccountID=" + accountID);
			foreach (Follow f in Follows.Where(f => f.Target == accountID || f.Follower == accountID))
			{
				Account t = Acc(f.Target), r = Acc(f.Follower);
				b.Insert("T_Follow", t.ID, r.ID, t.DisplayName, r.DisplayName, t.Photo, r.Photo, IsFollowing(me.ID, t.ID), IsFollowing(me.ID, r.ID), t.IsPublic, r.IsPublic);
			}
		}

		// Events as T_Feed rows: 0 photo added, 1 comment, 2 photo liked; newest first.
		List<object[]> Events(Func<int, bool> actor)
		{
			var list = new List<object[]>();
			Func<int, int, int, int, string, DateTime, object[]> row = (type, who, photoID, commentID, text, time) =>
			{
				Photo p = Photos.First(x => x.ID == photoID);
				return new object[] { type, who, photoID, commentID, text, time.ToString("yyyy-MM-dd"), p.ContestID, Name(who), Face(who), p.FileUID, p.FileType, time };
			};
			foreach (Photo p in Photos.Where(p => actor(p.AccountID)))
				list.Add(row(0, p.AccountID, p.ID, 0, Contests.First(c => c.ID == p.ContestID).Name, p.Submitted));
			foreach (Comment c in Comments.Where(c => actor(c.AccountID)))
				list.Add(row(1, c.AccountID, c.PhotoID, c.ID, c.Text, c.Created));
			foreach (Vote v in Votes.Where(v => actor(v.AccountID)))
				list.Add(row(2, v.AccountID, v.PhotoID, 0, Contests.First(c => c.ID == Photos.First(p => p.ID == v.PhotoID).ContestID).Name, v.Time));
			return list.OrderByDescending(e => (DateTime)e[11]).Take(100).ToList();
		}

		List<object[]> Feed(int accountID)
		{
			return Events(id => IsFollowing(accountID, id));
		}

		List<Account> Ranking(IEnumerable<Account> accounts)
		{
			return accounts.OrderByDescending(Points).ThenBy(a => a.ID).ToList();
		}

		// The whole main database, as init and update send it.
		Batch FullData(Account me, string linkcode, int ensureContest)
		{
			var b = new Batch();
			foreach (string table in Batch.Tables.Keys) b.Create(table);
			foreach (object[] c in Countries) b.Insert("P_Country", new object[] { c[0] }.Concat(Batch.Languages.Select(l => c[1])).ToArray());
			foreach (object[] r in Regions) b.Insert("P_Region", new object[] { r[0], r[1] }.Concat(Batch.Languages.Select(l => r[2])).ToArray());
			if (me == null) return b;
			AccountRow(b, "A_Account", me, me);
			foreach (Contest c in Contests.Where(c => Visible(c, me) || c.ID == ensureContest))
				ContestData(b, c, me, 0);
			int[] link;
			if (linkcode.StartsWith("camorka://")) linkcode = linkcode.Substring(10);
			if (Links.TryGetValue(linkcode, out link))
			{
				Contest c = Contests.FirstOrDefault(x => x.ID == link[0]);
				if (c != null && !Visible(c, me)) ContestData(b, c, me, 0);
				b.Insert("T_Request", link[0], link[1]);
			}
			return b;
		}

		// ---- the requests ----

		// Answers one request: fields split by \x01; success is "\x01" + batch (or ""), an error has a non-empty first field.
		public string Handle(string code, string language, int accountID, string payload, string imageName, byte[] image)
		{
			string[] f = payload.Split('\x01');
			Func<int, string> F = i => i < f.Length ? f[i] : "";
			Account me = Acc(accountID);
			var b = new Batch();
			switch (code)
			{
				case "init":
				{
					string login = F(0).Trim(), password = F(1), token = F(2);
					if (token.StartsWith("createnewaccount:"))
					{
						string name = token.Substring(17).Trim();
						if (login == "" || password == "" || name == "") return Err("Please fill in the e-mail, password and name");
						if (Accounts.Any(a => a.Email.Equals(login, StringComparison.OrdinalIgnoreCase))) return Err("This e-mail is already registered");
						if (Accounts.Any(a => a.DisplayName.Equals(name, StringComparison.OrdinalIgnoreCase))) return Err("This name is already taken");
						me = new Account { ID = nextID++, Email = login.ToLower(), Password = password, DisplayName = name, Language = language == "" ? "en" : language, FeedRead = Now };
						Accounts.Add(me);
					}
					else if (login != "")
					{
						me = Accounts.FirstOrDefault(a => a.Email.Equals(login, StringComparison.OrdinalIgnoreCase));
						if (me == null || me.Password != password) return Err("Wrong e-mail or password");
					}
					else if (token.StartsWith("fbtoken:"))
					{
						// The Facebook stand-in's token names the Facebook account; its first sign-in makes the member.
						string fb = token.Substring(8);
						me = Accounts.FirstOrDefault(a => a.FacebookID == fb);
						if (me == null)
						{
							me = new Account { ID = nextID++, Email = fb.ToLower() + "@facebook", Password = Guid.NewGuid().ToString("N"), DisplayName = fb, FacebookID = fb, Language = language == "" ? "en" : language, FeedRead = Now };
							Accounts.Add(me);
						}
					}
					else if (token != "") return Err("Unknown Facebook token");
					return Ok(FullData(me, F(4), 0));
				}
				case "reset":
					return Accounts.Any(a => a.Email.Equals(F(0).Trim(), StringComparison.OrdinalIgnoreCase)) ? "" : Err("No account with this e-mail");
				case "create":
				{
					if (Accounts.Any(a => a.Email.Equals(F(0), StringComparison.OrdinalIgnoreCase) || a.DisplayName.Equals(F(1), StringComparison.OrdinalIgnoreCase)))
						return Err("This e-mail or name is already taken");
					Accounts.Add(new Account { ID = nextID++, Email = F(0).ToLower(), Password = Guid.NewGuid().ToString("N").Substring(0, 8), DisplayName = F(1), FullName = F(2),
						CountryID = Int(F(3)), RegionID = Int(F(4)), Language = language, FeedRead = Now });
					return "";
				}
			}
			if (me == null) return code == "fileup" ? "Please sign in first" : Err("Please sign in first");
			switch (code)
			{
				case "update":
					return Ok(FullData(me, F(2), Int(F(3))));
				case "getregions":
					b.Clear("P_Region", "CountryID=" + Int(F(0)));
					foreach (object[] r in Regions.Where(r => (int)r[1] == Int(F(0))))
						b.Insert("P_Region", new object[] { r[0], r[1] }.Concat(Batch.Languages.Select(l => r[2])).ToArray());
					return Ok(b);
				case "accepteula":
					me.AcceptedEULA = Now;
					return "";
				case "like":
				{
					Photo p = Photos.FirstOrDefault(x => x.ID == Int(F(0)));
					if (p == null) return Err("This photo has been removed");
					if (p.AccountID == me.ID) return Err("You cannot vote for your own photo");
					if (!CanVote(me, p)) return Err("You cannot vote for this photo");
					bool power = F(3) == "1";
					if (power && me.Powerlikes <= 0) return Err("You have no power likes left");
					if (power) me.Powerlikes--;
					Votes.Add(new Vote { AccountID = me.ID, PhotoID = p.ID, Power = power, Time = Now });
					return "";
				}
				case "deletephoto":
				{
					Photo p = Photos.FirstOrDefault(x => x.ID == Int(F(0)));
					if (p == null) return Err("This photo has been removed");
					if (p.AccountID != me.ID && Contests.First(c => c.ID == p.ContestID).OwnerID != me.ID) return Err("You can only delete your own photos");
					Photos.Remove(p);
					Votes.RemoveAll(v => v.PhotoID == p.ID);
					CommentLikes.RemoveAll(l => Comments.Any(c => c.ID == l.CommentID && c.PhotoID == p.ID));
					Comments.RemoveAll(c => c.PhotoID == p.ID);
					return Ok(b.Add("DELETE FROM A_Photo WHERE ID=" + p.ID).Add("DELETE FROM A_Comment WHERE PhotoID=" + p.ID));
				}
				case "reportphoto":
				{
					Photo p = Photos.FirstOrDefault(x => x.ID == Int(F(0)));
					if (p == null) return Err("This photo has been removed");
					p.Reports++;
					return Ok(b);
				}
				case "savesettings":
				{
					object[] region = Regions.FirstOrDefault(r => (int)r[0] == Int(F(0)));
					me.RegionID = region == null ? 0 : (int)region[0];
					if (region != null) me.CountryID = (int)region[1];
					me.DetectLocation = Int(F(1));
					me.IsPublic = Int(F(2));
					return Ok(b.Add("UPDATE A_Account SET RegionID=" + me.RegionID + ",CountryID=" + me.CountryID + ",DetectLocation=" + me.DetectLocation +
						",IsPublic=" + me.IsPublic + ",LocationName=" + Batch.Literal(RegionName(me))));
				}
				case "saveprofile":
				{
					string name = F(0).Trim(), email = F(1).Trim().ToLower();
					if (name == "" || email == "") return Err("Please fill in the name and e-mail");
					if (Accounts.Any(a => a != me && a.DisplayName.Equals(name, StringComparison.OrdinalIgnoreCase))) return Err("This name is already taken");
					if (Accounts.Any(a => a != me && a.Email.Equals(email, StringComparison.OrdinalIgnoreCase))) return Err("This e-mail is already registered");
					me.DisplayName = name;
					me.Email = email;
					if (image != null)
					{
						me.Photo = me.ID + "_" + Guid.NewGuid().ToString("N").Substring(0, 8) + Ext(imageName);
						Files["profiles/" + me.Photo] = image;
					}
					return Ok(b.Add("UPDATE A_Account SET DisplayName=" + Batch.Literal(name) + ",Email=" + Batch.Literal(email) + ",Photo=" + Batch.Literal(me.Photo)));
				}
				case "savecomment":
				{
					Photo p = Photos.FirstOrDefault(x => x.ID == Int(F(1)));
					if (p == null) return Err("This photo has been removed");
					if (F(2).Trim() == "") return Err("The comment is empty");
					Comments.Add(new Comment { ID = nextID++, PhotoID = p.ID, AccountID = me.ID, Text = F(2).Trim(), Created = Now });
					CommentRows(b, p.ID, me);
					return Ok(b);
				}
				case "updatecomments":
					if (!Photos.Any(x => x.ID == Int(F(1)))) return Err("This photo has been removed");
					CommentRows(b, Int(F(1)), me);
					return Ok(b);
				case "deletecomment":
				{
					Comment c = Comments.FirstOrDefault(x => x.ID == Int(F(0)));
					if (c == null) return Err("This comment has been removed");
					if (c.AccountID != me.ID && Photos.First(p => p.ID == c.PhotoID).AccountID != me.ID) return Err("You can only delete your own comments");
					Comments.Remove(c);
					CommentLikes.RemoveAll(l => l.CommentID == c.ID);
					return Ok(b.Add("DELETE FROM A_Comment WHERE ID=" + c.ID));
				}
				case "likecomment":
				{
					Comment c = Comments.FirstOrDefault(x => x.ID == Int(F(0)));
					if (c == null) return Err("This comment has been removed");
					if (!CommentLikes.Any(l => l.CommentID == c.ID && l.AccountID == me.ID))
						CommentLikes.Add(new CommentLike { CommentID = c.ID, AccountID = me.ID, Time = Now });
					CommentRows(b, c.PhotoID, me);
					return Ok(b);
				}
				case "getlink":
				{
					string link = Guid.NewGuid().ToString("N").Substring(0, F(2) == "1" ? 6 : 16);
					Links[link] = new[] { Int(F(0)), Int(F(1)) };
					return "\x01" + "camorka://" + link;
				}
				case "loadprofiletemp":
				{
					Account a = Acc(Int(F(0)));
					if (a == null) return Err("This member does not exist");
					b.Clear("T_Account");
					AccountRow(b, "T_Account", a, me);
					b.Clear("T_Contest");
					b.Clear("T_Photo");
					List<Photo> theirs = Photos.Where(p => p.AccountID == a.ID).ToList();
					foreach (Contest c in Contests.Where(c => theirs.Any(p => p.ContestID == c.ID)))
						ContestRow(b, "T_Contest", c, me, 0);
					PhotoRows(b, "T_Photo", theirs, me);
					FollowRows(b, a.ID, me);
					return Ok(b);
				}
				case "ensurecontest":
				{
					int photoID = Int(F(2));
					Photo p = Photos.FirstOrDefault(x => x.ID == photoID);
					Contest c = Contests.FirstOrDefault(x => x.ID == (Int(F(0)) != 0 ? Int(F(0)) : p != null ? p.ContestID : 0));
					if (c == null) return Err("This contest does not exist");
					ContestData(b, c, me, Int(F(1)));
					if (photoID == 0) photoID = Photos.Where(x => x.ContestID == c.ID && x.AccountID == me.ID).Select(x => x.ID).DefaultIfEmpty(0).Max();
					b.Clear("T_LastCreated").Insert("T_LastCreated", c.ID, photoID);
					return Ok(b);
				}
				case "loadvotables":
					b.Clear("T_VotePhoto");
					PhotoRows(b, "T_VotePhoto", Photos.Where(p => p.ContestID == Int(F(0)) && CanVote(me, p)), me, 1);
					return Ok(b);
				case "loadvotes":
					if (Int(F(1)) > 0)
					{
						b.Clear("T_Commentlike", "CommentID=" + Int(F(1)));
						foreach (CommentLike l in CommentLikes.Where(l => l.CommentID == Int(F(1))))
							b.Insert("T_Commentlike", l.AccountID, l.Time, Name(l.AccountID), Face(l.AccountID), l.CommentID);
					}
					else
					{
						b.Clear("T_Vote", "PhotoID=" + Int(F(0)));
						foreach (Vote v in Votes.Where(v => v.PhotoID == Int(F(0))))
							b.Insert("T_Vote", v.AccountID, v.Time, Name(v.AccountID), Face(v.AccountID), v.PhotoID);
					}
					return Ok(b);
				case "loadfeed":
				{
					int id = Int(F(0));
					if (id == me.ID) me.FeedRead = Now;
					b.Clear("T_Feed");
					foreach (object[] e in Feed(id)) b.Insert("T_Feed", e);
					b.Clear("T_History");
					foreach (object[] e in Events(x => x == id)) b.Insert("T_History", e);
					return Ok(b);
				}
				case "search":
				{
					string q = payload.Trim().ToLower();
					b.Clear("T_Search");
					if (q == "") return Ok(b);
					List<Contest> seen = Contests.Where(c => Visible(c, me)).ToList();
					foreach (Photo p in Photos.Where(p => p.Annotation.ToLower().Contains(q) && seen.Any(c => c.ID == p.ContestID)))
						b.Insert("T_Search", 0, p.Annotation, p.ID);
					foreach (Account a in Accounts.Where(a => a.DisplayName.ToLower().Contains(q)))
						b.Insert("T_Search", 1, a.DisplayName, a.ID);
					foreach (Contest c in seen.Where(c => c.Name.ToLower().Contains(q)))
						b.Insert("T_Search", 2, c.Name, c.ID);
					return Ok(b);
				}
				case "changefollow":
				case "changefollowall":
				{
					bool follow = (code == "changefollow" ? F(3) : F(1)) == "1";
					if (code == "changefollow" && Int(F(1)) != me.ID) return Err("You can only change whom you follow");
					var targets = (code == "changefollow" ? F(0) : F(0).Replace(",", "\x01")).Split('\x01').Select(Int).Where(id => id != me.ID && Acc(id) != null).ToList();
					b.Create("T_Invite");
					foreach (int t in targets)
					{
						Follows.RemoveAll(x => x.Target == t && x.Follower == me.ID);
						if (follow) Follows.Add(new Follow { Target = t, Follower = me.ID });
						b.Add("UPDATE T_Invite SET Following=" + (follow ? 1 : 0) + " WHERE AccountID=" + t);
					}
					// The account whose follows are sent back: the one named, else (0, as ProfileView sends) the target.
					int read = Int(F(2)) != 0 ? Int(F(2)) : Int(F(0));
					if (code == "changefollow" && Acc(read) != null) FollowRows(b, read, me);
					return Ok(b);
				}
				case "createcontest":
				{
					DateTime start, end;
					string name = F(0).Trim();
					if (name == "") return Err("Please give the contest a name");
					if (!DateTime.TryParseExact(F(1), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out start)
						|| !DateTime.TryParseExact(F(2), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out end) || end <= start || end <= Now) return Err("The contest must end after it starts, in the future");
					var c = new Contest { ID = nextID++, OwnerID = me.ID, Name = name, Description = F(3), Start = start, End = end, IsPublic = Int(F(4)), CountryID = me.CountryID };
					Contests.Add(c);
					ContestData(b, c, me, 0);
					b.Clear("T_LastCreated").Insert("T_LastCreated", c.ID, 0);
					return Ok(b);
				}
				case "registerapn":
				case "registergcm":
					me.PushToken = F(0) == "1" ? F(1) : "";
					return "";
				case "loadinvites":
					b.Clear("T_Invite");
					foreach (Account a in Accounts.Where(a => a != me))
						b.Insert("T_Invite", a.ID, a.DisplayName, a.FacebookID, "", "", a.Photo, 0, IsFollowing(me.ID, a.ID));
					return Ok(b);
				case "loadranking":
				{
					b.Clear("T_Ranking");
					var lists = new[] {
						Accounts,
						Accounts.Where(a => me.RegionID > 0 ? a.RegionID == me.RegionID : me.CountryID > 0 && a.CountryID == me.CountryID).ToList(),
						Accounts.Where(a => a == me || IsFollowing(me.ID, a.ID)).ToList() };
					for (int type = 1; type <= 3; type++)
					{
						List<Account> ranked = Ranking(lists[type - 1]);
						for (int i = 0; i < ranked.Count && i < 100; i++)
							b.Insert("T_Ranking", ranked[i].ID, ranked[i].DisplayName, ranked[i].Photo, type, 0, i + 1, Points(ranked[i]));
					}
					return Ok(b);
				}
				case "saveinvitefblist":
					me.InvitedFB = payload;
					return "";
				case "savenotificationsettings":
					me.NotificationFlags = Int(F(0));
					return "";
				case "registersharing":
					if (F(0) == "facebook") me.ShareFacebook = 1;
					if (F(0) == "twitter") me.ShareTwitter = 1;
					return "";
				case "fileup":
				{
					Contest c = Contests.FirstOrDefault(x => x.ID == Int(F(0)));
					if (c == null) return "This contest does not exist";
					if (!Running(c)) return "This contest is not open for entries";
					if (image == null || image.Length == 0) return "The photo is missing";
					if (Photos.Count(p => p.ContestID == c.ID && p.AccountID == me.ID) >= (c.AllowMultiple > 0 ? c.PhotoLimit : 1)) return "You have already entered this contest";
					var photo = new Photo { ID = nextID++, ContestID = c.ID, AccountID = me.ID, Orientation = Int(F(2)), Annotation = F(3), Submitted = Now,
						FileType = F(4) == "" ? Ext(imageName).TrimStart('.') : F(4) };
					photo.FileUID = photo.ID + "_" + Guid.NewGuid().ToString("N").Substring(0, 8);
					Files["images/" + photo.FileUID + "." + photo.FileType] = image;
					Photos.Add(photo);
					return "";
				}
			}
			return Err("Unknown request: " + code);
		}

		static string Ext(string fileName)
		{
			string ext = System.IO.Path.GetExtension(fileName ?? "").ToLower();
			return ext == "" ? ".jpg" : ext;
		}
	}
}
