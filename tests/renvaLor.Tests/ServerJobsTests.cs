/*
 * Exercises the app's core, BLService and the controllers, against one renvaLorServer.Server
 * started once per test run on a free loopback port. The static Url initializer starts that server
 * and stores it in Server, so running the class constructor, as OnDevice.Start does, is enough to
 * have it up; each instance's constructor then points RENVALOR_SERVER at it and creates the home
 * folder. The helpers chain: NewMember signs up a uniquely named account that becomes
 * BLService.login, NewContest creates a contest as that member, and ContestWithPhoto adds an
 * upload. Most calls act as BLService.login, so the member signed up last is the one acting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using renvaLor;
using renvaLor.Controllers;
using Xunit;

namespace renvaLor.Tests
{
	// The core jobs through BLService and the controllers, against the server stand-in on a free loopback port.
	public class ServerJobsTests
	{
		/// <summary>
		/// Static initializers run in text order; Server must stay without an initializer, because
		/// one placed after this line would run later and overwrite the server StartServer stores.
		/// </summary>
		static readonly string Url = StartServer();
		// The server stand-in, for tests that check what it holds.
		internal static renvaLorServer.Server Server;
		// Over 32 KB in Base64, the size at which Uri.EscapeDataString fails under Mono.
		static readonly byte[] Image = Enumerable.Range(0, 100000).Select(i => (byte)(i * 7)).ToArray();

		static string StartServer()
		{
			// Binding port 0 lets the system choose a free loopback port; the listener is stopped
			// so the server can bind it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			(Server = new renvaLorServer.Server(url)).Start();
			return url;
		}

		public ServerJobsTests()
		{
			// Set on every instance, because DevicePhotoTests points the variable at servers of
			// its own; sign-up stores the login in the home folder, so that must exist.
			Environment.SetEnvironmentVariable("RENVALOR_SERVER", Url);
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
		}

		static Dictionary<string, string> P(params object[] pairs)
		{
			var d = new Dictionary<string, string>();
			// Reads alternating keys and values, turning values into strings: P("Contest", 7,
			// "Media", 0) gives Contest=7 and Media=0. A repeated key keeps its last value, and an
			// odd count throws on the missing value.
			for (int i = 0; i < pairs.Length; i += 2) d[(string)pairs[i]] = pairs[i + 1].ToString();
			return d;
		}

		static string Unique(string name) { return name + Guid.NewGuid().ToString("N").Substring(0, 8); }

		static string SignUp(string email, string name)
		{
			bool deleted;
			// The createnewaccount: prefix makes this a sign-up, while the empty field in LogIn
			// makes a log-in; the deleted flag is not used.
			return BLService.ValidateConnectionAndSetupDatabase(email, "pw", "createnewaccount:" + name, "", "", out deleted);
		}

		static string LogIn(string email, string password)
		{
			bool deleted;
			return BLService.ValidateConnectionAndSetupDatabase(email, password, "", "", "", out deleted);
		}

		static LoginData NewMember()
		{
			string name = Unique("Ann");
			Assert.Equal("", SignUp(name.ToLower() + "@example.org", name));
			// Returning the login lets a test keep hold of a member after a later sign-up replaces
			// BLService.login.
			return BLService.login;
		}

		static int NewContest(string name, bool isPublic = true)
		{
			// Starting a minute ago makes the contest active at once; its id is read back from
			// BLService after the create.
			Assert.Equal("", BLService.CreateContest(name, DateTime.Now.AddMinutes(-1), DateTime.Now.AddDays(7), "About " + name, isPublic, false));
			return BLService.GetLastCreatedContest();
		}

		// A member's new contest with one uploaded photo: (contest, photo, member).
		static Tuple<int, int, LoginData> ContestWithPhoto(bool isPublic = true)
		{
			LoginData owner = NewMember();
			int contest = NewContest(Unique("Dogs"), isPublic);
			var upload = new PhotoUploadController();
			upload.Load(P("MainMenu", "all", "Contest", contest, "Media", 0, "ListType", 0));
			// The file holds the Image bytes, which the download test compares with what the
			// server returns.
			upload.Model.Filename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "photo.JPG");
			upload.Model.Annotation = "My dog";
			File.WriteAllBytes(upload.Model.Filename, Image);
			Assert.Equal("", upload.Upload());
			// The owner is returned too, since any later NewMember call replaces BLService.login.
			return Tuple.Create(contest, BLService.GetLastCreatedPhoto(), owner);
		}

		static PhotoListSet PhotoList(int contest)
		{
			var list = new PhotoListController();
			list.Load(P("MainMenu", "all", "Contest", contest));
			return list.Model;
		}

		[Fact]
		public void SignUpRefusesTakenNamesAndLogInChecksThePassword()
		{
			string name = Unique("Bob"), email = name.ToLower() + "@example.org";
			Assert.Equal("", SignUp(email, name));
			int id = BLService.login.AccountID;
			Assert.Equal(name, BLService.login.DisplayName);
			// A new account has not accepted the terms until SendAcceptEULA.
			Assert.Null(BLService.login.AcceptedEULA);
			Assert.Equal("", BLService.SendAcceptEULA());

			// The e-mail check ignores case, so the upper-cased address is refused.
			Assert.Equal("This e-mail is already registered", SignUp(email.ToUpper(), Unique("Bob")));
			Assert.Equal("This name is already taken", SignUp(Unique("x") + "@example.org", name));
			Assert.Equal("Wrong e-mail or password", LogIn(email, "wrong"));
			// A failed log-in leaves BLService.login null.
			Assert.Null(BLService.login);

			Assert.Equal("", LogIn(email, "pw"));
			Assert.Equal(id, BLService.login.AccountID);
			Assert.NotNull(BLService.login.AcceptedEULA);
			// A later start resumes the stored session without the password.
			Assert.Equal("", LogIn("", ""));
			Assert.Equal(id, BLService.login.AccountID);
		}

		[Fact]
		public void CreatedContestAppearsInTheContestLists()
		{
			NewMember();
			string name = Unique("Sunsets");
			int contest = NewContest(name);
			// A contest that has already ended is refused with a non-empty reply.
			Assert.NotEqual("", BLService.CreateContest(Unique("Past"), DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1), "", true, false));

			NewMember();
			bool deleted;
			// A second member loads all data, so the lists are read as another member sees them.
			Assert.Equal("", BLService.UpdateAllData("", 0, "", out deleted));
			var all = new ContestListController("all");
			all.Load(P());
			Assert.Equal(name, all.Model.GetByID(ContestListType.active, contest).DisplayName);
			var globals = new ContestListController("globals");
			globals.Load(P());
			Assert.NotNull(globals.Model.GetByID(ContestListType.active, contest));
		}

		[Fact]
		public void UploadedPhotoIsInThePhotoListAndDownloadable()
		{
			var made = ContestWithPhoto();
			PhotoListSet list = PhotoList(made.Item1);
			Photo photo = list.GetByID(PhotoListType.ranking, made.Item2);
			Assert.Equal("My dog", photo.Annotation);
			Assert.Equal(1, list.contest.MyPhotos);
			// With one photo uploaded, MyPhotos is 1 and CanUpload is false.
			Assert.False(list.CanUpload);
			// The thumbnail link, variant t, must return exactly the uploaded 100000 bytes.
			Assert.Equal(Image, new WebClient().DownloadData(HttpSender.GetPhotoLink(photo.ContestID, photo.FileUID, photo.FileType, "t")));
		}

		[Fact]
		public void VoteChangesCountsLikesAndRanking()
		{
			var made = ContestWithPhoto();
			LoginData voter = NewMember();
			Assert.True(PhotoList(made.Item1).GetByID(PhotoListType.ranking, made.Item2).CanVote);
			Assert.Equal("", BLService.SendLike(made.Item2, made.Item1, PhotoListType.ranking, 0, false, false, ""));
			// A second like by the same voter on the same photo is refused.
			Assert.NotEqual("", BLService.SendLike(made.Item2, made.Item1, PhotoListType.ranking, 0, false, false, ""));

			Photo photo = PhotoList(made.Item1).GetByID(PhotoListType.ranking, made.Item2);
			Assert.Equal(1, photo.Rating);
			Assert.Equal(1m, photo.Score);
			Assert.False(photo.CanVote);

			Assert.Equal("", BLService.LoadVotes(made.Item2, 0));
			var likes = new LikesController();
			likes.Load(P("Photo", made.Item2, "Comment", 0));
			Assert.Equal(voter.AccountID, Assert.Single(likes.Model).AccountID);

			var ranking = new RankingController();
			ranking.Load(P());
			// After the rebuild the owner has one point from the single vote, and the friends list
			// holds only the voter.
			ranking.Rebuild(true);
			Assert.Equal(1, ranking.Model.GetByID(RankingListType.global, made.Item3.AccountID).Points);
			Assert.Equal(voter.AccountID, Assert.Single(ranking.Model.GetListByType(RankingListType.friends)).AccountID);
		}

		[Fact]
		public void CommentIsShownAndLiked()
		{
			var made = ContestWithPhoto();
			LoginData critic = NewMember();
			Assert.Equal("", BLService.SendNewComment(critic.AccountID, made.Item2, "Nice 'light'"));
			var carousel = new PhotoCarouselController();
			carousel.Load(P("MainMenu", "all", "Contest", made.Item1, "Photo", made.Item2, "FinishAfterVote", 0, "PhotoListType", 0));
			carousel.LoadPhotoComments(made.Item2);
			Comment comment = Assert.Single(carousel.Model.comments);
			// The quotes in Nice 'light' are gone from the stored comment text.
			Assert.Equal("Nice light", comment.CommentText);

			Assert.Equal("", BLService.SendLikeComment(comment.ID));
			carousel.LoadPhotoComments(made.Item2);
			// Comments are loaded again after the like, and the first one now counts 1 like.
			Assert.Equal(1, carousel.Model.comments[0].Likes);
		}

		// A photo of a contest the member has not cached (a private one a push names) opens: the carousel fetches the contest.
		[Fact]
		public void CarouselFetchesTheContestOfAPhotoItHasNotCached()
		{
			// The contest is private and the new member has not cached it; the carousel still
			// loads it and starts at position 0.
			var made = ContestWithPhoto(false);
			NewMember();
			var carousel = new PhotoCarouselController();
			carousel.Load(P("MainMenu", "all", "Contest", made.Item1, "Photo", made.Item2, "FinishAfterVote", 0, "PhotoListType", 0));
			Assert.Equal(made.Item1, carousel.Model.contest.ID);
			Assert.Equal(0, carousel.CurrentPos);
		}

		[Fact]
		public void FollowShowsOnBothProfilesAndInTheFeed()
		{
			var made = ContestWithPhoto();
			LoginData fan = NewMember();
			var profile = new ProfileController();
			profile.Load(P("Profile", made.Item3.AccountID));
			profile.Rebuild(true);
			Assert.Equal(made.Item3.DisplayName, profile.Model.Profile.DisplayName);
			Assert.Equal(made.Item1, profile.Model.GetPos(ContestListType.active, 0).ID);
			Assert.False(profile.Model.ImFollowing);

			// The fan follows the owner; the owner's profile, rebuilt, then shows ImFollowing and
			// one follower.
			Assert.Equal("", BLService.SendFollow(made.Item3.AccountID, fan.AccountID, made.Item3.AccountID, true));
			profile.Rebuild(true);
			Assert.True(profile.Model.ImFollowing);
			Assert.Equal(1, profile.Model.FollowersCnt);

			profile.Load(P("Profile", fan.AccountID));
			profile.Rebuild(true);
			var follows = new FollowsController();
			follows.Load(P("Profile", fan.AccountID));
			// With Mode 1 the list for the fan holds the one account the fan follows, the owner.
			follows.Mode = 1;
			follows.Rebuild(false);
			Assert.Equal(made.Item3.AccountID, Assert.Single(follows.Model).TargetAccountID);

			var feed = new FeedController();
			feed.Load(P("Profile", fan.AccountID));
			feed.Rebuild(true);
			// The fan's feed holds one item, the owner's uploaded photo.
			FeedItem item = Assert.Single(feed.Model);
			Assert.Equal(made.Item2, item.PhotoID);
			Assert.Equal(made.Item3.AccountID, item.AccountID);
		}

		[Fact]
		public void SearchFindsContestsAndMembers()
		{
			LoginData me = NewMember();
			string name = Unique("Harbour");
			int contest = NewContest(name);
			var search = new SearchController();
			// The query travels Base64-encoded; the lowercased contest name still finds the
			// contest.
			search.Load(P("Search", Convert.ToBase64String(Encoding.Default.GetBytes(name.ToLower()))));
			SearchItem found = Assert.Single(search.Model);
			Assert.Equal(SearchItemType.contest, found.Type);
			Assert.Equal(contest, found.ItemID);
			// A second search by the member's display name finds exactly that member.
			search.Load(P("Search", Convert.ToBase64String(Encoding.Default.GetBytes(me.DisplayName))));
			Assert.Equal(me.AccountID, Assert.Single(search.Model).ItemID);
		}

		[Fact]
		public void SettingsAndProfileAreSavedOnTheServer()
		{
			LoginData me = NewMember();
			var settings = new SettingsController();
			settings.Load(P());
			int harju = settings.LoadRegions(1).Find(r => r.text == "Harju").id;
			// Logging in again at the end reloads the member and checks each value saved here.
			Assert.Equal("", BLService.SaveSettings(harju, true, false));
			BLService.login.NotificationFlags = 5;
			Assert.Equal("", BLService.SaveNotificationSettings());
			Assert.Equal("Harju", new RankingController().GetRegionName());

			string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "face.png");
			File.WriteAllBytes(file, Image);
			// The apostrophe in the name is kept, unlike the quotes in the comment text above.
			string name = Unique("O'Renamed");
			Assert.Equal("", BLService.SaveProfile(name, me.Email, file));
			Assert.Equal(name, BLService.login.DisplayName);
			// The profile picture is served under images/profiles, the account id and PhotoName,
			// and must return the uploaded bytes.
			Assert.Equal(Image, new WebClient().DownloadData(HttpSender.bucketLink + "images/profiles/" + BLService.login.AccountID + "/" + BLService.login.PhotoName));

			Assert.Equal("", LogIn(me.Email, "pw"));
			Assert.Equal(harju, BLService.login.RegionID);
			Assert.Equal(0, BLService.login.IsPublic);
			Assert.Equal(5, BLService.login.NotificationFlags);
			Assert.Equal(name, BLService.login.DisplayName);
		}

		[Fact]
		public void InviteListsMembersAndFollowsThem()
		{
			LoginData friend = NewMember();
			NewMember();
			int contest = NewContest(Unique("Party"));
			var invite = new InviteController();
			invite.Load(P("Contest", contest, "JustCreated", 1));
			invite.Rebuild(true, "", false);
			Assert.False(invite.Model.Find(i => i.AccountID == friend.AccountID).Following);

			// The ids are passed as one string, here a single id; after it the invite list rebuilt
			// marks the friend as followed.
			Assert.Equal("", BLService.SendFollowAll("" + friend.AccountID, true));
			invite.Rebuild(false, "", false);
			Assert.True(invite.Model.Find(i => i.AccountID == friend.AccountID).Following);
		}
	}
}
