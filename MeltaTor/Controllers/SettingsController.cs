/*
 * Supplies the settings screen with a SettingsData model built from the current BLService.login,
 * and with country and region choices read from the local SQLite database. Both lookup lists put a
 * placeholder entry with ID 0 first, then the database rows sorted by English name.
 */
using System.Collections.Generic;
using MonoCross.Navigation;
using Mono.Data.Sqlite;

namespace MeltaTor.Controllers
{
	/// <summary>
	/// MonoCross controller - provides the business logic, data access and parameter interpretation for the SettingsView.
	/// </summary>
	public class SettingsController : MXController<SettingsData>, IMXController
	{
		/// <summary>
		/// Override of MXController's Load method - will automatically load a SettingsData model.
		/// </summary>
		public override string Load(Dictionary<string, string> parameters)
		{
			this.Model = new SettingsData(BLService.login);
			return "";
		}

		public void Rebuild()
		{
		}
		
		public List<BLService.StringWithID> LoadCountries()
		{
			List<BLService.StringWithID> list=new List<BLService.StringWithID>();
			// ID 0 with the translated account_notselected text marks no selection; countries are
			// read only for ID>0, so the placeholder cannot share an ID with a real row.
			list.Add(new BLService.StringWithID(0,Translations.MSG("account_notselected")));
			lock(BLService.login)
			{
				using(SqliteConnection conn=DbHelper.GetConnection())
				{
					conn.Open();
					using(SqliteDataReader reader=DbHelper.ExecSQL(conn,"select ID,NameEN from P_Country where ID>0 order by NameEN"))
					{
						while(reader.Read())
						{
							list.Add(new BLService.StringWithID(reader.GetInt32(0),reader.GetString(1)));
						}
					}
					conn.Close();
				}
			}
			return list;
		}

		public List<BLService.StringWithID> LoadRegions(int countryID)
		{
			List<BLService.StringWithID> list=new List<BLService.StringWithID>();
			list.Add(new BLService.StringWithID(0,Translations.MSG("account_notselected")));
			lock(BLService.login)
			{
				using(SqliteConnection conn=DbHelper.GetConnection())
				{
					conn.Open();
					// Only regions of the given country are listed; a country with no P_Region
					// rows yields a list holding just the placeholder.
					using(SqliteDataReader reader=DbHelper.ExecSQL(conn,"select ID,NameEN from P_Region where CountryID="+countryID+" order by NameEN"))
					{
						while(reader.Read())
						{
							list.Add(new BLService.StringWithID(reader.GetInt32(0),reader.GetString(1)));
						}
					}
					conn.Close();
				}
			}
			return list;
		}


		public override void Cleanup()
		{
			base.Cleanup ();
		}
	}
}
