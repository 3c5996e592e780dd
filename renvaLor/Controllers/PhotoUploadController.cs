/*
 * Loads one contest from the local SQLite table A_Contest into a PhotoUpload model, then sends the
 * chosen image to the server as a "fileup" request. HttpSender reports progress through
 * RefreshProgess, which stores the counts in the public progress and max fields. When the server
 * reply is empty, the contest is refreshed through BLService and the refresh result is returned
 * instead of the reply. GetVotablePhotosCount counts the contest's photos that the current account
 * may vote on. All local database access locks BLService.login.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using MonoCross.Navigation;
using Mono.Data.Sqlite;
using System.Text;


using renvaLor;


using Messages;

namespace renvaLor.Controllers
{
	public class PhotoUploadController : MXController<PhotoUpload>, IMXController   
	{
		public string MenuGroup;

		public int ContestID;		
		public int PhotoID;		

		public int progress;
		public int max;

		public int SelectedMediaType;
		public bool FirstRunDone = false;
		public PhotoListType ListType = PhotoListType.New;

		public override string Load (Dictionary<string, string> parameters) 
		{
			FirstRunDone = false;

			// Load requires the keys MainMenu, Contest, Media and ListType; a missing key throws
			// KeyNotFoundException and a non-numeric value throws FormatException.
			MenuGroup = parameters["MainMenu"];
			ContestID = int.Parse(parameters["Contest"]);			
			SelectedMediaType = int.Parse(parameters["Media"]);
			ListType = (PhotoListType) int.Parse(parameters["ListType"]);

			// Locking the shared login object serializes local database use with the other
			// controllers, which lock the same object.
			lock (BLService.login)
			{
				using (SqliteConnection loc = DbHelper.GetConnection())
				{
					loc.Open();
					SqliteDataReader Reader = DbHelper.ExecSQL(loc,"select ID,NameEN,DescriptionEN,EndTime, HasPrize,Photos,Votes,AllowMultiple,MyRank,MyPhotos,ReadLimit,ReadOffset,ReadListType,AccountID from A_Contest where ID="+ContestID);
					using (Reader)            
					{
						// If no contest has this ID, Model is left as it was, which is null on a
						// first load.
						if (Reader.Read())
						{							
							// HasPrize (column 4) becomes true for any value above 0; the other
							// integer columns are passed in select order.
							Contest cnst = new Contest(Reader.GetString(1),Reader.GetInt32(0), Reader.GetString(2), Translations.ParseServerTime(Reader.GetString(3)),Reader.GetInt32(4)>0,Reader.GetInt32(5),Reader.GetInt32(6),Reader.GetInt32(7),Reader.GetInt32(8),Reader.GetInt32(9),Reader.GetInt32(10),Reader.GetInt32(11),Reader.GetInt32(12),Reader.GetInt32(13));
							Model = new PhotoUpload(cnst,"","",0);							
						}						
					}
					loc.Close();
				}
			}

			return("");
		}


		public override void Cleanup()
		{
			base.Cleanup();			
		}

		/// <summary>
		/// HttpSender raises this handler during PostData; it only stores the latest counts for
		/// whoever polls progress and max.
		/// </summary>
		public void RefreshProgess(int current, int max)
		{
			Utility.AddToTextLog("RefreshProgess: "+current.ToString()+" / "+max.ToString());

			this.max = max;			
			this.progress = current;
		}


		public string Upload()
		{
			this.progress = 0;
			string result = "";

			try 
			{
				HttpSender hs = new HttpSender();
				hs.progressUpdated += this.RefreshProgess;
				Messages.DataRequest request = new Messages.DataRequest();
				request.code = "fileup";
				request.language = BLService.login.Lang;
				request.accountId = BLService.login.AccountID.ToString();
				// Fields are joined with the \x01 character in this order: contest, account,
				// orientation, annotation, file extension, two "1"/"0" flags and the token. The
				// extension is lower-cased without its dot, so "Photo.JPG" sends "jpg".
				request.payload = ContestID+"\x01"+BLService.login.AccountID+"\x01"+Model.Orientation+"\x01"+Model.Annotation+"\x01"+System.IO.Path.GetExtension(Model.Filename).ToLower().Replace(".","")+"\x01"+(Model.PublishToFB?"1":"0")+"\x01"+(Model.PublishToFBEnabled?"1":"0")+"\x01"+Model.UseFBToken;
				request.imagePath = Model.Filename;
				hs.PostData(request);		
				result = HttpSender.GetStringForBytes(hs.returned);
				Utility.AddToTextLog("Upload returned: "+result);
				// An empty reply string counts as success; any other text is returned as the error
				// message.
				if (result == "")	//no error
				{					
					// After a successful upload max is set to -1, and the value returned is
					// LoadVotablesContest's result rather than the upload reply.
					max = -1;					
					BLService.EnsureContest(ContestID, ListType, 0, 0);
					result = BLService.LoadVotablesContest(ContestID);
					return(result);
				}
				else
				{
					return(result);
				}

			} 
			catch (Exception ex) 
			{
				// Any exception, including one thrown by the refresh calls after a successful
				// upload, returns the translated connection_error text.
				return(Translations.MSG("connection_error"));
			}
		}

		public int GetVotablePhotosCount()
		{
			int result = 0;
			lock (BLService.login)
			{
				using (SqliteConnection loc = DbHelper.GetConnection())
				{
					loc.Open();
					// The current account's own photos are left out of the count, and so are
					// photos whose CanVote is not 1.
					SqliteDataReader Reader = DbHelper.ExecSQL(loc,"select count(*) from A_Photo where AccountID<>"+BLService.login.AccountID+" AND CanVote=1 and ContestID="+ContestID);
					using (Reader)            
					{
						if (Reader.Read())
						{							
							result = Reader.GetInt32(0);
						}						
					}
					loc.Close();
				}
			}
			return(result);
		}

	}


}
