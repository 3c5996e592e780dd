using System;
using System.Collections.Generic;

namespace renvaLor
{
	/// <summary>
	/// One row of the activity feed or history (T_Feed, T_History). Rows of RowType 2 group the
	/// photos of one member and day in subphotos.
	/// </summary>
	public class FeedItem
	{
		public int RowType { get; set; }
		public int AccountID { get; set; }
		public int CommentID { get; set; }
		public int PhotoID { get; set; }
		public int ContestID { get; set; }
		public string DisplayName { get; set; }
		public DateTime GroupDate { get; set; }
		public string GroupText { get; set; }
		/// <summary>The member's profile photo.</summary>
		public string ProfilePhoto { get; set; }
		public string FileUID { get; set; }
		public string FileType { get; set; }
		public DateTime EventDateTime { get; set; }
		public List<FeedPhoto> subphotos = new List<FeedPhoto>();

		public FeedItem(int rowType, int accountID, int commentID, int photoID, int contestID, string displayName,
			DateTime groupDate, string groupText, string profilePhoto, string fileUID, string fileType, DateTime eventDateTime)
		{
			RowType = rowType;
			AccountID = accountID;
			CommentID = commentID;
			PhotoID = photoID;
			ContestID = contestID;
			DisplayName = displayName;
			GroupDate = groupDate;
			GroupText = groupText;
			ProfilePhoto = profilePhoto;
			FileUID = fileUID;
			FileType = fileType;
			EventDateTime = eventDateTime;
		}
	}

	/// <summary>
	/// A photo thumbnail inside a grouped feed row.
	/// </summary>
	public class FeedPhoto
	{
		public int PhotoID { get; set; }
		public int ContestID { get; set; }
		public string FileUID { get; set; }
		public string FileType { get; set; }

		public FeedPhoto(int photoID, int contestID, string fileUID, string fileType)
		{
			PhotoID = photoID;
			ContestID = contestID;
			FileUID = fileUID;
			FileType = fileType;
		}
	}

	public class FeedList : List<FeedItem>
	{
	}
}
