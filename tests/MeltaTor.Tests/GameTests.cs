/*
 * Drives GameController the way the view does, with no server or database since every game here
 * runs as a guest. NewGame loads a controller for challenge 0, routes its sounds into the shared
 * list, can give it a fixed seed as a challenge, then starts and settles it. Each tap pair is
 * followed by Tick, because a move, its removals and the new balls only finish over later Step
 * calls. Boards are built by hand after Empty, and games are compared through Balls, which packs
 * the board and the next colours into one string.
 */
using System.Collections.Generic;
using System.Linq;
using MeltaTor;
using MeltaTor.Controllers;
using Xunit;

namespace MeltaTor.Tests
{
	// The game as the view drives it: Load, StartNew/StartState, RegisterClick taps, a Step timer.
	// Guest games (BLService.login null) touch neither the server nor the database.
	public class GameTests
	{
		/// <summary>
		/// Every sound of the games this instance creates, in order; FullBoardEndsTheGame counts
		/// gameover entries here.
		/// </summary>
		readonly List<GameController.GameSoundEnum> sounds = new List<GameController.GameSoundEnum>();

		GameController NewGame(int challengeSeed = 0)
		{
			var c = new GameController();
			c.Load(new Dictionary<string, string> { { "challengeID", "0" } });
			c.SoundPlayer = s => sounds.Add(s);
			// The challenge fields must be set before StartNew, which then takes its balls from
			// GameSeed; SameSeedGivesTheSameBalls depends on this.
			if (challengeSeed != 0)
			{
				c.Model.ChallengeID = 7;
				c.Model.GameType = GameType.Challenge;
				c.Model.GameSeed = challengeSeed;
			}
			c.StartNew();
			Tick(c);
			return c;
		}

		static void Tick(GameController c)
		{
			// Forty steps are taken as enough for any animation started by one tap to run to its
			// end.
			for (int i = 0; i < 40; i++)
				c.Step();
		}

		static string Balls(GameController c)
		{
			// The 2D board enumerates x-major, so cell x,y is character x*9+y, followed by the
			// Next list after the bar.
			return string.Join("", c.Model.Board.Cast<Tile>().Select(t => t.Ball)) + "|" + string.Join(",", c.Model.Next);
		}

		// Taps the first ball that has a free cell to its right or below, then that cell.
		static int[] Move(GameController c)
		{
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					if (c.Model.Board[x, y].Ball > 0)
						foreach (var t in new[] { new[] { x + 1, y }, new[] { x, y + 1 } })
							if (t[0] < 9 && t[1] < 9 && c.Model.Board[t[0], t[1]].Ball == 0)
							{
								c.RegisterClick(x, y);
								c.RegisterClick(t[0], t[1]);
								Tick(c);
								return new[] { x, y, t[0], t[1] };
							}
			// Null when no ball has a free right or lower neighbour.
			return null;
		}

		static GameController Empty(GameController c)
		{
			// Proc is cleared along with Ball so that no appear or move animation left over from
			// StartNew acts on the hand-built board.
			foreach (Tile t in c.Model.Board) { t.Ball = 0; t.Proc = 0; }
			return c;
		}

		[Fact]
		public void PlayingAMoveMovesTheBallAndDropsTheNextBalls()
		{
			var c = NewGame();
			var before = c.Model.Board.Cast<Tile>().Select(t => t.Ball).ToArray();
			// The dropped balls are expected to carry the first Balls entries of Next, each plus
			// one, in any order.
			var next = c.Model.Next.Take(c.Model.Balls).Select(n => n + 1).OrderBy(n => n).ToArray();

			int[] m = Move(c);

			Assert.Equal(1, c.Model.Moves);
			Assert.Equal(0, c.Model.Board[m[0], m[1]].Ball);
			Assert.Equal(before[m[0] * 9 + m[1]], c.Model.Board[m[2], m[3]].Ball);
			// The moved ball is left out so that only the cells newly filled by the drop remain.
			var dropped = c.Model.Board.Cast<Tile>().Select((t, i) => new { t.Ball, i })
				.Where(b => b.Ball > 0 && before[b.i] == 0 && b.i != m[2] * 9 + m[3]).Select(b => b.Ball).OrderBy(n => n);
			Assert.Equal(next, dropped);
		}

		[Fact]
		public void MoveWithoutFreePathIsRefused()
		{
			var c = Empty(NewGame());
			c.Model.Board[0, 0].Ball = 1;
			c.Model.Board[1, 0].Ball = 2;
			// The ball at 0,0 is boxed in by 1,0 and 0,1, so no path to 5,5 exists.
			c.Model.Board[0, 1].Ball = 3;

			c.RegisterClick(0, 0);
			c.RegisterClick(5, 5);

			Assert.Equal(0, c.Model.Moves);
			Assert.Equal(GameController.proc_cannot_start, c.Model.Board[5, 5].Proc);
			Tick(c);
			Assert.Equal(1, c.Model.Board[0, 0].Ball);
			Assert.Equal(0, c.Model.Board[5, 5].Ball);
			Assert.Contains(GameController.GameSoundEnum.cannot_move, sounds);
		}

		[Fact]
		public void CompletedLineIsRemovedAndScoredWithoutNewBalls()
		{
			var c = Empty(NewGame());
			for (int x = 0; x < 4; x++)
				c.Model.Board[x, 0].Ball = 1;
			// Moving this ball to 4,0 completes five in row 0; the ball at 8,8 keeps the board
			// from being empty.
			c.Model.Board[4, 2].Ball = 1;
			c.Model.Board[8, 8].Ball = 2;

			c.RegisterClick(4, 2);
			c.RegisterClick(4, 0);
			Tick(c);

			// Guest level 3: Align 5, points (2*5) * (3+1)^2.
			Assert.Equal(160, c.Model.Score);
			Assert.Equal(new[] { 2 }, c.Model.Board.Cast<Tile>().Select(t => t.Ball).Where(b => b > 0));
		}

		[Fact]
		public void BallStillAppearingIsNotSelectedAndChecksItsLine()
		{
			var c = Empty(NewGame());
			for (int x = 0; x < 5; x++)
				c.Model.Board[x, 0].Ball = 1;
			// 4,0 is marked as still appearing, so the second tap lands on a ball in creation
			// rather than selecting it.
			c.Model.Board[4, 0].Proc = GameController.proc_create_start;
			c.Model.Board[8, 8].Ball = 2;

			c.RegisterClick(8, 8);
			c.RegisterClick(4, 0);
			Tick(c);

			Assert.Equal(160, c.Model.Score);
		}

		[Fact]
		public void RecolouredLineIsScoredOnceHoweverManyToolTilesItCovers()
		{
			var c = Empty(NewGame());
			for (int x = 0; x < 4; x++)
				c.Model.Board[x, 0].Ball = 2;
			c.Model.Board[4, 0].Ball = 1;
			c.Model.Board[8, 8].Ball = 2;

			// The tool recolours row 0's four colour-2 balls to colour 1, joining the 1 at 4,0;
			// the five are scored 160 once, not once for each covered tile.
			c.ApplyTool(GameController.DragModeEnum.Bomb, 0, 0, 1);
			Tick(c);

			Assert.Equal(160, c.Model.Score);
			Assert.Equal(new[] { 2 }, c.Model.Board.Cast<Tile>().Select(t => t.Ball).Where(b => b > 0));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void FullBoardEndsTheGame(bool withSound)
		{
			var c = NewGame();
			if (!withSound)
				c.SoundPlayer = null;
			// No two neighbours share a colour, so no line can form.
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					c.Model.Board[x, y].Ball = (x * 2 + y * 3) % 7 + 1;
			// Moving 1,0 into 0,0 leaves a single free cell, too few for the balls that must drop,
			// so the game ends.
			c.Model.Board[0, 0].Ball = 0;

			c.RegisterClick(1, 0);
			c.RegisterClick(0, 0);
			Tick(c);

			Assert.True(c.Model.GameOver);
			Assert.Equal(withSound ? 1 : 0, sounds.Count(s => s == GameController.GameSoundEnum.gameover));
		}

		[Fact]
		public void UndoRestoresTheBoardAndReplaysTheSameDrops()
		{
			var c = NewGame();
			Move(c);
			string before = Balls(c);
			int[] m = Move(c);
			string after = Balls(c);
			Assert.True(c.CanUndo());

			// Undo returns the board to its state after the first move, and the move count to 1.
			c.UndoLast();
			Assert.Equal(before, Balls(c));
			Assert.Equal(1, c.Model.Moves);

			// The selection comes back with the board, so tapping only the old target repeats the
			// move and, with the same drops, reaches the same board.
			c.RegisterClick(m[2], m[3]);
			Tick(c);
			Assert.Equal(after, Balls(c));
		}

		[Fact]
		public void SameSeedGivesTheSameBalls()
		{
			var a = NewGame(4242);
			var b = NewGame(4242);
			Assert.Equal(Balls(a), Balls(b));
			Move(a);
			Move(b);
			Assert.Equal(Balls(a), Balls(b));
		}

		[Fact]
		public void SerializedGameRestoresAndPlaysOnTheSame()
		{
			var a = NewGame();
			Move(a);
			string saved = a.Model.Serialize();

			var b = new GameController();
			b.Load(new Dictionary<string, string> { { "challengeID", "0" } });
			b.StartState(saved);

			// The restored game serializes exactly as the saved one, and every tile is flagged
			// Inv.
			Assert.Equal(saved, b.Model.Serialize());
			Assert.All(b.Model.Board.Cast<Tile>(), t => Assert.True(t.Inv));
			b.SoundPlayer = a.SoundPlayer;
			Move(a);
			Move(b);
			Assert.Equal(Balls(a), Balls(b));
		}
	}
}
