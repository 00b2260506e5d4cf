using System;
using System.Data;
using System.Data.SqlServerCe;

namespace PelroVel_Video
{
    /// <summary>
    /// Reads and writes per-link video player window settings as rows of the SETTINGS_PL table,
    /// one row per LINK_ID. The installer creates the table and moves the old SETTINGS_PL.xml
    /// into it.
    /// </summary>
    public class PlayerSettings_Manager
    {
        private string connString = "";

        public PlayerSettings_Manager()
        {
            // The same database and password as the data layer's managers.
            connString = "Data Source='" +
                    Environment.GetFolderPath(
                        Environment.SpecialFolder.Personal) +
                       "\\PelroVel\\data\\pelrovel.sdf'; LCID=1033;" +
                       "  Password=DB_PASSWORD_PLACEHOLDER; Encrypt = TRUE;";
        }

        /// <summary>
        /// Returns the c_PlayerSettings defaults for any column that is NULL, and for the whole
        /// object (link id 0) when no row matches the link. There is no catch here, so a database
        /// error throws to the caller.
        /// </summary>
        public c_PlayerSettings GetPlayerSettings(int link_id)
        {
            c_PlayerSettings o_playerSettings = new c_PlayerSettings();

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            SqlCeDataReader p_reader = null;
            try
            {
                myConnection.Open();

                SqlCeCommand cmd = new SqlCeCommand(" SELECT * FROM SETTINGS_PL WHERE [LINK_ID] = @p_LINK_ID ", myConnection);
                cmd.Parameters.Add("@p_LINK_ID", SqlDbType.Int).Value = link_id;
                p_reader = cmd.ExecuteReader();

                if (p_reader.Read())
                {
                    if (p_reader["LINK_ID"] != DBNull.Value)
                    { o_playerSettings.o_link_id = (int)p_reader["LINK_ID"]; }
                    if (p_reader["WX"] != DBNull.Value)
                    { o_playerSettings.o_windowX = (int)p_reader["WX"]; }
                    if (p_reader["WY"] != DBNull.Value)
                    { o_playerSettings.o_windowY = (int)p_reader["WY"]; }
                    if (p_reader["TO"] != DBNull.Value)
                    { o_playerSettings.o_topOffset = (int)p_reader["TO"]; }
                    if (p_reader["LO"] != DBNull.Value)
                    { o_playerSettings.o_leftOffeset = (int)p_reader["LO"]; }
                    if (p_reader["BW"] != DBNull.Value)
                    { o_playerSettings.o_browserWidth = (int)p_reader["BW"]; }
                    if (p_reader["BH"] != DBNull.Value)
                    { o_playerSettings.o_browserHeight = (int)p_reader["BH"]; }
                    if (p_reader["Z"] != DBNull.Value)
                    { o_playerSettings.o_zoom = (double)p_reader["Z"]; }
                    // The cast accepts any integer, including ones that match no PlayerSize
                    // member.
                    if (p_reader["PSize"] != DBNull.Value)
                    { o_playerSettings.o_playerSize = (PlayerSize)(int)p_reader["PSize"]; }
                }
            }
            finally
            {
                if (p_reader != null)
                    p_reader.Close();

                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }

            return o_playerSettings;
        }

        /// <summary>
        /// Only updates an existing row. When none matches, nothing changes and true is still
        /// returned, so a link needs AddNewPlayerSettings first. LINK_ID itself is never
        /// rewritten.
        /// </summary>
        public bool SavePlayerSettings(c_PlayerSettings p_userSettings)
        {
            bool b_RV = true;

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                myConnection.Open();

                string strSql = "";
                strSql += " UPDATE SETTINGS_PL SET ";
                strSql += " [WX] = @p_WX, [WY] = @p_WY, [TO] = @p_TO, [LO] = @p_LO, ";
                strSql += " [BW] = @p_BW, [BH] = @p_BH, [Z] = @p_Z, [PSize] = @p_PSize ";
                strSql += " WHERE [LINK_ID] = @p_LINK_ID ";
                SqlCeCommand cmd = new SqlCeCommand(strSql, myConnection);
                AddParameters(cmd, p_userSettings);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                b_RV = false;
                // Failures are logged and reported through the false return, not thrown.
                NS_PelroVel.ErrorWriter.WriteError("UserSettings_Manager:SavePlayerSettings", ex.Message,"");
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }

            return b_RV;
        }

        /// <summary>
        /// Inserts a new row for the link. A second row for the same LINK_ID is refused by the
        /// primary key. The return value is 0 whether or not the add succeeded, and any exception
        /// is dropped without logging.
        /// </summary>
        public int AddNewPlayerSettings(c_PlayerSettings p_playerSettings)
        {
            int i_RV = 0;

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                myConnection.Open();

                string strSql = "";
                strSql += " INSERT INTO SETTINGS_PL ";
                strSql += " ( [LINK_ID], [WX], [WY], [TO], [LO], [Z], [BW], [BH], [PSize] ) ";
                strSql += " VALUES ";
                strSql += " ( @p_LINK_ID, @p_WX, @p_WY, @p_TO, @p_LO, @p_Z, @p_BW, @p_BH, @p_PSize ) ";
                SqlCeCommand cmd = new SqlCeCommand(strSql, myConnection);
                AddParameters(cmd, p_playerSettings);
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }

            return i_RV;
        }

        private void AddParameters(SqlCeCommand p_cmd, c_PlayerSettings p_playerSettings)
        {
            p_cmd.Parameters.Add("@p_LINK_ID", SqlDbType.Int).Value = p_playerSettings.o_link_id;
            p_cmd.Parameters.Add("@p_WX", SqlDbType.Int).Value = p_playerSettings.o_windowX;
            p_cmd.Parameters.Add("@p_WY", SqlDbType.Int).Value = p_playerSettings.o_windowY;
            p_cmd.Parameters.Add("@p_TO", SqlDbType.Int).Value = p_playerSettings.o_topOffset;
            p_cmd.Parameters.Add("@p_LO", SqlDbType.Int).Value = p_playerSettings.o_leftOffeset;
            p_cmd.Parameters.Add("@p_Z", SqlDbType.Float).Value = p_playerSettings.o_zoom;
            p_cmd.Parameters.Add("@p_BW", SqlDbType.Int).Value = p_playerSettings.o_browserWidth;
            p_cmd.Parameters.Add("@p_BH", SqlDbType.Int).Value = p_playerSettings.o_browserHeight;
            p_cmd.Parameters.Add("@p_PSize", SqlDbType.Int).Value = (int)p_playerSettings.o_playerSize;
        }
    }
}
