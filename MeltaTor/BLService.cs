/*
 * Wraps each server call the app makes: it builds a DataRequest with a command code, the language,
 * the account id and a payload whose fields are joined by \x01 (a few use commas), then posts it
 * through HttpSender. Every reply is split on \x01. A non-empty first field is an error, and the
 * method returns the second field when present, otherwise the first. On success the second field
 * is an SQL batch that DbHelper.RunBatch applies to the local database. Most methods return "" on
 * success and a message otherwise. Signing in fills the shared static login, which later calls
 * read for the account id and use as their lock object.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Mono.Data.Sqlite;
using Messages;

namespace MeltaTor
{
	public class BLService
	{
		/// <summary>
		/// Stamped with the current time after each call that wipes and rebuilds the local
		/// database, and after SaveSettings, SaveFinishedGame and SendPurchase. The calls that only
		/// add to the database do not stamp it.
		/// </summary>
		public static DateTime LastUpdated = DateTime.Now;
		/// <summary>
		/// Default request language. After a successful sign-in it is replaced by the account's
		/// Lang in lower case. Several calls send login.Lang instead when a login exists.
		/// </summary>
		public static string lang = "en";
		public static string devId = "zzz";
		/// <summary>
		/// The signed-in account shared by all methods. It is null until a sign-in succeeds or
		/// AssertLogin reloads the stored copy. It is also the object most methods lock on.
		/// </summary>
		public static LoginData login = null;

		/// <summary>
		/// Pairs a numeric id with display text. ToString returns only the text, so a control that
		/// shows items through ToString displays the text while the id stays attached.
		/// </summary>
		public class StringWithID
		{
			public int id { get; set; }
			public string text { get; set; }

			public StringWithID(int id, string text)
			{
				this.id = id;
				this.text = text;
			}

			public override string ToString()
			{
				return text;
			}
		}

		/// <summary>
		/// Signs in and rebuilds the local database from the server's batch. Returns "" on success
		/// and also when there is nothing to sign in with; returns a message on failure. Callers
		/// must check login afterwards, because it can still be null when "" comes back.
		/// </summary>
		public static string ValidateConnectionAndSetupDatabase(string loginName, string password, string fbToken, string location, string linkcode)
		{
 			Utility.AddToTextLog("ValidateConnectionAndSetupDatabase");
			try {
				// Normalises a missing token to "" so the Replace calls below never receive null.
				if (fbToken == null) fbToken = "";
				// With neither a name nor a token, only a previously stored login can be used.
				// Without one, the method returns "" before any network call and login stays null.
				if (loginName == "" &&
				    (fbToken==null || fbToken=="")) {
					login = DbHelper.GetStoredLogin();
					if (login == null) {
						Utility.AddToTextLog("Stored login missing");
						return "";
					};
				}
				var http = new HttpSender();
				var data = new DataRequest();
				data.code = "init";
				data.language = lang;
				data.payload = "";
				data.accountId = "0";
				
				// Three payload shapes are built here. With an empty name and a known login, the
				// name and password fields are empty, e.g. "\x01\x01tok". With an empty name and
				// no login, the empty name is sent with the password and token. Otherwise the full
				// "name\x01pass\x01tok" is sent.
				if (loginName == "") 
						if (login != null) {
							data.accountId = login.AccountID.ToString();
							data.payload = "\x01\x01"+fbToken.Replace("'","");
						} else {
							data.accountId = "0";
							data.payload = loginName.Replace("'","") + "\x01" + password.Replace("'","") + "\x01" +fbToken.Replace("'","");
						}
				 else 
						data.payload = loginName.Replace("'","") + "\x01" + password.Replace("'","") + "\x01" +fbToken.Replace("'","");

				// Location and link code are always appended, so the payload has five fields, e.g.
				// "\x01\x01tok\x01loc\x01code". Single quotes are stripped from the user-typed
				// fields but not from location.
				data.payload = data.payload + "\x01" + location + "\x01" + linkcode.Replace("'","");
				// The in-memory login is dropped before sending. On any error it stays null, and
				// AssertLogin can reload the stored copy later.
				login = null;
				Utility.AddToTextLog("ValidateConnectionAndSetupDatabase: send start");

				http.PostData(data);
				String returnStr = HttpSender.GetStringForBytes(http.returned);
				String[] ret = returnStr.Split('\x01');
				// Error reply: for "E\x01Wrong password" the method returns "Wrong password". For
				// "E" alone, or "E\x01", it returns "E".
				if (ret[0].Length>0) {
					if (ret.Length>1 && ret[1]!="")
						return ret[1];
					else
						return ret[0];
				}
				
				Utility.AddToTextLog("ValidateConnectionAndSetupDatabase: batch start");
				// The local database is deleted before the batch runs, so after a successful
				// sign-in it holds only what the server sent.
				DbHelper.DeleteDatabase();
				DbHelper.RunBatch(ret[1]);
				LastUpdated = DateTime.Now;
				
				Utility.AddToTextLog("ValidateConnectionAndSetupDatabase: stored login start");
				using (var dbcon = DbHelper.GetConnection())
				{
					dbcon.Open();
					using (var reader = DbHelper.ExecSQL(dbcon, "select * from A_Account"))
					{
						if (reader.Read())
						{
							// Columns are read by position, so the A_Account layout produced by
							// the batch must keep this order. Column 0 is not read, column 9 is
							// parsed as server time, and column 20 is skipped here and read
							// separately as the EULA date.
							login = new LoginData(reader.GetInt32(1), reader.GetString(2), reader.GetString(3), 
							                      reader.GetString(4), reader.GetString(5), reader.GetInt32(6), 
							                      reader.GetString(7), reader.GetString(8), Translations.ParseServerTime(reader.GetString(9)), reader.GetString(10), reader.GetInt32(11), 
							                      reader.GetInt32(12), reader.GetInt32(13), reader.GetInt32(14), reader.GetInt32(15),
							                      reader.GetString(16),reader.GetString(17),
							                      reader.GetInt32(18),reader.GetInt32(19),reader.GetInt32(21),reader.GetInt32(22),reader.GetInt32(23),reader.GetInt32(24),reader.GetInt32(25));
							// An empty EULA value means not yet accepted and becomes null. Any
							// other value is parsed as server time.
							var eula = reader.GetString(20);
							if (eula != "")
								login.AcceptedEULA = Translations.ParseServerTime(eula);
							else
								login.AcceptedEULA = null;
							Utility.AddToTextLog("Storing login:" + login.Email+ " eula:" + eula);
							// The login is saved before lang is updated, so a later call with
							// empty credentials can resume this session through
							// DbHelper.GetStoredLogin.
							DbHelper.SaveStoredLogin(login);
							lang = login.Lang.ToLower();
						}
					}
					dbcon.Close();
				}
				
				Utility.AddToTextLog("ValidateConnectionAndSetupDatabase: done");

			}
			catch (Exception)
			{
				// Any exception, from the network, the batch or a column read, is reported as the
				// translated connection error. Work already done, such as a deleted database, is
				// not undone.
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Reloads the stored login only when none is in memory. It can still leave login null if
		/// nothing was stored.
		/// </summary>
		public static void AssertLogin()
		{
			if (login == null)
			{
				login = DbHelper.GetStoredLogin();
			}
		}
		
		/// <summary>
		/// Fetches a full refresh and replaces the local database. Unsent tool-use records for the
		/// account ride along in the payload.
		/// </summary>
		public static string UpdateAllData(string linkcode, int ensure_contestID, string location)
		{
			try {
				// Locks on the login when there is one and on the class type otherwise, so the
				// call still works before sign-in.
				lock ((object)login ?? typeof(BLService))
				{
					Utility.AddToTextLog("UpdateAllData");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "update";
					data.language = lang;
					if (login!=null) data.language = login.Lang;
					data.accountId = login == null ? "0" : login.AccountID.ToString();
					// Payload "location\x01linkcode\x01contestID", e.g. "loc\x01\x017" for an
					// empty link code and contest 7.
					data.payload = "" + location + "\x01" + linkcode.Replace("'","")+ "\x01" + ensure_contestID;
					// Account 0 is used when nobody is signed in. The unsent tool uses are
					// appended as a fourth field only when the returned text is non-empty.
					var sqlUnsent = DbHelper.GetAccountUnsentToolUses(login != null ? login.AccountID : 0);
					if (sqlUnsent.Length>0) data.payload = data.payload + "\x01" + sqlUnsent;
					
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					// On an error reply the method returns before the tool uses are marked sent,
					// so they are sent again on the next update.
					if (ret[0].Length>0)
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];

					// After success the tool uses are marked as sent and then deleted, before the
					// database is wiped and rebuilt from the reply.
					DbHelper.RegisterToolUsesSent(login!=null ? login.AccountID : 0);
					DbHelper.DeleteToolUses(login!=null ? login.AccountID : 0);
					DbHelper.DeleteDatabase();
					DbHelper.RunBatch(ret[1]);
					LastUpdated = DateTime.Now;
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Same flow as UpdateAllData with command "updateaccount". The payload holds only the
		/// unsent tool uses.
		/// </summary>
		public static string UpdateAccountData()
		{
			// Without a login there is nothing to update, and "" is returned without any network
			// call.
			if (login==null) return "";
			try {
				lock (login)
				{
					Utility.AddToTextLog("UpdateAccount");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "updateaccount";
					data.language = lang;
					data.language = login.Lang;
					data.accountId = login.AccountID.ToString();
					var sqlUnsent = DbHelper.GetAccountUnsentToolUses(login != null ? login.AccountID : 0);
					data.payload = sqlUnsent;

					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];

					DbHelper.RegisterToolUsesSent(login!=null ? login.AccountID : 0);
					DbHelper.DeleteToolUses(login!=null ? login.AccountID : 0);
					DbHelper.DeleteDatabase();
					DbHelper.RunBatch(ret[1]);
					LastUpdated = DateTime.Now;
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Loads the regions of one country. An empty loc means "only if missing"; a non-empty loc
		/// always asks the server.
		/// </summary>
		public static string UpdateRegion(int countryID,string loc)
		{
				// With an empty loc, a country that already has P_Region rows returns "" at once,
				// with no request sent.
				if (loc=="")
				{
					using (var dbcon = DbHelper.GetConnection()) {
						dbcon.Open();
						using (var reader = DbHelper.ExecSQL(dbcon, "select count(*) from P_Region where CountryID="+countryID))
						{
							if (reader.Read())
							{
								if (reader.GetInt32(0)>0) {
									dbcon.Close();
									return "";
								}
							}
						}
						dbcon.Close();
					}
				}

			try {
				lock ((object)login ?? typeof(BLService))
				{
					Utility.AddToTextLog("UpdateRegion");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "getregions";
					data.language = lang;
					if (login!=null) data.language = login.Lang;
					data.accountId = login==null ? "0" : login.AccountID.ToString();
					data.payload = countryID.ToString()+"\x01"+loc;
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];

					// The batch is applied on top of the existing data. Unlike the full updates,
					// the database is not deleted first.
					DbHelper.RunBatch(ret[1]);
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Copies the counters from the first A_Account row into login. Callers in this class check
		/// login for null first, because these assignments need an existing login. If there is no
		/// row, login is left as it was.
		/// </summary>
		public static void RefreshLoginData()
		{
			using (var dbcon = DbHelper.GetConnection()) {
				dbcon.Open();
				using (var reader = DbHelper.ExecSQL(dbcon, "select CountryID,RegionID,Highscore,Tools1,Tools2,Tools3,ChallengesCount from A_Account"))
				{
						if (reader.Read())
						{
							login.CountryID = reader.GetInt32(0);
							login.RegionID = reader.GetInt32(1);
							login.HighScore = reader.GetInt32(2);
							login.Tools1 = reader.GetInt32(3);
							login.Tools2 = reader.GetInt32(4);
							login.Tools3 = reader.GetInt32(5);
							login.Challenges = reader.GetInt32(6);
						}
					}
				dbcon.Close();
			}
		}
		
		/// <summary>
		/// Records EULA acceptance on the server. The reply is only checked for errors. No batch
		/// runs and login.AcceptedEULA is not changed here.
		/// </summary>
		public static string SendAcceptEULA()
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("SendAcceptEULA");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "accepteula";
					data.language = lang;
					if (login!=null) data.language = login.Lang;
					data.accountId = login==null ? "0" : login.AccountID.ToString();
					// The account id is sent both as the request's account and as the payload.
					data.payload = data.accountId;
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					Utility.AddToTextLog("SendAcceptEULA returned:" + returnStr);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
				}
			}
			catch (Exception ex)
			{
				Utility.AddToTextLog("SendAcceptEULA ERROR:" + ex.Message);
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Asks the server to reset the password for a login name. Needs no sign-in and sends
		/// account "0".
		/// </summary>
		public static string ResetPassword(string loginName)
		{
			try {
				var http = new HttpSender();
				var data = new DataRequest();
				data.code = "reset";
				data.language = lang;
				data.payload = "";
				data.accountId = "0";
				
				data.payload = loginName.Replace("'","");
				http.PostData(data);
				String returnStr = HttpSender.GetStringForBytes(http.returned);
				String[] ret = returnStr.Split('\x01');
				if (ret[0].Length>0)
					if (ret.Length>1 && ret[1]!="")
						return ret[1];
					else
						return ret[0];

			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Payload is "email\x01nick\x01full\x01countryID\x01regionID" with quotes stripped from
		/// the three text fields.
		/// </summary>
		[Obsolete]
		public static string CreateAccount(string email,string nick,string full,int countryID,int regionID)
		{
			try {
				var http = new HttpSender();
				var data = new DataRequest();
				data.code = "create";
				data.language = lang;
				data.payload = "";
				data.accountId = "0";
				
				data.payload = email.Replace("'","")+"\x01"+nick.Replace("'","")+"\x01"+full.Replace("'","")+"\x01" + countryID +"\x01"+regionID;
				http.PostData(data);
				String returnStr = HttpSender.GetStringForBytes(http.returned);
				String[] ret = returnStr.Split('\x01');
				if (ret[0].Length>0)
					if (ret.Length>1 && ret[1]!="")
						return ret[1];
					else
						return ret[0];

			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Forgets the session both in memory and in the stored login database. A later sign-in
		/// with empty credentials then has nothing to resume.
		/// </summary>
		public static void ClearLogin(){
			login = null;
			DbHelper.ClearLoginDb();
		}
		
		/// <summary>
		/// Sends region, detect-location and public flags as "regionID\x011\x010"-style fields,
		/// each flag as "1" or "0".
		/// </summary>
		public static string SaveSettings(int regionID,bool detectLoc,bool isPublic)
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("SaveSettings");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "savesettings";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = regionID+"\x01"+(detectLoc?"1":"0")+"\x01"+(isPublic?"1":"0");
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];

					// The flags are copied into login only after the server accepts them. They are
					// set before RunBatch, so they stay updated even if the batch then throws.
					login.IsPublic = isPublic ? 1 : 0;
					login.DetectLocation = detectLoc ? 1 : 0;

					DbHelper.RunBatch(ret[1]);
					LastUpdated = DateTime.Now;
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Sends the name and email, plus the image file through imagePath when filename is not
		/// empty. After success it refreshes DisplayName and PhotoName from the local A_Account
		/// row.
		/// </summary>
		public static string SaveProfile(string name,string email,string filename)
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("SaveProfile");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "saveprofile";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = name+"\x01"+email;
					if (filename!="") data.imagePath = filename;
					
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];

					// The batch is optional here. It runs only when the reply has a second field.
					if(ret.Length>1)
						DbHelper.RunBatch(ret[1]);
					
					// Re-reads the two profile columns after the batch so the in-memory login
					// shows what the server stored.
					using (var dbcon = DbHelper.GetConnection()) {
						dbcon.Open();
						using (var reader = DbHelper.ExecSQL(dbcon, "select DisplayName,Photo  from A_Account"))
						{
								if (reader.Read())
								{
									login.DisplayName = reader.GetString(0);
									login.PhotoName = reader.GetString(1);
								}
							}
						dbcon.Close();
					}
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";

		}
		
		/// <summary>
		/// Requests a link for a contest photo. The last field asks for a shortened URL when "1".
		/// </summary>
		public static string GetCryptedLink(int contestID,int photoID,bool makeTinyUrl)
		{
			try {
					
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "getlink";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = contestID.ToString()+"\x01"+photoID.ToString()+"\x01"+((makeTinyUrl) ? "1" : "0");
				
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
							if (ret.Length>1 && ret[1]!="")
								return ret[1];
							else
								return ret[0];
					// On success the second field is the link itself, so a non-empty string is
					// returned in both the success and the error case. A reply with no separator
					// fails here and becomes the connection error.
					return ret[1];
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
		}
		
		/// <summary>
		/// Loads another account's profile, given by accountID, into the local database through the
		/// returned batch. The request itself is sent as the signed-in account.
		/// </summary>
		public static string LoadProfileTemp(int accountID)
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("LoadProfileTemp");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "loadprofiletemp";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = accountID.ToString();
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
					 
					DbHelper.RunBatch(ret[1]);
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";

		}
		
		/// <summary>
		/// Registers ("1") or unregisters ("0") a push token with the server. The reply is only
		/// checked for an error message.
		/// </summary>
		public static string RegisterApn(bool register,string newToken)
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("RegisterApn");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "registerapn";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = (register ? "1" : "0")+ "\x01"+ newToken;
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
 
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";

		}
		
		/// <summary>
		/// Same exchange as RegisterApn with command "registergcm" and a registration id as the
		/// second field.
		/// </summary>
		public static string RegisterGcm(bool register,string registrationID)
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("RegisterGcm");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "registergcm";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = (register ? "1" : "0")+ "\x01"+ registrationID;
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];

 
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";

		}
		
		/// <summary>
		/// Records one use of a tool locally and spends one of that tool's counters. Nothing is
		/// sent to the server here. Errors are only logged.
		/// </summary>
		public static void RegisterToolUse(int tool,int color)
		{
			if (login==null) return;
			try {			
				// The insert stores Sent as 0 and the creation time in UTC as "yyyy-MM-dd
				// HH:mm:ss". UpdateAllData and UpdateAccountData send unsent uses and then delete
				// them after a successful reply.
				using (var dbcon = DbHelper.GetConnectionS()) {
					dbcon.Open();
					DbHelper.ExecSQL(dbcon, "INSERT INTO TOOLUSE (AccountID, Tool, Color, Sent,Created) VALUES ("+
					                 login.AccountID+","+tool+","+color+",0,'"+DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss")+"')");
					dbcon.Close();
				}
				using (var dbcon = DbHelper.GetConnection()) {
					dbcon.Open();
					// The tool number is spliced into the column name, e.g. tool 2 gives "SET
					// Tools2=Tools2-1 where Tools2>0". The counter therefore stops at zero instead
					// of going negative, and the use row is still inserted.
					DbHelper.ExecSQL(dbcon, "UPDATE A_Account  SET Tools"+tool+"=Tools"+tool+"-1"+ (" where Tools"+tool+">0 and ID="+login.AccountID));
					// Reads back all three counters so login matches the database after the
					// decrement.
					using (var reader = DbHelper.ExecSQL(dbcon, "select Tools1,Tools2,Tools3 from A_Account where ID="+login.AccountID))
					{
							if (reader.Read())
							{
								login.Tools1 = reader.GetInt32(0);
								login.Tools2 = reader.GetInt32(1);
								login.Tools3 = reader.GetInt32(2);
							}
						}
					dbcon.Close();
				}
			}
			catch (Exception ex)
			{
				Utility.AddToTextLog("RegisterToolUse ERROR:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Sends the Facebook token and loads the returned invite data into the local database.
		/// </summary>
		public static string LoadInvites(string fbToken)
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("LoadInvites");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "loadinvites";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = fbToken;
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
					 
					DbHelper.RunBatch(ret[1]);
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";

		}
		
		/// <summary>
		/// Reports ad counts as "clicked,moves". The reply is read but not checked, and failures
		/// are only logged.
		/// </summary>
		public static void SaveAdsUsage(int AdsClicked,int MovesWithAds)
		{
			try {
					Utility.AddToTextLog("SaveAdsUsage");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "saveads";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = AdsClicked+","+MovesWithAds;
					
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
			}
			catch (Exception ex)
			{
				Utility.AddToTextLog("Error: "+ex.Message);
			}
		}
		
		/// <summary>
		/// Uploads a finished game and applies the server's batch, then refreshes the login
		/// counters from the updated database.
		/// </summary>
		public static string SaveFinishedGame(int gametype,int score,int moves,int elapsed,
		                               int AdsClicked,int MovesWithAds,bool createChallenge,int GameSeed,int challengeID)
		{
			try {
					Utility.AddToTextLog("SaveFinishedGame");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "savefinishedgame";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					// Fields are comma-separated in this order: type, score, moves, elapsed, ads
					// clicked, moves with ads, challenge flag, seed, challenge id. For example
					// "1,1200,35,90,0,0,1,4242,0".
					data.payload = gametype+","+score+","+moves+","+elapsed+","+AdsClicked+","
						+MovesWithAds+","+(createChallenge ? "1" : "0")+","+GameSeed+","+challengeID;
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
					{
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
					}
				DbHelper.RunBatch(ret[1]);
				// RefreshLoginData runs only after the batch, so the new highscore, tool counts
				// and challenge count come from the server's data.
				if (login!=null) RefreshLoginData();
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Sends a store receipt with its transaction and product identifiers. Returns true only
		/// when the server accepts and the batch and counter refresh succeed, and false on any
		/// error reply or exception.
		/// </summary>
		public static bool SendPurchase(string receipt,string transactionIdentifier,string productIdentifier)
		{
			try {
					Utility.AddToTextLog("SendPurchase");
				
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "sendpurchase";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = receipt+"\x01"+transactionIdentifier+"\x01"+productIdentifier;
					Utility.AddToTextLog("SendPurchase1");
					http.PostData(data);
					Utility.AddToTextLog("SendPurchase2");
					String returnStr = HttpSender.GetStringForBytes(http.returned);
							Utility.AddToTextLog("SendPurchase3");
					String[] ret = returnStr.Split('\x01');
					// The error text is logged rather than returned, because this method reports
					// only success or failure.
					if (ret[0].Length>0)
					{
						Utility.AddToTextLog("SendPurchase error:"+ret[0]);
						return false;
					}
				DbHelper.RunBatch(ret[1]);
				if (login!=null) RefreshLoginData();
			}
			catch (Exception)
			{
				return false;
			}
					Utility.AddToTextLog("SendPurchase done");
			return true;
		}
		
		/// <summary>
		/// Sends one email address to invite. The reply is only checked for an error.
		/// </summary>
		public static string SaveInviteEmail(string email)
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("SaveInviteEmail");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "saveinviteemail";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = email;
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
					{
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
					}
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Sends the invited Facebook list as a single payload string. No batch runs on success.
		/// </summary>
		public static string SendInvitedFBList(string fblist)
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("SendInvitedFBList");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "saveinvitefblist";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = fblist;
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
					{
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
					}
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Loads ranking data into the local database. The payload is empty.
		/// </summary>
		public static string LoadRanking()
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("LoadRanking");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "loadranking";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = ""; //no extra info needed
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
					{
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
					}
					 
					DbHelper.RunBatch(ret[1]);
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Loads the challenge list into the local database through the returned batch.
		/// </summary>
		public static string LoadChallenges()
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("LoadChallenges");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "loadchallenges";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = ""; //no extra info needed
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
					{
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
					}
					 
					DbHelper.RunBatch(ret[1]);
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}

		/// <summary>
		/// Loads one challenge. The second field asks for details with "1", e.g. "15\x011" for
		/// challenge 15 with details.
		/// </summary>
		public static string LoadChallenge(int challengeID, bool wantDetails)
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("LoadChallenge");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "loadchallenge";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = challengeID.ToString()+"\x01"+(wantDetails?"1":"0");
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
					{
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
					}
					 
					DbHelper.RunBatch(ret[1]);
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		/// <summary>
		/// Sends "toAccountID\x01message\x01extra" and applies any returned batch locally.
		/// </summary>
		public static string SendMessage(int toAccountID,string message,string extra)
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("SendMessage");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "sendmessage";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					data.payload = toAccountID.ToString()+"\x01"+message+"\x01"+extra;
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
					{
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
					}
					 
					DbHelper.RunBatch(ret[1]);
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
		public static string SendChallengeInvites(int challengeID,string fbToken,bool fromLast,bool allKnown,bool fbFriends,bool localRandom,bool globalRandom)
		{
			try {
				lock (login)
				{
					Utility.AddToTextLog("SendChallengeInvites");
					var http = new HttpSender();
					var data = new DataRequest();
					data.code = "sendchallengeinvites";
					data.language = lang;
					data.accountId = login.AccountID.ToString();
					// Payload order is challenge id, token, then five "1"/"0" flags: from last,
					// all known, Facebook friends, local random, global random. For example
					// "9\x01tok\x011\x010\x011\x010\x010".
					data.payload = challengeID.ToString()+"\x01"+fbToken
						+"\x01"+(fromLast ? "1" : "0")+"\x01"+(allKnown ? "1" : "0")
						+"\x01"+(fbFriends ? "1" : "0")+"\x01"+(localRandom ? "1" : "0")
						+"\x01"+(globalRandom ? "1" : "0");
					http.PostData(data);
					String returnStr = HttpSender.GetStringForBytes(http.returned);
					String[] ret = returnStr.Split('\x01');
					if (ret[0].Length>0)
					{
						if (ret.Length>1 && ret[1]!="")
							return ret[1];
						else
							return ret[0];
					}
					 
					DbHelper.RunBatch(ret[1]);
				}
			}
			catch (Exception)
			{
				return Translations.MSG("connection_error");
			}
			return "";
		}
		
}
}
