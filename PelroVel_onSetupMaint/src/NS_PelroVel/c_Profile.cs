/*
 * Data holder for a profile; its creation date starts at DateTime.MinValue.
 */
using System;

namespace NS_PelroVel
{
    public class c_Profile
    {
        public int o_Profile_ID = 0;
        public string o_Profile_Name = "";
        public DateTime o_Date_Created = new DateTime();
    }
}
