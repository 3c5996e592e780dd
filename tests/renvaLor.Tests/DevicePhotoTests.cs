/*
 * Runs the app's photo screens on the device, each test first building a server and contest of its
 * own through BLService and PhotoUploadController, then signing a member up or in on the device
 * and checking both the screen text and that server's store. Contest sets the url and store fields
 * and the RENVALOR_SERVER variable; Started must come after it, because OnDevice.Start points the
 * variable back at the shared server and Started sets it again. Touch finds a view by its text in
 * the screen dump and touches its centre, and Uid turns an annotation into the photo's file id,
 * which names the image files the screens show.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Android.Hosting;
using renvaLor;
using renvaLor.Controllers;
using Xunit;

namespace renvaLor.Tests
{
	// The photo screens on the device, each test against its own server stand-in (a contest list of its own).
	public class DevicePhotoTests
	{
		// A valid 2x2 PNG.
		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAFUlEQVR42mM4wWB0IsWIAYhPnDACACTGBXmkudD1AAAAAElFTkSuQmCC");
		/// <summary>
		/// The file both the uploads and the device's gallery pick read; Contest writes it again on
		/// each call.
		/// </summary>
		static readonly string Pick = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pick.png");
		/// <summary>
		/// Both are set by Contest; xunit makes a new instance for each test, so each test sees
		/// only its own server.
		/// </summary>
		string url;
		renvaLorServer.Store store;

		// A server stand-in of the test's own, with a contest whose photos are the members' (the first member makes it).
		void Contest(string name, params string[] members)
		{
			// Binding port 0 lets the system choose a free loopback port; the listener is stopped
			// again so the new server can bind that port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			var server = new renvaLorServer.Server(url);
			server.Start();
			store = server.Store;
			// From here on BLService calls go to this test's server, not the shared one.
			Environment.SetEnvironmentVariable("RENVALOR_SERVER", url);
			File.WriteAllBytes(Pick, Png);
			// The home folder must exist before sign-up stores the login there.
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
			int contest = 0;
			foreach (string member in members)
			{
				bool deleted;
				// Each member signs up through BLService and becomes the signed-in member, so the
				// upload that follows is theirs; an empty reply means success.
				Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase(member + "@example.org", "secret12", "createnewaccount:" + member, "", "", out deleted));
				// Only the first member creates the contest, public, running from a minute ago for
				// seven days, with the rules text Only plus the lowercased name, for example Only
				// cats for Cats.
				if (contest == 0)
				{
					Assert.Equal("", BLService.CreateContest(name, DateTime.Now.AddMinutes(-1), DateTime.Now.AddDays(7), "Only " + name.ToLower(), true, false));
					contest = BLService.GetLastCreatedContest();
				}
				var upload = new PhotoUploadController();
				upload.Load(new Dictionary<string, string> { { "MainMenu", "all" }, { "Contest", contest.ToString() }, { "Media", "0" }, { "ListType", "0" } });
				// Every member uploads the same picture, annotated with their name plus 's photo,
				// which Uid later looks up.
				upload.Model.Filename = Pick;
				upload.Model.Annotation = member + "'s photo";
				Assert.Equal("", upload.Upload());
			}
		}

		// The device against this test's server, with a member signed up there (SIGN UP, terms accepted), or logged in, on the contest list.
		Device Started(string name, bool signUp = true)
		{
			var device = OnDevice.Start();
			// OnDevice.Start has just pointed RENVALOR_SERVER at the shared server, so it is set
			// back to this test's url before the device signs in.
			Environment.SetEnvironmentVariable("RENVALOR_SERVER", url);
			if (signUp)
				device.Do("tap SIGN UP", "type Login e-mail: " + name + "@example.org", "type Password: secret12", "type Your name: " + name, "touch 350 160");
			else
				device.Do("tap LOG IN", "type Login e-mail: " + name + "@example.org", "type Password: secret12", "tap LOG IN");
			// Both paths end on the terms screen; Until waits up to about six seconds for its
			// Accept button, then for the contest list.
			device.Until("Accept");
			device.Do("tap Accept");
			device.Until("ContestListView");
			return device;
		}

		// Touches the middle of the first view on the screen that shows the text or image (as a finger does, whatever is on top there).
		static string Touch(Device device, string text)
		{
			string screen = device.Do("screen");
			// Takes the first match of the text followed by the view's position and size; for a
			// line with @10,200 460x80 it touches 240 240. Signed numbers allow views lying partly
			// off the screen.
			var m = Regex.Match(screen, Regex.Escape(text) + ".*? @(-?\\d+),(-?\\d+) (\\d+)x(\\d+)");
			Assert.True(m.Success, text + " in " + screen);
			Func<int, int> n = i => int.Parse(m.Groups[i].Value);
			// Halving uses integer division, so odd sizes round down.
			return device.Do("touch " + (n(1) + n(3) / 2) + " " + (n(2) + n(4) / 2), "wait 1500", "screen");
		}

		/// <summary>
		/// Single throws unless exactly one photo in this test's store has that annotation.
		/// </summary>
		string Uid(string annotation) { return store.Photos.Single(p => p.Annotation == annotation).FileUID; }

		[Fact]
		public void PhotoListShowsTheContestsPhotosAndItsRules()
		{
			Contest("Cats", "Annie", "Benny");
			var device = Started("Gustav");
			try
			{
				string list = Touch(device, "\"Cats\"");
				Assert.StartsWith("PhotoListView", list);
				// Each uploaded photo shows as its thumbnail file, the file id plus _t.png, and
				// the two photos give the count 02.
				Assert.Contains(Uid("Annie's photo") + "_t.png", list);
				Assert.Contains(Uid("Benny's photo") + "_t.png", list);
				Assert.Contains("\"02\"", list);
				Assert.Contains("Only cats", device.Do("tap RULES", "screen"));
				string sorts = device.Do("tap PHOTOS", "touch 78 770", "screen");
				Assert.Contains("RECENTLY ADDED", sorts);
				Assert.Contains(Uid("Annie's photo"), device.Do("tap RECENTLY ADDED", "screen"));
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void UploadedPhotoGoesThroughTheMandatoryVoteIntoTheContest()
		{
			// Six members upload, so with Gustav's own photo the contest ends up with seven, shown
			// as 07 below.
			Contest("Dogs", "Annie", "Benny", "Cilla", "Danny", "Ellie", "Fanny");
			var device = Started("Gustav");
			try
			{
				Touch(device, "\"Dogs\"");
				string vote = device.Do("touch 240 760", "tap CHOOSE FROM YOUR GALLERY", "pick " + Pick, "wait 500",
					"type Enter photo title here. Rex", "touch 240 760", "wait 2000", "screen");
				// An upload first leads to the vote screen; only after Gustav votes does the list
				// show his photo, and the store then holds exactly one vote, his.
				Assert.StartsWith("VoteListView", vote);
				Assert.Contains("Pick the most beautiful photo to like (#1)", vote);
				string list = Touch(device, "vote_corner.png");
				Assert.StartsWith("PhotoListView", list);
				Assert.Contains(Uid("Rex"), list);
				Assert.Contains("\"07\"", list);
				Assert.Equal(store.Accounts.Single(a => a.DisplayName == "Gustav").ID, store.Votes.Single().AccountID);
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void CarouselMovesVotesCommentsReportsDeletesAndShares()
		{
			Contest("Birds", "Zelda", "Annie");
			// Annie logs in instead of signing up, because Contest already signed her up on this
			// server.
			var device = Started("Annie", false);
			try
			{
				Touch(device, "\"Birds\"");
				Assert.Contains("\"Zelda's photo\"", Touch(device, Uid("Zelda's photo")));
				Assert.Contains("\"100\" image=Images/likes_btn.png", device.Do("touch 418 705", "wait 1500", "screen"));
				device.Do("touch 42 705", "wait 1000");
				// The face in the new-comment row opens the member's own profile.
				Assert.Matches("^ProfileView(?s).*\"Annie\"", Touch(device, "Images/noprofile.png"));
				string comments = device.Do("back", "wait 1000", "type \"\" Lovely", "tap POST", "wait 1500", "screen");
				Assert.Contains("\"\"Lovely\"\"", comments);
				Assert.Contains("Do you wish to report", device.Do("touch 240 300 240 700", "wait 1000", "touch 61 603", "screen"));
				Assert.StartsWith("ShareActivity", device.Do("tap Yes", "wait 1500", "touch 401 769", "tap SHARE VIA TWITTER", "screen"));
				Assert.Contains("\"Annie's photo\"", device.Do("tap Send", "wait 1000", "touch 400 420 80 420", "wait 1000", "screen"));
				Assert.Contains("Delete the photo?", device.Do("touch 61 603", "screen"));
				string after = device.Do("tap Yes", "wait 1500", "screen");
				Assert.Contains("\"Zelda's photo\"", after);
				Assert.DoesNotContain("\"Annie's photo\"", after);

				// After Annie deletes her own photo only Zelda's is left, and the report, the vote
				// and the comment all stayed on it.
				renvaLorServer.Photo zeldas = store.Photos.Single();
				Assert.Equal("Zelda's photo", zeldas.Annotation);
				Assert.Equal(1, zeldas.Reports);
				Assert.Equal(zeldas.ID, store.Votes.Single().PhotoID);
				Assert.Equal("Lovely", store.Comments.Single().Text);
				// The Twitter share is counted on Annie's account.
				Assert.Equal(1, store.Accounts.Single(a => a.DisplayName == "Annie").ShareTwitter);
			}
			finally
			{
				device.Stop();
			}
		}

		// Once a contest's only photo is deleted, a swipe or a tap on the author area finds no photo and does nothing.
		[Fact]
		public void CarouselWithoutPhotosTakesSwipesAndTaps()
		{
			Contest("Mice", "Annie");
			var device = Started("Annie", false);
			try
			{
				Touch(device, "\"Mice\"");
				Touch(device, Uid("Annie's photo"));
				device.Do("touch 61 603", "tap Yes", "wait 1500");
				// Runs a swipe and a touch on the now empty carousel and joins every answer, which
				// must not contain Exception.
				Assert.DoesNotContain("Exception", string.Concat(new[] { "touch 400 420 80 420", "wait 1000", "touch 240 156", "wait 1000" }.Select(device.Run)));
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void PhotoViewShowsThePhotoAndTheLikesListItsLikers()
		{
			Contest("Owls", "Zelda");
			var device = Started("Gustav");
			try
			{
				Touch(device, "\"Owls\"");
				Touch(device, Uid("Zelda's photo"));
				// The first touch likes the photo and the second, at the same place, opens the
				// list of likers.
				string likes = device.Do("touch 418 705", "wait 1500", "touch 418 705", "wait 1500", "screen");
				Assert.StartsWith("LikesListView", likes);
				Assert.Contains("\"Gustav   less than minute ago\"", likes);
				string photo = device.Do("back", "touch 240 420", "wait 1000", "screen");
				Assert.StartsWith("PhotoView", photo);
				// The photo view shows the _t5.png file of the photo.
				Assert.Contains(Uid("Zelda's photo") + "_t5.png", photo);
				Assert.Contains("\"By  Zelda\"", photo);
				Assert.Contains("\"#1   100   0\"", photo);
			}
			finally
			{
				device.Stop();
			}
		}
	}
}
