using System;
using System.Collections.Generic;
using System.IO;
using MonoCross.Navigation;
using renvaLor;
using renvaLor.Controllers;
using Xunit;

// The core keeps its state in statics (BLService.login, MXContainer.Instance): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace renvaLor.Tests
{
	public class CoreTests
	{
		class View<T> { }

		// Records the controller and view that a navigation ends at, instead of starting a screen.
		class TestContainer : MXContainer
		{
			public IMXController Controller;
			public Type View;
			public TestContainer(MXApplication app) : base(app) { Instance = this; }
			protected override void ShowView(IMXView fromView, IMXController controller, Type viewType)
			{
				Controller = controller;
				View = viewType;
			}
		}

		[Fact]
		public void RoutesReachTheirControllersWithTheUrlParameters()
		{
			var container = new TestContainer(new App());
			MXContainer.AddView<ProfileListSet>(typeof(View<ProfileListSet>));
			MXContainer.AddView<InviteList>(typeof(View<InviteList>));
			MXContainer.AddView<Splash>(typeof(View<Splash>));

			MXContainer.Navigate(null, "profile/42");
			Assert.Equal(42, Assert.IsType<ProfileController>(container.Controller).AccountID);
			Assert.Equal(typeof(View<ProfileListSet>), container.View);

			MXContainer.Navigate(null, "invite/7/1");
			var invite = Assert.IsType<InviteController>(container.Controller);
			Assert.Equal(7, invite.ContestID);
			Assert.True(invite.JustCreated);

			MXContainer.Navigate(null, "", new Dictionary<string, string> { { "startupcode", "abc" } });
			Assert.Equal("abc", Assert.IsType<SplashController>(container.Controller).StartupCode);

			// The search text travels Base64-encoded, '-' and '_' standing for '+' and '/'. Nobody is
			// signed in, so the search itself fails, after the controller has taken the decoded text.
			BLService.login = null;
			Assert.ThrowsAny<Exception>(() => MXContainer.Navigate(null, "search/d2hvPz8-IGRvZ3M_Pg=="));
			var search = (SearchController)container.App.NavigationMap.Find(n => n.Pattern == "search/{Search}").Controller;
			Assert.Equal("who??> dogs?>", search.Model.SearchText);
		}

		[Fact]
		public void StoredLoginReadsBack()
		{
			// HOME is set to a folder of the tests' own in test.runsettings.
			string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			Assert.StartsWith("/tmp/", home);
			Directory.CreateDirectory(home);
			DbHelper.ClearLoginDb();
			Assert.Null(DbHelper.GetStoredLogin());

			DbHelper.SaveStoredLogin(new LoginData(5, "ann@example.org", "pw", "Ann", "Ann Smith", 3, "10111", "Street 1",
				new DateTime(2020, 1, 2, 3, 4, 5), "en", 2, 1, 0, 1, 0, "Tallinn", "ann.jpg", 10, 20, 5, 7, 2, "fb1"));
			LoginData read = DbHelper.GetStoredLogin();
			Assert.True(File.Exists(Path.Combine(home, "renvalorS.db3")));
			Assert.Equal(5, read.AccountID);
			Assert.Equal("ann@example.org", read.Email);
			Assert.Equal("Tallinn", read.LocationName);
			Assert.Equal(5, read.Entries);
			Assert.Equal("fb1", read.FacebookID);
		}

		// A text that a language lacks is shown in English: the terms of service in Finnish, "less than" in German.
		[Fact]
		public void TextsALanguageLacksAreShownInEnglish()
		{
			Assert.Equal(Translations.MSG("legaltext", "en"), Translations.MSG("legaltext", "fi"));
			string lang = BLService.lang;
			BLService.lang = "de";
			try
			{
				Assert.Equal("less than 2 Tage übrig", Translations.MakeTimeLeftString(TimeSpan.FromHours(30)));
			}
			finally
			{
				BLService.lang = lang;
			}
		}
	}
}
