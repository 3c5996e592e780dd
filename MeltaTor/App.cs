/*
 * Sets the app title and registers each navigation route pattern with its controller when the app
 * loads, then starts navigation at the empty route.
 */
using MonoCross.Navigation;
using MeltaTor.Controllers;

namespace MeltaTor
{
	public class App : MXApplication
	{
		public override void OnAppLoad ()
		{
			Title = "Camorka";
			NavigationMap.Add ("", new SplashController ());
			NavigationMap.Add ("simplelogin", new LoginController ());
			NavigationMap.Add ("signup", new SignupController ());
			NavigationMap.Add ("settings", new SettingsController ());
			NavigationMap.Add ("invite", new InviteController ());
			NavigationMap.Add ("menu", new MenusController ());
			// Segments in braces, such as {challengeID}, are placeholders in the route pattern.
			NavigationMap.Add ("game/{challengeID}", new GameController ());
			NavigationMap.Add ("ranking", new RankingController ());
			NavigationMap.Add ("challenges", new ChallengesController ());
			NavigationMap.Add ("challenge/{challengeID}/{invite}", new ChallengeDetailController ());
			// The empty route is the one mapped to SplashController above.
			NavigateOnLoad = "";
		}
	}
}
