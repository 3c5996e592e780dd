/*
 * Builds the main menu with contest counts from the local SQLite store. Each Load replaces the
 * model and rebuilds it. Rebuild reads three counts from A_Contest and adds four entries. The
 * local and own-contest entries show a count and get true as their last argument only when
 * BLService.login is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MonoCross.Navigation;
using Mono.Data.Sqlite;
using MonoCross;

namespace renvaLor.Controllers
{
    public class MenusController : MXController<Menus>
    {
        public DateTime LastRebuild = DateTime.Now.AddDays(-100);

        public override string Load(Dictionary<string, string> parameters)
        {
            Model = new Menus();

            Rebuild();

            return "GET";
        }

        public void Rebuild()
        {
            Model.Clear();
            int localCount = 0, globalCount = 0, myCount=0;

            Model.login = BLService.login;
            int regionID = (Model.login != null? Model.login.RegionID : -1);

            using (var conn = DbHelper.GetConnection())
            {
                conn.Open();
                // Counts contests with a nonzero CountryID whose EndTime is still ahead, comparing
                // both as Unix seconds via strftime('%s').
                using (var r = DbHelper.ExecSQL(conn, "select count(*) as Locals from A_Contest where CountryID<>0 and strftime('%s','Now')<strftime('%s',EndTime) "))
                {
                    if (r.Read())
                        localCount = r.GetInt32(0);
                }
                // Global contests are counted with no end-time filter.
                using (var r = DbHelper.ExecSQL(conn, "select count(*) as Globals from A_Contest where CountryID=0"))
                {
                    if (r.Read())
                        globalCount = r.GetInt32(0);
                }
                using (var r = DbHelper.ExecSQL(conn, "select count(*) as Mine from A_Contest where MyPhotos>0"))
                {
                    if (r.Read())
                        myCount = r.GetInt32(0);
                }
                conn.Close();
            }
            // When logged in with 3 open local contests, the label reads the local_contests text
            // plus " (3)"; when logged out, it has no count.
            Model.Add(new MenuItem(Translations.MSG("local_contests") + (Model.login != null? " (" + localCount.ToString() + ")" : ""), "locals", "", Model.login != null? true : false) );
            Model.Add(new MenuItem(Translations.MSG("global_contests") + " (" + globalCount.ToString() + ")", "globals", "", true));
            Model.Add(new MenuItem(Translations.MSG("my_contests") + (Model.login != null ? " (" + myCount.ToString() + ")" : ""), "mycontests", "", Model.login != null ? true : false));
            Model.Add(new MenuItem(Translations.MSG("exit"), "exit", "", true));
            LastRebuild = DateTime.Now;
        }

    }
}
