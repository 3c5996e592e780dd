// Stand-in for the renvaLor server: builds the SQL batches the client runs (statements split by \x02).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace renvaLorServer
{
	public class Batch
	{
		const string Contest = "ID i,NameEN s,DescriptionEN s,StartTime s,EndTime s,HasPrize i,Photos i,Votes i,AllowMultiple i,MyRank i,MyPhotos i,PhotoUID1 s,PhotoType1 s,PhotoUID2 s,PhotoType2 s,PhotoUID3 s,PhotoType3 s,ReadLimit i,ReadOffset i,ReadListType i,AccountID i,Owner s,Organizer s,LogoImage s,IsLocal i,FeaturedRank i,CountryID i,PhotoLimit i,PrizeText s,PrizeImage s,RulesText s";
		const string Photo = "ID i,ContestID i,Annotation s,Submitted s,FileUID s,FileType s,DisplayName s,Votes i,CanVote i,Ranking i,AccountID i,Score r";
		const string Feed = "RowType i,AccountID i,PhotoID i,CommentID i,GroupText s,GroupDate s,ContestID i,DisplayName s,Photo s,FileUID s,FileType s,SingleDate s";
		const string Account = "ID i,AccountID i,Email s,Password s,DisplayName s,FullName s,RegionID i,Zip s,StreetAddress s,LastUpdate s,Language s,CountryID i,IsPublic i,DetectLocation i,ShareFacebook i,ShareTwitter i,LocationName s,Photo s,PhotoPts i,CriticPts i,Entries i,";
		public static readonly string[] Languages = { "DE", "EN", "ES", "ET", "FI", "FR", "IT", "LT", "LV", "RU", "SV" };
		static readonly string Names = string.Join(",", Languages.Select(l => "Name" + l + " s"));

		// The tables the client reads, with their columns in the order the client reads them by position
		// (i INTEGER, s TEXT, r REAL: Mono.Data.Sqlite's getters check the storage class).
		public static readonly Dictionary<string, string> Tables = new Dictionary<string, string>
		{
			{ "A_Account", Account + "FeedCount i,AcceptedEULA s,NotificationFlags i,Powerlikes i,FacebookID s" },
			{ "T_Account", Account + "NotificationFlags i,Powerlikes i,GlobalRank i,FacebookID s" },
			{ "A_Contest", Contest }, { "T_Contest", Contest },
			{ "A_Photo", Photo }, { "T_Photo", Photo }, { "T_VotePhoto", Photo + ",Step i" },
			{ "A_Comment", "ID i,ContestID i,PhotoID i,FromAccountID i,CommentCreated s,CommentText s,DisplayName s,Photo s,Likes i,MyLikes i" },
			{ "T_Follow", "TargetAccountID i,FollowerAccountID i,TargetDisplayName s,FollowerDisplayName s,TargetPhoto s,FollowerPhoto s,ImFollowingTarget i,ImFollowingFollower i,TargetIsPublic i,FollowerIsPublic i" },
			{ "T_Feed", Feed }, { "T_History", Feed },
			{ "T_Invite", "AccountID i,DisplayName s,FBID s,Email s,PhotoLinkExternal s,PhotoLink s,InviteFB i,Following i" },
			{ "T_Commentlike", "AccountID i,LikeCreated s,DisplayName s,Photo s,CommentID i" },
			{ "T_Vote", "AccountID i,Voted s,DisplayName s,Photo s,PhotoID i" },
			{ "T_Ranking", "AccountID i,DisplayName s,PhotoLink s,RankType i,RowType i,Rank i,Points i" },
			{ "T_Search", "Type i,Displaytext s,ItemID i" },
			{ "T_Request", "ContestID i,PhotoID i" },
			{ "T_LastCreated", "ContestID i,PhotoID i" },
			{ "P_Country", "ID i," + Names },
			{ "P_Region", "ID i,CountryID i," + Names },
		};

		readonly StringBuilder sql = new StringBuilder();

		public Batch Add(string statement)
		{
			sql.Append(statement).Append('\x02');
			return this;
		}

		public Batch Create(string table)
		{
			string columns = string.Join(",", Tables[table].Split(',').Select(c => c.Replace(" i", " INTEGER").Replace(" s", " TEXT").Replace(" r", " REAL")));
			return Add("CREATE TABLE IF NOT EXISTS " + table + " (" + columns + ")");
		}

		// Creates the table when missing and deletes its rows (all, or those matching where).
		public Batch Clear(string table, string where = null)
		{
			return Create(table).Add("DELETE FROM " + table + (where == null ? "" : " WHERE " + where));
		}

		public Batch Insert(string table, params object[] values)
		{
			return Add("INSERT INTO " + table + " VALUES (" + string.Join(",", values.Select(Literal)) + ")");
		}

		// An SQL literal: numbers unquoted, times as UTC 'yyyy-MM-dd HH:mm:ss', text quoted with ' doubled;
		// the protocol's separators \x01 and \x02 never go into a value.
		public static string Literal(object value)
		{
			if (value is int || value is long) return Convert.ToString(value, CultureInfo.InvariantCulture);
			if (value is double) return ((double)value).ToString("0.0###", CultureInfo.InvariantCulture);
			if (value is bool) return (bool)value ? "1" : "0";
			if (value is DateTime) value = Time((DateTime)value);
			string text = (value as string ?? "").Replace('\x01', ' ').Replace('\x02', ' ');
			return "'" + text.Replace("'", "''") + "'";
		}

		public static string Time(DateTime utc)
		{
			return utc.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			return sql.ToString();
		}
	}
}
