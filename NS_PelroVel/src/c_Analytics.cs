/*
 * Holds one analytics record: a click of some ClickType with link, category and profile ids and a
 * visit time, all public fields.
 */
using System;

namespace NS_PelroVel
{
    public class c_Analytics
    {
        public c_Analytics() { }

        public Int32 o_id = 0;
        public ClickType o_clickType;
        public int o_Link_ID = 0;
        public int o_Category_ID = 0;
        public int o_Profile_ID = 0;
        public DateTime o_visitTime = new DateTime(1900, 1, 1);

    }    
}
