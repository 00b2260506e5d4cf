/*
 * Plain data holder for one link, with public fields only. Strings start empty and date fields
 * start at a fixed year-1900 placeholder, so a new instance has no null strings or zero dates.
 */
using System;

namespace NS_PelroVel
{
    public class c_Link
    {
        public int o_id = 0;
        public int o_category = 0;
        public int o_rank = 0;
        public int o_profile_id = 0;
        public int o_order = 0;
        public string o_href = "";
        public string o_text = "";
        public string o_img = "";
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);
        public DateTime o_dateSynced = new DateTime(1900, 1, 1);
        public string o_browser = "";
        public string o_archived = "";
        public string o_openPopup = "";
        public DateTime o_dateExipred = new DateTime(1900, 1, 1);
    }
}
