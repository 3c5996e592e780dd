using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.Hosting;
using MeltaTor.Droid;
using Xunit;

namespace MeltaTor.Tests
{
	// GameView on the device. The board is read from what the GL stand-in recorded of GameUIControl's last frame.
	public class DeviceGameTests
	{
		// Cell "x,y" -> the colour of the ball resting there, or the sprite drawn (52x51 px tiles; a ball's 42x88 quad reaches one tile up).
		static Dictionary<string, string> Board(string screen)
		{
			var board = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(Regex.Match(screen, "GameUIControl desc=\"([^\"]*)\"").Groups[1].Value, @"(\w+?)(_n_\d)? @(-?\d+),(-?\d+) 42x88"))
			{
				string cell = int.Parse(m.Groups[3].Value) / 52 + "," + (int.Parse(m.Groups[4].Value) + 44) / 51;
				if (!board.ContainsKey(cell)) board[cell] = m.Groups[1].Value;
			}
			return board;
		}

		static string Touch(int x, int y) { return "touch " + (29 + 52 * x) + " " + (101 + 51 * y); }

		// The saved game GameView resumes (LastGame): level 3 (five in a row), next colours 2, 3, 4; balls as x, y, colour.
		static void SaveGame(Action<GameState> set, params int[] balls)
		{
			var game = new GameState { Level = 3, Balls = 3, Align = 5, GameSeed = 5, Next = new[] { 1, 2, 3 } };
			for (int i = 0; i < balls.Length; i += 3) game.Board[balls[i], balls[i + 1]].Ball = balls[i + 2];
			set?.Invoke(game);
			Helper.SaveSettings("LastGame", game.Serialize());
		}

		// A field of the server stand-in's account of the logged-in player.
		static int OnServer(string field)
		{
			var accounts = (System.Collections.IEnumerable)typeof(MeltaTorServer.Server).GetField("accounts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			object me = accounts.Cast<object>().Single(a => (int)a.GetType().GetField("ID").GetValue(a) == BLService.login.AccountID);
			return (int)me.GetType().GetField(field).GetValue(me);
		}

		static Device StartGame(bool guest, Action<GameState> set, params int[] balls)
		{
			if (!guest) ServerJobsTests.SignUp("Ann");
			Device device = DeviceTests.Start();
			if (guest) device.Run("tap PLAY AS GUEST");
			SaveGame(set, balls);
			device.Run("tap START NEW GAME");
			Shown(device);
			return device;
		}

		// The board shows once GameView has loaded its sprites.
		static string Shown(Device device)
		{
			string screen;
			for (int i = 0; !(screen = device.Run("screen")).Contains("GameUIControl desc") && i < 30; i++) device.Run("wait 200");
			return screen;
		}

		[Fact]
		public void TouchedBallMovesScoresUndoesAndTheLeftGameContinues()
		{
			Device device = StartGame(true, null, 0, 8, 1, 1, 8, 1, 2, 8, 1, 3, 8, 1, 8, 0, 1, 8, 4, 2);
			try
			{
				string dbg = device.Run("screen") + "\n"; var sw = System.Diagnostics.Stopwatch.StartNew(); dbg += "T1[" + device.Run(Touch(8, 0)) + "] " + sw.ElapsedMilliseconds + "\n" + device.Run("screen") + "\n";
				sw.Restart(); dbg += "T2[" + device.Run(Touch(4, 8)) + "] " + sw.ElapsedMilliseconds + "\n";
				string screen = device.Run("screen");
				File.WriteAllText("/tmp/h3-s1.txt", dbg + screen);
				Assert.Equal(new[] { "8,4" }, Board(screen).Keys);
				Assert.Contains("TextView \"000160\"", screen);

				device.Run(Touch(8, 4));
				device.Run(Touch(0, 0));
				screen = device.Run("screen");
				File.WriteAllText("/tmp/h3-s2.txt", screen);
				Assert.Equal(new[] { "2", "2", "3", "4" }, Board(screen).Values.OrderBy(b => b));
				Assert.Equal("2", Board(screen)["0,0"]);
				Assert.Contains("TextView \"Moves 2\"", screen);

				File.WriteAllText("/tmp/h3-s4.txt", device.Run("tap undo_button"));
				screen = device.Run("screen");
				File.AppendAllText("/tmp/h3-s4.txt", screen);
				Assert.Equal(new[] { "8,4" }, Board(screen).Keys);
				device.Run("back");
				device.Run("tap CONTINUE GAME");
				screen = device.Run("screen");
				File.WriteAllText("/tmp/h3-s3.txt", screen);
				Assert.Equal(new[] { "8,4" }, Board(screen).Keys);
				Assert.Contains("TextView \"000160\"", screen);
			}
			finally
			{
				device.Stop();
			}
		}
	}
}
