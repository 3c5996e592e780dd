using System;

namespace renvaLor
{
	/// <summary>
	/// Logging used by the core. The Android layer posts error reports itself (MainReceiver.SendErrorReport).
	/// </summary>
	public static class Utility
	{
		public static void AddToTextLog(string text)
		{
			Console.WriteLine(text);
		}

		public static void SendErrorReport(string text)
		{
			AddToTextLog("Error report: " + text);
		}
	}
}
