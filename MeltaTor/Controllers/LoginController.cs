using System.Collections.Generic;
using MeltaTor;
using MonoCross.Navigation;
using Mono.Data.Sqlite;

namespace MeltaTor.Controllers
{
	/// <summary>
	/// MonoCross controller - provides the business logic, data access and parameter interpretation for the login view.
	/// </summary>
	public class LoginController : MXController<SimpleLoginData>, IMXController
	{
		/// <summary>
		/// Override of MXController's Load method.
		/// </summary>
		public override string Load(Dictionary<string, string> parameters)
		{
			// No model is created here, so Model stays whatever was set before.
			return "";
		}

		/// <summary>
		/// Rebuild and SetExtraFlags do nothing for this view.
		/// </summary>
		public void Rebuild()
		{
		}

		public override void Cleanup()
		{
			base.Cleanup ();
		}

		public override void SetExtraFlags(object intent)
		{
		}

	}
}
