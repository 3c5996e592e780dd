using System;
using System.Collections.Generic;

namespace renvaLor
{
	/// <summary>
	/// Likes class.
	/// </summary>
    public class Like
    {
		/// <summary>
		/// Gets or sets the name of the display.
		/// </summary>
		/// <value>The name of the display.</value>
        public string DisplayName { get; set; }
		/// <summary>
		/// Gets or sets the account I.
		/// </summary>
		/// <value>The account I.</value>
		public int AccountID { get; set; }
		/// <summary>
		/// Gets or sets the comment I.
		/// </summary>
		/// <value>The comment I.</value>
		public int CommentID { get; set; }
		/// <summary>
		/// Gets or sets the photo I.
		/// </summary>
		/// <value>The photo I.</value>
		public int PhotoID { get; set; }
		/// <summary>
		/// Gets or sets the liked.
		/// </summary>
		/// <value>The liked.</value>
		public DateTime Liked { get; set; }
		/// <summary>
		/// Gets or sets the name of the photo.
		/// </summary>
		/// <value>The name of the photo.</value>
		public string PhotoName { get; set; }

		/// <summary>
		/// Parameter order differs from the property order and from the assignments below.
		/// commentID and photoID are adjacent ints, so swapping them at a call site compiles and
		/// silently mixes up the two IDs.
		/// </summary>
		public Like(int accountID, string displayName, int commentID, int photoID, DateTime liked, string photoName)
		{
			DisplayName = displayName;
			Liked = liked;
			AccountID = accountID;
			PhotoName = photoName;
			PhotoID = photoID;
			CommentID = commentID;
		}

		/// <summary>
		/// To the string.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			// Only the display name is returned, so a null DisplayName gives null here.
			return DisplayName;
		}
    }

	/// <summary>
	/// Likes list.
	/// </summary>
	public class LikesList : List<Like>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="renvaLor.LikesList"/> class.
		/// </summary>
		public LikesList()
			: base()
		{ }
	}
}
