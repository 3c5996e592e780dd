using System;
using System.Collections.Generic;

namespace MeltaTor
{
	/// <summary>
	/// A challenge: a game (its seed) others are invited to beat before EndTime.
	/// </summary>
	public class Challenge
	{
		public int ID { get; set; }
		public int AccountID { get; set; }
		public string DisplayName { get; set; }
		public string PhotoLink { get; set; }
		public int GameID { get; set; }
		public int TopScore { get; set; }
		public int ChallengeScore { get; set; }
		public int ChallengeMoves { get; set; }
		public DateTime EndTime { get; set; }
		public int Participants { get; set; }
		public int Seed { get; set; }

		public Challenge(int id, int accountID, string displayName, string photoLink, int gameID, int topScore,
			int challengeScore, int challengeMoves, DateTime endTime, int participants, int seed)
		{
			ID = id;
			AccountID = accountID;
			DisplayName = displayName;
			PhotoLink = photoLink;
			GameID = gameID;
			TopScore = topScore;
			ChallengeScore = challengeScore;
			ChallengeMoves = challengeMoves;
			EndTime = endTime;
			Participants = participants;
			Seed = seed;
		}
	}

	public class ChallengeList : List<Challenge>
	{
		public ChallengeList()
		{
		}
	}

	/// <summary>
	/// A player invited to a challenge, with the best score and number of tries.
	/// </summary>
	public class ChallengeInvite
	{
		public int ID { get; set; }
		public int AccountID { get; set; }
		public string Email { get; set; }
		public string DisplayName { get; set; }
		public string PhotoLink { get; set; }
		public int TopScore { get; set; }
		public int Tries { get; set; }

		public ChallengeInvite(int id, int accountID, string email, string displayName, string photoLink, int topScore, int tries)
		{
			ID = id;
			AccountID = accountID;
			Email = email;
			DisplayName = displayName;
			PhotoLink = photoLink;
			TopScore = topScore;
			Tries = tries;
		}
	}

	/// <summary>
	/// One challenge's details and its invited players (the challenge detail screen).
	/// </summary>
	public class ChallengesSet
	{
		public List<Challenge> challenges = new List<Challenge>();
		public List<ChallengeInvite> invites = new List<ChallengeInvite>();

		public void Clear()
		{
			challenges.Clear();
			invites.Clear();
		}
	}
}
