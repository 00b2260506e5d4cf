/*
 * Reads and writes keyword data in an encrypted SQL Server Compact file: the KEYWORDS table, plus
 * LINK_KEYWORDS and SLIDE_KEYWORDS, which pair a keyword_id with a link_id or slide_id. Each
 * public operation opens its own connection from connString, runs one or a few parameterised
 * statements, and closes the connection in finally, so calls share no connection state. The list
 * methods use the three Get_Data_ helpers to turn the current reader row into an object.
 * AddNewSlideKeyword, RemoveSlideKeyword and incViewNum discard caught exceptions; the other
 * methods log them through ErrorWriter.WriteError and return their default or partial result.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;

namespace PelroVel_DAL
{
    public class Keyword_Management
    {
        /// <summary>
        /// Set only by the constructor and read by every data method. Each call builds a fresh
        /// SqlCeConnection from it, so one instance can serve many calls.
        /// </summary>
        string connString = "";

        public Keyword_Management()
        {
            // Built once per instance from the user's Personal (Documents) folder. The database
            // file must already exist under PelroVel\data, because nothing here creates it. With
            // Encrypt set, the password must match the one the file was created with, or Open
            // throws.
            connString = @"Data Source='" + System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\pelrovel.sdf'; LCID=1033;  Password=DB_PASSWORD_PLACEHOLDER; Encrypt = TRUE;";
        }

        /// <summary>
        /// Maps the current row of a LINK_KEYWORDS query joined with KEYWORDS onto a c_LinkKeyword.
        /// A column is copied only when it is not DBNull, so a NULL leaves the object's default in
        /// place. The reader must contain all four column names, because the indexer throws for a
        /// missing one, and the int casts need int columns. Such exceptions end up in the calling
        /// method's catch.
        /// </summary>
        public c_LinkKeyword Get_Data_UserLinks(SqlCeDataReader reader)
        {
            c_LinkKeyword c_rec = new c_LinkKeyword();

            if (reader["link_id"] != DBNull.Value)
            {
                c_rec.link_id = (int)reader["link_id"];
            }

            if (reader["keyword_id"] != DBNull.Value)
            {
                c_rec.keyword_id = (int)reader["keyword_id"];
            }

            if (reader["keyword_name"] != DBNull.Value)
            {
                c_rec.keyword_name = (string)reader["keyword_name"];
            }

            if (reader["keyword_group"] != DBNull.Value)
            {
                c_rec.keyword_group = (int)reader["keyword_group"];
            }
            return c_rec;
        }

        /// <summary>
        /// Same mapping as Get_Data_UserLinks, with slide_id in place of link_id. getSlideKeywords
        /// reads rows through it.
        /// </summary>
        public c_SlideKeyword Get_Data_UserSlides(SqlCeDataReader reader)
        {
            c_SlideKeyword c_rec = new c_SlideKeyword();

            if (reader["slide_id"] != DBNull.Value)
            {
                c_rec.slide_id = (int)reader["slide_id"];
            }

            if (reader["keyword_id"] != DBNull.Value)
            {
                c_rec.keyword_id = (int)reader["keyword_id"];
            }

            if (reader["keyword_name"] != DBNull.Value)
            {
                c_rec.keyword_name = (string)reader["keyword_name"];
            }

            if (reader["keyword_group"] != DBNull.Value)
            {
                c_rec.keyword_group = (int)reader["keyword_group"];
            }
            return c_rec;
        }

        /// <summary>
        /// Maps a plain KEYWORDS row, as read by the top and search queries, into a c_Keyword. NULL
        /// columns keep the object's defaults.
        /// </summary>
        public c_Keyword Get_Data_Keywords(SqlCeDataReader reader)
        {
            c_Keyword c_rec = new c_Keyword();

            if (reader["keyword_id"] != DBNull.Value)
            {
                c_rec.keyword_id = (int)reader["keyword_id"];
            }

            if (reader["keyword_name"] != DBNull.Value)
            {
                c_rec.keyword_name = (string)reader["keyword_name"];
            }

            if (reader["keyword_group"] != DBNull.Value)
            {
                c_rec.keyword_group = (int)reader["keyword_group"];
            }
            return c_rec;
        }

        /// <summary>
        /// Add new Keyword
        /// </summary>
        public int AddNewKeyword(c_Keyword p_keyword)
        {
            // Stays 0 when an exception is caught before an id is read; the failure then shows
            // only in the log.
            int exId = 0;

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                try
                {
                    conns.Open();

                    //check if keyword exists
                    String row_exists = " SELECT keyword_id FROM KEYWORDS WHERE keyword_name = @p_keyword_name ";
                    SqlCeCommand cmd_ex = new SqlCeCommand(row_exists, conns);
                    cmd_ex.Parameters.Add("@p_keyword_name", SqlDbType.NVarChar).Value = p_keyword.keyword_name;
                    // An exact-name lookup runs before the insert, so this method never adds a
                    // second row for a name it finds. Example: if "travel" is stored with
                    // keyword_id 12, ExecuteScalar returns 12, the method returns 12, and no
                    // INSERT runs. ExecuteScalar gives null when no row matches, which leads on to
                    // the insert.
                    var ref_ex = cmd_ex.ExecuteScalar();
                    if (ref_ex != null)
                    {
                        exId = int.Parse(ref_ex.ToString());
                        // Returning from inside the using still runs finally and Dispose, so the
                        // connection is closed on this early path too.
                        return exId;
                    }

                    string SQLString = "";

                    SQLString += " INSERT INTO KEYWORDS ";
                    SQLString += " ( ";
                    SQLString += " [keyword_name], ";
                    SQLString += " [keyword_group] ";
                    SQLString += " ) ";
                    SQLString += " VALUES ";
                    SQLString += " ( ";
                    SQLString += " @p_keyword_name, ";
                    SQLString += " @p_keyword_group ";
                    SQLString += " ) ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    // Both values come from p_keyword. keyword_group is stored as given, and
                    // incViewNum later raises it.
                    cmd.Parameters.Add("@p_keyword_name", SqlDbType.NVarChar).Value = p_keyword.keyword_name;
                    cmd.Parameters.Add("@p_keyword_group", SqlDbType.Int).Value = p_keyword.keyword_group;

                    cmd.ExecuteNonQuery();

                    // @@IDENTITY reports the last identity value generated on this connection. It
                    // must therefore run on the same open conns right after the INSERT, because a
                    // new connection would not see the new row's id.
                    SqlCeCommand cmdRefID = new SqlCeCommand("SELECT @@IDENTITY AS Id", conns);

                    var refId = cmdRefID.ExecuteScalar();
                    if (refId != null)
                    {
                        exId = int.Parse(refId.ToString());
                    }

                }
                catch (Exception e)
                {
                    // Any failure lands here, including Open when the file is missing or the
                    // password differs. exId is still 0 at this point, because it is assigned only
                    // after a successful parse.
                    PelroVel_DAL.ErrorWriter.WriteError("Keyword_Manager:AddNewKeyword", e.Message);
                }
                finally
                {
                    // The state is checked because Open itself may have thrown and left the
                    // connection closed. The using block disposes the connection afterwards either
                    // way.
                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return exId;
        }

        /// <summary>
        /// Remove Keyword
        /// </summary>
        public bool RemoveKeyword(int p_keywordID)
        {
            // Never reassigned, so the method returns true on every path, including after a caught
            // error.
            bool retVal = true;

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                try
                {
                    conns.Open();

                    string SQLString = "";

                    // Deletes only the KEYWORDS row. LINK_KEYWORDS and SLIDE_KEYWORDS rows that
                    // carry this keyword_id stay in place; RemoveLinkKeyword(int) is the method
                    // that clears the link pairs for a keyword. An id with no row affects nothing
                    // and raises no error.
                    SQLString += " DELETE FROM KEYWORDS ";
                    SQLString += " WHERE [keyword_id] = @p_keyword_id ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    cmd.Parameters.Add("@p_keyword_id", SqlDbType.Int).Value = p_keywordID;

                    cmd.ExecuteNonQuery();

                }
                catch (Exception e)
                {
                    PelroVel_DAL.ErrorWriter.WriteError("Link_Manager:RemoveKeyword", e.Message);
                }
                finally
                {
                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Remove Link Keyword
        /// </summary>
        public bool RemoveLinkKeyword(int p_keywordID)
        {
            bool retVal = true;

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                try
                {
                    conns.Open();

                    string SQLString = "";

                    // Removes every LINK_KEYWORDS pair for this keyword across all links, whereas
                    // the two-argument overload removes a single pair. As in RemoveKeyword, retVal
                    // stays true on every path.
                    SQLString += " DELETE FROM LINK_KEYWORDS ";
                    SQLString += " WHERE [keyword_id] = @p_keyword_id ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    cmd.Parameters.Add("@p_keyword_id", SqlDbType.Int).Value = p_keywordID;

                    cmd.ExecuteNonQuery();

                }
                catch (Exception e)
                {
                    PelroVel_DAL.ErrorWriter.WriteError("Link_Manager:RemoveLinkKeyword", e.Message);
                }
                finally
                {
                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Add new Link Keyword
        /// </summary>
        public int AddNewLinkKeyword(c_LinkKeyword p_link_keyword)
        {
            // Not assigned again, so the method returns 0 whether or not the insert succeeds. No
            // new id is read back here.
            int retValue = 0;

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                try
                {
                    conns.Open();

                    string SQLString = "";

                    SQLString += " INSERT INTO LINK_KEYWORDS ";
                    SQLString += " ( ";
                    SQLString += " [link_id], ";
                    SQLString += " [keyword_id] ";
                    SQLString += " ) ";
                    SQLString += " VALUES ";
                    SQLString += " ( ";
                    SQLString += " @p_link_id, ";
                    SQLString += " @p_keyword_id ";
                    SQLString += " ) ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    cmd.Parameters.Add("@p_link_id", SqlDbType.Int).Value = p_link_keyword.link_id;
                    cmd.Parameters.Add("@p_keyword_id", SqlDbType.Int).Value = p_link_keyword.keyword_id;

                    // Unlike AddNewKeyword, no existence check comes before this insert. Whether a
                    // repeated link/keyword pair is rejected or stored twice depends on the table
                    // definition.
                    cmd.ExecuteNonQuery();

                }
                catch (Exception e)
                {
                    PelroVel_DAL.ErrorWriter.WriteError("Keyword_Manager:AddNewLinkKeyword", e.Message);
                }
                finally
                {
                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Remove Link Keyword
        /// </summary>
        public bool RemoveLinkKeyword(int p_keywordID, int p_linkID)
        {
            // Deletes only rows that match both ids. The parameters come keyword first, then link,
            // which is the reverse of the column order in the WHERE clause, so swapped arguments
            // delete nothing or a different pair. The result is true on every path.
            bool retVal = true;

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                try
                {
                    conns.Open();

                    string SQLString = "";

                    SQLString += " DELETE FROM LINK_KEYWORDS ";
                    SQLString += " WHERE [link_id] = @p_link_id AND [keyword_id] = @p_keyword_id ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    cmd.Parameters.Add("@p_link_id", SqlDbType.Int).Value = p_linkID;
                    cmd.Parameters.Add("@p_keyword_id", SqlDbType.Int).Value = p_keywordID;

                    cmd.ExecuteNonQuery();

                }
                catch (Exception e)
                {
                    PelroVel_DAL.ErrorWriter.WriteError("Link_Manager:RemoveCategory", e.Message);
                }
                finally
                {
                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// List Link Keywords
        /// </summary>
        public List<c_LinkKeyword> getLinkKeywords(int p_linkID)
        {
            List<c_LinkKeyword> keywords_list = new List<c_LinkKeyword>();

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                SqlCeDataReader reader = null;

                try
                {
                    conns.Open();

                    string SQLString = "";

                    // LK.* supplies link_id and keyword_id. The LEFT JOIN keeps a pair even when
                    // its keyword_id has no KEYWORDS row; keyword_name and keyword_group then come
                    // back NULL and stay at their defaults. Example: the pair (link 3, keyword
                    // 99), after RemoveKeyword(99), still yields one item with keyword_id 99 and
                    // no name.
                    SQLString += " SELECT LK.*, K.keyword_name, K.keyword_group FROM LINK_KEYWORDS AS LK ";
                    SQLString += " LEFT JOIN KEYWORDS AS K ON LK.keyword_id = K.keyword_id ";
                    SQLString += " WHERE link_id = @p_linkID ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    cmd.Parameters.Add("@p_linkID", SqlDbType.Int).Value = p_linkID;

                    reader = cmd.ExecuteReader();

                    // Rows are added one at a time. If mapping a row throws, the rows already
                    // added are still returned after the error is logged.
                    while (reader.Read())
                    {
                        keywords_list.Add(Get_Data_UserLinks(reader));
                    }

                }
                catch (Exception e)
                {
                    PelroVel_DAL.ErrorWriter.WriteError("Keyword_Manager:getLinkKeywords", e.Message);
                }
                finally
                {
                    // The reader is closed before the connection. It is still null when Open or
                    // ExecuteReader threw, hence the check.
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return keywords_list;
        }
        
        /// <summary>
        /// Add new Slide Keyword
        /// </summary>
        public int AddNewSlideKeyword(c_SlideKeyword p_slide_keyword)
        {
            // As in AddNewLinkKeyword, this value is returned unchanged, so the result is 0 on
            // every path.
            int retValue = 0;

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                try
                {
                    conns.Open();

                    string SQLString = "";

                    SQLString += " INSERT INTO SLIDE_KEYWORDS ";
                    SQLString += " ( ";
                    SQLString += " [slide_id], ";
                    SQLString += " [keyword_id] ";
                    SQLString += " ) ";
                    SQLString += " VALUES ";
                    SQLString += " ( ";
                    SQLString += " @p_slide_id, ";
                    SQLString += " @p_keyword_id ";
                    SQLString += " ) ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    cmd.Parameters.Add("@p_slide_id", SqlDbType.Int).Value = p_slide_keyword.slide_id;
                    cmd.Parameters.Add("@p_keyword_id", SqlDbType.Int).Value = p_slide_keyword.keyword_id;

                    // Any exception from Open or this insert is caught below and discarded with no
                    // log entry.
                    cmd.ExecuteNonQuery();

                }
                catch (Exception)
                {
                }
                finally
                {
                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Remove Slide Keyword
        /// </summary>
        public bool RemoveSlideKeyword(int p_keywordID, int p_slideID)
        {
            // Parameters come keyword first, then slide, as in RemoveLinkKeyword(int, int). Errors
            // are discarded without logging, and the result is true on every path.
            bool retVal = true;

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                try
                {
                    conns.Open();

                    string SQLString = "";

                    SQLString += " DELETE FROM SLIDE_KEYWORDS ";
                    SQLString += " WHERE [slide_id] = @p_slide_id AND [keyword_id] = @p_keyword_id ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    cmd.Parameters.Add("@p_slide_id", SqlDbType.Int).Value = p_slideID;
                    cmd.Parameters.Add("@p_keyword_id", SqlDbType.Int).Value = p_keywordID;

                    cmd.ExecuteNonQuery();

                }
                catch (Exception)
                {
                }
                finally
                {
                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// List Slide Keywords
        /// </summary>
        public List<c_SlideKeyword> getSlideKeywords(int p_slideID)
        {
            // The argument is bound to @p_slideID and matched against slide_id. Errors are
            // logged, and the rows read so far are returned.
            List<c_SlideKeyword> keywords_list = new List<c_SlideKeyword>();

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                SqlCeDataReader reader = null;

                try
                {
                    conns.Open();

                    string SQLString = "";

                    // Same query shape as getLinkKeywords, with the LK alias reused for
                    // SLIDE_KEYWORDS. The LEFT JOIN can give NULL keyword columns for a pair whose
                    // keyword row is gone.
                    SQLString += " SELECT LK.*, K.keyword_name, K.keyword_group FROM SLIDE_KEYWORDS AS LK ";
                    SQLString += " LEFT JOIN KEYWORDS AS K ON LK.keyword_id = K.keyword_id ";
                    SQLString += " WHERE slide_id = @p_slideID ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    cmd.Parameters.Add("@p_slideID", SqlDbType.Int).Value = p_slideID;

                    reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        keywords_list.Add(Get_Data_UserSlides(reader));
                    }

                }
                catch (Exception e)
                {
                    PelroVel_DAL.ErrorWriter.WriteError("Keyword_Manager:getSlideKeywords", e.Message);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return keywords_list;
        }

        /// <summary>
        /// Returns at most 700 KEYWORDS rows ranked by keyword_group, highest first. incViewNum
        /// raises that column, so keywords it has counted up rise in this list. Rows with equal
        /// keyword_group come in no defined order, and an empty table gives an empty list.
        /// </summary>
        public List<c_Keyword> getTopKeywords()
        {
            List<c_Keyword> keywords_list = new List<c_Keyword>();

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                SqlCeDataReader reader = null;

                try
                {
                    conns.Open();

                    string SQLString = "";

                    SQLString += " SELECT TOP(700) * FROM KEYWORDS ";
                    SQLString += " ORDER BY keyword_group DESC ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        keywords_list.Add(Get_Data_Keywords(reader));
                    }

                }
                catch (Exception e)
                {
                    PelroVel_DAL.ErrorWriter.WriteError("Keyword_Manager:getTopKeywords", e.Message);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return keywords_list;
        }

        public List<c_Keyword> getSearchKeywords(string p_ss)
        {
            List<c_Keyword> keywords_list = new List<c_Keyword>();

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                SqlCeDataReader reader = null;

                try
                {
                    conns.Open();

                    string SQLString = "";

                    SQLString += " SELECT * FROM KEYWORDS ";
                    SQLString += " WHERE keyword_name like @p_ss ";
                    // Results come highest keyword_id first.
                    SQLString += " ORDER BY keyword_id DESC ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    // Wraps the term in % so that it matches anywhere in keyword_name. Example:
                    // "port" becomes "%port%" and matches both "passport" and "portal". A null or
                    // empty p_ss gives "%%", which matches every non-null name, and any % or _
                    // inside p_ss also acts as a wildcard.
                    cmd.Parameters.Add("@p_ss", SqlDbType.NVarChar).Value = "%" + p_ss + "%";

                    reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        keywords_list.Add(Get_Data_Keywords(reader));
                    }

                }
                catch (Exception e)
                {
                    PelroVel_DAL.ErrorWriter.WriteError("Keyword_Manager:getSearchKeywords", e.Message);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return keywords_list;
        }

        /// <summary>
        /// Exact-match counterpart of getSearchKeywords: returns every row whose keyword_name
        /// equals p_ss, highest keyword_id first. More than one item comes back only if the table
        /// holds repeated names.
        /// </summary>
        public List<c_Keyword> getSearchKeywordsByName(string p_ss)
        {
            List<c_Keyword> keywords_list = new List<c_Keyword>();

            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                SqlCeDataReader reader = null;

                try
                {
                    conns.Open();

                    string SQLString = "";

                    SQLString += " SELECT * FROM KEYWORDS ";
                    SQLString += " WHERE keyword_name = @p_ss ";
                    SQLString += " ORDER BY keyword_id DESC ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    // A null term is bound as an empty string, so the query then finds only
                    // keywords stored with an empty name.
                    cmd.Parameters.Add("@p_ss", SqlDbType.NVarChar).Value = p_ss ?? "";

                    reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        keywords_list.Add(Get_Data_Keywords(reader));
                    }

                }
                catch (Exception e)
                {
                    PelroVel_DAL.ErrorWriter.WriteError("Keyword_Manager:getSearchKeywordsByName", e.Message);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }

                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }

            return keywords_list;
        }

        /// <summary>
        /// Adds 1 to the keyword_group of one keyword, which is the column getTopKeywords sorts by.
        /// An id with no row changes nothing. Errors are discarded without a log entry.
        /// </summary>
        public void incViewNum(int p_keywordID)
        {
            using (SqlCeConnection conns = new SqlCeConnection(connString))
            {
                try
                {
                    conns.Open();

                    string SQLString = "";

                    // In SQL, NULL + 1 is NULL, so a row whose keyword_group is NULL is not
                    // counted up by this statement.
                    SQLString += " UPDATE KEYWORDS SET keyword_group = keyword_group + 1 ";
                    SQLString += " WHERE [keyword_id] = @p_keyword_id ";

                    SqlCeCommand cmd = new SqlCeCommand(SQLString, conns);

                    cmd.Parameters.Add("@p_keyword_id", SqlDbType.Int).Value = p_keywordID;

                    cmd.ExecuteNonQuery();

                }
                catch (Exception)
                {
                }
                finally
                {
                    if (conns.State == System.Data.ConnectionState.Open)
                    {
                        conns.Close();
                    }
                }
            }
        }        
    }
}
