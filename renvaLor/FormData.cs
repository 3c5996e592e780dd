using System.Collections.Generic;

namespace renvaLor
{
	/// <summary>
	/// Static sizes of the photo thumbnails (set by the Android layer for the screen); also the
	/// model of the splash screen.
	/// </summary>
	public class Splash
	{
		public static int ThumbWidth = 120;
		public static int ThumbHeight = 120;
		public static string ThumbCode = "t";
		public static int ThumbsOnRow = 4;
	}

	/// <summary>
	/// Model of the profile editing screen: the account and the chosen picture.
	/// </summary>
	public class ProfileEditData
	{
		public LoginData loginData;
		public string Filename { get; set; }
		public int Orientation { get; set; }

		public ProfileEditData(LoginData loginData)
		{
			this.loginData = loginData;
			Filename = "";
		}
	}

	/// <summary>
	/// Model of the settings screen.
	/// </summary>
	public class SettingsData
	{
		public LoginData loginData;

		public SettingsData(LoginData loginData)
		{
			this.loginData = loginData;
		}
	}

	/// <summary>
	/// Model of the create-contest screen.
	/// </summary>
	public class CreateContestData
	{
		public LoginData loginData;

		public CreateContestData(LoginData loginData)
		{
			this.loginData = loginData;
		}
	}

	/// <summary>
	/// Model of the upload screen: the contest and the photo to enter.
	/// </summary>
	public class PhotoUpload
	{
		public Contest Contest { get; set; }
		public string Filename { get; set; }
		public string Annotation { get; set; }
		public int Orientation { get; set; }
		public bool PublishToFB { get; set; }
		public bool PublishToFBEnabled { get; set; }
		public string UseFBToken { get; set; }

		public PhotoUpload(Contest contest, string filename, string annotation, int orientation)
		{
			Contest = contest;
			Filename = filename;
			Annotation = annotation;
			Orientation = orientation;
		}
	}

	public class MenuItem
	{
		public string DisplayName { get; set; }
		public string ItemType { get; set; }
		public string IconName { get; set; }
		public bool Enabled { get; set; }

		public MenuItem(string displayName, string itemType, string iconName, bool enabled)
		{
			DisplayName = displayName;
			ItemType = itemType;
			IconName = iconName;
			Enabled = enabled;
		}
	}

	public class Menus : List<MenuItem>
	{
		public LoginData login { get; set; }
	}
}
