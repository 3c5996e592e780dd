/*
 * Manages two SQLite files in the user's personal folder. The main file serves the app's content
 * tables and batch updates. The local file holds the stored login, queued photo and contest view
 * records, and a version row. The main file gets a status table on first use. The local file is
 * created, checked against version 2, and wiped and rebuilt by GetStoredLogin when the check
 * fails; the other local-database methods rely on the tables it or CreateLocalTables set up.
 * Connections returned by the two getters are not opened, so callers open and close them.
 */
using System.IO;
using System;
using Mono.Data.Sqlite;

namespace renvaLor
{
	public class DbHelper
	{
		/// <summary>
		/// Written into VERSIONDATA by CreateLocalTables, while GetStoredLogin compares the stored
		/// value with the literal 2. The two must agree, or every read wipes the local database.
		/// </summary>
		const int db_internal_version=2;
		const string db_file = "renvalor.db3";
		const string db_file_static = "renvalorS.db3";
		static string DatabasePath
		{
			get
			{
				string folder = Environment.GetFolderPath(
					Environment.SpecialFolder.Personal);
				return Path.Combine(folder, db_file);
			}
		}
		static string DatabasePathS
		{
			get
			{
				string folder = Environment.GetFolderPath(
					Environment.SpecialFolder.Personal);
				return Path.Combine(folder, db_file_static);
			}
		}
		/// <summary>
		/// On first use the file is created and CreateDatabase adds the DBSTATUS table; that call
		/// opens and closes the connection, so it is returned closed either way and the caller must
		/// Open it.
		/// </summary>
		public static SqliteConnection GetConnection()
		{
			bool exists = File.Exists(DatabasePath);

			if (!exists)
				SqliteConnection.CreateFile(DatabasePath);

			SqliteConnection connection =
				new SqliteConnection("Data Source=" + DatabasePath);

			if (!exists)
			{
				CreateDatabase(connection);
			}

			return connection;
		}
		
		/// <summary>
		/// When the local file is missing, GetStoredLogin is called first so the file is created
		/// with its tables. The connection string turns pooling off.
		/// </summary>
		public static SqliteConnection GetConnectionS()
		{
			bool exists = File.Exists(DatabasePathS);

			if (!exists) GetStoredLogin();
			exists = File.Exists(DatabasePathS);
			if (!exists) SqliteConnection.CreateFile(DatabasePathS);

			SqliteConnection connection =
				new SqliteConnection("Data Source=" + DatabasePathS+";pooling=false");

			return connection;
		}

		/// <summary>
		/// Opens the connection, creates the DBSTATUS table and closes it again. The CREATE TABLE
		/// has no IF NOT EXISTS, so it fails on a file that already has the table; it is called
		/// only right after the file is created.
		/// </summary>
		public static void CreateDatabase(SqliteConnection connection)
		{
			string sql;

			connection.Open();

			SqliteCommand command;

			sql = "CREATE TABLE DBSTATUS (Id INTEGER PRIMARY KEY AUTOINCREMENT, Modified datetime);";
			command = connection.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;
			connection.Close();
		}

		/// <summary>
		/// Any exception from the delete is swallowed, unlike DeleteDatabaseS and ClearLoginDb,
		/// which let it propagate.
		/// </summary>
		public static void DeleteDatabase()
		{	try
			{
				string fileName = DatabasePath;
				bool exists = File.Exists(fileName);
				if (exists)
					File.Delete(fileName);
			} catch {}
		}
		
		public static void DeleteDatabaseS()
		{	
			string fileName = DatabasePathS;
			bool exists = File.Exists(fileName);
			if (exists)
				File.Delete(fileName);
		}

		public static void ExecSQL_NonQuery(SqliteConnection conn, string sql)
		{
			SqliteCommand command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;
		}

		/// <summary>
		/// The command is disposed before returning but the reader stays open, so the caller must
		/// dispose the reader and keep the connection open while reading.
		/// </summary>
		public static SqliteDataReader ExecSQL(SqliteConnection conn, string sql)
		{
			SqliteCommand command = conn.CreateCommand();
			command.CommandText = sql;
			SqliteDataReader ret = command.ExecuteReader();
			command.Dispose();
			command = null;
			return ret;
		}

		public static void ClearLoginDb()
		{
			string fileName = DatabasePathS;
			bool exists = File.Exists(fileName);
			if (exists)
				File.Delete(fileName);
		}

		/// <summary>
		/// GetStoredLogin runs first so the file and LOGINDATA exist and a version mismatch is
		/// cleared before writing. Existing rows are deleted and the new one is inserted with Id 1,
		/// so the table holds a single login.
		/// </summary>
		public static void SaveStoredLogin(LoginData login)
		{	
			GetStoredLogin();
			
			string fileName = DatabasePathS;
			bool exists = File.Exists(fileName);
			if (!exists) SqliteConnection.CreateFile(fileName);
			SqliteConnection conn = 
				new SqliteConnection(
					"Data Source=" + fileName);
			conn.Open();


			SqliteCommand command;
			command = conn.CreateCommand();
			command.CommandText = "DELETE FROM LOGINDATA;";
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;

			command = conn.CreateCommand();
			// Values go in by position, so their order must match the LOGINDATA columns in
			// CreateLocalTables and the indices GetStoredLogin reads. Null strings are stored as
			// empty strings.
			command.CommandText = "INSERT INTO LOGINDATA VALUES (1,@AccountID,@Email,@Password,@DisplayName,@FullName,@RegionID,@Zip,@StreetAddress,@LastUpdate,@Lang,@CountryID,@IsPublic,@DetectLocation,@ShareFacebook,@ShareTwitter,@LocationName,@PhotoName,@PhotoPts,@CriticPts,@Entries,@FacebookID);";
			command.Parameters.AddWithValue("@AccountID", login.AccountID);
			command.Parameters.AddWithValue("@Email", login.Email ?? "");
			command.Parameters.AddWithValue("@Password", login.Password ?? "");
			command.Parameters.AddWithValue("@DisplayName", login.DisplayName ?? "");
			command.Parameters.AddWithValue("@FullName", login.FullName ?? "");
			command.Parameters.AddWithValue("@RegionID", login.RegionID);
			command.Parameters.AddWithValue("@Zip", login.Zip ?? "");
			command.Parameters.AddWithValue("@StreetAddress", login.StreetAddress ?? "");
			// Stored as text in this format and parsed back by Translations.ParseServerTime in
			// GetStoredLogin.
			command.Parameters.AddWithValue("@LastUpdate", login.LastUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
			command.Parameters.AddWithValue("@Lang", login.Lang ?? "");
			command.Parameters.AddWithValue("@CountryID", login.CountryID);
			command.Parameters.AddWithValue("@IsPublic", login.IsPublic);
			command.Parameters.AddWithValue("@DetectLocation", login.DetectLocation);
			command.Parameters.AddWithValue("@ShareFacebook", login.ShareFacebook);
			command.Parameters.AddWithValue("@ShareTwitter", login.ShareTwitter);
			command.Parameters.AddWithValue("@LocationName", login.LocationName ?? "");
			command.Parameters.AddWithValue("@PhotoName", login.PhotoName ?? "");
			command.Parameters.AddWithValue("@PhotoPts", login.PhotoPts);
			command.Parameters.AddWithValue("@CriticPts", login.CriticPts);
			command.Parameters.AddWithValue("@Entries", login.Entries);
			command.Parameters.AddWithValue("@FacebookID", login.FacebookID ?? "");
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;

			conn.Close();
		}

		/// <summary>
		/// Returns null for a new file, a failed version check or an empty table; otherwise builds
		/// LoginData from the first LOGINDATA row.
		/// </summary>
		public static LoginData GetStoredLogin()
		{
			string fileName = DatabasePathS;
			bool exists = File.Exists(fileName);
			if (!exists) SqliteConnection.CreateFile(fileName);
			SqliteConnection conn =
				new SqliteConnection(
					"Data Source=" + fileName);
			
			conn.Open();
			if(!exists) 
			{
				CreateLocalTables(conn);
				conn.Close();
				return null;
			}
			
			//check for db version 
			bool cont = false;
			// A missing VERSIONDATA table or an unreadable value throws here and is caught,
			// leaving cont false so the file is treated as outdated.
			try 
			{
				string sql;
	
				sql = "select DbVersion from VERSIONDATA;";
				SqliteCommand command = conn.CreateCommand();
				command.CommandText = sql;
				SqliteDataReader reader = command.ExecuteReader();
				if (reader.Read())
				{
					if(reader.GetInt32(0)==2) cont = true;
				}
				command.Dispose();
				command = null;
			} catch {}

			// The outdated file is deleted and rebuilt with fresh tables, discarding any stored
			// login and any unsent view records.
			if (!cont)
			{
				conn.Close();
				DeleteDatabaseS();
				if(!exists) SqliteConnection.CreateFile(fileName);
				conn = new SqliteConnection("Data Source=" + fileName);
				conn.Open();
				CreateLocalTables(conn);
				conn.Close();
				return null;
			}

			//load login
			string sql2 = "select * from LOGINDATA;";
			SqliteCommand cmd2 = conn.CreateCommand();
			cmd2.CommandText = sql2;
			SqliteDataReader reader2 = cmd2.ExecuteReader();
			if (reader2.Read())
			{
				// Index 0 is the Id column, so the fields start at 1; the two constructor
				// arguments given as 0 have no stored column.
				LoginData login = new LoginData(reader2.GetInt32(1),
				                                           reader2.GetString(2),
				                                           reader2.GetString(3),
				                                           reader2.GetString(4),
				                                           reader2.GetString(5),
				                                           reader2.GetInt32(6),
				                                           reader2.GetString(7),
				                                           reader2.GetString(8),
				                                           Translations.ParseServerTime(reader2.GetString(9))  ,	
				                                           reader2.GetString(10),
				                                           reader2.GetInt32(11),
				                                           reader2.GetInt32(12),
				                                           reader2.GetInt32(13),
				                                           reader2.GetInt32(14),
				                                           reader2.GetInt32(15),
				                                           reader2.GetString(16),								
				                                           reader2.GetString(17),
				                                                    reader2.GetInt32(18),
				                                                    reader2.GetInt32(19),
				                                                    reader2.GetInt32(20),
				                                                    0,
				                                                    0,
				                                                    reader2.GetString(21)
				                                           );
				cmd2.Dispose();
				cmd2 = null;
				conn.Close();
				return login;
			}
			cmd2.Dispose();
			cmd2 = null;
			conn.Close();
			return null;
		}

		/// <summary>
		/// Every statement uses IF NOT EXISTS, so on an existing file only the version row changes.
		/// VERSIONDATA is emptied before the insert so it keeps one row.
		/// </summary>
		public static void CreateLocalTables(SqliteConnection conn)
		{
			string sql;
			
			//LOGINDATA
			sql = "CREATE TABLE IF NOT EXISTS LOGINDATA (Id INTEGER PRIMARY KEY, AccountID, Email, Password, DisplayName, FullName, RegionID, Zip, StreetAddress, LastUpdate, Language, CountryID,IsPublic, DetectLocation, ShareFacebook, ShareTwitter, LocationName, Photo, PhotoPts, CriticPts, Entries, FacebookID);";
			 SqliteCommand command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;
				
			//PHOTOVIEW
			sql = "CREATE TABLE IF NOT EXISTS PHOTOVIEW (Id INTEGER PRIMARY KEY, AccountID, PhotoID, Sent, Created);";
			command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;

			sql = "CREATE INDEX  IF NOT EXISTS IND_AccountID ON PHOTOVIEW(AccountID);";
			command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;

			sql = "CREATE INDEX  IF NOT EXISTS IND_PhotoID ON PHOTOVIEW(PhotoID);";
			command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;

			sql = "CREATE INDEX  IF NOT EXISTS IND_Sent ON PHOTOVIEW(Sent);";
			command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;

			//CONTESTVIEW
			sql = "CREATE TABLE IF NOT EXISTS CONTESTVIEW (Id INTEGER PRIMARY KEY, AccountID, ContestID, Sent, Created);";
			command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;

			sql = "CREATE INDEX  IF NOT EXISTS IND1_AccountID ON CONTESTVIEW(AccountID);";
			command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;

			sql = "CREATE INDEX  IF NOT EXISTS IND1_PhotoID ON CONTESTVIEW(ContestID);";
			command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;

			sql = "CREATE INDEX  IF NOT EXISTS IND1_Sent ON CONTESTVIEW(Sent);";
			command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;
			
			//VERSIONDATA
			sql = "CREATE TABLE IF NOT EXISTS VERSIONDATA (Id INTEGER PRIMARY KEY, DbVersion);";
			command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;
			
			sql= "DELETE FROM VERSIONDATA;" + "INSERT INTO VERSIONDATA (DbVersion) VALUES ("+db_internal_version+");";
			command = conn.CreateCommand();
			command.CommandText = sql;
			command.ExecuteNonQuery();
			command.Dispose();
			command = null;
		}

		/// <summary>
		/// Joins unsent view records into one string: photo views as P,PhotoID,Created and contest
		/// views as C,ContestID,Created, separated by a pipe. For example, one photo view and one
		/// contest view give P,5,&lt;Created&gt;|C,9,&lt;Created&gt;; with none, the result is
		/// empty.
		/// </summary>
		public static string GetAccountUnsentViews(int AccountID)
		{
			string fileName = DatabasePathS;
			bool exists = File.Exists(fileName);
			if (!exists) SqliteConnection.CreateFile(fileName);
			SqliteConnection conn =
				new SqliteConnection(
					"Data Source=" + fileName);

			string ret="";
			
			conn.Open();
			
			string sql="select PhotoID,Created from PHOTOVIEW where Sent=0 and AccountID="+AccountID+";";
			SqliteCommand command = conn.CreateCommand();
			command.CommandText = sql;
			SqliteDataReader reader = command.ExecuteReader();

			while (reader.Read())
			{
				if(ret.Length>0) ret+="|";
				ret+="P,"+reader.GetInt32(0).ToString()+","+((string)reader.GetString(1)).ToString();
			}
			command.Dispose();
			command=null;
			
			sql="select ContestID,Created from CONTESTVIEW where Sent=0 and AccountID="+AccountID+";";
			command = conn.CreateCommand();
			command.CommandText = sql;
			reader = command.ExecuteReader();
			
			while (reader.Read())
			{
				if(ret.Length>0) ret+="|";
				ret+="C,"+reader.GetInt32(0).ToString()+","+((string)reader.GetString(1)).ToString();
			}
			command.Dispose();
			command=null;
			
			conn.Close();
			return ret;
		}

		/// <summary>
		/// Marks every unsent photo and contest view of the account as sent, so
		/// GetAccountUnsentViews no longer returns them. The returned string is always empty.
		/// </summary>
		public static string RegisterAccountViewings(int AccountID)
		{
			string fileName = DatabasePathS;
			bool exists = File.Exists(fileName);
			if (!exists) SqliteConnection.CreateFile(fileName);
			SqliteConnection conn =
				new SqliteConnection(
					"Data Source=" + fileName);

			string ret="";
			
			conn.Open();
			
			string sql="update PHOTOVIEW SET Sent=1 where Sent=0 and AccountID="+AccountID+";";
			ExecSQL_NonQuery(conn,sql);

			sql="update CONTESTVIEW SET Sent=1 where Sent=0 and AccountID="+AccountID+";";
			ExecSQL_NonQuery(conn,sql);
			
			conn.Close();
			return ret;
		}
		
		/// <summary>
		/// Removes only sent rows, so views still waiting for RegisterAccountViewings are kept. Age
		/// is the seconds between now and Created, using SQLite strftime('%s'). The returned string
		/// is always empty.
		/// </summary>
		public static string DeleteOldViewings(int AccountID)
		{
			string fileName = DatabasePathS;
			bool exists = File.Exists(fileName);
			if (!exists) SqliteConnection.CreateFile(fileName);
			SqliteConnection conn =
				new SqliteConnection(
					"Data Source=" + fileName);

			string ret="";
			
			conn.Open();
			
			// 4*7*24*3600 is 2419200 seconds; the contest limit below is 172800.
			int t = 4*7*24*3600;  //28 days
			string sql="delete from PHOTOVIEW where Sent=1 and (strftime('%s','Now')-strftime('%s',Created))>"+t+";";
			ExecSQL_NonQuery(conn,sql);
			
			t = 2*24*3600;  //2 days
			sql="delete from CONTESTVIEW where Sent=1 and (strftime('%s','Now')-strftime('%s',Created))>"+t+";";
			ExecSQL_NonQuery(conn,sql);
			
			conn.Close();
			return ret;
		}

		/// <summary>
		/// Splits the batch on the separator character and runs each non-blank command on the main
		/// database inside transactions. Commands before an IGNORE_ERROR_START marker (matched
		/// case-insensitively but untrimmed) run as one group. Each command after the marker runs
		/// in its own transaction, where a failure is logged and skipped.
		/// </summary>
		public static void RunBatch(string batch)
		{	Utility.AddToTextLog("RunBatch");
			SqliteConnection conn = GetConnection();
			string [] qry_list = batch.Split("\x002".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			
			conn.Open();
			SqliteTransaction ta = conn.BeginTransaction();

			int ignore_err = -1;
			int com_count = 0;
			string com_txt="";
			try {
				for(int i = 0;i<qry_list.Length;i++)
				{
					if(qry_list[i].Trim().Length>0)
					{
						if(qry_list[i].ToUpper().Equals("IGNORE_ERROR_START"))
						{
							ignore_err = i+1;
							break;
						}
						
						com_txt=qry_list[i];
						ExecSQL_NonQuery(conn,com_txt);
						com_count++;
						
						// Commits after every 801 commands and starts a new transaction. With 2000
						// commands, chunks of 801, 801 and 398 are committed separately, so a
						// later error rolls back only its own chunk.
						if(com_count>800)
						{
							com_count=0;
							ta.Commit();
							Utility.AddToTextLog("Transaction completed.");
							System.Threading.Thread.Sleep(10);
							ta = conn.BeginTransaction();
						}
					}
				}
				ta.Commit();
				ta.Dispose();
				Utility.AddToTextLog("Transaction completed");
			}
			catch(Exception ex)
			{	
				// The report names the last command tried, and only the transaction still open is
				// rolled back; chunks committed before it stay.
				Utility.SendErrorReport("Error in transaction:"+ex.ToString()+"\nLast command:"+com_txt);
				ta.Rollback();
			}
			
			// ignore_err is set only when the marker was reached, so a failure before the marker
			// skips this part.
			if(ignore_err>0)
			{
				for(int i = ignore_err;i<qry_list.Length;i++)
				{
					if(qry_list[i].Trim().Length>0)
					{
						ta = conn.BeginTransaction();
						try {
							com_txt = qry_list[i];
							ExecSQL_NonQuery(conn,com_txt);
							ta.Commit();
							ta.Dispose();
						}
						catch(Exception ex)
						{	
							Utility.AddToTextLog("Error in IGNORE transaction:"+ex.ToString()+"\nLast command:"+com_txt);
							ta.Rollback();
						}
					}
				}
			}

			conn.Close();
			Utility.AddToTextLog("RunBatch done");
		}

	}
}
