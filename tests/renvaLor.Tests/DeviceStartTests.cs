/*
 * Starts a fresh app on the device and checks that the splash's log-in, sign-up and Facebook
 * buttons each open their screen, going back to the splash between them.
 */
using Xunit;

namespace renvaLor.Tests
{
	public class DeviceStartTests
	{
		[Fact]
		public void SplashReachesMainReceiverAndEachChoiceOpensItsScreen()
		{
			var device = OnDevice.Start();
			try
			{
				string splash = device.Do("screen");
				Assert.StartsWith("MainSplashView", splash);
				Assert.StartsWith("LoginView", device.Do("tap LOG IN", "screen"));
				Assert.StartsWith("SignupView", device.Do("back", "tap SIGN UP", "screen"));
				Assert.Contains("dialog \"Log in to Facebook\"", device.Do("back", "tap Sign in with Facebook", "screen"));
			}
			finally
			{
				device.Stop();
			}
		}
	}
}
