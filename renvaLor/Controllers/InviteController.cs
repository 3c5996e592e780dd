/*
 * Builds the invite list behind a contest screen from the local SQLite store. Load takes the
 * contest ID and a just-created flag from the navigation parameters and creates the model if there
 * is none. Rebuild can first pull invites from the server, then, under the lock on
 * BLService.login, refills the model with the contest row and the matching T_Invite rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using MonoCross.Navigation;
using MonoCross;

namespace renvaLor.Controllers
{
    public class InviteController : MXController<InviteList>
    {
        public DateTime LastRebuild { get; set; }

        public int ContestID;
        public bool JustCreated;

        public InviteController()
        {
            // Starts 100 days in the past, well before any time a Rebuild records.
            LastRebuild = DateTime.Now.AddDays(-100);
        }

        public override string Load(Dictionary<string, string> parameters)
        {
            // Both keys must be present and numeric, or the indexer or int.Parse throws; only the
            // value 1 sets JustCreated.
            ContestID = int.Parse(parameters["Contest"]);
            JustCreated = int.Parse(parameters["JustCreated"] ) == 1;

            if (Model == null)
                Model = new InviteList();
            return "";
        }

        public void Rebuild(bool loadServer, string token, bool isInvites)
        {
            if (loadServer)
            {
                // A non-empty return is taken as an error message and thrown before the local
                // tables are read.
                string s = BLService.LoadInvites(token);
                if (s != "")
                    throw new Exception(s);
            }

            lock (BLService.login)
            {
                Model.Clear();
                // assoc friends into it, if so
                using (var conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    ReadContest(conn);

                    // A nonzero ContestID takes every row; otherwise isInvites picks rows with
                    // AccountID 0, and false picks rows with AccountID above 0.
                    using (var r = DbHelper.ExecSQL(conn, "select  AccountID,DisplayName,FBID,Email,PhotoLinkExternal,PhotoLink,InviteFB,Following from T_Invite WHERE " + (ContestID!=0? "1=1" : (isInvites? "AccountID=0" : "AccountID>0")) + " ORDER BY DisplayName"))
                    {
                        while (r.Read())
                        {
                            Invite Invite = new Invite(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetString(3), r.GetString(4), r.GetString(5), r.GetInt32(6) > 0, r.GetInt32(7) > 0);
                            Model.Add(Invite);
                        }
                    }
                    conn.Close();
                }
                LastRebuild = DateTime.Now;
            }
        }

        private void ReadContest(SqliteConnection conn)
        {
            using (var r = DbHelper.ExecSQL(conn, "select ID,NameEN,DescriptionEN,EndTime, HasPrize,Photos,Votes,AllowMultiple,MyRank,MyPhotos,ReadLimit,ReadOffset,ReadListType,AccountID from A_Contest where ID=" + ContestID))
            {
                while (r.Read())
                {
                    // Each row overwrites Model.contest, so with several matches the last one
                    // wins, and with none it is not assigned here.
                    this.Model.contest = new Contest(r.GetString(1), r.GetInt32(0), r.GetString(2), Translations.ParseServerTime(r.GetString(3)),
                        r.GetInt32(4) > 0, r.GetInt32(5), r.GetInt32(6), r.GetInt32(7), r.GetInt32(8), r.GetInt32(9), r.GetInt32(10), r.GetInt32(11), r.GetInt32(12), r.GetInt32(13));
                }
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
