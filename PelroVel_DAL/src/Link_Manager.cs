/*
 * Stores, changes and reads link records in the LINKS table of a local, encrypted SQL Server
 * Compact database, and also reads LINK_KEYWORDS for keyword lookups. Every public method opens
 * its own connection from the shared connection string, runs parameterized statements and closes
 * the connection in finally. Any exception is passed to ErrorWriter and swallowed, so callers get
 * 0, true, an empty or partial list, or an unfilled link instead of an error. Read methods build
 * SELECT text, append the ORDER BY from GetSorting and turn each row into a c_Link through
 * Get_Data. The order column is kept up by three methods: one shifts orders up, one moves a link
 * into the freed place, and CleanupLinkOrder renumbers from 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;
using System.Data;

namespace PelroVel_DAL
{
    /// <summary>
    /// The only state is the connection string, so instances are independent. No connection is held
    /// between calls, which means the methods can be called in any order and from separate
    /// instances.
    /// </summary>
    public class Link_Manager
    {
        //***************************** PRIVATE VARIABLES ***************************************

        /// <summary>
        /// Connstring to open database
        /// </summary>
        private string connString = "";

        //***************************** CLASS CONSTRUCTOR ***************************************
        
        public Link_Manager()
        {
            // The database file is expected under the user's Personal folder in PelroVel\data.
            // Encrypt = TRUE means the file opens only with the same password it was created with.
            // LCID fixes the collation locale used for text comparison and sorting.
            connString = "Data Source='" +
                    Environment.GetFolderPath(
                        Environment.SpecialFolder.Personal) +
                       "\\PelroVel\\data\\pelrovel.sdf'; LCID=1033;" +
                       "  Password=DB_PASSWORD_PLACEHOLDER; Encrypt = TRUE;";
        }

        /// <summary>
        /// Returns link object from SQL reader
        /// </summary>
        private c_Link Get_Data(SqlCeDataReader reader)
        {
            // Starts as a fresh object. A column holding DBNull leaves the matching field at
            // whatever c_Link itself sets it to, instead of overwriting it.
            c_Link link = new c_Link();

            // Each cast expects the stored type: int for id, category, rank, profile and order;
            // string for the text columns; DateTime for the three dates. Another type makes the
            // cast throw, and a column missing from the result set makes the lookup by name throw.
            // Either error ends the caller's read loop inside its catch. The reader must already
            // be on a row, after Read returned true.
            if (reader["id"] != DBNull.Value)
            { link.o_id = (int)reader["id"]; }
            if (reader["href"] != DBNull.Value)
            { link.o_href = (string)reader["href"]; }
            if (reader["text"] != DBNull.Value)
            { link.o_text = (string)reader["text"]; }
            if (reader["img"] != DBNull.Value)
            { link.o_img = (string)reader["img"]; }
            if (reader["category"] != DBNull.Value)
            { link.o_category = (int)reader["category"]; }
            if (reader["rank"] != DBNull.Value)
            { link.o_rank = (int)reader["rank"]; }
            if (reader["dateCreated"] != DBNull.Value)
            { link.o_dateCreated = (DateTime)reader["dateCreated"]; }
            if (reader["dateSynced"] != DBNull.Value)
            { link.o_dateSynced = (DateTime)reader["dateSynced"]; }
            if (reader["profile"] != DBNull.Value)
            { link.o_profile_id = (int)reader["profile"]; }
            if (reader["order"] != DBNull.Value)
            { link.o_order = (int)reader["order"]; }
            if (reader["browser"] != DBNull.Value)
            { link.o_browser = (string)reader["browser"]; }
            if (reader["archived"] != DBNull.Value)
            { link.o_archived = (string)reader["archived"]; }
            if (reader["openPopup"] != DBNull.Value)
            { link.o_openPopup = (string)reader["openPopup"]; }
            // The column is spelled dateExipred here and in every query, so any rename has to
            // cover all of them.
            if (reader["dateExipred"] != DBNull.Value)
            { link.o_dateExipred = (DateTime)reader["dateExipred"]; }
            // Read as double, which matches the Float type that AddNewLink and UpdateLink use when
            // writing value.
            if (reader["value"] != DBNull.Value)
            { link.o_value = (double)reader["value"]; }

            return link;
        }

        /// <summary>
        /// Public route to the same row mapping. GetAllLinksByKeyword calls it through a second
        /// Link_Manager instance. The result depends only on the reader's current row, not on this
        /// instance.
        /// </summary>
        public c_Link Get_Link_Data(SqlCeDataReader reader)
        {
           return Get_Data(reader);
        }

        /// <summary>
        /// Add's new link and return new link ID
        /// </summary>
        /// <param name="p_link">p_link</param>
        /// <returns>Returns new link ID</returns>
        public int AddNewLink(c_Link p_link)
        {
            // Stays 0 if the insert throws or no identity comes back, so 0 tells the caller that
            // no new id is known.
            int l_linkID = 0;

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                myConnection.Open();

                // The id column is left out of the column list so the database assigns it. Every
                // other column is filled from p_link.
                String selectSQL = "";
                selectSQL = selectSQL + " INSERT INTO LINKS ";
                selectSQL = selectSQL + " ( ";
                selectSQL = selectSQL + " [href], ";
                selectSQL = selectSQL + " [text], ";
                selectSQL = selectSQL + " [img], ";
                selectSQL = selectSQL + " [category], ";
                selectSQL = selectSQL + " [rank], ";
                selectSQL = selectSQL + " [dateCreated], ";
                selectSQL = selectSQL + " [dateSynced], ";
                selectSQL = selectSQL + " [profile], ";
                selectSQL = selectSQL + " [order], ";
                selectSQL = selectSQL + " [browser], ";
                selectSQL = selectSQL + " [archived], ";
                selectSQL = selectSQL + " [openPopup], ";
                selectSQL = selectSQL + " [dateExipred], ";
                selectSQL = selectSQL + " [value] ";
                selectSQL = selectSQL + " ) ";
                selectSQL = selectSQL + " VALUES ";
                selectSQL = selectSQL + " ( ";
                selectSQL = selectSQL + " @p_href, ";
                selectSQL = selectSQL + " @p_text, ";
                selectSQL = selectSQL + " @p_img, ";
                selectSQL = selectSQL + " @p_category, ";
                selectSQL = selectSQL + " @p_rank, ";
                selectSQL = selectSQL + " @p_dateCreated, ";
                selectSQL = selectSQL + " @p_dateSynced, ";
                selectSQL = selectSQL + " @p_profile_id, ";
                selectSQL = selectSQL + " @p_order, ";
                selectSQL = selectSQL + " @p_browser, ";
                selectSQL = selectSQL + " @p_archived, ";
                selectSQL = selectSQL + " @p_openPopup, ";
                selectSQL = selectSQL + " @p_dateExipred, ";
                selectSQL = selectSQL + " @p_value ";
                selectSQL = selectSQL + " ) ";

                SqlCeCommand selectCMD = new SqlCeCommand(selectSQL, myConnection);

                // Parameter types follow the columns: NVarChar for href, text, img, browser,
                // archived and openPopup; Int for category, rank, profile and order; DateTime for
                // the three dates; Float for value.
                selectCMD.Parameters.Add("@p_href", SqlDbType.NVarChar).Value = p_link.o_href;
                selectCMD.Parameters.Add("@p_text", SqlDbType.NVarChar).Value = p_link.o_text;
                selectCMD.Parameters.Add("@p_img", SqlDbType.NVarChar).Value = p_link.o_img;
                selectCMD.Parameters.Add("@p_category", SqlDbType.Int).Value = p_link.o_category;
                selectCMD.Parameters.Add("@p_rank", SqlDbType.Int).Value = p_link.o_rank;
                selectCMD.Parameters.Add("@p_dateCreated", SqlDbType.DateTime).Value = p_link.o_dateCreated;
                selectCMD.Parameters.Add("@p_dateSynced", SqlDbType.DateTime).Value = p_link.o_dateSynced;
                selectCMD.Parameters.Add("@p_profile_id", SqlDbType.Int).Value = p_link.o_profile_id;
                selectCMD.Parameters.Add("@p_order", SqlDbType.Int).Value = p_link.o_order;
                selectCMD.Parameters.Add("@p_browser", SqlDbType.NVarChar).Value = p_link.o_browser;
                selectCMD.Parameters.Add("@p_archived", SqlDbType.NVarChar).Value = p_link.o_archived;
                selectCMD.Parameters.Add("@p_openPopup", SqlDbType.NVarChar).Value = p_link.o_openPopup;
                selectCMD.Parameters.Add("@p_dateExipred", SqlDbType.DateTime).Value = p_link.o_dateExipred;
                selectCMD.Parameters.Add("@p_value", SqlDbType.Float).Value = p_link.o_value;

                // Runs the insert. If it throws, the catch below is reached before any identity is
                // read, and the method returns 0.
                selectCMD.ExecuteNonQuery();

                //// get last identity of inserted row
                SqlCeCommand cmdLastID = new SqlCeCommand("SELECT @@IDENTITY AS Id", myConnection);

                // @@IDENTITY gives the last identity value generated on this connection. It must
                // therefore run on the same open connection right after the insert, before finally
                // closes it.
                Object returnValue = cmdLastID.ExecuteScalar();

                if (returnValue != null)
                {
                    // The scalar comes back as a number object, is turned into text and parsed
                    // into int. Example: a new row given id 42 makes the method return 42.
                    l_linkID = int.Parse(returnValue.ToString());
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, under the tag "Link_Manager:AddNewLink". If the
                // insert worked but reading the identity failed, the row exists and the method
                // still returns 0.
                ErrorWriter.WriteError("Link_Manager:AddNewLink", e.Message, "");
                
            }
            finally
            {
                 // Runs on success and failure alike, so the connection is closed before the
                 // method returns.
                 if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return l_linkID;
        }

        /// <summary>
        /// Update link
        /// </summary>
        /// <param name="p_link">p_link</param>
        /// <returns>Returns true if query executed correctly</returns>
        public bool UpdateLink(c_Link p_link)
        {
            // Never set to false anywhere. This method, like the other bool methods here, returns
            // true whether or not its statement succeeded. Failures show only in the ErrorWriter
            // log.
            bool p_return = true;

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                myConnection.Open();

                String selectSQL = "";
                // Overwrites every column except id with the values in p_link, so a partly filled
                // object writes its default values over the stored ones. The row is found by
                // p_link.o_id. An id with no matching row updates nothing and raises no error.
                selectSQL = selectSQL + " UPDATE LINKS ";
                selectSQL = selectSQL + " SET ";
                selectSQL = selectSQL + " [href] = @p_href, ";
                selectSQL = selectSQL + " [text] = @p_text, ";
                selectSQL = selectSQL + " [img] = @p_img, ";
                selectSQL = selectSQL + " [category] = @p_category, ";
                selectSQL = selectSQL + " [rank] = @p_rank, ";
                selectSQL = selectSQL + " [dateCreated] = @p_dateCreated, ";
                selectSQL = selectSQL + " [dateSynced] = @p_dateSynced, ";
                selectSQL = selectSQL + " [profile] = @p_profile_id, ";
                selectSQL = selectSQL + " [order] = @p_order, ";
                selectSQL = selectSQL + " [browser] = @p_browser, ";
                selectSQL = selectSQL + " [archived] = @p_archived, ";
                selectSQL = selectSQL + " [openPopup] = @p_openPopup, ";
                selectSQL = selectSQL + " [dateExipred] = @p_dateExipred, ";
                selectSQL = selectSQL + " [value] = @p_value ";
                selectSQL = selectSQL + " WHERE [id] = @p_id ";

                SqlCeCommand selectCMD = new SqlCeCommand(selectSQL, myConnection);

                selectCMD.Parameters.Add("@p_id", SqlDbType.NVarChar).Value = p_link.o_id;
                selectCMD.Parameters.Add("@p_href", SqlDbType.NVarChar).Value = p_link.o_href;
                selectCMD.Parameters.Add("@p_text", SqlDbType.NVarChar).Value = p_link.o_text;
                selectCMD.Parameters.Add("@p_img", SqlDbType.NVarChar).Value = p_link.o_img;
                selectCMD.Parameters.Add("@p_category", SqlDbType.Int).Value = p_link.o_category;
                selectCMD.Parameters.Add("@p_rank", SqlDbType.Int).Value = p_link.o_rank;
                selectCMD.Parameters.Add("@p_dateCreated", SqlDbType.DateTime).Value = p_link.o_dateCreated;
                selectCMD.Parameters.Add("@p_dateSynced", SqlDbType.DateTime).Value = p_link.o_dateSynced;
                selectCMD.Parameters.Add("@p_profile_id", SqlDbType.Int).Value = p_link.o_profile_id;
                selectCMD.Parameters.Add("@p_order", SqlDbType.Int).Value = p_link.o_order;
                selectCMD.Parameters.Add("@p_browser", SqlDbType.NVarChar).Value = p_link.o_browser;
                selectCMD.Parameters.Add("@p_archived", SqlDbType.NVarChar).Value = p_link.o_archived;
                selectCMD.Parameters.Add("@p_openPopup", SqlDbType.NVarChar).Value = p_link.o_openPopup;
                selectCMD.Parameters.Add("@p_dateExipred", SqlDbType.DateTime).Value = p_link.o_dateExipred;
                selectCMD.Parameters.Add("@p_value", SqlDbType.Float).Value = p_link.o_value;

                // Only one row changes, the one whose id matches. The statement runs once and its
                // affected-row count is not checked.
                selectCMD.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // Logged under the tag "Link_Manager:UpdateLink". The method still returns true.
                ErrorWriter.WriteError("Link_Manager:UpdateLink", e.Message, "");
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return p_return;
        }

        /// <summary>
        /// forced remove of link from database
        /// </summary>
        /// <param name="p_linkID">p_linkID</param>
        /// <returns>Returns true if query executed correctly</returns>
        public bool RemoveLink(int p_linkID)
        {
            // Stays true even if the delete throws.
            bool p_return = true;

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                myConnection.Open();

                String selectSQL = "";
                // Deletes only the row with this id. Rows in LINK_KEYWORDS that point to the id
                // are not removed here, and an id that does not exist deletes nothing without
                // error.
                selectSQL = selectSQL + " DELETE FROM LINKS ";
                selectSQL = selectSQL + " WHERE [id] = @p_id ";

                SqlCeCommand selectCMD = new SqlCeCommand(selectSQL, myConnection);
                selectCMD.Parameters.Add("@p_id", SqlDbType.Int).Value = p_linkID;
                
                selectCMD.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Link_Manager:RemoveLink", e.Message, "");
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return p_return;
        }

        /// <summary>
        /// Update link order
        /// 
        /// used to change link order
        /// </summary>
        /// <param name="p_link">p_link</param>
        /// <returns>Returns true if query executed correctly</returns>
        public bool UpdateLinkOrder(c_Link p_link, c_Link p_Old_Link)
        {
            // Moves p_link to the place p_link.o_order in two steps: first every link at or after
            // that order moves down by one, then p_link is set to that order. Example with A=1,
            // B=2, C=3, moving A to 3: the shift gives A=1, B=2, C=4, then A is set to 3, giving
            // B=2, A=3, C=4. The gap left at 1 is closed by CleanupLinkOrder.
            bool p_return = true;

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                // Both statements use this one connection and are run one after the other, not
                // inside a transaction.
                myConnection.Open();


                //// there should be no 0 id but just in case to keep queries to minimum.

                if (p_Old_Link.o_id > 0)
                {
                    // Runs only when the old link has a positive id. Of p_Old_Link, only o_id is
                    // ever read.
                    String selectSQL1 = "";
                    selectSQL1 = selectSQL1 + " UPDATE LINKS ";
                    selectSQL1 = selectSQL1 + " SET ";
                    // This shifts down by one every link whose order is at or after the place the
                    // moved link takes, so that place is free.
                    selectSQL1 = selectSQL1 + " [order] = ([order] + 1) ";
                    // The shift covers every row in the table, whatever its profile, category or
                    // archived state. It also shifts the moved link when its current order is at
                    // or after the target, but the second statement then overwrites that value.
                    selectSQL1 = selectSQL1 + " WHERE [order] >= @p_order ";

                    SqlCeCommand selectCMD1 = new SqlCeCommand(selectSQL1, myConnection);
                    // Added by name and value without a SqlDbType, so the parameter type is
                    // inferred from the int in o_order.
                    selectCMD1.Parameters.Add("@p_order", p_link.o_order);

                    selectCMD1.ExecuteNonQuery();
                }

                // Sets the moved link's order only when its id is not 0. With id 0, at most the
                // shift above takes effect.
                if (p_link.o_id != 0)
                {
                    String selectSQL = "";
                    selectSQL = selectSQL + " UPDATE LINKS ";
                    selectSQL = selectSQL + " SET ";
                    selectSQL = selectSQL + " [order] = @p_order ";
                    selectSQL = selectSQL + " WHERE id = @p_id ";

                    SqlCeCommand selectCMD = new SqlCeCommand(selectSQL, myConnection);

                    selectCMD.Parameters.Add("@p_id", SqlDbType.Int).Value = p_link.o_id;
                    selectCMD.Parameters.Add("@p_order", SqlDbType.Int).Value = p_link.o_order;

                    selectCMD.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                // Logged under the same tag that UpdateLink uses. The catches in the other order
                // methods and in RemoveLinks_CategoryAsignment use that tag too.
                ErrorWriter.WriteError("Link_Manager:UpdateLink", e.Message, "");
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return p_return;
        }

        /// <summary>
        /// Update all links order by one
        ///  
        /// used when adding new ones on top
        /// </summary>
        /// <returns>Returns true if query executed correctly</returns>
        public bool UpdateLinkOrder()
        {
            // Moves every link down by one, archived links included, and inserts nothing itself.
            // Example: orders 1, 2, 3 become 2, 3, 4, which frees order 1 for a link that should
            // sort first under "CustomOrder".
            bool p_return = true;

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                myConnection.Open();

                String selectSQL = "";
                selectSQL = selectSQL + " UPDATE LINKS ";
                selectSQL = selectSQL + " SET ";
                // There is no WHERE clause, so every row is updated. A NULL order stays NULL,
                // because NULL + 1 is NULL in SQL.
                selectSQL = selectSQL + " [order] = ([order] + 1) ";

                SqlCeCommand selectCMD = new SqlCeCommand(selectSQL, myConnection);

                selectCMD.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLink", e.Message, "");
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return p_return;
        }

        /// <summary>
        /// Sorting :order by is messy after use of order by update , this cleans up the order by field to start by 1
        /// </summary>
        public bool CleanupLinkOrder()
        {
            // Stays true even if the renumbering stops partway.
            bool p_return = true;

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                // This connection is opened before Get_AllLinksList runs. That method opens and
                // closes a second connection of its own to read, and returns the full list before
                // any update here starts.
                myConnection.Open();

                // "CustomOrder" sorts by order ascending, and Get_AllLinksList reads archived
                // links too, so every row gets a new number. Links with equal orders are numbered
                // in whatever order the database returns them. If the read fails, that method logs
                // the error and returns an empty or partial list, so fewer links get renumbered.
                List<c_Link> l_list = Get_AllLinksList("CustomOrder");

                // Numbering starts at 1 and rises by one per link. Example: stored orders 2, 3, 5,
                // 5 become 1, 2, 3, 4.
                int l_order = 1;

                foreach (c_Link l_link in l_list)
                {
                    String selectSQL = "";
                    selectSQL = selectSQL + " UPDATE LINKS ";
                    selectSQL = selectSQL + " SET ";
                    selectSQL = selectSQL + " [order] = @p_order ";
                    selectSQL = selectSQL + " WHERE id = @p_id ";

                    SqlCeCommand selectCMD = new SqlCeCommand(selectSQL, myConnection);

                    selectCMD.Parameters.Add("@p_id", SqlDbType.Int).Value = l_link.o_id;
                    selectCMD.Parameters.Add("@p_order", SqlDbType.Int).Value = l_order;

                    // Runs one UPDATE per link. A failure partway leaves the earlier links
                    // renumbered and the rest as they were.
                    selectCMD.ExecuteNonQuery();

                    l_order = l_order + 1;
                }

                
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLink", e.Message, "");
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return p_return;
        }

        /// <summary>
        /// Update link rank , rank adds up if user opens the same link from favourites
        /// </summary>
        /// <param name="p_link">p_link</param>
        /// <returns>Returns true if query executed correctly</returns>
        public bool LinkRankPlusOne(c_Link p_link)
        {
            // Stays true even if the update throws.
            bool p_return = true;

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                myConnection.Open();

                String selectSQL = "";
                selectSQL = selectSQL + " UPDATE LINKS ";
                selectSQL = selectSQL + " SET  ";
                // The increment happens in SQL, so the current rank does not have to be read
                // first, and only p_link.o_id is used. A NULL rank stays NULL.
                selectSQL = selectSQL + " rank = (rank+1) ";
                selectSQL = selectSQL + " WHERE id = @p_id ";

                SqlCeCommand selectCMD = new SqlCeCommand(selectSQL, myConnection);
                selectCMD.Parameters.Add("@p_id", SqlDbType.Int).Value = p_link.o_id;

                selectCMD.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Link_Manager:LinkRankPlusOne", e.Message, "");
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return p_return;
        }

        /// <summary>
        /// Remove links category assignment to 0 category id
        /// </summary>
        public void RemoveLinks_CategoryAsignment(int _cat_AsignmentID)
        {
            // Moves every link of the given category, archived links included, to category 0.
            // Passing 0 leaves the links as they were. Those links are returned afterwards by
            // GetLinksListByCategory(0).
            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                myConnection.Open();

                String selectSQL = "";
                selectSQL = selectSQL + " UPDATE LINKS ";
                selectSQL = selectSQL + " SET  ";
                selectSQL = selectSQL + " category = 0 ";
                selectSQL = selectSQL + " WHERE category = @p_category ";

                SqlCeCommand selectCMD = new SqlCeCommand(selectSQL, myConnection);
                selectCMD.Parameters.Add("@p_category", SqlDbType.Int).Value = _cat_AsignmentID;

                selectCMD.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // Logged under the "Link_Manager:UpdateLink" tag.
                ErrorWriter.WriteError("Link_Manager:UpdateLink", e.Message, "");
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();

            }
        }

        /// <summary>
        /// Update links profile by category assignme
        /// </summary>
        public void UpdateLinksProfile(int p_categoryID , int p_profileID)
        {
            // Sets the profile of every link in the category, archived or not. With p_categoryID
            // 0, this covers the links that RemoveLinks_CategoryAsignment moved to category 0.
            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                myConnection.Open();

                String selectSQL = "";
                selectSQL = selectSQL + " UPDATE LINKS ";
                selectSQL = selectSQL + " SET  ";
                selectSQL = selectSQL + " profile = @p_profileID ";
                selectSQL = selectSQL + " WHERE category = @p_categoryID ";

                SqlCeCommand selectCMD = new SqlCeCommand(selectSQL, myConnection);
                selectCMD.Parameters.Add("@p_categoryID", SqlDbType.Int).Value = p_categoryID;
                selectCMD.Parameters.Add("@p_profileID", SqlDbType.Int).Value = p_profileID;

                selectCMD.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLinksProfile", e.Message, "");
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
        }

        /// <summary>
        /// Get orderby sql query
        /// </summary>
        /// <param name="p_order">p_order</param>
        /// <returns>returns OrderBy query </returns>
        private string GetSorting(string p_order)
        {
            // Matches exact, case-sensitive keys. Anything else, null included, falls to ordering
            // by dateCreated descending; "newtoold" in lower case, for example, takes that
            // default. The fragment begins with a space and is always appended last, after any
            // WHERE clause.
            string p_Result = "";
            switch (p_order)
            {
                case "OldToNew":
                    p_Result = p_Result + " ORDER BY [id] ASC ";
                    break;
                case "NewToOld":
                    p_Result = p_Result + " ORDER BY [id] DESC ";
                    break;
                case "TopVisited":
                    p_Result = p_Result + " ORDER BY [rank] DESC ";
                    break;
                case "CustomOrder":
                    p_Result = p_Result + " ORDER BY [order] ASC ";
                    break;
                default:
                    p_Result = p_Result + " ORDER BY [dateCreated] DESC ";
                    break;
            }
            // Only these fixed strings ever reach the SQL. The caller's text is used only to
            // choose a case, not inserted into the query.
            return p_Result;
        }

        /// <summary>
        /// Returns links list
        /// </summary>
        /// <param name="p_order">p_order</param>
        /// <param name="p_profile">p_profile</param>
        /// <returns>Returns links list</returns>
        public List<c_Link> GetLinksList(string p_order = "NewToOld", string p_profile = "0")
        {
            // p_profile selects the rows. "-1" returns only archived links, whatever their
            // profile. "0" returns non-archived links of every profile. Any other value returns
            // non-archived links whose profile equals it; for example, "3" adds AND profile =
            // @p_profileID.
            List<c_Link> output = new List<c_Link>();

            SqlCeConnection myConnection = new SqlCeConnection(connString);

            SqlCeDataReader p_reader = null;
            try
            {
                myConnection.Open();

                // This branch ignores every profile, so archived links are listed together across
                // all profiles.
                if (p_profile == "-1")
                {
                    string query = "";
                    query = query + " SELECT * FROM LINKS ";
                    // archived is compared as the text '1'.
                    query = query + " WHERE archived = '1'  ";
                    query = query + GetSorting(p_order);

                    SqlCeCommand cmd = new SqlCeCommand(query, myConnection);
                    p_reader = cmd.ExecuteReader();

                    while (p_reader.Read())
                    {
                        output.Add(Get_Data(p_reader));
                    }
                }
                else
                {
                    string query = "";
                    query = query + " SELECT * FROM LINKS ";

                    // Under SQL comparison rules, a NULL archived is neither = '1' nor <> '1', so
                    // such a row appears in neither branch.
                    query = query + " WHERE archived <> '1'  ";

                    if (p_profile != "0")
                    {
                        query = query + " AND profile = @p_profileID ";
                    }

                    query = query + GetSorting(p_order);

                    SqlCeCommand cmd = new SqlCeCommand(query, myConnection);

                    // Uses the same test as the one that added the placeholder, so the placeholder
                    // and its parameter always appear together.
                    if (p_profile != "0")
                    {
                        cmd.Parameters.Add("@p_profileID", SqlDbType.NVarChar).Value = p_profile;
                    }
                  
                    p_reader = cmd.ExecuteReader();

                    while (p_reader.Read())
                    {
                        output.Add(Get_Data(p_reader));
                    }
                }
            }
            catch (Exception e)
            {
                // Rows read before the error stay in output, so a failure midway returns a partial
                // list rather than an empty one.
                ErrorWriter.WriteError("Link_Manager:GetLinksList", e.Message, "");
            }
            finally
            {
                // The reader is closed before its connection. It stays null if the failure came
                // before ExecuteReader, so the check is needed.
                if (p_reader != null)
                    p_reader.Close();

                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return output;
        }

        /// <summary>
        /// Returns links list
        /// </summary>
        /// <param name="p_order">p_order</param>
        /// <returns>Returns links list</returns>
        public List<c_Link> Get_AllLinksList(string p_order = "NewToOld")
        {
            // Reads the whole table with no filter, archived links included. CleanupLinkOrder
            // depends on this so that it renumbers every row.
            List<c_Link> output = new List<c_Link>();

            SqlCeConnection myConnection = new SqlCeConnection(connString);

            SqlCeDataReader p_reader = null;
            try
            {
                myConnection.Open();

                string query = "";
                query = query + " SELECT * FROM LINKS ";
                query = query + GetSorting(p_order);

                SqlCeCommand cmd = new SqlCeCommand(query, myConnection);
                p_reader = cmd.ExecuteReader();

                while (p_reader.Read())
                {
                    output.Add(Get_Data(p_reader));
                }
            }
            catch (Exception e)
            {
                // Logged under the "Link_Manager:GetLinksList" tag, the same one GetLinksList
                // uses.
                ErrorWriter.WriteError("Link_Manager:GetLinksList", e.Message, "");
            }
            finally
            {
                if (p_reader != null)
                    p_reader.Close();

                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return output;
        }

        /// <summary>
        /// Returns links by category
        /// </summary>
        /// <param name="p_categoryID">p_categoryID</param>
        /// <param name="p_order">p_order</param>
        /// <returns>Returns links by category</returns>
        public List<c_Link> GetLinksListByCategory(int p_categoryID, string p_order = "NewToOld")
        {
            // Returns non-archived links of one category. Category 0 holds links whose category
            // was cleared by RemoveLinks_CategoryAsignment.
            List<c_Link> output = new List<c_Link>();

            SqlCeConnection myConnection = new SqlCeConnection(connString);

            SqlCeDataReader p_reader = null;
            try
            {
                myConnection.Open();

                string query = "";
                query = query + " SELECT * FROM LINKS ";
                query = query + " WHERE category = @p_category ";
                query = query + " AND archived <> '1' ";
                query = query + GetSorting(p_order);

                SqlCeCommand cmd = new SqlCeCommand(query, myConnection);
                cmd.Parameters.Add("@p_category", SqlDbType.Int).Value = p_categoryID;
                p_reader = cmd.ExecuteReader();

                while (p_reader.Read())
                {
                    output.Add(Get_Data(p_reader));
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinksListByCategory", e.Message, "");
            }
            finally
            {
                if (p_reader != null)
                    p_reader.Close();

                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return output;
        }

        /// <summary>
        /// Returns links list by search string
        /// </summary>
        /// <param name="p_searchString">p_searchString</param>
        /// <param name="p_order">p_order</param>
        /// <returns>Returns links list by search string</returns>
        public List<c_Link> GetLinksListBySearchString(string p_searchString, string p_order = "NewToOld")
        {
            List<c_Link> output = new List<c_Link>();

            SqlCeConnection myConnection = new SqlCeConnection(connString);

            SqlCeDataReader p_reader = null;
            try
            {
                myConnection.Open();

                string query = "";
                query = query + " SELECT * FROM LINKS ";
                // The search text is placed between % wildcards, so it matches as a substring of
                // text or href. Example: "mail" matches "webmail". A % or _ typed in the search
                // text also acts as a wildcard, and an empty string matches every row whose text
                // or href is not NULL.
                query = query + " WHERE ( [text] like '%' + @p_search_str + '%' ";
                query = query + " OR ";
                query = query + " [href] like '%' + @p_search_str + '%' ) ";
                query = query + " AND archived <> '1' ";
                query = query + GetSorting(p_order);

                SqlCeCommand cmd = new SqlCeCommand(query, myConnection);
                cmd.Parameters.Add("@p_search_str", SqlDbType.NVarChar).Value = p_searchString;
                p_reader = cmd.ExecuteReader();

                while (p_reader.Read())
                {
                    output.Add(Get_Data(p_reader));
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinksListBySearchString", e.Message, "");
            }
            finally
            {
                if (p_reader != null)
                    p_reader.Close();

                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return output;
        }

        /// <summary>
        /// Returns links list by range
        /// </summary>
        /// <param name="value_from">value_from</param>
        /// <param name="value_to">value_to</param>
        /// <param name="p_order">p_order</param>
        /// <returns>Returns links list by range</returns>
        public List<c_Link> GetLinksListByRange(double value_from, double value_to, string p_order = "NewToOld")
        {
            List<c_Link> output = new List<c_Link>();

            SqlCeConnection myConnection = new SqlCeConnection(connString);

            SqlCeDataReader p_reader = null;
            try
            {
                myConnection.Open();

                string query = "";
                query = query + " SELECT * FROM LINKS ";
                // Both bounds are inclusive. Example: from 10 to 20 keeps values 10, 15 and 20 and
                // drops 20.5. A from value above the to value returns nothing, and a NULL value
                // never matches.
                query = query + " WHERE ( [value] >= @p_value_from ";
                query = query + " AND ";
                query = query + " [value] <= @p_value_to ) ";
                query = query + " AND archived <> '1' ";
                query = query + GetSorting(p_order);

                SqlCeCommand cmd = new SqlCeCommand(query, myConnection);
                cmd.Parameters.Add("@p_value_from", SqlDbType.Float).Value = value_from;
                cmd.Parameters.Add("@p_value_to", SqlDbType.Float).Value = value_to;
                p_reader = cmd.ExecuteReader();

                while (p_reader.Read())
                {
                    output.Add(Get_Data(p_reader));
                }
            }
            catch (Exception e)
            {
                // Logged under the "Link_Manager:GetLinksListBySearchString" tag, the same one the
                // search method uses.
                ErrorWriter.WriteError("Link_Manager:GetLinksListBySearchString", e.Message, "");
            }
            finally
            {
                if (p_reader != null)
                    p_reader.Close();

                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return output;
        }

        /// <summary>
        /// Returns Links list by range and search string
        /// </summary>
        public List<c_Link> GetLinksListByRangeSS(string p_search_str, double value_from, double value_to, string p_order = "NewToOld")
        {
            List<c_Link> output = new List<c_Link>();

            SqlCeConnection myConnection = new SqlCeConnection(connString);

            SqlCeDataReader p_reader = null;
            try
            {
                myConnection.Open();

                string query = "";
                query = query + " SELECT * FROM LINKS ";
                // A row must match the search text in text or href, lie within the inclusive value
                // range, and not be archived. Example: "shop" with 5 to 10 keeps a link whose text
                // contains "shop" and whose value is 7.
                query = query + " WHERE ( [text] like '%' + @p_search_str + '%' ";
                query = query + " OR ";
                query = query + " [href] like '%' + @p_search_str + '%' ) ";
                query = query + " AND ";
                query = query + " ( [value] >= @p_value_from ";
                query = query + " AND ";
                query = query + " [value] <= @p_value_to ) ";
                query = query + " AND archived <> '1' ";
                query = query + GetSorting(p_order);

                SqlCeCommand cmd = new SqlCeCommand(query, myConnection);
                cmd.Parameters.Add("@p_search_str", SqlDbType.NVarChar).Value = p_search_str;
                cmd.Parameters.Add("@p_value_from", SqlDbType.Float).Value = value_from;
                cmd.Parameters.Add("@p_value_to", SqlDbType.Float).Value = value_to;
                p_reader = cmd.ExecuteReader();

                while (p_reader.Read())
                {
                    output.Add(Get_Data(p_reader));
                }
            }
            catch (Exception e)
            {
                // Logged under the GetLinksListBySearchString tag as well.
                ErrorWriter.WriteError("Link_Manager:GetLinksListBySearchString", e.Message, "");
            }
            finally
            {
                if (p_reader != null)
                    p_reader.Close();

                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return output;
        }
        
        /// <summary>
        /// GEt link by id
        /// </summary>
        /// <param name="p_linkID">p_linkID</param>
        /// <returns>Returns link by id</returns>
        public c_Link GetLinkByID(int p_linkID)
        {
            // Returned unchanged if no row has this id, so callers get an object that no row has
            // filled.
            c_Link output = new c_Link();

            SqlCeConnection myConnection = new SqlCeConnection(connString);

            SqlCeDataReader p_reader = null;
            try
            {
                myConnection.Open();

                string query = "";
                query = query + " SELECT * FROM LINKS ";
                query = query + " WHERE id = @p_linkID ";

                SqlCeCommand cmd = new SqlCeCommand(query, myConnection);
                cmd.Parameters.Add("@p_linkID", SqlDbType.Int).Value = p_linkID;
                p_reader = cmd.ExecuteReader();

                // Loops while rows come back. If more than one row matched, the last one read
                // would win.
                while (p_reader.Read())
                {
                    output = Get_Data(p_reader);
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinkListByID", e.Message, "");
            }
            finally
            {
                if (p_reader != null)
                    p_reader.Close();

                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return output;
        }

        /// <summary>
        /// Archive links after expiry date is set
        /// </summary>
        public bool ArchiveExpiredLinks()
        {
            bool p_return = true;

            SqlCeConnection myConnection = new SqlCeConnection(connString);
            try
            {
                myConnection.Open();

                // Local time from DateTime.Now, compared with the stored dateExipred values.
                DateTime p_current_date = DateTime.Now;

                String selectSQL = "";
                selectSQL = selectSQL + " UPDATE LINKS ";
                // Archives links whose expiry is strictly before now and after 1 January 1900.
                // Expiry dates on or before that day are never archived here, and a NULL expiry
                // fails both comparisons. Example: an expiry of yesterday is archived, while 1
                // January 1900 is left alone. Rows already archived that match are simply set
                // again.
                selectSQL = selectSQL + " SET archived = 1 ";
                selectSQL = selectSQL + " WHERE dateExipred < @p_todaysDate ";
                selectSQL = selectSQL + " AND dateExipred > cast('01/01/1900' as DateTime) ";

                SqlCeCommand selectCMD = new SqlCeCommand(selectSQL, myConnection);
                selectCMD.Parameters.Add("@p_todaysDate", SqlDbType.DateTime).Value = p_current_date;

                // Called with no arguments and affects every profile and category at once.
                selectCMD.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Link_Manager:ArchiveExpiredLinks", e.Message, "");
            }
            finally
            {
                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return p_return;
        }

        /// <summary>
        /// Returns links list by selected keyword
        /// </summary>
        /// <param name="p_keyword_id">p_keyword_id</param>
        /// <returns>Returns links list by keyword</returns>
        public List<c_Link> GetAllLinksByKeyword(int p_keyword_id)
        {
            List<c_Link> p_output = new List<c_Link>();
            // This second instance only maps rows through Get_Link_Data. Its constructor builds
            // the same connection string, and it opens no connection.
            Link_Manager p_Link_Manager = new Link_Manager();

            SqlCeConnection myConnection = new SqlCeConnection(connString);

            SqlCeDataReader p_reader = null;
            try
            {
                myConnection.Open();

                String selectSQL = "";
                // Starts from the LINK_KEYWORDS rows for this keyword and joins links by id. A
                // keyword row with no matching link gets NULL link columns, and the archived <>
                // '1' test then drops it under SQL NULL rules. The ordering is fixed at newest id
                // first; GetSorting is not used.
                selectSQL = selectSQL + " SELECT LL.* FROM LINK_KEYWORDS AS KK ";
                selectSQL = selectSQL + " LEFT JOIN LINKS AS LL ON LL.id = KK.link_id ";
                selectSQL = selectSQL + " WHERE KK.keyword_id = @p_keyword_id ";
                selectSQL = selectSQL + " AND archived <> '1' ";
                selectSQL = selectSQL + " ORDER BY LL.id DESC ";

                SqlCeCommand cmd = new SqlCeCommand(selectSQL, myConnection);
                cmd.Parameters.Add("@p_keyword_id", SqlDbType.Int).Value = p_keyword_id;
                p_reader = cmd.ExecuteReader();

                while (p_reader.Read())
                {
                    c_Link p_link_item = p_Link_Manager.Get_Link_Data(p_reader);
                    // Keeps only rows with a positive id, so a row whose id came back NULL and
                    // left o_id unset is not added.
                    if (p_link_item.o_id > 0)
                    {
                        p_output.Add(p_link_item);
                    }
                }

            }
            catch (Exception e)
            {
                // Logged under the tag "Keyword_Manager:getSearchKeywords", not under a
                // Link_Manager tag.
                ErrorWriter.WriteError("Keyword_Manager:getSearchKeywords", e.Message, "");
            }
            finally
            {
                if (p_reader != null)
                    p_reader.Close();

                if (myConnection.State == ConnectionState.Open)
                    myConnection.Close();
            }
            return p_output;
        }
    }
}
