/*
 * Keeps a local SQLite database in step with a remote server and holds the shared state for that
 * in static fields: the signed-in LoginData in login, the request language in lang, and
 * LastUpdated. Nearly every call builds a Messages.DataRequest with a command code, language,
 * account ID and a payload whose fields are joined by the (char)1 separator, posts it through
 * HttpSender and splits the reply on the same separator. A reply with a non-empty first field is
 * an error; its text is the second field when that is present and non-empty, else the first. An
 * empty first field means success, and the second field is then handed to DbHelper.RunBatch.
 * ValidateConnectionAndSetupDatabase or AssertLogin has to set login before the calls that lock on
 * it or read login.AccountID, because those throw while login is null, and most of them catch that
 * and return connection_error.
 */
using System;
using System.Data;
using System.Collections;
using Mono.Data.Sqlite;

namespace renvaLor
{
    /// <summary>
    /// BLService's own fields and methods are all static, so every caller in the process shares one
    /// login, one language and one LastUpdated value.
    /// </summary>
    public class BLService
    {
        /// <summary>
        /// Set to DateTime.Now after the successful init and update calls, SaveSettings,
        /// EnsureContest, SendFollow and SendFollowAll. Other calls that run a batch leave it
        /// alone, and AssertLogin pushes it 100 days back.
        /// </summary>
        public static DateTime LastUpdated = DateTime.Now;
        /// <summary>
        /// Pairs an integer ID with display text. ToString returns the text, so anything that
        /// formats the object as a string shows the text and not the type name.
        /// </summary>
        public class StringWithID 
        {
            public int id { get; set; }
            public string text { get; set; }
            public StringWithID(int id, string text) { this.id = id; this.text = text; }
            public override string ToString() { return text; }
        }
        /// <summary>
        /// Language sent with requests. AssertLogin resets it to en when it is empty, and a
        /// successful init overwrites it with the lowercased login.Lang; several calls send
        /// login.Lang in its place whenever a login exists.
        /// </summary>
        public static string lang = "en";
        /// <summary>
        /// Restored to zzz by AssertLogin when it is empty; no request built in this class reads
        /// it.
        /// </summary>
        public static string devId = "zzz";
        /// <summary>
        /// Signed-in account. Most server calls also lock on this object, and lock throws while the
        /// field is null, so those calls fail with connection_error until a login is set.
        /// </summary>
        public static LoginData login = null;

        #region CALLS IN SEQUENCE
        /// <summary>
        /// Performs the init exchange: it sends credentials or a token, and on success it wipes the
        /// local database, rebuilds it from the reply's batch and loads login from the first
        /// A_Account row. It returns the empty string on success and also when there is nothing to
        /// log in with; otherwise it returns the server's error text or connection_error.
        /// databaseDeleted tells the caller whether the local database was deleted during the call,
        /// including on the failure path.
        /// </summary>
        public static string ValidateConnectionAndSetupDatabase(string loginName, string password, string fbToken, string location, string linkcode, out bool databaseDeleted)
        {
            Utility.AddToTextLog("ValidateConnectionAndSetupDatabase");
            databaseDeleted = false;
            try
            {
                // Turning a null token into an empty string lets the later Replace calls and
                // emptiness checks run on it without a null case.
                if (fbToken == null) fbToken = "";
                // With no login name and no token, only a stored login can identify the account.
                // When none is stored, the method returns the empty string with login still null,
                // so the result alone does not tell this case apart from success.
                if (loginName == "")
                {
                    if (fbToken == null || fbToken == "")
                    {
                        login = DbHelper.GetStoredLogin();
                        if (login == null)
                        {
                            Utility.AddToTextLog("Stored login missing");
                            return "";
                        }
                    }
                }

                //start
                HttpSender http = new HttpSender();
                // Every request carries a command code, a language, an account ID and a payload.
                // Init uses lang because the account's own language is not known yet.
                Messages.DataRequest req = new Messages.DataRequest();
                req.code = "init";
                req.language = lang;
                req.payload = "";
                // Account 0 is sent unless a known login supplies its ID below.
                req.accountId = "0";
                if (loginName == "")
                {
                    // A known login sends its account ID with empty name and password fields, so
                    // the payload starts with two separators followed by the token.
                    if (login != null)
                    {
                        req.accountId = "" + login.AccountID;
                        req.payload = "" + (char)1 + (char)1 + fbToken.Replace("'", "");
                    }
                    else
                    {
                        // This branch needs an empty login name and no login in memory. An empty
                        // token would have loaded a stored login above or returned already, so the
                        // branch is reached only with a token, and it sends the empty name, the
                        // password and the token.
                        req.accountId = "0";
                        req.payload = loginName.Replace("'", "") + (char)1 + password.Replace("'", "") + (char)1 + fbToken.Replace("'", "");
                    }
                }
                else req.payload = loginName.Replace("'", "") + (char)1 + password.Replace("'", "") + (char)1 + fbToken.Replace("'", "");
                // Location and linkcode are appended as the fourth and fifth fields. Single quotes
                // are stripped from every field except location. Example: name a, password b,
                // empty token, location L and empty linkcode give a, b, empty, L, empty joined by
                // (char)1.
                req.payload = req.payload + (char)1 + location + (char)1 + linkcode.Replace("'", "");
                // login is cleared before the request, so an error reply or an exception leaves no
                // account signed in. It is set again only from the rebuilt A_Account table.
                login = null;
                Utility.AddToTextLog("ValidateConnectionAndSetupDatabase: send start");
                // The reply bytes are read from http.returned once PostData has run, and then
                // converted to text.
                http.PostData(req);
                string x1 = HttpSender.GetStringForBytes(http.returned);
                string[] y1 = x1.Split((char)1);
                // A non-empty first field marks an error. The message comes from the second field
                // when it exists and is non-empty, otherwise from the first.
                if (y1[0].Length > 0)
                {
                    if (y1.Length > 1 && y1[1] != "")
                    {
                        Utility.AddToTextLog("ValidateConnectionAndSetupDatabase: error:" + y1[1]);
                        return y1[1];
                    }
                    else
                    {
                        Utility.AddToTextLog("ValidateConnectionAndSetupDatabase error:" + y1[0]);
                        return y1[0];
                    }
                }
                else
                {
                    // The flag is raised before the deletion, so the caller learns of it even when
                    // RunBatch then throws.
                    databaseDeleted = true;
                    DbHelper.DeleteDatabase();
                    // The second reply field is passed to DbHelper.RunBatch against the emptied
                    // database. A reply with no separator at all has no second field, so this
                    // index throws and the catch below takes over.
                    DbHelper.RunBatch(y1[1]);
                    LastUpdated = DateTime.Now;

                    Utility.AddToTextLog("ValidateConnectionAndSetupDatabase: stored login start");
                    string eulastr;
                    using (SqliteConnection conn = DbHelper.GetConnection())
                    {
                        conn.Open();
                        // Only the first A_Account row is read. With no row, login stays null and
                        // the method still returns the empty string.
                        using (SqliteDataReader dr = DbHelper.ExecSQL(conn, "select * from A_Account"))
                        {
                            if (dr.Read())
                            {
                                // Columns 1 to 20 and 23 to 25 go to the constructor in that
                                // order, with column 9 parsed as a server time. Columns 0 and 21
                                // are not read, and column 22 is handled below.
                                login = new LoginData(
                                    dr.GetInt32(1),
                                    dr.GetString(2),
                                    dr.GetString(3),
                                    dr.GetString(4),
                                    dr.GetString(5),
                                    dr.GetInt32(6),
                                    dr.GetString(7),
                                    dr.GetString(8),
                                    Translations.ParseServerTime(dr.GetString(9)),
                                    dr.GetString(10),
                                    dr.GetInt32(11),
                                    dr.GetInt32(12),
                                    dr.GetInt32(13),
                                    dr.GetInt32(14),
                                    dr.GetInt32(15),
                                    dr.GetString(16),
                                    dr.GetString(17),
                                    dr.GetInt32(18),
                                    dr.GetInt32(19),
                                    dr.GetInt32(20),
                                    dr.GetInt32(23),
                                    dr.GetInt32(24),
                                    dr.GetString(25)
                                );
                                // Column 22 holds the EULA acceptance time. An empty string sets
                                // AcceptedEULA to null, and any other value is parsed as a server
                                // time.
                                eulastr = dr.GetString(22);
                                if (eulastr != "") login.AcceptedEULA = Translations.ParseServerTime(eulastr);
                                else login.AcceptedEULA = null;
                                Utility.AddToTextLog("Storing login:" + login.Email + " eula:" + eulastr);
                                // The login is persisted so that AssertLogin, or a later init
                                // without credentials, can restore it through
                                // DbHelper.GetStoredLogin.
                                DbHelper.SaveStoredLogin(login);
                                // From here on the account's language, lowercased, becomes the
                                // default language for requests.
                                lang = login.Lang.ToLower();
                            }
                        }
                        conn.Close();
                    }
                    Utility.AddToTextLog("ValidateConnectionAndSetupDatabase: done");
                    // A success clears the retry counter, so the next failing call may retry once
                    // again.
                    deleteDatabaseCount = 0;
                }
            }
            catch (Exception) 
            {
                // Any exception from the network, the reply parsing or the database deletes the
                // local database and reports that through databaseDeleted.
                databaseDeleted = true;
                DbHelper.DeleteDatabase();
                // The counter allows one retry. The first failure raises it to 1 and recurses with
                // the same arguments; the second raises it to 2, clears login and returns
                // connection_error. It is not reset when the call gives up, so until a success
                // clears it, a later failing call returns the error without retrying.
                ++deleteDatabaseCount;
                if (deleteDatabaseCount < 2) return ValidateConnectionAndSetupDatabase(loginName, password, fbToken, location, linkcode, out databaseDeleted);
                else
                {
                    login = null;
                    return Translations.MSG("connection_error");
                }
            }
            return "";
        }
        /// <summary>
        /// Shared failure count for ValidateConnectionAndSetupDatabase across calls; only a
        /// successful init resets it to 0.
        /// </summary>
        static int deleteDatabaseCount = 0;

        /// <summary>
        /// Restores the signed-in account from the stored login when none is in memory. Once login
        /// is set, the call changes nothing, so repeated calls leave the current login and
        /// LastUpdated untouched.
        /// </summary>
        public static void AssertLogin(string versionInfo)
        {
            if (login == null)
            {
                // LastUpdated is moved 100 days into the past, because no server data has been
                // loaded into this process for the restored login yet.
                LastUpdated = DateTime.Now.AddDays(-100);
                if (lang == null || lang == "") lang = "en";
                if (devId == null || devId == "") devId = "zzz";
                login = DbHelper.GetStoredLogin();
                // VersionInfo is recorded only on a restored login; login stays null when nothing
                // is stored.
                if (login != null) login.VersionInfo = versionInfo;
            }
        }

        /// <summary>
        /// Deletes image files in path whose names do not start with a contest ID still present in
        /// A_Contest, or every file there when delall is true. It then trims the profiles subfolder
        /// to 300 files.
        /// </summary>
        public static void DeleteOldImages(string path, bool delall)
        {
            //find still used contest ids
            Hashtable ht = new Hashtable();
            using (SqliteConnection conn = DbHelper.GetConnection())
            {
                conn.Open();
                using (SqliteDataReader dr = DbHelper.ExecSQL(conn, "select distinct ID from A_Contest"))
                {
                    while (dr.Read())
                    {
                        int ccid = dr.GetInt32(0);
                        // IDs are kept as decimal strings so they can be compared directly with
                        // the file name prefix. Repeated IDs are skipped because Hashtable.Add
                        // throws on a duplicate key.
                        if (!ht.ContainsKey("" + ccid)) ht.Add("" + ccid, 1);
                    }
                }
                conn.Close();
            }
            string[] files;
            if (System.IO.Directory.Exists(path))
            {
                files = System.IO.Directory.GetFiles(path);
                foreach (string f in files)
                {
                    // The text before the first underscore is taken as the contest ID. Example:
                    // 123_a.jpg gives 123 and is kept when contest 123 exists, while a.jpg, with
                    // no underscore, yields its whole name and is deleted. The match is exact
                    // text, so 0123 does not match contest 123.
                    string[] x = System.IO.Path.GetFileName(f).Split('_');
                    // delall removes every file in the folder, without the pause used for single
                    // deletions below.
                    if (delall)
                    {
                        System.IO.File.Delete(f);
                    }
                    else if (!ht.ContainsKey(x[0]))
                    {
                        //delete photo, no contest id
                        Utility.AddToTextLog("Deleting old image:" + f);
                        System.IO.File.Delete(f);
                        // Each single deletion is followed by a 10 ms pause.
                        System.Threading.Thread.Sleep(10);
                    }
                }
            }
            if (System.IO.Directory.Exists(path + "/profiles"))
            {
                files = System.IO.Directory.GetFiles(path + "/profiles");
                // Only the file count is checked. The first files.Length - 300 entries, in the
                // order GetFiles returned them, are removed, and the framework does not guarantee
                // that order. Example: 350 files lose indices 0 to 49, leaving 300.
                if (files.Length > 300)
                {
                    for (int i = 0; i < files.Length - 300; i++)
                    {
                        Utility.AddToTextLog("Deleting old image:" + files[i]);
                        System.IO.File.Delete(files[i]);
                        System.Threading.Thread.Sleep(10);
                    }
                }
            }
        }

        //WARNING: on Android do NOT call FB.getAccessToken here!!! It sends 2 FB calls at the same time and that crashes..:(
        public static string UpdateAllData(string linkcode, int ensure_contestID, string location, out bool deleteDatabaseOnError) 
        {
            // Refreshes the whole data set. It sends location, linkcode, a contest ID to include
            // and any unsent views, and on success replaces the local database with the server's
            // batch. deleteDatabaseOnError reports whether the database was deleted, and it stays
            // false when the failure came before the deletion.
            deleteDatabaseOnError = false;
            try
            {
                // The lock is on the login, or on the BLService type while no one is signed in, so
                // this call also works before a login exists.
                lock ((object)login ?? typeof(BLService))
                {
                    Utility.AddToTextLog("UpdateAllData");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "update";
                    req.language = lang;
                    if (login != null) req.language = login.Lang;
                    // Account 0 is sent when no one is signed in, and the unsent views below are
                    // read for account 0 as well.
                    req.accountId = login == null ? "0": "" + login.AccountID;
                    // The payload starts with an empty field, then location, linkcode without
                    // single quotes and ensure_contestID. Example: location L, empty linkcode and
                    // contest 5 give empty, L, empty, 5 joined by (char)1.
                    req.payload = "" + (char)1 + location + (char)1 + linkcode.Replace("'", "") + (char)1 + ensure_contestID;
                    string views = DbHelper.GetAccountUnsentViews(login == null ? 0 : login.AccountID);
                    // Unsent views are added as a fifth field only when there are any.
                    if (views.Length > 0)
                    {
                        req.payload += "" + (char)1 + views;
                    }

                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0) 
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        // The two viewing calls run before DeleteDatabase, so they act on the
                        // database as it stood before the rebuild.
                        DbHelper.RegisterAccountViewings(login == null ? 0 : login.AccountID);
                        DbHelper.DeleteOldViewings(login == null ? 0 : login.AccountID);
                        // The flag is set just before the deletion, so the catch can tell whether
                        // the rebuild had begun.
                        deleteDatabaseOnError = true;
                        DbHelper.DeleteDatabase();
                        DbHelper.RunBatch(y1[1]);
                        LastUpdated = DateTime.Now;
                    }
                }
            }
            catch (Exception e) 
            { 
                // When the exception came after the deletion began, the database is deleted again.
                // The error report then carries the flag value and the exception message.
                if (deleteDatabaseOnError)
                    DbHelper.DeleteDatabase();
                Utility.SendErrorReport("UpdateAllData exception: deleteDatabaseOnError =" + deleteDatabaseOnError + "\n" + e.Message);
                return Translations.MSG("connection_error"); 
            }
            return "";
        }

        /// <summary>
        /// Loads the regions for countryID into the local database. With an empty loc it first
        /// checks P_Region, and it returns the empty string without a request when regions for that
        /// country are already stored.
        /// </summary>
        public static string UpdateRegion(int countryID, string loc)
        {
            if (loc == "")
            {
                // This check runs outside the try, so a database error here reaches the caller and
                // is not turned into connection_error.
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (SqliteDataReader dr = DbHelper.ExecSQL(conn, "select count(*) from P_Region where CountryID=" + countryID))
                    {
                        if (dr.Read() && dr.GetInt32(0) > 0)
                        {
                            conn.Close();
                            return "";
                        }
                    }
                    conn.Close();
                }
            }

            try
            {
                lock ((object)login ?? typeof(BLService))
                {
                    Utility.AddToTextLog("UpdateRegion");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "getregions";
                    req.language = lang;
                    if (login != null) req.language = login.Lang;
                    req.accountId = login == null ? "0" : "" + login.AccountID;
                    // The payload is the country ID, then loc. On success the batch runs against
                    // the existing database, which is not deleted first.
                    req.payload = "" + countryID + (char)1 + loc;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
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
        /// Copies CountryID and RegionID from the first A_Account row into login, so the in-memory
        /// login matches what the last batch wrote. Errors, including a null login, are only sent
        /// as an error report.
        /// </summary>
        public static void RefreshLoginCountryAndRegion()
        {
            try
            {
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (SqliteDataReader dr = DbHelper.ExecSQL(conn, "select CountryID,RegionID from A_Account"))
                    {
                        if (dr.Read())
                        {
                            login.CountryID = dr.GetInt32(0);
                            login.RegionID = dr.GetInt32(1);
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                Utility.SendErrorReport("RefreshLoginCountryAndRegion exception: " + e.Message);
            }
        }

        /// <summary>
        /// Records a photo view locally, at most once per account and photo. A row with Sent=0 and
        /// a UTC timestamp is inserted only when none exists for that pair. Without a login it does
        /// nothing, and errors are only logged.
        /// </summary>
        public static void RegisterPhotoViewing(int photoID)
        {
            if (login == null) return;
            try
            {
                using (SqliteConnection conn = DbHelper.GetConnectionS())
                {
                    conn.Open();
                    using (SqliteDataReader dr = DbHelper.ExecSQL(conn, "select Id from PHOTOVIEW where AccountID=" + login.AccountID + " and PhotoID=" + photoID))
                    {
                        // The timestamp is written in UTC as yyyy-MM-dd HH:mm:ss text, the same
                        // form RegisterContestViewing compares with strftime.
                        if (!dr.Read())
                        {
                            //register photo view
                            DbHelper.ExecSQL(conn, "INSERT INTO PHOTOVIEW (AccountID, PhotoID, Sent,Created) VALUES ("
                                + login.AccountID + "," + photoID + ",0,'" + DateTime.Now.ToUniversalTime().ToString(@"yyyy-MM-dd HH:mm:ss") + "')");
                        }
                        dr.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                Utility.AddToTextLog("RegisterPhotoViewing ERROR:" + e.Message);
            }
        }
        /// <summary>
        /// Records a contest view locally, at most once per account and contest within any 24-hour
        /// window. Without a login it does nothing, and errors are only logged.
        /// </summary>
        public static void RegisterContestViewing(int contestID)
        {
            if (login == null) return;
            try
            {
                using (SqliteConnection conn = DbHelper.GetConnectionS())
                {
                    conn.Open();
                    // The window is 86400 seconds. SQLite's now is UTC and Created is stored in
                    // UTC, so the difference is in true seconds. Example: a row created at 10:00
                    // blocks a new one until 10:00 the next day, when the difference reaches 86400
                    // and is no longer below the limit.
                    int MAX_TIME_LAST_VIEW_IN_SECONDS = 3600 * 24;
                    using (SqliteDataReader dr = DbHelper.ExecSQL(conn, "select Id from CONTESTVIEW where AccountID=" + login.AccountID + " and ContestID=" + contestID + " and (strftime('%s','Now')-strftime('%s',Created))<" + MAX_TIME_LAST_VIEW_IN_SECONDS))
                    {
                        if (!dr.Read())
                        {
                            //register contest view
                            DbHelper.ExecSQL(conn, "INSERT INTO CONTESTVIEW (AccountID, ContestID, Sent,Created) VALUES ("
                                + login.AccountID + "," + contestID + ",0,'" + DateTime.Now.ToUniversalTime().ToString(@"yyyy-MM-dd HH:mm:ss") + "')");
                        }
                        dr.Close();
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                Utility.AddToTextLog("RegisterContestViewing ERROR:" + e.Message);
            }
        }

        /// <summary>
        /// Tells the server that the account accepted the EULA, with the account ID as payload. On
        /// success it returns the empty string without changing login.AcceptedEULA or the database.
        /// </summary>
        public static string SendAcceptEULA() 
        {
            try
            {
                // lock(login) throws when login is null, and the catch below returns
                // connection_error for that case.
                lock (login)
                {
                    Utility.AddToTextLog("SendAcceptEULA");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "accepteula";
                    req.language = lang;
                    if (login != null) req.language = login.Lang;
                    req.accountId = login == null ? "0" : "" + login.AccountID;
                    req.payload = req.accountId;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    Utility.AddToTextLog("SendAcceptEULA returned:" + x1);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                }
            }
            catch (Exception e)
            {
                Utility.AddToTextLog("SendAcceptEULA ERROR:" + e.Message);
                return Translations.MSG("connection_error");
            }
            return "";
        }

        /// <summary>
        /// Sends a like. After a success it calls EnsureContest for the same contest, list type,
        /// photo and position, and returns that call's result.
        /// </summary>
        public static string SendLike(int photoID, int contestID, PhotoListType listType, int pos, bool isMandatory, bool ispowerlike, string fbtoken) 
        {
            // Error replies and exceptions return from inside this try, so the EnsureContest call
            // after it runs only after a successful like. It runs outside this lock and takes the
            // lock again on its own.
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SendLike");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "like";
                    req.language = lang;
                    if (login != null) req.language = login.Lang;
                    req.accountId = login == null ? "0" : "" + login.AccountID;
                    string views = DbHelper.GetAccountUnsentViews(login == null ? 0 : login.AccountID);
                    // The payload fields are photo ID, the isMandatory flag, the unsent views
                    // (present even when empty), the ispowerlike flag and the token. Example:
                    // photo 7, mandatory, no views, not ispowerlike, token t give 7, 1, empty, 0,
                    // t.
                    req.payload = "" + photoID + (char)1 + (isMandatory ? "1" : "0");
                    req.payload += (char)1 + views;
                    req.payload += (char)1 + (ispowerlike ? "1" : "0");
                    req.payload += (char)1 + fbtoken;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    Utility.AddToTextLog("SendLike returned:" + x1);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        // A success runs the viewing calls but no batch; the local data is then
                        // refreshed by the batch that EnsureContest runs.
                        DbHelper.RegisterAccountViewings(login == null ? 0 : login.AccountID);
                        DbHelper.DeleteOldViewings(login == null ? 0 : login.AccountID);
                    }
                }
            }
            catch (Exception e) 
            {
                Utility.AddToTextLog("SendLike ERROR:" + e.Message);
                return Translations.MSG("connection_error"); 
            }
            //always do ensure contest
            return EnsureContest(contestID, listType, photoID, pos);
        }

        /// <summary>
        /// Asks the server to delete a photo. A success runs the viewing calls and the reply's
        /// batch, then returns EnsureContest's result for the given contest, list type, photo and
        /// position. Unsent views follow the photo ID only when there are any.
        /// </summary>
        public static string SendDelete(int photoID, int contestID, PhotoListType listType, int pos)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SendDelete");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "deletephoto";
                    req.language = lang;
                    if (login != null) req.language = login.Lang;
                    req.accountId = login == null ? "0" : "" + login.AccountID;
                    string views = DbHelper.GetAccountUnsentViews(login == null ? 0 : login.AccountID);
                    req.payload = "" + photoID;
                    if (views.Length > 0)
                    {
                        req.payload += (char)1 + views;
                    }
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    Utility.AddToTextLog("SendDelete returned:" + x1);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RegisterAccountViewings(login == null ? 0 : login.AccountID);
                        DbHelper.DeleteOldViewings(login == null ? 0 : login.AccountID);
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception e) 
            {
                Utility.AddToTextLog("SendDelete ERROR:" + e.Message);
                return Translations.MSG("connection_error"); 
            }
            //always do ensure contest
            return EnsureContest(contestID, listType, photoID, pos);
        }

        /// <summary>
        /// Reports a photo. It follows the same steps as SendDelete, including the final
        /// EnsureContest, but with the command code reportphoto.
        /// </summary>
        public static string SendReport(int photoID, int contestID, PhotoListType listType, int pos) 
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SendReport");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "reportphoto";
                    req.language = lang;
                    if (login != null) req.language = login.Lang;
                    req.accountId = login == null ? "0" : "" + login.AccountID;
                    string views = DbHelper.GetAccountUnsentViews(login == null ? 0 : login.AccountID);
                    req.payload = "" + photoID;
                    if (views.Length > 0)
                    {
                        req.payload += (char)1 + views;
                    }
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    Utility.AddToTextLog("SendReport returned:" + x1);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RegisterAccountViewings(login == null ? 0 : login.AccountID);
                        DbHelper.DeleteOldViewings(login == null ? 0 : login.AccountID);
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception e) 
            {
                Utility.AddToTextLog("SendReport ERROR:" + e.Message);
                return Translations.MSG("connection_error"); 
            }
            return EnsureContest(contestID, listType, photoID, pos);
        }

        /// <summary>
        /// Requests a password reset for loginName without needing a login: it uses account 0,
        /// takes no lock and strips single quotes from the name.
        /// </summary>
        public static string ResetPassword(string loginName)
        {
            try
            {
                HttpSender http = new HttpSender();
                Messages.DataRequest req = new Messages.DataRequest();
                req.code = "reset";
                req.language = lang;
                req.payload = "";
                req.accountId = "0";
                req.payload = loginName.Replace("'", "");
                http.PostData(req);
                string x1 = HttpSender.GetStringForBytes(http.returned);
                string[] y1 = x1.Split((char)1);
                if (y1[0].Length > 0)
                {
                    if (y1.Length > 1 && y1[1] != "") return y1[1];
                    else return y1[0];
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Sends email, nick, full name, country and region as five fields without a login. A
        /// successful reply is not run into the database.
        /// </summary>
        [System.ObsoleteAttribute]
        public static string CreateAccount(string email, string nick, string full, int countryID, int regionID)
        {
            try
            {
                HttpSender http = new HttpSender();
                Messages.DataRequest req = new Messages.DataRequest();
                req.code = "create";
                req.language = lang;
                req.payload = "";
                req.accountId = "0";
                req.payload = email.Replace("'", "") + (char)1 + nick.Replace("'", "") + (char)1 + full.Replace("'", "")
                    + (char)1 + countryID + (char)1 + regionID;
                http.PostData(req);
                string x1 = HttpSender.GetStringForBytes(http.returned);
                string[] y1 = x1.Split((char)1);
                if (y1[0].Length > 0)
                {
                    if (y1.Length > 1 && y1[1] != "") return y1[1];
                    else return y1[0];
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Clears the in-memory login first and then calls DbHelper.ClearLoginDb.
        /// </summary>
        public static void ClearLogin()
        {
            login = null;
            DbHelper.ClearLoginDb();
        }

        /// <summary>
        /// Saves the region and the detectLoc and isPublic settings as 1/0 flags. On success the
        /// two flags are copied into login and the batch runs. CountryID and RegionID are then
        /// reread from A_Account, not taken from regionID, and LastUpdated is set.
        /// </summary>
        public static string SaveSettings(int regionID, bool detectLoc, bool isPublic)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SaveSettings");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "savesettings";
                    req.language = lang;
                    // From this call on, the requests send lang and not login.Lang as the
                    // language.
                    req.accountId = "" + login.AccountID;
                    req.payload = "" + regionID + (char)1 + (detectLoc ? "1" : "0") + (char)1 + (isPublic ? "1" : "0");
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        login.IsPublic = isPublic ? 1 : 0;
                        login.DetectLocation = detectLoc ? 1 : 0;
                        DbHelper.RunBatch(y1[1]);
                        RefreshLoginCountryAndRegion();
                        LastUpdated = DateTime.Now;
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Saves the display name and email, plus an image when filename is non-empty. On success
        /// it reloads DisplayName and Photo from A_Account into login.
        /// </summary>
        public static string SaveProfile(string name, string email, string filename)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SaveProfile");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "saveprofile";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    // Unlike most payloads here, name and email are sent as given, without
                    // stripping single quotes.
                    req.payload = name + (char)1 + email;
                    // An empty filename leaves imagePath unset, so no image is attached to the
                    // request.
                    if (filename != "") req.imagePath = filename;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        // The batch is optional here: a success reply with no second field runs no
                        // batch, where the other methods would throw on y1[1].
                        if (y1.Length > 1) DbHelper.RunBatch(y1[1]);

                        using (SqliteConnection conn = DbHelper.GetConnection())
                        {
                            conn.Open();
                            using (SqliteDataReader dr = DbHelper.ExecSQL(conn, "select DisplayName,Photo  from A_Account"))
                            {
                                if (dr.Read())
                                {
                                    login.DisplayName = dr.GetString(0);
                                    login.PhotoName = dr.GetString(1);
                                }
                            }
                            conn.Close();
                        }
                    }
                }
            }
            catch (Exception e) { Utility.SendErrorReport("SaveProfile exception: " + e.Message); return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Posts a comment on photoID. The payload carries accountID next to the photo, while the
        /// request's account field is always the signed-in login; single quotes are removed from
        /// the text.
        /// </summary>
        public static string SendNewComment(int accountID, int photoID, string commentText) 
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SendNewComment");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "savecomment";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = "" + accountID + (char)1 + photoID + (char)1 + commentText.Replace("'", "");
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Fetches the comments for a contest and a photo, both sent in the payload, and runs the
        /// returned batch.
        /// </summary>
        public static string UpdateComments(int contestID, int photoID)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("UpdateComments");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "updatecomments";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = "" + contestID + (char)1 + photoID;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Deletes a comment by its ID and runs the returned batch.
        /// </summary>
        public static string SendDeleteComment(int commentID)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SendDeleteComment");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "deletecomment";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = commentID.ToString();
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Likes a comment by its ID and runs the returned batch.
        /// </summary>
        public static string SendLikeComment(int commentID)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SendLikeComment");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "likecomment";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = commentID.ToString();
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Asks for a link to a contest and photo, with makeTinyUrl sent as a 1/0 flag. The
        /// returned string holds the link on success and the error text or connection_error
        /// otherwise, so callers cannot tell the two apart by type.
        /// </summary>
        public static string GetCryptedLink(int contestID, int photoID, bool makeTinyUrl)
        {
            string url;
            try
            {
                HttpSender http = new HttpSender();
                Messages.DataRequest req = new Messages.DataRequest();
                req.code = "getlink";
                req.language = lang;
                // No lock is taken here. A null login throws on AccountID, and the catch makes the
                // result connection_error.
                req.accountId = "" + login.AccountID;
                req.payload = "" + contestID + (char)1 + photoID + (char)1 + (makeTinyUrl ? "1" : "0");
                http.PostData(req);
                string x1 = HttpSender.GetStringForBytes(http.returned);
                string[] y1 = x1.Split((char)1);
                if (y1[0].Length > 0)
                {
                    if (y1.Length > 1 && y1[1] != "") url = y1[1];
                    else url = y1[0];
                }
                else url = y1[1];
            }
            catch (Exception) { url = Translations.MSG("connection_error"); }
            return url;
        }

        /// <summary>
        /// Loads the profile data for accountID, which is sent in the payload, and runs the
        /// returned batch.
        /// </summary>
        public static string LoadProfileTemp(int accountID) 
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("LoadProfileTemp");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "loadprofiletemp";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = "" + accountID;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Brings the given contest into the local database. It sends contest, list type, photo and
        /// position, runs the returned batch and sets LastUpdated. SendLike, SendDelete and
        /// SendReport end by calling it.
        /// </summary>
        public static string EnsureContest(int contestID, PhotoListType listType, int photoID, int pos)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("EnsureContestList");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "ensurecontest";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    // listType is sent as its integer value. Example: contest 12, a list type
                    // whose value is 2, photo 0 and position 5 give 12, 2, 0, 5 joined by (char)1.
                    req.payload = "" + contestID + (char)1 + (int)listType + (char)1 + photoID + (char)1 + pos;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                        LastUpdated = DateTime.Now;
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Loads votables for contestID and runs the returned batch.
        /// </summary>
        public static string LoadVotablesContest(int contestID) 
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("LoadVotablesContest");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "loadvotables";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = "" + contestID;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Sends both photoID and commentID and runs the returned batch of votes.
        /// </summary>
        public static string LoadVotes(int photoID, int commentID) 
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("LoadVotes");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "loadvotes";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = "" + photoID + (char)1 + commentID;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Loads the feed for accountID, which can differ from the signed-in account, and runs the
        /// returned batch.
        /// </summary>
        public static string LoadFeed(int accountID) 
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("LoadFeed");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "loadfeed";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = accountID.ToString();
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";

        }

        /// <summary>
        /// Sends the search text unchanged, without stripping single quotes, and runs the returned
        /// batch.
        /// </summary>
        public static string Search(string search)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("Search");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "search";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = search;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Returns true when A_Contest holds a row whose ID is contestID. It only tests for
        /// existence and takes no lock.
        /// </summary>
        public static bool IsContestLoadedCompletely(int contestID)
        {
            bool ret = false;
            using (SqliteConnection conn = DbHelper.GetConnection())
            {
                conn.Open();
                using (SqliteDataReader dr = DbHelper.ExecSQL(conn, "select ID from A_Contest where ID=" + contestID))
                {
                    if (dr.Read()) ret = true;
                }
                conn.Close();
            }
            return ret;
        }

        /// <summary>
        /// Sends a follow change as target, follower and read account IDs plus a 1/0 follow flag.
        /// On success it runs the batch and sets LastUpdated.
        /// </summary>
        public static string SendFollow(int targetAccountID, int followerAccountID, int readAccountID, bool follow) 
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SendFollow");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "changefollow";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = targetAccountID.ToString() + (char)1 + followerAccountID + (char)1 + readAccountID + (char)1 + (follow ? "1" : "0");
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                        LastUpdated = DateTime.Now;
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Sends list as given, followed by the 1/0 follow flag. On success it runs the batch and
        /// sets LastUpdated.
        /// </summary>
        public static string SendFollowAll(string list, bool follow) 
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SendFollowAll");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "changefollowall";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = list + (char)1 + (follow ? "1" : "0");
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                        LastUpdated = DateTime.Now;
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Creates a contest. Both times are converted to UTC and formatted as yyyy-MM-dd HH:mm:ss.
        /// The payload is name, start, end, description and the two 1/0 flags, and name and
        /// description keep their single quotes.
        /// </summary>
        public static string CreateContest(string name, DateTime start, DateTime end, string desc, bool isPublic, bool sendNotifications)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("CreateContest");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "createcontest";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    req.payload = name + (char)1 + start.ToUniversalTime().ToString(@"yyyy-MM-dd HH:mm:ss") + (char)1 + end.ToUniversalTime().ToString(@"yyyy-MM-dd HH:mm:ss")
                        + (char)1 + desc + (char)1 + (isPublic ? "1" : "0") + (char)1 + (sendNotifications ? "1" : "0");
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        public static string RegisterApn(bool register, string newToken)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("RegisterApn");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "registerapn";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    // The payload is 1 to register or 0 to unregister, then the token. A success
                    // returns the empty string and runs no batch.
                    req.payload = (register ? "1" : "0") + (char)1 + newToken;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        public static string RegisterGcm(bool register, string registrationID)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("RegisterGcm");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "registergcm";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    // The payload is 1 to register or 0 to unregister, then registrationID. A
                    // success runs no batch.
                    req.payload = (register ? "1" : "0") + (char)1 + registrationID;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        public static string LoadInvites(string fbToken)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("LoadInvites");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "loadinvites";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    // fbToken is the whole payload, and the returned batch is run on success.
                    req.payload = fbToken;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        public static string LoadRanking()
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("LoadRanking");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "loadranking";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    // The payload is empty, and the returned batch is run on success.
                    req.payload = "";
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                    else
                    {
                        DbHelper.RunBatch(y1[1]);
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        /// <summary>
        /// Stores the startup contest in T_Request. When any row exists, the update has no WHERE
        /// clause and sets ContestID on every row, leaving PhotoID alone; otherwise one row is
        /// inserted with PhotoID 0. No try surrounds it, so a null login or a database error
        /// reaches the caller.
        /// </summary>
        public static void SetStartupContestID(int ContestID)
        {
            lock (login)
            {
                using (SqliteConnection conn = DbHelper.GetConnection())
                {
                    conn.Open();
                    using (SqliteDataReader dr = DbHelper.ExecSQL(conn, "select ContestID,PhotoID from T_Request"))
                    {
                        if (dr.Read()) DbHelper.ExecSQL_NonQuery(conn, "update T_Request set ContestID=" + ContestID);
                        else DbHelper.ExecSQL_NonQuery(conn, "insert into T_Request (ContestID,PhotoID) values (" + ContestID + ",0)");
                    }
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Returns ContestID from the first T_LastCreated row, or 0 when the table is empty or a
        /// database error occurs. The lock sits outside the try, so a null login still throws to
        /// the caller.
        /// </summary>
        public static int GetLastCreatedContest()
        {
            lock (login)
            {
                int ret = 0;
                try
                {
                    using (SqliteConnection conn = DbHelper.GetConnection())
                    {
                        conn.Open();
                        using (SqliteDataReader dr = DbHelper.ExecSQL(conn, "select ContestID from T_LastCreated"))
                        {
                            if (dr.Read()) ret = dr.GetInt32(0);
                            else ret = 0;
                        }
                        conn.Close();
                    }
                }
                catch { return 0; }
                return ret;
            }
        }

        /// <summary>
        /// Returns PhotoID from the first T_LastCreated row, or 0 when the table is empty or a
        /// database error occurs. The lock sits outside the try, so a null login throws to the
        /// caller.
        /// </summary>
        public static int GetLastCreatedPhoto()
        {
            lock (login)
            {
                int ret = 0;
                try
                {
                    using (SqliteConnection conn = DbHelper.GetConnection())
                    {
                        conn.Open();
                        using (SqliteDataReader dr = DbHelper.ExecSQL(conn, "select PhotoID from T_LastCreated"))
                        {
                            if (dr.Read()) ret = dr.GetInt32(0);
                            else ret = 0;
                        }
                        conn.Close();
                    }
                }
                catch { return 0; }
                return ret;
            }
        }

        public static string SendInvitedFBList(string fblist)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SendInvitedFBList");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "saveinvitefblist";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    // fblist is sent as the whole payload. A success runs no batch.
                    req.payload = fblist;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        public static string SaveNotificationSettings()
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("SaveNotificationSettings");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "savenotificationsettings";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    // The payload is login.NotificationFlags as it stands in memory, so the flags
                    // have to be set on login before this call.
                    req.payload = "" + login.NotificationFlags;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        public static string RegisterSharing(string sharingType)
        {
            try
            {
                lock (login)
                {
                    Utility.AddToTextLog("RegisterShare");
                    HttpSender http = new HttpSender();
                    Messages.DataRequest req = new Messages.DataRequest();
                    req.code = "registersharing";
                    req.language = lang;
                    req.accountId = "" + login.AccountID;
                    // sharingType is sent as the whole payload. A success returns the empty string
                    // and runs no batch.
                    req.payload = sharingType;
                    http.PostData(req);
                    string x1 = HttpSender.GetStringForBytes(http.returned);
                    string[] y1 = x1.Split((char)1);
                    if (y1[0].Length > 0)
                    {
                        if (y1.Length > 1 && y1[1] != "") return y1[1];
                        else return y1[0];
                    }
                }
            }
            catch (Exception) { return Translations.MSG("connection_error"); }
            return "";
        }

        #endregion
    }
}
