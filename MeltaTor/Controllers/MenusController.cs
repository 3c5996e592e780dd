using System;
using System.Collections.Generic;
using MonoCross.Navigation;
using Mono.Data.Sqlite;

namespace MeltaTor.Controllers
{
	/// <summary>
	/// MonoCross controller - provides the business logic, data access and parameter interpretation for the MenusView.
	/// </summary>
	public class MenusController : MXController<Menus>, IMXController
	{
		public DateTime LastRebuild=DateTime.Now.AddDays(-100);

		/// <summary>
		/// Override of MXController's Load method - will automatically load a Menus model.
		/// </summary>
		public override string Load(Dictionary<string, string> parameters)
		{
			// Every Load replaces the model and rebuilds it at once, unlike the list controllers,
			// which keep theirs.
			this.Model = new Menus();
			Rebuild();
			return "";
		}
		
		public void Rebuild()
		{
			this.Model.Clear();
			// Holds the same login object as BLService, not a snapshot of it.
			this.Model.login=BLService.login;
			using(SqliteConnection conn=DbHelper.GetConnection())
			{
				// The connection is only opened and closed; no query runs.
				conn.Open();
				conn.Close();
			}
			LastRebuild=DateTime.Now;
		}
	}
}
