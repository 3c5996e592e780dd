using System.Collections.Generic;

namespace renvaLor {
	/// <summary>
	/// Follow class
	/// </summary>
	public class Follow {
		/// <summary>
		/// Gets or sets the name of the target display.
		/// </summary>
		/// <value>The name of the target display.</value>
        public string TargetDisplayName { get; set; }
		/// <summary>
		/// Gets or sets the name of the follower display.
		/// </summary>
		/// <value>The name of the follower display.</value>
        public string FollowerDisplayName { get; set; }
		/// <summary>
		/// Gets or sets the target account I.
		/// </summary>
		/// <value>The target account I.</value>
		public int TargetAccountID { get; set; }
		/// <summary>
		/// Gets or sets the follower account I.
		/// </summary>
		/// <value>The follower account I.</value>
		public int FollowerAccountID { get; set; }
		/// <summary>
		/// Gets or sets the name of the target photo.
		/// </summary>
		/// <value>The name of the target photo.</value>
		public string TargetPhotoName { get; set; }
		/// <summary>
		/// Gets or sets the name of the follower photo.
		/// </summary>
		/// <value>The name of the follower photo.</value>
		public string FollowerPhotoName { get; set; }
		/// <summary>
		/// Gets or sets the im following target.
		/// </summary>
		/// <value>The im following target.</value>
		public int ImFollowingTarget { get; set; }
		/// <summary>
		/// Gets or sets the im following follower.
		/// </summary>
		/// <value>The im following follower.</value>
		public int ImFollowingFollower { get; set; }
		/// <summary>
		/// Gets or sets the target is public.
		/// </summary>
		/// <value>The target is public.</value>
		public int TargetIsPublic { get; set; }
		/// <summary>
		/// Gets or sets the follower is public.
		/// </summary>
		/// <value>The follower is public.</value>
		public int FollowerIsPublic { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="renvaLor.Follow"/> class.
		/// </summary>
		/// <param name="targetID">Target I.</param>
		/// <param name="followerID">Follower I.</param>
		/// <param name="targetDisplayName">Target display name.</param>
		/// <param name="followerDisplayName">Follower display name.</param>
		/// <param name="targetPhotoName">Target photo name.</param>
		/// <param name="followerPhotoName">Follower photo name.</param>
		/// <param name="imFollowingTarget">Im following target.</param>
		/// <param name="imFollowingFollower">Im following follower.</param>
		/// <param name="targetIsPublic">Target is public.</param>
		/// <param name="followerIsPublic">Follower is public.</param>
		public Follow(int targetID, int followerID, string targetDisplayName, string followerDisplayName, string targetPhotoName,
			string followerPhotoName, int imFollowingTarget, int imFollowingFollower, int targetIsPublic, int followerIsPublic)
		{
			// Both IDs come first and are plain ints. A call that passes the follower before the
			// target compiles and stores them reversed. Every Target/Follower pair below keeps the
			// same target-then-follower order.
			TargetAccountID = targetID;
			FollowerAccountID = followerID;
			TargetDisplayName = targetDisplayName;
			FollowerDisplayName = followerDisplayName;
			TargetPhotoName = targetPhotoName;
			FollowerPhotoName = followerPhotoName;
			// These are stored as ints exactly as passed. Nothing here limits them to 0 or 1, so
			// any check against a specific value depends on what callers supply.
			ImFollowingTarget = imFollowingTarget;
			ImFollowingFollower = imFollowingFollower;
			// Like the following flags, these are ints with no range check, one for each side of
			// the pair.
			TargetIsPublic = targetIsPublic;
			FollowerIsPublic = followerIsPublic;
		}

		/// <summary>
		/// To the string.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			// Returns the target's name only; the follower's name never appears in this text. A
			// null TargetDisplayName gives null.
			return TargetDisplayName;

		}
    }

	/// <summary>
	/// Follow list.
	/// </summary>
    public class FollowList : List<Follow>
    {
		/// <summary>
		/// The profile.
		/// </summary>
		public LoginData Profile;

		/// <summary>
		/// Initializes a new instance of the <see cref="renvaLor.FollowList"/> class.
		/// </summary>
        public FollowList()
            : base()
        { }
    }
}
