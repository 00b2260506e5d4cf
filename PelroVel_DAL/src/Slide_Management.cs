/*
 * Reads and writes rows of the SLIDES table through the shared Db_Manager helper, turning each row
 * into a c_Slide and each c_Slide back into named command parameters. Inserts and full updates
 * share Set_Parameters, so the column list stays the same in both, and every query that returns
 * rows maps them with Get_Data. The remaining methods are narrow updates that touch one or two
 * columns, plus a page count taken from the largest page number stored. Sort order for the list
 * queries is added as SQL text taken from Db_Manager.GetSorting.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;

namespace PelroVel_DAL
{
    /// <summary>
    /// Data access for the SLIDES table. Every method opens and closes its own connection, and
    /// exceptions are logged through ErrorWriter and never rethrown.
    /// </summary>
    public class Slide_Management
    {
        /// <summary>
        /// One Db_Manager per instance, used by every method; each call hands it a label for
        /// logging, the SQL text and a callback that fills in parameters.
        /// </summary>
        private Db_Manager o_db = new Db_Manager();

        /// <summary>
        /// Returns slide object from SQL reader
        /// </summary>
        private c_Slide Get_Data(SqlCeDataReader reader)
        {
            // Each column is tested for DBNull before it is cast, so a NULL column leaves that
            // field at whatever c_Slide starts it with instead of throwing.
            c_Slide slide = new c_Slide();

            // The casts are direct unboxing, so a column whose stored type differs from the cast
            // (for example a bigint id) throws rather than converting.
            if (reader["id"] != DBNull.Value)
            { slide.o_id = (int)reader["id"]; }
            if (reader["href"] != DBNull.Value)
            { slide.o_href = (string)reader["href"]; }
            if (reader["text"] != DBNull.Value)
            { slide.o_text = (string)reader["text"]; }
            if (reader["img"] != DBNull.Value)
            { slide.o_img = (string)reader["img"]; }
            if (reader["page"] != DBNull.Value)
            { slide.o_page = (int)reader["page"]; }
            if (reader["rank"] != DBNull.Value)
            { slide.o_rank = (int)reader["rank"]; }
            if (reader["dateCreated"] != DBNull.Value)
            { slide.o_dateCreated = (DateTime)reader["dateCreated"]; }
            if (reader["dateSynced"] != DBNull.Value)
            { slide.o_dateSynced = (DateTime)reader["dateSynced"]; }
            // The X and Y columns are read as double, matching the SqlDbType.Float used when
            // writing them.
            if (reader["X"] != DBNull.Value)
            { slide.o_X = (double)reader["X"]; }
            if (reader["Y"] != DBNull.Value)
            { slide.o_Y = (double)reader["Y"]; }

            return slide;
        }

        /// <summary>
        /// The parameters of a slide's columns, but its id
        /// </summary>
        private void Set_Parameters(SqlCeCommand cmd, c_Slide p_slide)
        {
            // Parameters are added by name, so the SQL in AddNewSlide and UpdateSlide must use
            // exactly these nine names; @p_id is left out so inserts can share this method.
            cmd.Parameters.Add("@p_href", SqlDbType.NVarChar).Value = p_slide.o_href;
            cmd.Parameters.Add("@p_text", SqlDbType.NVarChar).Value = p_slide.o_text;
            cmd.Parameters.Add("@p_img", SqlDbType.NVarChar).Value = p_slide.o_img;
            cmd.Parameters.Add("@p_page", SqlDbType.Int).Value = p_slide.o_page;
            cmd.Parameters.Add("@p_rank", SqlDbType.Int).Value = p_slide.o_rank;
            cmd.Parameters.Add("@p_dateCreated", SqlDbType.DateTime).Value = p_slide.o_dateCreated;
            cmd.Parameters.Add("@p_dateSynced", SqlDbType.DateTime).Value = p_slide.o_dateSynced;
            cmd.Parameters.Add("@p_X", SqlDbType.Float).Value = p_slide.o_X;
            cmd.Parameters.Add("@p_Y", SqlDbType.Float).Value = p_slide.o_Y;
        }

        /// <summary>
        /// Returns the new id, or 0 if anything fails. The slide's own o_id is set to it.
        /// </summary>
        public int AddNewSlide(c_Slide p_slide)
        {
            String selectSQL = "";
            selectSQL = selectSQL + " INSERT INTO SLIDES ";
            selectSQL = selectSQL + " ( [href], [text], [img], [page], [rank], [dateCreated], [dateSynced], [X], [Y] ) ";
            selectSQL = selectSQL + " VALUES ";
            selectSQL = selectSQL + " ( @p_href, @p_text, @p_img, @p_page, @p_rank, @p_dateCreated, @p_dateSynced, @p_X, @p_Y ) ";

            // AddNewSlide is the only caller here that passes true as the fourth argument, and its
            // result is taken as the new id.
            int ret = o_db.Execute("Slide_Management:AddNewSlide", selectSQL, cmd => Set_Parameters(cmd, p_slide), true);
            // A result of 0 leaves p_slide.o_id as it was, so a failed insert does not overwrite
            // an existing id with 0.
            if (ret != 0)
                p_slide.o_id = ret;
            return ret;
        }

        public bool UpdateSlide(c_Slide p_slide)
        {
            String selectSQL = "";
            selectSQL = selectSQL + " UPDATE SLIDES SET ";
            selectSQL = selectSQL + " [href] = @p_href, [text] = @p_text, [img] = @p_img, [page] = @p_page, [rank] = @p_rank, ";
            selectSQL = selectSQL + " [dateCreated] = @p_dateCreated, [dateSynced] = @p_dateSynced, [X] = @p_X, [Y] = @p_Y ";
            selectSQL = selectSQL + " WHERE id = @p_id ";

            // The WHERE clause matches on o_id, so a slide that was never inserted (o_id still 0
            // or unset) updates no row.
            o_db.Execute("Slide_Management:UpdateSlide", selectSQL, cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_slide.o_id;
                Set_Parameters(cmd, p_slide);
            });
            return true;
        }

        /// <summary>
        /// Stores a moved slide's X and Y, and its sync date, which marks it for a sync update.
        /// </summary>
        public bool UpdateSlidePosition(c_Slide p_slide)
        {
            // Only X, Y and dateSynced are written; href, text, rank, page and the other columns
            // stay as stored.
            o_db.Execute("Slide_Management:UpdateSlidePosition", " UPDATE SLIDES SET [X] = @p_X, [Y] = @p_Y, [dateSynced] = @p_dateSynced WHERE id = @p_id ", cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_slide.o_id;
                cmd.Parameters.Add("@p_X", SqlDbType.Float).Value = p_slide.o_X;
                cmd.Parameters.Add("@p_Y", SqlDbType.Float).Value = p_slide.o_Y;
                cmd.Parameters.Add("@p_dateSynced", SqlDbType.DateTime).Value = p_slide.o_dateSynced;
            });
            return true;
        }

        public bool RemoveSlide(int p_slideID)
        {
            // Only the SLIDES row is deleted; rows in SLIDE_KEYWORDS that point to this id are not
            // touched by this statement.
            o_db.Execute("Slide_Management:RemoveSlide", " DELETE FROM SLIDES WHERE id = @p_id ", cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_slideID;
            });
            return true;
        }

        /// <summary>
        /// Stores p_slide.o_rank + 1; p_slide itself is not changed.
        /// </summary>
        public bool SlideRankPlusOne(c_Slide p_slide)
        {
            o_db.Execute("Slide_Management:SlideRankPlusOne", " UPDATE SLIDES SET [rank] = @p_rank WHERE id = @p_id ", cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_slide.o_id;
                // The new rank is computed from the object, not the stored row: a slide whose
                // o_rank is 3 is stored with 4, and calling this twice with the same unchanged
                // object stores 4 both times.
                cmd.Parameters.Add("@p_rank", SqlDbType.Int).Value = p_slide.o_rank + 1;
            });
            return true;
        }

        /// <summary>
        /// Moves every slide on a page other than 0 one page on, for example page 2 becomes 3.
        /// </summary>
        public bool ShiftSlidesPageToNextPage()
        {
            // The shift runs in one statement over all rows; slides on pages 1, 2 and 5 end on 2,
            // 3 and 6, while page 0 slides stay on page 0.
            o_db.Execute("Slide_Management:ShiftSlidesPageToNextPage", " UPDATE SLIDES SET [page] = [page] + 1 WHERE [page] <> 0 ", cmd => { });
            return true;
        }

        public List<c_Slide> Get_SlidesList_ForPage(int page_id, string p_order = "NewToOld")
        {
            // The text from GetSorting is appended straight after the WHERE clause, so it has to
            // continue this statement as valid SQL.
            return o_db.Get_List("Slide_Management:Get_SlidesList_ForPage", " SELECT * FROM SLIDES WHERE page = @p_page " + Db_Manager.GetSorting(p_order), cmd =>
            {
                cmd.Parameters.Add("@p_page", SqlDbType.Int).Value = page_id;
            }, Get_Data);
        }

        /// <summary>
        /// The slides tagged with a keyword through SLIDE_KEYWORDS, on every page
        /// </summary>
        public List<c_Slide> Get_SlidesList_ForKeyword(int keywordId, string p_order = "NewToOld")
        {
            String selectSQL = "";
            selectSQL = selectSQL + " SELECT * FROM SLIDES ";
            // The IN subquery returns each slide once even if it has several SLIDE_KEYWORDS rows
            // for the same keyword.
            selectSQL = selectSQL + " WHERE id IN ( SELECT slide_id FROM SLIDE_KEYWORDS WHERE keyword_id = @p_keyword_id ) ";
            selectSQL = selectSQL + Db_Manager.GetSorting(p_order);

            return o_db.Get_List("Slide_Management:Get_SlidesList_ForKeyword", selectSQL, cmd =>
            {
                cmd.Parameters.Add("@p_keyword_id", SqlDbType.Int).Value = keywordId;
            }, Get_Data);
        }

        /// <summary>
        /// Returns the highest page number found, but never less than 1.
        /// </summary>
        public int Get_SlidePagesNum()
        {
            int pages = 1;
            // Every row is fully read and mapped just to find the largest page number.
            foreach (c_Slide slide in o_db.Get_List("Slide_Management:Get_SlidePagesNum", " SELECT * FROM SLIDES ", cmd => { }, Get_Data))
            {
                // Slides on pages 0, 2 and 5 give 5; an empty table, or one with only page 0
                // slides, gives 1.
                if (slide.o_page > pages)
                    pages = slide.o_page;
            }
            return pages;
        }
    }
}
