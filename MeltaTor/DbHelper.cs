/*
 * Manages two SQLite files in the user's personal folder: a main database opened through
 * GetConnection, and a separate login database holding the stored login, tool-use records and a
 * schema version. GetStoredLogin guards the login file: it creates missing tables, and it deletes
 * and rebuilds the file when the stored version differs from db_internal_version. SaveStoredLogin
 * and GetConnectionS call it for that reason. ExecSQL and ExecSQL_NonQuery run raw SQL on an open
 * connection, and RunBatch applies a separated list of statements in chunked transactions.
 */
using System;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace MeltaTor
{
	/// <summary>
	/// MonoCross database helper methods.
	/// </summary>
	public class DbHelper
	{
		/// <summary>
		/// Written into VERSIONDATA when the login tables are created and compared by
		/// GetStoredLogin, so changing it makes an existing login file be discarded the next time
		/// it is read.
		/// </summary>
		private static int db_internal_version = 1;
		private static string db_file = "FuzzLines.db3";
		private static string db_file_static = "FuzzLinesS.db3";

		/// <summary>
		/// Sets the path to the database. This is dependent upon the MonoCross platform.
		/// </summary>
		private static string DatabasePath
		{
			get
			{ // set the path to the database. This is dependent upon the MonoCross platform.
				// Both paths resolve to the Personal special folder, so the two files sit side by
				// side.
				string documents=System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				return System.IO.Path.Combine(documents, db_file);
			}
		}
		private static string DatabasePathS
		{
			get
			{ // set the path to the database. This is dependent upon the MonoCross platform.
				string documents=System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				return System.IO.Path.Combine(documents, db_file_static);
			}
		}
		
		/// <summary>
		/// Returns a connection object to the database.
		/// </summary>
		/// <returns>SqliteConnection object</returns>
		public static SqliteConnection GetConnection()
		{
			// The returned connection is not open, so callers open and close it. A brand new file
			// gets only the DBSTATUS table, and CreateDatabase leaves the connection closed again.
			bool exists = System.IO.File.Exists(DatabasePath);
			if (!exists)
				SqliteConnection.CreateFile(DatabasePath);

			// create the tables if we're making a new db
			SqliteConnection connection=new SqliteConnection("Data Source=" + DatabasePath);
			if (!exists)
				CreateDatabase(connection);

			return connection;
		}
		public static SqliteConnection GetConnectionS()
		{
			bool exists = System.IO.File.Exists(DatabasePathS);
			if (!exists)
				SqliteConnection.CreateFile(DatabasePathS);

			// Pooling is turned off for the login file. On a new file CreateFile leaves it empty,
			// so GetStoredLogin finds it existing, fails the version query and rebuilds it with
			// the local tables.
			SqliteConnection connection=new SqliteConnection("Data Source=" + DatabasePathS+";pooling=false");
			if(!exists)
				GetStoredLogin();
			
			return connection;
		}
		
		public static void CreateDatabase(SqliteConnection connection)
		{
			string createDBStatus = "CREATE TABLE DBSTATUS (Id INTEGER PRIMARY KEY AUTOINCREMENT, Modified datetime);";

			connection.Open();
			SqliteCommand cx = connection.CreateCommand();

			cx.CommandText = createDBStatus; cx.ExecuteNonQuery();
			cx.Dispose();
			cx = null;
			connection.Close();
		}
		
		public static void DeleteDatabase()
		{
			bool exists = System.IO.File.Exists(DatabasePath);
			if (exists)
				System.IO.File.Delete(DatabasePath);
		}
		public static void DeleteDatabaseS()
		{
			bool exists = System.IO.File.Exists(DatabasePathS);
			if (exists)
				System.IO.File.Delete(DatabasePathS);
		}

		public static void ExecSQL_NonQuery(SqliteConnection conn,string sql)
		{
			SqliteCommand cmd = conn.CreateCommand();
			cmd.CommandText = sql;
			cmd.ExecuteNonQuery();
			cmd.Dispose();
			cmd=null;
		}

		public static SqliteDataReader ExecSQL(SqliteConnection conn,string sql)
		{
			SqliteCommand cmd = conn.CreateCommand();
			cmd.CommandText = sql;
			// The command is disposed before the reader is returned. The caller owns the reader
			// and disposes it, as the controllers do with using blocks.
			SqliteDataReader reader= cmd.ExecuteReader();
			cmd.Dispose();
			cmd=null;
			return reader;
		}


		public static void ClearLoginDb()
		{
			// Has the same effect as DeleteDatabaseS; the next GetStoredLogin call recreates the
			// file with empty tables.
			bool exists = System.IO.File.Exists(DatabasePathS);
			if (exists)
				System.IO.File.Delete(DatabasePathS);
		}
		
		public static void SaveStoredLogin(LoginData login)
		{
			// Called first so the login file exists, has current tables and a matching version
			// before the DELETE and INSERT below run against LOGINDATA.
			GetStoredLogin();
			string DatabasePath=DatabasePathS;
			bool exists = System.IO.File.Exists(DatabasePath);
			if (!exists)
				SqliteConnection.CreateFile(DatabasePath);

			SqliteConnection connection=new SqliteConnection("Data Source=" + DatabasePath);
			connection.Open();

			SqliteCommand cx = connection.CreateCommand();
			// LOGINDATA holds one row: each save removes all rows, then inserts one with _id 1.
			cx.CommandText = "DELETE FROM LOGINDATA;";cx.ExecuteNonQuery();cx.Dispose();cx=null;
			cx = connection.CreateCommand();
			
			// Values follow the table's column order. AcceptedEULA is written as an empty string,
			// and GetStoredLogin skips that column (index 20) when reading back.
			cx.CommandText="INSERT INTO LOGINDATA VALUES (1,"+
				"@AccountID"+
				",@Email"+
				",@Password"+
				",@DisplayName"+
				",@FullName"+
				",@RegionID"+
				",@Zip"+
				",@StreetAddress"+
				",@LastUpdate"+
				",@Lang"+
				",@CountryID"+
				",@IsPublic"+
				",@DetectLocation"+
				",@ShareFacebook"+
				",@ShareTwitter"+
				",@LocationName"+
				",@PhotoName"+
				",@TeamPlays"+
				",@Challenges"+
				",''"+
				",@HighScore"+
				",@Tools1"+
				",@Tools2"+
				",@Tools3"+
				",@AdsStatus"+
				");";
			cx.Parameters.AddWithValue("@AccountID",login.AccountID);
			cx.Parameters.AddWithValue("@Email",login.Email ?? "");
			cx.Parameters.AddWithValue("@Password",login.Password ?? "");
			cx.Parameters.AddWithValue("@DisplayName",login.DisplayName ?? "");
			cx.Parameters.AddWithValue("@FullName",login.FullName ?? "");
			cx.Parameters.AddWithValue("@RegionID",login.RegionID);
			cx.Parameters.AddWithValue("@Zip",login.Zip ?? "");
			cx.Parameters.AddWithValue("@StreetAddress",login.StreetAddress ?? "");
			// LastUpdate is stored as yyyy-MM-dd HH:mm:ss text and read back through
			// Translations.ParseServerTime.
			cx.Parameters.AddWithValue("@LastUpdate",login.LastUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
			cx.Parameters.AddWithValue("@Lang",login.Lang ?? "");
			cx.Parameters.AddWithValue("@CountryID",login.CountryID);
			cx.Parameters.AddWithValue("@IsPublic",login.IsPublic);
			cx.Parameters.AddWithValue("@DetectLocation",login.DetectLocation);
			cx.Parameters.AddWithValue("@ShareFacebook",login.ShareFacebook);
			cx.Parameters.AddWithValue("@ShareTwitter",login.ShareTwitter);
			cx.Parameters.AddWithValue("@LocationName",login.LocationName ?? "");
			cx.Parameters.AddWithValue("@PhotoName",login.PhotoName ?? "");
			cx.Parameters.AddWithValue("@TeamPlays",login.TeamPlays);
			cx.Parameters.AddWithValue("@Challenges",login.Challenges);
			cx.Parameters.AddWithValue("@HighScore",login.HighScore);
			cx.Parameters.AddWithValue("@Tools1",login.Tools1);
			cx.Parameters.AddWithValue("@Tools2",login.Tools2);
			cx.Parameters.AddWithValue("@Tools3",login.Tools3);
			cx.Parameters.AddWithValue("@AdsStatus",login.AdsStatus);
			cx.ExecuteNonQuery();cx.Dispose();cx=null;

			connection.Close();
		}
		public static LoginData GetStoredLogin()
		{
			string DatabasePath=DatabasePathS;
			bool exists = System.IO.File.Exists(DatabasePath);
			if (!exists)
				SqliteConnection.CreateFile(DatabasePath);

			SqliteConnection connection=new SqliteConnection("Data Source=" + DatabasePath);
			connection.Open();
			
			// A freshly created file has no tables, so they are made and null is returned because
			// there is no login yet.
			if(!exists)
			{
				CreateLocalTables(connection);
				connection.Close();
				return null;
			}
			else
			{
				//check db version
				bool db_ok=false;
				// A missing VERSIONDATA table throws here; the empty catch leaves db_ok false,
				// which is handled the same as a wrong version number.
				try
				{
					string verStr="select DbVersion from VERSIONDATA;";
					SqliteCommand curs = connection.CreateCommand();
					curs.CommandText=verStr;
					SqliteDataReader reader=curs.ExecuteReader();

					if(reader.Read() && reader.GetInt32(0)==db_internal_version)
					{
						db_ok=true;
					}
					curs.Dispose();
					curs = null;
				}
				catch
				{
				}
				// On a version mismatch the login file is deleted and rebuilt with fresh tables,
				// and null is returned, so the stored login and tool uses are lost.
				if(!db_ok)
				{
					connection.Close();
					DeleteDatabaseS();
	
					if (!exists)
						SqliteConnection.CreateFile(DatabasePath);
		
					connection=new SqliteConnection("Data Source=" + DatabasePath);
					connection.Open();
					CreateLocalTables(connection);
					connection.Close();
					return null;
				}
				
				string selStr="select * from LOGINDATA;";
				SqliteCommand cur = connection.CreateCommand();
				cur.CommandText=selStr;
				SqliteDataReader rdr=cur.ExecuteReader();
				
				if(rdr.Read())
				{
					// Column 0 is the _id key, so fields start at index 1, and index 20
					// (AcceptedEULA) is skipped. Only the first row is read.
					LoginData data=new LoginData(
										rdr.GetInt32(1),
										rdr.GetString(2),
										rdr.GetString(3),
										rdr.GetString(4),
										rdr.GetString(5),
										rdr.GetInt32(6),
										rdr.GetString(7),
										rdr.GetString(8),
										Translations.ParseServerTime(rdr.GetString(9)),
										rdr.GetString(10),
										rdr.GetInt32(11),
										rdr.GetInt32(12),
										rdr.GetInt32(13),
										rdr.GetInt32(14),
										rdr.GetInt32(15),
										rdr.GetString(16),
										rdr.GetString(17),
										rdr.GetInt32(18),
										rdr.GetInt32(19),
										rdr.GetInt32(21),
										rdr.GetInt32(22),
										rdr.GetInt32(23),
										rdr.GetInt32(24),
										rdr.GetInt32(25)
										);
					
					cur.Dispose();
					cur = null;
					
					connection.Close();
					return data;
				}
				cur.Dispose();
				cur = null;
				connection.Close();
			}
			return null;
		}
		
		public static void CreateLocalTables(SqliteConnection conn)
		{
			// Every statement uses IF NOT EXISTS, so running this on an existing file only resets
			// VERSIONDATA.
			string table_jobs="CREATE TABLE IF NOT EXISTS LOGINDATA (_id INTEGER PRIMARY KEY AUTOINCREMENT, ID, Email, Password, DisplayName, FullName, RegionID, Zip, StreetAddress, LastUpdate, Language, CountryID, IsPublic, DetectLocation, ShareFacebook, ShareTwitter, LocationName,Photo,TeamplaysCount,ChallengesCount,AcceptedEULA,HighScore,Tools1,Tools2,Tools3,AdsStatus);";
			SqliteCommand cmd = conn.CreateCommand();
			cmd.CommandText = table_jobs;
			cmd.ExecuteNonQuery();
			cmd.Dispose();
			cmd=null;

			table_jobs="CREATE TABLE IF NOT EXISTS TOOLUSE (Id INTEGER PRIMARY KEY, AccountID, Tool, Color, Sent, Created);";
			cmd = conn.CreateCommand();
			cmd.CommandText = table_jobs;
			cmd.ExecuteNonQuery();
			cmd.Dispose();
			cmd=null;

			table_jobs="CREATE INDEX  IF NOT EXISTS IND_AccountID ON TOOLUSE(AccountID);";
			cmd = conn.CreateCommand();
			cmd.CommandText = table_jobs;
			cmd.ExecuteNonQuery();
			cmd.Dispose();
			cmd=null;

			table_jobs="CREATE INDEX  IF NOT EXISTS IND_Sent ON TOOLUSE(Sent);";
			cmd = conn.CreateCommand();
			cmd.CommandText = table_jobs;
			cmd.ExecuteNonQuery();
			cmd.Dispose();
			cmd=null;

			table_jobs="CREATE TABLE IF NOT EXISTS VERSIONDATA (Id INTEGER PRIMARY KEY, DbVersion);";
			cmd = conn.CreateCommand();
			cmd.CommandText = table_jobs;
			cmd.ExecuteNonQuery();
			cmd.Dispose();
			cmd=null;
			
			table_jobs="DELETE FROM VERSIONDATA;INSERT INTO VERSIONDATA (DbVersion) VALUES ("+db_internal_version+");";
			cmd = conn.CreateCommand();
			cmd.CommandText = table_jobs;
			cmd.ExecuteNonQuery();
			cmd.Dispose();
			cmd=null;

		}


		//functions for toolUses
		public static string GetAccountUnsentToolUses(int AccountID)
		{
			string DatabasePath=DatabasePathS;
			bool exists = System.IO.File.Exists(DatabasePath);
			if (!exists)
				SqliteConnection.CreateFile(DatabasePath);

			SqliteConnection connection=new SqliteConnection("Data Source=" + DatabasePath);
			
			string res="";
			connection.Open();
			
			// Each unsent row becomes T,tool,color,created and rows are joined by a bar. Rows
			// (3,5,c1) and (4,2,c2) give T,3,5,c1|T,4,2,c2, and no rows give an empty string.
			string selStr="select Tool,Color,Created from TOOLUSE where Sent=0 and AccountID="+AccountID+";";
			SqliteCommand curs = connection.CreateCommand();
			curs.CommandText=selStr;
			SqliteDataReader reader=curs.ExecuteReader();
			while(reader.Read())
			{
				if(res.Length>0) res+="|";
				res+="T,"+
					 reader.GetInt32(0).ToString()+","+
					 reader.GetInt32(1).ToString()+","+
					 (reader.GetString(2)).ToString()
					 ;
			}
			curs.Dispose();
			curs = null;

			connection.Close();
			return res;
		}

		public static string RegisterToolUsesSent(int AccountID)
		{
			string DatabasePath=DatabasePathS;
			bool exists = System.IO.File.Exists(DatabasePath);
			if (!exists)
				SqliteConnection.CreateFile(DatabasePath);

			SqliteConnection connection=new SqliteConnection("Data Source=" + DatabasePath);

			string res="";
			connection.Open();
			// Sets every unsent row of the account to Sent=1; the returned string is empty.
			string selStr="update TOOLUSE SET Sent=1 where Sent=0 and AccountID="+AccountID+";";
			ExecSQL_NonQuery(connection,selStr);
			
			connection.Close();
			return res;
		}

		public static string DeleteToolUses(int AccountID)
		{
			string DatabasePath=DatabasePathS;
			bool exists = System.IO.File.Exists(DatabasePath);
			if (!exists)
				SqliteConnection.CreateFile(DatabasePath);

			SqliteConnection connection=new SqliteConnection("Data Source=" + DatabasePath);

			string res="";
			connection.Open();
			int maxsec=2419200;
			// Removes sent rows whose Created time, taken as Unix seconds, lies more than maxsec
			// seconds before now.
			string selStr="delete from TOOLUSE where Sent=1 and (strftime('%s','Now')-strftime('%s',Created))>"+
						   maxsec+";";
			ExecSQL_NonQuery(connection,selStr);

			maxsec=172800;
			// This second pass uses the shorter limit: a sent row created 200000 seconds ago
			// passes the first delete but is removed here.
			selStr="delete from TOOLUSE where Sent=1 and (strftime('%s','Now')-strftime('%s',Created))>"+
						   maxsec+";";
			ExecSQL_NonQuery(connection,selStr);

			connection.Close();
			return res;
		}


		public static void RunBatch(string batch)
		{
			Utility.AddToTextLog("RunBatch");
			SqliteConnection connection = GetConnection();
			string[] cmds=batch.Split(new string[]{"\u0002"},StringSplitOptions.RemoveEmptyEntries);
			connection.Open();
			SqliteTransaction trans=connection.BeginTransaction();
			int ignorestart=-1;
			int j=0;
			string lastsql="";
			try
            {
			for(int i=0;i<cmds.Length;i++)
			{
				if(cmds[i].Trim().Length>0)
				{
					// A command equal to IGNORE_ERROR_START in any letter case ends the first
					// phase; the index after it is kept so that the remaining commands run
					// separately below.
					if(cmds[i].ToUpper().Equals("IGNORE_ERROR_START"))
					{
						ignorestart=i+1;
						break;
					}
					lastsql=cmds[i];
					ExecSQL_NonQuery(connection,lastsql);
					j++;
					// Commits in chunks: after the 801st statement j is 801, so the transaction
					// commits, a short pause follows, and a new one starts with j back at 0.
					if(j>800)
					{
						j=0;
						trans.Commit();
						Utility.AddToTextLog("Transaction completed.");
						System.Threading.Thread.Sleep(10);
						trans=connection.BeginTransaction();
					}
				}
			}
			trans.Commit();trans.Dispose();
			Utility.AddToTextLog("Transaction completed");
            }
            catch(Exception ex)
            {
            	// A failure rolls back only the current chunk. Chunks already committed stay, the
            	// failing SQL is logged, and the rest of the first phase is skipped.
            	Utility.AddToTextLog("Error in transaction:"+ex.ToString()+"\nLast command:"+lastsql);
            	trans.Rollback();
            }
            
			// Commands after the marker each get their own transaction, so a failing one is logged
			// and rolled back while the others still run. ignorestart stays -1, and this phase is
			// skipped, when no marker comes before a failure.
			if(ignorestart>0)
			{
				for(int i=ignorestart;i<cmds.Length;i++)
				{
					if(cmds[i].Trim().Length>0)
					{
						trans=connection.BeginTransaction();
                        try
                        {
							lastsql=cmds[i];
							ExecSQL_NonQuery(connection,lastsql);
							trans.Commit();trans.Dispose();
                        }
                        catch(Exception ex)
                        {
            				Utility.AddToTextLog("Error in IGNORE transaction:"+ex.ToString()+"\nLast command:"+lastsql);
                        	trans.Rollback();
                        }
					}
				}
			}
			connection.Close();
			Utility.AddToTextLog("RunBatch done");
		}
		
		
	}
}
