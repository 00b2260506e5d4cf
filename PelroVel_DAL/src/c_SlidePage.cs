/*
 * Plain record tying a page number to its href and GUID string, with creation and sync timestamps.
 */
using System;
using System.Data.SqlServerCe;

namespace PelroVel_DAL
{
    public class c_SlidePage
    {
        public Int32 o_id;
        public Int32 o_pageID;
        public String o_href = "";
        public String o_pageGuid = "";
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);
        public DateTime o_dateSynced = new DateTime(1900, 1, 1);
    }
}
