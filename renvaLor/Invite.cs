using System.Collections.Generic;

#if MELTATOR
namespace MeltaTor
#else
namespace renvaLor
#endif
{
	/// <summary>
	/// Invite.
	/// </summary>
	public class Invite
    {
		/// <summary>
		/// Gets or sets the account I.
		/// </summary>
		/// <value>The account I.</value>
        public int AccountID { get; set; }
		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The name of the display.</value>
        public string DisplayName { get; set; }
		/// <summary>
		/// Gets or sets the F.
		/// </summary>
		/// <value>The F.</value>
		public string FBID { get; set; }
		/// <summary>
		/// Gets or sets the email.
		/// </summary>
		/// <value>The email.</value>
        public string Email { get; set; }
		/// <summary>
		/// Gets or sets the photo link external.
		/// </summary>
		/// <value>The photo link external.</value>
        public string PhotoLinkExternal { get; set; }
		/// <summary>
		/// Gets or sets the photo link.
		/// </summary>
		/// <value>The photo link.</value>
        public string PhotoLink { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="renvaLor.Invite"/> invite F.
		/// </summary>
		/// <value><c>true</c> if invite F; otherwise, <c>false</c>.</value>
		public bool InviteFB { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="renvaLor.Invite"/> following.
		/// </summary>
		/// <value><c>true</c> if following; otherwise, <c>false</c>.</value>
		public bool Following { get; set; }

		/// <summary>
		/// There are four strings in a row (fbID, email, photoLinkExternal, photoLink) and two
		/// bools at the end, so swapped arguments compile unnoticed. Every value, null included, is
		/// stored without checks.
		/// </summary>
		public Invite(int accountID, string displayName, string fbID, string email, string photoLinkExternal,
			string photoLink, bool inviteFB, bool following)
		{
			DisplayName = displayName;
			AccountID = accountID;
			FBID = fbID;
			Email = email;
			PhotoLinkExternal = photoLinkExternal;
			PhotoLink = photoLink;
			// The two flags are independent; nothing here stops both from being true.
			InviteFB = inviteFB;
			Following = following;
		}

		/// <summary>
		/// To the string.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			// Shows the display name only; a null DisplayName gives null.
			return DisplayName;
		}
    }

	/// <summary>
	/// Invite list.
	/// </summary>
    public class InviteList : List<Invite>
    {
#if !MELTATOR
		/// <summary>
		/// Gets or sets the contest.
		/// </summary>
		/// <value>The contest.</value>
        public Contest contest { get; set; }
#endif

		/// <summary>
		/// Initializes a new instance of the <see cref="renvaLor.InviteList"/> class.
		/// </summary>
        public InviteList() { }
    }
}
