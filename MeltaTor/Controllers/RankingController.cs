/*
 * Builds the ranking screen's model from the local SQLite database, after optionally asking
 * BLService to refresh ranking data from the server. Rebuild fills the global and local lists of
 * the RankingListSet from T_Ranking rows split by RankType and stamps LastRebuild. Cleanup empties
 * the model and moves LastRebuild back again. Database work runs under a lock on BLService.login,
 * the same object the invite and settings controllers lock.
 */
using System;
using System.Collections.Generic;
using MonoCross.Navigation;
using Mono.Data.Sqlite;

namespace MeltaTor.Controllers
{
	/// <summary>
	/// MonoCross controller - provides the business logic, data access and parameter interpretation for the RankingView.
	/// </summary>
	public class RankingController : MXController<RankingListSet>, IMXController
	{
		public DateTime LastRebuild { get; set; }

		public RankingController() : base()
		{
			// Starts 100 days before construction, far earlier than any time Rebuild records.
			LastRebuild=DateTime.Now.AddDays(-100);
		}

		public int ContestID;
		public bool JustCreated;

		/// <summary>
		/// Override of MXController's Load method - will automatically load an RankingListSet model.
		/// </summary>
		public override string Load(Dictionary<string, string> parameters)
		{
			// The model is created only once, so later loads keep whatever Rebuild last filled in.
			if (this.Model == null)
			{
				this.Model = new RankingListSet();
			}

			return "";
		}

		/// <summary>
		/// Rebuild optionally loads the server Ranking data and reads the global and local rankings from the local database
		/// </summary>
		public void Rebuild(bool loadServer)
		{
			if(loadServer)
			{
				string res=BLService.LoadRanking();
				// A non-empty result from the server load is treated as an error message and
				// thrown before the lock is taken, so the model keeps its previous contents.
				if(res!="") throw new Exception(res);
			}

			lock(BLService.login)
			{
				Model.Clear();
				
				using(SqliteConnection conn=DbHelper.GetConnection())
				{
					conn.Open();

					using(SqliteDataReader reader=DbHelper.ExecSQL(conn,"select "+
						   " AccountID"+
						   ",DisplayName"+
						   ",PhotoLink"+
						   ",RankType"+
						   ",RowType"+
						   ",Rank"+
						   ",Points "+
						   "from T_Ranking WHERE RankType=1 ORDER BY Rank"))
					{
						while(reader.Read())
						{
							Ranking mcinv=new Ranking(
								reader.GetInt32(0),
								reader.GetString(1),
								reader.GetString(2),
								reader.GetInt32(3),
								reader.GetInt32(4),
								reader.GetInt32(5),
								reader.GetInt32(6));
							// RankType 1 rows go to the global list here, and the second query
							// sends RankType 2 rows to the local list; each list keeps the Rank
							// order from the SQL.
							this.Model.Add(RankingListType.global,mcinv);
						}
					}
					using(SqliteDataReader reader=DbHelper.ExecSQL(conn,"select "+
						   " AccountID"+
						   ",DisplayName"+
						   ",PhotoLink"+
						   ",RankType"+
						   ",RowType"+
						   ",Rank"+
						   ",Points "+
						   "from T_Ranking WHERE RankType=2 ORDER BY Rank"))
					{
						while(reader.Read())
						{
							Ranking mcinv=new Ranking(
								reader.GetInt32(0),
								reader.GetString(1),
								reader.GetString(2),
								reader.GetInt32(3),
								reader.GetInt32(4),
								reader.GetInt32(5),
								reader.GetInt32(6));
							this.Model.Add(RankingListType.local,mcinv);
						}
					}
				}
				LastRebuild = DateTime.Now;
			}
		}
		
		public string GetRegionName()
		{
			string regname="";
			lock(BLService.login)
			{
				using(SqliteConnection conn=DbHelper.GetConnection())
				{
					conn.Open();
					// Reads the logged-in account's location and copies it into
					// BLService.login.LocationName; if no A_Account row matches, an empty string
					// is returned and the login is left untouched.
					using(SqliteDataReader reader=DbHelper.ExecSQL(conn,"select LocationName from A_Account where ID="+BLService.login.AccountID))
					{
						if(reader.Read())
						{
							regname=reader.GetString(0);
							BLService.login.LocationName=regname;
						}
					}
					conn.Close();
				}
			}
			return regname;
		}
		
		public override void Cleanup()
		{
			base.Cleanup();
			this.Model.Clear();
			LastRebuild = DateTime.Now.AddDays(-100);
		}

	}
}
