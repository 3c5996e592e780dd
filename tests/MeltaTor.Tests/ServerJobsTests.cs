/*
 * Starts MeltaTorServer.Server once on a free loopback port and points MELTATOR_SERVER at it, then
 * runs BLService and the controllers' server jobs against it. SignUp makes a fresh account with an
 * e-mail unique to each call and leaves it as BLService.login, so every test begins as a new
 * player. BLService.login is static and shared, so tests run one at a time and Dispose logs out
 * afterwards. Most checks re-login with empty credentials, which reloads the stored login, to show
 * that the server kept a change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using MeltaTor;
using MeltaTor.Controllers;
using Xunit;

// BLService.login is shared by every test, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeltaTor.Tests
{
	// The jobs that talk to the server, through BLService and the controllers, against the game server
	// stand-in (stubs/MeltaTorServer) started here on a free loopback port.
	public class ServerJobsTests : IDisposable
	{
		/// <summary>
		/// Kept only to hold the started server; it is never stopped, so it serves every test in
		/// the process.
		/// </summary>
		static readonly HttpListener server;

		/// <summary>
		/// DeviceTests.Start forces this constructor to run, so the device tests share this same
		/// server.
		/// </summary>
		static ServerJobsTests()
		{
			// Binding port 0 lets the OS choose a free port, which is read and released for the
			// server to take.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string url = "http://127.0.0.1:" + port + "/";
			server = MeltaTorServer.Server.Start(url);
			Environment.SetEnvironmentVariable("MELTATOR_SERVER", url);
			// The Personal folder is created because it may not exist on a fresh test machine.
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
		}

		// The game tests play as guests.
		public void Dispose()
		{
			BLService.ClearLogin();
		}

		internal static LoginData SignUp(string name)
		{
			BLService.ClearLogin();
			// The Guid keeps e-mails distinct, so repeated SignUp("Ann") calls across tests make
			// separate accounts.
			string email = name + Guid.NewGuid().ToString("N") + "@example.org";
			// The createnewaccount prefix with the name in the third argument asks for a new
			// account; the name becomes DisplayName.
			Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase(email, "secret", "createnewaccount:" + name, "", ""));
			// The terms are accepted, as on the terms screen.
			Assert.Equal("", BLService.SendAcceptEULA());
			// The acceptance is also recorded on the local login, as the terms screen does.
			BLService.login.AcceptedEULA = DateTime.Now;
			return BLService.login;
		}

		static GameController FinishedGame(int score, int challengeID = 0)
		{
			var game = new GameController();
			// Loading with a non-zero challengeID loads that challenge, whose seed, top score and
			// leader the new game takes.
			game.Load(new Dictionary<string, string> { { "challengeID", challengeID.ToString() } });
			game.StartNew();
			game.Model.Score = score;
			return game;
		}

		[Fact]
		public void SignUpCreatesTheAccountAndStoresTheLogin()
		{
			LoginData login = SignUp("Ann");
			Assert.Equal("Ann", login.DisplayName);
			Assert.Equal(login.AccountID, DbHelper.GetStoredLogin().AccountID);
			Assert.True(login.Tools1 > 0);
		}

		[Fact]
		public void LogInRefusesAWrongPassword()
		{
			LoginData ann = SignUp("Ann");
			BLService.ClearLogin();
			Assert.Equal("Wrong e-mail or password", BLService.ValidateConnectionAndSetupDatabase(ann.Email, "guess", "", "", ""));
			Assert.Null(BLService.login);

			Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase(ann.Email, "secret", "", "", ""));
			Assert.Equal(ann.AccountID, BLService.login.AccountID);
		}

		[Fact]
		public void GuestHasNoLogin()
		{
			BLService.ClearLogin();
			// Empty credentials with nothing stored log in as a guest, leaving no login.
			Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase("", "", "", "", ""));
			var menu = new MenusController();
			menu.Load(new Dictionary<string, string>());
			Assert.Null(menu.Model.login);
		}

		[Fact]
		public void FinishedGameSavesTheHighScore()
		{
			LoginData login = SignUp("Ann");
			FinishedGame(1234).SaveFinishedGame();
			Assert.Equal(1234, BLService.login.HighScore);

			// The server keeps it: an auto-login brings it back.
			Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase("", "", "", "", ""));
			Assert.Equal(1234, BLService.login.HighScore);
		}

		[Fact]
		public void RankingListsPlayersByScore()
		{
			LoginData bob = SignUp("Bob");
			FinishedGame(20000).SaveFinishedGame();
			LoginData ann = SignUp("Ann");
			FinishedGame(20001).SaveFinishedGame();

			var ranking = new RankingController();
			ranking.Load(null);
			ranking.Rebuild(true);
			// Ann's 20001 is one above Bob's 20000, so she must sit exactly one place ahead of him
			// in the global list.
			int annAt = ranking.Model.GetPosByID(RankingListType.global, ann.AccountID);
			Assert.True(annAt >= 0);
			Assert.Equal(annAt + 1, ranking.Model.GetPosByID(RankingListType.global, bob.AccountID));
		}

		[Fact]
		public void NewChallengeLoadsWithItsSeed()
		{
			SignUp("Ann");
			GameController game = FinishedGame(300);
			int id = game.SaveAsNewChallenge();
			Assert.True(id > 0);

			SignUp("Bob");
			GameController challenge = FinishedGame(0, id);
			Assert.Equal(game.Model.GameSeed, challenge.Model.GameSeed);
			Assert.Equal(300, challenge.Model.ChallengeTopScore);
			Assert.Equal("Ann", challenge.ChallengeLeaderName);
		}

		[Fact]
		public void ChallengeInvitesAddPlayers()
		{
			LoginData bob = SignUp("Bob");
			SignUp("Ann");
			int id = FinishedGame(300).SaveAsNewChallenge();

			// Afterwards the detail lists Ann first and more than one invite, so at least one
			// other player was added.
			Assert.Equal("", BLService.SendChallengeInvites(id, "", false, false, false, false, true));
			var detail = new ChallengeDetailController();
			detail.Load(new Dictionary<string, string> { { "challengeID", id.ToString() }, { "invite", "0" } });
			detail.Rebuild(true);
			Assert.Equal(id, detail.Model.challenges.Single().ID);
			Assert.True(detail.Model.invites.Count > 1);
			Assert.Equal("Ann", detail.Model.invites[0].DisplayName);
		}

		[Fact]
		public void SettingsSaveTheRegion()
		{
			// Regions load with nobody signed in too.
			BLService.ClearLogin();
			Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase("", "", "", "", ""));
			Assert.Equal("", BLService.UpdateRegion(1, "59.44|24.75"));
			SignUp("Ann");
			var settings = new SettingsController();
			settings.Load(null);
			int country = settings.LoadCountries().First(c => c.text == "Estonia").id;
			// The country is saved before its regions are read; the last region of Estonia is then
			// chosen.
			Assert.Equal("", BLService.UpdateRegion(country, ""));
			BLService.StringWithID region = settings.LoadRegions(country).Last();

			// With these flags IsPublic becomes 0, and the re-login that follows shows that the
			// server kept RegionID.
			Assert.Equal("", BLService.SaveSettings(region.id, true, false));
			Assert.Equal(0, BLService.login.IsPublic);
			Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase("", "", "", "", ""));
			Assert.Equal(region.id, BLService.login.RegionID);
			Assert.Equal(region.text, new RankingController().GetRegionName());
		}

		[Fact]
		public void InvitedEmailIsListed()
		{
			SignUp("Ann");
			Assert.Equal("", BLService.SaveInviteEmail("friend@example.org"));
			var invites = new InviteController();
			invites.Load(null);
			invites.Rebuild(true, "", true);
			// The invite is listed by its address with AccountID 0.
			Assert.Contains(invites.Model, i => i.AccountID == 0 && i.Email == "friend@example.org");
		}

		[Fact]
		public void UsedToolLowersTheStock()
		{
			int tools = SignUp("Ann").Tools1;
			// The use is only recorded here; UpdateAccountData sends it, and the re-login reads
			// the lowered stock back from the server.
			BLService.RegisterToolUse(1, 3);
			Assert.Equal("", BLService.UpdateAccountData());
			Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase("", "", "", "", ""));
			Assert.Equal(tools - 1, BLService.login.Tools1);
		}
	}
}
