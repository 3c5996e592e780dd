using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.Hosting;
using MeltaTor.Controllers;
using MeltaTor.Droid;
using Xunit;

namespace MeltaTor.Tests
{
	// Challenges, rankings, invites and fuzzlines:// links on the device, against the in-process server stand-in.
	public class DeviceChallengeTests : IDisposable
	{
		public void Dispose()
		{
			BLService.ClearLogin();
		}

		// The screen, without the views' places, once it shows what is awaited (server calls run on the app's threads).
		static string Until(Device device, string shown)
		{
			string screen;
			for (int i = 0; !(screen = Regex.Replace(device.Run("screen"), @" @-?\d+,-?\d+ \d+x\d+|\r", "")).Contains(shown) && i < 15; i++) device.Run("wait 200");
			return screen;
		}

		static Device StartLoggedIn()
		{
			Device device = DeviceTests.Start();
			Until(device, "Button \"RANKINGS\"");
			return device;
		}

		static int NewChallenge(int score)
		{
			var game = new GameController();
			game.Load(new Dictionary<string, string> { { "challengeID", "0" } });
			game.StartNew();
			game.Model.Score = score;
			return game.SaveAsNewChallenge();
		}

		// Ann's finished game becomes a challenge, she invites the players of her last challenge (Bob), Bob plays it
		// with its seed from the challenges list and finishes it, and the detail shows both scores.
		[Fact]
		public void ChallengeFromAFinishedGameIsInvitedPlayedWithItsSeedAndScored()
		{
			LoginData bob = ServerJobsTests.SignUp("Bob");
			int earlier = NewChallenge(10);
			ServerJobsTests.SignUp("Ann");
			Assert.Equal("", BLService.SaveFinishedGame(1, 50, 5, 5, 0, 0, false, 0, earlier));
			Device device = StartLoggedIn();
			try
			{
				Helper.SaveSettings("LastGame", new GameState { GameSeed = 4242, Score = 500, Moves = 40, GameOver = true }.Serialize());
				device.Run("tap START NEW GAME");
				Until(device, "CHALLENGE FRIENDS WITH THIS GAME");
				device.Run("tap CHALLENGE FRIENDS WITH THIS GAME");
				Assert.Contains("TextView \"Score: 500  Moves: 40\"", Until(device, "INVITE MORE"));
				device.Run("tap INVITE MORE");
				device.Run("tap INVITE");
				string detail = Until(device, "\"BOB\"");
				Assert.Contains("TextView \"BOB\"\n        TextView \"INVITED\"", detail);
			}
			finally
			{
				device.Stop();
			}

			BLService.ClearLogin();
			Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase(bob.Email, "secret", "", "", ""));
			device = StartLoggedIn();
			try
			{
				device.Run("tap CHALLENGES");
				Until(device, "\"ANN\"");
				device.Run("tap PLAY");
				Assert.Contains("TextView \"Ann  500\"", Until(device, "THIS IS A CHALLENGE GAME"));
				device.Run("back");
				device.Run("back");
				// The left game was saved with the challenge's seed; it ends (board full) when resumed.
				var game = new GameState();
				game.Deserialize(Helper.ReadSetting("LastGame"));
				Assert.Equal(4242, game.GameSeed);
				game.Score = 700;
				game.GameOver = true;
				Helper.SaveSettings("LastGame", game.Serialize());
				device.Run("tap START NEW GAME");
				Until(device, "RETURN TO MAIN MENU");
				device.Run("tap RETURN TO MAIN MENU");
				Until(device, "Button \"CHALLENGES\"");
				device.Run("tap CHALLENGES");
				Until(device, "\"ANN\"");
				device.Run("tap VIEW");
				string scores = Until(device, "Score: 700");
				Assert.Contains("TextView \"current leader\"\n      TextView \"BOB\"\n      TextView \"700\"", scores);
				Assert.Contains("TextView \"ANN\"\n        TextView \"Score: 500\"", scores);
				// PLAY there, with an unfinished game saved, asks first: "Yes" drops it and starts the challenge.
				Helper.SaveSettings("LastGame", new GameState { GameSeed = 1, Score = 20 }.Serialize());
				device.Run("tap PLAY");
				Until(device, "Continue?");
				device.Run("tap Yes");
				Assert.Contains("TextView \"Bob  700\"", Until(device, "THIS IS A CHALLENGE GAME"));
			}
			finally
			{
				device.Stop();
			}
		}

		// The world list has every player with a score; the region page only those of the player's region.
		[Fact]
		public void RankingsShowTheWorldAndTheRegion()
		{
			ServerJobsTests.SignUp("Walt");
			Assert.Equal("", BLService.SaveFinishedGame(0, 96000, 10, 10, 0, 0, false, 1, 0));
			ServerJobsTests.SignUp("Rita");
			Assert.Equal("", BLService.SaveSettings(5, false, true));
			Assert.Equal("", BLService.SaveFinishedGame(0, 95000, 10, 10, 0, 0, false, 1, 0));
			Device device = StartLoggedIn();
			try
			{
				device.Run("tap RANKINGS");
				string world = Until(device, "Rita\"");
				Assert.Contains("TextView \"WORLD TOP\"", world);
				Assert.True(world.IndexOf("Walt\"") < world.IndexOf("Rita\""));
				Assert.Contains("TextView \"95000\"", world);
				device.Run("touch 440 80");
				string region = Until(device, "Riga TOP");
				Assert.Contains("Rita\"", region);
				Assert.DoesNotContain("Walt\"", region);
			}
			finally
			{
				device.Stop();
			}
		}

		static List<string> OnServer(string field)
		{
			var accounts = (IEnumerable)typeof(MeltaTorServer.Server).GetField("accounts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			object me = accounts.Cast<object>().Single(a => (int)a.GetType().GetField("ID").GetValue(a) == BLService.login.AccountID);
			return (List<string>)me.GetType().GetField(field).GetValue(me);
		}

		// A Facebook player sends app requests to the friends picked in the Facebook dialog (after cancelling it once),
		// then invites by e-mail.
		[Fact]
		public void FriendsAreInvitedThroughFacebookAndByEmail()
		{
			BLService.ClearLogin();
			Device device = DeviceTests.Start();
			try
			{
				DeviceAccountTests.FacebookSignIn(device, "fay" + Guid.NewGuid().ToString("N"));
				Until(device, "Button \"INVITE FRIENDS\"");
				device.Run("tap INVITE FRIENDS");
				Until(device, "Search friends from Facebook");
				device.Run("tap Search friends from Facebook");
				Until(device, "Facebook friends");
				device.Run("tap Cancel");
				Assert.Contains("Request cancelled", Until(device, "Request cancelled"));
				device.Run("tap Search friends from Facebook");
				Until(device, "Facebook friends");
				device.Run("type Facebook friends gus,hal");
				Assert.Contains("Come to play FuzzLines!", Until(device, "Come to play FuzzLines!"));
				device.Run("tap Send");
				Until(device, "Button \"INVITE FRIENDS\"");
				Assert.Equal(new[] { "gus", "hal" }, OnServer("InvitedFB"));

				device.Run("tap INVITE FRIENDS");
				Until(device, "EMAIL");
				device.Run("tap EMAIL");
				device.Run("type \"\" pal@example.org");
				device.Run("tap SEND INVITE");
				Assert.Contains("Email was sent!", Until(device, "Email was sent!"));
				Assert.Equal(new[] { "pal@example.org" }, OnServer("InvitedEmails"));
			}
			finally
			{
				device.Stop();
			}
		}

		// fuzzlines://c:N opens challenge N, and the server adds the player who opened it.
		[Fact]
		public void LinkOpensTheChallengeItNames()
		{
			ServerJobsTests.SignUp("Ann");
			int id = NewChallenge(300);
			ServerJobsTests.SignUp("Lou");
			Device device = StartLoggedIn();
			try
			{
				device.Run("open fuzzlines://c:" + id);
				string detail = Until(device, "TextView \"ME\"");
				Assert.StartsWith("ChallengeDetailView", detail);
				Assert.Contains("TextView \"challenger\"\n      TextView \"ANN\"", detail);
				Assert.Contains("TextView \"ME\"\n        TextView \"INVITED\"", detail);
			}
			finally
			{
				device.Stop();
			}
		}
	}
}
