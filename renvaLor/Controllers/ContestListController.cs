/*
 * Builds three contest lists (active, ended and coming soon) for one contest group from the local
 * A_Contest table and keeps them for a day. Load creates the ContestListSet and rebuilds it on
 * first use, or rebuilds an existing one once the last rebuild is over 24 hours old. Cleanup
 * clears the model and backdates LastRebuild, so the next Load that finds a model rebuilds it.
 * Rebuild, GetStartupContestID and GetFeedCount all read the database inside a lock on
 * BLService.login. GetStartupContestID consumes a pending contest request, and GetFeedCount reads
 * the account's feed counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using MonoCross.Navigation;

using System.Data.SqlClient;

namespace renvaLor.Controllers
{
	public class ContestListController : MXController<ContestListSet>
	{
		public String ContestGroup { get; set; }
		public DateTime LastRebuild { get; set; }

		public ContestListController (String contestGroup)
		{
			// Starting 100 days in the past marks the lists as stale from the outset.
			LastRebuild = DateTime.Now.AddDays (-100);
			ContestGroup = contestGroup;
		}

		public override string Load (Dictionary<string, string> parameters)
		{
			if (Model == null)
			{
				Model = new ContestListSet ();
                Model.ContestGroup = ContestGroup;
				Rebuild ();
			}
			else if ((DateTime.Now - LastRebuild).TotalMinutes > 24 * 60)
			{
				// Only an existing model older than 24*60 = 1440 minutes is rebuilt. A fresher one
				// is returned unchanged.
				Rebuild ();
			}
			return "";
		}

		public void Rebuild ()
		{
			bool currentLocal = false;
			bool currentAll = false;

            // "globals" selects contests with IsLocal=0, "all" drops the IsLocal filter (1=1), and
            // any other group selects IsLocal>0.
            if (ContestGroup == "globals")
            {
				currentLocal = true;
			}

			if (ContestGroup == "all")
			{
				currentAll = true;
			}

			// ID desc is the fallback when SortType matches none of the cases below. sortExp goes
			// into the order by clause of all three queries.
			String sortExp = "ID desc";

			switch (Model.SortType)
			{
				case ContestListSortType.featured:
                    sortExp = "FeaturedRank";
					break;
				case ContestListSortType.newfirst:
                    sortExp = "StartTime desc";
					break;
				case ContestListSortType.popular:
                    sortExp = "Votes desc";
					break;
				case ContestListSortType.ending:
                    sortExp = "EndTime";
					break;
			}

			// Locking on the shared login object serializes this rebuild with the other database
			// methods that lock the same object.
			lock (BLService.login)
			{
				// The model is cleared before the three queries refill it, so entries from an
				// earlier rebuild never mix with the new ones.
				Model.Clear();
                using (var conn = DbHelper.GetConnection())
                {
                conn.Open();

                // For a group other than "globals" or "all", and outside the ended list, this
                // checks whether any IsLocal>0 contest is still open. strftime('%s') compares
                // times as Unix seconds. If none is open, the controller and the model switch to
                // "globals" for this rebuild and for later ones.
                if (!currentAll && !currentLocal && Model.ListType != ContestListType.ended)
                {
                    using (var dr = DbHelper.ExecSQL(conn, "select count(ID) from A_Contest where  IsLocal>0 and strftime('%s','Now')<strftime('%s',EndTime)"))
                    {
                        if (!dr.Read() || dr.GetInt32(0)<=0) //if no external contest then change tab to in place news and contests
                        {
                            Utility.AddToTextLog("Contestlist change to globals");
                            ContestGroup = "globals";
                            Model.ContestGroup = "globals";
                            currentLocal = true;
                        }
                    }
                }

                Utility.AddToTextLog("Contestlist actives initalizing start");
					// Active contests: started and not yet ended.
					using (var dr = DbHelper.ExecSQL(conn, "select ID,NameEN,DescriptionEN,EndTime, HasPrize,Photos,Votes,AllowMultiple,MyRank,MyPhotos,PhotoUID1,PhotoType1,PhotoUID2,PhotoType2,PhotoUID3,PhotoType3,ReadLimit,ReadOffset,ReadListType,AccountID,Owner,Organizer,LogoImage from A_Contest where " + (currentAll ? "1=1" : currentLocal ? "IsLocal=0" : "IsLocal>0") + " and strftime('%s','Now')<strftime('%s',EndTime) and strftime('%s','Now')>strftime('%s',StartTime) order by " + sortExp))
					{
						while (dr.Read())
						{
							// The constructor takes columns 0 to 9 and then 16 to 19. Columns 10
							// to 15 are three UID/type pairs that become the three preview photos.
							Contest newContest = new Contest(dr.GetString(1), dr.GetInt32(0), dr.GetString(2), Translations.ParseServerTime(dr.GetString(3)), (dr.GetInt32(4) > 0), dr.GetInt32(5), dr.GetInt32(6), dr.GetInt32(7), dr.GetInt32(8), dr.GetInt32(9), dr.GetInt32(16), dr.GetInt32(17), dr.GetInt32(18), dr.GetInt32(19));
							newContest.photo1 = new Photo(0, newContest.ID, "", DateTime.Today, dr.GetString(10), dr.GetString(11), "", 1, false, 1, 0, 0);
							newContest.photo2 = new Photo(0, newContest.ID, "", DateTime.Today, dr.GetString(12), dr.GetString(13), "", 1, false, 1, 0, 0);
							newContest.photo3 = new Photo(0, newContest.ID, "", DateTime.Today, dr.GetString(14), dr.GetString(15), "", 1, false, 1, 0, 0);
							newContest.OwnerName = dr.GetString(20);
							// A non-empty Organizer overrides Owner as the displayed name.
							if (dr.GetString(21) != "")
								newContest.OwnerName = dr.GetString(21);
							newContest.LogoImage = dr.GetString(22);
							Model.Add(ContestListType.active, newContest);
						}
					}
                    Utility.AddToTextLog("Contestlist actives initalizing end");
                    // Ended contests: the end time is now or past. This query reads no Organizer
                    // or LogoImage, so ended contests show Owner and get no logo.
                    using (var dr = DbHelper.ExecSQL(conn, "select ID,NameEN,DescriptionEN,EndTime, HasPrize,Photos,Votes,AllowMultiple,MyRank,MyPhotos,PhotoUID1,PhotoType1,PhotoUID2,PhotoType2,PhotoUID3,PhotoType3,ReadLimit,ReadOffset,ReadListType,AccountID,Owner from A_Contest where " + (currentAll ? "1=1" : currentLocal ? "IsLocal=0" : "IsLocal>0") + " and strftime('%s','Now')>=strftime('%s',EndTime) order by " + sortExp))
					{
						while (dr.Read())
						{
							Contest newContest = new Contest(dr.GetString(1), dr.GetInt32(0), dr.GetString(2), Translations.ParseServerTime(dr.GetString(3)), (dr.GetInt32(4) > 0), dr.GetInt32(5), dr.GetInt32(6), dr.GetInt32(7), dr.GetInt32(8), dr.GetInt32(9), dr.GetInt32(16), dr.GetInt32(17), dr.GetInt32(18), dr.GetInt32(19));
							newContest.photo1 = new Photo(0, newContest.ID, "", DateTime.Today, dr.GetString(10), dr.GetString(11), "", 1, false, 1, 0, 0);
							newContest.photo2 = new Photo(0, newContest.ID, "", DateTime.Today, dr.GetString(12), dr.GetString(13), "", 1, false, 1, 0, 0);
							newContest.photo3 = new Photo(0, newContest.ID, "", DateTime.Today, dr.GetString(14), dr.GetString(15), "", 1, false, 1, 0, 0);
							newContest.OwnerName = dr.GetString(20);
							Model.Add(ContestListType.ended, newContest);
						}
					}
                    Utility.AddToTextLog("Contestlist comingsoon initalizing start");
                    // Coming-soon contests: the start time is still in the future. They are read
                    // with the same columns as the active list.
                    using (var dr = DbHelper.ExecSQL(conn, "select ID,NameEN,DescriptionEN,EndTime, HasPrize,Photos,Votes,AllowMultiple,MyRank,MyPhotos,PhotoUID1,PhotoType1,PhotoUID2,PhotoType2,PhotoUID3,PhotoType3,ReadLimit,ReadOffset,ReadListType,AccountID,Owner,Organizer,LogoImage from A_Contest where " + (currentAll ? "1=1" : currentLocal ? "IsLocal=0" : "IsLocal>0") + " and strftime('%s','Now')<strftime('%s',StartTime) order by " + sortExp))
					{
						while (dr.Read())
						{
							Contest newContest = new Contest(dr.GetString(1), dr.GetInt32(0), dr.GetString(2), Translations.ParseServerTime(dr.GetString(3)), (dr.GetInt32(4) > 0), dr.GetInt32(5), dr.GetInt32(6), dr.GetInt32(7), dr.GetInt32(8), dr.GetInt32(9), dr.GetInt32(16), dr.GetInt32(17), dr.GetInt32(18), dr.GetInt32(19));
							newContest.photo1 = new Photo(0, newContest.ID, "", DateTime.Today, dr.GetString(10), dr.GetString(11), "", 1, false, 1, 0, 0);
							newContest.photo2 = new Photo(0, newContest.ID, "", DateTime.Today, dr.GetString(12), dr.GetString(13), "", 1, false, 1, 0, 0);
							newContest.photo3 = new Photo(0, newContest.ID, "", DateTime.Today, dr.GetString(14), dr.GetString(15), "", 1, false, 1, 0, 0);
							newContest.OwnerName = dr.GetString(20);
							if (dr.GetString(21) != "")
								newContest.OwnerName = dr.GetString(21);
							newContest.LogoImage = dr.GetString(22);
							Model.Add(ContestListType.comingsoon, newContest);
						}
					}
                    Utility.AddToTextLog("Contestlist comingsoon initalizing end");
					conn.Close();
                }

                // This is set only after all three queries finish. If one throws, LastRebuild
                // keeps its old value and the lists still count as stale.
                LastRebuild = DateTime.Now;
			}
		}

		public override void Cleanup()
		{
			base.Cleanup();
			Model.Clear();
			// Backdating makes the next Load rebuild, even though the emptied model is not null.
			LastRebuild = DateTime.Now.AddDays(-100);
		}

		public int GetStartupContestID()
		{
			// Returns 0 when T_Request has no row.
			int OpenedContestID = 0;
			lock (BLService.login)
			{
				using (var conn = DbHelper.GetConnection())
				{
                conn.Open();
                using (var dr = DbHelper.ExecSQL(conn, "select ContestID,PhotoID from T_Request"))
                {
                    // Only the first row's ContestID is used.
                    if (dr.Read())
                    {
                        OpenedContestID = dr.GetInt32(0);
                    }
                }
                // Resetting ContestID to 0 in every row makes the request one-shot. A second call
                // returns 0 unless T_Request is written again.
                DbHelper.ExecSQL_NonQuery(conn, "update T_Request set ContestID=0");
				conn.Close();
				}
			}

			return OpenedContestID;
		}

		public int GetContestCount()
		{
            Utility.AddToTextLog("Contestlist GetContestCount");
            // With no model there are no lists yet, so the count is 0.
            if (Model == null) return 0;

			return Model.GetCount (ContestListType.active);
		}

		public int GetFeedCount()
		{
            Utility.AddToTextLog("Contestlist GetFeedCount");
            int count=0;
            // Any failure, including one in the lock or the query, is reported and 0 is returned,
            // so callers always get a number.
            try
            {
                lock (BLService.login)
                {
                    using (var conn = DbHelper.GetConnection())
                    {
                    conn.Open();
                    using (var dr = DbHelper.ExecSQL(conn, "select FeedCount from A_Account where ID=" + BLService.login.AccountID))
                    {
                        if (dr.Read())
                        {
                            count = dr.GetInt32(0);
                        }
                    }
                    conn.Close();
                    }
                }

            }
            catch (Exception f)
            {
                Utility.SendErrorReport("GetFeedCount exception: " + f.Message);
            }
            return count;
		}
	}
}
