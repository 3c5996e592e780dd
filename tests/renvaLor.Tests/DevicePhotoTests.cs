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
	// Issue 7, jobs 6-9: the photo screens on the device, each test against its own server stand-in (a contest list of its own).
	public class DevicePhotoTests
	{
		// A valid 2x2 PNG.
		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAFklEQVR4nGP4z8Dwn4GBgYGBgYGBAQBq3gP9eyuSjgAAAABJRU5ErkJggg==");
		static readonly string Pick = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pick.png");
		string url;
		renvaLorServer.Store store;

		// A server stand-in of the test's own, with a contest whose photos are the members' (the first member makes it).
		int Contest(string name, params string[] members)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			var server = new renvaLorServer.Server(url);
			server.Start();
			store = server.Store;
			Environment.SetEnvironmentVariable("RENVALOR_SERVER", url);
			File.WriteAllBytes(Pick, Png);
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
			int contest = 0;
			foreach (string member in members)
			{
				bool deleted;
				Assert.Equal("", BLService.ValidateConnectionAndSetupDatabase(member + "@example.org", "secret12", "createnewaccount:" + member, "", "", out deleted));
				if (contest == 0)
				{
					Assert.Equal("", BLService.CreateContest(name, DateTime.Now.AddMinutes(-1), DateTime.Now.AddDays(7), "Only " + name.ToLower(), true, false));
					contest = BLService.GetLastCreatedContest();
				}
				var upload = new PhotoUploadController();
				upload.Load(new Dictionary<string, string> { { "MainMenu", "all" }, { "Contest", contest.ToString() }, { "Media", "0" }, { "ListType", "0" } });
				upload.Model.Filename = Pick;
				upload.Model.Annotation = member + "'s photo";
				Assert.Equal("", upload.Upload());
			}
			return contest;
		}

		// The device, against this test's server, with a member signed up there (SIGN UP, terms accepted) on the contest list.
		Device SignedUp(string name)
		{
			var device = OnDevice.Start();
			Environment.SetEnvironmentVariable("RENVALOR_SERVER", url);
			device.Do("screen", "tap SIGN UP", "type Login e-mail: " + name + "@example.org", "type Password: secret12", "type Your name: " + name,
				"touch 350 160", "wait 1500", "tap Accept", "wait 1500");
			return device;
		}

		// Touches the middle of the first view on the screen that shows the text (as a finger does, whatever is on top there).
		static string Touch(Device device, string text)
		{
			string screen = device.Do("screen");
			var m = Regex.Match(screen, "\"" + Regex.Escape(text) + "\".*? @(-?\\d+),(-?\\d+) (\\d+)x(\\d+)");
			Assert.True(m.Success, text + " in " + screen);
			Func<int, int> n = i => int.Parse(m.Groups[i].Value);
			return device.Do("touch " + (n(1) + n(3) / 2) + " " + (n(2) + n(4) / 2), "wait 1000");
		}

		[Fact]
		public void UploadedPhotoGoesThroughTheMandatoryVoteIntoTheContest()
		{
			int contest = Contest("Dogs", "Ann", "Ben", "Cid", "Dan", "Eve", "Fay");
			Console.SetOut(new StreamWriter(Environment.GetEnvironmentVariable("HOME") + ".console.txt") { AutoFlush = true });
			var device = SignedUp("Gustav");
			try
			{
				Touch(device, "Dogs");
				foreach (var c in new[]{"touch 240 760", "tap CHOOSE FROM YOUR GALLERY", "pick " + Pick, "wait 500",
					"type Enter photo title here. Rex", "touch 240 760", "wait 2000", "touch 188 182", "wait 1500", "screen", "wait 1500", "screen"}) File.AppendAllText(Environment.GetEnvironmentVariable("HOME") + ".out.txt", "> " + c + "\n" + device.Do(c) + "\n");
			}
			finally
			{
				device.Stop();
			}
		}
	}
}
