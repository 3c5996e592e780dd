/*
 * Search result kinds; capitalised names alias the lowercase members' values.
 */
namespace renvaLor
{
	public enum SearchItemType
	{
		photo,
		profile,
		contest,
		Photo = photo, Profile = profile, Contest = contest
	}
}
