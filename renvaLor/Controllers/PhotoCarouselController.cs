/*
 * Loads one contest's photos from the local SQLite cache into a CarouselListSet for a swipeable
 * photo screen, and adds helpers for that photo's comments, votes and score. Load decides from its
 * parameters and BLService.LastUpdated whether to rebuild, then finds the requested photo's
 * position; if the photo is missing, it rebuilds, asks BLService.EnsureContest to fetch data, and
 * rebuilds again. Rebuild fills the ranking, recent or random list and sets the CanUpload flag.
 * ListType and CurrentPos, left by Load, are what GetPosByID and RegisterCurrPosView read later.
 * Every database method here locks on BLService.login, so that object must be non-null or lock
 * throws ArgumentNullException.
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
    public class PhotoCarouselController : MXController<CarouselListSet>, IPhotoCarouselController
    {
        /// <summary>
        /// Load rebuilds when this is earlier than BLService.LastUpdated; Rebuild sets it to now
        /// and Cleanup backdates it.
        /// </summary>
        public DateTime LastRebuild { get; set; }

        public string MenuGroup { get; set; }
        public int ContestID { get; set; }
        public int CurrentPos { get; set; }
        public PhotoListType ListType { get; set; }
        /// <summary>
        /// The photo the carousel should open on, read from the "Photo" parameter on every Load.
        /// </summary>
        public int PhotoID;
        public int FinishAfterVote;

        /// <summary>
        /// The "MainMenu", "Contest", "PhotoListType" and "Photo" keys are read on every call, so a
        /// missing key throws KeyNotFoundException and a non-numeric value throws FormatException.
        /// For example, reopening the same contest, menu and list type with no service update since
        /// the last rebuild skips Rebuild and only looks up the photo's position.
        /// </summary>
        public override string Load(Dictionary<string, string> parameters)
        {
            // Rebuild when the menu, contest or list type changed, or when the service updated
            // data after the last rebuild.
            if (Model == null || MenuGroup != parameters["MainMenu"] || ContestID != int.Parse(parameters["Contest"]) || (int)ListType != int.Parse(parameters["PhotoListType"]) || LastRebuild<BLService.LastUpdated)
            {
                // These values are stored before Rebuild so the next Load compares against the
                // request just served, even though Rebuild receives them as arguments.
                MenuGroup = parameters["MainMenu"];
                ContestID = int.Parse(parameters["Contest"]);
                // PhotoID and FinishAfterVote are read only on rebuild; PhotoID is read again
                // below on every load.
                PhotoID = int.Parse(parameters["Photo"]);
                FinishAfterVote = int.Parse(parameters["FinishAfterVote"]);
                ListType = (PhotoListType)int.Parse(parameters["PhotoListType"]);

                if (Model == null)
                {
                    Model = new CarouselListSet();
                    // The comment list is created only here; Rebuild never fills it, and
                    // LoadPhotoComments must be called to load a photo's comments.
                    Model.comments = new CommentList();
                }
                else
                {
                    // Comments are cleared along with the photos so they never belong to another
                    // contest.
                    Model.comments.Clear();
                    Model.Clear();
                }

                this.Rebuild(this.MenuGroup, this.ContestID, ListType);
            }

            PhotoID = int.Parse(parameters["Photo"]);
            // A negative position is treated as "photo not in the current list".
            CurrentPos = Model.GetPosByID(ListType, PhotoID);
            Utility.AddToTextLog("CarouselController Load currentpos:" + CurrentPos+" listType=" + ListType);
            // If the photo is not in the list, first rebuild from the cache, then ask the service
            // to fetch the contest around that photo and rebuild again.
            if (CurrentPos < 0)
            {
                // The first retry rebuilds from the cache alone, in case the cache changed since
                // the last rebuild.
                Rebuild(this.MenuGroup, this.ContestID, ListType);
                CurrentPos = Model.GetPosByID(ListType, PhotoID);
                Utility.AddToTextLog("CarouselController Load after rebuild currentpos:" + CurrentPos);

                // The result of EnsureContest is not checked; the following Rebuild just reads
                // whatever the cache now holds, and CurrentPos can still be negative afterwards.
                BLService.EnsureContest(ContestID, ListType, PhotoID, 0);
                Rebuild(this.MenuGroup, this.ContestID, ListType);
                CurrentPos = Model.GetPosByID(ListType, PhotoID);
                Utility.AddToTextLog("CarouselController Load after reload currentpos:" + CurrentPos);
            }
            // Load always returns an empty string; failures show up only as exceptions.
            return "";
        }

        public IPhotoListSet GetPhotoList()
        {
            return Model;
        }

        /// <summary>
        /// The ContestID argument, not the property of the same name, selects the rows, and
        /// newListType picks which one of the three lists is filled.
        /// </summary>
        public void Rebuild(string MenuGroup, int ContestID, PhotoListType newListType)
        {
            lock (BLService.login)
            {
                Utility.AddToTextLog("CarouselController Rebuild:" + ContestID+" ListType="+newListType);
                // Photos from the previous rebuild are dropped before any query runs, so a failing
                // query leaves the lists empty rather than mixed.
                Model.Clear();

                // Photos
                using (var conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    // If no row matches the ID, Model.contest is not assigned here, and the
                    // extra-data block below is skipped when it is null.
                    using (var r = DbHelper.ExecSQL(conn, "select ID,NameEN,DescriptionEN,EndTime, HasPrize,Photos,Votes,AllowMultiple,MyRank,MyPhotos,ReadLimit,ReadOffset,ReadListType,AccountID from A_Contest where ID=" + ContestID))
                    {
                        while (r.Read())
                        {
                            this.Model.contest = new Contest(r.GetString(1), r.GetInt32(0), r.GetString(2), Translations.ParseServerTime(r.GetString(3)),
                                r.GetInt32(4) > 0, r.GetInt32(5), r.GetInt32(6), r.GetInt32(7), r.GetInt32(8), r.GetInt32(9), r.GetInt32(10), r.GetInt32(11), r.GetInt32(12), r.GetInt32(13));
                        }
                    }

                    // Read extra, temp data for the contest..
                    if (this.Model.contest != null)
                    {
                        // These columns are not part of the Contest constructor, so they are read
                        // in a second query and set as properties on the contest just built.
                        using (var r = DbHelper.ExecSQL(conn, "select PhotoLimit,PrizeText,PrizeImage,RulesText,LogoImage from A_Contest where ID=" + ContestID))
                        {
                            while (r.Read())
                            {
                                Model.contest.PhotoLimit = r.GetInt32(0);
                                Model.contest.PrizeText = r.GetString(1);
                                Model.contest.PrizeImage = r.GetString(2);
                                Model.contest.RulesText = r.GetString(3);
                                Model.contest.LogoImage = r.GetString(4);
                            }
                        }
                    }

                    // Without a cached contest row, photos keep cache order.
                    if (newListType == PhotoListType.ranking)
                    {
                        // A negative ReadLimit or one above Photos means the whole contest is
                        // cached, so SQLite sorts; otherwise rows keep cache order. E.g. ReadLimit
                        // 20 with 100 photos gives no ORDER BY.
                        string OrderBy = (Model.contest != null && (Model.contest.ReadLimit < 0 || Model.contest.ReadLimit > Model.contest.Photos) ? " order by Ranking,Submitted " : "");
                        // Every photo row for the contest is read; the twelve columns map to the
                        // Photo constructor in order, with CanVote becoming true when the stored
                        // value is above 0.
                        using (var r = DbHelper.ExecSQL(conn, "select ID,ContestID,Annotation,Submitted,FileUID,FileType,DisplayName,Votes,CanVote,Ranking,AccountID,Score from A_Photo where ContestID=" + ContestID + OrderBy))
                        {
                            while (r.Read())
                            {
                                Model.Add(PhotoListType.ranking, new Photo(r.GetInt32(0), r.GetInt32(1), r.GetString(2), Translations.ParseServerTime(r.GetString(3)), r.GetString(4), r.GetString(5), r.GetString(6), r.GetInt32(7), r.GetInt32(8) > 0, r.GetInt32(9), r.GetInt32(10), r.GetDecimal(11)));
                            }
                        }
                    }

                    if (newListType==PhotoListType.recent)
                    {
                        // When the whole contest is cached, the recent list is sorted newest
                        // first; otherwise it keeps cache order, as with ranking.
                        string OrderBy = (Model.contest != null && (Model.contest.ReadLimit < 0 || Model.contest.ReadLimit > Model.contest.Photos) ? " order by Submitted desc" : "");
                        using (var r = DbHelper.ExecSQL(conn, "select ID,ContestID,Annotation,Submitted,FileUID,FileType,DisplayName,Votes,CanVote,Ranking,AccountID,Score from A_Photo where ContestID=" + ContestID + OrderBy))
                        {
                            while (r.Read())
                            {
                                // Only the list named by newListType is filled, because the three
                                // branches test one value against different types.
                                Model.Add(PhotoListType.recent, new Photo(r.GetInt32(0), r.GetInt32(1), r.GetString(2), Translations.ParseServerTime(r.GetString(3)), r.GetString(4), r.GetString(5), r.GetString(6), r.GetInt32(7), r.GetInt32(8) > 0, r.GetInt32(9), r.GetInt32(10), r.GetDecimal(11)));
                            }
                        }
                    }

                    if (newListType == PhotoListType.random)
                    {
                        // RANDOM() reshuffles on every rebuild, so positions change between
                        // rebuilds.
                        string OrderBy = (Model.contest != null && (Model.contest.ReadLimit < 0 || Model.contest.ReadLimit > Model.contest.Photos) ? " order by RANDOM()" : "");
                        using (var r = DbHelper.ExecSQL(conn, "select ID,ContestID,Annotation,Submitted,FileUID,FileType,DisplayName,Votes,CanVote,Ranking,AccountID,Score from A_Photo where ContestID=" + ContestID + OrderBy))
                        {
                            while (r.Read())
                            {
                                Model.Add(PhotoListType.random, new Photo(r.GetInt32(0), r.GetInt32(1), r.GetString(2), Translations.ParseServerTime(r.GetString(3)), r.GetString(4), r.GetString(5), r.GetString(6), r.GetInt32(7), r.GetInt32(8) > 0, r.GetInt32(9), r.GetInt32(10), r.GetDecimal(11)));
                            }
                        }
                    }

                    // can upload? 
                    using (var r = DbHelper.ExecSQL(conn, "select MyPhotos,AllowMultiple from A_Contest where ID=" + ContestID + " "))
                    {
                        // Only the first matching row is used; MyPhotos is column 0 and
                        // AllowMultiple is column 1.
                        if (r.Read())
                        {
                            // Upload is allowed when the user has no photo yet or the contest
                            // allows several; a missing contest row forbids it.
                            if (r.GetInt32(0) == 0 || r.GetInt32(1) > 0)
                            {
                                Model.CanUpload = true;
                            }
                            else
                            {
                                Model.CanUpload = false;
                            }
                        }
                        else
                            Model.CanUpload = false;
                    }


                    conn.Close();
                }
                // ListType is set only after a successful rebuild, so GetPosByID uses the list
                // that was filled.
                ListType = newListType;
                // Stamping the time here lets later Loads skip rebuilding until
                // BLService.LastUpdated moves past it.
                LastRebuild = DateTime.Now;
            }
        }

        /// <summary>
        /// Comments are not cleared here; Load clears them on its next rebuild when the model
        /// already exists.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            Model.Clear();
            LastRebuild = DateTime.Now.AddDays(-100);
        }

        /// <summary>
        /// Uses the list type and position left by the last Load, so it must run after Load has set
        /// CurrentPos.
        /// </summary>
        public void RegisterCurrPosView()
        {
            if (Model == null)
                return;
            // Only photos still votable are reported as viewed.
            Photo p = Model.GetPos(ListType, CurrentPos);
            // A null photo, such as when no photo sits at CurrentPos, reports nothing.
            if (p != null)
            {
                if (p.CanVote == true)
                    BLService.RegisterPhotoViewing(p.ID);
            }
        }

        /// <summary>
        /// The lookup uses the current ListType, so the result is a position in the list last
        /// built.
        /// </summary>
        public int GetPosByID(int photoID)
        {
            return Model.GetPosByID(ListType, photoID);
        }

        public PhotoListType GetContestLastListType(int ContestID)
        {
            // Ranking is the default when the contest row is missing.
            PhotoListType lt = PhotoListType.ranking;
            lock (BLService.login)
            {
                using (var conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    // Only the first row is read, and its stored integer is cast straight to
                    // PhotoListType.
                    using (var r = DbHelper.ExecSQL(conn, "select ReadListType from A_Contest where ID=" + ContestID))
                    {
                        while (r.Read())
                        {
                            lt = (PhotoListType)r.GetInt32(0);
                            break;
                        }
                    }
                    conn.Close();
                }
            }
            return lt;
        }

        /// <summary>
        /// The PhotoID argument shadows the field; the comment list is emptied first so it holds
        /// only this photo's comments, in ascending ID order.
        /// </summary>
        public void LoadPhotoComments(int PhotoID)
        {
            lock (BLService.login)
            {
                Model.comments.Clear();

                using (var conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (var r = DbHelper.ExecSQL(conn, "select ID, ContestID, PhotoID, FromAccountID, CommentCreated, CommentText, DisplayName, Photo,Likes,MyLikes from A_Comment where PhotoID=" + PhotoID + " order by ID  "))
                    {
                        while (r.Read())
                        {
                            this.Model.comments.Add(new Comment(r.GetInt32(0), r.GetInt32(3), r.GetString(6), r.GetString(5), Translations.ParseServerTime(r.GetString(4)), r.GetString(7), r.GetInt32(8), r.GetInt32(9)));
                        }
                    }
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Counts straight from the cache, separate from Model.comments, so it can differ from a
        /// list loaded earlier if the cache changed since then.
        /// </summary>
        public int GetCommentsCount(int PhotoID)
        {
            int count = 0;
            lock (BLService.login)
            {
                using (var conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (var r = DbHelper.ExecSQL(conn, "select count(*) from A_Comment where PhotoID=" + PhotoID))
                    {
                        if ( r.Read()) 
                            count = r.GetInt32(0);
                    }
                    conn.Close();
                }
            }
            return count;
        }

        /// <summary>
        /// Returns an empty string when the contest is not in the cache.
        /// </summary>
        public static string GetContestName(int ContestID)
        {
            // Being static, this can be called without a loaded controller, but it still takes the
            // same lock as the instance methods.
            string s = "";
            lock (BLService.login)
            {
                using (var conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (var r = DbHelper.ExecSQL(conn, "select ID,NameEN,DescriptionEN,EndTime, HasPrize,Photos,Votes,AllowMultiple from A_Contest where ID=" + ContestID))
                    {
                        while (r.Read())
                        {
                            s = r.GetString(1);
                            break;
                        }
                    }
                    conn.Close();
                }
            }
            return s;
        }

        /// <summary>
        /// Only the cache row is changed; Photo objects already in the model keep their old
        /// CanVote.
        /// </summary>
        public void SetPhotoVoted(int photoID)
        {
            lock (BLService.login)
            {
                using (var conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    // After this update, the next Rebuild creates this photo with CanVote false,
                    // which also stops RegisterCurrPosView from reporting views of it.
                    DbHelper.ExecSQL(conn, "update A_Photo set CanVote=0 where ID=" + photoID );
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// p keeps its old Score when its row is not in the cache.
        /// </summary>
        public void UpdatePhotoScore(Photo p)
        {
            lock (BLService.login)
            {
                using (var conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    // The score is written into p itself, so if p is the instance held in Model's
                    // lists, the carousel shows the new value without a rebuild.
                    using (var r = DbHelper.ExecSQL(conn, "select Score from A_Photo where ID=" + p.ID))
                    {
                        while (r.Read())
                        {
                            p.Score = r.GetDecimal(0);
                            break;
                        }
                    }
                    conn.Close();
                }
            }
        }
    }
}
