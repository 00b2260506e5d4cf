using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;

namespace PelroVel_DAL
{
    /// <summary>
    /// Data access for the CATS table. Every method opens and closes its own connection, and
    /// exceptions are logged through ErrorWriter and never rethrown.
    /// </summary>
    public class Category_Manager
    {
        private Db_Manager o_db = new Db_Manager();

        /// <summary>
        /// Returns category object from SQL reader
        /// </summary>
        private c_Category Get_Data(SqlCeDataReader reader)
        {
            c_Category cat = new c_Category();

            if (reader["id"] != DBNull.Value)
            { cat.o_id = (int)reader["id"]; }
            if (reader["name"] != DBNull.Value)
            { cat.o_name = (string)reader["name"]; }
            if (reader["img"] != DBNull.Value)
            { cat.o_img = (string)reader["img"]; }
            if (reader["dateCreated"] != DBNull.Value)
            { cat.o_dateCreated = (DateTime)reader["dateCreated"]; }
            if (reader["profile"] != DBNull.Value)
            { cat.o_profile_id = (int)reader["profile"]; }
            if (reader["order"] != DBNull.Value)
            { cat.o_order = (int)reader["order"]; }
            if (reader["rank"] != DBNull.Value)
            { cat.o_rank = (int)reader["rank"]; }

            return cat;
        }

        /// <summary>
        /// Add a new category to the application
        /// </summary>
        /// <returns>Returns new category ID, or 0 when none was obtained</returns>
        public int AddNewCategory(c_Category p_category)
        {
            String selectSQL = "";
            selectSQL = selectSQL + " INSERT INTO CATS ";
            selectSQL = selectSQL + " ( [name], [img], [dateCreated], [profile], [order], [rank] ) ";
            selectSQL = selectSQL + " VALUES ";
            selectSQL = selectSQL + " ( @p_name, @p_img, @p_dateCreated, @p_profile_id, @p_order, @p_rank ) ";

            return o_db.Execute("Category_Manager:AddNewCategory", selectSQL, cmd => Set_Parameters(cmd, p_category), true);
        }

        /// <summary>
        /// The parameters of a category's columns, but its id
        /// </summary>
        private void Set_Parameters(SqlCeCommand cmd, c_Category p_category)
        {
            cmd.Parameters.Add("@p_name", SqlDbType.NVarChar).Value = p_category.o_name;
            cmd.Parameters.Add("@p_img", SqlDbType.NVarChar).Value = p_category.o_img;
            cmd.Parameters.Add("@p_dateCreated", SqlDbType.DateTime).Value = p_category.o_dateCreated;
            cmd.Parameters.Add("@p_profile_id", SqlDbType.Int).Value = p_category.o_profile_id;
            cmd.Parameters.Add("@p_order", SqlDbType.Int).Value = p_category.o_order;
            cmd.Parameters.Add("@p_rank", SqlDbType.Int).Value = p_category.o_rank;
        }

        /// <summary>
        /// update a category
        /// </summary>
        public bool UpdateCategory(c_Category p_category)
        {
            String selectSQL = "";
            selectSQL = selectSQL + " UPDATE CATS SET ";
            selectSQL = selectSQL + " [name] = @p_name, [img] = @p_img, [dateCreated] = @p_dateCreated, ";
            selectSQL = selectSQL + " [profile] = @p_profile_id, [order] = @p_order, [rank] = @p_rank ";
            selectSQL = selectSQL + " WHERE id = @p_id ";

            o_db.Execute("Category_Manager:UpdateCategory", selectSQL, cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_category.o_id;
                Set_Parameters(cmd, p_category);
            });
            return true;
        }

        /// <summary>
        /// Sets the order of one category
        /// </summary>
        private void SetCategoryOrder(int p_id, int p_order)
        {
            o_db.Execute("Category_Manager:UpdateCategoryOrder", " UPDATE CATS SET [order] = @p_order WHERE id = @p_id ", cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_id;
                cmd.Parameters.Add("@p_order", SqlDbType.Int).Value = p_order;
            });
        }

        /// <summary>
        /// update the custom order of categories
        /// should be used when we change the order of a category or removes one. so the custom order is updated
        /// </summary>
        public bool UpdateCategoryOrder(c_Category p_category, c_Category p_Old_category)
        {
            // Every category from the old one onward in custom order moves down by one, then the
            // moved category takes its new order. Gaps are closed by CleanupCategoriesOrder.
            bool l_doIncrement = false;
            foreach (c_Category l_cat in GetCategoriesList("CustomOrder", "0"))
            {
                if (p_Old_category.o_id == l_cat.o_id)
                    l_doIncrement = true;

                if (l_doIncrement && l_cat.o_id != 0)
                    SetCategoryOrder(l_cat.o_id, l_cat.o_order + 1);
            }

            SetCategoryOrder(p_category.o_id, p_category.o_order);
            return true;
        }

        /// <summary>
        /// Renumbers the categories 1..n in their current custom order
        /// </summary>
        public bool CleanupCategoriesOrder()
        {
            int l_i = 1;
            foreach (c_Category l_cat in o_db.Get_List("Category_Manager:CleanupCategoriesOrder", " SELECT * FROM CATS " + Db_Manager.GetSorting("CustomOrder"), cmd => { }, Get_Data))
            {
                SetCategoryOrder(l_cat.o_id, l_i);
                l_i++;
            }
            return true;
        }

        /// <summary>
        /// remove a category
        /// </summary>
        public bool RemoveCategory(int p_categoryID)
        {
            o_db.Execute("Category_Manager:RemoveCategory", " DELETE FROM CATS WHERE id = @p_id ", cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_categoryID;
            });
            return true;
        }

        /// <summary>
        /// store the rank of a category; the caller raises o_rank before this call
        /// </summary>
        public bool CategoryRankPlusOne(c_Category p_category)
        {
            o_db.Execute("Category_Manager:CategoryRankPlusOne", " UPDATE CATS SET [rank] = @p_rank WHERE id = @p_id ", cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_category.o_id;
                cmd.Parameters.Add("@p_rank", SqlDbType.Int).Value = p_category.o_rank;
            });
            return true;
        }

        /// <summary>
        /// The "All Links" entry (id 0, no row) that heads every category list
        /// </summary>
        private c_Category AllLinks()
        {
            c_Category l_defaultCat = new c_Category();
            l_defaultCat.o_id = 0;
            l_defaultCat.o_name = "All Links";
            l_defaultCat.o_img = Root_Settings.DEF_IMAGE_NAME;
            l_defaultCat.o_editable = false;
            l_defaultCat.o_order = 0;
            return l_defaultCat;
        }

        /// <summary>
        /// Categories of one profile ("0" for all), headed by "All Links"
        /// </summary>
        public List<c_Category> GetCategoriesList(string p_order = "NewToOld", string p_profile = "0")
        {
            List<c_Category> l_catsList = o_db.Get_List("Category_Manager:GetCategoriesList",
                " SELECT * FROM CATS " + (p_profile != "0" ? " WHERE profile = @p_profileID " : "") + Db_Manager.GetSorting(p_order), cmd =>
                {
                    if (p_profile != "0")
                        cmd.Parameters.Add("@p_profileID", SqlDbType.NVarChar).Value = p_profile;
                }, Get_Data);
            l_catsList.Insert(0, AllLinks());
            return l_catsList;
        }

        /// <summary>
        /// Same as GetCategoriesList, but always across all profiles.
        /// </summary>
        public List<c_Category> Get_AllCategoriesList(string p_order = "NewToOld")
        {
            return GetCategoriesList(p_order, "0");
        }

        /// <summary>
        /// When the id is not found, a new empty c_Category is returned rather than null.
        /// </summary>
        public c_Category GetCategoryByID(int p_categoryID)
        {
            List<c_Category> l_list = o_db.Get_List("Category_Manager:GetCategoryByID", " SELECT * FROM CATS WHERE id = @p_id ", cmd =>
            {
                cmd.Parameters.Add("@p_id", SqlDbType.Int).Value = p_categoryID;
            }, Get_Data);
            return l_list.Count > 0 ? l_list[0] : new c_Category();
        }

        /// <summary>
        /// At most 20 categories after sorting, with no "All Links" entry.
        /// </summary>
        public List<c_Category> Get_Top20_CategoriesList(string p_order = "NewToOld", string p_profile = "0")
        {
            List<c_Category> l_catsList = GetCategoriesList(p_order, p_profile);
            l_catsList.RemoveAt(0);
            return l_catsList.GetRange(0, Math.Min(20, l_catsList.Count));
        }
    }
}
