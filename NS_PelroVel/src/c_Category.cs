/*
 * A mutable category record tied to a profile id, with rank, order, name and image. Fields are
 * public, and new categories start editable.
 */
using System;

namespace NS_PelroVel
{
    public class c_Category
    {        
        public int o_id = 0;
        public int o_profile_id = 0;        
        public int o_rank = 0;
        public int o_order = 0;
        public string o_name = "";
        public string o_img = string.Empty;
        public bool o_editable = true;
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);

        public c_Category()
        {
        }
    }
}
