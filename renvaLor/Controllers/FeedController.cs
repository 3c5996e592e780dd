/*
 * Loads a feed for one account from the local T_Feed or T_History table, optionally after
 * refreshing it from the server first. Load only records the account ID from the "Profile"
 * parameter and makes sure a model exists. The data itself is filled by Rebuild, which callers
 * invoke separately. Rebuild folds consecutive grouped-thumbnail rows into one item, and Cleanup
 * empties the model and backdates LastRebuild.
 */
using System;
using MonoCross.Navigation;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace renvaLor.Controllers
{
	public class FeedController : MXController<FeedList>
	{
		public int AccountID { get; set; }

		public DateTime LastRebuild { get; set; }

		/// <summary>
		/// Mode 0 reads T_Feed; any other value reads T_History.
		/// </summary>
		public int Mode;

		public override string Load (Dictionary<string, string> parameters)
		{
			// int.Parse on "Profile" throws if the key is missing or not a number. The block runs
			// when there is no model, the profile has changed, or the last rebuild is over a day
			// old. An existing model is kept here, not cleared.
			if ((!(Model != null && AccountID == int.Parse (parameters ["Profile"])) || ((DateTime.Now - LastRebuild).TotalMinutes > 24 * 60)))
			{					
				AccountID = int.Parse (parameters ["Profile"]);
                if (Model == null) Model = new FeedList();
			}

			return "";
		}

		public void Rebuild(bool loadFromServer)
		{
            if (loadFromServer)
            {
                string res = BLService.LoadFeed(AccountID);
                // A non-empty string from LoadFeed is an error message, and it stops the rebuild
                // before the local table is read.
                if (res != "") throw new Exception(res);
            }
            
			lock (BLService.login)
			{
				try
				{
					Model.Clear ();

                    DateTime bt = DateTime.Now;
  
                    using (var conn=DbHelper.GetConnection())
                    {
                        conn.Open();
                        FeedItem lastItem = null;
                        using (var dr = DbHelper.ExecSQL(conn, "SELECT RowType, AccountID, PhotoID, CommentID, GroupText, GroupDate, ContestID, DisplayName, Photo, FileUID, FileType, SingleDate from " + (Mode == 0 ? "T_Feed" : "T_History")))
                        {
                            while (dr.Read())
                            {
                                var rowType = dr.GetInt32(0);
                                if (rowType == 2)    //GROUPPED THUMBNAIL
                                {
                                    // A type 2 row joins the previous item when that item is also
                                    // type 2, with the same account and group date. For example,
                                    // three such rows for account 5 on one date give one item with
                                    // three subphotos, while a change of account starts a new
                                    // item. The query has no order by, so grouping follows the
                                    // table's row order.
                                    if (lastItem == null || lastItem.AccountID != dr.GetInt32(1) || lastItem.RowType!=rowType || lastItem.GroupDate != Translations.ParseServerDate(dr.GetString(5)))
                                    {
                                        lastItem = new FeedItem(rowType, dr.GetInt32(1), dr.GetInt32(3), dr.GetInt32(2), dr.GetInt32(6), dr.GetString(7), Translations.ParseServerDate(dr.GetString(5)), dr.GetString(4), dr.GetString(8), dr.GetString(9), dr.GetString(10), Translations.ParseServerTime(dr.GetString(11)));
                                        Model.Add(lastItem);
                                    }
                                    var thisDate = Translations.ParseServerTime(dr.GetString(11));
                                    // The group keeps the latest event time among its rows.
                                    if (lastItem.EventDateTime < thisDate) lastItem.EventDateTime = thisDate;

                                    lastItem.subphotos.Add(new FeedPhoto(dr.GetInt32(2), dr.GetInt32(6), dr.GetString(9), dr.GetString(10)));
                                }
                                else // Other items 
                                {
                                    lastItem = new FeedItem(rowType, dr.GetInt32(1), dr.GetInt32(3), dr.GetInt32(2), dr.GetInt32(6), dr.GetString(7), Translations.ParseServerDate(dr.GetString(5)), dr.GetString(4), dr.GetString(8), dr.GetString(9), dr.GetString(10), Translations.ParseServerTime(dr.GetString(11)));
                                    Model.Add(lastItem);                                    
                                }
                            }
                        }
                        conn.Close();
                    }

                    Utility.AddToTextLog("Load ended:" + (DateTime.Now - bt).TotalMilliseconds + "ms");
                    LastRebuild = DateTime.Now;
                }
				catch (Exception)
				{
					// Any failure while reading is rethrown as a translated connection error. The
					// model may be left cleared or partly filled.
					throw new Exception(Translations.MSG("connection_error"));
				}
			}
		}

		public override void Cleanup ()
		{
			base.Cleanup();
            Model.Clear();
			// Backdating makes the next Load treat the feed as stale.
			LastRebuild = DateTime.Now.AddDays(-100);
		}
	}
}
