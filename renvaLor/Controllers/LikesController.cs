/*
 * Lists who liked a comment or voted for a photo, newest first, read from the local SQLite store.
 * Load decides whether the cached list can be kept and calls Rebuild when it cannot. Rebuild
 * refills the model under the lock on BLService.login, and GetLikeList hands that same model to
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;
using MonoCross.Navigation;
using MonoCross;

namespace renvaLor.Controllers
{
    public class LikesController : MXController<LikesList>, ILikesController
    {
        public DateTime LastRebuild { get; set; }
        public int PhotoID { get; set; }
        public int CommentID { get; set; }

        public override string Load(Dictionary<string, string> parameters)
        {
            // Rebuilds when there is no model, the photo or comment differs from the last load, or
            // more than 1440 minutes (one day) have passed. After Cleanup, LastRebuild lies 100
            // days back, about 144000 minutes, so the next Load always rebuilds.
            if (Model == null || PhotoID != int.Parse(parameters["Photo"]) || CommentID != int.Parse(parameters["Comment"]) || (DateTime.Now - LastRebuild).TotalMinutes > Convert.ToDouble(1440) )
            {
                CommentID = int.Parse(parameters["Comment"]);
                PhotoID = int.Parse(parameters["Photo"]);

                if (Model == null)
                    Model = new LikesList();

                this.Rebuild();
            }
            return "";
        }

        public LikesList GetLikeList()
        {
            return Model;
        }

        public void Rebuild()
        {
            lock (BLService.login)
            {
                Model.Clear();

                using (var conn = DbHelper.GetConnection())
                {
                    conn.Open();

                    // A positive CommentID reads comment likes; zero or below falls back to votes
                    // on PhotoID. Either query keeps only the 50 newest rows.
                    if (CommentID > 0)
                    {
                        using (var r = DbHelper.ExecSQL(conn, "SELECT AccountID,LikeCreated,DisplayName,Photo FROM T_Commentlike where CommentID=" + CommentID + " order by LikeCreated desc limit 50"))
                        {
                            while (r.Read())
                            {
                                // Column 1 holds the server time string and column 3 the photo,
                                // reordered to match the constructor's argument order.
                                this.Model.Add( new Like(r.GetInt32(0), r.GetString(2), CommentID, PhotoID, Translations.ParseServerTime(r.GetString(1)), r.GetString(3)) );
                            }
                        }
                    }
                    else
                    {
                        using (var r = DbHelper.ExecSQL(conn, "SELECT AccountID,Voted,DisplayName,Photo FROM T_Vote where PhotoID=" + PhotoID+" order by Voted desc limit 50 "))
                        {
                            while (r.Read())
                            {
                                this.Model.Add(new Like(r.GetInt32(0), r.GetString(2), CommentID, PhotoID, Translations.ParseServerTime(r.GetString(1)), r.GetString(3)));
                            }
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
