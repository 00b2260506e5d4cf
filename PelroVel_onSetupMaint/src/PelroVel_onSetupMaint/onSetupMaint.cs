/*
 * Custom installer action that runs after the standard install work. Install calls five setup
 * steps in a fixed order and then reads the Internet Explorer version from the registry. For
 * versions whose string starts with 8, 9 or 1, it writes a browser emulation value for
 * PelroVel-Video.exe and stores that leading character in the SETTINGS table of the local SQL
 * Server Compact database. It ends with a best-effort web request that reports the install.
 * Uninstall reports too and then deletes the user's PelroVel data folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using Microsoft.Win32;

namespace PelroVel_onSetupMaint
{
    /// <summary>
    /// RunInstaller(true) lets setup tools find this class and run it as an installer.
    /// </summary>
    [RunInstaller(true)]
    public class onSetupMaint : System.Configuration.Install.Installer
    {
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            // The base call runs first, so the standard installer work is done before the custom
            // steps.
            base.Install(stateSaver);

            // Each step gets this installer so it can read its Context parameters.
            // Import_Bookmarks, the last one, can start the maintenance program, which keeps
            // running while the rest of Install continues.
            application_run_sequence.check_if_folders_exist.Setup(this);
            application_run_sequence.Setup_ErrorsSubmitting.Setup(this);
            application_run_sequence.Setup_RunOnStartup.Setup(this);
            application_run_sequence.Search_For_Available_Browsers.Setup(this);
            application_run_sequence.Import_Bookmarks.Setup(this);


            // fav link video settings *******************************################**********************
            //check if IE 
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer", true);
            // Versions 10 and up keep "9.1x..." in Version and the real one in svcVersion. Throws if
            // the key or both values are missing, which stops the install.
            string IEVersion = (rk.GetValue("svcVersion") ?? rk.GetValue("Version")).ToString();

            

            // An empty version string skips the emulation setup, since the switch needs a first
            // character.
            if (IEVersion != "")
            {
                bool setupPelroVelPlayback = false;
                string setupKeyValue = "";
                // Only the first character decides. "8…" and "9…" each get their own value, and
                // any version starting with "1", such as "11.0…", gets "10000". Every other
                // version skips the setup.
                switch (IEVersion[0])
                {
                    case '8':
                        setupKeyValue = "8888";
                        setupPelroVelPlayback = true;
                        break;
                    case '9':
                        setupKeyValue = "9999";
                        setupPelroVelPlayback = true;
                        break;
                    case '1':
                        setupKeyValue = "10000";
                        setupPelroVelPlayback = true;
                        break;
                }

                if (setupPelroVelPlayback)
                {

                    // update feature control value
                    try
                    {
                        // Sets the emulation mode only for PelroVel-Video.exe. A missing key gives
                        // null and the exception is ignored.
                        RegistryKey rk_feature_control = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", true);

                        rk_feature_control.SetValue("PelroVel-Video.exe", setupKeyValue, RegistryValueKind.DWord);
                    }
                    catch { }
                    try
                    {
                        // Writes the same value under Wow6432Node, the registry view that 32-bit
                        // programs read on 64-bit Windows; a missing key is ignored the same way.
                        RegistryKey rk_feature_control_2 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", true);

                        rk_feature_control_2.SetValue("PelroVel-Video.exe", setupKeyValue, RegistryValueKind.DWord);
                    }
                    catch { }

                    // Settings are read in full so the UPDATE below can rewrite every column with
                    // its current value and change only PlayBrowserVersion.
                    PelroVel_DAL.UserSettings_Manager userSettings_Manager = new PelroVel_DAL.UserSettings_Manager();
                    PelroVel_DAL.c_UserSettings userSettings = userSettings_Manager.GetUserSettings();
                    try
                    {
                        // Stores just the leading character, for example "1" for version 11.
                        userSettings.o_PlayBrowserVersion = IEVersion[0].ToString();
                        string fPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\pelrovel.sdf";
                        string connectionString = "Data Source='" + fPath + @"'; LCID=1033;  Password=DB_PASSWORD_PLACEHOLDER; Encrypt = TRUE;";
                        System.Data.SqlServerCe.SqlCeConnection connection = new System.Data.SqlServerCe.SqlCeConnection(connectionString);
                        try
                        {
                            connection.Open();
                            string queryString = "";

                            // There is no WHERE clause, so every row of SETTINGS gets these
                            // values.
                            queryString += " UPDATE SETTINGS ";
                            queryString += " SET ";
                            queryString += " [KeysCombination] = @p_KeysCombination, ";
                            queryString += " [CategoriesLayout] = @p_CategoriesLayout, ";
                            queryString += " [WindowPositionTopMost] = @P_WindowPositionTopMost, ";
                            queryString += " [SyncEnabled] = @p_SyncEnabled, ";
                            queryString += " [User_GUID] = @p_User_GUID, ";
                            queryString += " [Order] = @p_Order, ";
                            queryString += " [SubmitExceptions] = @p_SubmitExceptions, ";
                            queryString += " [AutoStartUp] = @p_AutoStartUp, ";
                            queryString += " [CurrentProfile] = @p_CurrentProfile, ";
                            queryString += " [PlayBrowserVersion] = @p_PlayBrowserVersion, ";
                            queryString += " [Browsers] = @p_Browsers, ";
                            queryString += " [EnableAnalytics] = @p_EnableAnalytics ";

                            System.Data.SqlServerCe.SqlCeCommand command = new System.Data.SqlServerCe.SqlCeCommand(queryString, connection);
                            command.Parameters.Add("@p_KeysCombination", System.Data.SqlDbType.NVarChar).Value = userSettings.o_KeysCombination;
                            command.Parameters.Add("@p_CategoriesLayout", System.Data.SqlDbType.NVarChar).Value = userSettings.o_CategoriesLayout;
                            command.Parameters.Add("@P_WindowPositionTopMost", System.Data.SqlDbType.NVarChar).Value = userSettings.o_WindowPositionTopMost;
                            command.Parameters.Add("@p_SyncEnabled", System.Data.SqlDbType.NVarChar).Value = userSettings.o_SyncEnabled;
                            command.Parameters.Add("@p_User_GUID", System.Data.SqlDbType.NVarChar).Value = userSettings.o_User_GUID;
                            command.Parameters.Add("@p_Order", System.Data.SqlDbType.NVarChar).Value = userSettings.o_Order;
                            command.Parameters.Add("@p_SubmitExceptions", System.Data.SqlDbType.NVarChar).Value = userSettings.o_SubmitExceptions;
                            command.Parameters.Add("@p_AutoStartUp", System.Data.SqlDbType.NVarChar).Value = userSettings.o_AutoStartUp;
                            command.Parameters.Add("@p_CurrentProfile", System.Data.SqlDbType.Int).Value = userSettings.o_CurrentProfile;
                            command.Parameters.Add("@p_PlayBrowserVersion", System.Data.SqlDbType.NVarChar).Value = userSettings.o_PlayBrowserVersion;
                            command.Parameters.Add("@p_EnableAnalytics", System.Data.SqlDbType.NVarChar).Value = userSettings.o_EnableAnalytics;

                            // Browsers are flattened into "name=path," pairs with a trailing
                            // comma; two browsers give "A=a.exe,B=b.exe,".
                            string strBrowsers = "";
                            foreach (PelroVel_DAL.c_Browser browser in userSettings.o_browsers_arr)
                            {
                                strBrowsers = strBrowsers + browser.o_BrowserName + "=" + browser.o_BrowserPath + ",";
                            }
                            command.Parameters.Add("@p_Browsers", System.Data.SqlDbType.NVarChar).Value = strBrowsers;


                            command.ExecuteNonQuery();
                        }
                        finally
                        {
                            // Closing in finally releases the database file even when the UPDATE
                            // throws; the outer catch then logs the error without failing the
                            // install.
                            connection.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        PelroVel_DAL.ErrorWriter.WriteError("onSetupMaint:Install", ex.Message, "");
                    }
                }
            }


            try
            {
                // Reports the install on a best-effort basis: the response is not used, and any
                // error, including no network, is ignored so the install still finishes.
                string uri = "http://installs.example/Acct/Interface/InsUnins.aspx?ActionType=INSTALL";
                System.Net.WebRequest req = System.Net.WebRequest.CreateDefault(new Uri(uri));
                System.Net.WebResponse resp = req.GetResponse();
            }
            catch { }
        }
        public override void Commit(System.Collections.IDictionary savedState)
        {
            base.Commit(savedState);
        }
        /// <summary>
        /// Deletes the whole PelroVel folder in Documents, with profiles, settings and database. The
        /// report is best effort, as on install, so a failed request does not keep the folder.
        /// </summary>
        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            base.Uninstall(savedState);

            try
            {
                // Sent before the data folder is deleted, and its errors are swallowed so the
                // deletion below always runs.
                string uri = "http://installs.example/Acct/Interface/InsUnins.aspx?ActionType=UNINSTALL";
                System.Net.WebRequest req = System.Net.WebRequest.CreateDefault(new Uri(uri));
                System.Net.WebResponse resp = req.GetResponse();
            }
            catch { }

            try
            {
                string getPelroVelData = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel";
                DirectoryInfo dirInfo = new DirectoryInfo(getPelroVelData);
                // Only an existing folder is deleted, and true removes all files and subfolders
                // with it; an error such as a locked file is swallowed and can leave the folder
                // partly deleted.
                if (dirInfo.Exists)
                    dirInfo.Delete(true);

            }
            catch { }
        }



    }
}
