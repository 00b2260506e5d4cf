/*
 * Stores links as link elements under the LINKS root of an XML file in the user's Personal folder.
 * The parsed document is kept in the process-wide MemoryCache under "LinksXML". Read methods take
 * the cached document through Get_LinksDocument, turn elements into c_Link objects with Get_Data
 * and order them with Sort_List. Most write methods load a fresh copy from disk, change it, save
 * it, then hand it to RefillCache so later reads see the saved state; GetNextID and
 * UpdateLinksProfile edit the cached instance itself. The root's LID attribute holds the last
 * issued id and NOE a running link count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.Caching;

namespace NS_PelroVel
{
    public class Link_Manager
    {
        /// <summary>
        /// Full path of the links XML file, fixed in the constructor; every disk load and save in
        /// this class uses it.
        /// </summary>
        private string APP_PATH = "";

        public Link_Manager()
        {
            // Only the path is built here; nothing creates the file or its folders, so doc.Load
            // throws until the file exists.
            APP_PATH = (Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\LINKS.xml");
        }

        /// <summary>
        /// Appends a link element built from p_link, writes the new id back into p_link.o_id and
        /// returns it; after logging, returns 0 when anything throws.
        /// </summary>
        public int AddNewLink(c_Link p_link)
        {
            int RV = 0;

            try
            {
                // GetNextID saves the raised LID and NOE counters to disk before the load below,
                // so the fresh copy already holds them; loading first and saving afterwards would
                // write the old counters back over them.
                int i_nextid = GetNextID();

                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);

                // add new link to xml doc

                // create elements and attributes
                XmlElement link = doc.CreateElement("link");
                XmlAttribute id = doc.CreateAttribute("id");
                id.Value = i_nextid.ToString();
                XmlAttribute href = doc.CreateAttribute("href");
                href.Value = p_link.o_href;
                XmlAttribute text = doc.CreateAttribute("text");
                text.Value = p_link.o_text;
                XmlAttribute img = doc.CreateAttribute("img");
                img.Value = p_link.o_img;
                XmlAttribute category = doc.CreateAttribute("category");
                category.Value = p_link.o_category.ToString();
                XmlAttribute rank = doc.CreateAttribute("rank");
                rank.Value = p_link.o_rank.ToString();
                XmlAttribute dateCreated = doc.CreateAttribute("dateCreated");
                // Dates are written with DateTime.ToString() in the current culture and read back
                // by DateTime.TryParse in Get_Data, also in the current culture.
                dateCreated.Value = p_link.o_dateCreated.ToString();
                XmlAttribute dateSynced = doc.CreateAttribute("dateSynced");
                dateSynced.Value = p_link.o_dateSynced.ToString();
                XmlAttribute profile = doc.CreateAttribute("profile");
                profile.Value = p_link.o_profile_id.ToString();
                XmlAttribute order = doc.CreateAttribute("order");
                order.Value = p_link.o_order.ToString();
                XmlAttribute browser = doc.CreateAttribute("browser");
                browser.Value = p_link.o_browser.ToString();
                XmlAttribute archived = doc.CreateAttribute("archived");
                archived.Value = p_link.o_archived.ToString();
                XmlAttribute openPopup = doc.CreateAttribute("openPopup");
                openPopup.Value = p_link.o_openPopup.ToString();


                
                link.SetAttributeNode(id);
                link.SetAttributeNode(href);
                link.SetAttributeNode(text);
                link.SetAttributeNode(img);
                link.SetAttributeNode(category);
                link.SetAttributeNode(rank);
                link.SetAttributeNode(dateCreated);
                link.SetAttributeNode(dateSynced);
                link.SetAttributeNode(profile);
                link.SetAttributeNode(order);
                link.SetAttributeNode(browser);
                link.SetAttributeNode(archived);

                link.SetAttributeNode(openPopup);

                // The caller's object gets its id before the save, so it carries that id even when
                // the save then throws and 0 is returned.
                p_link.o_id = i_nextid;

                // set data to fields

                doc.DocumentElement.AppendChild(link);
                doc.Save(APP_PATH);

                // The saved document replaces the cached one, so readers see the new link without
                // reloading the file.
                RefillCache(doc);

                
                RV = i_nextid;

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:AddNewLink", ex.Message,"");
            }

            return RV;

        }

        /// <summary>
        /// Rewrites every stored attribute except id on the link whose id matches p_link.o_id. When
        /// no link matches, the unchanged document is still saved and true is returned; false comes
        /// only from a throw.
        /// </summary>
        public Boolean UpdateLink(c_Link p_link)
        {
            Boolean RV = true;


            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);

                // update link in xml doc
                XmlElement link = doc.SelectSingleNode("//LINKS/link[@id='" + p_link.o_id.ToString() + "']") as XmlElement;

                if (link != null)
                {
                    link.SetAttribute("href", p_link.o_href);
                    link.SetAttribute("text", p_link.o_text);
                    link.SetAttribute("img", p_link.o_img);
                    link.SetAttribute("category", p_link.o_category.ToString());
                    link.SetAttribute("rank", p_link.o_rank.ToString());
                    link.SetAttribute("dateCreated", p_link.o_dateCreated.ToString());
                    link.SetAttribute("dateSynced", p_link.o_dateSynced.ToString());
                    link.SetAttribute("profile", p_link.o_profile_id.ToString());
                    link.SetAttribute("order", p_link.o_order.ToString());
                    link.SetAttribute("browser", p_link.o_browser.ToString());
                    link.SetAttribute("archived", p_link.o_archived.ToString());
                    link.SetAttribute("openPopup", p_link.o_openPopup.ToString());
                }

                doc.Save(APP_PATH);



                RefillCache(doc);




            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLink", ex.Message,"");
                RV = false;
            }

            return RV;
        }

        /// <summary>
        /// Moves p_Old_Link and every link after it in custom order up by one, then gives p_link
        /// the order it carries. Example: A=1, B=2, C=3 with p_Old_Link B and p_link D carrying
        /// order 2 ends as A=1, D=2, B=3, C=4.
        /// </summary>
        public Boolean UpdateLinkOrder(c_Link p_link, c_Link p_Old_Link)
        {
            Boolean RV = true;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);


                #region "Update Links Range Order"

                bool b_updateOrder = false;

                // The walk follows GetLinksList's view, so only non-archived links of every
                // profile, sorted by ascending order, are shifted. Values come from the cached
                // document, but the changes go into the fresh copy loaded above.
                List<c_Link> l_links = GetLinksList("CustomOrder", "0");

                foreach (c_Link _elem in l_links)
                {
                    // Once the old link is met, the flag stays set, so it and every later link are
                    // shifted; if its id is not in the list, nothing is shifted.
                    if (p_Old_Link.o_id == _elem.o_id)
                    {
                        b_updateOrder = true;
                    }

                    if (b_updateOrder)
                    {
                        XmlElement elem = doc.SelectSingleNode("//LINKS/link[@id='" + _elem.o_id.ToString() + "']") as XmlElement;

                        if (elem != null)
                        {
                            // Order
                            string str_order = elem.GetAttribute("order");
                            int i_order = 0;
                            // The current value is read from the fresh copy; a missing or
                            // non-numeric order counts as 0 and becomes 1.
                            int.TryParse(str_order, out i_order);

                            i_order = i_order + 1;


                            elem.SetAttribute("order", i_order.ToString());
                        }
                    }
                }

                #endregion






                // update link in xml doc
                if (p_link.o_id != 0)
                {
                    XmlElement link = doc.SelectSingleNode("//LINKS/link[@id='" + p_link.o_id.ToString() + "']") as XmlElement;
                    if (link != null)
                    {
                        // Only the order attribute is written. A p_link with id 0, or with an id
                        // not in the file, changes nothing here, and just the shift is saved.
                        link.SetAttribute("order", p_link.o_order.ToString());
                    }
                }


                doc.Save(APP_PATH);



                RefillCache(doc);




            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLink", ex.Message, "");
                RV = false;
            }

            return RV;
        }

        /// <summary>
        /// Renumbers the custom order of non-archived links as 1, 2, 3 and so on in their current
        /// sorted order, closing gaps and duplicates; e.g. orders 2, 5, 5, 9 become 1, 2, 3, 4.
        /// Archived links keep their old values.
        /// </summary>
        public Boolean CleanupLinkOrder()
        {
            Boolean RV = true;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);

                #region "Cleanup Order List"

                List<c_Link> l_links = GetLinksList("CustomOrder", "0");

                int start = 1;

                // renumber all links in order
                foreach (c_Link _elem in l_links)
                {
                    XmlElement elem = doc.SelectSingleNode("//LINKS/link[@id='" + _elem.o_id.ToString() + "']") as XmlElement;

                    if (elem != null)
                    {
                        elem.SetAttribute("order", start.ToString());
                    }

                    // The counter advances even when an element is not found in the fresh copy, so
                    // such a link leaves a gap in the numbering.
                    start++;
                }

                #endregion


                doc.Save(APP_PATH);



                RefillCache(doc);




            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLink", ex.Message, "");
                RV = false;
            }

            return RV;
        }

        /// <summary>
        /// Deletes the link element with the given id and lowers NOE by one. LID is left alone, so
        /// GetNextID does not hand out a removed id again.
        /// </summary>
        public Boolean RemoveLink(int p_linkID)
        {
            Boolean RV = true;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);


                // Data
                XmlElement root = doc.SelectSingleNode("//LINKS") as XmlElement;

                // Link to remove
                XmlNode linkToDel = doc.SelectSingleNode("//LINKS/link[@id='" + p_linkID.ToString() + "']");

                // Remove Link
                root.RemoveChild(linkToDel);

                // decrease NOE
                int i_noe = 0;
                // Reached only after the removal succeeded; when no link has the id, RemoveChild
                // gets null and throws, which skips the save and returns false.
                string str_noe = root.GetAttribute("NOE");
                int.TryParse(str_noe, out i_noe);
                // A missing or non-numeric NOE counts as 0, so it is stored as -1 after the
                // removal.
                i_noe = i_noe - 1;
                root.SetAttribute("NOE", i_noe.ToString());

                // Save
                doc.Save(APP_PATH);



                RefillCache(doc);

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:RemoveLink", ex.Message, "");
                RV = false;
            }

            return RV;
        }

        /// <summary>
        /// Stores p_link.o_rank as the link's rank without adding anything, so the caller supplies
        /// the raised value; e.g. o_rank 4 is saved as 4.
        /// </summary>
        public Boolean LinkRankPlusOne(c_Link p_link)
        {
            Boolean RV = true;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);

                XmlElement link = doc.SelectSingleNode("//LINKS/link[@id='" + p_link.o_id.ToString() + "']") as XmlElement;

                if (link != null)
                {
                    link.SetAttribute("rank", p_link.o_rank.ToString());
                }

                doc.Save(APP_PATH);

                RefillCache(doc);



            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:LinkRankPlusOne", ex.Message,"");
                RV = false;
            }

            return RV;
        }

        /// <summary>
        /// Moves every link of the given category to category 0, where GetLinksListByCategory(0)
        /// then finds them; profile and all other attributes are kept. Failures are only logged.
        /// </summary>
        public void RemoveLinks_CategoryAsignment(int _cat_AsignmentID)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);

                XmlNodeList nlinks = doc.SelectNodes("//LINKS/link[@category='" + _cat_AsignmentID.ToString() + "']");

                foreach (XmlNode node in nlinks)
                {
                    XmlElement link = (XmlElement)node;
                    link.SetAttribute("category", "0");
                }

                doc.Save(APP_PATH);

                RefillCache(doc);

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLink", ex.Message, "");
            }
        }

        /// <summary>
        /// Sets the profile attribute of every link in the given category to p_profileID.
        /// </summary>
        public void UpdateLinksProfile(int p_categoryID, int p_profileID)
        {
            try
            {
                // This is the shared cached instance, so readers of the cache see the new profiles
                // even before the save below.
                XmlDocument doc = Get_LinksDocument();

                XmlNodeList nlinks = doc.SelectNodes("//LINKS/link[@category='" + p_categoryID.ToString() + "']");

                foreach (XmlElement elem in nlinks)
                {
                    c_Link l_link = new c_Link();

                    // ID
                    l_link.o_id = int.Parse(elem.GetAttribute("id"));

                    // HREF
                    l_link.o_href = elem.GetAttribute("href");

                    // TEXT
                    l_link.o_text = elem.GetAttribute("text");

                    // IMAGE
                    l_link.o_img = elem.GetAttribute("img");

                    // Category ID
                    int i_category = 0;
                    int.TryParse(elem.GetAttribute("category"), out i_category);
                    l_link.o_category = i_category;

                    // rank
                    int i_rank = 0;
                    int.TryParse(elem.GetAttribute("rank"), out i_rank);
                    l_link.o_rank = i_rank;

                    // date created
                    DateTime dt_dc = new DateTime();
                    DateTime.TryParse(elem.GetAttribute("dateCreated"), out dt_dc);
                    l_link.o_dateCreated = dt_dc;

                    // date synced
                    DateTime dt_ds = new DateTime();
                    DateTime.TryParse(elem.GetAttribute("dateSynced"), out dt_ds);
                    l_link.o_dateSynced = dt_ds;

                    // profile id
                    l_link.o_profile_id = p_profileID;
                    if (l_link.o_category == p_categoryID)
                    {
                        XmlElement node = (XmlElement)doc.SelectSingleNode("//LINKS/link[@id='" + l_link.o_id.ToString() + "']");
                        node.SetAttribute("profile", p_profileID.ToString());
                    }
                    
                     l_link.o_browser = elem.GetAttribute("browser");
                     l_link.o_archived = elem.GetAttribute("archived");
                }

                // Saving the shared instance writes the profiles to disk; RefillCache then stores
                // the same instance again.
                doc.Save(APP_PATH);

                RefillCache(doc);

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLinksProfile", ex.Message, "");
            }
        }

        /// <summary>
        /// Issues the next link id by raising the root's LID by one, and counts one more link in
        /// NOE. A missing or non-numeric LID counts as 0, so the first id is 1; LID 41 gives 42.
        /// Returns 0 if anything throws. The edit is made on the cached instance.
        /// </summary>
        private Int32 GetNextID()
        {
            Int32 RV = 0;
            try
            {
                XmlDocument doc = Get_LinksDocument();

                // Link ID

                // get current
                XmlElement root = doc.SelectSingleNode("//LINKS") as XmlElement;

                int i_linkID = 0;
                string str_linkID = root.GetAttribute("LID");
                int.TryParse(str_linkID, out i_linkID);
                i_linkID = i_linkID + 1;
                RV = i_linkID;
                root.SetAttribute("LID", i_linkID.ToString());

                // No. Of Links
                int i_noe = 0;
                string str_noe = root.GetAttribute("NOE");
                int.TryParse(str_noe, out i_noe);
                i_noe = i_noe + 1;
                root.SetAttribute("NOE", i_noe.ToString());



                // Saved at once, so the id is used up even if the caller's add fails afterwards.
                doc.Save(APP_PATH);
                RefillCache(doc);

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetNextID", ex.Message, "");
            }


            return RV;
        }

        /// <summary>
        /// Turns a link element into a c_Link, or into null when the link is filtered out or
        /// anything throws. p_profile "-1" asks for archived links only. Any other value hides
        /// archived links, and a value other than "0" also keeps only links whose profile attribute
        /// equals it as text, e.g. "3" keeps profile="3" but not "03".
        /// </summary>
        private c_Link Get_Data(XmlElement p_elem, string p_profile = "0")
        {
            c_Link l_link = new c_Link();

            try
            {
                // ARCHIVED LINKS ONLY
                if (p_profile == "-1")
                {

                    // A non-archived link is not returned in this branch; it falls through to the
                    // profile check below and is dropped unless its own profile attribute is also
                    // "-1".
                    if (p_elem.GetAttribute("archived") == "1")
                    {
                        c_Link l_arctemp = new c_Link();

                        // ID
                        l_arctemp.o_id = int.Parse(p_elem.GetAttribute("id"));

                        // HREF
                        l_arctemp.o_href = p_elem.GetAttribute("href");

                        // TEXT
                        l_arctemp.o_text = p_elem.GetAttribute("text");

                        // IMAGE
                        l_arctemp.o_img = p_elem.GetAttribute("img");

                        // Category ID
                        int i_category = 0;
                        int.TryParse(p_elem.GetAttribute("category"), out i_category);
                        l_arctemp.o_category = i_category;

                        // rank
                        int i_rank = 0;
                        int.TryParse(p_elem.GetAttribute("rank"), out i_rank);
                        l_arctemp.o_rank = i_rank;

                        // date created
                        DateTime dt_dc = new DateTime();
                        DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out dt_dc);
                        l_arctemp.o_dateCreated = dt_dc;

                        // date synced
                        DateTime dt_ds = new DateTime();
                        DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out dt_ds);
                        l_arctemp.o_dateSynced = dt_ds;

                        // profile id
                        int i_profile = 0;
                        int.TryParse(p_elem.GetAttribute("profile"), out i_profile);
                        l_arctemp.o_profile_id = i_profile;

                        // order
                        int i_order = 0;
                        int.TryParse(p_elem.GetAttribute("order"), out i_order);
                        l_arctemp.o_order = i_order;

                        l_arctemp.o_browser = p_elem.GetAttribute("browser");
                        // openPopup is not read in this branch, so archived results keep the empty
                        // default.
                        l_arctemp.o_archived = p_elem.GetAttribute("archived");

                        return l_arctemp;
                    }
                }
                else
                {
                    // DO NOT SHOW ARCHIVED
                    if (p_elem.GetAttribute("archived") == "1")
                    {
                        // Only the exact text "1" counts as archived; "0", an empty value or any
                        // other text is shown.
                        return null;
                    }
                }

                // HIDE LINKS ON OTHER PROFILES BUT DEFAULT 
                if (p_profile != "0" && p_elem.GetAttribute("profile") != p_profile)
                {
                    return null;
                }

                // ID
                l_link.o_id = int.Parse(p_elem.GetAttribute("id"));

                // HREF
                l_link.o_href = p_elem.GetAttribute("href");

                // TEXT
                l_link.o_text = p_elem.GetAttribute("text");

                // IMAGE
                l_link.o_img = p_elem.GetAttribute("img");

                // Category ID
                int i_category1 = 0;
                // A failed TryParse leaves 0 for numbers and DateTime.MinValue for dates, not the
                // defaults that c_Link sets.
                int.TryParse(p_elem.GetAttribute("category"), out i_category1);
                l_link.o_category = i_category1;

                // rank
                int i_rank1 = 0;
                int.TryParse(p_elem.GetAttribute("rank"), out i_rank1);
                l_link.o_rank = i_rank1;

                // date created
                DateTime dt_dc1 = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out dt_dc1);
                l_link.o_dateCreated = dt_dc1;

                // date synced
                DateTime dt_ds1 = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out dt_ds1);
                l_link.o_dateSynced = dt_ds1;

                // profile id
                int i_profile1 = 0;
                int.TryParse(p_elem.GetAttribute("profile"), out i_profile1);
                l_link.o_profile_id = i_profile1;

                // order
                int i_order1 = 0;
                int.TryParse(p_elem.GetAttribute("order"), out i_order1);
                l_link.o_order = i_order1;

                l_link.o_browser = p_elem.GetAttribute("browser");
                l_link.o_archived = p_elem.GetAttribute("archived");

                l_link.o_openPopup = p_elem.GetAttribute("openPopup");
            }
            catch (Exception)
            {
                // Any throw, such as int.Parse on a missing or non-numeric id, yields null, and
                // the list callers skip that element.
                l_link = null;
            }

            return l_link;
        }

        /// <summary>
        /// The same field mapping as Get_Data but without the archive and profile filters, so
        /// archived links come back too; returns null on any throw.
        /// </summary>
        private c_Link Get_Data_SingleObj(XmlElement p_elem)
        {
            c_Link l_link = new c_Link();

            try
            {
              
                {
                    // ID
                    l_link.o_id = int.Parse(p_elem.GetAttribute("id"));

                    // HREF
                    l_link.o_href = p_elem.GetAttribute("href");

                    // TEXT
                    l_link.o_text = p_elem.GetAttribute("text");

                    // IMAGE
                    l_link.o_img = p_elem.GetAttribute("img");

                    // Category ID
                    int i_category1 = 0;
                    int.TryParse(p_elem.GetAttribute("category"), out i_category1);
                    l_link.o_category = i_category1;

                    // rank
                    int i_rank1 = 0;
                    int.TryParse(p_elem.GetAttribute("rank"), out i_rank1);
                    l_link.o_rank = i_rank1;

                    // date created
                    DateTime dt_dc1 = new DateTime();
                    DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out dt_dc1);
                    l_link.o_dateCreated = dt_dc1;

                    // date synced
                    DateTime dt_ds1 = new DateTime();
                    DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out dt_ds1);
                    l_link.o_dateSynced = dt_ds1;

                    // profile id
                    int i_profile1 = 0;
                    int.TryParse(p_elem.GetAttribute("profile"), out i_profile1);
                    l_link.o_profile_id = i_profile1;

                    // order
                    int i_order = 0;
                    int.TryParse(p_elem.GetAttribute("order"), out i_order);
                    l_link.o_order = i_order;

                    l_link.o_browser = p_elem.GetAttribute("browser");
                    l_link.o_archived = p_elem.GetAttribute("archived");
                    l_link.o_openPopup = p_elem.GetAttribute("openPopup");
                }
            }
            catch (Exception)
            {
                l_link = null;
            }

            return l_link;
        }

        /// <summary>
        /// Sorts in place by the named order; an unknown name leaves document order. List.Sort is
        /// not stable, so links with equal keys, such as the same order or rank, may come out in
        /// any order.
        /// </summary>
        private void Sort_List(ref List<c_Link> p_linksList, string p_order)
        {
            switch (p_order)
            {
                case "OldToNew":

                    p_linksList.Sort(CompareLinks_OldToNew);
                    break;

                case "NewToOld":

                    p_linksList.Sort(CompareLinks_NewToOld);
                    break;

                case "TopVisited":

                    p_linksList.Sort(CompareLinks_TopVisited);
                    break;

                case "CustomOrder":

                    p_linksList.Sort(CompareLinks_CustomOrder);
                    break;

                default:

                    break;
            }
          
        }

        /// <summary>
        /// Returns the links that Get_Data keeps for p_profile, sorted by p_order. On any failure,
        /// including a null document from Get_LinksDocument, the error is logged and an empty or
        /// partial list is returned.
        /// </summary>
        public List<c_Link> GetLinksList(string p_order = "NewToOld", string p_profile = "0")
        {
            List<c_Link> o_myLinks = new List<c_Link>();

            try
            {

                XmlDocument doc = Get_LinksDocument();

                // /LINKS/link takes only the direct children of the root, in document order.
                XmlNodeList nlinks = doc.SelectNodes("/LINKS/link");

                foreach (XmlElement elem in nlinks)
                {
                    c_Link l_link = Get_Data(elem, p_profile);

                    if (l_link != null)
                        o_myLinks.Add(l_link);
                }

                Sort_List(ref o_myLinks, p_order);

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinksList", ex.Message, "");
            }


            return o_myLinks;
        }

        /// <summary>
        /// Behaves as GetLinksList with profile "0": non-archived links of every profile.
        /// </summary>
        public List<c_Link> Get_AllLinksList(string p_order = "NewToOld")
        {
            List<c_Link> o_myLinks = new List<c_Link>();

            try
            {
                XmlDocument doc = Get_LinksDocument();

                XmlNodeList nlinks = doc.SelectNodes("/LINKS/link");

                foreach (XmlElement elem in nlinks)
                {
                    c_Link l_link = Get_Data(elem, "0");

                    if (l_link != null)
                        o_myLinks.Add(l_link);
                }

                Sort_List(ref o_myLinks, p_order);

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinksList", ex.Message, "");
            }


            return o_myLinks;
        }

        public List<c_Link> GetLinksListByCategory(int p_categoryID, string p_order = "NewToOld")
        {
            List<c_Link> o_myLinks = new List<c_Link>();

            try
            {

                XmlDocument doc = Get_LinksDocument();

                // Matches links whose category attribute is exactly the id's text; Get_Data then
                // drops archived ones.
                XmlNodeList nlinks = doc.SelectNodes("/LINKS/link[@category='" + p_categoryID + "']");

                foreach (XmlElement elem in nlinks)
                {
                    c_Link l_link = Get_Data(elem, "0");

                    if (l_link != null)
                        o_myLinks.Add(l_link);
                }

                Sort_List(ref o_myLinks, p_order);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinksListByCategory", ex.Message, "");
            }

            return o_myLinks;
        }

        public List<c_Link> GetLinksListBySearchString(string p_searchString, string p_order = "NewToOld")
        {
            List<c_Link> o_myLinks = new List<c_Link>();

            try
            {

                XmlDocument doc = Get_LinksDocument();

                XmlNodeList nlinks = doc.SelectNodes("/LINKS/link");

                foreach (XmlElement elem in nlinks)
                {
                    string str_title = elem.GetAttribute("text");
                    string str_url = elem.GetAttribute("href");

                    // Title and URL are lower-cased but the search string is used as given, with
                    // an ordinal Contains. For example, "news" finds the title "News Today", while
                    // "News" does not. An empty search string matches every link.
                    if (str_title.ToLower().Contains(p_searchString) || str_url.ToLower().Contains(p_searchString))
                    {
                        c_Link l_link = Get_Data(elem, "0");

                        if (l_link != null)
                            o_myLinks.Add(l_link);
                    }

                }

                Sort_List(ref o_myLinks, p_order);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinksListBySearchString", ex.Message);
            }

            return o_myLinks;
        }

        /// <summary>
        /// Returns the matching link, archived or not, or a blank c_Link with o_id 0 when no
        /// element matches, its id does not parse or loading fails.
        /// </summary>
        public c_Link GetLinkByID(int p_linkID)
        {
            c_Link o_link = new c_Link();

            try
            {
                XmlDocument doc = Get_LinksDocument();

                XmlElement elem = doc.SelectSingleNode("//LINKS/link[@id='" + p_linkID.ToString() + "']") as XmlElement;

                if (elem != null)
                {
                    c_Link l_link = Get_Data_SingleObj(elem);

                    if (l_link != null)
                        o_link = l_link;
                }


            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinkListByID", ex.Message);
            }

            return o_link;
        }

        /// <summary>
        /// Remove comes first because ObjectCache.Add keeps an existing entry and returns false
        /// instead of replacing it. The entry expires one day after it is stored, and
        /// Get_LinksDocument then reloads the file.
        /// </summary>
        private void RefillCache(XmlDocument p_doc)
        {
            try
            {
                // LinksXML
                System.Runtime.Caching.ObjectCache cache = System.Runtime.Caching.MemoryCache.Default;

                // Remove the cache entry.
                if (cache["LinksXML"] != null)
                {
                    cache.Remove("LinksXML");
                }

                cache.Add("LinksXML", p_doc, DateTime.Now.AddDays(1));
            }
            catch (Exception ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("RefillCache", ex.Message);
            }
        }

        /// <summary>
        /// Returns the cached document, or loads the file and caches it. The result is the shared
        /// instance, so any edit to it is seen by every later reader even before it is saved.
        /// Returns null if the load throws, which makes the callers' SelectNodes throw into their
        /// own catch.
        /// </summary>
        private XmlDocument Get_LinksDocument()
        {
            XmlDocument RV = null;
            try
            {
                // LinksXML
                System.Runtime.Caching.ObjectCache cache = System.Runtime.Caching.MemoryCache.Default;


                // Fetch the cached item 
                if (cache["LinksXML"] != null)
                {
                    RV = (XmlDocument)cache["LinksXML"];

                }
                else
                {

                    XmlDocument doc = new XmlDocument();
                    doc.Load(APP_PATH);
                   
                    RefillCache(doc);

                    RV = doc;
                }
            }
            catch (Exception ex)
            {
                NS_PelroVel.ErrorWriter.WriteError("RefillCache", ex.Message);
            }
            return RV;
        }

        /// <summary>
        /// Ascending o_order gives the custom order used by UpdateLinkOrder and CleanupLinkOrder.
        /// </summary>
        private static int CompareLinks_CustomOrder(c_Link x, c_Link y)
        {
            return x.o_order.CompareTo(y.o_order);
        }

        /// <summary>
        /// The arguments are swapped to sort by descending rank, e.g. ranks 3, 9, 5 sort as 9, 5,
        /// 3.
        /// </summary>
        private static int CompareLinks_TopVisited(c_Link x, c_Link y)
        {
            return y.o_rank.CompareTo(x.o_rank);
        }

        /// <summary>
        /// GetNextID issues ids in rising order, so ascending id follows creation order.
        /// </summary>
        private static int CompareLinks_OldToNew(c_Link x, c_Link y)
        {
            return x.o_id.CompareTo(y.o_id);
        }

        /// <summary>
        /// The swapped arguments give descending id, newest first.
        /// </summary>
        private static int CompareLinks_NewToOld(c_Link x, c_Link y)
        {
            return y.o_id.CompareTo(x.o_id);
        }
    }
}
