/*
 * Ranking scopes start at 1; default zero matches no named member.
 */
namespace renvaLor
{
	public enum RankingListType
	{
		global = 1,
		local = 2,
		friends = 3,
		WorldTop = global, RegionTop = local, FriendTop = friends
	}
}
