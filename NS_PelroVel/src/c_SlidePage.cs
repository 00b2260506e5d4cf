/*
 * A plain record for a slide page: ids, href, a page guid kept as a string, and creation and sync
 * times.
 */
using System;

namespace NS_PelroVel
{
    public class c_SlidePage
    {
        public c_SlidePage() { }

        public int o_id = 0;
        public int o_pageID = 0;
        public string o_href = "";
        public string o_pageGuid = "";
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);
        public DateTime o_dateSynced = new DateTime(1900, 1, 1);

    }
}
