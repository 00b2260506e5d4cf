/*
 * Prepares the per-user data area at install time. It builds a PelroVel folder tree under the
 * user's Documents folder, copies two default images from beside the running assembly, and then
 * either creates a new encrypted SQL Server Compact database or upgrades an existing one. When
 * pelrovel.sdf is missing, Setup creates every table and seeds SETTINGS. It then goes table by
 * table: it reads the existing records through the manager classes and copies them in with their
 * ids kept, using the static Add helpers and SaveUserSettings, all on one connection that is
 * opened and closed around each step. When the file exists, Setup adds columns and keyword tables,
 * ignoring errors for ones already present, and files loose slide files into month_year folders.
 * Most steps sit in their own try with an empty catch, so one failure does not stop the steps
 * after it.
 */
using System;
using System.IO;
using System.Data.SqlServerCe;
using System.Configuration.Install;
using NS_PelroVel;
using System.Reflection;
using PelroVel_Video;

namespace PelroVel_onSetupMaint.application_run_sequence
{
    /// <summary>
    /// Has only static members in use; callers reach Setup and the helpers directly, and the
    /// constructor below does no work.
    /// </summary>
    public class check_if_folders_exist
    {
        /// <summary>
        /// Connection string for pelrovel.sdf, assigned by Setup in both the create and the upgrade
        /// branch; it stays empty until Setup reaches that point. The helpers below do not read it,
        /// since each takes an already open connection.
        /// </summary>
        public static string connString = "";

        public check_if_folders_exist()
        {
        }


        /// <summary>
        /// Runs the whole install-time sequence, and its order matters. Folders are made before any
        /// file is copied into them, and the data folder exists before SqlCeEngine creates the .sdf
        /// in it. The existence check on the .sdf then chooses between the create branch, which
        /// returns early, and the upgrade branch that follows it.
        /// </summary>
        public static void Setup(Installer p_installer)
        {
            // ------------------------------------------------------------
            // ********** Update data sdf file
            // ------------------------------------------------------------

            string     _data_dir;

            // -------------------------------------------------------
            // Create the data folders
            // -------------------------------------------------------
            _data_dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // Everything below runs inside this outer try. Any exception that no inner block
            // catches, such as a failure to create a folder or to open conn2, ends Setup with
            // nothing reported.
            try
            {
                // Each folder is created only when absent, so running Setup again on an installed
                // machine leaves existing folders and their contents as they are.
                DirectoryInfo _dirInfo = new DirectoryInfo(_data_dir + "\\PelroVel");
                if (!_dirInfo.Exists) _dirInfo.Create();

                // The data folder must exist before SqlCeEngine can create the .sdf file inside it
                // further down.
                DirectoryInfo _dataInfo = new DirectoryInfo(_data_dir + "\\PelroVel\\data");
                if (!_dataInfo.Exists) _dataInfo.Create();

                DirectoryInfo _imgsInfo = new DirectoryInfo(_data_dir + "\\PelroVel\\imgs");
                if (!_imgsInfo.Exists) _imgsInfo.Create();

                // The slides folder is scanned later by the upgrade branch, which moves its loose
                // files into dated subfolders.
                DirectoryInfo _slidesInfo = new DirectoryInfo(_data_dir + "\\PelroVel\\slides");
                if (!_slidesInfo.Exists) _slidesInfo.Create();


                // The default image is copied only when the user's copy is missing. If the source
                // beside the assembly is also missing, nothing happens, so an existing image in
                // the user's folder is never replaced.
                FileInfo _defaultImgInfo = new FileInfo(_data_dir + "\\PelroVel\\imgs\\Fav-LinksDefault.png");
                if (!_defaultImgInfo.Exists)
                {
                    // GetExecutingAssembly().Location is the path of the assembly holding this
                    // code, so the source is the imgs folder next to the installed binaries.
                    FileInfo _TheDefaultFile = new FileInfo(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\imgs\\Fav-LinksDefault.png");
                    if (_TheDefaultFile.Exists)
                    {
                        // Overwrite is requested, but this line is reached only when the target
                        // was absent at the check just above.
                        _TheDefaultFile.CopyTo(_data_dir + "\\PelroVel\\imgs\\Fav-LinksDefault.png", true);
                    }
                }

                // This file name matches the o_img value given to the seed link below, which is
                // created when no links exist.
                FileInfo _howItWorksImgInfo = new FileInfo(_data_dir + "\\PelroVel\\imgs\\9c1f975c-6369-4e7c-9f22-91985f9d1084.png");

                if (!_howItWorksImgInfo.Exists)
                {
                    FileInfo _TheDefaultFile = new FileInfo(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\imgs\\9c1f975c-6369-4e7c-9f22-91985f9d1084.png");
                    if (_TheDefaultFile.Exists)
                    {
                        _TheDefaultFile.CopyTo(_data_dir + "\\PelroVel\\imgs\\9c1f975c-6369-4e7c-9f22-91985f9d1084.png", true);
                    }
                }

                // The database sits in the data folder made above. Its absence is what marks a
                // first install and selects the create branch.
                string _sdf_file = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\pelrovel.sdf";
                if (!File.Exists(_sdf_file))
                {
                    // LCID 1033 fixes the database locale, and Encrypt = TRUE with a password
                    // makes the new file encrypted. The upgrade branch rebuilds the same string,
                    // so both paths open the file the same way.
                    connString = "Data Source='" + _sdf_file + "'; LCID=1033;  Password=DB_PASSWORD_PLACEHOLDER; Encrypt = TRUE;";

                    // CreateDatabase makes an empty .sdf at the Data Source path; it would throw
                    // on an existing file, which the File.Exists check above rules out.
                    SqlCeEngine en = new SqlCeEngine(connString);
                    en.CreateDatabase();


                    // ------------------------
                    SqlCeConnection conn = new SqlCeConnection(connString);

                    // This try covers all table creation and copying for a new database. Its
                    // finally closes only conn; conn1 is closed by its own inner finally blocks.
                    try
                    {

                        // conn carries only SETTINGS and ANALYTICS. It is closed before conn1
                        // opens, so only one connection is open at a time in this branch.
                        conn.Open();

                        // --------------------------------------------------------
                        // Create Settings table
                        // --------------------------------------------------------
                        string strSql = "";
                        // SETTINGS holds a single row of application options. No column is
                        // declared NOT NULL, and every column is text except CurrentProfile.
                        strSql += " CREATE TABLE SETTINGS ";
                        strSql += " ( ";
                        strSql += " [KeysCombination] nvarchar(15), ";
                        strSql += " [CategoriesLayout] nvarchar(20), ";
                        strSql += " [WindowPositionTopMost] nvarchar(1), ";
                        strSql += " [SyncEnabled] nvarchar(50), ";
                        strSql += " [User_GUID] nvarchar(50), ";
                        strSql += " [Order] nvarchar(20), ";
                        strSql += " [SubmitExceptions] nvarchar(1), ";
                        strSql += " [AutoStartUp] nvarchar(1), ";
                        // CurrentProfile is the only integer setting; the default row below sets
                        // it to 0.
                        strSql += " [CurrentProfile] int, ";
                        strSql += " [PlayBrowserVersion] nvarchar(10), ";
                        // Browsers receives the list SaveUserSettings builds as name=path pairs,
                        // so 1500 characters bounds the combined length of all those pairs.
                        strSql += " [Browsers] nvarchar(1500), ";
                        strSql += " [EnableAnalytics] nvarchar(1) ";
                        strSql += " ); ";
                        SqlCeCommand _cmdSettings = new SqlCeCommand(strSql, conn);
                        _cmdSettings.ExecuteNonQuery();

                        // --------------------------------------------------------
                        // Insert Settings
                        // --------------------------------------------------------
                        string strSqlInsert = "";
                        // The default row must exist before SaveUserSettings runs near the end of
                        // this branch. That method only issues an UPDATE, which would change
                        // nothing on an empty table.
                        strSqlInsert += " INSERT INTO SETTINGS ";
                        strSqlInsert += " ( ";
                        strSqlInsert += " [KeysCombination], ";
                        strSqlInsert += " [CategoriesLayout], ";
                        strSqlInsert += " [WindowPositionTopMost], ";
                        strSqlInsert += " [SyncEnabled], ";
                        strSqlInsert += " [User_GUID], ";
                        strSqlInsert += " [Order], ";
                        strSqlInsert += " [SubmitExceptions], ";
                        strSqlInsert += " [AutoStartUp], ";
                        strSqlInsert += " [CurrentProfile], ";
                        strSqlInsert += " [PlayBrowserVersion], ";
                        strSqlInsert += " [Browsers], ";
                        strSqlInsert += " [EnableAnalytics] ";
                        strSqlInsert += " ) VALUES ( ";
                        // Values match the column list above by position: 'Q+A' goes to
                        // KeysCombination, 'grid' to CategoriesLayout, 'NewToOld' to Order, and
                        // the last 1 to EnableAnalytics.
                        strSqlInsert += " 'Q+A', ";
                        strSqlInsert += " 'grid', ";
                        strSqlInsert += " '0', ";
                        strSqlInsert += " '0', ";
                        strSqlInsert += " '', ";
                        strSqlInsert += " 'NewToOld', ";
                        strSqlInsert += " 0, ";
                        strSqlInsert += " 1, ";
                        strSqlInsert += " 0, ";
                        strSqlInsert += " 0, ";
                        strSqlInsert += " '', ";
                        strSqlInsert += " 1 ";
                        strSqlInsert += " ) ";

                        // Both SETTINGS statements run on conn. If either throws, control jumps to
                        // the outer catch of this branch, and every table after it is skipped.
                        SqlCeCommand _cmdSetingsInsert = new SqlCeCommand(strSqlInsert, conn);
                        _cmdSetingsInsert.ExecuteNonQuery();


                        // --------------------------------------------------------
                        // Create the ANALYTICS table
                        // --------------------------------------------------------
                        string strSql_analytics = "";
                        // ANALYTICS starts empty; nothing is copied into it, so its ids begin at
                        // 1.
                        strSql_analytics += " CREATE TABLE ANALYTICS ";
                        strSql_analytics += " ( ";
                        strSql_analytics += " [id] int IDENTITY (1,1) PRIMARY KEY, ";
                        strSql_analytics += " [visitTime] DateTime, ";
                        strSql_analytics += " [clickType] int, ";
                        strSql_analytics += " [Link_ID] int, ";
                        strSql_analytics += " [Category_ID] int, ";
                        strSql_analytics += " [Profile_ID] int ";
                        strSql_analytics += " ); ";
                        SqlCeCommand cmd_Analytics = new SqlCeCommand(strSql_analytics, conn);
                        // ExecuteNonQuery runs the DDL and returns no rows. A schema error here
                        // throws, which also ends the rest of the create branch.
                        cmd_Analytics.ExecuteNonQuery();


                        // --------------------------------------------------------
                        conn.Close();
                        // --------------------------------------------------------


                        SqlCeConnection conn1 = new SqlCeConnection(connString);
                        // conn1 serves every later step. Each step reopens it and closes it in its
                        // finally, so a failure inside one step still leaves it closed for the
                        // next Open. If this first Open fails, the outer catch takes over and no
                        // further table is made.
                        conn1.Open();

                        // -------------------------------------------------------------
                        // Create new table
                        // -------------------------------------------------------------
                        try
                        {
                            Link_Manager _manager = new Link_Manager();
                            // Existing links are read before the LINKS table exists in this file.
                            // Their ids are carried over unchanged by AddNewLink, so references
                            // held elsewhere, such as SETTINGS_PL.LINK_ID and the keyword tables,
                            // keep pointing at the right row.
                            // The archived links, which only GetLinksList's "-1" gives, are copied too.
                            System.Collections.Generic.List<NS_PelroVel.c_Link> _Links = _manager.Get_AllLinksList("NewToOld");
                            // The identity seed is set one hundred past the highest existing id,
                            // so ids the table generates later stay clear of copied ones. Example:
                            // links with ids 5, 12 and 40 give _n = 40 + 100 = 140, and with no
                            // links _n stays 1, giving a seed of 101. Starting _n at 1 means ids
                            // of zero or below never lower the seed.
                            int _n = 1;
                            foreach (c_Link _link in _Links)
                            {
                                if (_link.o_id > _n) _n = _link.o_id;
                            }
                            _n += 100;

                            string strSql1 = "";
                            strSql1 += " CREATE TABLE LINKS ";
                            strSql1 += " ( ";
                            // The seed is joined into the DDL text because an IDENTITY seed cannot
                            // be passed as a parameter; _n is an int, so only digits reach the
                            // statement.
                            strSql1 += " [id] int IDENTITY (" + _n + ",1) PRIMARY KEY, ";
                            strSql1 += " [href] nvarchar(2000), ";
                            strSql1 += " [text] nvarchar(400), ";
                            strSql1 += " [img] nvarchar(50), ";
                            strSql1 += " [category] int, ";
                            strSql1 += " [rank] int, ";
                            strSql1 += " [dateCreated] datetime, ";
                            strSql1 += " [dateSynced] datetime, ";
                            strSql1 += " [profile] int, ";
                            strSql1 += " [order] int, ";
                            strSql1 += " [browser] nvarchar(20), ";
                            strSql1 += " [archived] nvarchar(1), ";
                            strSql1 += " [openPopup] nvarchar(1), ";
                            // The column name dateExipred is spelled this way in this DDL, in the
                            // upgrade ALTER and in AddNewLink, and all three must keep the same
                            // spelling.
                            strSql1 += " [dateExipred] datetime, ";
                            strSql1 += " [value]	float ";
                            strSql1 += " ); ";
                            SqlCeCommand cmd = new SqlCeCommand(strSql1, conn1);
                            cmd.ExecuteNonQuery();


                            // Each old link goes in through IDENTITY_INSERT with its own id. A row
                            // whose insert throws is dropped inside AddNewLink, and the loop moves
                            // on to the next link.
                            foreach (c_Link _link_old in _Links)
                            {
                                AddNewLink(_link_old, conn1);
                            }

                            // Only an empty link list gets this seed link. Its id is Count + 1,
                            // which is 1 here, below the table's seed of 101, so it too is
                            // inserted explicitly.
                            if (_Links.Count == 0)
                            {
                                c_Link _newLink = new c_Link();
                                _newLink.o_id = (_Links.Count + 1);
                                _newLink.o_href = "http://bookmark-guide.example/Bookmark_Manager/How_It_Works";
                                _newLink.o_text = "How It Works : PelroVel Bookmark Manager";
                                _newLink.o_img = "9c1f975c-6369-4e7c-9f22-91985f9d1084.png";
                                _newLink.o_category = 0;
                                _newLink.o_rank = 1;
                                // dateSynced and dateExipred are not set here, so AddNewLink
                                // writes whatever values c_Link holds by default.
                                _newLink.o_dateCreated = DateTime.Now;
                                _newLink.o_profile_id = 0;
                                _newLink.o_order = 1;
                                _newLink.o_browser = "";
                                _newLink.o_archived = "";
                                _newLink.o_openPopup = "";
                                AddNewLink(_newLink, conn1);
                            }

                        }
                        catch (Exception _exp) { }
                        finally
                        {
                            // Closing in finally lets the next step reopen conn1 even when this
                            // step threw.
                            conn1.Close();
                        }

                        // -------------------------------------------------------------
                        // Create new Categories
                        // -------------------------------------------------------------
                        conn1.Open();
                        try
                        {
                            Category_Manager _manager = new Category_Manager();
                            // Categories use the same seed rule as links: the highest o_id plus
                            // 100, so a top id of 7 gives IDENTITY (107,1).
                            System.Collections.Generic.List<NS_PelroVel.c_Category> _Categories = _manager.Get_AllCategoriesList("NewToOld");
                            int _n = 1;
                            foreach (c_Category _category in _Categories)
                            {
                                if (_category.o_id > _n) _n = _category.o_id;
                            }
                            _n += 100;

                            // --------------------------------------------------------
                            // Create Categories table
                            // --------------------------------------------------------
                            string strSql1 = "";
                            // No foreign keys are declared between the tables built here, so CATS
                            // can be filled regardless of what LINKS received.
                            strSql1 += " CREATE TABLE CATS ";
                            strSql1 += " ( ";
                            strSql1 += " [id] int IDENTITY (" + _n + ",1) PRIMARY KEY, ";
                            strSql1 += " [name] nvarchar(200), ";
                            strSql1 += " [img] nvarchar(50), ";
                            strSql1 += " [dateCreated] datetime, ";
                            strSql1 += " [profile] int, ";
                            strSql1 += " [order] int, ";
                            strSql1 += " [rank] int ";
                            strSql1 += " ); ";
                            SqlCeCommand cmd = new SqlCeCommand(strSql1, conn1);
                            cmd.ExecuteNonQuery();

                            foreach (c_Category _category_old in _Categories)
                            {
                                // A category named exactly "All Links" is not copied, and the
                                // comparison is case-sensitive. Its id still counted toward the
                                // seed computed above.
                                if (_category_old.o_name != "All Links") { AddNewCategory(_category_old, conn1); }
                            }

                        }
                        catch (Exception _exp1) { }
                        finally
                        {
                            conn1.Close();
                        }

                        // -------------------------------------------------------------
                        // Create new Profiles
                        // -------------------------------------------------------------
                        conn1.Open();
                        try
                        {
                            Profile_Management _manager = new Profile_Management();
                            // Profiles are keyed by o_Profile_ID rather than o_id, but the seed
                            // rule is the same: the highest id plus 100.
                            System.Collections.Generic.List<NS_PelroVel.c_Profile> _Profiles = _manager.GetProfilesList("NewToOld");
                            int _n = 1;
                            foreach (c_Profile _Profile in _Profiles)
                            {
                                if (_Profile.o_Profile_ID > _n) _n = _Profile.o_Profile_ID;
                            }
                            _n += 100;

                            // --------------------------------------------------------
                            // Create Profiles table
                            // --------------------------------------------------------
                            string strSql1 = "";
                            strSql1 += " CREATE TABLE PROFILES ";
                            strSql1 += " ( ";
                            strSql1 += " [id] int IDENTITY (" + _n + ",1) PRIMARY KEY, ";
                            strSql1 += " [name] nvarchar(200) ";
                            strSql1 += " ); ";
                            SqlCeCommand cmd = new SqlCeCommand(strSql1, conn1);
                            cmd.ExecuteNonQuery();

                            foreach (c_Profile _prof in _Profiles)
                            {
                                // A profile named exactly "All" is not copied; its id still
                                // counted toward the seed.
                                if (_prof.o_Profile_Name != "All") { AddNewProfile(_prof, conn1); }
                            }

                        }
                        catch (Exception _exp3)
                        {
                        }
                        finally
                        {
                            conn1.Close();
                        }

                        // -------------------------------------------------------------
                        // Create new Slides
                        // -------------------------------------------------------------
                        conn1.Open();
                        try
                        {
                            Slide_Management _manager = new Slide_Management();
                            // Slides follow the same pattern: the seed is the highest o_id plus
                            // 100, then each slide is copied with its own id.
                            System.Collections.Generic.List<NS_PelroVel.c_Slide> _Slides = _manager.Get_AllSlidesList("NewToOld");
                            int _n = 1;
                            foreach (c_Slide _slide in _Slides)
                            {
                                if (_slide.o_id > _n) _n = _slide.o_id;
                            }
                            _n += 100;

                            // --------------------------------------------------------
                            // Create Slides table
                            // --------------------------------------------------------
                            string strSql1 = "";
                            strSql1 += " CREATE TABLE SLIDES ";
                            strSql1 += " ( ";
                            strSql1 += " [id] int IDENTITY (" + _n + ",1) PRIMARY KEY, ";
                            strSql1 += " [href] nvarchar(2000), ";
                            strSql1 += " [text] nvarchar(400), ";
                            strSql1 += " [img] nvarchar(50), ";
                            strSql1 += " [page] int, ";
                            strSql1 += " [rank] int, ";
                            strSql1 += " [dateCreated] datetime, ";
                            strSql1 += " [dateSynced] datetime, ";
                            // X and Y are float columns, matched by Float parameters in
                            // AddNewSlide.
                            strSql1 += " [X] float, ";
                            strSql1 += " [Y] float ";
                            strSql1 += " ); ";
                            SqlCeCommand cmd = new SqlCeCommand(strSql1, conn1);
                            cmd.ExecuteNonQuery();

                            foreach (c_Slide _slide_old in _Slides)
                            {
                                AddNewSlide(_slide_old, conn1);
                            }

                        }
                        catch (Exception _exp3)
                        {
                        }
                        finally
                        {
                            conn1.Close();
                        }

                        // -------------------------------------------------------------
                        // Create new SlidesPage
                        // -------------------------------------------------------------
                        conn1.Open();
                        try
                        {
                            SlidePage_Management _manager = new SlidePage_Management();
                            // Get_AllSlidesPageList takes no ordering argument, unlike the other
                            // list calls in this method.
                            System.Collections.Generic.List<NS_PelroVel.c_SlidePage> _SlidesPage = _manager.Get_AllSlidesPageList();
                            int _n = 1;
                            foreach (c_SlidePage _slidePage in _SlidesPage)
                            {
                                if (_slidePage.o_id > _n) _n = _slidePage.o_id;
                            }
                            _n += 100;

                            // --------------------------------------------------------
                            // Create SlidesPage table
                            // --------------------------------------------------------
                            string strSql3 = "";
                            // SLIDES_PAGE keeps pageGuid as text of up to 50 characters and pageID
                            // as an int, beside its own identity id.
                            strSql3 += " CREATE TABLE SLIDES_PAGE ";
                            strSql3 += " ( ";
                            strSql3 += " [id] int IDENTITY (" + _n + ",1) PRIMARY KEY, ";
                            strSql3 += " [href] nvarchar(2000), ";
                            strSql3 += " [pageGuid] nvarchar(50), ";
                            strSql3 += " [pageID] int, ";
                            strSql3 += " [dateCreated] datetime, ";
                            strSql3 += " [dateSynced] datetime ";
                            strSql3 += " ); ";
                            SqlCeCommand cmd = new SqlCeCommand(strSql3, conn1);
                            cmd.ExecuteNonQuery();

                            foreach (c_SlidePage _slidePage_old in _SlidesPage)
                            {
                                AddNewSlidePage(_slidePage_old, conn1);
                            }

                        }
                        catch (Exception _exp3)
                        {
                        }
                        finally
                        {
                            conn1.Close();
                        }

                        // -------------------------------------------------------------
                        // Create new PlayerSettings
                        // -------------------------------------------------------------
                        conn1.Open();
                        try
                        {
                            PlayerSettings_Manager _manager = new PlayerSettings_Manager();
                            // The empty list made here is replaced by the GetPlayerSettings_All
                            // result below. In this step, unlike the others, the table is created
                            // before the data is read.
                            System.Collections.Generic.List<c_PlayerSettings> _PlayerSettings_arr = new System.Collections.Generic.List<c_PlayerSettings>();

                            // --------------------------------------------------------
                            // create table
                            // --------------------------------------------------------
                            string strSql4 = "";
                            strSql4 += " CREATE TABLE SETTINGS_PL ";
                            strSql4 += " ( ";
                            // LINK_ID is the primary key and not an identity column, so each link
                            // has at most one row and no IDENTITY_INSERT is needed. A duplicate
                            // LINK_ID makes that insert throw, and the row is skipped.
                            strSql4 += " [LINK_ID] int PRIMARY KEY, ";
                            strSql4 += " [WX] int, ";
                            strSql4 += " [WY] int, ";
                            strSql4 += " [TO] int, ";
                            strSql4 += " [LO] int, ";
                            strSql4 += " [Z] float, ";
                            strSql4 += " [BW] int, ";
                            strSql4 += " [BH] int, ";
                            strSql4 += " [PSize] int ";
                            strSql4 += " ); ";
                            SqlCeCommand cmd = new SqlCeCommand(strSql4, conn1);
                            cmd.ExecuteNonQuery();

                            // SETTINGS_PL declares no foreign key to LINKS, so each row is
                            // inserted whether or not its LINK_ID was copied into LINKS.
                            _PlayerSettings_arr = _manager.GetPlayerSettings_All();
                            foreach (c_PlayerSettings _playerSettings in _PlayerSettings_arr)
                            {
                                AddNewPlayerSettings(_playerSettings, conn1);
                            }

                        }
                        catch (Exception _exp3)
                        {
                        }
                        finally
                        {
                            conn1.Close();
                        }

                        // --------------------------------------------------------
                        // Create Keywords table
                        // --------------------------------------------------------
                        conn1.Open();
                        try
                        {
                            string strSql1 = "";
                            // KEYWORDS starts empty, with ids from 1. The same DDL appears again
                            // in the upgrade branch for existing files that lack the table.
                            strSql1 += " CREATE TABLE KEYWORDS ";
                            strSql1 += " ( ";
                            strSql1 += " [keyword_id] int IDENTITY (1,1) PRIMARY KEY, ";
                            strSql1 += " [keyword_name] nvarchar(100), ";
                            strSql1 += " [keyword_group] int ";
                            strSql1 += " ); ";
                            SqlCeCommand cmd = new SqlCeCommand(strSql1, conn1);
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception _exp3)
                        {
                        }
                        finally { conn1.Close(); }

                        // --------------------------------------------------------
                        // Create Link_Keywords table
                        // --------------------------------------------------------
                        conn1.Open();
                        try
                        {
                            string strSql4 = "";
                            // LINK_KEYWORDS has no key or constraint, so the same link_id and
                            // keyword_id pair may be stored more than once.
                            strSql4 += " CREATE TABLE LINK_KEYWORDS ";
                            strSql4 += " ( ";
                            strSql4 += " [link_id] int, ";
                            strSql4 += " [keyword_id] int ";
                            strSql4 += " ); ";
                            SqlCeCommand cmd = new SqlCeCommand(strSql4, conn1);
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception _exp3)
                        {
                        }
                        finally { conn1.Close(); }

                        // --------------------------------------------------------
                        // Create Slide_Keywords table
                        // --------------------------------------------------------
                        conn1.Open();
                        try
                        {
                            string strSql4 = "";
                            // SLIDE_KEYWORDS has the same shape as LINK_KEYWORDS, pairing slide
                            // ids with keyword ids and with no key of its own.
                            strSql4 += " CREATE TABLE SLIDE_KEYWORDS ";
                            strSql4 += " ( ";
                            strSql4 += " [slide_id] int, ";
                            strSql4 += " [keyword_id] int ";
                            strSql4 += " ); ";
                            SqlCeCommand cmd = new SqlCeCommand(strSql4, conn1);
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception _exp3)
                        {
                        }
                        finally { conn1.Close(); }


                        // --------------------------------------------------------
                        // Create new entries for Settings
                        // --------------------------------------------------------
                        conn1.Open();
                        try
                        {
                            // The settings read here replace the default row inserted at the start
                            // of this branch. If reading or writing throws, the default row stays
                            // as it was.
                            UserSettings_Manager _usManager = new UserSettings_Manager();
                            c_UserSettings _usSetiings = _usManager.GetUserSettings();

                            SaveUserSettings(_usSetiings, conn1);
                        }
                        catch (Exception _expU3)
                        {
                        }
                        finally
                        {
                            conn1.Close();
                        }

                    }
                    catch (Exception _exp)
                    {
                    }
                    finally
                    {
                        // conn is normally closed already by this point. This closes it only when
                        // an exception came before its own Close, for instance while creating
                        // SETTINGS or ANALYTICS.
                        if (conn.State == System.Data.ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                    // Returning here keeps the upgrade steps below from running on the database
                    // that was just built.
                    return;
                }

                // --------------------------------------------------------
                // Updata database data.
                // --------------------------------------------------------
                connString = "Data Source='" + _sdf_file + "'; LCID=1033;  Password=DB_PASSWORD_PLACEHOLDER; Encrypt = TRUE;";

                // The upgrade branch opens the file with the same connection string. conn2 is
                // opened outside any inner try, so a failed Open goes to the outer catch and skips
                // every upgrade step, including the slide filing.
                SqlCeConnection conn2 = new SqlCeConnection(connString);
                conn2.Open();

                // --------------------------------------------------------
                // Update Old SDF file with expired and value fields
                // --------------------------------------------------------
                try
                {

                    // Adding a column that already exists throws, and the empty catch absorbs it.
                    // This lets the ALTER run on every Setup without first checking the schema.
                    string strSqlAlter = "";
                    strSqlAlter += " ALTER TABLE LINKS ";
                    strSqlAlter += " ADD ";
                    strSqlAlter += " [dateExipred] datetime; ";

                    SqlCeCommand _cmdAlter = new SqlCeCommand(strSqlAlter, conn2);
                    _cmdAlter.ExecuteNonQuery();
                }
                catch (Exception __exp)
                {
                }
                finally
                {
                    conn2.Close();
                }

                conn2.Open();
                // dateExipred and value each get their own ALTER and try, so a file that already
                // has one of the columns still receives the other.
                try
                {

                    string strSqlAlter = "";
                    strSqlAlter += " ALTER TABLE LINKS ";
                    strSqlAlter += " ADD ";
                    strSqlAlter += " [value] float; ";

                    SqlCeCommand _cmdAlter = new SqlCeCommand(strSqlAlter, conn2);
                    _cmdAlter.ExecuteNonQuery();
                }
                catch (Exception __exp)
                {
                }
                finally
                {
                    conn2.Close();
                }

                // --------------------------------------------------------
                // Create Keywords table
                // --------------------------------------------------------
                conn2.Open();
                // These CREATE TABLE statements match the ones in the create branch. On a file
                // that already has a table, the statement throws and the error is ignored.
                try
                {
                    string strSql1 = "";
                    strSql1 += " CREATE TABLE KEYWORDS ";
                    strSql1 += " ( ";
                    strSql1 += " [keyword_id] int IDENTITY (1,1) PRIMARY KEY, ";
                    strSql1 += " [keyword_name] nvarchar(100), ";
                    strSql1 += " [keyword_group] int ";
                    strSql1 += " ); ";
                    SqlCeCommand cmd = new SqlCeCommand(strSql1, conn2);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception _exp3)
                {
                }
                finally { conn2.Close(); }

                // --------------------------------------------------------
                // Create Link_Keywords table
                // --------------------------------------------------------
                conn2.Open();
                try
                {
                    string strSql4 = "";
                    strSql4 += " CREATE TABLE LINK_KEYWORDS ";
                    strSql4 += " ( ";
                    strSql4 += " [link_id] int, ";
                    strSql4 += " [keyword_id] int ";
                    strSql4 += " ); ";
                    SqlCeCommand cmd = new SqlCeCommand(strSql4, conn2);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception _exp3)
                {
                }
                finally { conn2.Close(); }

                // --------------------------------------------------------
                // Create Slide_Keywords table
                // --------------------------------------------------------
                conn2.Open();
                try
                {
                    string strSql4 = "";
                    strSql4 += " CREATE TABLE SLIDE_KEYWORDS ";
                    strSql4 += " ( ";
                    strSql4 += " [slide_id] int, ";
                    strSql4 += " [keyword_id] int ";
                    strSql4 += " ); ";
                    SqlCeCommand cmd = new SqlCeCommand(strSql4, conn2);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception _exp3)
                {
                }
                finally { conn2.Close(); }


                Slide_Management slideManager = new Slide_Management();

                // GetFiles lists only files directly inside slides and does not enter subfolders,
                // so slides filed by an earlier run stay where they are.
                string _folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\slides\\";
                DirectoryInfo _dir = new DirectoryInfo(_folder);
                // GetFiles throws if the slides folder is absent; it was created at the start of
                // Setup, and any throw here reaches the outer catch.
                FileInfo[] files = _dir.GetFiles();
                foreach (FileInfo _oldFile in files)
                {
                    try
                    {
                        // The folder name is the month, an underscore and then the year of the
                        // file's last write time, with no zero padding. A file whose LastWriteTime
                        // has Month 3 goes to "3_" plus its year, and one with Month 11 goes to
                        // "11_" plus its year.
                        string _newFolder = _folder + _oldFile.LastWriteTime.Month.ToString() + "_" + _oldFile.LastWriteTime.Year.ToString();
                        DirectoryInfo _newDir = new DirectoryInfo(_newFolder);
                        if (!_newDir.Exists) _newDir.Create();

                        // The file keeps its name when moved. If a file of that name already sits
                        // in the target folder, MoveTo throws, the empty catch skips it, and it
                        // stays in slides until a later run.
                        FileInfo _filInfo = new FileInfo(_folder + _oldFile.Name);
                        _filInfo.MoveTo(_newFolder + "\\" + _oldFile.Name);
                    }
                    catch { }
                }

            }
            catch (Exception _exp)
            {
            }
        }

        /// <summary>
        /// Inserts one link with an explicit id into LINKS over a connection the caller has already
        /// opened. IDENTITY_INSERT is switched on around the insert because id is an identity
        /// column. It returns 0 in every case and swallows any exception, so the caller cannot tell
        /// a stored row from a failed one.
        /// </summary>
        public static int AddNewLink(c_Link p_link, SqlCeConnection conn)
        {
            int _n = 0;
            try
            {
                // IDENTITY_INSERT ON must come before the insert; without it, an explicit value
                // for the identity column id is refused.
                SqlCeCommand _cmd1 = new SqlCeCommand("SET IDENTITY_INSERT LINKS ON", conn);
                _cmd1.ExecuteNonQuery();

                // -------------------------------------------------------------
                // Add a new link · Insert Link
                // -------------------------------------------------------------
                string strSql = "";
                strSql += " INSERT INTO LINKS ";
                strSql += " ( ";
                strSql += " [id], ";
                strSql += " [href], ";
                strSql += " [text], ";
                strSql += " [img], ";
                strSql += " [category], ";
                strSql += " [rank], ";
                strSql += " [dateCreated], ";
                strSql += " [dateSynced], ";
                strSql += " [profile], ";
                strSql += " [order], ";
                strSql += " [browser], ";
                strSql += " [archived], ";
                strSql += " [openPopup], ";
                strSql += " [dateExipred] ";
                strSql += " ) ";
                strSql += " VALUES ";
                strSql += " ( ";
                strSql += " @p_id, ";
                strSql += " @p_href, ";
                strSql += " @p_text, ";
                strSql += " @p_img, ";
                strSql += " @p_category, ";
                strSql += " @p_rank, ";
                strSql += " @p_dateCreated, ";
                strSql += " @p_dateSynced, ";
                strSql += " @p_profile_id, ";
                strSql += " @p_order, ";
                strSql += " @p_browser, ";
                strSql += " @p_archived, ";
                strSql += " @p_openPopup, ";
                strSql += " @p_dateExipred ";
                strSql += " ) ";
                SqlCeCommand _cmd = new SqlCeCommand(strSql, conn);

                // Parameters bind by name, so every @p_ name in the SQL text needs a matching Add,
                // or the command fails.
                _cmd.Parameters.Add("@p_id", System.Data.SqlDbType.Int).Value = p_link.o_id;
                _cmd.Parameters.Add("@p_href", System.Data.SqlDbType.NVarChar).Value = p_link.o_href;
                _cmd.Parameters.Add("@p_text", System.Data.SqlDbType.NVarChar).Value = p_link.o_text;
                _cmd.Parameters.Add("@p_img", System.Data.SqlDbType.NVarChar).Value = p_link.o_img;
                _cmd.Parameters.Add("@p_category", System.Data.SqlDbType.Int).Value = p_link.o_category;
                _cmd.Parameters.Add("@p_rank", System.Data.SqlDbType.Int).Value = p_link.o_rank;
                _cmd.Parameters.Add("@p_dateCreated", System.Data.SqlDbType.DateTime).Value = p_link.o_dateCreated;
                _cmd.Parameters.Add("@p_dateSynced", System.Data.SqlDbType.DateTime).Value = p_link.o_dateSynced;
                _cmd.Parameters.Add("@p_profile_id", System.Data.SqlDbType.Int).Value = p_link.o_profile_id;
                _cmd.Parameters.Add("@p_order", System.Data.SqlDbType.Int).Value = p_link.o_order;
                _cmd.Parameters.Add("@p_browser", System.Data.SqlDbType.NVarChar).Value = p_link.o_browser;
                _cmd.Parameters.Add("@p_archived", System.Data.SqlDbType.NVarChar).Value = p_link.o_archived;
                _cmd.Parameters.Add("@p_openPopup", System.Data.SqlDbType.NVarChar).Value = p_link.o_openPopup;
                // dateExipred is written, but the value column is not part of this insert, so
                // copied links leave value empty.
                _cmd.Parameters.Add("@p_dateExipred", System.Data.SqlDbType.DateTime).Value = p_link.o_dateExipred;
                _cmd.ExecuteNonQuery();

                // Turning IDENTITY_INSERT back off restores normal id generation for later inserts
                // into LINKS on this connection.
                SqlCeCommand _cmd2 = new SqlCeCommand("SET IDENTITY_INSERT LINKS OFF", conn);
                _cmd2.ExecuteNonQuery();
            }
            catch (Exception _exp) { }
            return _n;
        }

        /// <summary>
        /// Copies one category into CATS with its id kept, using the same IDENTITY_INSERT ON,
        /// insert, OFF sequence as AddNewLink. It returns 0 and swallows any error.
        /// </summary>
        public static int AddNewCategory(c_Category p_category, SqlCeConnection conn)
        {
            int _n = 0;
            try
            {

                SqlCeCommand _cmd1 = new SqlCeCommand("SET IDENTITY_INSERT CATS ON", conn);
                _cmd1.ExecuteNonQuery();

                string strSql = "";
                strSql += " INSERT INTO CATS ";
                strSql += " ( ";
                strSql += " [id], ";
                strSql += " [name], ";
                strSql += " [img], ";
                strSql += " [dateCreated], ";
                strSql += " [profile], ";
                strSql += " [order], ";
                strSql += " [rank] ";
                strSql += " ) ";
                strSql += " VALUES ";
                strSql += " ( ";
                strSql += " @p_id, ";
                strSql += " @p_name, ";
                strSql += " @p_img, ";
                strSql += " @p_dateCreated, ";
                strSql += " @p_profile, ";
                strSql += " @p_order, ";
                strSql += " @p_rank ";
                strSql += " ) ";
                SqlCeCommand _cmd = new SqlCeCommand(strSql, conn);

                _cmd.Parameters.Add("@p_id", System.Data.SqlDbType.Int).Value = p_category.o_id;
                _cmd.Parameters.Add("@p_name", System.Data.SqlDbType.NVarChar).Value = p_category.o_name;
                _cmd.Parameters.Add("@p_img", System.Data.SqlDbType.NVarChar).Value = p_category.o_img;
                _cmd.Parameters.Add("@p_dateCreated", System.Data.SqlDbType.DateTime).Value = p_category.o_dateCreated;
                // The column is named profile, while the source field is o_profile_id; the
                // parameter takes the column's name.
                _cmd.Parameters.Add("@p_profile", System.Data.SqlDbType.Int).Value = p_category.o_profile_id;
                _cmd.Parameters.Add("@p_order", System.Data.SqlDbType.Int).Value = p_category.o_order;
                _cmd.Parameters.Add("@p_rank", System.Data.SqlDbType.Int).Value = p_category.o_rank;
                _cmd.ExecuteNonQuery();

                SqlCeCommand _cmd2 = new SqlCeCommand("SET IDENTITY_INSERT CATS OFF", conn);
                _cmd2.ExecuteNonQuery();
            }
            catch (Exception _exp)
            { }
            return _n;
        }

        /// <summary>
        /// Copies one profile into PROFILES, with o_Profile_ID as the id. It uses the same sequence
        /// and return value as the other Add helpers.
        /// </summary>
        public static int AddNewProfile(c_Profile p_profile, SqlCeConnection conn)
        {
            int _n = 0;
            try
            {

                SqlCeCommand _cmd1 = new SqlCeCommand("SET IDENTITY_INSERT PROFILES ON", conn);
                _cmd1.ExecuteNonQuery();

                // -------------------------------------------------------------
                // Add a new PROFILE
                // -------------------------------------------------------------
                string strSql = "";
                strSql += " INSERT INTO PROFILES ";
                strSql += " ( ";
                strSql += " [id], ";
                strSql += " [name] ";
                strSql += " ) ";
                strSql += " VALUES ";
                strSql += " ( ";
                strSql += " @p_id, ";
                strSql += " @p_name ";
                strSql += " ) ";
                SqlCeCommand _cmd = new SqlCeCommand(strSql, conn);

                _cmd.Parameters.Add("@p_id", System.Data.SqlDbType.Int).Value = p_profile.o_Profile_ID;
                _cmd.Parameters.Add("@p_name", System.Data.SqlDbType.NVarChar).Value = p_profile.o_Profile_Name;
                _cmd.ExecuteNonQuery();

                SqlCeCommand _cmd2 = new SqlCeCommand("SET IDENTITY_INSERT PROFILES OFF", conn);
                _cmd2.ExecuteNonQuery();
            }
            catch (Exception _exp) { }
            return _n;
        }

        /// <summary>
        /// Copies one slide into SLIDES with its original id. It always returns 0.
        /// </summary>
        public static int AddNewSlide(c_Slide p_slide, SqlCeConnection conn)
        {
            int _n = 0;
            try
            {
                // IDENTITY_INSERT names a single table, so each helper switches it on for its own
                // table and off again afterwards.
                SqlCeCommand _cmd1 = new SqlCeCommand("SET IDENTITY_INSERT SLIDES ON", conn);
                _cmd1.ExecuteNonQuery();

                // -------------------------------------------------------------
                // Add a new slide · Insert Slide
                // -------------------------------------------------------------
                string strSql = "";
                strSql += " INSERT INTO SLIDES ";
                strSql += " ( ";
                strSql += " [id], ";
                strSql += " [href], ";
                strSql += " [text], ";
                strSql += " [img], ";
                strSql += " [page], ";
                strSql += " [rank], ";
                strSql += " [dateCreated], ";
                strSql += " [dateSynced], ";
                strSql += " [X], ";
                strSql += " [Y] ";
                strSql += " ) ";
                strSql += " VALUES ";
                strSql += " ( ";
                strSql += " @p_id, ";
                strSql += " @p_href, ";
                strSql += " @p_text, ";
                strSql += " @p_img, ";
                strSql += " @p_page, ";
                strSql += " @p_rank, ";
                strSql += " @p_dateCreated, ";
                strSql += " @p_dateSynced, ";
                strSql += " @p_X, ";
                strSql += " @p_Y ";
                strSql += " ) ";
                SqlCeCommand _cmd = new SqlCeCommand(strSql, conn);

                _cmd.Parameters.Add("@p_id", System.Data.SqlDbType.Int).Value = p_slide.o_id;
                _cmd.Parameters.Add("@p_href", System.Data.SqlDbType.NVarChar).Value = p_slide.o_href;
                _cmd.Parameters.Add("@p_text", System.Data.SqlDbType.NVarChar).Value = p_slide.o_text;
                _cmd.Parameters.Add("@p_img", System.Data.SqlDbType.NVarChar).Value = p_slide.o_img;
                _cmd.Parameters.Add("@p_page", System.Data.SqlDbType.NVarChar).Value = p_slide.o_page;
                _cmd.Parameters.Add("@p_rank", System.Data.SqlDbType.NVarChar).Value = p_slide.o_rank;
                _cmd.Parameters.Add("@p_dateCreated", System.Data.SqlDbType.DateTime).Value = p_slide.o_dateCreated;
                _cmd.Parameters.Add("@p_dateSynced", System.Data.SqlDbType.DateTime).Value = p_slide.o_dateSynced;
                _cmd.Parameters.Add("@p_X", System.Data.SqlDbType.Float).Value = p_slide.o_X;
                _cmd.Parameters.Add("@p_Y", System.Data.SqlDbType.Float).Value = p_slide.o_Y;
                _cmd.ExecuteNonQuery();

                SqlCeCommand _cmd2 = new SqlCeCommand("SET IDENTITY_INSERT SLIDES OFF", conn);
                _cmd2.ExecuteNonQuery();
            }
            catch (Exception _exp) { }
            return _n;
        }

        /// <summary>
        /// Copies one slide page into SLIDES_PAGE with its id kept, following the AddNewLink
        /// sequence. It returns 0 and swallows errors.
        /// </summary>
        public static int AddNewSlidePage(c_SlidePage p_slidePage, SqlCeConnection conn)
        {
            int _n = 0;
            try
            {
                SqlCeCommand _cmd1 = new SqlCeCommand("SET IDENTITY_INSERT SLIDES_PAGE ON", conn);
                _cmd1.ExecuteNonQuery();

                // -------------------------------------------------------------
                // Add a new slide page · Insert Slide Page
                // -------------------------------------------------------------
                string strSql = "";
                strSql += " INSERT INTO SLIDES_PAGE ";
                strSql += " ( ";
                strSql += " [id], ";
                strSql += " [href], ";
                strSql += " [pageGuid], ";
                strSql += " [pageID], ";
                strSql += " [dateCreated], ";
                strSql += " [dateSynced] ";
                strSql += " ) ";
                strSql += " VALUES ";
                strSql += " ( ";
                strSql += " @p_id, ";
                strSql += " @p_href, ";
                strSql += " @p_pageGuid, ";
                strSql += " @p_pageID, ";
                strSql += " @p_dateCreated, ";
                strSql += " @p_dateSynced ";
                strSql += " ) ";
                SqlCeCommand _cmd = new SqlCeCommand(strSql, conn);

                _cmd.Parameters.Add("@p_id", System.Data.SqlDbType.Int).Value = p_slidePage.o_id;
                _cmd.Parameters.Add("@p_href", System.Data.SqlDbType.NVarChar).Value = p_slidePage.o_href;
                _cmd.Parameters.Add("@p_pageGuid", System.Data.SqlDbType.NVarChar).Value = p_slidePage.o_pageGuid;
                _cmd.Parameters.Add("@p_pageID", System.Data.SqlDbType.Int).Value = p_slidePage.o_pageID;
                _cmd.Parameters.Add("@p_dateCreated", System.Data.SqlDbType.DateTime).Value = p_slidePage.o_dateCreated;
                _cmd.Parameters.Add("@p_dateSynced", System.Data.SqlDbType.DateTime).Value = p_slidePage.o_dateSynced;
                _cmd.ExecuteNonQuery();

                SqlCeCommand _cmd2 = new SqlCeCommand("SET IDENTITY_INSERT SLIDES_PAGE OFF", conn);
                _cmd2.ExecuteNonQuery();
            }
            catch (Exception _exp) { }
            return _n;
        }

        /// <summary>
        /// Inserts one player-settings row keyed by LINK_ID. No IDENTITY_INSERT is needed because
        /// the table has no identity column, and the method returns 0 in every case.
        /// </summary>
        public static int AddNewPlayerSettings(c_PlayerSettings p_playerSettings, SqlCeConnection conn)
        {
            int _n = 0;
            try
            {
                // -------------------------------------------------------------
                // Settings Player · Insert New
                // -------------------------------------------------------------
                string strSql = "";
                strSql += " INSERT INTO SETTINGS_PL ";
                strSql += " ( ";
                strSql += " [LINK_ID], ";
                strSql += " [WX], ";
                strSql += " [WY], ";
                strSql += " [TO], ";
                strSql += " [LO], ";
                strSql += " [Z], ";
                strSql += " [BW], ";
                strSql += " [BH], ";
                strSql += " [PSize] ";
                strSql += " ) ";
                strSql += " VALUES ";
                strSql += " ( ";
                strSql += " @p_LINK_ID, ";
                strSql += " @p_WX, ";
                strSql += " @p_WY, ";
                strSql += " @p_TO, ";
                strSql += " @p_LO, ";
                strSql += " @p_Z, ";
                strSql += " @p_BW, ";
                strSql += " @p_BH, ";
                strSql += " @p_PSize ";
                strSql += " ) ";
                SqlCeCommand _cmd = new SqlCeCommand(strSql, conn);

                // o_link_id is the primary key, so two settings objects with the same link id give
                // only one row; the second insert throws and is dropped by the catch.
                _cmd.Parameters.Add("@p_LINK_ID", System.Data.SqlDbType.Int).Value = p_playerSettings.o_link_id;
                _cmd.Parameters.Add("@p_WX", System.Data.SqlDbType.Int).Value = p_playerSettings.o_windowX;
                _cmd.Parameters.Add("@p_WY", System.Data.SqlDbType.Int).Value = p_playerSettings.o_windowY;
                _cmd.Parameters.Add("@p_TO", System.Data.SqlDbType.Int).Value = p_playerSettings.o_topOffset;
                _cmd.Parameters.Add("@p_LO", System.Data.SqlDbType.Int).Value = p_playerSettings.o_leftOffeset;
                _cmd.Parameters.Add("@p_Z", System.Data.SqlDbType.Float).Value = p_playerSettings.o_zoom;
                _cmd.Parameters.Add("@p_BW", System.Data.SqlDbType.Int).Value = p_playerSettings.o_browserWidth;
                _cmd.Parameters.Add("@p_BH", System.Data.SqlDbType.Int).Value = p_playerSettings.o_browserHeight;
                _cmd.Parameters.Add("@p_PSize", System.Data.SqlDbType.Int).Value = p_playerSettings.o_playerSize;
                _cmd.ExecuteNonQuery();
            }
            catch (Exception _exp) { }
            return _n;
        }


        /// <summary>
        /// Writes the given settings over SETTINGS. The UPDATE has no WHERE clause, so it changes
        /// every row; in the create branch that is the one default row inserted earlier. It returns
        /// true in every case, even when the update throws.
        /// </summary>
        public static bool SaveUserSettings(c_UserSettings p_userSettings, SqlCeConnection conn)
        {
            bool _bln = true;
            try
            {
                string strSql = "";
                strSql += " UPDATE SETTINGS ";
                strSql += " SET ";
                strSql += " [KeysCombination] = @p_KeysCombination, ";
                strSql += " [CategoriesLayout] = @p_CategoriesLayout, ";
                strSql += " [WindowPositionTopMost] = @P_WindowPositionTopMost, ";
                strSql += " [SyncEnabled] = @p_SyncEnabled, ";
                strSql += " [User_GUID] = @p_User_GUID, ";
                strSql += " [Order] = @p_Order, ";
                strSql += " [SubmitExceptions] = @p_SubmitExceptions, ";
                strSql += " [AutoStartUp] = @p_AutoStartUp, ";
                strSql += " [CurrentProfile] = @p_CurrentProfile, ";
                strSql += " [PlayBrowserVersion] = @p_PlayBrowserVersion, ";
                strSql += " [Browsers] = @p_Browsers, ";
                strSql += " [EnableAnalytics] = @p_EnableAnalytics ";

                SqlCeCommand _cmd = new SqlCeCommand(strSql, conn);

                // The SQL text spells this placeholder @P_WindowPositionTopMost with a capital P,
                // and this Add uses the same spelling.
                _cmd.Parameters.Add("@p_KeysCombination", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_KeysCombination;
                _cmd.Parameters.Add("@p_CategoriesLayout", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_CategoriesLayout;
                _cmd.Parameters.Add("@P_WindowPositionTopMost", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_WindowPositionTopMost;
                _cmd.Parameters.Add("@p_SyncEnabled", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_SyncEnabled;
                _cmd.Parameters.Add("@p_User_GUID", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_User_GUID;
                _cmd.Parameters.Add("@p_Order", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_Order;
                _cmd.Parameters.Add("@p_SubmitExceptions", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_SubmitExceptions;
                _cmd.Parameters.Add("@p_AutoStartUp", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_AutoStartUp;
                _cmd.Parameters.Add("@p_CurrentProfile", System.Data.SqlDbType.Int).Value = p_userSettings.o_CurrentProfile;
                _cmd.Parameters.Add("@p_PlayBrowserVersion", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_PlayBrowserVersion;
                _cmd.Parameters.Add("@p_EnableAnalytics", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_EnableAnalytics;

                // Browsers are joined as name=path pairs, each followed by a comma. For example, A
                // at p1 and B at p2 give "A=p1,B=p2,", and an empty list gives an empty string.
                // The loop needs o_browsers_arr to be non-null.
                string _BrowsersStr = "";
                foreach (c_Browser _bwr in p_userSettings.o_browsers_arr)
                {
                    _BrowsersStr += (_bwr.o_BrowserName + "=" + _bwr.o_BrowserPath + ",");
                }
                _cmd.Parameters.Add("@p_Browsers", System.Data.SqlDbType.NVarChar).Value = _BrowsersStr;

                // The Browsers parameter is added last, but binding is by name, so its place in
                // the collection does not matter.
                _cmd.ExecuteNonQuery();
            }
            catch (Exception _exp)
            { }
            return _bln;
        }
    }


}
