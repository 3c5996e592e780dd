using System;
using System.Collections.Generic;

namespace renvaLor
{
	/// <summary>
	/// A photo entered in a contest (a row of A_Photo, T_Photo or T_VotePhoto).
	/// </summary>
	public class Photo : IDisposable
	{
		public int ID { get; set; }
		public int ContestID { get; set; }
		public string Annotation { get; set; }
		public DateTime SubmitTime { get; set; }
		public string FileUID { get; set; }
		public string FileType { get; set; }
		/// <summary>The photographer's display name.</summary>
		public string Username { get; set; }
		/// <summary>The photo's votes.</summary>
		public int Rating { get; set; }
		public bool CanVote { get; set; }
		public int Ranking { get; set; }
		/// <summary>The photographer's account.</summary>
		public int AccountID { get; set; }
		public decimal Score { get; set; }

		public Photo(int id, int contestID, string annotation, DateTime submitted, string fileUID, string fileType,
			string displayName, int votes, bool canVote, int ranking, int accountID, decimal score)
		{
			ID = id;
			ContestID = contestID;
			Annotation = annotation;
			SubmitTime = submitted;
			FileUID = fileUID;
			FileType = fileType;
			Username = displayName;
			Rating = votes;
			CanVote = canVote;
			Ranking = ranking;
			AccountID = accountID;
			Score = score;
		}

		/// <summary>
		/// A photo holds no resources; views may still wrap it in using.
		/// </summary>
		public void Dispose()
		{
		}

		public override string ToString()
		{
			return Annotation;
		}
	}

	public class PhotoList : List<Photo>
	{
	}

	/// <summary>
	/// The photo lists of one contest (contest page).
	/// </summary>
	public class PhotoListSet : ListSet<PhotoListType, PhotoList, Photo>, IPhotoListSet
	{
		public Contest contest { get; set; }
		public bool CanUpload { get; set; }

		public PhotoListSet() : base(p => p.ID)
		{
		}

		public Contest GetContest()
		{
			return contest;
		}
	}

	/// <summary>
	/// The photos offered in the mandatory vote after an upload (PhotoListType.voteselection).
	/// </summary>
	public class VoteListSet : PhotoListSet
	{
	}

	/// <summary>
	/// The photos of the full-screen carousel, with the comments of the photo shown.
	/// </summary>
	public class CarouselListSet : PhotoListSet
	{
		public CommentList comments { get; set; }
	}
}
