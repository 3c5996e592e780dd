/*
 * Fills a ChallengeList model with every row of the local T_Challenge table. Rebuild can first
 * have BLService.LoadChallenges refresh the data from the server, and it throws if that returns an
 * error message. It then clears and refills the list under a lock on BLService.login, and Cleanup
 * empties the list and marks it stale.
 */
using System;
using System.Collections.Generic;
using MonoCross.Navigation;
using Mono.Data.Sqlite;

namespace MeltaTor.Controllers
{
    public class ChallengesController : MXController<ChallengeList>, IMXController
    {

        public DateTime LastRebuild { get; set; }
        public ChallengesController()
        {
            // Starting LastRebuild a hundred days back marks the list as never rebuilt.
            LastRebuild = DateTime.Now.AddDays(-100);
        }

        public override string Load(Dictionary<string, string> parameters)
        {
            if (Model == null) Model = new ChallengeList();
            return "";
        }

        public void Rebuild(bool loadServer)
        {
            if (loadServer)
            {
                string error = BLService.LoadChallenges();
                if (error != "")
                {
                    throw new Exception(error);
                }
            }
            lock (BLService.login)
            {
                Model.Clear();
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (SqliteDataReader r = DbHelper.ExecSQL(conn, "select  ID,GameID,AccountID,DisplayName,PhotoLink,EndTime,TopScore,ChallengeScore,ChallengeMoves,Participants,Seed from T_Challenge"))
                    {
                        while (r.Read())
                        {
                            // Columns map as in ChallengeDetailController, with EndTime parsed by
                            // Translations.ParseServerTime.
                            Challenge item = new Challenge(r.GetInt32(0), r.GetInt32(2), r.GetString(3), r.GetString(4), r.GetInt32(1), r.GetInt32(6), r.GetInt32(7), r.GetInt32(8), Translations.ParseServerTime(r.GetString(5)), r.GetInt32(9), r.GetInt32(10));
                            Model.Add(item);
                        }
                    }
                    conn.Close();
                }
                LastRebuild = DateTime.Now;
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();
            Model.Clear();
            LastRebuild = DateTime.Now.AddDays(-100);
        }
    }
}
