/*
 * Keeps the photo lists of one contest for browsing. Load decides whether the cached PhotoListSet
 * can still be used; if not, it creates a new set and calls Rebuild. Rebuild reads the contest
 * from A_Contest, asking BLService.EnsureContest for it when it is missing, then fills the one
 * list matching the requested type from A_Photo and decides whether uploading is allowed.
 * PhotoController moves through these lists by way of GetPhotoList. The helper queries take the
 * same BLService.login lock as Rebuild.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;
using MonoCross.Navigation;

namespace renvaLor.Controllers
{
    public class PhotoListController : MXController<PhotoListSet>, IPhotoListController
    {
        public string MenuGroup { get; set; }
        public int ContestID { get; set; }
        /// <summary>
        /// Time of the last completed Rebuild. Load rebuilds once this is more than a day old, and
        /// Cleanup moves it far into the past to force that.
        /// </summary>
        public DateTime LastRebuild { get; set; }
        /// <summary>
        /// List type of the last completed rebuild; it is set to ranking on the first Load.
        /// </summary>
        public PhotoListType ListType { get; set; }

        /// <summary>
        /// Rebuilds when there is no model, the MainMenu value is null or has changed, the contest
        /// has changed, or more than 60*24 = 1440 minutes have passed since LastRebuild; otherwise
        /// the cached lists are kept. The MainMenu and Contest keys must both be present, because
        /// the dictionary indexer throws KeyNotFoundException for a missing key. Contest must also
        /// parse as an integer. The rebuild reuses the stored ListType.
        /// </summary>
        public override string Load(Dictionary<string, string> parameters)
        {
            if (Model == null)
                ListType = PhotoListType.ranking;
            if (Model == null || parameters["MainMenu"] == null || MenuGroup != parameters["MainMenu"] || ContestID !=
                Int32.Parse(parameters["Contest"]) || (DateTime.Now - LastRebuild).TotalMinutes > 60*24) 
            {
                MenuGroup = parameters["MainMenu"];
                ContestID = Int32.Parse(parameters["Contest"]);
                Model = new PhotoListSet();
                Rebuild(MenuGroup, ContestID, ListType);
            }

            return "";
        }

        public IPhotoListSet GetPhotoList()
        {
            return Model;
        }

        /// <summary>
        /// Reads the contest row by column position into Model.contest. If several rows match, the
        /// last one wins; if none match, Model.contest is left as it was.
        /// </summary>
        void ReadContest(SqliteConnection conn)
        {
            using (SqliteDataReader reader = DbHelper.ExecSQL(conn,
                "select ID,NameEN,DescriptionEN,EndTime, HasPrize,Photos,Votes,AllowMultiple,MyRank,MyPhotos," +
                "ReadLimit,ReadOffset,ReadListType,AccountID from A_Contest where ID=" + ContestID))
            {
                while (reader.Read())
                {
                    Model.contest = new Contest(reader.GetString(1), reader.GetInt32(0),
                        reader.GetString(2),
                        Translations.ParseServerTime(reader.GetString(3)), reader.GetInt32(4) > 0,
                        reader.GetInt32(5), reader.GetInt32(6), reader.GetInt32(7), reader.GetInt32(8), reader.GetInt32(9),
                        reader.GetInt32(10), reader.GetInt32(11), reader.GetInt32(12),
                        reader.GetInt32(13));
                }
            }
        }

        /// <summary>
        /// Clears the set, loads the contest, and fills only the list for newListType; a type other
        /// than ranking, recent or random fills no list. ReadContest uses the ContestID property,
        /// while the queries here use the ContestID parameter. The two agree only when callers pass
        /// the property's value, as Load does.
        /// </summary>
        public void Rebuild(string MenuGroup, int ContestID, PhotoListType newListType)
        {
            lock (BLService.login)
            {
                Model.Clear();
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();

                    ReadContest(conn);

                    if (Model.contest == null)
                    {
                        // If the contest is not stored locally, EnsureContest is called and the
                        // row is read again. If it is still absent, Rebuild returns below without
                        // filling any list or updating ListType and LastRebuild.
                        BLService.EnsureContest(ContestID, newListType, 0, 0);
                        ReadContest(conn);
                    }

                    // contest description
                    if (Model.contest != null)
                    {
                        using (SqliteDataReader reader = DbHelper.ExecSQL(conn,
                            "select PhotoLimit,PrizeText,PrizeImage,RulesText,LogoImage,Owner,Organizer from A_Contest where ID="
                            + ContestID))
                        {
                            while (reader.Read())
                            {
                                Model.contest.PhotoLimit = reader.GetInt32(0);
                                Model.contest.PrizeText = reader.GetString(1);
                                Model.contest.PrizeImage = reader.GetString(2);
                                Model.contest.RulesText = reader.GetString(3);
                                Model.contest.LogoImage = reader.GetString(4);
                                Model.contest.OwnerName = reader.GetString(5);
                                // A non-empty Organizer value replaces the Owner value in
                                // OwnerName.
                                if(reader.GetString(6) != "")
                                    Model.contest.OwnerName = reader.GetString(6);
                            }
                        }
                    }
                    else return;

                    if (newListType == PhotoListType.ranking)
                    {

                        // The ordering clause is added only when ReadLimit is negative or larger
                        // than the contest's Photos count. For example, ReadLimit 50 with 30
                        // photos orders by Ranking, then Submitted. ReadLimit 20 with 30 photos
                        // adds no ORDER BY, so rows come in whatever order SQLite returns them.
                        String resetLimit = Model.contest.ReadLimit < 0 || Model.contest.ReadLimit > Model.contest.Photos ? " order by Ranking,Submitted " : "";
                        // build Ranking
                        using (SqliteDataReader reader = DbHelper.ExecSQL(conn,
                            "select ID,ContestID,Annotation,Submitted,FileUID,FileType,DisplayName,Votes,CanVote,Ranking,AccountID" +
                            ",Score from A_Photo where ContestID=" + ContestID + resetLimit))
                        {
                            while (reader.Read())
                            {
                                Model.Add(PhotoListType.ranking, new Photo(reader.GetInt32(0),
                                    reader.GetInt32(1),
                                    reader.GetString(2),
                                    Translations.ParseServerTime(reader.GetString(3)),
                                    reader.GetString(4),
                                    reader.GetString(5),
                                    reader.GetString(6),
                                    reader.GetInt32(7),
                                    reader.GetInt32(8) > 0,
                                    reader.GetInt32(9),
                                    reader.GetInt32(10),
                                    reader.GetDecimal(11)));
                            }
                        }
                    }

                    if (newListType == PhotoListType.recent)
                    {
                        // build Recent
                        String resetLimit = Model.contest.ReadLimit < 0 || Model.contest.ReadLimit > Model.contest.Photos ? " order by Submitted desc" : "";

                        using (SqliteDataReader reader = DbHelper.ExecSQL(conn,
                            "select ID,ContestID,Annotation,Submitted,FileUID,FileType,DisplayName,Votes,CanVote,Ranking,AccountID" +
                            ",Score from A_Photo where ContestID=" + ContestID + resetLimit))
                        {
                            while (reader.Read())
                            {
                                Model.Add(PhotoListType.recent, new Photo(reader.GetInt32(0),
                                    reader.GetInt32(1),
                                    reader.GetString(2),
                                    Translations.ParseServerTime(reader.GetString(3)),
                                    reader.GetString(4),
                                    reader.GetString(5),
                                    reader.GetString(6),
                                    reader.GetInt32(7),
                                    reader.GetInt32(8) > 0,
                                    reader.GetInt32(9),
                                    reader.GetInt32(10),
                                    reader.GetDecimal(11)));
                            }
                        }
                    }

                    if (newListType == PhotoListType.random)
                    {
                        // build Random
                        String resetLimit = Model.contest.ReadLimit < 0 || Model.contest.ReadLimit > Model.contest.Photos ? " order by RANDOM()" : "";

                        using (SqliteDataReader reader = DbHelper.ExecSQL(conn,
                            "select ID,ContestID,Annotation,Submitted,FileUID,FileType,DisplayName,Votes,CanVote,Ranking,AccountID" +
                            ",Score from A_Photo where ContestID=" + ContestID + resetLimit))
                        {
                            while (reader.Read())
                            {
                                Model.Add(PhotoListType.random, new Photo(reader.GetInt32(0),
                                    reader.GetInt32(1),
                                    reader.GetString(2),
                                    Translations.ParseServerTime(reader.GetString(3)),
                                    reader.GetString(4),
                                    reader.GetString(5),
                                    reader.GetString(6),
                                    reader.GetInt32(7),
                                    reader.GetInt32(8) > 0,
                                    reader.GetInt32(9),
                                    reader.GetInt32(10),
                                    reader.GetDecimal(11)));
                            }
                        }
                    }

                    using (SqliteDataReader reader = DbHelper.ExecSQL(conn,
                            "select MyPhotos,AllowMultiple from A_Contest where ID=" + ContestID + " "))
                    {
                        if (reader.Read())
                        {
                            // Uploading is allowed when MyPhotos is 0 or AllowMultiple is
                            // positive. For example, MyPhotos 1 with AllowMultiple 0 gives false,
                            // and a missing contest row also gives false.
                            if (reader.GetInt32(0) == 0 || reader.GetInt32(1) > 0)
                                Model.CanUpload = true;
                            else
                                Model.CanUpload = false;
                        }
                        else
                            Model.CanUpload = false;
                    }

                    // Recorded only after the lists are filled, so an early return keeps the
                    // previous type.
                    ListType = newListType;
                    conn.Close();
                }
                LastRebuild = DateTime.Now;
            }
        }
        
        /// <summary>
        /// Empties the set and dates LastRebuild 100 days back, so the next Load passes the
        /// 1440-minute limit and rebuilds.
        /// </summary>
        public override void Cleanup()
		{
            base.Cleanup();
            Model.Clear();
            LastRebuild = DateTime.Now.AddDays(-100);
		}

        /// <summary>
        /// Static lookup of a contest's NameEN, taken from the first matching row only; returns an
        /// empty string when no row matches.
        /// </summary>
        public static String GetContestName(int ContestID)
        {
            String name = "";
            lock (BLService.login)
            {
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (SqliteDataReader reader = DbHelper.ExecSQL(conn,
                        "select ID,NameEN,DescriptionEN,EndTime, HasPrize,Photos,Votes,AllowMultiple from A_Contest where ID="
                        + ContestID))
                    {
                        while (reader.Read())
                        {
                            name = reader.GetString(1);
                            break;
                        }
                    }
                    conn.Close();
                }
            }
            return name;
        }

        /// <summary>
        /// Returns the contest's stored ReadListType cast to PhotoListType, or ranking when no
        /// contest row exists.
        /// </summary>
        public PhotoListType GetContestLastListType(int ContestID)
        {
            PhotoListType type = PhotoListType.ranking;
            lock (BLService.login)
            {
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (SqliteDataReader reader = DbHelper.ExecSQL(conn,
                        "select ReadListType from A_Contest where ID=" + ContestID))
                    {
                        while (reader.Read())
                        {
                            type = (PhotoListType)reader.GetInt32(0);
                            break;
                        }
                    }
                    conn.Close();
                }
            }
            return type;
        }

        /// <summary>
        /// Takes the PhotoID from the first row of T_Request and then deletes every row, so the
        /// request is used up. A second call returns 0 until new rows are written.
        /// </summary>
        public int GetStartupPhotoID()
        {
            int PhotoID = 0;
            lock (BLService.login)
            {
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (SqliteDataReader reader = DbHelper.ExecSQL(conn,
                        "select ContestID,PhotoID from T_Request"))
                    {
                        if (reader.Read())
                        {
                            PhotoID = reader.GetInt32(1);
                        }
                    }

                    DbHelper.ExecSQL_NonQuery(conn,
                        "delete from T_Request");

                    conn.Close();
                }
            }
            return PhotoID;
        }
    }
}
