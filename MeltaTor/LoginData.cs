using System;

namespace MeltaTor
{
	/// <summary>
	/// The logged-in account: one A_Account row from the server, kept locally in LOGINDATA.
	/// </summary>
	public class LoginData
	{
		public int AccountID { get; set; }
		public string Email { get; set; }
		public string Password { get; set; }
		public string DisplayName { get; set; }
		public string FullName { get; set; }
		public int RegionID { get; set; }
		public string Zip { get; set; }
		public string StreetAddress { get; set; }
		public DateTime LastUpdate { get; set; }
		public string Lang { get; set; }
		public int CountryID { get; set; }
		public int IsPublic { get; set; }
		public int DetectLocation { get; set; }
		public int ShareFacebook { get; set; }
		public int ShareTwitter { get; set; }
		public string LocationName { get; set; }
		public string PhotoName { get; set; }
		public int TeamPlays { get; set; }
		public int Challenges { get; set; }
		public int HighScore { get; set; }
		public int Tools1 { get; set; }
		public int Tools2 { get; set; }
		public int Tools3 { get; set; }
		public int AdsStatus { get; set; }
		/// <summary>
		/// When the EULA was accepted; null while it is not.
		/// </summary>
		public DateTime? AcceptedEULA { get; set; }
		/// <summary>
		/// Level a new game starts at; the view keeps it in the preference "StartLevel".
		/// </summary>
		public int StartLevel { get; set; }

		public LoginData(int accountID, string email, string password, string displayName, string fullName, int regionID, string zip, string streetAddress, DateTime lastUpdate, string language, int countryID,
			int isPublic, int detectLocation, int shareFacebook, int shareTwitter, string locationName, string photoName,
			int teamplays, int challenges, int highScore, int tools1, int tools2, int tools3, int adsStatus)
		{
			AccountID = accountID;
			Email = email;
			Password = password;
			DisplayName = displayName;
			FullName = fullName;
			RegionID = regionID;
			Zip = zip;
			StreetAddress = streetAddress;
			LastUpdate = lastUpdate;
			Lang = language;
			CountryID = countryID;
			IsPublic = isPublic;
			DetectLocation = detectLocation;
			ShareFacebook = shareFacebook;
			ShareTwitter = shareTwitter;
			LocationName = locationName;
			PhotoName = photoName;
			TeamPlays = teamplays;
			Challenges = challenges;
			HighScore = highScore;
			Tools1 = tools1;
			Tools2 = tools2;
			Tools3 = tools3;
			AdsStatus = adsStatus;
		}
	}

	/// <summary>
	/// Model of the e-mail login screen; the screen keeps its own fields.
	/// </summary>
	public class SimpleLoginData
	{
	}
}
