/*
 * Holds the references for one row of the challenge participants table: a ChallengeInvite, image,
 * button and label views, and an integer, all public fields that outside code fills in. Dispose
 * drops three of these references before the base disposal.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MeltaTor.Droid.Views;
using MeltaTor.Droid.UILib;
using Java.Util;
using MonoCross.Navigation;
using Android.Net;
using MonoCross.Droid;

namespace MeltaTor.Droid.Views
{
	public partial class ChallengeDetailView
	{
		public class UIChallengeDetailTableCell : UITableViewCell
		{
			public ChallengeInvite c;
			public UIImageView cellBack;
			public UIImageView cellLine;
			
			public UIImageView cellFace;
			public UIButton cellButtonFace;
			public UIImageView cellFrame;			
			public UIButton cellViewBtn = null;
			public UIButton cellMsgBtn = null;
			
			public UILabel lbTries;
			public UILabel lbOwner;
			public UILabel lbTopScore;
			
			public int follow = 0;

			public UIChallengeDetailTableCell (Android.Content.Context ctx)
				: base (ctx)
			{
			}
			/// <summary>
			/// Only cellFace, cellFrame and lbOwner are nulled here, and that happens before
			/// base.Dispose runs.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				cellFace = null;
				cellFrame = null;
				lbOwner = null;
				base.Dispose (disposing);
			}
		}	
	}
}
