using System;
using System.Collections.Generic;

namespace renvaLor
{
	/// <summary>
	/// A photo contest (a row of A_Contest or T_Contest).
	/// </summary>
	public class Contest
	{
		public string DisplayName { get; set; }
		public int ID { get; set; }
		public string Description { get; set; }
		public DateTime EndTime { get; set; }
		public bool HasPrize { get; set; }
		public int Photos { get; set; }
		public int Votes { get; set; }
		public int AllowMultiple { get; set; }
		public int MyRank { get; set; }
		public int MyPhotos { get; set; }
		/// <summary>How many photos the cache holds; below 0 or above Photos means all of them.</summary>
		public int ReadLimit { get; set; }
		public int ReadOffset { get; set; }
		public int ReadListType { get; set; }
		/// <summary>The account that created the contest.</summary>
		public int AccountID { get; set; }

		public string OwnerName { get; set; }
		public string LogoImage { get; set; }
		public int PhotoLimit { get; set; }
		public string PrizeText { get; set; }
		public string PrizeImage { get; set; }
		public string RulesText { get; set; }
		/// <summary>The three preview photos of the contest list.</summary>
		public Photo photo1 { get; set; }
		public Photo photo2 { get; set; }
		public Photo photo3 { get; set; }
		/// <summary>A member's photos in this contest (profile).</summary>
		public List<Photo> PhotoList { get; set; }

		public Contest(string name, int id, string description, DateTime endTime, bool hasPrize, int photos, int votes,
			int allowMultiple, int myRank, int myPhotos, int readLimit, int readOffset, int readListType, int accountID)
		{
			DisplayName = name;
			ID = id;
			Description = description;
			EndTime = endTime;
			HasPrize = hasPrize;
			Photos = photos;
			Votes = votes;
			AllowMultiple = allowMultiple;
			MyRank = myRank;
			MyPhotos = myPhotos;
			ReadLimit = readLimit;
			ReadOffset = readOffset;
			ReadListType = readListType;
			AccountID = accountID;
		}

		public override string ToString()
		{
			return DisplayName;
		}
	}

	public class ContestList : List<Contest>
	{
	}

	/// <summary>
	/// The contest lists of one group ("all", "locals", "globals"), shown by ListType and sorted by SortType.
	/// </summary>
	public class ContestListSet : ListSet<ContestListType, ContestList, Contest>, IContestListSet
	{
		public string ContestGroup { get; set; }
		public ContestListType ListType { get; set; }
		public ContestListSortType SortType { get; set; }

		public ContestListSet() : base(c => c.ID)
		{
		}
	}

	/// <summary>
	/// A member's profile with the contests they entered (ContestListType.active).
	/// </summary>
	public class ProfileListSet : ContestListSet
	{
		public LoginData Profile { get; set; }
		public int FollowersCnt { get; set; }
		public bool ImFollowing { get; set; }
	}
}
