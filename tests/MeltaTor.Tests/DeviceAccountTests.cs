/*
 * Drives the app on a device with text commands such as tap, type, touch, wait and back, then
 * reads the "screen" dump to check which view is shown and the login held in BLService. Run is the
 * shared helper that every test goes through. FacebookSignIn walks the Facebook path through the
 * terms view, and the challenge tests reuse it. Starts gives each step a fresh app process over
 * the same data folder, so a later step sees only what an earlier one stored. Dispose clears the
 * login after each test, so no test depends on another having run first.
 */
using System;
using Android.Hosting;
using Xunit;

namespace MeltaTor.Tests
{
	// Sign-in, menu, settings, help and terms on the device, against the in-process server stand-in.
	public class DeviceAccountTests : IDisposable
	{
		// The next device test starts at the sign-in choices again.
		public void Dispose()
		{
			BLService.ClearLogin();
		}

		/// <summary>
		/// Sends the commands in order and returns the screen after the last one; with no commands
		/// it returns the current screen.
		/// </summary>
		static string Run(Device device, params string[] commands)
		{
			foreach (string command in commands) device.Run(command);
			return device.Run("screen");
		}

		internal static string FacebookSignIn(Device device, string name)
		{
			// The terms view must show before Accept; the screen after accepting is returned so
			// callers can check which view follows.
			Assert.StartsWith("TermsOfServiceView", Run(device, "tap Sign in with Facebook (free)", "type Facebook account " + name, "tap Log in", "wait 1500"));
			return Run(device, "tap Accept", "wait 1500");
		}

		// Runs each step on a start of the app with the same data; the login in memory goes with each app process.
		static void Starts(string data, params Action<Device>[] steps)
		{
			foreach (Action<Device> step in steps)
			{
				// Without this, a step could pass on the login object left by the previous step
				// instead of one read back from the data folder.
				BLService.login = null;
				Device device = DeviceTests.Start(data);
				try
				{
					step(device);
				}
				finally
				{
					// Stopping in finally ends the app process even when an assertion fails,
					// before the next step or test starts.
					device.Stop();
				}
			}
		}

		[Fact]
		public void WrongPasswordIsShownFacebookSignsInAndASecondStartResumes()
		{
			// Six hex characters of a new Guid keep the account name unique per run, and the data
			// folder under the temp path is named after it.
			string name = "Fay" + Guid.NewGuid().ToString("N").Substring(0, 6), data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
			Starts(data, device =>
			{
				// The login button is reached by screen coordinates rather than by its label.
				string login = Run(device, "tap LOG IN", "type Login e-mail: nobody@example.org", "type Password: guess", "touch 360 336", "wait 1000");
				Assert.Contains("Wrong e-mail or password", login);
				Run(device, "tap OK", "back");
				Assert.StartsWith("MenuView", FacebookSignIn(device, name));
				Assert.Equal(name, BLService.login.DisplayName);
				// Starting a game and going back leaves a saved game, which is why the next start
				// offers CONTINUE.
				device.Run("tap START NEW GAME");
				device.Run("back");
			}, device =>
			{
				// No sign-in commands run here, so CONTINUE and the same name show that both the
				// game and the login survived the restart.
				Assert.Contains("Button \"CONTINUE", Run(device, "wait 1500"));
				Assert.Equal(name, BLService.login.DisplayName);
			});
		}

		[Fact]
		public void MenuDisablesOnlineChoicesForGuestsAndOpensThemForPlayers()
		{
			Device device = DeviceTests.Start();
			try
			{
				// The guest taps RANKINGS, yet the screen stays MenuView because the button is
				// disabled.
				string guest = Run(device, "tap PLAY AS GUEST", "tap RANKINGS");
				foreach (string choice in new[] { "CHALLENGES", "RANKINGS", "INVITE FRIENDS", "ACCOUNT AND SETTINGS" })
					Assert.Contains("Button \"" + choice + "\" image=Images/button_back.png (disabled)", guest);
				Assert.StartsWith("MenuView", guest);
				device.Run("back");
				FacebookSignIn(device, "Gus" + Guid.NewGuid().ToString("N").Substring(0, 6));
				foreach (var choice in new[] { "CHALLENGES ChallengesView", "RANKINGS RankingView", "INVITE FRIENDS InviteView", "ACCOUNT AND SETTINGS SettingsView", "HELP HelpView" })
				{
					// Labels contain spaces, so each entry is split at its last space: "INVITE
					// FRIENDS InviteView" taps "INVITE FRIENDS" and expects "InviteView".
					int cut = choice.LastIndexOf(' ');
					Assert.StartsWith(choice.Substring(cut + 1), Run(device, "tap " + choice.Substring(0, cut), "wait 500"));
					device.Run("back");
				}
			}
			finally
			{
				device.Stop();
			}
		}

		[Fact]
		public void SettingsSaveRegionAndProfileAndAskForAPasswordLink()
		{
			ServerJobsTests.SignUp("Hal");
			// No sign-in commands follow, so this start relies on the account that SignUp has just
			// created.
			Device device = DeviceTests.Start();
			try
			{
				// With only a country chosen, SAVE is still disabled.
				Assert.Contains("Button \"SAVE\" image=Images/button_back.png (disabled)", Run(device, "wait 1500", "tap ACCOUNT AND SETTINGS", "wait 500", "tap Country:", "tap Finland", "wait 1000"));
				Run(device, "tap Nearest city:", "tap Uusimaa", "type Name Hal Halonen");
				Assert.StartsWith("MenuView", Run(device, "tap SAVE", "wait 1500"));
				Assert.Equal(2, BLService.login.CountryID);
				Assert.Equal(3, BLService.login.RegionID);
				Assert.Equal("Hal Halonen", BLService.login.DisplayName);
				string sent = Run(device, "tap ACCOUNT AND SETTINGS", "wait 500", "tap Change password", "tap SEND", "wait 1000");
				Assert.Contains("Password change link was sent to e-mail!", sent);
				Assert.StartsWith("SettingsView", Run(device, "tap OK"));
			}
			finally
			{
				device.Stop();
			}
		}

		// A new account is asked to accept the terms of service, again on the next start after declining, then reaches
		// the menu, whose help opens the help page.
		[Fact]
		public void SignUpAsksToAcceptTheTermsThenHelpOpens()
		{
			Starts(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ivy" + Guid.NewGuid().ToString("N")), device =>
			{
				string terms = Run(device, "tap SIGN UP (free)", "type Login e-mail: ivy" + Guid.NewGuid().ToString("N") + "@example.org",
					"type Password: secret1", "type Your name: Ivy Ives", "touch 360 402", "wait 1500");
				Assert.StartsWith("TermsOfServiceView", terms);
				// Until Accept is tapped, the login has no acceptance recorded.
				Assert.Null(BLService.login.AcceptedEULA);
				// Decline returns to the splash without accepting, so the next start shows the
				// terms view again.
				Assert.StartsWith("MainSplashView", Run(device, "tap Decline"));
			}, device =>
			{
				Assert.StartsWith("TermsOfServiceView", Run(device, "wait 1500"));
				Assert.StartsWith("MenuView", Run(device, "tap Accept", "wait 1500"));
				Assert.NotNull(BLService.login.AcceptedEULA);
				Assert.Contains("WebView \"http://www.helppages.example/help.html\"", Run(device, "tap HELP"));
			});
		}
	}
}
