using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Views;
using MonoCross.Navigation;
using Mono.Data.Sqlite;

using Android.Graphics;

namespace renvaLor.Controllers
{
	/// <summary>
	/// Controller for profile editing; the model is rebuilt from the current session on every load.
	/// </summary>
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
