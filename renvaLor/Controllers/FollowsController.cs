/*
 * Lists follow relations for one account from the local T_Follow table and attaches that account's
 * profile from T_Account. Load resets Mode to 0, records the "Profile" account ID and creates the
 * FollowList if needed. Rebuild then clears and refills the list under the lock on
 * BLService.login.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using MonoCross.Navigation;
using System.Data;

namespace renvaLor.Controllers
{
	public class FollowsController : MXController<FollowList>
	{
		public int AccountID { get; set; }

		public DateTime LastRebuild { get; set; }

		/// <summary>
		/// 0 selects rows whose TargetAccountID is the account; 1 selects rows whose
		/// FollowerAccountID is.
		/// </summary>
		public int Mode = 0;

		public override string Load (Dictionary<string, string> parameters)
		{
			// Because Load resets Mode, a caller that wants Mode 1 must set it after Load and
			// before Rebuild.
			Mode = 0;

			// The parameter rules match FeedController: int.Parse throws on a missing or
			// non-numeric "Profile", and an existing model is kept.
			if ((!(Model != null && AccountID == int.Parse(parameters["Profile"])) || ((DateTime.Now - LastRebuild).TotalMinutes > 24 * 60)))
			{
				AccountID = int.Parse(parameters["Profile"]);
                if(Model==null) Model = new FollowList();
			}

			return "";
		}

		public void Rebuild(bool loadFromServer)
		{
			lock (BLService.login)
			{
				Model.Clear ();
                using (var conn = DbHelper.GetConnection())
                {
                conn.Open();
                using (var dr = DbHelper.ExecSQL(conn, "SELECT TargetAccountID, FollowerAccountID, TargetDisplayName,FollowerDisplayName, TargetPhoto, FollowerPhoto,ImFollowingTarget,ImFollowingFollower,TargetIsPublic,FollowerIsPublic FROM T_Follow where " + (Mode==1 ? "FollowerAccountID=" : "TargetAccountID=") + AccountID.ToString()))
                {
                    while (dr.Read())
                        Model.Add(new Follow(
                            dr.GetInt32(0),
                            dr.GetInt32(1),
                            dr.GetString(2),
                            dr.GetString(3),
                            dr.GetString(4),
                            dr.GetString(5),
                            dr.GetInt32(6),
                            dr.GetInt32(7),
                            dr.GetInt32(8),
                            dr.GetInt32(9)
                        ));
                }
				

                    // select * ties the reads below to T_Account's column positions: column 0 is
                    // skipped and column 23 is not read.
                    using (var dr = DbHelper.ExecSQL(conn, "select * from T_Account where ID=" + AccountID.ToString()))
                    {
                        if (dr.Read())
                        {
                            Model.Profile = new LoginData(dr.GetInt32(1), dr.GetString(2), dr.GetString(3), dr.GetString(4),
                                dr.GetString(5), dr.GetInt32(6), dr.GetString(7), dr.GetString(8), Translations.ParseServerTime(dr.GetString(9)), dr.GetString(10),
                                dr.GetInt32(11), dr.GetInt32(12), dr.GetInt32(13), dr.GetInt32(14), dr.GetInt32(15), dr.GetString(16),
                                dr.GetString(17), dr.GetInt32(18), dr.GetInt32(19), dr.GetInt32(20), dr.GetInt32(21), dr.GetInt32(22), dr.GetString(24)
                            );
                        }
                    }

                conn.Close();
                }
				// This is set only after both queries finish. Load compares it against a 24-hour
				// limit.
				LastRebuild = DateTime.Now;
			}
		}

		public override void Cleanup ()
		{
			base.Cleanup();
            Model.Clear();
			LastRebuild = DateTime.Now.AddDays(-100);
		}
	}
}
