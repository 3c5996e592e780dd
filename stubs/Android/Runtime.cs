// Stand-in for Android: Android.Runtime (binding attributes and helpers) and the framework's own resource ids (Android.Resource).
using System;

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	public static class ResourceIdManager { public static void UpdateIdValues() { } }

	public static class Extensions
	{
		/// <summary>
		/// This is a plain cast, so it throws InvalidCastException where the bound JavaCast would
		/// ask Java for the type and wrap the object anew.
		/// </summary>
		public static T JavaCast<T>(this Java.Lang.Object o) where T : class { return (T)(object)o; }
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { }
		public RegisterAttribute(string name, string signature, string connector) { }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute { public bool AllMembers { get; set; } }
}

namespace Android
{
	// Framework resource ids (android.R).
	public static class Resource
	{
		public static class Attribute
		{
			public const int StateFocused = 16842908, StatePressed = 16842919, StateSelected = 16842913,
				StateEnabled = 16842910, StateChecked = 16842912;
		}
		public static class Drawable { public const int SymActionEmail = 17301570, IcDialogAlert = 17301543; }
		public static class Id { public const int Content = 16908290, List = 16908298, Empty = 16908292, Text1 = 16908308; }
		public static class Style { public const int ThemeNoTitleBar = 16973830; }
	}
}
