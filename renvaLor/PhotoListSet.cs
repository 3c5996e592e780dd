namespace renvaLor
{
	public enum PhotoListType
	{
		ranking,
		recent,
		random,
		voteselection,
		// The newest photos first: the same list as recent.
		New = recent,
		// The names the Android layer uses; Users is the vote list VoteListView shows, MyPhotos the list type a vote there
		// leaves on the contest (ReadListType), which PhotoListView does not take over.
		All = ranking, Highest = ranking, ListByTop = ranking, Recent = recent, ListByTime = recent,
		Random = random, ListByRandom = random, ListByVote = voteselection, MyPhotos = voteselection, Users = voteselection
	}

	/// <summary>
	/// One photo list per PhotoListType, all belonging to the contest that GetContest returns.
	/// </summary>
	public interface IPhotoListSet
	{
		Contest GetContest();
		PhotoList GetListByType(PhotoListType type);
		Photo GetPos(PhotoListType type,int pos);
		Photo GetByID(PhotoListType type,int id);
		int	GetPosByID(PhotoListType type,int id);
		int GetCount(PhotoListType type);
		void Add(PhotoListType type,Photo item); 
		void Clear();
	}
}
