using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;

namespace PelroVel_DAL
{
    /// <summary>
    /// The connection handling shared by Category_Manager, Profile_Management, Slide_Management
    /// and SlidePage_Management: a connection per call, opened and closed here, and exceptions
    /// logged through ErrorWriter under the caller's name and never rethrown.
    /// </summary>
    internal class Db_Manager
    {
        private string connString = "";

        public Db_Manager()
        {
            connString = "Data Source='" +
                    Environment.GetFolderPath(
                        Environment.SpecialFolder.Personal) +
                       "\\PelroVel\\data\\pelrovel.sdf'; LCID=1033;" +
                       "  Password=DB_PASSWORD_PLACEHOLDER; Encrypt = TRUE;";
        }

        /// <summary>
        /// Runs a query that changes data; p_params sets its parameters.
        /// With p_returnIdentity it returns the id of the inserted row, else (or on failure) 0.
        /// </summary>
        public int Execute(string p_method, string p_sql, Action<SqlCeCommand> p_params, bool p_returnIdentity = false)
        {
            int l_id = 0;

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                myConnection.Open();

                SqlCeCommand selectCMD = new SqlCeCommand(p_sql, myConnection);
                p_params(selectCMD);
                selectCMD.ExecuteNonQuery();

                if (p_returnIdentity)
                {
                    //// get last identity of inserted row
                    SqlCeCommand cmdLastID = new SqlCeCommand("SELECT @@IDENTITY AS Id", myConnection);

                    Object returnValue = cmdLastID.ExecuteScalar();

                    if (returnValue != null)
                        l_id = int.Parse(returnValue.ToString());
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError(p_method, e.Message, "");
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return l_id;
        }

        /// <summary>
        /// Reads the rows a query selects, each mapped by p_getData; p_params sets its parameters.
        /// </summary>
        public List<T> Get_List<T>(string p_method, string p_sql, Action<SqlCeCommand> p_params, Func<SqlCeDataReader, T> p_getData)
        {
            List<T> output = new List<T>();

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            SqlCeDataReader l_reader = null;
            try
            {
                myConnection.Open();

                SqlCeCommand cmd = new SqlCeCommand(p_sql, myConnection);
                p_params(cmd);
                l_reader = cmd.ExecuteReader();

                while (l_reader.Read())
                {
                    output.Add(p_getData(l_reader));
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError(p_method, e.Message, "");
            }
            finally
            {
                if (l_reader != null)
                    l_reader.Close();

                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return output;
        }

        /// <summary>
        /// The ORDER BY for a list order name; unknown names leave the rows as the engine returns them.
        /// </summary>
        public static string GetSorting(string p_order)
        {
            switch (p_order)
            {
                case "OldToNew":
                    return " ORDER BY [id] ASC ";
                case "NewToOld":
                    return " ORDER BY [id] DESC ";
                case "TopVisited":
                    return " ORDER BY [rank] DESC ";
                case "CustomOrder":
                    return " ORDER BY [order] ASC ";
                default:
                    return "";
            }
        }
    }
}
