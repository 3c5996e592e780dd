/*
 * Holds one photo comment as the server sends it, with its like counts. ToString gives the comment
 * text, so lists show the text itself. CommentList is a plain list of these.
 */
using System;
using System.Collections.Generic;

namespace renvaLor
{
	/// <summary>
	/// A comment on a photo (A_Comment).
	/// </summary>
	public class Comment
	{
		public int ID { get; set; }
		/// <summary>The commenter's account.</summary>
		public int AccountID { get; set; }
		public string DisplayName { get; set; }
		public string CommentText { get; set; }
		public DateTime CommentAdded { get; set; }
		/// <summary>The commenter's profile photo.</summary>
		public string PhotoName { get; set; }
		public int Likes { get; set; }
		public int MyLikes { get; set; }

		/// <summary>
		/// fromAccountID is stored as AccountID and created as CommentAdded.
		/// </summary>
		public Comment(int id, int fromAccountID, string displayName, string commentText, DateTime created, string photoName,
			int likes, int myLikes)
		{
			ID = id;
			AccountID = fromAccountID;
			DisplayName = displayName;
			CommentText = commentText;
			CommentAdded = created;
			PhotoName = photoName;
			Likes = likes;
			MyLikes = myLikes;
		}

		public override string ToString()
		{
			return CommentText;
		}
	}

	public class CommentList : List<Comment>
	{
	}
}
