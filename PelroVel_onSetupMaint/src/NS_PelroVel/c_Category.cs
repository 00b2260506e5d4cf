/*
 * Holds one category of a profile: name, image, rank, order, an editable flag that defaults to
 * true, and a creation date.
 */
using System;

namespace NS_PelroVel
{
    public class c_Category
    {
        public int o_id;
        public int o_profile_id;
        public int o_rank;
        public int o_order;
        public string o_name = "";
        public string o_img = "";
        public bool o_editable = true;
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);

        public c_Category()
        {

        }
    }
}
