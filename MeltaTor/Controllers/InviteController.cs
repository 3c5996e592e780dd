using System;
using System.Collections.Generic;
using MonoCross.Navigation;
using Mono.Data.Sqlite;

namespace MeltaTor.Controllers
{
	/// <summary>
	/// MonoCross controller - provides the business logic, data access and parameter interpretation for the InviteView.
	/// </summary>
	public class InviteController : MXController<InviteList>, IMXController
	{
		/// <summary>
		/// Starts 100 days in the past so a fresh controller reads as stale until the first
		/// Rebuild.
		/// </summary>
		public DateTime LastRebuild { get; set; }

		public InviteController() : base()
		{
			LastRebuild=DateTime.Now.AddDays(-100);
		}

		public int ContestID;
		public bool JustCreated;

		/// <summary>
		/// Override of MXController's Load method - will automatically load an InviteList model.
		/// </summary>
		public override string Load(Dictionary<string, string> parameters)
		{
			// The existing model is kept across loads; only Rebuild and Cleanup change its
			// contents.
			if (this.Model == null)
			{
				this.Model = new InviteList();
			}

			return "";
		}

		/// <summary>
		/// Rebuild optionally loads the server Invite data and reads the invites from the local database
		/// </summary>
		public void Rebuild(bool loadServer,string token,bool isInvites)
		{
			if(loadServer)
			{
				string res=BLService.LoadInvites(token);
				if(res!="") throw new Exception(res);
			}

			// Requires BLService.login to be non-null. Locking on it serialises local database
			// access with the other controllers that lock the same object.
			lock(BLService.login)
			{
				// Requires Load to have run first so that Model is not null.
				Model.Clear();
				
				using(SqliteConnection conn=DbHelper.GetConnection())
				{
					conn.Open();
					ReadContest(conn);
					using(SqliteDataReader reader=DbHelper.ExecSQL(conn,"select "+
						   " AccountID"+
						   ",DisplayName"+
						   ",FBID"+
						   ",Email"+
						   ",PhotoLinkExternal"+
						   ",PhotoLink"+
						   ",InviteFB"+
						   ",Following "+
						   "from T_Invite WHERE "+
						   ((ContestID!=0)?
						   "1=1"
						   :
						   (isInvites?"AccountID=0":"AccountID>0"))
						   				+
						   " ORDER BY DisplayName"))
					{
						while(reader.Read())
						{
							Invite mcinv=new Invite(
								reader.GetInt32(0),
								reader.GetString(1),
								reader.GetString(2),
								reader.GetString(3),
								reader.GetString(4),
								reader.GetString(5),
								reader.GetInt32(6)>0,
								reader.GetInt32(7)>0);
							this.Model.Add(mcinv);
						}
					}
					conn.Close();
				}
				LastRebuild = DateTime.Now;
			}
		}

		private void ReadContest(SqliteConnection conn)
		{
		}
		
		public override void Cleanup()
		{
			base.Cleanup();
			this.Model.Clear();
			// Pushes LastRebuild back so the next visit reads as stale again.
			LastRebuild = DateTime.Now.AddDays(-100);
		}

	}
}
