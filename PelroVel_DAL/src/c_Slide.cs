/*
 * Plain records for a slide, with position, link, text, image, page and timestamps, and the
 * keywords tied to it through slide_id.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;

namespace PelroVel_DAL
{
    public class c_Slide
    {
        public Int32 o_id;
        public Int32 o_rank;
        public Double o_X;
        public Double o_Y;
        public String o_href = "";
        public String o_text = "";
        public String o_img = "";
        /// <summary>
        /// Page defaults to 1.
        /// </summary>
        public Int32 o_page = 1;
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);
        public DateTime o_dateSynced = new DateTime(1900, 1, 1);
        /// <summary>
        /// Starts as an empty list, so callers can add keywords without a null check.
        /// </summary>
        public List<c_SlideKeyword> o_keywords_list = new List<c_SlideKeyword>();
    }

    public class c_SlideKeyword
    {
        public Int32 keyword_id;
        public Int32 keyword_group;
        public Int32 slide_id;
        public String keyword_name = "";
    }
}
