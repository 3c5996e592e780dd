/*
 * Contract for a photo list controller serving an IPhotoListSet.
 */
using System;
using System.Collections.Generic;
using MonoCross.Navigation;

namespace renvaLor.Controllers
{

	public interface IPhotoListController
	{
		IPhotoListSet GetPhotoList();
		string MenuGroup {get;set;}
		int ContestID {get;set;}
		DateTime LastRebuild {get;set;}
		PhotoListType ListType {get;set;}
		string Load(Dictionary<string,string> parameters);
		/// <summary>
		/// Rebuild takes menu group, contest ID and list type as arguments, matching the settable
		/// properties.
		/// </summary>
		void Rebuild(string menuGroup, int contestID, PhotoListType listtype);
	}
}
