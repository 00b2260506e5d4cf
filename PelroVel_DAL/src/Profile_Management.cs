using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;

namespace PelroVel_DAL
{
    /// <summary>
    /// Data access for the PROFILES table. Every method opens and closes its own connection, and
    /// exceptions are logged through ErrorWriter and never rethrown.
    /// </summary>
    public class Profile_Management
    {
        private Db_Manager o_db = new Db_Manager();

        /// <summary>
        /// Returns profile object from SQL reader
        /// </summary>
        private c_Profile Get_Data(SqlCeDataReader reader)
        {
            c_Profile profile = new c_Profile();

            if (reader["id"] != DBNull.Value)
            { profile.o_Profile_ID = (int)reader["id"]; }
            if (reader["name"] != DBNull.Value)
            { profile.o_Profile_Name = (string)reader["name"]; }

            return profile;
        }

        /// <summary>
        /// Returns the new profile id, or 0 if anything fails
        /// </summary>
        public int AddNewProfile(c_Profile p_profile)
        {
            return o_db.Execute("Profile_Management:AddNewProfile", " INSERT INTO PROFILES ( [name] ) VALUES ( @p_name ) ", cmd =>
            {
                cmd.Parameters.Add("@p_name", SqlDbType.NVarChar).Value = p_profile.o_Profile_Name;
            }, true);
        }

        public bool UpdateProfile(c_Profile p_profile)
        {
            o_db.Execute("Profile_Management:UpdateProfile", " UPDATE PROFILES SET [name] = @p_name WHERE id = @p_id ", cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_profile.o_Profile_ID;
                cmd.Parameters.Add("@p_name", SqlDbType.NVarChar).Value = p_profile.o_Profile_Name;
            });
            return true;
        }

        public bool RemoveProfile(int p_profile_ID)
        {
            o_db.Execute("Profile_Management:RemoveProfile", " DELETE FROM PROFILES WHERE id = @p_id ", cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_profile_ID;
            });
            return true;
        }

        /// <summary>
        /// Id 0 is kept for the "All" entry, which is always first and is not sorted.
        /// Orders other than OldToNew and NewToOld leave the rows unsorted.
        /// </summary>
        public List<c_Profile> GetProfilesList(string p_order = "NewToOld")
        {
            List<c_Profile> profilesList = o_db.Get_List("Profile_Management:GetProfilesList",
                " SELECT * FROM PROFILES " + (p_order == "OldToNew" || p_order == "NewToOld" ? Db_Manager.GetSorting(p_order) : ""), cmd => { }, Get_Data);

            //add "All" Profile 
            c_Profile proD = new c_Profile();
            proD.o_Profile_ID = 0;
            proD.o_Profile_Name = "All";
            profilesList.Insert(0, proD);

            return profilesList;
        }

        /// <summary>
        /// If no profile has the id, a new empty c_Profile is returned, not null.
        /// </summary>
        public c_Profile GetProfileByID(int p_profileID)
        {
            List<c_Profile> l_list = o_db.Get_List("Profile_Management:GetProfileByID", " SELECT * FROM PROFILES WHERE id = @p_id ", cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_profileID;
            }, Get_Data);
            return l_list.Count > 0 ? l_list[0] : new c_Profile();
        }
    }
}
