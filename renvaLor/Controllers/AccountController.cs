/*
 * Supplies the account screen's model and the country and region pick lists, read from the local
 * database. Load takes the shared login from BLService, or builds a default LoginData when none is
 * set, and then calls Rebuild, which has an empty body. LoadCountries and LoadRegions each open
 * their own connection, put a placeholder entry with ID 0 first, and append rows sorted by the
 * name column for the current language.
 */
using System.Collections.Generic;

using MonoCross.Navigation;

namespace renvaLor.Controllers
{
	public class AccountController : MXController<LoginData>
	{
		public string MenuGroup;
		public int ContestID;
		public int PhotoID;

		public AccountController ()
		{
		}

		public override string Load (Dictionary<string, string> parameters)
		{
			Model = BLService.login;
			// With no login, the view still gets a LoginData built from zeros, empty strings, the
			// current time and the current language.
			if (Model == null)
			{
                Model = new LoginData(0, "", "", "", "", 1, "", "", System.DateTime.Now, BLService.lang, 1, 1, 1, 1, 1, "", "", 0, 0, 0, 0, 0, "");
            }

			Rebuild ();
			return "";
		}

		public void Rebuild ()
		{
		}

        public List<BLService.StringWithID> LoadCountries()
        {
            List<BLService.StringWithID> list = new List<BLService.StringWithID>();
            // ID 0 is the "not selected" entry, so callers can treat 0 as no choice. It stays
            // first because the rows are appended after it.
            list.Add(new BLService.StringWithID(0, Translations.MSG("account_notseletced")));
            using (var connection = DbHelper.GetConnection())
            {
                connection.Open();
                // The column name is built from the language code in upper case, so lang "en"
                // reads NameEN, and that same column orders the rows.
                using (var dr = DbHelper.ExecSQL(connection, "select ID,Name" + BLService.lang.ToUpper() + " from P_Country where ID>0 order by Name" + BLService.lang.ToUpper() + ""))
                {
                    while (dr.Read())
                    {
                        list.Add(new BLService.StringWithID(dr.GetInt32(0), dr.GetString(1)));
                    }
                }

                connection.Close();
            }

            return list;
        }

        public List<BLService.StringWithID> LoadRegions(int countryID)
        {
            List<BLService.StringWithID> list = new List<BLService.StringWithID>();
            list.Add(new BLService.StringWithID(0, Translations.MSG("account_notseletced")));
            using (var connection = DbHelper.GetConnection())
            {
                connection.Open();
                // Only regions of the given country are listed. A country with no regions yields
                // just the placeholder entry.
                using (var dr = DbHelper.ExecSQL(connection, "select ID,Name" + BLService.lang.ToUpper() + " from P_Region where CountryID=" + countryID.ToString() + " order by Name" + BLService.lang.ToUpper() + ""))
                {
                    while (dr.Read())
                    {
                        list.Add(new BLService.StringWithID(dr.GetInt32(0), dr.GetString(1)));
                    }
                }

                connection.Close();
            }

            return list;
        }
    }
}
