/*
 * Holds the fixed navigation bar height, 44, for layout code.
 */
namespace renvaLor.Droid
{
	public static class CamorkaConsts
	{
		public static class UIElementMetrics
		{
			public const float NavBarHeight = 44;
		}
	}
}
