namespace renvaLor
{
	public enum ContestListSortType
	{
		featured,
		popular,
		newfirst,
		ending
	}

	public enum ContestListType
	{
		active,
		ended,
		running,
		history,
		comingsoon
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
