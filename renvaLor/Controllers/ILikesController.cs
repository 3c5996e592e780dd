/*
 * Contract for a controller exposing a LikesList alongside photo and comment IDs and a LastRebuild
 * time.
 */
using System;
using System.Collections.Generic;
using MonoCross.Navigation;

namespace renvaLor.Controllers
{
	public interface ILikesController
	{
		LikesList GetLikeList();
		int PhotoID {get;set;}
		int	CommentID {get;set;}
		DateTime LastRebuild {get;set;}
		string Load(Dictionary<string,string> parameters);
		void Rebuild();
	}
}
