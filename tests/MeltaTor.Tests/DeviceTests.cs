using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Android.Hosting;
using Xunit;

namespace MeltaTor.Tests
{
	// MeltaTor started on the device stand-in (stubs/Android) against the server stand-in ServerJobsTests starts.
	public class DeviceTests
	{
		internal static Device Start(string data = null)
		{
			RuntimeHelpers.RunClassConstructor(typeof(ServerJobsTests).TypeHandle);
			// A new app process: no Facebook session is open yet, and the sign-in listeners that earlier starts' splash
			// screens added are gone.
			typeof(Com.Facebook.Session).GetProperty("ActiveSession").SetValue(null, null);
			var listeners = typeof(MeltaTor.Droid.Views.MainSplashView.SessionEvents).GetField("mAuthListeners", BindingFlags.NonPublic | BindingFlags.Static);
			listeners.FieldType.GetMethod("Clear").Invoke(listeners.GetValue(null), null);
			string root = AppDomain.CurrentDomain.BaseDirectory, app = Path.Combine(root, "MeltaTor.dll");
			while (!Directory.Exists(Path.Combine(root, "MeltaTor", "Resources"))) root = Path.GetDirectoryName(root);
			Device device = Device.Start(app, Path.Combine(root, "MeltaTor", "Resources"), Path.Combine(root, "MeltaTor", "Assets"),
				data ?? Path.Combine(Path.GetTempPath(), "meltator-device-" + Guid.NewGuid().ToString("N")));
			// The splash shows its sign-in choices once it has checked the connection.
			for (int i = 0; i < 15 && Regex.IsMatch(device.Run("screen"), "^MainSplashView(?!.*PLAY AS GUEST)", RegexOptions.Singleline); i++) device.Run("wait 200");
			return device;
		}

		internal static string Tap(Device device, string text)
		{
			device.Run("tap " + text);
			return device.Run("screen");
		}

		[Fact]
		public void SplashReachesMainReceiverAndEachChoiceOpensItsScreen()
		{
			Device device = Start();
			try
			{
				string splash = device.Run("screen");
				Assert.StartsWith("MainSplashView", splash);
				foreach (string choice in new[] { "PLAY AS GUEST", "LOG IN", "SIGN UP (free)", "Sign in with Facebook (free)" })
					Assert.Contains("Button \"" + choice + "\"", splash);
				Assert.StartsWith("LoginView", Tap(device, "LOG IN"));
				device.Run("back");
				Assert.StartsWith("SignupView", Tap(device, "SIGN UP (free)"));
				device.Run("back");
				Assert.StartsWith("MenuView", Tap(device, "PLAY AS GUEST"));
				device.Run("back");
				Assert.Contains("dialog \"Log in to Facebook\"", Tap(device, "Sign in with Facebook (free)"));
			}
			finally
			{
				device.Stop();
			}
		}

		// The tools popup's earn button asks before turning ads back on (its dialog once threw on its button list).
		[Fact]
		public void EarnToolsAsksBeforeTurningAdsOn()
		{
			Device device = Start();
			try
			{
				device.Run("tap PLAY AS GUEST");
				device.Run("tap START NEW GAME");
				device.Run("touch 377 575");
				device.Run("tap TURN ADS OFF");
				device.Run("touch 377 575");
				device.Run("tap EARN TOOLS");
				device.Run("tap Yes");
				Assert.Equal("1", MeltaTor.Droid.Helper.ReadSetting("AdsStatus"));
				device.Run("back");
			}
			finally
			{
				device.Stop();
			}
		}
	}
}
