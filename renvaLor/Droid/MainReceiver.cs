/*
 * Starts the MonoCross app when this broadcast arrives. It sets up the Android container, maps
 * each model type to the view that renders it, then navigates to the empty route, carrying a
 * startup code from the intent when one is present. Unhandled exceptions go to the local text log
 * and to SendErrorReport, which posts them with the app version and the signed-in account.
 */
using Android.App;
using Android.Content;
using Android.Util;
using MonoCross.Droid;
using MonoCross.Navigation;
using System;
using System.Collections.Generic;

namespace renvaLor.Droid
{
	[BroadcastReceiver()]
	[IntentFilter(new[] { "MonoCross.MainReceiver.renvaLor" })]

	public class MainReceiver : BroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			// Attached before any setup so exceptions thrown by the container initialization and
			// navigation below reach the report path.
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
			Log.Debug("MainReceiver", "OnReceive");
			
			// MonoCross DroidContainer Initialization
			MXDroidContainer.Initialize(new App(), context.ApplicationContext);

			// Handler/View Associations
			MXContainer.AddView<Splash>(typeof(Views.MainSplashView));
			// Each AddView pairs a model type with the view class shown for that model; all
			// pairings run before Navigate so the lookup can find them.
			MXContainer.AddView<SimpleLoginData>(typeof(Views.LoginView));
			MXContainer.AddView<SignupLoginData>(typeof(Views.SignupView));
			MXContainer.AddView<SettingsData>(typeof(Views.SettingsView));
			MXContainer.AddView<CreateContestData>(typeof(Views.CreateContestView));
			MXContainer.AddView<ProfileListSet>(typeof(Views.ProfileView));
			MXContainer.AddView<ProfileEditData>(typeof(Views.ProfileEditView));
			MXContainer.AddView<FeedList>(typeof(Views.FeedListView));
			MXContainer.AddView<FollowList>(typeof(Views.FollowersView));
			MXContainer.AddView<SearchList>(typeof(Views.SearchView));
			MXContainer.AddView<ContestListSet>(typeof(Views.ContestListView));
			MXContainer.AddView<CarouselListSet>(typeof(Views.PhotoCarouselView));
			MXContainer.AddView<PhotoListSet>(typeof(Views.PhotoListView));
			MXContainer.AddView<LikesList>(typeof(Views.LikesListView));
			MXContainer.AddView<Photo>(typeof(Views.PhotoView));
			MXContainer.AddView<PhotoUpload>(typeof(Views.PhotoUploadView));
			MXContainer.AddView<VoteListSet>(typeof(Views.VoteListView));
			MXContainer.AddView<InviteList>(typeof(Views.InviteView));
			MXContainer.AddView<RankingListSet>(typeof(Views.RankingView));

			//process intent data  --- only if this is not a usual start(from main activity) but started by pressing an url.
			string urlString = intent.GetStringExtra("startupcode");
			// Null (no extra) and empty both count as a plain launch, which goes to the empty
			// route with no parameters.
			if (urlString != null && urlString != "")
			{
				Utility.AddToTextLog("receiver got evdavan url: " + urlString);
				Dictionary<string, string> queryData = new Dictionary<string, string>();
				queryData.Add("startupcode", urlString);
				
				// The code travels as a "startupcode" parameter on the same empty route a plain
				// launch uses, so that route's controller decides what to do with it.
				MXContainer.Navigate(null, "", queryData);
			} else
				MXContainer.Navigate(null, "");
		}

		private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
		{
			Utility.AddToTextLog("ANDROID UNHANDLED ECXEPTION1:" + args.ExceptionObject.ToString());
			SendErrorReport("ANDROID UNHANDLED ECXEPTION1:" + args.ExceptionObject.ToString());
		}

		// The account part is DisplayName/Email/AccountID, or the literal "null" when no one is
		// signed in. The version lookup and the POST share one try block, so a failure in either
		// is written to the text log and not rethrown.
		public static void SendErrorReport(string data)
		{
			string login = "null";
			if (BLService.login != null)
				login = BLService.login.DisplayName + "/" + BLService.login.Email + "/" + BLService.login.AccountID.ToString();
			try
			{
				string ver = global::Android.App.Application.Context.PackageManager.GetPackageInfo(global::Android.App.Application.Context.PackageName, 0).VersionName;
				
				// Every newline, including the two separators added here, becomes <br />, so the
				// posted body is a single line.
				HttpSender.POSTString("https://www.reports.example/api/sendreport.php", (DateTime.Now.ToString () + "  ver:" + ver + "\n" + login + "\n" + data).Replace("\n", "<br />"));
			}
			catch (Exception e)
			{
				Utility.AddToTextLog("ANDROID SENDREPORT EXCEPTION:" + e.Message);
			}
		}
	}
}
