using System.Collections.Generic;

using MonoCross.Navigation;

using System.Data.SqlClient;

namespace renvaLor.Controllers
{
	public class CreateContestController : MXController<CreateContestData>
	{
		public CreateContestController ()
		{
		}

		public override string Load (Dictionary<string, string> parameters)
		{
			// A fresh model is built from the current login on every Load, dropping unsaved form
			// data.
			Model = new CreateContestData (BLService.login);

			return "";
		}

		public void Rebuild()
		{
		}

        public List<BLService.StringWithID> LoadCountries()
        {
            List<BLService.StringWithID> list = new List<BLService.StringWithID>();
            // Position 0 is the ID 0 "not selected" entry.
            list.Add(new BLService.StringWithID(0, Translations.MSG("account_notselected")));
            lock (BLService.login)
            {
                using (var connection = DbHelper.GetConnection())
                {
                    connection.Open();
                    // Country names here are always English, unlike AccountController, which
                    // follows BLService.lang.
                    using (var dr = DbHelper.ExecSQL(connection, "select ID,NameEN from P_Country where ID>0 order by NameEN"))
                    {
                        while (dr.Read())
                        {
                            list.Add(new BLService.StringWithID(dr.GetInt32(0), dr.GetString(1)));
                        }
                    }
                    connection.Close();
                }
            }
            return list;
        }

        public List<BLService.StringWithID> LoadRegions(int countryID)
        {
            List<BLService.StringWithID> list = new List<BLService.StringWithID>();
            list.Add(new BLService.StringWithID(0, Translations.MSG("account_notselected")));
            lock (BLService.login)
            {
                using (var connection = DbHelper.GetConnection())
                {
                    connection.Open();
                    // The name column follows the current language, but rows are sorted by the
                    // English name, so the shown order may not be alphabetical.
                    using (var dr = DbHelper.ExecSQL(connection, "select ID,Name" + BLService.lang.ToUpper() + " from P_Region where CountryID=" + countryID.ToString() + " order by NameEN"))
                    {
                        while (dr.Read())
                        {
                            list.Add(new BLService.StringWithID(dr.GetInt32(0), dr.GetString(1)));
                        }
                    }
                    connection.Close();
                }
            }
            return list;
        }

		public override void Cleanup ()
		{
			base.Cleanup();
		}
	}
}
