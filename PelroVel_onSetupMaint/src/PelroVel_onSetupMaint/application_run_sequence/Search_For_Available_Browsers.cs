/*
 * At setup, finds which of five browsers can be started, records them in the user settings, and
 * writes those settings to a local database. Each Find_ method tries to start its browser and
 * kills the process at once; a browser counts as present only if both calls succeed. Chrome, IE,
 * Firefox and Safari are recorded by executable name, Opera by the full path of an opera.exe found
 * under Program Files. The found list replaces the browsers in the settings loaded through
 * UserSettings_Manager, those settings are saved through it, and then every settings field is
 * written again with one SQL UPDATE on an encrypted SQL Server Compact file.
 */
using System;
using System.Collections.Generic;
using PelroVel_DAL;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Configuration.Install;

namespace PelroVel_onSetupMaint.application_run_sequence
{
    public class Search_For_Available_Browsers
    {
         public Search_For_Available_Browsers()
		{	
		}

         /// <summary>
         /// Entry point called with the running installer; all work happens in SetupBrowsers.
         /// </summary>
         public static void Setup(Installer p_installer)
         {
             SetupBrowsers(p_installer);
         }

         private static void SetupBrowsers(Installer p_installer)
         {
            // Every probe runs before the settings are read, and each really opens a browser
            // window for a moment.
            string app_chrome = Find_Chrome();
            string app_ie = Find_IE();
            string app_ff = Find_Firefox();
            string app_safari = Find_Safari();
            string app_opera = Find_Opera();

            UserSettings_Manager _userSettings_Manager = new UserSettings_Manager();

            c_UserSettings _userSettings = _userSettings_Manager.GetUserSettings();

            List<c_Browser> _sm_browsers = new List<c_Browser>();
            if (app_chrome != "")
            {
                c_Browser _sm_browser = new c_Browser();
                _sm_browser.o_BrowserName = "chrome";
                _sm_browser.o_BrowserPath = app_chrome;
                _sm_browsers.Add(_sm_browser);
            }
            if (app_ie != "")
            {
                c_Browser _sm_browser = new c_Browser();
                _sm_browser.o_BrowserName = "iexplore";
                _sm_browser.o_BrowserPath = app_ie;
                _sm_browsers.Add(_sm_browser);
            }
            if (app_ff != "")
            {
                c_Browser _sm_browser = new c_Browser();
                _sm_browser.o_BrowserName = "firefox";
                _sm_browser.o_BrowserPath = app_ff;
                _sm_browsers.Add(_sm_browser);
            }
            if (app_safari != "")
            {
                c_Browser _sm_browser = new c_Browser();
                _sm_browser.o_BrowserName = "safari";
                _sm_browser.o_BrowserPath = app_safari;
                _sm_browsers.Add(_sm_browser);
            }
            if (app_opera != "")
            {
                c_Browser _sm_browser = new c_Browser();
                _sm_browser.o_BrowserName = "opera";
                _sm_browser.o_BrowserPath = app_opera;
                _sm_browsers.Add(_sm_browser);
            }

            // Replaces the whole stored list, so a browser that was recorded before but is not
            // found now is dropped.
            _userSettings.o_browsers_arr = _sm_browsers;
            _userSettings_Manager.SaveUserSettings(_userSettings);

            string db_path = "\\PelroVel\\data\\pelrovel.sdf";
            string db_full_path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            db_full_path = db_full_path + db_path;
            // The database file lives under the user's Documents folder at PelroVel\data. LCID
            // 1033 and Encrypt must match how the file was created, or Open fails.
            string connectionString = @"Data Source='" + db_full_path + @"'; LCID=1033;  Password=DB_PASSWORD_PLACEHOLDER; Encrypt = TRUE;";
            SqlCeConnection _conn = new SqlCeConnection(connectionString);
            try
            {
                _conn.Open();

                string _upd_cmd = "";

                // The UPDATE has no WHERE clause, so every row in SETTINGS gets these values.
                _upd_cmd += " UPDATE SETTINGS ";
                _upd_cmd += " SET ";
                _upd_cmd += " [KeysCombination] = @p_KeysCombination, ";
                _upd_cmd += " [CategoriesLayout] = @p_CategoriesLayout, ";
                _upd_cmd += " [WindowPositionTopMost] = @P_WindowPositionTopMost, ";
                _upd_cmd += " [SyncEnabled] = @p_SyncEnabled, ";
                _upd_cmd += " [User_GUID] = @p_User_GUID, ";
                _upd_cmd += " [Order] = @p_Order, ";
                _upd_cmd += " [SubmitExceptions] = @p_SubmitExceptions, ";
                _upd_cmd += " [AutoStartUp] = @p_AutoStartUp, ";
                _upd_cmd += " [CurrentProfile] = @p_CurrentProfile, ";
                _upd_cmd += " [PlayBrowserVersion] = @p_PlayBrowserVersion, ";
                _upd_cmd += " [Browsers] = @p_Browsers, ";
                _upd_cmd += " [EnableAnalytics] = @p_EnableAnalytics ";

                SqlCeCommand _cmd = new SqlCeCommand(_upd_cmd, _conn);
                _cmd.Parameters.Add("@p_KeysCombination", System.Data.SqlDbType.NVarChar).Value = _userSettings.o_KeysCombination;
                _cmd.Parameters.Add("@p_CategoriesLayout", System.Data.SqlDbType.NVarChar).Value = _userSettings.o_CategoriesLayout;
                _cmd.Parameters.Add("@P_WindowPositionTopMost", System.Data.SqlDbType.NVarChar).Value = _userSettings.o_WindowPositionTopMost;
                _cmd.Parameters.Add("@p_SyncEnabled", System.Data.SqlDbType.NVarChar).Value = _userSettings.o_SyncEnabled;
                _cmd.Parameters.Add("@p_User_GUID", System.Data.SqlDbType.NVarChar).Value = _userSettings.o_User_GUID;
                _cmd.Parameters.Add("@p_Order", System.Data.SqlDbType.NVarChar).Value = _userSettings.o_Order;
                _cmd.Parameters.Add("@p_SubmitExceptions", System.Data.SqlDbType.NVarChar).Value = _userSettings.o_SubmitExceptions;
                _cmd.Parameters.Add("@p_AutoStartUp", System.Data.SqlDbType.NVarChar).Value = _userSettings.o_AutoStartUp;
                _cmd.Parameters.Add("@p_CurrentProfile", System.Data.SqlDbType.Int).Value = _userSettings.o_CurrentProfile;
                _cmd.Parameters.Add("@p_PlayBrowserVersion", System.Data.SqlDbType.NVarChar).Value = _userSettings.o_PlayBrowserVersion;
                _cmd.Parameters.Add("@p_EnableAnalytics", System.Data.SqlDbType.NVarChar).Value = _userSettings.o_EnableAnalytics;

                // Browsers are stored as one string of name=path pairs, each ending in a comma.
                // Example: Chrome and Firefox found gives "chrome=chrome,firefox=firefox,".
                string _browsers = "";
                foreach (c_Browser _browser in _userSettings.o_browsers_arr)
                {
                    _browsers = _browsers + _browser.o_BrowserName + "=" + _browser.o_BrowserPath + ",";
                }

                _cmd.Parameters.Add("@p_Browsers", System.Data.SqlDbType.NVarChar).Value = _browsers;

                // Nothing here catches exceptions, so a failed Open or UPDATE reaches the
                // installer; the finally still closes the connection.
                _cmd.ExecuteNonQuery();
            }
            finally
            {
                _conn.Close();
            }
         }
        
        private static string Find_Chrome()
        {
            string _res = "";
            try
            {
                // A bare name is resolved by the shell; if no program answers, Start throws and
                // the browser counts as absent. When the shell hands the URL to an already running
                // process, Start returns null, Kill then throws, and the browser also counts as
                // absent.
                Process p = Process.Start("chrome", "http://launch-test.example");
                p.Kill();
                _res = "chrome";
            }
            catch (Exception _exception)
            {
            }

            return _res; 
        }

        private static string Find_IE()
        {
            string _res = "";
            try
            {
                Process p = Process.Start("iexplore", "http://launch-test.example");
                p.Kill();
                _res = "iexplore";
            }
            catch (Exception _exception)
            {
            }

            return _res;
        }

        private static string Find_Firefox()
        {
            string _res = "";
            try
            {
                Process p = Process.Start("firefox", "http://launch-test.example");
                p.Kill();
                _res = "firefox";
            }
            catch (Exception _exception)
            {
            }

            return _res;
        }

        private static string Find_Safari()
        {
            string _res = "";
            try
            {
                Process p = Process.Start("safari", "http://launch-test.example");
                p.Kill();
                _res = "safari";
            }
            catch (Exception _exception)
            {
            }

            return _res;
        }
        private static string Find_Opera()
        {
            bool _res = false;
            string _res_path = "";
            try
            {
                // Recursive search of Program Files\Opera; the first match is used, and GetFiles
                // does not promise any order among several copies.
                string current_location = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Opera";
                System.IO.DirectoryInfo current_location_info = new System.IO.DirectoryInfo(current_location);
                if (current_location_info.Exists)
                {
                    string[] _filePaths = System.IO.Directory.GetFiles(current_location, "opera.exe", System.IO.SearchOption.AllDirectories);
                    if (_filePaths.Length > 0)
                    {
                        Process p = Process.Start(_filePaths[0], "http://launch-test.example");
                        p.Kill();
                        _res_path = _filePaths[0];
                        _res = true;
                    }
                }
            }
            catch (Exception _exception)
            {
            }

            // Falls back to the 32-bit Program Files folder only if the first search found nothing
            // or threw. In a 32-bit process both special folders can resolve to the same place.
            if (!_res)
            {
                try
                {
                    string current_location_x86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\Opera";
                    System.IO.DirectoryInfo current_location_x86_info = new System.IO.DirectoryInfo(current_location_x86);
                    if (current_location_x86_info.Exists)
                    {
                        string[] _filePaths = System.IO.Directory.GetFiles(current_location_x86, "opera.exe", System.IO.SearchOption.AllDirectories);
                        if (_filePaths.Length > 0)
                        {
                            Process p = Process.Start(_filePaths[0], "http://launch-test.example");
                            p.Kill();
                            _res_path = _filePaths[0];
                            _res = true;
                        }
                    }
                }
                catch (Exception _exception)
                {
                }
            }

            // The result is the full path of opera.exe, or "" when neither folder gave a startable
            // copy.
            string _res_value = "";
            if (_res)
            {
                _res_value = _res_path;
            }

            return _res_value;
        }
    }
}
