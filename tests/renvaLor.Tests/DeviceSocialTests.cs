/*
 * Drives the app on a simulated device with text commands (tap, type, touch, wait, screen) and
 * checks the text dump of each screen, while members, follows and contests are set up directly
 * through BLService beforehand. xUnit builds a new instance for each test, so the constructor
 * wipes the app's data folder before every test. Member signs up a new account and leaves it in
 * BLService.login, so the order of Member calls decides whose login Resumed starts the app with.
 * Each test stops its device in finally, so the next test starts a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Android.Hosting;
using renvaLor;
using renvaLor.Controllers;
using Xunit;

namespace renvaLor.Tests
{
	// Profiles, feed, search, settings, ranking, push messages and links on the device.
	// Other members and their data are made through BLService before the app starts; the last member made is the one the app resumes.
	public class DeviceSocialTests
	{
		// A valid 2x2 PNG.
		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAFUlEQVR42mM4wWB0IsWIAYhPnDACACTGBXmkudD1AAAAAElFTkSuQmCC");
		static readonly string Pick = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "social.png");

		public DeviceSocialTests()
		{
			// The static constructor must run before the instance is built; RunClassConstructor
			// runs it at most once, so repeating this for each test is harmless.
			RuntimeHelpers.RunClassConstructor(typeof(ServerJobsTests).TypeHandle);
			new ServerJobsTests();
			string data = OnDevice.Data();
			// Data throws unless the home folder is the tests' own, so Clear only ever deletes
			// that folder; it is then recreated empty for the app.
			OnDevice.Clear(data);
			Directory.CreateDirectory(data);
			// Upload and the profile-image picker both read this file, so it must exist before any
			// test body runs.
			File.WriteAllBytes(Pick, Png);
		}

		static LoginData Member(string name)
		{
			bool deleted;
			Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase(name.ToLower() + "@example.org", "secret12", "createnewaccount:" + name, "", "", out deleted));
			return BLService.login;
		}

		/// <summary>
		/// Appends the first six hex digits of a new GUID, so names from different tests and runs
		/// do not collide on the shared server.
		/// </summary>
		static string Unique(string name) { return name + Guid.NewGuid().ToString("N").Substring(0, 6); }

		// A contest of the member signed in last, with a photo of theirs.
		static int ContestWithPhoto(string name, bool isPublic = true)
		{
			// Starts a minute in the past so the contest is already running, and ends seven days
			// later.
			Assert.Equal("", BLService.CreateContest(name, DateTime.Now.AddMinutes(-1), DateTime.Now.AddDays(7), "About " + name, isPublic, false));
			int contest = BLService.GetLastCreatedContest();
			var upload = new PhotoUploadController();
			// Load takes the same string parameters a navigation would pass, with the contest id
			// as text.
			upload.Load(new Dictionary<string, string> { { "MainMenu", "all" }, { "Contest", "" + contest }, { "Media", "0" }, { "ListType", "0" } });
			upload.Model.Filename = Pick;
			upload.Model.Annotation = "Seen at " + name;
			Assert.Equal("", upload.Upload());
			return contest;
		}

		// The app started with the stored login of the member made last (terms accepted), on the contest list.
		static Device Resumed()
		{
			Assert.Equal("", BLService.SendAcceptEULA());
			var device = OnDevice.Start(false);
			// Polls at most 20 times, about 5 s, and does not fail by itself; a later assertion
			// fails if the contest list never appeared.
			for (int i = 0; i < 20 && !device.Do("wait 250", "screen").StartsWith("ContestListView"); i++) { }
			return device;
		}

		// Touches the middle of the first view the screen lists with the text (or of the first one after it that matches then),
		// as a finger does (whatever lies on top there).
		static string Touch(Device device, string text, string then = "")
		{
			string screen = device.Do("screen");
			// Without then, the match stays on one line because '.' skips newlines; groups 1 to 4
			// are left, top, width and height of the first bounds after the text.
			var m = Regex.Match(screen, Regex.Escape(text) + then + ".*? @(-?\\d+),(-?\\d+) (\\d+)x(\\d+)");
			Assert.True(m.Success, text + " in " + screen);
			Func<int, int> n = i => int.Parse(m.Groups[i].Value);
			// Touches the centre, e.g. "@10,20 100x40" gives "touch 60 40".
			return device.Do("touch " + (n(1) + n(3) / 2) + " " + (n(2) + n(4) / 2), "wait 1500", "screen");
		}

		static string Search(Device device, string text)
		{
			// Opens the menu, types into the field labelled "Search...", and submits with the
			// search key.
			return device.Do("tap navbar_menu", "type Search... " + text, "key search", "wait 1500", "screen");
		}

		[Fact]
		public void ProfileFollowsUnfollowsAndIsEdited()
		{
			string bob = Unique("Bob"), name = Unique("Cara");
			Member(bob);
			Member(Unique("Carol"));
			// Saving a profile asks for the member's region (Harju on the server stand-in).
			Assert.Equal("", BLService.SaveSettings(11, true, true));
			var device = Resumed();
			try
			{
				Search(device, bob);
				string profile = Touch(device, "TextView \"" + bob);
				Assert.StartsWith("ProfileView", profile);
				Assert.Contains("\"0 FOLLOWERS\"", profile);
				// Following Bob from his profile raises his count from 0 to 1 and turns the button
				// into UNFOLLOW; unfollowing turns it back.
				profile = device.Do("tap FRIEND", "wait 1500", "screen");
				Assert.Contains("\"UNFOLLOW\"", profile);
				Assert.Contains("\"1 FOLLOWERS\"", profile);
				Assert.Contains("\"FRIEND\"", device.Do("tap UNFOLLOW", "wait 1500", "screen"));

				// Two backs leave Bob's profile and the search results; the profile edited is that
				// of the member signed in, the one made last.
				device.Do("back", "back", "tap navbar_menu", "tap My Profile", "wait 1500", "tap edit_navbtn", "type Name " + name, "tap Change profile image", "pick " + Pick);
				profile = device.Do("tap SAVE", "wait 2000", "screen");
				Assert.StartsWith("ProfileView", profile);
				Assert.Contains("\"" + name + "\"", profile);
				// The uploaded image's path holds the signed-in member's account id followed by an
				// underscore.
				Assert.Matches("ImageView image=.*/images/profiles/" + BLService.login.AccountID + "_", profile);
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void FeedShowsFriendsPhotosAndFollowingListsThem()
		{
			LoginData bob = Member(Unique("Bob"));
			int contest = ContestWithPhoto(Unique("Quay"));
			LoginData me = Member(Unique("Carol"));
			// After this call Bob shows up in Carol's FOLLOWING list and not among her followers,
			// so her own feed shows his photos.
			Assert.Equal("", BLService.SendFollow(bob.AccountID, me.AccountID, bob.AccountID, true));
			var device = Resumed();
			try
			{
				string feed = device.Do("tap navbar_menu", "tap Activity Feed", "wait 1500", "screen");
				Assert.StartsWith("FeedListView", feed);
				Assert.Contains(bob.DisplayName, feed);
				// Until waits up to about 6 s for the contest photo, which may load after the rest
				// of the feed.
				Assert.Matches("Button image=.*/images/" + contest + "_", device.Until("/images/" + contest + "_"));

				device.Do("back", "tap My Profile", "wait 1500");
				// Carol has no followers, so her count reads 0.
				string follows = Touch(device, "0 FOLLOWERS");
				Assert.StartsWith("FollowersView", follows);
				Assert.DoesNotContain(bob.DisplayName, follows);
				Assert.Contains(bob.DisplayName, device.Do("tap FOLLOWING", "wait 1000", "screen"));
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void SearchFindsMembersAndContestsAndOpensThem()
		{
			// The name's Base64 holds a '/'.
			string name = Unique("Zoë");
			Member(name);
			ContestWithPhoto(name + " pier");
			Member(Unique("Carol"));
			var device = Resumed();
			try
			{
				string found = Search(device, name);
				Assert.StartsWith("SearchView", found);
				Assert.Contains("TextView \"" + name + "\"", found);
				Assert.Contains("TextView \"Seen at " + name + " pier\"", found);
				Assert.Contains("(4 rows)", found);
				string list = Touch(device, "TextView \"" + name + " pier\"");
				Assert.StartsWith("PhotoListView", list);
				Assert.Contains(name.ToUpper() + " PIER", list);
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void SettingsNotificationsAndPasswordReachTheServer()
		{
			LoginData me = Member(Unique("Carol"));
			var device = Resumed();
			try
			{
				device.Do("tap navbar_menu", "tap Settings", "wait 1000", "tap Country:  <not selected>", "tap Estonia", "tap Nearest city:  <not selected>", "tap Harju");
				string settings = device.Do("tap Public profile!", "screen");
				Assert.Contains("\"Nearest city:  Harju\"", settings);
				// "[ ]" shows the box unchecked after the tap, which the final check reads back as
				// IsPublic 0.
				Assert.Contains("\"Public profile!\" [ ]", settings);
				Assert.StartsWith("ContestListView", device.Do("tap SAVE", "wait 1500", "screen"));

				// Two taps leave the first checkbox as it was, so the saved flags differ from the
				// default only through other settings.
				device.Do("tap Settings", "wait 1000", "tap Notification settings", "wait 500", "tap checkbox1", "tap checkbox1");
				settings = device.Do("tap SAVE", "wait 1500", "screen");
				Assert.StartsWith("SettingsView", settings);
				Assert.Contains("\"Country:  Estonia\"", settings);
				Assert.Contains("\"Nearest city:  Harju\"", settings);
				Assert.StartsWith("ContestListView", device.Do("tap SAVE", "wait 1500", "screen"));

				device.Do("tap My Profile", "wait 1500", "tap edit_navbtn", "tap Change password");
				Assert.Contains("Password change link was sent to e-mail!", device.Do("tap SEND", "wait 1500", "screen"));
			}
			finally
			{
				device.Stop();
			}
			bool deleted;
			// Signing in again without the prefix reloads the login from the server, so the checks
			// below see what was saved there, not what the device holds.
			Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase(me.Email, "secret12", "", "", "", out deleted));
			Assert.Equal("Harju", BLService.login.LocationName);
			Assert.NotEqual(0, BLService.login.RegionID);
			Assert.Equal(0, BLService.login.IsPublic);
			// 63 less 1 and less 2 is 60.
			Assert.Equal(63 - 1 - 2, BLService.login.NotificationFlags);
		}

		[Fact]
		public void RankingShowsTheWorldAndFriendsTops()
		{
			LoginData bob = Member(Unique("Bob"));
			LoginData me = Member(Unique("Carol"));
			Assert.Equal("", BLService.SendFollow(bob.AccountID, me.AccountID, bob.AccountID, true));
			var device = Resumed();
			try
			{
				string ranking = device.Do("tap navbar_menu", "tap Rankings", "wait 1500", "screen");
				Assert.StartsWith("RankingView", ranking);
				Assert.Contains("\"WORLD TOP\"", ranking);
				// Two taps to the right move from WORLD TOP to FRIENDS TOP.
				ranking = device.Do("tap rankingarrow_right", "tap rankingarrow_right", "screen");
				Assert.Contains("\"FRIENDS TOP\"", ranking);
				Assert.Contains(". " + bob.DisplayName + "\"", ranking);
				Assert.Contains(". " + me.DisplayName + "\"", ranking);
				// The extra pattern lets the match cross lines to the first Button after Bob's
				// ranking entry; touching it opens a screen naming Bob.
				Assert.Contains("\"" + bob.DisplayName + "\"", Touch(device, ". " + bob.DisplayName, "[\\s\\S]*?Button"));
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void PushMessageNotifiesAndOpensWhatItNames()
		{
			LoginData bob = Member(Unique("Bob"));
			Member(Unique("Carol"));
			var device = Resumed();
			try
			{
				// Two backs close the app, so the push message below arrives while it is not
				// running.
				Assert.Contains("the app is closed", device.Do("back", "back", "screen"));
				// The ext value names Bob's account, which the tapped notification opens as his
				// profile.
				string screen = device.Do("broadcast com.google.android.c2dm.intent.RECEIVE message=Bob_follows_you ext=a:" + bob.AccountID, "screen");
				Assert.Contains("notification: Camorka - Bob_follows_you", screen);
				screen = device.Do("tap Bob_follows_you", "wait 2500", "screen");
				Assert.StartsWith("ProfileView", screen);
				Assert.Contains("\"" + bob.DisplayName + "\"", screen);
				// Opening the notification removes it from the screen.
				Assert.DoesNotContain("notification:", screen);
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void LinkOpensTheContestItNames()
		{
			string name = Unique("Secret");
			Member(Unique("Bob"));
			// The contest is not public, so it is not listed for Carol and only the link reaches
			// it.
			int contest = ContestWithPhoto(name, false);
			string link = BLService.GetCryptedLink(contest, 0, true);
			Assert.StartsWith("camorka://", link);
			Member(Unique("Carol"));
			var device = Resumed();
			try
			{
				Assert.DoesNotContain(name, device.Do("screen"));
				// The link is opened with the app closed, so it must start the app and navigate to
				// the contest itself.
				string screen = device.Do("back", "back", "open " + link, "wait 3000", "screen");
				Assert.StartsWith("PhotoListView", screen);
				Assert.Contains(name.ToUpper(), screen);
			}
			finally
			{
				device.Stop();
			}
		}
	}
}
