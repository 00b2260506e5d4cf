using System;

namespace PelroVel_DAL
{
    public class c_Profile
    {
        public int o_Profile_ID = 0;
        public string o_Profile_Name = "";
        /// <summary>
        /// The PROFILES table has no date column, so this stays at DateTime.MinValue when read.
        /// </summary>
        public DateTime o_Date_Created = new DateTime();
    }
}
