using System;
using System.Collections.Generic;

namespace renvaLor
{
	/// <summary>
	/// One list per list type; the contest, photo and ranking list sets build on it. Positions and
	/// ids not in a list give null (GetPos, GetByID) or -1 (GetPosByID).
	/// </summary>
	public class ListSet<TType, TList, TItem> where TList : List<TItem>, new() where TItem : class
	{
		readonly Dictionary<TType, TList> lists = new Dictionary<TType, TList>();
		readonly Func<TItem, int> idOf;

		protected ListSet(Func<TItem, int> idOf)
		{
			this.idOf = idOf;
		}

		public TList GetListByType(TType type)
		{
			TList list;
			if (!lists.TryGetValue(type, out list))
				lists[type] = list = new TList();
			return list;
		}

		public TItem GetPos(TType type, int pos)
		{
			TList list = GetListByType(type);
			return pos >= 0 && pos < list.Count ? list[pos] : null;
		}

		public int GetPosByID(TType type, int id)
		{
			return GetListByType(type).FindIndex(item => idOf(item) == id);
		}

		public TItem GetByID(TType type, int id)
		{
			return GetPos(type, GetPosByID(type, id));
		}

		public int GetCount(TType type)
		{
			return GetListByType(type).Count;
		}

		public void Add(TType type, TItem item)
		{
			GetListByType(type).Add(item);
		}

		public void Clear()
		{
			foreach (TList list in lists.Values)
				list.Clear();
		}
	}
}
