/*
 * Builds the app's navigation table when the app loads, pairing each URL pattern with a controller
 * instance, then starts on the empty route. Braced segments such as {Contest} mark the parts of a
 * pattern that vary from one navigation to the next. Every route is added before the start route
 * is set, so that route already exists.
 */
using MonoCross.Navigation;
using renvaLor.Controllers;
namespace renvaLor
{
    public class App : MXApplication
    {
        public override void OnAppLoad()
        {
            base.Title = "Camorka";
            NavigationMap.Add("", new SplashController());

            NavigationMap.Add("simplelogin", new LoginController());
            // One controller class serves three routes as separate instances, each given the
            // filter string that matches its own pattern.
            NavigationMap.Add("all", new ContestListController("all"));
            NavigationMap.Add("locals", new ContestListController("locals"));
            NavigationMap.Add("globals", new ContestListController("globals"));
            NavigationMap.Add("signup", new SignupController());
            NavigationMap.Add("profile/{Profile}", new ProfileController());
            NavigationMap.Add("editprofile/{Profile}", new ProfileEditController());
            NavigationMap.Add("feed/{Profile}", new FeedController());
            NavigationMap.Add("follow/{Profile}", new FollowsController());
            NavigationMap.Add("search/{Search}", new SearchController());
            NavigationMap.Add("settings", new SettingsController());
            NavigationMap.Add("createcontest", new CreateContestController());
            NavigationMap.Add("vote/{MainMenu}/{Contest}", new VoteListController());
            NavigationMap.Add("photolist/{MainMenu}/{Contest}", new PhotoListController());

            // Carousel and single-photo routes take the same five segments, so a URL moves between
            // them by changing only its first word.
            NavigationMap.Add("carousel/{MainMenu}/{Contest}/{Photo}/{FinishAfterVote}/{PhotoListType}", new PhotoCarouselController());
            NavigationMap.Add("photo/{MainMenu}/{Contest}/{Photo}/{FinishAfterVote}/{PhotoListType}", new PhotoController());

            NavigationMap.Add("upload/{MainMenu}/{Contest}/{Media}/{ListType}", new PhotoUploadController());

            NavigationMap.Add("likes/{Photo}/{Comment}", new LikesController());
            NavigationMap.Add("invite/{Contest}/{JustCreated}", new InviteController());

            NavigationMap.Add("ranking", new RankingController());

            // The empty string picks the splash route registered above.
            NavigateOnLoad = "";
        }
    }
}
