/*
 * Builds a profile view of one account from the local T_ tables. The view holds the account row,
 * the contests in which that account has photos (each with up to ten of its photos ordered by
 * Ranking), a follower count and whether the logged-in user follows it. Load only records which
 * account to show and resets state when the account changes. Rebuild does the reading and can
 * first refresh the tables from the server through BLService.LoadProfileTemp. Setting LastRebuild
 * 100 days in the past marks the data as long out of date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MonoCross.Navigation;
using Mono.Data.Sqlite;


namespace renvaLor.Controllers
{
	public class ProfileController : MXController<ProfileListSet>, IMXController   
	{
        public int AccountID { get; set; }
        public DateTime LastRebuild { get; set; }

		public ProfileController ()
		{
			// Starts LastRebuild far in the past so a fresh controller's data reads as out of
			// date.
			LastRebuild = DateTime.Now.AddDays(-100);
		}


		public override string Load(Dictionary<string, string> parameters)
		{
			int newAccountID = 0;
			// Without a "Profile" parameter the account ID is 0.
			if (parameters.ContainsKey("Profile"))
			{
				newAccountID = Int32.Parse(parameters["Profile"]);
			}			


			// Only a change of account clears the model and marks it stale; loading the same
			// account again keeps the existing data.
			if (this.AccountID != newAccountID)
			{
				this.LastRebuild = DateTime.Now.AddDays(-100);
				if (this.Model != null)
				{
					this.Model.Clear();
				}
				this.AccountID = newAccountID;
			}

			if (this.Model == null)
			{					
				this.Model = new ProfileListSet();
			}
			return("");
		}

		public void Rebuild(bool loadServer)
		{
			// A non-empty result from the server load is thrown as an Exception, and the local
			// read does not happen.
			if (loadServer)
			{
				string result = BLService.LoadProfileTemp(this.AccountID);
				if (result != "")
				{
					throw new Exception(result);
				}
			}

			string orderBy = "ID desc";
			// The second assignment wins, so contests are listed by EndTime, newest first.
			orderBy = "EndTime desc";


			lock (BLService.login)
			{
				this.Model.Clear();
				using (SqliteConnection loc = DbHelper.GetConnection())
				{
					loc.Open();
					SqliteDataReader reader1 = DbHelper.ExecSQL(loc, "select * from T_Account where ID="+this.AccountID);
					using (reader1)
					{
						if (reader1.Read())
						{
							// Column 0 is skipped and columns 1 to 22 and 24 go to the constructor
							// in order; column 23 is then set separately as GlobalRank.
							this.Model.Profile = new LoginData(reader1.GetInt32(1), reader1.GetString(2), reader1.GetString(3),reader1.GetString(4),reader1.GetString(5),reader1.GetInt32(6),reader1.GetString(7),reader1.GetString(8),Translations.ParseServerTime(reader1.GetString(9)),reader1.GetString(10),reader1.GetInt32(11),reader1.GetInt32(12),reader1.GetInt32(13),reader1.GetInt32(14),reader1.GetInt32(15), reader1.GetString(16), reader1.GetString(17), reader1.GetInt32(18),reader1.GetInt32(19),reader1.GetInt32(20),reader1.GetInt32(21),reader1.GetInt32(22),reader1.GetString(24));
							this.Model.Profile.GlobalRank = reader1.GetInt32(23);
							// When the profile is the user's own, its Powerlikes value is copied
							// onto the shared login object.
							if (this.Model.Profile.AccountID == BLService.login.AccountID)
							{
								BLService.login.Powerlikes = this.Model.Profile.Powerlikes;
							}
						}
					}

					// When Profile is null the contest list and follower count are skipped, but
					// ImFollowing is still computed below.
					if (Model.Profile != null)
					{
						// Contests are listed for a profile whose IsPublic is above 0, or for the
						// user's own profile.
						if (this.Model.Profile.IsPublic>0 || this.Model.Profile.AccountID == BLService.login.AccountID)
						{
							SqliteDataReader reader2 = DbHelper.ExecSQL(loc, "select ID,NameEN,DescriptionEN,EndTime, HasPrize,Photos,Votes,AllowMultiple,MyRank,MyPhotos,ReadLimit,ReadOffset,ReadListType,AccountID from T_Contest where (select count(*) from T_Photo where T_Photo.ContestID=T_Contest.ID and T_Photo.AccountID="+this.AccountID+")>0 order by "+orderBy);
							using (reader2)
							{								
								while (reader2.Read())
								{
									Contest c = new Contest(reader2.GetString(1), reader2.GetInt32(0), reader2.GetString(2), Translations.ParseServerTime(reader2.GetString(3)), reader2.GetInt32(4)>0, reader2.GetInt32(5), reader2.GetInt32(6),reader2.GetInt32(7),reader2.GetInt32(8),reader2.GetInt32(9),reader2.GetInt32(10),reader2.GetInt32(11),reader2.GetInt32(12),reader2.GetInt32(13));
									c.PhotoList = new List<Photo>();
									// This query runs on the same connection while reader2 is
									// still open, once for each contest row.
									SqliteDataReader readerPhoto = DbHelper.ExecSQL(loc, "select ID,ContestID,Annotation,Submitted,FileUID,FileType,DisplayName,Votes,CanVote,Ranking,AccountID,Score from T_Photo where ContestID="+c.ID+" and AccountID="+this.AccountID+" order by Ranking LIMIT 10");
									using (readerPhoto)
									{
										while (readerPhoto.Read())
										{
										    c.PhotoList.Add(new Photo(readerPhoto.GetInt32(0),readerPhoto.GetInt32(1),readerPhoto.GetString(2), Translations.ParseServerTime(readerPhoto.GetString(3)),readerPhoto.GetString(4),readerPhoto.GetString(5), readerPhoto.GetString(6), readerPhoto.GetInt32(7), (readerPhoto.GetInt32(8) > 0),readerPhoto.GetInt32(9),readerPhoto.GetInt32(10),readerPhoto.GetDecimal(11)));
										}
									}
									// Only contests with at least one photo from this account are
									// added, and all of them go into the active list.
									if (c.PhotoList.Count > 0)
					                {
										this.Model.Add(ContestListType.active,c);
					                }
								}
							}
						}

						// Followers are counted only when IsPublic is exactly 1; any other value
						// gives a count of 0.
						if (this.Model.Profile.IsPublic == 1)
						{
							SqliteDataReader readerFollowers = DbHelper.ExecSQL(loc, "select count(*) from T_Follow where TargetAccountID="+this.AccountID);
							using (readerFollowers)
							{
								if (readerFollowers.Read())
								{
									this.Model.FollowersCnt = readerFollowers.GetInt32(0);
								}
							}
						}
						else
						{
							this.Model.FollowersCnt = 0;
						}
					}

					this.Model.ImFollowing = false;
					SqliteDataReader readerImFollowing = DbHelper.ExecSQL(loc, "select count(*) from T_Follow where TargetAccountID="+this.AccountID+" and FollowerAccountID="+BLService.login.AccountID);
					using (readerImFollowing)
					{
						if (readerImFollowing.Read())
						{							
							this.Model.ImFollowing = (readerImFollowing.GetInt32(0)>0);
						}
					}

					loc.Close();
				}
				// LastRebuild moves forward only when the whole read succeeds, because any
				// exception leaves this method before this line.
				LastRebuild = DateTime.Now;
			}
		}

		public override void Cleanup()
		{			
			base.Cleanup();
			this.Model.Clear();
			// Clearing the model and backdating LastRebuild makes the next use rebuild from
			// scratch.
			LastRebuild = DateTime.Now.AddDays(-100);
		}
	}
}
