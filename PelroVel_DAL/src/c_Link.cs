/*
 * Holds one link record as public fields that start at zero, an empty string or a fixed early
 * date, together with its list of keyword records.
 */
using System;
using System.Collections.Generic;


namespace PelroVel_DAL
{
    public class c_Link
    {
        public int o_id = 0;
        public int o_category = 0;
        public string o_href = "";
        public string o_text = "";
        public string o_img = "";
        public int o_rank = 0;
        /// <summary>
        /// The three DateTime fields share this same starting value, so an unset date can be
        /// detected by comparing against it.
        /// </summary>
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);
        public DateTime o_dateSynced = new DateTime(1900, 1, 1);
        public int o_profile_id = 0;
        public string o_browser = "";
        public string o_archived = "";
        public int o_order = 0;
        public string o_openPopup = "";
        public DateTime o_dateExipred = new DateTime(1900, 1, 1);
        public double o_value = 0;
        /// <summary>
        /// Starts as an empty list, never null, so callers can add to it straight away.
        /// </summary>
        public List<c_LinkKeyword> o_keywords_list = new List<c_LinkKeyword>();

        public c_Link()
        {
        }
    }
}
