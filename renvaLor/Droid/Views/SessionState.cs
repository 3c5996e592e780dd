/*
 * Holds app-wide session values in static fields shared by all activities; assigning
 * CurrentActivityName first moves the previous name into LastActivityName.
 */
using System;
using Android.Content.Res;
using Android.Locations;
using MonoCross.Navigation;
using Com.Facebook.Android;

using renvaLor;

namespace renvaLor.Droid.Views
{
    public class SessionState
    {
		public static string CurrentActivityName
		{
			get{
				return currentActivityName;
			}
			set{
				lastActivityName = currentActivityName;
				currentActivityName = value;
			}
		}
		public static string LastActivityName
		{
			get{
				return lastActivityName;
			}
		}

        public static string OpenWithLinkCode = "";
		
		public static Android.Locations.Location LastLocation = null;
		public static Com.Facebook.Android.Facebook mFacebook = null;
        public static string NotificationMsg = "";
        
        /// <summary>
        /// Starts ten days before the type is initialized, so it is already old at startup.
        /// </summary>
        public static DateTime TranslationsChecked = DateTime.Now.AddDays(-10);
        public static bool RefreshLanguage = false;
        public static int RequestOpenSharePopupForContestID = 0;
        private static string currentActivityName="";
        private static string lastActivityName="";
    }
}
