/*
 * Runs a server search and then lists the results stored in the local T_Search table. Load decodes
 * the search text and rebuilds only when the model is new, the Search value is null, the text
 * changed, or the last rebuild is more than 15 minutes old.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using MonoCross.Navigation;

using Mono.Data.Sqlite;


using System.Text;

namespace renvaLor.Controllers
{
	public class SearchController : MXController<SearchList>, IMXController 
	{				
		public DateTime LastRebuild { get; set; }

		public override string Load (Dictionary<string, string> parameters) 
		{
			string searchText = "";
			// The search text arrives Base64 encoded, with '_' and '-' for '/' and '+', and is
			// decoded with the platform default encoding.
			if (parameters["Search"] != null)
			{
				searchText = Encoding.Default.GetString(Convert.FromBase64String(parameters["Search"].Replace('_', '/').Replace('-', '+')));
			}

			// The Search key itself must exist, or the indexer throws; a null value leaves the
			// text empty and always forces a rebuild.
			if (this.Model == null || parameters["Search"] == null || this.Model.SearchText != searchText || (DateTime.Now - this.LastRebuild).TotalMinutes > 15)
			{
				if (this.Model == null)
				{					
				    this.Model = new SearchList();
				}
				this.Model.SearchText = searchText;
				this.Rebuild();
			}
			return("");
		}

		public void Rebuild ()
		{
			//load from server
			string result = BLService.Search(this.Model.SearchText);
			// A non-empty reply from the search call is thrown as an Exception, and the model
			// keeps its old items.
			if (result != "")
			{
				throw new Exception(result);
			}

			//load from db
			lock (BLService.login)
			{			
				this.Model.Clear();
				using (SqliteConnection loc = DbHelper.GetConnection())
				{
					loc.Open();
					SqliteDataReader reader1 = DbHelper.ExecSQL(loc, "SELECT Type,Displaytext,ItemID FROM T_Search");			        
					using (reader1)
					{
						while (reader1.Read())
						{
							// The integer in the Type column is cast directly to SearchItemType.
							this.Model.Add(new SearchItem((SearchItemType) reader1.GetInt32(0), reader1.GetString(1), reader1.GetInt32(2)));
						}
					}
					loc.Close();
				}
				LastRebuild = DateTime.Now;
			}
		}


		public override void Cleanup()
		{			
			base.Cleanup();
			this.Model.Clear();
			LastRebuild = DateTime.Now.AddDays(-100);
		}
	}
}
