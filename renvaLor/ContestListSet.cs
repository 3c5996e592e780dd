namespace renvaLor
{
	public enum ContestListSortType
	{
		featured,
		popular,
		newfirst,
		ending,
		// The names the Android layer uses.
		Featured = featured, Popular = popular, NewestFirst = newfirst, Newest = newfirst, Ending = ending, EndingSoon = ending
	}

	public enum ContestListType
	{
		active,
		ended,
		running,
		history,
		comingsoon,
		// The names the Android layer uses; a profile's contests are kept under active.
		Active = active, Ended = ended, Coming = comingsoon, New = active
	}

	/// <summary>
	/// Holds a separate contest list for each ContestListType; GetPos looks up by position, GetByID
	/// by contest id.
	/// </summary>
	public interface IContestListSet
	{
		string ContestGroup {get;set;}
		ContestList GetListByType(ContestListType type);
		Contest GetPos(ContestListType type,int pos);
		Contest GetByID(ContestListType type,int id);
		void Add(ContestListType type,Contest item); 
		int GetCount(ContestListType type);
		void Clear();
	}
}
