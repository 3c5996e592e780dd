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
	public class DeviceGameTests : IDisposable
	{
		// The next device starts with no stored login.
		public void Dispose()
		{
			BLService.ClearLogin();
		}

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

		static string Cells(string screen) { return string.Join(" ", Board(screen).OrderBy(c => c.Key).Select(c => c.Key + "=" + c.Value)); }

		static string Touch(int x, int y) { return "touch " + (29 + 52 * x) + " " + (101 + 51 * y); }

		// The colours of the next balls shown.
		static string Next(string screen) { return string.Concat(Regex.Matches(screen, @"ImageView image=GameImages/(\d)_n_1").Cast<Match>().Select(m => m.Groups[1].Value)); }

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
			BLService.ClearLogin();
			if (!guest) ServerJobsTests.SignUp("Ann");
			Device device = DeviceTests.Start();
			if (guest) device.Run("tap PLAY AS GUEST");
			Until(device, s => s.StartsWith("MenuView"));
			SaveGame(set, balls);
			device.Run("tap START NEW GAME");
			Shown(device);
			return device;
		}

		// The screen once it shows what is awaited (the GL frame and the timer's ticks may lag on a busy machine).
		static string Until(Device device, Func<string, bool> shown)
		{
			string screen;
			for (int i = 0; !shown(screen = device.Run("screen")) && i < 12; i++) device.Run("wait 200");
			return screen;
		}

		// The board shows once GameView has loaded its sprites.
		static string Shown(Device device) { return Until(device, s => s.Contains("GameUIControl desc")); }

		[Fact]
		public void TouchedBallMovesScoresUndoesAndTheLeftGameContinues()
		{
			Device device = StartGame(true, null, 0, 8, 1, 1, 8, 1, 2, 8, 1, 3, 8, 1, 8, 0, 1, 8, 4, 2);
			try
			{
				device.Run(Touch(8, 0));
				device.Run(Touch(4, 8));
				string screen = Until(device, s => Cells(s) == "8,4=2");
				Assert.Equal("8,4=2", Cells(screen));
				Assert.Contains("TextView \"000160\"", screen);
				Assert.Equal("234", Next(screen));

				device.Run(Touch(8, 4));
				device.Run(Touch(0, 0));
				screen = Until(device, s => Regex.Matches(Cells(s), @"=\d\b").Count == 4);
				Assert.Equal("2", Board(screen)["0,0"]);
				Assert.Equal("234", string.Concat(Board(screen).Where(c => c.Key != "0,0").Select(c => c.Value).OrderBy(b => b)));
				Assert.Contains("TextView \"Moves 2\"", screen);

				// Undo puts back the board and the selection as they were before the move.
				device.Run("tap undo_button");
				Assert.Equal(new[] { "8,4" }, Board(device.Run("screen")).Keys);
				device.Run("back");
				device.Run("tap START NEW GAME");
				screen = Shown(device);
				Assert.Equal("8,4=2", Cells(screen));
				Assert.Contains("TextView \"000160\"", screen);
			}
			finally
			{
				device.Stop();
			}
		}
	
		// A bomb dragged two tiles right and down paints a 4x4 square, then a spray can paints its ring there; each lowers its stock.
		[Fact]
		public void PowerUpsAreDraggedAppliedAndLowerTheStock()
		{
			Device device = StartGame(false, g => g.Tool1Available = g.Tool2Available = 1, 0, 0, 2, 2, 2, 2, 5, 5, 2);
			try
			{
				device.Run("tap bomb");
				device.Run("touch 240 300 344 402");
				device.Run("tap color1_button");
				device.Run("tap pencil");
				device.Run("tap color3_button");
				Assert.Equal("0,0=2 2,2=3 5,5=1", Cells(Until(device, s => Cells(s) == "0,0=2 2,2=3 5,5=1")));
				device.Run("tap tools_button");
				Assert.Equal(2, Regex.Matches(device.Run("screen"), "\"OWNED: 2\"").Count);
				device.Run("wait 1500");
				Assert.Equal(2, OnServer("Tools1"));
				Assert.Equal(2, OnServer("Tools2"));
			}
			finally
			{
				device.Stop();
			}
		}

		// Two free cells: a move fills them and the board is full; leaving sends the game to the server.
		[Fact]
		public void FullBoardEndsTheGameAndTheFinishedGameReachesTheServer()
		{
			var balls = new List<int>();
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					if (y > 0 || x > 1) balls.AddRange(new[] { x, y, (x + 2 * y) % 7 + 1 });
			Device device = StartGame(false, g => g.Score = 777, balls.ToArray());
			try
			{
				device.Run(Touch(2, 0));
				device.Run(Touch(0, 0));
				string screen = Until(device, s => s.Contains("GAMEBOARD IS FULL!"));
				Assert.Contains("\"GAMEBOARD IS FULL!\"", screen);
				Assert.Contains("\"Your current score is 777\"", screen);
				device.Run("tap RETURN TO MAIN MENU");
				device.Run("wait 1500");
				Assert.StartsWith("MenuView", device.Run("screen"));
				Assert.Equal(777, OnServer("HighScore"));
			}
			finally
			{
				device.Stop();
			}
		}

		// Playing with ads on (the AdMob stand-in's banner), the moves played so are sent (saveads) when a new game starts.
		[Fact]
		public void MovesWithAdsReachTheServer()
		{
			Device device = StartGame(false, null, 0, 0, 1);
			try
			{
				device.Run("tap tools_button");
				device.Run("tap EARN TOOLS");
				device.Run("tap Yes");
				device.Run(Touch(0, 0));
				device.Run(Touch(1, 0));
				device.Run("tap newgame_button");
				device.Run("wait 1500");
				Assert.Equal(1, OnServer("MovesWithAds"));
			}
			finally
			{
				device.Stop();
			}
		}

		// The tracks come from the server into the app's folder and play; the settings change the track and turn music and effects off.
		[Fact]
		public void MusicDownloadsAndPlaysAndTheSettingsTurnSoundsOff()
		{
			Device device = StartGame(true, null, 4, 4, 1);
			try
			{
				string screen = Until(device, s => s.Contains("playing:"));
				Assert.Contains("playing: sdcard/fuzzlines/music/t1.mp3", screen);
				device.Run("wait 1000");
				Assert.Equal(17, Directory.GetFiles(Path.Combine(Device.DataDir, "sdcard/fuzzlines/music"), "t*.mp3").Length);
				device.Run("tap settings_button");
				device.Run("tap arrow_right");
				Assert.Contains("playing: sdcard/fuzzlines/music/t2.mp3", Until(device, s => s.Contains("t2.mp3")));
				device.Run("touch 389 383");
				device.Run("tap checkbox1");
				device.Run("tap cancel_button");
				device.Run(Touch(4, 4));
				screen = device.Run("screen");
				Assert.DoesNotContain("playing:", screen);
				Assert.DoesNotContain("sound:", screen);
				Assert.Equal("00", Helper.ReadSetting("SoundEffects") + Helper.ReadSetting("PlayMusic"));
			}
			finally
			{
				device.Stop();
			}
		}

		// The store is never reached: the buy button tells that payments are not supported.
		[Fact]
		public void BuyingToolsTellsPaymentsAreNotSupported()
		{
			Device device = StartGame(true, null);
			try
			{
				device.Run("tap tools_button");
				device.Run("tap BUY TOOLS");
				Assert.Contains(": Sorry, Google Play is not supporting payments!", device.Run("screen"));
			}
			finally
			{
				device.Stop();
			}
		}
	}
}
