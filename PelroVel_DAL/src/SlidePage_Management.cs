using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;

namespace PelroVel_DAL
{
    /// <summary>
    /// Data access for the SLIDES_PAGE table. Every method opens and closes its own connection,
    /// and exceptions are logged through ErrorWriter and never rethrown.
    /// </summary>
    public class SlidePage_Management
    {
        private Db_Manager o_db = new Db_Manager();

        /// <summary>
        /// Returns slides page object from SQL reader
        /// </summary>
        private c_SlidePage Get_Data(SqlCeDataReader reader)
        {
            c_SlidePage page = new c_SlidePage();

            if (reader["id"] != DBNull.Value)
            { page.o_id = (int)reader["id"]; }
            if (reader["href"] != DBNull.Value)
            { page.o_href = (string)reader["href"]; }
            if (reader["pageGuid"] != DBNull.Value)
            { page.o_pageGuid = (string)reader["pageGuid"]; }
            if (reader["pageID"] != DBNull.Value)
            { page.o_pageID = (int)reader["pageID"]; }
            if (reader["dateCreated"] != DBNull.Value)
            { page.o_dateCreated = (DateTime)reader["dateCreated"]; }
            if (reader["dateSynced"] != DBNull.Value)
            { page.o_dateSynced = (DateTime)reader["dateSynced"]; }

            return page;
        }

        /// <summary>
        /// The parameters of a slides page's columns, but its id
        /// </summary>
        private void Set_Parameters(SqlCeCommand cmd, c_SlidePage p_slidePage)
        {
            cmd.Parameters.Add("@p_href", SqlDbType.NVarChar).Value = p_slidePage.o_href;
            cmd.Parameters.Add("@p_pageGuid", SqlDbType.NVarChar).Value = p_slidePage.o_pageGuid;
            cmd.Parameters.Add("@p_pageID", SqlDbType.Int).Value = p_slidePage.o_pageID;
            cmd.Parameters.Add("@p_dateCreated", SqlDbType.DateTime).Value = p_slidePage.o_dateCreated;
            cmd.Parameters.Add("@p_dateSynced", SqlDbType.DateTime).Value = p_slidePage.o_dateSynced;
        }

        /// <summary>
        /// Returns the new id, or 0 on failure.
        /// </summary>
        public int AddNewSlidePage(c_SlidePage p_slidePage)
        {
            String selectSQL = "";
            selectSQL = selectSQL + " INSERT INTO SLIDES_PAGE ";
            selectSQL = selectSQL + " ( [href], [pageGuid], [pageID], [dateCreated], [dateSynced] ) ";
            selectSQL = selectSQL + " VALUES ";
            selectSQL = selectSQL + " ( @p_href, @p_pageGuid, @p_pageID, @p_dateCreated, @p_dateSynced ) ";

            return o_db.Execute("SlidePage_Management:AddNewSlidePage", selectSQL, cmd => Set_Parameters(cmd, p_slidePage), true);
        }

        public bool UpdateSlidePage(c_SlidePage p_slidePage)
        {
            String selectSQL = "";
            selectSQL = selectSQL + " UPDATE SLIDES_PAGE SET ";
            selectSQL = selectSQL + " [href] = @p_href, [pageGuid] = @p_pageGuid, [pageID] = @p_pageID, ";
            selectSQL = selectSQL + " [dateCreated] = @p_dateCreated, [dateSynced] = @p_dateSynced ";
            selectSQL = selectSQL + " WHERE id = @p_id ";

            o_db.Execute("SlidePage_Management:UpdateSlidePage", selectSQL, cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_slidePage.o_id;
                Set_Parameters(cmd, p_slidePage);
            });
            return true;
        }

        /// <summary>
        /// Adds one to pageID for every page except pageID 0, matching how
        /// Slide_Management.ShiftSlidesPageToNextPage moves slides.
        /// </summary>
        public bool ShiftSlidesPageToNextPage()
        {
            o_db.Execute("SlidePage_Management:ShiftSlidesPageToNextPage", " UPDATE SLIDES_PAGE SET [pageID] = [pageID] + 1 WHERE [pageID] <> 0 ", cmd => { });
            return true;
        }

        /// <summary>
        /// Looks up by pageID, not by id, and returns the first page created with it,
        /// or a blank object if there is none.
        /// </summary>
        public c_SlidePage GetSlidePageBy_PageID(int p_slidePageID)
        {
            List<c_SlidePage> l_list = o_db.Get_List("SlidePage_Management:GetSlidePageBy_PageID",
                " SELECT * FROM SLIDES_PAGE WHERE pageID = @p_pageID " + Db_Manager.GetSorting("OldToNew"), cmd =>
            {
                cmd.Parameters.Add("@p_pageID", SqlDbType.Int).Value = p_slidePageID;
            }, Get_Data);
            return l_list.Count > 0 ? l_list[0] : new c_SlidePage();
        }
    }
}
