/*
 * Fills a VoteListSet model with one contest's details and a small random set of photos still open
 * for voting, both read from the local SQLite database through DbHelper. Load takes the menu and
 * contest from the navigation parameters and calls Rebuild for step 1. MarkVoted clears a photo's
 * CanVote flag so later rebuilds skip it, and all database work here runs under a lock on
 * BLService.login.
 */
using System;
using System.Collections.Generic;
using renvaLor;
using MonoCross.Navigation;
using Mono.Data.Sqlite;

namespace renvaLor.Controllers
{
	public class VoteListController : MXController<VoteListSet>
	{
		public string MenuGroup;
		public int ContestID;
		public PhotoListType ListType { get; set; }
		
		/// <summary>
		/// Starts 100 days in the past so the controller reads as never rebuilt; Rebuild sets it to
		/// now and Cleanup resets it.
		/// </summary>
		public DateTime LastRebuild = DateTime.Now.AddDays(-100);
		
		public override string Load (Dictionary<string, string> parameters)
		{
			// Both keys must be present: a missing key throws from the dictionary, and a
			// non-numeric Contest value throws from int.Parse.
			MenuGroup = parameters["MainMenu"];
			ContestID = int.Parse(parameters["Contest"]);
			ListType = PhotoListType.voteselection;
			
			if (Model == null) { Model = new VoteListSet(); }
			else { Model.Clear(); }
			
			Rebuild(1);
         		
			return "";
		}

		public VoteListSet GetPhotoList()
		{
			return Model;
		}
		
		public bool Rebuild(int level)
		{
			Model.Clear();
			
			lock(BLService.login) {
				using (SqliteConnection conn = DbHelper.GetConnection())
				{
					conn.Open();

					using (SqliteDataReader reader = DbHelper.ExecSQL(conn, String.Concat("select ID,NameEN,DescriptionEN,EndTime, HasPrize,Photos,Votes,AllowMultiple,MyRank,MyPhotos,ReadLimit,ReadOffset,ReadListType,AccountID from A_Contest where ID=",ContestID)))
					{
						while (reader.Read())
						{
							Model.contest = new Contest(reader.GetString(1),
								reader.GetInt32(0),
								reader.GetString(2),
								Translations.ParseServerTime(reader.GetString(3)),
								reader.GetInt32(4)>0,
								reader.GetInt32(5),
								reader.GetInt32(6),
								reader.GetInt32(7),
								reader.GetInt32(8),
								reader.GetInt32(9),
								reader.GetInt32(10),
								reader.GetInt32(11),
								reader.GetInt32(12),
								reader.GetInt32(13)
							);
							// The paging values read from the row are replaced with offset 0 and
							// limit -1 for this list.
							Model.contest.ReadOffset=0;
							Model.contest.ReadLimit=-1;
						}
					}
					Utility.AddToTextLog("VotyeListController step:"+level);
					// Draws at most 6 random photos for the given step that still have CanVote=1,
					// so each rebuild can return a different set.
					using (SqliteDataReader reader = DbHelper.ExecSQL(conn, String.Concat("select ID,ContestID,Annotation,Submitted,FileUID,FileType,DisplayName,Votes,CanVote,Ranking,AccountID,Score from T_VotePhoto where CanVote=1 and Step=",level,"  ORDER BY RANDOM() limit 6 ")))
					{
						while (reader.Read())
						{
							Model.Add(PhotoListType.voteselection, new Photo(
								reader.GetInt32(0),
								reader.GetInt32(1),
								reader.GetString(2),
								Translations.ParseServerTime(reader.GetString(3)),
								reader.GetString(4),
								reader.GetString(5),
								reader.GetString(6),
								reader.GetInt32(7),
								reader.GetInt32(8)>0,
								reader.GetInt32(9),
								reader.GetInt32(10),
								reader.GetDecimal(11))
							);
						}
						Model.contest.Photos = Model.GetListByType(PhotoListType.voteselection).Count;
					}
					
					conn.Close();
				}
				LastRebuild = DateTime.Now;
			}
			Utility.AddToTextLog("VotyeListController count:"+Model.GetCount(PhotoListType.voteselection));
			// Fewer than 4 photos counts as failure: 3 rows gives false, and 4 to 6 rows give
			// true. The model keeps whatever was loaded either way.
			if(Model.GetCount( PhotoListType.voteselection) < 4) { return false; }
			return true;
		}
		
		public override void Cleanup ()
		{
			 base.Cleanup ();
			 Model.Clear();
			 LastRebuild = DateTime.Now.AddDays(-100);
		}
		
		/// <summary>
		/// Setting CanVote to 0 removes the photo from the pool that Rebuild selects from.
		/// </summary>
		public void MarkVoted(int photoID)
		{
			lock(BLService.login) {
				using (SqliteConnection conn = DbHelper.GetConnection())
				{
					conn.Open();
					string sql="update T_VotePhoto set CanVote=0 where ID="+photoID;
					DbHelper.ExecSQL(conn, sql);
					conn.Close();
				}
			}
		}
	}
}
