namespace renvaLor
{
	public enum PhotoListType
	{
		ranking,
		recent,
		random,
		voteselection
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
