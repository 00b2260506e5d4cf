/*
 * Keeps the user's categories and settings in two XML files under the user's Personal (Documents)
 * folder, and applies one installer option to those settings. Category_Manager and
 * UserSettings_Manager each build their file path in the constructor. Their public methods then
 * load the file, find nodes by XPath, change or read them, and save, so no document is kept
 * between calls. New category ids come from an LID counter and the entry count from an NOE
 * counter, both attributes of the CATEGORIES root. Setup_RunOnStartup reads the settings first,
 * which creates missing default elements, and then writes the installer's AUTOSTARTUP value back.
 */
using System;
using System.Collections.Generic;

namespace NS_PelroVel
{
    /// <summary>
    /// Settings as read from SETTINGS.xml. Most flags keep the raw attribute text rather than a
    /// parsed value, so callers compare strings such as "0".
    /// </summary>
    public class c_UserSettings
    {
        public int o_CurrentProfile;
        public string o_KeysCombination = "";
        public string o_CategoriesLayout = "";
        public string o_WindowPositionTopMost = "";
        public string o_User_GUID = "";
        public string o_SyncEnabled = "";
        public string o_Order = "";
        public string o_SubmitExceptions = "";
        public string o_AutoStartUp = "";
        public string o_EnableAnalytics = "";
        /// <summary>
        /// GetUserSettings fills this with one entry for each of five fixed browser attributes on
        /// the Browsers element whose path is non-empty. SaveUserSettings never writes this list
        /// back.
        /// </summary>
        public List<c_Browser> o_browsers_arr = new List<c_Browser>();
        public c_RuntimeSettings o_runtimeSettings = new c_RuntimeSettings();
        /// <summary>
        /// Holds the br_version attribute of the PlayVieosInPlayer element, not that element's
        /// value attribute.
        /// </summary>
        public string o_PlayBrowserVersion = "";
    }
}

namespace PelroVel_onSetupMaint.application_run_sequence
{
    public class Setup_RunOnStartup
    {
        public Setup_RunOnStartup()
        {
        }

        /// <summary>
        /// GetUserSettings must run before the save. It adds a missing AutoStartUp element with
        /// value "0" and saves the file, while SaveUserSettings only changes elements that already
        /// exist. Without that read, the installer's value could be dropped. Exceptions from
        /// GetUserSettings are not caught here and reach the installer, and the bool returned by
        /// SaveUserSettings is ignored.
        /// </summary>
        public static void Setup(System.Configuration.Install.Installer p_installer)
        {
            PelroVel_DAL.c_UserSettings l_userSettings = new PelroVel_DAL.c_UserSettings();
            PelroVel_DAL.UserSettings_Manager l_settingsManager = new PelroVel_DAL.UserSettings_Manager();

            l_userSettings = l_settingsManager.GetUserSettings();

            
            string l_autoStartUp = p_installer.Context.Parameters["AUTOSTARTUP"];

            // An empty parameter is stored as "0". Any other text is stored exactly as given, for
            // example "1" stays "1".
            if (l_autoStartUp == "")
            {
                l_autoStartUp = "0";
            }

            l_userSettings.o_AutoStartUp = l_autoStartUp;
            l_settingsManager.SaveUserSettings(l_userSettings);
        }
    }
}

namespace NS_PelroVel
{
    /// <summary>
    /// Runtime-only state. UserSettings_Manager neither reads nor writes it to SETTINGS.xml.
    /// </summary>
    public class c_RuntimeSettings
    {
        public bool isNewVersionAvailable;
        public c_RuntimeSettings()
        {

        }

    }


    /// <summary>
    /// Reads and writes categories in Documents\PelroVel\data\CATS.xml. Each public method loads
    /// the file fresh and saves it back, so nothing is held between calls. Errors are logged and
    /// replaced by default return values rather than thrown.
    /// </summary>
    public class Category_Manager
    {
        /// <summary>
        /// Full path of CATS.xml, fixed once by the constructor and used by every load and save in
        /// this class.
        /// </summary>
        private string APP_PATH = "";

        public Category_Manager()
        {
            APP_PATH = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\CATS.xml";
        }

        /// <summary>
        /// Add a new category to the application
        /// </summary>
        public int AddNewCategory(c_Category p_category)
        {
            // Returns the new category's id, or 0 if any step throws.
            int l_recordedId = 0;
            try
            {
                // GetNextID has to run before this method loads the file. It saves the raised LID
                // and NOE counters itself, and the Load below then picks them up, so the final
                // Save keeps them. Example: LID="7" and NOE="3" give id 8, and the file ends with
                // LID="8", NOE="4" and the new element. If a later step fails, the counters stay
                // raised in the file and 0 is returned.
                int l_id = GetNextID();

                System.Xml.XmlDocument l_doc = new System.Xml.XmlDocument();
                // With no resolver, external DTDs or entities referenced by the file are not
                // fetched while loading. Every load in this file sets it the same way.
                l_doc.XmlResolver = null;

                l_doc.Load(APP_PATH);

                System.Xml.XmlElement l_elem = l_doc.CreateElement("category");


                System.Xml.XmlAttribute l_attrId = l_doc.CreateAttribute("id");
                l_attrId.Value = l_id.ToString();

                System.Xml.XmlAttribute l_attrName = l_doc.CreateAttribute("name");
                l_attrName.Value = p_category.o_name;

                System.Xml.XmlAttribute l_attrImg = l_doc.CreateAttribute("img");
                l_attrImg.Value = p_category.o_img;

                System.Xml.XmlAttribute l_attrDateCreated = l_doc.CreateAttribute("dateCreated");
                // ToString uses the current culture. Get_Data reads the value back with
                // DateTime.TryParse under the current culture, so the text round-trips only while
                // that culture stays the same.
                l_attrDateCreated.Value = p_category.o_dateCreated.ToString();

                System.Xml.XmlAttribute l_attrProfile = l_doc.CreateAttribute("profile");
                l_attrProfile.Value = p_category.o_profile_id.ToString();

                System.Xml.XmlAttribute l_attrOrder = l_doc.CreateAttribute("order");
                l_attrOrder.Value = p_category.o_order.ToString();

                System.Xml.XmlAttribute l_attrRank = l_doc.CreateAttribute("rank");
                l_attrRank.Value = p_category.o_rank.ToString();


                l_elem.SetAttributeNode(l_attrId);
                l_elem.SetAttributeNode(l_attrName);
                l_elem.SetAttributeNode(l_attrImg);
                l_elem.SetAttributeNode(l_attrDateCreated);
                l_elem.SetAttributeNode(l_attrProfile);
                l_elem.SetAttributeNode(l_attrOrder);
                l_elem.SetAttributeNode(l_attrRank);


                // The element is appended as the root's last child. Order in the returned lists
                // comes from Sort_List, not from file position.
                l_doc.DocumentElement.AppendChild(l_elem);

                l_doc.Save(APP_PATH);

                RefillCache(l_doc);

                // Set only after the save has succeeded, so any exception above leaves the return
                // value at 0.
                l_recordedId = l_id;
            }
            catch (Exception l_ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("Link_Manager:AddNewCategory", l_ex.Message, "");
            }

            return l_recordedId;
        }

        /// <summary>
        /// update a category
        /// </summary>
        public bool UpdateCategory(c_Category p_category)
        {
            // Returns false only when loading or saving throws. If no element has p_category's id,
            // the file is saved unchanged and true is still returned. All six attributes are
            // overwritten from p_category, and the id itself never changes.
            bool l_success = true;
            try
            {

                System.Xml.XmlDocument l_doc = new System.Xml.XmlDocument();
                l_doc.XmlResolver = null;

                l_doc.Load(APP_PATH);

                // Matches the id attribute as text, for example o_id 5 gives the test [@id='5'].
                System.Xml.XmlElement l_elem = l_doc.SelectSingleNode("//CATEGORIES/category[@id='" + p_category.o_id.ToString() + "']") as System.Xml.XmlElement;

                if (l_elem != null)
                {
                    l_elem.SetAttribute("name", p_category.o_name);
                    l_elem.SetAttribute("img", p_category.o_img);
                    l_elem.SetAttribute("dateCreated", p_category.o_dateCreated.ToString());
                    l_elem.SetAttribute("profile", p_category.o_profile_id.ToString());
                    l_elem.SetAttribute("order", p_category.o_order.ToString());
                    l_elem.SetAttribute("rank", p_category.o_rank.ToString());
                }

                l_doc.Save(APP_PATH);

                RefillCache(l_doc);

            }
            catch (Exception l_ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("Link_Manager:UpdateCategory", l_ex.Message, "");
                l_success = false;
            }

            return l_success;
        }

        /// <summary>
        /// update the custom order of categories
        /// should be used when we change the order of a category or removes one. so the custom order is updated
        /// </summary>
        public bool UpdateCategoryOrder(c_Category p_category, c_Category p_Old_category)
        {
            // Moves p_category into the slot held by p_Old_category. Every category from
            // p_Old_category's position onward, in custom order, gets its order raised by one, and
            // then p_category's element receives p_category.o_order. Example: A=1, B=2, C=3, with
            // p_Old_category B and p_category C carrying o_order 2. B becomes 3, C becomes 4 and
            // then 2, ending as A=1, C=2, B=3. Gaps such as a missing 4 can remain, and
            // CleanupCategoriesOrder closes them.
            bool l_success = true;
            try
            {
                System.Xml.XmlDocument l_doc = new System.Xml.XmlDocument();
                l_doc.XmlResolver = null;

                l_doc.Load(APP_PATH);

                bool l_doIncrement = false;

                // GetCategoriesList reads the file separately, before this method saves, so it
                // sees the same orders as l_doc. Its first entry is the "All Links" item with id
                // 0, which has no element in the file and is skipped by the null check below.
                List<c_Category> l_catsList = GetCategoriesList("CustomOrder", "0");


                foreach (c_Category l_cat in l_catsList)
                {
                    if (p_Old_category.o_id == l_cat.o_id)
                    { //we found the 'to change' category in the list
                        // The flag is set before the increment check, so p_Old_category's own
                        // order is raised too, not just the ones after it.
                        l_doIncrement = true;
                    }
                    if (l_doIncrement)
                    { //all the next category should increment their order (all the next in the list)
                        System.Xml.XmlElement l_elemInner = l_doc.SelectSingleNode("//CATEGORIES/category[@id='" + l_cat.o_id.ToString() + "']") as System.Xml.XmlElement;

                        if (l_elemInner != null)
                        {
                            string l_orderText = l_elemInner.GetAttribute("order");
                            int l_order = 0;

                            // A missing or non-numeric order parses as 0 and is written back as 1.
                            int.TryParse(l_orderText, out l_order);

                            l_order = l_order + 1;

                            l_elemInner.SetAttribute("order", l_order.ToString());

                          
                        }
                    }
                }

                // Written after the shift, so if p_category was in the shifted range, its raised
                // order is replaced by the value the caller chose.
                System.Xml.XmlElement l_elem = l_doc.SelectSingleNode("//CATEGORIES/category[@id='" + p_category.o_id.ToString() + "']") as System.Xml.XmlElement;

                if (l_elem != null)
                {
                    l_elem.SetAttribute("order", p_category.o_order.ToString());
                }

                l_doc.Save(APP_PATH);

                RefillCache(l_doc);



            }
            catch (Exception l_ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("Link_Manager:UpdateLink", l_ex.Message, "");
                l_success = false;
            }

            return l_success;
        }



        /// <summary>
        /// Renumbers all categories 1, 2, 3… in their current custom order and removes gaps and
        /// duplicates. Returns false only if loading or saving throws. Categories with equal order
        /// can come out in either order, because List.Sort does not keep the original order of
        /// equal items.
        /// </summary>
        public bool CleanupCategoriesOrder()
        {
            bool l_success = true;
            try
            {
                System.Xml.XmlDocument l_doc = new System.Xml.XmlDocument();
                l_doc.XmlResolver = null;

                l_doc.Load(APP_PATH);

                List<c_Category> l_catsList = GetCategoriesList("CustomOrder", "0");

                // Numbering starts at 1, and l_i only advances when an element is found. The id-0
                // "All Links" entry therefore takes no number. Example: orders 2, 5, 5, 9 become
                // 1, 2, 3, 4.
                int l_i = 1;
                foreach (c_Category l_cat in l_catsList)
                {
                    System.Xml.XmlElement l_elemInner = l_doc.SelectSingleNode("//CATEGORIES/category[@id='" + l_cat.o_id.ToString() + "']") as System.Xml.XmlElement;

                    if (l_elemInner != null)
                    {
                        l_elemInner.SetAttribute("order", l_i.ToString());
                        l_i++;                       
                    }
                }

                l_doc.Save(APP_PATH);

                RefillCache(l_doc);

            }
            catch (Exception l_ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("Link_Manager:UpdateLink", l_ex.Message, "");
                l_success = false;
            }

            return l_success;
        }
        

        /// <summary>
        /// remove a category
        /// </summary>
        public bool RemoveCategory(int p_categoryID)
        {
            // Removes the element and lowers NOE by one. LID is left as it is, so the removed id
            // is not handed out again. A missing NOE parses as 0 and is saved as -1.
            bool l_success = true;
            try
            {
                System.Xml.XmlDocument l_doc = new System.Xml.XmlDocument();
                l_doc.XmlResolver = null;

                l_doc.Load(APP_PATH);

                System.Xml.XmlElement l_root = l_doc.SelectSingleNode("//CATEGORIES") as System.Xml.XmlElement;
                System.Xml.XmlNode l_elem = l_doc.SelectSingleNode("//CATEGORIES/category[@id='" + p_categoryID.ToString() + "']");
                // If no category has this id, l_elem is null and RemoveChild throws. The exception
                // is logged, the file is not saved and false is returned.
                l_root.RemoveChild(l_elem);

                int l_noe = 0;
                string l_noeText = l_root.GetAttribute("NOE");

                int.TryParse(l_noeText, out l_noe);
                l_noe = l_noe - 1;

                l_root.SetAttribute("NOE", l_noe.ToString());

                l_doc.Save(APP_PATH);

                RefillCache(l_doc);

            }
            catch (Exception l_ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("Link_Manager:RemoveCategory", l_ex.Message, "");
                l_success = false;
            }

            return l_success;
        }

 /// <summary>
 /// store the rank of a category
 /// </summary>
        public bool CategoryRankPlusOne(c_Category p_category)
        {
            // Writes p_category.o_rank to the file exactly as given, and no one is added here. If
            // no element has the id, the file is saved unchanged.
            bool l_success = true;
            try
            {
                System.Xml.XmlDocument l_doc = new System.Xml.XmlDocument();
                l_doc.XmlResolver = null;

                l_doc.Load(APP_PATH);

                System.Xml.XmlElement l_elem = l_doc.SelectSingleNode("//CATEGORIES/category[@id='" + p_category.o_id.ToString() + "']") as System.Xml.XmlElement;

                if (l_elem != null)
                {
                    l_elem.SetAttribute("rank", p_category.o_rank.ToString());

                }

                l_doc.Save(APP_PATH);

                RefillCache(l_doc);

            }
            catch (Exception l_ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("Category_Manager:CategoryRankPlusOne", l_ex.Message, "");
            }

            return l_success;
        }






        /// <summary>
        /// LID holds the last id handed out and NOE the number of categories. Both are raised by
        /// one and saved at once, and the new LID is returned. Example: LID="12" gives 13. A
        /// missing or non-numeric LID parses as 0, so the first id is 1.
        /// </summary>
        private int GetNextID()
        {
            int l_id = 0;
            try
            {
                // If the file cannot be loaded, Get_CategoriesDocument returns an empty document.
                // SelectSingleNode then yields null, GetAttribute throws, and the catch below
                // leaves the returned id at 0.
                System.Xml.XmlDocument l_doc = Get_CategoriesDocument();

                System.Xml.XmlElement l_elem = l_doc.SelectSingleNode("//CATEGORIES") as System.Xml.XmlElement;

                int l_lid = 0;
                string l_attrText = l_elem.GetAttribute("LID");

                int.TryParse(l_attrText, out l_lid);
                l_lid = l_lid+ 1;

                l_id = l_lid;

                l_elem.SetAttribute("LID", l_lid.ToString());



                int l_noe = 0;
                l_attrText = l_elem.GetAttribute("NOE");

                int.TryParse(l_attrText, out l_noe);
                l_noe = l_noe + 1;

                l_elem.SetAttribute("NOE", l_noe.ToString());




                l_doc.Save(APP_PATH);

                RefillCache(l_doc);

            }
            catch (Exception l_ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("Link_Manager:GetNextID", l_ex.Message, "");
            }

            return l_id;
        }

        /// <summary>
        /// Turns one category element into a c_Category. It returns null when the element belongs
        /// to another profile or its id cannot be parsed, and callers then drop it.
        /// </summary>
        private c_Category Get_Data(System.Xml.XmlElement p_elem, string p_profile = "0")
        {
            c_Category l_cat = new c_Category();
            try
            {
                // A p_profile of "0" means no filter. Otherwise the profile attribute is compared
                // as text, so "01" does not match "1".
                if (p_profile != "0" && p_elem.GetAttribute("profile") != p_profile)
                {
                    return null;
                }

                // int.Parse throws on a missing or non-numeric id. The catch below turns that into
                // null.
                l_cat.o_id = int.Parse(p_elem.GetAttribute("id"));
                l_cat.o_name = p_elem.GetAttribute("name");
                l_cat.o_img = p_elem.GetAttribute("img");

                DateTime l_dateCreated;
                l_dateCreated = new DateTime();
                // If parsing fails, the out value is DateTime.MinValue, not the DateTime set on
                // the line above.
                DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out l_dateCreated);
                l_cat.o_dateCreated = l_dateCreated;

                int l_id;
                l_id = 0;
                int.TryParse(p_elem.GetAttribute("profile"), out l_id);
                l_cat.o_profile_id = l_id;

                int l_Order;
                l_Order = 0;
                int.TryParse(p_elem.GetAttribute("order"), out l_Order);
                l_cat.o_order = l_Order;

                int l_rank;
                l_rank = 0;
                int.TryParse(p_elem.GetAttribute("rank"), out l_rank);
                l_cat.o_rank = l_rank;
            }
            catch (Exception)
            {
                l_cat = null;
            }

            return l_cat;
        }

        /// <summary>
        /// Sorts the list in place by the named order. Any other name, including an empty one,
        /// leaves the file's element order.
        /// </summary>
        private void Sort_List(ref List<c_Category> p_catssList, string p_order)
        {
            switch (p_order)
            {
                case "OldToNew":
                    p_catssList.Sort(CompareCategories_OldToNew);
                    break;
                case "NewToOld":
                    p_catssList.Sort(CompareCategories_NewToOld);
                    break;
                case "TopVisited":
                    p_catssList.Sort(CompareLinks_TopVisited);
                    break;
                case "CustomOrder":
                    p_catssList.Sort(CompareCategories_CustomOrder);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the categories of one profile ("0" for all), sorted, with the "All Links" entry
        /// first. If the file cannot be loaded, no category elements are found, and the list holds
        /// only that entry.
        /// </summary>
        public List<c_Category> GetCategoriesList(string p_order = "NewToOld", string p_profile = "0")
        {
            List<c_Category> l_catsList = new List<c_Category>();

            try
            {
                System.Xml.XmlDocument l_doc = Get_CategoriesDocument();


                // The absolute path matches only category elements directly under a root named
                // CATEGORIES.
                System.Xml.XmlNodeList l_nodeList = l_doc.SelectNodes("/CATEGORIES/category");
                foreach (System.Xml.XmlElement l_elem in l_nodeList)
                {
                    c_Category l_cat = Get_Data(l_elem, p_profile);
                    if (l_cat != null)
                    {
                        l_catsList.Add(l_cat);
                    }

                }

                Sort_List(ref l_catsList, p_order);



                // Inserted after sorting, so it is always at index 0 whatever order was asked for.
                // Its id 0 never collides with file ids, which GetNextID starts at 1.
                c_Category l_defaultCat = new c_Category();
                l_defaultCat.o_id = 0;
                l_defaultCat.o_name = "All Links";
                l_defaultCat.o_img = "Fav-LinksDefault.png";
                l_defaultCat.o_editable = false;
                l_defaultCat.o_order = 0;
                l_catsList.Insert(0, l_defaultCat);

                
            }
            catch (Exception l_ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("Link_Manager:GetCategoriesList", l_ex.Message, "");
            }

            return l_catsList;
        }

        /// <summary>
        /// Same as GetCategoriesList with the profile filter fixed to "0", so every parseable
        /// category is included.
        /// </summary>
        public List<c_Category> Get_AllCategoriesList(string p_order = "NewToOld")
        {
            List<c_Category> l_catsList = new List<c_Category>();

            try
            {
                System.Xml.XmlDocument l_doc = Get_CategoriesDocument();


                System.Xml.XmlNodeList l_nodeList = l_doc.SelectNodes("/CATEGORIES/category");
                foreach (System.Xml.XmlElement l_elem in l_nodeList)
                {
                    c_Category l_cat = Get_Data(l_elem, "0");
                    if (l_cat != null)
                    {
                        l_catsList.Add(l_cat);
                    }

                }

                Sort_List(ref l_catsList, p_order);



                c_Category l_defaultCat = new c_Category();
                l_defaultCat.o_id = 0;
                l_defaultCat.o_name = "All Links";
                l_defaultCat.o_img = "Fav-LinksDefault.png";
                l_defaultCat.o_editable = false;
                l_defaultCat.o_order = 0;
                l_catsList.Insert(0, l_defaultCat);


            }
            catch (Exception l_ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("Link_Manager:GetCategoriesList", l_ex.Message, "");
            }

            return l_catsList;
        }

        /// <summary>
        /// Returns the matching category, or a freshly constructed c_Category when the id is not
        /// found or cannot be read. No profile filter is applied, because Get_Data gets its default
        /// "0". The loaded document is saved back to the same path afterward.
        /// </summary>
        public c_Category GetCategoryByID(int p_linkID)
        {
            c_Category l_cat = new c_Category();

            try
            {
                System.Xml.XmlDocument l_doc = Get_CategoriesDocument();

                System.Xml.XmlElement l_elem = l_doc.SelectSingleNode("//CATEGORIES/category[@id='" + p_linkID.ToString() + "']") as System.Xml.XmlElement;

                if (l_elem != null)
                {
                    c_Category l_foundCat = Get_Data(l_elem);
                    if (l_foundCat != null)
                    {
                        l_cat = l_foundCat;
                    }
                }

                l_doc.Save(APP_PATH);
            }
            catch (Exception l_ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("Link_Manager:GetCategoryByID", l_ex.Message, "");
            }

            return l_cat;
        }

        /// <summary>
        /// Returns at most the first 20 categories after filtering and sorting, with no "All Links"
        /// entry added.
        /// </summary>
        public List<c_Category> Get_Top20_CategoriesList(string p_order = "NewToOld", string p_profile = "0")
        {
            List<c_Category> l_catsList = new List<c_Category>();

            try
            {
                System.Xml.XmlDocument l_doc = Get_CategoriesDocument();

                List<c_Category> l_LinksAll = new List<c_Category>();

                System.Xml.XmlNodeList l_nodeList = l_doc.SelectNodes("/CATEGORIES/category");
                foreach (System.Xml.XmlElement l_elem in l_nodeList)
                {
                    c_Category l_cat = Get_Data(l_elem, p_profile);
                    if (l_cat != null)
                    {
                        l_LinksAll.Add(l_cat);
                    }

                }

                Sort_List(ref l_LinksAll, p_order);

                // Example: 35 matching categories give the first 20 in sorted order, and 7 give
                // all 7.
                int l_numberOfItems = 20;

                if (l_LinksAll.Count < 20)
                {
                    l_numberOfItems = l_LinksAll.Count;
                }

                for (int i = 0; i < l_numberOfItems; i++)
                {
                    l_catsList.Add(l_LinksAll[i]);
                }
            }
            catch (Exception l_ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("Link_Manager:Get_Top20_CategoriesList", l_ex.Message, "");
            }

            return l_catsList;
        }

            
      

        private void RefillCache(System.Xml.XmlDocument p_doc)
        {
        }

        /// <summary>
        /// loads the document of categories from the file
        /// </summary>
        private System.Xml.XmlDocument Get_CategoriesDocument()
        {
            // Loads CATS.xml, and if that throws, tries once more with a new document. If the
            // second attempt works, its document is returned, but the first error is still logged.
            // If it fails too, the new document from that attempt is returned and the first error
            // is logged.
            System.Xml.XmlDocument l_returnDoc = new System.Xml.XmlDocument();
            try
            {
                l_returnDoc = new System.Xml.XmlDocument();
                l_returnDoc.XmlResolver = null;
                l_returnDoc.Load(APP_PATH);

            }
            catch (Exception l_ex)
            {
                try
                {
                    l_returnDoc = new System.Xml.XmlDocument();
                    l_returnDoc.XmlResolver = null;
                    l_returnDoc.Load(APP_PATH);
                }
                catch (Exception)
                {
             
                }
                NS_PelroVel.ErrorWriter.WriteError("Category_Manager:Get_CategoriesDocument", l_ex.Message, "");
            }
            return l_returnDoc;
        }

        /// <summary>
        /// Ascending by the stored order attribute. Used by the custom-order methods above, so
        /// order 1 comes first.
        /// </summary>
        private static int CompareCategories_CustomOrder(c_Category x, c_Category y)
        {
            return x.o_order.CompareTo(y.o_order);
        }

        /// <summary>
        /// Highest rank first, for example ranks 3, 9, 1 sort as 9, 3, 1.
        /// </summary>
        private static int CompareLinks_TopVisited(c_Category x, c_Category y)
        {
            return y.o_rank.CompareTo(x.o_rank);//reverse order
        }

        /// <summary>
        /// Ascending id. Ids assigned by GetNextID rise with each addition, so earlier-added
        /// categories come first.
        /// </summary>
        private static int CompareCategories_OldToNew(c_Category x, c_Category y)
        {
            return x.o_id.CompareTo(y.o_id);
        }

        /// <summary>
        /// Descending id, which puts the most recently added categories first. This is the default
        /// for the list methods.
        /// </summary>
        private static int CompareCategories_NewToOld(c_Category x, c_Category y)
        {
            return y.o_id.CompareTo(x.o_id);//reverse order
        }
    }
}

namespace NS_PelroVel
{
    public class c_SlidePage
    {
        public int o_id;

        public int o_pageID;
        public string o_href = "";
        public string o_pageGuid = "";
        /// <summary>
        /// Both dates start at 1 January 1900 instead of DateTime.MinValue.
        /// </summary>
        public DateTime o_dateCreated = new DateTime(1900, 1, 1);
        public DateTime o_dateSynced = new DateTime(1900, 1, 1);
    }
    

    /// <summary>
    /// Reads and writes SETTINGS.xml in Documents\PelroVel\data. Every value is kept as text in a
    /// "value" attribute of a child of SETTINGS.
    /// </summary>
    public class UserSettings_Manager
    {
        private string APP_PATH = "";
        public UserSettings_Manager()
        {
            // Full path of SETTINGS.xml, fixed once here and used by both methods.
            APP_PATH = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\SETTINGS.xml";
        }

        /// <summary>
        /// Reads each known setting from the file. For Sync, Order, SubmitExceptions, AutoStartUp,
        /// CurrentProfile, Analytics and PlayVieosInPlayer, a missing element is created with a
        /// default, and the file is saved at the end. KeyCombination, CategoriesLayout,
        /// WindowPositionTopMost and Browsers are not created, and their fields keep their initial
        /// values.
        /// </summary>
        public c_UserSettings GetUserSettings()
        {
            c_UserSettings l_UserSettings = new c_UserSettings();

            System.Xml.XmlDocument l_doc = new System.Xml.XmlDocument();
            l_doc.XmlResolver = null;

            // Not inside a try block, so a missing or malformed file throws to the caller.
            // Setup_RunOnStartup relies on that reaching the installer.
            l_doc.Load(APP_PATH);

            System.Xml.XmlElement l_elem = l_doc.SelectSingleNode("//SETTINGS/KeyCombination") as System.Xml.XmlElement;
            if (l_elem != null)
            {
                l_UserSettings.o_KeysCombination = l_elem.GetAttribute("value");
            }

            l_elem = l_doc.SelectSingleNode("//SETTINGS/CategoriesLayout") as System.Xml.XmlElement;
            if (l_elem != null)
            {
                l_UserSettings.o_CategoriesLayout = l_elem.GetAttribute("value");
            }

            l_elem = l_doc.SelectSingleNode("//SETTINGS/WindowPositionTopMost") as System.Xml.XmlElement;
            if (l_elem != null)
            {
                l_UserSettings.o_WindowPositionTopMost = l_elem.GetAttribute("value");
            }


            l_elem = l_doc.SelectSingleNode("//SETTINGS/Sync") as System.Xml.XmlElement;
            if (l_elem != null)
            {
                l_UserSettings.o_SyncEnabled = l_elem.GetAttribute("value");
                l_UserSettings.o_User_GUID = l_elem.GetAttribute("user_GUID");
            }
            else
            {
                // A missing Sync element is added with value "0" and an empty user_GUID. It exists
                // only in memory until the save at the end of this method.
                System.Xml.XmlNode l_node_Element = l_doc.CreateElement("Sync");
                System.Xml.XmlAttribute l_attr_Value = l_node_Element.OwnerDocument.CreateAttribute("value");
                l_attr_Value.Value = "0";
                l_node_Element.Attributes.Append(l_attr_Value);

                System.Xml.XmlAttribute l_attr_GUID = l_node_Element.OwnerDocument.CreateAttribute("user_GUID");
                l_attr_GUID.Value = "";
                l_node_Element.Attributes.Append(l_attr_GUID);

                // Needs a SETTINGS element in the file. Without one, l_elem is null and
                // AppendChild throws.
                l_elem = l_doc.SelectSingleNode("//SETTINGS") as System.Xml.XmlElement;
                l_elem.AppendChild(l_node_Element);

                l_UserSettings.o_SyncEnabled = "0";
                l_UserSettings.o_User_GUID = "";
            }


            l_elem = l_doc.SelectSingleNode("//SETTINGS/Order") as System.Xml.XmlElement;
            if (l_elem != null)
            {
                l_UserSettings.o_Order = l_elem.GetAttribute("value");
            }
            else
            {
                System.Xml.XmlNode l_node_Element = l_doc.CreateElement("Order");
                System.Xml.XmlAttribute l_attr_Value = l_node_Element.OwnerDocument.CreateAttribute("value");
                l_attr_Value.Value = "NewToOld";
                l_node_Element.Attributes.Append(l_attr_Value);



                l_elem = l_doc.SelectSingleNode("//SETTINGS") as System.Xml.XmlElement;
                l_elem.AppendChild(l_node_Element);

                l_UserSettings.o_Order = "NewToOld";
            }



            l_elem = l_doc.SelectSingleNode("//SETTINGS/SubmitExceptions") as System.Xml.XmlElement;
            if (l_elem != null)
            {
                l_UserSettings.o_SubmitExceptions = l_elem.GetAttribute("value");
            }
            else
            {
                System.Xml.XmlNode l_node_Element = l_doc.CreateElement("SubmitExceptions");
                System.Xml.XmlAttribute l_attr_Value = l_node_Element.OwnerDocument.CreateAttribute("value");
                l_attr_Value.Value = "0";
                l_node_Element.Attributes.Append(l_attr_Value);



                l_elem = l_doc.SelectSingleNode("//SETTINGS") as System.Xml.XmlElement;
                l_elem.AppendChild(l_node_Element);

                l_UserSettings.o_SubmitExceptions = "0";
            }


            l_elem = l_doc.SelectSingleNode("//SETTINGS/AutoStartUp") as System.Xml.XmlElement;
            if (l_elem != null)
            {
                l_UserSettings.o_AutoStartUp = l_elem.GetAttribute("value");

            }
            else
            {
                System.Xml.XmlNode l_node_Element = l_doc.CreateElement("AutoStartUp");

                System.Xml.XmlAttribute l_attr_Value = l_node_Element.OwnerDocument.CreateAttribute("value");
                l_attr_Value.Value = "0";
                l_node_Element.Attributes.Append(l_attr_Value);



                l_elem = l_doc.SelectSingleNode("//SETTINGS") as System.Xml.XmlElement;
                l_elem.AppendChild(l_node_Element);

                l_UserSettings.o_AutoStartUp = "0";
            }


            // A value that does not parse as an int gives profile 0. A missing element is created
            // with an empty value, which also reads as 0 on later calls.
            l_elem = l_doc.SelectSingleNode("//SETTINGS/CurrentProfile") as System.Xml.XmlElement;
            if (l_elem != null)
            {
                int l_id;
                l_id = 0;
                if (!int.TryParse(l_elem.GetAttribute("value"), out l_id))
                {
                    l_id = 0;
                }

                l_UserSettings.o_CurrentProfile = l_id;
            }
            else
            {
                System.Xml.XmlNode l_node_Element = l_doc.CreateElement("CurrentProfile");

                System.Xml.XmlAttribute l_attr_Value = l_node_Element.OwnerDocument.CreateAttribute("value");
                l_attr_Value.Value = "";
                l_node_Element.Attributes.Append(l_attr_Value);



                l_elem = l_doc.SelectSingleNode("//SETTINGS") as System.Xml.XmlElement;
                l_elem.AppendChild(l_node_Element);

                l_UserSettings.o_CurrentProfile = 0;
            }


            // Without a Browsers element, nothing is created, and o_browsers_arr stays empty.
            l_elem = l_doc.SelectSingleNode("//SETTINGS/Browsers") as System.Xml.XmlElement;
            if (l_elem != null)
            {
                c_Browser l_browser_iexplore = new c_Browser();
                l_browser_iexplore.o_BrowserName = "iexplore";
                l_browser_iexplore.o_BrowserPath = l_elem.GetAttribute("iexplore");
                if (l_browser_iexplore.o_BrowserPath != "")
                {
                    l_UserSettings.o_browsers_arr.Add(l_browser_iexplore);
                }

                c_Browser l_browser_firefox = new c_Browser();
                l_browser_firefox.o_BrowserName = "firefox";
                l_browser_firefox.o_BrowserPath = l_elem.GetAttribute("firefox");
                if (l_browser_firefox.o_BrowserPath != "")
                {
                    l_UserSettings.o_browsers_arr.Add(l_browser_firefox);
                }

                c_Browser l_browser_chrome = new c_Browser();
                l_browser_chrome.o_BrowserName = "chrome";
                l_browser_chrome.o_BrowserPath = l_elem.GetAttribute("chrome");
                if (l_browser_chrome.o_BrowserPath != "")
                {
                    l_UserSettings.o_browsers_arr.Add(l_browser_chrome);
                }

                c_Browser l_browser_safari = new c_Browser();
                l_browser_safari.o_BrowserName = "safari";
                l_browser_safari.o_BrowserPath = l_elem.GetAttribute("safari");
                if (l_browser_safari.o_BrowserPath != "")
                {
                    l_UserSettings.o_browsers_arr.Add(l_browser_safari);
                }

                c_Browser l_browser_opera = new c_Browser();
                l_browser_opera.o_BrowserName = "opera";
                l_browser_opera.o_BrowserPath = l_elem.GetAttribute("opera");
                if (l_browser_opera.o_BrowserPath != "")
                {
                    l_UserSettings.o_browsers_arr.Add(l_browser_opera);
                }
            }


            l_elem = l_doc.SelectSingleNode("//SETTINGS/Analytics") as System.Xml.XmlElement;
            if (l_elem != null)
            {
                l_UserSettings.o_EnableAnalytics = l_elem.GetAttribute("value");
            }
            else
            {
                System.Xml.XmlNode l_node_Element = l_doc.CreateElement("Analytics");
                System.Xml.XmlAttribute l_attr_Value = l_node_Element.OwnerDocument.CreateAttribute("value");
                l_attr_Value.Value = "";
                l_node_Element.Attributes.Append(l_attr_Value);

                l_elem = l_doc.SelectSingleNode("//SETTINGS") as System.Xml.XmlElement;
                l_elem.AppendChild(l_node_Element);

                l_UserSettings.o_EnableAnalytics = "";
            }

            // Only br_version is read into the settings. The value attribute is created with "0"
            // but is never returned.
            l_elem = l_doc.SelectSingleNode("//SETTINGS/PlayVieosInPlayer") as System.Xml.XmlElement;
            if (l_elem != null)
            {
                l_UserSettings.o_PlayBrowserVersion = l_elem.GetAttribute("br_version");
            }
            else
            {
                System.Xml.XmlNode l_node_Element = l_doc.CreateElement("PlayVieosInPlayer");

                System.Xml.XmlAttribute l_attr_Value = l_node_Element.OwnerDocument.CreateAttribute("value");
                l_attr_Value.Value = "0";
                l_node_Element.Attributes.Append(l_attr_Value);

                System.Xml.XmlAttribute l_attr_br_value = l_node_Element.OwnerDocument.CreateAttribute("br_version");
                l_attr_br_value.Value = "0";
                l_node_Element.Attributes.Append(l_attr_br_value);

                l_elem = l_doc.SelectSingleNode("//SETTINGS") as System.Xml.XmlElement;
                l_elem.AppendChild(l_node_Element);

                l_UserSettings.o_PlayBrowserVersion = "0";
            }

            // Saved on every call, even when nothing was added, so the defaults created above
            // become part of the file.
            l_doc.Save(APP_PATH);



            return l_UserSettings;
        }


        /// <summary>
        /// Overwrites only elements that already exist. It writes nothing for Browsers and creates
        /// no missing elements, which is why GetUserSettings should run first on a new file.
        /// Returns false and logs the error if loading or saving throws.
        /// </summary>
        public bool SaveUserSettings(c_UserSettings p_userSettings)
        {
            bool l_success = true;
            try
            {
                System.Xml.XmlDocument l_doc = new System.Xml.XmlDocument();
                l_doc.XmlResolver = null;

                l_doc.Load(APP_PATH);

                System.Xml.XmlElement l_elem = l_doc.SelectSingleNode("//SETTINGS/KeyCombination") as System.Xml.XmlElement;
                if (l_elem != null)
                {
                    l_elem.SetAttribute("value", p_userSettings.o_KeysCombination);
                }

                l_elem = l_doc.SelectSingleNode("//SETTINGS/CategoriesLayout") as System.Xml.XmlElement;
                if (l_elem != null)
                {
                    l_elem.SetAttribute("value", p_userSettings.o_CategoriesLayout);
                }

                l_elem = l_doc.SelectSingleNode("//SETTINGS/WindowPositionTopMost") as System.Xml.XmlElement;
                if (l_elem != null)
                {
                    l_elem.SetAttribute("value", p_userSettings.o_WindowPositionTopMost);
                }

                l_elem = l_doc.SelectSingleNode("//SETTINGS/Sync") as System.Xml.XmlElement;
                if (l_elem != null)
                {
                    l_elem.SetAttribute("value", p_userSettings.o_SyncEnabled);
                    l_elem.SetAttribute("user_GUID", p_userSettings.o_User_GUID);
                }


                l_elem = l_doc.SelectSingleNode("//SETTINGS/Order") as System.Xml.XmlElement;
                if (l_elem != null)
                {
                    l_elem.SetAttribute("value", p_userSettings.o_Order);
                }

                l_elem = l_doc.SelectSingleNode("//SETTINGS/SubmitExceptions") as System.Xml.XmlElement;
                if (l_elem != null)
                {
                    l_elem.SetAttribute("value", p_userSettings.o_SubmitExceptions);
                }

                l_elem = l_doc.SelectSingleNode("//SETTINGS/AutoStartUp") as System.Xml.XmlElement;
                if (l_elem != null)
                {
                    l_elem.SetAttribute("value", p_userSettings.o_AutoStartUp);
                }

                l_elem = l_doc.SelectSingleNode("//SETTINGS/CurrentProfile") as System.Xml.XmlElement;
                if (l_elem != null)
                {
                    // The int is written as plain digits, which GetUserSettings parses back with
                    // int.TryParse.
                    l_elem.SetAttribute("value", p_userSettings.o_CurrentProfile.ToString());
                }

                l_elem = l_doc.SelectSingleNode("//SETTINGS/Analytics") as System.Xml.XmlElement;
                if (l_elem != null)
                {
                    l_elem.SetAttribute("value", p_userSettings.o_EnableAnalytics);
                }

                l_elem = l_doc.SelectSingleNode("//SETTINGS/PlayVieosInPlayer") as System.Xml.XmlElement;
                if (l_elem != null)
                {
                    // Only br_version is written. The element's value attribute keeps what is
                    // already in the file.
                    l_elem.SetAttribute("br_version", p_userSettings.o_PlayBrowserVersion);
                }

                l_doc.Save(APP_PATH);
            }
            catch (Exception l_ex)
            {
                l_success = false;
                NS_PelroVel.ErrorWriter.WriteError("UserSettings_Manager:SaveUserSettings", l_ex.Message, "");
            }

            return l_success;
        }
   
    }
}
