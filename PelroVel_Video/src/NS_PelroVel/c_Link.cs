/*
 * A plain data holder for one link. Its fields mirror the attributes that Link_Manager reads and
 * writes, with empty strings and a fixed early date as defaults.
 */
using System;

namespace NS_PelroVel
{
    public class c_Link
    {
        public int o_id;
        public string o_href = "";
        public string o_text = "";
        public string o_img = "";
        public int o_category;
        public int o_rank;
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);
        public DateTime o_dateSynced = new DateTime(1900, 1, 1);
        public int o_profile_id;
        public int o_order;
        public string o_browser = "";
        public string o_archived = "";
        public string o_openPopup = "";

        public c_Link()
        {

        }
    }

}
