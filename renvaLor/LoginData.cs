/*
 * Holds one account's profile and settings as plain properties, with no checks and no derived
 * values. The single constructor sets most properties but leaves GlobalRank at 0 and AcceptedEULA
 * and VersionInfo at null, so code that has those values must assign them afterwards. ToString
 * gives the display name.
 */
using System;

namespace renvaLor
{
	/// <summary>
	/// The signed-in account (BLService.login, LOGINDATA) or a member's profile (T_Account).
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
		public int PhotoPts { get; set; }
		public int CriticPts { get; set; }
		public int Entries { get; set; }
		/// <summary>Bit mask of NotificationFlag values.</summary>
		public int NotificationFlags { get; set; }
		public int Powerlikes { get; set; }
		public string FacebookID { get; set; }
		public int GlobalRank { get; set; }
		/// <summary>When the terms of service were accepted; null until then.</summary>
		public DateTime? AcceptedEULA { get; set; }
		public string VersionInfo { get; set; }

		/// <summary>
		/// Each argument goes straight to the property of the same name, and strings are stored as
		/// given, so null stays null. Example: new LoginData(5, ...) gives AccountID 5, GlobalRank
		/// 0 and AcceptedEULA null until they are set.
		/// </summary>
		public LoginData(int accountID, string email, string password, string displayName, string fullName, int regionID,
			string zip, string streetAddress, DateTime lastUpdate, string lang, int countryID, int isPublic,
			int detectLocation, int shareFacebook, int shareTwitter, string locationName, string photoName, int photoPts,
			int criticPts, int entries, int notificationFlags, int powerlikes, string facebookID)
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
			Lang = lang;
			CountryID = countryID;
			IsPublic = isPublic;
			DetectLocation = detectLocation;
			ShareFacebook = shareFacebook;
			ShareTwitter = shareTwitter;
			LocationName = locationName;
			PhotoName = photoName;
			PhotoPts = photoPts;
			CriticPts = criticPts;
			Entries = entries;
			NotificationFlags = notificationFlags;
			Powerlikes = powerlikes;
			FacebookID = facebookID;
		}

		/// <summary>
		/// Gives null when DisplayName is null, so any text built from this object may come out
		/// empty.
		/// </summary>
		public override string ToString()
		{
			return DisplayName;
		}
	}

	/// <summary>Model of the e-mail sign-in screen; it holds no data.</summary>
	public class SimpleLoginData { }

	/// <summary>Model of the signup screen; it holds no data.</summary>
	public class SignupLoginData { }
}
