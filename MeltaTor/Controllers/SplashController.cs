using System.Collections.Generic;
using MonoCross.Navigation;

namespace MeltaTor.Controllers
{
	/// <summary>
	/// MonoCross controller - provides the business logic, data access and parameter interpretation for the SplashView.
	/// </summary>
	public class SplashController : MXController<Splash>, IMXController
	{
		public string StartupCode="";
		
		/// <summary>
		/// Override of MXController's Load method - reads the optional startup code from the parameters.
		/// </summary>
		public override string Load(Dictionary<string, string> parameters)
		{
			// Null parameters or a missing key leave StartupCode at its previous value.
			if(parameters!=null && parameters.ContainsKey("startupcode"))
			{
				StartupCode=parameters["startupcode"];
			}
			return "";
		}
		
		public void Rebuild()
		{
		}
		/// <summary>
		/// Unlike the other controllers, this Cleanup does not call base.Cleanup.
		/// </summary>
		public override void Cleanup()
		{
		}
	}
}
