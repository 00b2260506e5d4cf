/*
 * Holds one recorded click: its type, the link, category and profile involved, and the time.
 */
using System;

namespace NS_PelroVel
{
    public class c_Analytics
    {
        public int o_id;
        public ClickType o_clickType;
        public int o_Link_ID;
        public int o_Category_ID;
        public int o_Profile_ID;
        public System.DateTime o_visitTime = new DateTime(1900, 1, 1);
    }
}
