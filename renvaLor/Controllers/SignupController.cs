/*
 * Controller for the signup screen that loads nothing: Load returns an empty string and never sets
 * Model.
 */
using System.Collections.Generic;

using MonoCross.Navigation;

namespace renvaLor.Controllers
{
	public class SignupController : MXController<SignupLoginData>, IMXController   
	{
		public override string Load(Dictionary<string, string> parameters)
		{				
			return("");
		}

		public void Rebuild()
		{			
		}
		
		public override void Cleanup()
		{			
			base.Cleanup();			
		}
	}
}
