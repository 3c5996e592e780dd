using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Hosting;

namespace renvaLor.Tests
{
	// renvaLor started on the device stand-in (stubs/Android) against the server stand-in ServerJobsTests starts.
	static class OnDevice
	{
		// fresh: a newly installed app, without the data (stored login, preferences) of earlier starts.
		public static Device Start(bool fresh = true)
		{
			RuntimeHelpers.RunClassConstructor(typeof(ServerJobsTests).TypeHandle);
			string data = Data();
			if (fresh) Clear(data);
			new ServerJobsTests();
			// A new app process: the Facebook sign-in listeners that earlier starts' splash screens added are gone.
			var listeners = typeof(renvaLor.Droid.Views.MainSplashView.SessionEvents).GetField("mAuthListeners", BindingFlags.NonPublic | BindingFlags.Static);
			listeners.FieldType.GetMethod("Clear").Invoke(listeners.GetValue(null), null);
			string root = AppDomain.CurrentDomain.BaseDirectory, app = Path.Combine(root, "renvaLor.dll");
			while (!Directory.Exists(Path.Combine(root, "renvaLor", "Resources"))) root = Path.GetDirectoryName(root);
			Device device = Device.Start(app, Path.Combine(root, "renvaLor", "Resources"), Path.Combine(root, "renvaLor", "Assets"),
				data);
			if (fresh) device.Until("Button \"SIGN UP\"");
			return device;
		}

		// The app keeps its data in the home folder; test.runsettings makes that a folder of the tests' own,
		// the only one they delete. Run otherwise, they stop here and leave the home folder alone.
		public static string Data()
		{
			string data = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			if (Path.GetFileName(data) != "renvaLor.Tests.home")
				throw new InvalidOperationException("Run the tests with test.runsettings (HOME=/tmp/renvaLor.Tests.home), not in " + data);
			return data;
		}

		// Deletes the app's data; a worker thread of the device stopped last may still write there for a moment.
		public static void Clear(string data)
		{
			for (int i = 0; Directory.Exists(data); i++)
				try { Directory.Delete(data, true); } catch (IOException) when (i < 10) { System.Threading.Thread.Sleep(100); }
		}

		// The screen once it shows the text (or after about 6 s, as it is then).
		public static string Until(this Device device, string shown)
		{
			string screen;
			for (int i = 0; !(screen = device.Run("screen")).Contains(shown) && i < 30; i++) device.Run("wait 200");
			return screen;
		}

		// Runs each command; returns the answer to the last one.
		public static string Do(this Device device, params string[] commands)
		{
			string answer = "";
			foreach (string command in commands) answer = device.Run(command);
			return answer;
		}
	}
}
