/*
 * Plain category record tied to a profile; strings start empty, and categories are editable unless
 * o_editable is cleared.
 */
using System;
using System.Data.SqlServerCe;

namespace PelroVel_DAL
{
    public class c_Category
    {
        public Int32 o_id;
        public Int32 o_profile_id;
        public Int32 o_rank;
        public Int32 o_order;
        public String o_name = "";
        public String o_img = "";
        public Boolean o_editable = true;
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);
    }
}
