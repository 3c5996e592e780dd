/*
 * Drives the app on the device through sign-up, log-in, Facebook sign-in, the contest lists and a
 * new contest with its invites, then checks what the Store of the server ServerJobsTests starts
 * holds afterwards. Test data is made directly on that Store: Ask sends a request code with its
 * fields, Member creates an account with accepted terms, and Contest creates a contest with times
 * counted from now. Every access to the Store here, reads included, is made under a lock on it;
 * keep that lock around any new access. Names get a random suffix, so tests sharing the server
 * never collide.
 */
using System;
using System.Linq;
using renvaLorServer;
using Xunit;

namespace renvaLor.Tests
{
	// On the device: sign-up, log-in, Facebook sign-in, the contest lists, a new contest and its invites.
	public class DeviceAccountTests
	{
		/// <summary>
		/// This is the server that ServerJobsTests' static initializer starts, and OnDevice.Start
		/// runs that initializer, so each test calls OnDevice.Start before it first touches the
		/// Store.
		/// </summary>
		static Store Store { get { return ServerJobsTests.Server.Store; } }
		/// <summary>
		/// Appends six hex characters of a new GUID, for example Tom3f9a0c, so display names and
		/// e-mails stay unique on the shared server.
		/// </summary>
		static string Unique(string name) { return name + Guid.NewGuid().ToString("N").Substring(0, 6); }

		/// <summary>
		/// Joins the fields with \x01 into one string, always asks in English with null for the
		/// last two arguments, and returns the Store's reply unchanged.
		/// </summary>
		static string Ask(string code, int account, params string[] fields)
		{
			lock (Store) return Store.Handle(code, "en", account, string.Join("\x01", fields), null, null);
		}

		// A member with password "pw" who has accepted the terms.
		static int Member(string name)
		{
			// The third field, createnewaccount: plus the name, makes this a sign-up; the e-mail
			// is the lowercased name, matching what the device tests type.
			Ask("init", 0, name.ToLower() + "@example.org", "pw", "createnewaccount:" + name);
			int id;
			// Single throws unless exactly one account has the name, which the Unique suffix
			// ensures.
			lock (Store) id = Store.Accounts.Single(a => a.DisplayName == name).ID;
			Ask("accepteula", id);
			return id;
		}

		static void Contest(int owner, string name, int startMinutes, int endMinutes)
		{
			// Times are UTC, formatted as yyyy-MM-dd HH:mm:ss; a negative minute count places a
			// time in the past, so -1 gives a contest that has already started.
			Func<int, string> at = m => DateTime.UtcNow.AddMinutes(m).ToString("yyyy-MM-dd HH:mm:ss");
			// The reply must begin with the \x01 separator for the test to go on.
			Assert.StartsWith("\x01", Ask("createcontest", owner, name, at(startMinutes), at(endMinutes), "", "1"));
		}

		[Fact]
		public void SignUpNeedsAFreeNameAndTheAcceptedTermsLeadToTheContestList()
		{
			var device = OnDevice.Start();
			try
			{
				string taken = Unique("Tom"), name = Unique("Sue"), email = name.ToLower() + "@example.org";
				Member(taken);
				device.Do("screen", "tap SIGN UP", "type Login e-mail: " + email, "type Password: secret1");
				// The empty name is refused first, before any taken-name check; each error dialog
				// is closed with OK before the next try.
				Assert.Contains("Name is a bit too short!", device.Do("tap SIGN UP", "screen"));
				// The wait lets the server's answer arrive before the screen is read.
				Assert.Contains("This name is already taken", device.Do("tap OK", "type Your name: " + taken, "tap SIGN UP", "wait 1500", "screen"));
				Assert.StartsWith("TermsOfServiceView", device.Do("tap OK", "type Your name: " + name, "tap SIGN UP", "wait 1500", "screen"));
				Assert.StartsWith("ContestListView", device.Do("tap Accept", "wait 1500", "screen"));
				// Sign-up on the device stored the typed e-mail and name, and Accept set
				// AcceptedEULA.
				lock (Store) Assert.NotNull(Store.Accounts.Single(a => a.Email == email && a.DisplayName == name).AcceptedEULA);
			}
			finally { device.Stop(); }
		}

		[Fact]
		public void LogInRefusesAWrongPasswordAndASecondStartResumesTheLogin()
		{
			var device = OnDevice.Start();
			try
			{
				string name = Unique("Len");
				Member(name);
				device.Do("screen", "tap LOG IN", "type Login e-mail: " + name.ToLower() + "@example.org", "type Password: wrong");
				Assert.Contains("Wrong e-mail or password", device.Do("tap LOG IN", "wait 1500", "screen"));
				Assert.StartsWith("ContestListView", device.Do("tap OK", "type Password: pw", "tap LOG IN", "wait 1500", "screen"));
				device.Stop();
				// With fresh: false the data folder is kept, so the stored login takes the app
				// past the splash to the contest list without typing anything.
				device = OnDevice.Start(fresh: false);
				Assert.StartsWith("ContestListView", device.Do("screen", "wait 1500", "screen"));
			}
			finally { device.Stop(); }
		}

		[Fact]
		public void FacebookSignInMakesTheMemberOfThatAccount()
		{
			var device = OnDevice.Start();
			try
			{
				string fb = Unique("Fay");
				// A new Facebook account id makes an account whose display name is that id, and it
				// must accept the terms first.
				Assert.StartsWith("TermsOfServiceView", device.Do("screen", "tap Sign in with Facebook", "type Facebook account " + fb, "tap Log in", "wait 1500", "screen"));
				lock (Store) Assert.Equal(fb, Store.Accounts.Single(a => a.FacebookID == fb).DisplayName);
			}
			finally { device.Stop(); }
		}

		[Fact]
		public void ContestListShowsLocalsGlobalsAndComingSortedByTheirEnd()
		{
			var device = OnDevice.Start();
			try
			{
				string me = Unique("Lou"), lake = Unique("Lake"), world = Unique("World"), soon = Unique("Soon");
				int local = Member(me), other = Member(Unique("Gus"));
				Ask("savesettings", local, "11", "0", "1");
				// Lake ends 11 minutes from now and World 10, both already started; Soon starts a
				// day from now, so it belongs only in the coming list.
				Contest(local, lake, -1, 11);
				Contest(other, world, -1, 10);
				Contest(other, soon, 1440, 1500);
				device.Do("screen", "tap LOG IN", "type Login e-mail: " + me.ToLower() + "@example.org", "type Password: pw", "tap LOG IN", "wait 1500");
				string all = device.Do("tap FEATURED", "tap ENDING", "screen");
				// InRange from 0 to Lake's index requires World to be on the screen and before
				// Lake, since it ends a minute earlier.
				Assert.InRange(all.IndexOf(world), 0, all.IndexOf(lake));
				string locals = device.Do("tap ALL", "tap LOCAL", "screen");
				// Lake is this member's contest, World another member's, and the local and global
				// lists must split them.
				Assert.Contains(lake, locals);
				Assert.DoesNotContain(world, locals);
				string globals = device.Do("tap LOCAL", "tap GLOBAL", "screen");
				Assert.Contains(world, globals);
				Assert.DoesNotContain(lake, globals);
				Assert.Contains(soon, device.Do("tap ACTIVE", "tap COMING", "screen"));
			}
			finally { device.Stop(); }
		}

		[Fact]
		public void NewContestShowsInTheListAndItsFacebookInvitesReachTheServer()
		{
			var device = OnDevice.Start();
			try
			{
				string fb = Unique("Ivy"), name = Unique("Party");
				string form = device.Do("screen", "tap Sign in with Facebook", "type Facebook account " + fb, "tap Log in", "wait 1500", "tap Accept", "wait 1500", "tap create_navbtn", "screen");
				Assert.Contains("EditText hint=\"<name your contest>\"", form);
				// The end time typed here is local time, three minutes ahead.
				Assert.Contains("Invite your Facebook friends to contest?", device.Do("type <name your contest> " + name,
					"type End " + DateTime.Now.AddMinutes(3).ToString("yyyy-MM-dd HH:mm"), "tap Public", "tap SAVE", "wait 1500", "screen"));
				Assert.StartsWith("InviteView", device.Do("tap Yes", "wait 1500", "screen"));
				Assert.StartsWith("ContestListView", device.Do("tap Search friends from Facebook", "type Facebook friends Eve, Finn", "tap Send", "wait 1500", "screen"));
				Assert.Contains(name, device.Do("tap FEATURED", "tap ENDING", "screen"));
				lock (Store)
				{
					// The invited friends are stored on the inviter's account as one comma-joined
					// list, and the contest is recorded with IsPublic 0 even though Public was
					// tapped.
					Assert.Equal("Eve,Finn", Store.Accounts.Single(a => a.FacebookID == fb).InvitedFB);
					Assert.Equal(0, Store.Contests.Single(c => c.Name == name).IsPublic);
				}
			}
			finally { device.Stop(); }
		}
	}
}
