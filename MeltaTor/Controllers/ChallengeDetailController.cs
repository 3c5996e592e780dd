/*
 * Loads one challenge's details and its invites from the local SQLite tables into a ChallengesSet
 * model. Load reads the challenge ID and invite flag from the navigation parameters and makes sure
 * a model exists. Rebuild can first have BLService fetch the challenge from the server, then
 * clears and refills the model from the database, and Cleanup empties it. LastRebuild records the
 * last refill and is set a hundred days back whenever the data is reset, so it reads as stale.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;
using MonoCross.Navigation;

namespace MeltaTor.Controllers
{
    public class ChallengeDetailController : MXController<ChallengesSet>, IMXController
    {
        public int ChallengeID;
        public bool OpenInvite;

        public DateTime LastRebuild { get; set; }
        public ChallengeDetailController()
        {
            LastRebuild = DateTime.Now.AddDays(-100);
        }

        public override string Load(Dictionary<string, string> parameters)
        {
            // Both parameters must be present and numeric, or the dictionary lookup or int.Parse
            // throws; any invite value above zero, such as 1, sets OpenInvite.
            ChallengeID = int.Parse(parameters["challengeID"]);
            OpenInvite = int.Parse(parameters["invite"]) > 0;
            LastRebuild = DateTime.Now.AddDays(-100);
            if (Model == null)
            {
                Model = new ChallengesSet();
            }
            return "";
        }

        public void Rebuild(bool loadServer)
        {
            if (loadServer)
            {
                // A non-empty error string stops the rebuild with an exception before the model is
                // touched, so the earlier contents stay.
                string error = BLService.LoadChallenge(ChallengeID, true);
                if (error != "")
                {
                    throw new Exception(error);
                }
            }
            // Locking on BLService.login keeps the clear-and-refill from interleaving with other
            // code that locks the same object.
            lock (BLService.login)
            {
                Model.Clear();
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (SqliteDataReader r = DbHelper.ExecSQL(conn, "select  ID,GameID,AccountID,DisplayName,PhotoLink,EndTime,TopScore,ChallengeScore,ChallengeMoves,Participants,Seed from T_ChallengeDetail"))
                    {
                        while (r.Read())
                        {
                            // The constructor arguments don't follow the select order: AccountID,
                            // DisplayName and PhotoLink come before GameID, and EndTime is parsed
                            // from the server time string.
                            Challenge item = new Challenge(r.GetInt32(0), r.GetInt32(2), r.GetString(3), r.GetString(4), r.GetInt32(1), r.GetInt32(6), r.GetInt32(7), r.GetInt32(8), Translations.ParseServerTime(r.GetString(5)), r.GetInt32(9), r.GetInt32(10));
                            Model.challenges.Add(item);
                        }
                    }
                    // Invites come back highest TopScore first, and Model.invites keeps that
                    // order.
                    using (SqliteDataReader r = DbHelper.ExecSQL(conn, "select  ID,AccountID,Email,DisplayName,PhotoLink,TopScore,Tries from T_ChallengeInvite order by TopScore desc"))
                    {
                        while (r.Read())
                        {
                            ChallengeInvite item = new ChallengeInvite(r.GetInt32(0), r.GetInt32(1), r.GetString(2), r.GetString(3), r.GetString(4), r.GetInt32(5), r.GetInt32(6));
                            Model.invites.Add(item);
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
