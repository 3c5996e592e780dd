using System.Collections.Generic;

namespace renvaLor
{
	/// <summary>
	/// One search hit (T_Search): a photo, profile or contest.
	/// </summary>
	public class SearchItem
	{
		public SearchItemType Type { get; set; }
		public string DisplayText { get; set; }
		public int ItemID { get; set; }

		public SearchItem(SearchItemType type, string displayText, int itemID)
		{
			Type = type;
			DisplayText = displayText;
			ItemID = itemID;
		}

		public override string ToString()
		{
			return DisplayText;
		}
	}

	/// <summary>
	/// The hits for SearchText.
	/// </summary>
	public class SearchList : List<SearchItem>
	{
		public string SearchText { get; set; }
	}
}
