/*
 * Stores an optional startupcode parameter in StartupCode; a null dictionary or a missing key
 * keeps the previous value. Its Cleanup does not call base.Cleanup.
 */
using System.Collections.Generic;

using MonoCross.Navigation;

namespace renvaLor.Controllers
{
	public class SplashController : MXController<Splash>, IMXController   
	{
		public string StartupCode = "";
		
		public override string Load(Dictionary<string, string> parameters)
		{			
			if (parameters != null && parameters.ContainsKey("startupcode"))
			{
				StartupCode = parameters["startupcode"];
			}
			return("");
		}

		public void Rebuild()
		{			
		}

		public override void Cleanup()
		{
		}
	}
}
