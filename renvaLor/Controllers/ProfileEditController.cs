/*
 * Creates a ProfileEditData model from the current login on every Load; Rebuild and Cleanup add no
 * work of their own.
 */
using System.Collections.Generic;
using MonoCross.Navigation;
using Mono.Data.Sqlite;


namespace renvaLor.Controllers
{
	public class ProfileEditController : MXController<ProfileEditData>, IMXController   
	{
		public override string Load(Dictionary<string, string> parameters)
		{	
			this.Model = new ProfileEditData(BLService.login);			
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
