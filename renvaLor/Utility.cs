using System;

#if MELTATOR
namespace MeltaTor
#else
namespace renvaLor
#endif
{
	/// <summary>
	/// Logging used by the cores of both apps. The Android layer posts error reports itself (MainReceiver.SendErrorReport).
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
