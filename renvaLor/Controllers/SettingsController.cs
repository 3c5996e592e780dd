using System.Collections.Generic;
using System.Data;
using MonoCross.Navigation;
using Mono.Data.Sqlite;

namespace renvaLor.Controllers
{
	/// <summary>
	/// Supplies the settings screen with a SettingsData model taken from the current login, plus
	/// choice lists from the local P_Country and P_Region tables. Each list starts with an entry of
	/// ID 0 showing the translated "not selected" text, followed by the rows sorted by NameEN.
	/// </summary>
	public class SettingsController : MXController<SettingsData>, IMXController   
	{
		public override string Load(Dictionary<string, string> parameters)
		{	
			this.Model = new SettingsData(BLService.login);			
			return("");
		}

		public void Rebuild()
		{			
		}


		public List<BLService.StringWithID> LoadCountries()
		{
			List<BLService.StringWithID> result = new List<BLService.StringWithID>();
			result.Add(new BLService.StringWithID(0,Translations.MSG("account_notselected")));
			lock (BLService.login)
			{
				using (SqliteConnection loc = DbHelper.GetConnection())
				{
					loc.Open();
					// Countries with ID 0 or below are excluded, so the placeholder's ID 0 is not
					// repeated.
					SqliteDataReader reader1 = DbHelper.ExecSQL(loc, "select ID,NameEN from P_Country where ID>0 order by NameEN");
					using (reader1)
					{						
						while (reader1.Read())
						{
							result.Add(new BLService.StringWithID(reader1.GetInt32(0), reader1.GetString(1)));
						}
					}
					
					loc.Close();
				}
			}
			return(result);
		}


		public List<BLService.StringWithID> LoadRegions(int countryID)
		{
			List<BLService.StringWithID> result = new List<BLService.StringWithID>();
			result.Add(new BLService.StringWithID(0,Translations.MSG("account_notselected")));
			lock (BLService.login)
			{
				using (SqliteConnection loc = DbHelper.GetConnection())
				{
					loc.Open();
					// A country with no regions, including ID 0, returns only the placeholder
					// entry.
					SqliteDataReader reader1 = DbHelper.ExecSQL(loc, "select ID,NameEN from P_Region where CountryID="+countryID+" order by NameEN");
					using (reader1)
					{						
						while (reader1.Read())							{
							result.Add(new BLService.StringWithID(reader1.GetInt32(0), reader1.GetString(1)));
						}
					}
					
					loc.Close();
				}
			}
			return(result);
			
		}

		public override void Cleanup()
		{			
			base.Cleanup();			
		}
	}
}
