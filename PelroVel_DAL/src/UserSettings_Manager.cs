/*
 * Reads and writes the settings row of the SETTINGS table in the database file under the user's
 * Personal folder. The constructor builds the connection string once. GetUserSettings opens a
 * connection, maps each row through Get_Data and returns a c_UserSettings. SaveUserSettings writes
 * the columns back with one UPDATE. Each call opens and closes its own connection, and errors go
 * to ErrorWriter instead of being thrown, so a failed read returns defaults and a failed save
 * returns false.
 */
using System;

using System.Data.SqlClient;
using System.Data;
using System.Windows;

namespace PelroVel_DAL
{
    public class UserSettings_Manager
    {
        private string connString = "";


        public UserSettings_Manager()
        {
            // The data file is the Personal folder joined with PelroVel\data\pelrovel.sdf.
            // Removing that file makes Open throw, which is how the settings test makes a save
            // fail.
            connString = "Data Source='" + Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\pelrovel.sdf'; LCID=1033;  Password=DB_PASSWORD_PLACEHOLDER; Encrypt = TRUE;";
        }

        /// <summary>
        /// Maps the reader's current row, so it must be called only after Read has returned true.
        /// Every column is tested for DBNull first, and a null column keeps the default that
        /// c_UserSettings gives it. Only CurrentProfile is cast to int; all other columns must hold
        /// strings.
        /// </summary>
        private c_UserSettings Get_Data(System.Data.SqlServerCe.SqlCeDataReader reader)
        {
            c_UserSettings p_userSetting = new c_UserSettings();


            // Set "KeysCombination" field
            if (reader["KeysCombination"] != System.DBNull.Value)
                p_userSetting.o_KeysCombination = (string)reader["KeysCombination"];

            // Set "CategoriesLayout" field
            if (reader["CategoriesLayout"] != System.DBNull.Value)
                p_userSetting.o_CategoriesLayout = (string)reader["CategoriesLayout"];

            // Set "WindowPositionTopMost" field
            if (reader["WindowPositionTopMost"] != System.DBNull.Value)
                p_userSetting.o_WindowPositionTopMost = (string)reader["WindowPositionTopMost"];

            // Set "SyncEnabled" field
            if (reader["SyncEnabled"] != System.DBNull.Value)
                p_userSetting.o_SyncEnabled = (string)reader["SyncEnabled"];

            // Set "User_GUID" field
            if (reader["User_GUID"] != System.DBNull.Value)
                p_userSetting.o_User_GUID = (string)reader["User_GUID"];

            // Set "Order" field
            if (reader["Order"] != System.DBNull.Value)
                p_userSetting.o_Order = (string)reader["Order"];
            
            // Set "SubmitExceptions" field
            if (reader["SubmitExceptions"] != System.DBNull.Value)
                p_userSetting.o_SubmitExceptions = (string)reader["SubmitExceptions"];

            // Set "AutoStartUp" field
            if (reader["AutoStartUp"] != System.DBNull.Value)
                p_userSetting.o_AutoStartUp = (string)reader["AutoStartUp"];
            
            // Set "CurrentProfile" field
            if (reader["CurrentProfile"] != System.DBNull.Value)
                p_userSetting.o_CurrentProfile = (int)reader["CurrentProfile"];            

            // Set "PlayBrowserVersion" field
            if (reader["PlayBrowserVersion"] != System.DBNull.Value)
                p_userSetting.o_PlayBrowserVersion = (string)reader["PlayBrowserVersion"];

            // Decode "Browsers" field (name=path pairs separated by commas)
            if (reader["Browsers"] != System.DBNull.Value)
            {
                // "IE=C:\ie.exe,Bad" splits on commas into two parts. The first splits on '=' into
                // a name and a path and becomes one c_Browser. "Bad" has no '=' and is skipped
                // because its array length is 1. A path that itself holds '=' keeps only the text
                // before that second '='. SaveUserSettings does not write Browsers, so this column
                // is only read here.
                string browsers_string = (string)reader["Browsers"];
                string[] arr_temp, arr_temp_deep;
                arr_temp = browsers_string.Split(',');

                foreach (string str in arr_temp)
                {
                    arr_temp_deep = str.Split('=');
                    try
                    {
                        if (arr_temp_deep.Length > 1)
                        {
                            c_Browser browser = new c_Browser();
                            browser.o_BrowserName = arr_temp_deep[0];
                            browser.o_BrowserPath = arr_temp_deep[1];
                            p_userSetting.o_browsers_arr.Add(browser);
                        }
                    }
                    catch (Exception)
                    { }
                }
            }


            // Set "EnableAnalytics" field
            if (reader["EnableAnalytics"] != System.DBNull.Value)
                p_userSetting.o_EnableAnalytics = (string)reader["EnableAnalytics"];
            

            return p_userSetting;
        }

        /// <summary>
        /// Starts from a default object, so an empty table or a failed open returns defaults rather
        /// than null. If there are several rows, each one replaces the one before, and the last row
        /// read wins.
        /// </summary>
        public c_UserSettings GetUserSettings()
        {
            c_UserSettings p_userSetting = new c_UserSettings();

            System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString);
            System.Data.SqlServerCe.SqlCeDataReader reader = null;

            try
            {                
                conn.Open();
                string sql_select = "";

                sql_select += " SELECT * FROM SETTINGS ";

                System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(sql_select, conn);
                                
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    p_userSetting = (Get_Data(reader));
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("UserSettings_Management:GetUserSettings", ex.Message, "");
            }
            finally
            {
                // The reader is still null if Open or ExecuteReader threw, which is why it is
                // checked before it is closed.
                if (reader != null)
                    reader.Close();

                if (conn.State == ConnectionState.Open)
                    conn.Close();

            }

            return p_userSetting;
        }

        /// <summary>
        /// Returns false only when an exception is caught. The row count from ExecuteNonQuery is
        /// not checked, so an UPDATE that matches no rows still reports true.
        /// </summary>
        public bool SaveUserSettings(c_UserSettings p_userSettings)
        {
            bool result = true;
            System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connString);

            try
            {
                conn.Open();

                string sql_update = "";
                sql_update += " UPDATE SETTINGS ";
                sql_update += " SET ";
                sql_update += " [KeysCombination] = @p_KeysCombination, ";
                sql_update += " [CategoriesLayout] = @p_CategoriesLayout, ";
                sql_update += " [WindowPositionTopMost] = @P_WindowPositionTopMost, ";
                sql_update += " [SyncEnabled] = @p_SyncEnabled, ";
                sql_update += " [User_GUID] = @p_User_GUID, ";
                sql_update += " [Order] = @p_Order, ";
                sql_update += " [SubmitExceptions] = @p_SubmitExceptions, ";
                sql_update += " [AutoStartUp] = @p_AutoStartUp, ";
                sql_update += " [CurrentProfile] = @p_CurrentProfile, ";
                sql_update += " [PlayBrowserVersion] = @p_PlayBrowserVersion, ";
                // The UPDATE has no WHERE clause, so every row of SETTINGS gets these values. This
                // fits the single-row table that GetUserSettings reads.
                sql_update += " [EnableAnalytics] = @p_EnableAnalytics ";


                System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(sql_update, conn);


                // Parameters are bound by name, so each name here must match its placeholder in
                // sql_update, including the capital P of @P_WindowPositionTopMost.
                cmd.Parameters.Add("@p_KeysCombination", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_KeysCombination;
                cmd.Parameters.Add("@p_CategoriesLayout", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_CategoriesLayout;
                cmd.Parameters.Add("@P_WindowPositionTopMost", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_WindowPositionTopMost;
                cmd.Parameters.Add("@p_SyncEnabled", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_SyncEnabled;
                cmd.Parameters.Add("@p_User_GUID", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_User_GUID;
                cmd.Parameters.Add("@p_Order", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_Order;
                cmd.Parameters.Add("@p_SubmitExceptions", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_SubmitExceptions;
                cmd.Parameters.Add("@p_AutoStartUp", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_AutoStartUp;
                // CurrentProfile is the one integer column; it is bound as Int to match the int
                // cast in Get_Data.
                cmd.Parameters.Add("@p_CurrentProfile", System.Data.SqlDbType.Int).Value = p_userSettings.o_CurrentProfile;
                cmd.Parameters.Add("@p_PlayBrowserVersion", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_PlayBrowserVersion;
                cmd.Parameters.Add("@p_EnableAnalytics", System.Data.SqlDbType.NVarChar).Value = p_userSettings.o_EnableAnalytics;


                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Profile_Manangement:UpdateProfile", ex.Message, "");
                // Callers learn of a failed save only through this false, for example when the
                // database file is missing.
                result = false;
            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                    conn.Close();
            }
            return result;
        }
    }
}
