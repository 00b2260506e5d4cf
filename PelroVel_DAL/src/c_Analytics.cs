/*
 * Plain record of one click: its type, the link, category and profile IDs, and visit time.
 */
using System;
using System.Data.SqlServerCe;

namespace PelroVel_DAL
{
    public class c_Analytics
    {
        public Int32 o_id;
        public ClickType o_clickType;
        public Int32 o_Link_ID;
        public Int32 o_Category_ID;
        public Int32 o_Profile_ID;
        public DateTime o_visitTime = new DateTime(1900, 1, 1);
    }
}
