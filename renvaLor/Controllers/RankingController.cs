/*
 * Fills a RankingListSet from the local T_Ranking table in three passes. Rows with RankType 1, 2
 * and 3 go into the global, local and friends lists, each ordered by Rank. Rebuild can first
 * refresh the table through BLService.LoadRanking and throws that call's error text. GetRegionName
 * reads the current account's LocationName and also stores it on the shared login object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MonoCross.Navigation;
using Mono.Data.Sqlite;


namespace renvaLor.Controllers
{
	public class RankingController : MXController<RankingListSet>, IMXController   
	{
        public DateTime LastRebuild { get; set; }
        public int ContestID;
        public bool JustCreated;


		public RankingController ()
		{
			// Starts LastRebuild far in the past so a new controller's rankings read as out of
			// date.
			LastRebuild = DateTime.Now.AddDays(-100);
		}


		public override string Load(Dictionary<string, string> parameters)
		{	
			// The model is created once and kept across loads; only Rebuild replaces its contents.
			if (this.Model == null)
			{					
				this.Model = new RankingListSet();
			}
			return("");
		}

		public void Rebuild(bool loadServer)
		{
			if (loadServer)
			{
				// A non-empty return is an error message, thrown before any local data is cleared.
				string result = BLService.LoadRanking();
				if (result != "")
				{
					throw new Exception(result);
				}
			}

			lock (BLService.login)
			{
				this.Model.Clear();
				using (SqliteConnection loc = DbHelper.GetConnection())
				{
					loc.Open();
					SqliteDataReader reader1 = DbHelper.ExecSQL(loc, "select  AccountID,DisplayName,PhotoLink,RankType,RowType,Rank,Points from T_Ranking WHERE RankType=1 ORDER BY Rank");					
					using (reader1)
					{
						while (reader1.Read())
						{
							Ranking r = new Ranking(reader1.GetInt32(0), reader1.GetString(1), reader1.GetString(2),reader1.GetInt32(3),reader1.GetInt32(4),reader1.GetInt32(5),reader1.GetInt32(6));
							this.Model.Add(RankingListType.global,r);
						}
					}
					// The variable is reused for each query; the using block before it has already
					// disposed the previous reader.
					reader1 = DbHelper.ExecSQL(loc, "select  AccountID,DisplayName,PhotoLink,RankType,RowType,Rank,Points from T_Ranking WHERE RankType=2 ORDER BY Rank");
					using (reader1)
					{
						while (reader1.Read())
						{
							Ranking r = new Ranking(reader1.GetInt32(0), reader1.GetString(1), reader1.GetString(2),reader1.GetInt32(3),reader1.GetInt32(4),reader1.GetInt32(5),reader1.GetInt32(6));
							this.Model.Add(RankingListType.local,r);
						}
					}

					reader1 = DbHelper.ExecSQL(loc, "select  AccountID,DisplayName,PhotoLink,RankType,RowType,Rank,Points from T_Ranking WHERE RankType=3 ORDER BY Rank");
					using (reader1)
					{
						while (reader1.Read())
						{
							Ranking r = new Ranking(reader1.GetInt32(0), reader1.GetString(1), reader1.GetString(2),reader1.GetInt32(3),reader1.GetInt32(4),reader1.GetInt32(5),reader1.GetInt32(6));
							this.Model.Add(RankingListType.friends,r);
						}
					}

					loc.Close();
				}
				LastRebuild = DateTime.Now;
			}
		}


		public string GetRegionName()
		{
			string result = "";
			try
			{
				lock (BLService.login)
				{
					using (SqliteConnection loc = DbHelper.GetConnection())
					{
						loc.Open();
						
						// If no account row matches, the result stays empty and the login's
						// LocationName is not changed.
						SqliteDataReader readerFeedCount = DbHelper.ExecSQL(loc, "select LocationName from A_Account where ID="+BLService.login.AccountID);
						using (readerFeedCount)
						{							
							if (readerFeedCount.Read())
							{
								result = readerFeedCount.GetString(0);		
								BLService.login.LocationName = result;
							}
						}

						
						loc.Close();
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are reported rather than thrown, so the caller gets an empty string or
				// whatever was read before the failure.
				Utility.SendErrorReport("GetRegionName exception: "+ex.Message);
			}
			
			return(result);
		}


		public override void Cleanup()
		{			
			base.Cleanup();
			this.Model.Clear();
			// Cleanup empties the lists and backdates LastRebuild so the next use reads as out of
			// date.
			LastRebuild = DateTime.Now.AddDays(-100);
		}
	}
}
