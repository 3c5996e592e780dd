/*
 * Leaderboard rows are plain records filled by the constructor. They are kept in RankingList and
 * grouped by RankingListType in RankingListSet, which inherits all its lookups from ListSet.
 */
using System.Collections.Generic;

namespace renvaLor
{
	/// <summary>
	/// One leaderboard row (T_Ranking).
	/// </summary>
	public class Ranking
	{
		public int AccountID { get; set; }
		public string DisplayName { get; set; }
		public string PhotoLink { get; set; }
		public int RankType { get; set; }
		public int RowType { get; set; }
		public int Rank { get; set; }
		public int Points { get; set; }

		public Ranking(int accountID, string displayName, string photoLink, int rankType, int rowType, int rank, int points)
		{
			AccountID = accountID;
			DisplayName = displayName;
			PhotoLink = photoLink;
			RankType = rankType;
			RowType = rowType;
			Rank = rank;
			Points = points;
		}

		public override string ToString()
		{
			return DisplayName;
		}
	}

	public class RankingList : List<Ranking>
	{
	}

	/// <summary>
	/// The world, region and friends leaderboards.
	/// </summary>
	public class RankingListSet : ListSet<RankingListType, RankingList, Ranking>
	{
		/// <summary>
		/// Lookups by id compare AccountID, so if one account appears twice in a list, GetPosByID
		/// and GetByID find its first row.
		/// </summary>
		public RankingListSet() : base(r => r.AccountID)
		{
		}
	}
}
