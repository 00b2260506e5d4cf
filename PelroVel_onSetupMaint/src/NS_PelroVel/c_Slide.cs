/*
 * Data holder for one slide, with an X and Y position held as doubles. The page starts at 1 and
 * the dates at a fixed year-1900 placeholder.
 */
using System;

namespace NS_PelroVel
{
    public class c_Slide
    {
        public int o_id = 0;
        public int o_rank = 0;
        public string o_href = "";
        public string o_text = "";
        public string o_img = "";
        public double o_X = 0;
        public double o_Y = 0;
        public int o_page = 1;
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);
        public DateTime o_dateSynced = new DateTime(1900, 1, 1);
    }
}
