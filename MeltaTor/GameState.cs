using System;
using System.Collections.Generic;
using System.Globalization;
using MeltaTor.Controllers;

namespace MeltaTor
{
	/// <summary>
	/// Values of GameState.GameType.
	/// </summary>
	public static class GameType
	{
		public const int Normal = 0;
		public const int Challenge = 1;
	}

	/// <summary>
	/// One board cell: its ball (0 empty, 1..7 colour) and the animation it runs (see GameController.proc_*).
	/// </summary>
	public class Tile
	{
		public int Ball;
		public int Proc;
		public int Count;
		/// <summary>
		/// Path-finding scratch: -1 ball, 0 not reached, 1.. distance from the source.
		/// </summary>
		public int Track;
		public int Blink;
		public int BlinkFreeTcks;
		public int Pose = 1;
		public int PoseFixedTcks;
		/// <summary>
		/// Set when the tile has to be drawn again.
		/// </summary>
		public bool Inv = true;
	}

	/// <summary>
	/// The whole state of one game, driven by GameController. Serialize/Deserialize keep it as a
	/// string (undo snapshot and the saved LastGame).
	/// </summary>
	public class GameState
	{
		public enum Tool
		{
			TrackUp = GameController.proc_track_up,
			TrackRight = GameController.proc_track_right,
			TrackDown = GameController.proc_track_down,
			TrackLeft = GameController.proc_track_left
		}

		public int BXSize = 9;
		public int BYSize = 9;
		public Tile[,] Board;
		/// <summary>
		/// Colours (0..6) of the balls that drop next.
		/// </summary>
		public int[] Next;
		public int Level;
		public int Balls;
		public int Align;
		public int Score;
		public int Moves;
		public int Elapsed;
		public bool GameOver;
		public int WantAdd;
		public int RndPos;
		public int GameSeed;
		public int GameType;
		public int ChallengeID;
		public int ChallengeTopScore;
		public int Tool1Accumulate;
		public int Tool2Accumulate;
		public int Tool1Available;
		public int Tool2Available;
		public int Tool1Used;
		public int Tool2Used;
		public int AdsClicked;
		public int MovesWithAds;

		public GameState()
		{
			Reset();
		}

		/// <summary>
		/// An empty board at level 0. The challenge (ChallengeID, GameType, ChallengeTopScore) and
		/// GameSeed are kept.
		/// </summary>
		public void Reset()
		{
			Board = new Tile[BXSize, BYSize];
			for (int x = 0; x < BXSize; x++)
				for (int y = 0; y < BYSize; y++)
					Board[x, y] = new Tile();
			Next = new int[3];
			Level = 0;
			Balls = 2;
			Align = 4;
			Score = Moves = Elapsed = WantAdd = RndPos = 0;
			GameOver = false;
			Tool1Accumulate = Tool2Accumulate = Tool1Available = Tool2Available = Tool1Used = Tool2Used = 0;
			AdsClicked = MovesWithAds = 0;
		}

		/// <summary>
		/// Comma-separated numbers: the counters, Next, then Ball, Proc, Count and Pose of every tile.
		/// </summary>
		public string Serialize()
		{
			List<int> v = new List<int> { BXSize, BYSize, Level, Balls, Align, Score, Moves, Elapsed, GameOver ? 1 : 0, WantAdd, RndPos,
				GameSeed, GameType, ChallengeID, ChallengeTopScore, Tool1Accumulate, Tool2Accumulate, Tool1Available, Tool2Available,
				Tool1Used, Tool2Used, AdsClicked, MovesWithAds, Next.Length };
			v.AddRange(Next);
			foreach (Tile t in Board)
			{
				v.Add(t.Ball);
				v.Add(t.Proc);
				v.Add(t.Count);
				v.Add(t.Pose);
			}
			return string.Join(",", v);
		}

		/// <summary>
		/// Restores what Serialize wrote. Every tile is new, so all are drawn again.
		/// </summary>
		public void Deserialize(string state)
		{
			string[] s = state.Split(',');
			int i = 0;
			Func<int> next = () => int.Parse(s[i++], CultureInfo.InvariantCulture);
			BXSize = next(); BYSize = next(); Level = next(); Balls = next(); Align = next();
			Score = next(); Moves = next(); Elapsed = next(); GameOver = next() > 0; WantAdd = next(); RndPos = next();
			GameSeed = next(); GameType = next(); ChallengeID = next(); ChallengeTopScore = next();
			Tool1Accumulate = next(); Tool2Accumulate = next(); Tool1Available = next(); Tool2Available = next();
			Tool1Used = next(); Tool2Used = next(); AdsClicked = next(); MovesWithAds = next();
			Next = new int[next()];
			for (int n = 0; n < Next.Length; n++)
				Next[n] = next();
			Board = new Tile[BXSize, BYSize];
			for (int x = 0; x < BXSize; x++)
				for (int y = 0; y < BYSize; y++)
					Board[x, y] = new Tile { Ball = next(), Proc = next(), Count = next(), Pose = next() };
		}
	}
}
