/*
 * Keeps links as link elements under a LINKS root in LINKS.xml and maps them to and from c_Link,
 * following the same pattern Category_Manager uses for categories. Each method loads the Import
 * copy from the user's Documents folder, edits it and saves it back, so no state is kept between
 * calls besides the path. The root's LID counter issues ids and only grows, while NOE is raised on
 * each id issued and lowered on remove. Queries return c_Link lists sorted by one of four named
 * orders; the Transfer_ methods write into the main data folder's LINKS.xml, and Category_Manager
 * uses UpdateLink to repoint imported links at transferred categories.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Collections.Generic;

namespace NS_PelroVel
{
    /// <summary>
    /// One link element; each field matches the attribute named without the o_ prefix, except
    /// o_profile_id, which is stored as profile. o_browser and o_archived are free strings written
    /// with ToString, so a null in either makes AddNewLink, UpdateLink or Transfer_AddNewLink throw
    /// inside its try and return false.
    /// </summary>
    public class c_Link
    {
        public int o_id;
        /// <summary>
        /// Holds the id of a category element managed by Category_Manager; GetLinksListByCategory
        /// filters on it.
        /// </summary>
        public int o_category;
        public int o_rank;
        public int o_profile_id;
        public int o_order;
        public string o_href = "";
        public string o_text = "";
        public string o_img = "";
        /// <summary>
        /// 1900-01-01 marks a link built in code; Get_Data gives DateTime.MinValue when a stored
        /// date does not parse.
        /// </summary>
        public DateTime o_dateCreated = new DateTime(1900,1,1);
        public DateTime o_dateSynced = new DateTime(1900, 1, 1);
        public string o_browser = "";
        public string o_archived = "";
           
    }

    public class Link_Manager
    {

        private string APP_PATH = "";

        public Link_Manager()
        {
            // Used by every method except the Transfer_ ones, which build the data folder path
            // themselves.
            APP_PATH = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import\data\LINKS.xml";

        }


        /// <summary>
        /// Appends p_link under the LINKS root with a fresh id, writes that id back into
        /// p_link.o_id and returns true on success; any id already in p_link.o_id is ignored.
        /// GetNextID saves the raised counter before this method loads the file, so swapping the
        /// two steps would let the save below overwrite the counter change.
        /// </summary>
        public bool AddNewLink(ref c_Link p_link)
        {
            bool returnValue = true;
            try
            {

                // The counter is saved before the link is written, so an id is used up even when
                // this insert fails. A failure returns false and goes to ErrorWriter.
                int nextID = GetNextID();

                XmlDocument newXMLDoc = new XmlDocument();
                newXMLDoc.Load(APP_PATH);

                XmlElement newXmlNode = newXMLDoc.CreateElement("link");
                XmlAttribute newIDAttr = newXMLDoc.CreateAttribute("id");
                newIDAttr.Value = nextID.ToString();
                XmlAttribute newHrefAttr = newXMLDoc.CreateAttribute("href");
                newHrefAttr.Value = p_link.o_href;
                XmlAttribute newTextAttr = newXMLDoc.CreateAttribute("text");
                newTextAttr.Value = p_link.o_text;
                XmlAttribute newImgAttr = newXMLDoc.CreateAttribute("img");
                newImgAttr.Value = p_link.o_img;
                XmlAttribute newCategoryAttr = newXMLDoc.CreateAttribute("category");
                newCategoryAttr.Value = p_link.o_category.ToString();
                XmlAttribute newRankAttr = newXMLDoc.CreateAttribute("rank");
                newRankAttr.Value = p_link.o_rank.ToString();
                XmlAttribute newDateCreatedAttr = newXMLDoc.CreateAttribute("dateCreated");
                // Written in the current culture and read back by Get_Data with DateTime.TryParse
                // in the current culture, so dates round-trip only while the culture is unchanged.
                newDateCreatedAttr.Value = p_link.o_dateCreated.ToString();
                XmlAttribute newDateSyncedAttr = newXMLDoc.CreateAttribute("dateSynced");
                newDateSyncedAttr.Value = p_link.o_dateSynced.ToString();
                XmlAttribute newProfileAttr = newXMLDoc.CreateAttribute("profile");
                newProfileAttr.Value = p_link.o_profile_id.ToString();

                XmlAttribute newOrderAttr = newXMLDoc.CreateAttribute("order");
                newOrderAttr.Value = p_link.o_order.ToString();

                XmlAttribute newBrowserAttr = newXMLDoc.CreateAttribute("browser");
                newBrowserAttr.Value = p_link.o_browser.ToString();

                XmlAttribute newArchivedAttr = newXMLDoc.CreateAttribute("archived");
                newArchivedAttr.Value = p_link.o_archived.ToString();




                newXmlNode.SetAttributeNode(newIDAttr);
                newXmlNode.SetAttributeNode(newHrefAttr);
                newXmlNode.SetAttributeNode(newTextAttr);
                newXmlNode.SetAttributeNode(newImgAttr);
                newXmlNode.SetAttributeNode(newCategoryAttr);
                newXmlNode.SetAttributeNode(newRankAttr);
                newXmlNode.SetAttributeNode(newDateCreatedAttr);
                newXmlNode.SetAttributeNode(newDateSyncedAttr);
                newXmlNode.SetAttributeNode(newProfileAttr);
                newXmlNode.SetAttributeNode(newOrderAttr);
                newXmlNode.SetAttributeNode(newBrowserAttr);
                newXmlNode.SetAttributeNode(newArchivedAttr);
                // Set before Save, so if saving throws, the caller's object still holds the new id
                // although false is returned.
                p_link.o_id = nextID;
                newXMLDoc.DocumentElement.AppendChild(newXmlNode);
                newXMLDoc.Save(APP_PATH);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:AddNewLink", ex.Message.ToString(),"");
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Overwrites every stored attribute except id on the element whose id equals p_link.o_id,
        /// so p_link must be complete: fields left at their defaults replace stored values. When no
        /// element matches, the file is saved unchanged and true is still returned; false means
        /// loading, a conversion or saving threw.
        /// </summary>
        public bool UpdateLink(c_Link p_link)
        {
            bool returnValue = true;
            try
            {

                XmlDocument newXMLDoc = new XmlDocument();
                newXMLDoc.Load(APP_PATH);


                XmlElement node = newXMLDoc.SelectSingleNode("//LINKS/link[@id='" + p_link.o_id.ToString() + "']") as XmlElement;

                if (node != null)
                {
                    node.SetAttribute("href",p_link.o_href);
                    node.SetAttribute("text",p_link.o_text);
                    node.SetAttribute("img", p_link.o_img);
                    node.SetAttribute("category", p_link.o_category.ToString());
                    node.SetAttribute("rank", p_link.o_rank.ToString());
                    node.SetAttribute("dateCreated", p_link.o_dateCreated.ToString());
                    node.SetAttribute("dateSynced", p_link.o_dateSynced.ToString());
                    node.SetAttribute("profile", p_link.o_profile_id.ToString());
                    node.SetAttribute("order", p_link.o_order.ToString());
                    node.SetAttribute("browser", p_link.o_browser.ToString());
                    node.SetAttribute("archived", p_link.o_archived.ToString());
                }


                newXMLDoc.Save(APP_PATH);

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:UpdateLink", ex.Message.ToString(),"");
                returnValue = false;
            }

            return returnValue;

        }

        /// <summary>
        /// Deletes the link element with id p_linkID and lowers NOE by one, leaving LID as it is so
        /// removed ids are never issued again. With LID 50006 and NOE 16, removing any link leaves
        /// LID 50006 and NOE 15, and the next AddNewLink still gets 50007.
        /// </summary>
        public bool RemoveLink(int p_linkID)
        {
            bool returnValue = true;

            try
            {
                XmlDocument newXMLDoc = new XmlDocument();
                newXMLDoc.Load(APP_PATH);

                XmlElement root = newXMLDoc.SelectSingleNode("//LINKS") as XmlElement;

                XmlNode node = newXMLDoc.SelectSingleNode("//LINKS/link[@id='" + p_linkID.ToString() + "']");
                root.RemoveChild(node);

                int _NOE = 0;
                string NOE = root.GetAttribute("NOE");
                int.TryParse(NOE, out _NOE);
                _NOE -= 1;
                root.SetAttribute("NOE", _NOE.ToString());

                newXMLDoc.Save(APP_PATH);

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:RemoveLink", ex.Message.ToString(),"");
                returnValue = false;
            }


            return returnValue;
        }

        /// <summary>
        /// Raises LID and NOE on the LINKS root by one, saves, and returns the new LID. Missing or
        /// non-numeric counters count as 0, so a fresh root issues id 1 and sets NOE to 1. A load
        /// failure leaves an empty document, the root lookup returns null, the attribute read
        /// throws and 0 is returned.
        /// </summary>
        private int GetNextID()
        {
            int newID = 0;
            try
            {


                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc = Get_LinksDocument();

                //<LINKS LID="50005" NOE="15">

                XmlElement nodes = xmlDoc.SelectSingleNode("//LINKS") as XmlElement;


                int _LID = 0;
                string LID = nodes.GetAttribute("LID");
                int.TryParse(LID, out _LID);
                _LID += 1;
                newID = _LID;
                nodes.SetAttribute("LID", _LID.ToString());

                int _NOE = 0;
                string NOE = nodes.GetAttribute("NOE");
                int.TryParse(NOE, out _NOE);
                _NOE += 1;
                nodes.SetAttribute("NOE", _NOE.ToString());

                xmlDoc.Save(APP_PATH);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:GetNextID", ex.Message.ToString(),"");
            }
            return newID;
        }

        /// <summary>
        /// Maps one link element to a c_Link. A missing or non-numeric id makes Int32.Parse throw
        /// out of this method; other numbers fall back to 0, dates to DateTime.MinValue, and absent
        /// strings come back empty.
        /// </summary>
        private c_Link Get_Data(XmlElement p_elem, string p_profile = "0")
        {
            c_Link returnValue = new c_Link();

            returnValue.o_id = Int32.Parse(p_elem.GetAttribute("id"));
            returnValue.o_href = p_elem.GetAttribute("href");
            returnValue.o_text = p_elem.GetAttribute("text");
            returnValue.o_img = p_elem.GetAttribute("img");

            int resultCategory = 0;
            int.TryParse(p_elem.GetAttribute("category"), out resultCategory);
            returnValue.o_category = resultCategory;

            int resultRank = 0;
            int.TryParse(p_elem.GetAttribute("rank"), out resultRank);
            returnValue.o_rank = resultRank;

            DateTime resultDateCreated = new DateTime();
            DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out resultDateCreated);
            returnValue.o_dateCreated = resultDateCreated;

            DateTime resultDateSynced = new DateTime();
            DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out resultDateSynced);
            returnValue.o_dateSynced = resultDateSynced;

            int resultProfile = 0;
            int.TryParse(p_elem.GetAttribute("profile"), out resultProfile);
            returnValue.o_profile_id = resultProfile;

            int resultOrder = 0;
            int.TryParse(p_elem.GetAttribute("order"), out resultOrder);
            returnValue.o_order= resultOrder;

            returnValue.o_browser = p_elem.GetAttribute("browser");

            returnValue.o_archived = p_elem.GetAttribute("archived");

            return returnValue;
        }

        /// <summary>
        /// Sorts in place by the key p_order names; an unknown or null name keeps document order.
        /// List.Sort is not stable, so links tied on order or rank have no fixed relative order.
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
        /// Returns all links sorted by p_order, highest id first by default. A bad id makes the
        /// catch return the links parsed so far, unsorted; an unreadable file gives an empty list.
        /// Category_Manager.Transfer_AddNewCategory scans this list to find links by their old
        /// category id.
        /// </summary>
        public List<c_Link> Get_AllLinksList(string p_order = "NewToOld")
        {
            List<c_Link> returnValue = new List<c_Link>();

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc = Get_LinksDocument();
                // Matches only link elements that are direct children of a root named LINKS.
                XmlNodeList nodes = xmlDoc.SelectNodes("/LINKS/link");


                foreach (XmlElement node in nodes)
                {
                    c_Link tempLink = new c_Link();

                    tempLink = Get_Data(node);

                    if (tempLink != null)
                    {
                        returnValue.Add(tempLink);
                    }
                }


                Sort_List(ref returnValue, p_order);


                
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:GetLinksList", ex.Message.ToString(),"");
            }

            return returnValue;
        }

        /// <summary>
        /// Like Get_AllLinksList but keeps only links whose category attribute text equals
        /// p_categoryID. The XPath compares strings, so category 7 matches a stored "7" as written
        /// by this class, but not "07" or " 7".
        /// </summary>
        public List<c_Link> GetLinksListByCategory(int p_categoryID, string p_order = "NewToOld")
        {
            List<c_Link> returnValue = new List<c_Link>();

            try
            {

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc = Get_LinksDocument();

                XmlNodeList nodes = xmlDoc.SelectNodes("/LINKS/link[@category='" + p_categoryID + "']");

                foreach (XmlElement node in nodes)
                {
                    c_Link tempLink = new c_Link();

                    tempLink = Get_Data(node);

                    if (tempLink != null)
                    {
                        returnValue.Add(tempLink);
                    }
                }


                Sort_List(ref returnValue, p_order);

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:GetLinksListByCategory", ex.Message.ToString(),"");
            }

            return returnValue;


        }

        /// <summary>
        /// Returns the link with that id, or a new default c_Link (id 0, empty href and text, dates
        /// 1900-01-01) when none matches or reading fails. If several elements share the id, the
        /// first in document order is used.
        /// </summary>
        public c_Link GetLinkByID(int p_linkID)
        {
            c_Link returnValue = new c_Link();

            try
            {

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc = Get_LinksDocument();

                XmlElement node = xmlDoc.SelectSingleNode("//LINKS/link[@id='" + p_linkID.ToString() + "']") as XmlElement;

                if (node != null)
                {

                    c_Link tempLink = Get_Data(node);

                    if (tempLink != null)
                    {
                        returnValue = tempLink;
                    }
                }



            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:GetLinkListByID", ex.Message.ToString(),"");
            }

            return returnValue;


        }



        //**** Updates from Favlink Main
        public bool Transfer_AddNewLink(c_Link p_link)
        {
            // Copies p_link into the main data folder's LINKS.xml under a new id from that file's
            // counter, writes the id into p_link.o_id and returns true on success. o_category is
            // stored as given, so a link whose category was repointed by
            // Category_Manager.Transfer_AddNewCategory arrives with the category's new id.
            bool returnValue = true;
            try
            {

                string linkspath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\LINKS.xml";

                // Transfer_GetNextID loads and saves the same file before the Load below; swapping
                // the steps would let the later save drop the counter change.
                int nextID = Transfer_GetNextID();

                XmlDocument newXMLDoc = new XmlDocument();
                newXMLDoc.Load(linkspath);

                XmlElement newXmlNode = newXMLDoc.CreateElement("link");
                XmlAttribute newIDAttr = newXMLDoc.CreateAttribute("id");
                newIDAttr.Value = nextID.ToString();
                XmlAttribute newHrefAttr = newXMLDoc.CreateAttribute("href");
                newHrefAttr.Value = p_link.o_href;
                XmlAttribute newTextAttr = newXMLDoc.CreateAttribute("text");
                newTextAttr.Value = p_link.o_text;
                XmlAttribute newImgAttr = newXMLDoc.CreateAttribute("img");
                newImgAttr.Value = p_link.o_img;
                XmlAttribute newCategoryAttr = newXMLDoc.CreateAttribute("category");
                newCategoryAttr.Value = p_link.o_category.ToString();
                XmlAttribute newRankAttr = newXMLDoc.CreateAttribute("rank");
                newRankAttr.Value = p_link.o_rank.ToString();
                XmlAttribute newDateCreatedAttr = newXMLDoc.CreateAttribute("dateCreated");
                newDateCreatedAttr.Value = p_link.o_dateCreated.ToString();
                XmlAttribute newDateSyncedAttr = newXMLDoc.CreateAttribute("dateSynced");
                newDateSyncedAttr.Value = p_link.o_dateSynced.ToString();
                XmlAttribute newProfileAttr = newXMLDoc.CreateAttribute("profile");
                newProfileAttr.Value = p_link.o_profile_id.ToString();

                XmlAttribute newOrderAttr = newXMLDoc.CreateAttribute("order");
                newOrderAttr.Value = p_link.o_order.ToString();

                XmlAttribute newBrowserAttr = newXMLDoc.CreateAttribute("browser");
                newBrowserAttr.Value = p_link.o_browser.ToString();

                XmlAttribute newArchivedAttr = newXMLDoc.CreateAttribute("archived");
                newArchivedAttr.Value = p_link.o_archived.ToString();

                newXmlNode.SetAttributeNode(newIDAttr);
                newXmlNode.SetAttributeNode(newHrefAttr);
                newXmlNode.SetAttributeNode(newTextAttr);
                newXmlNode.SetAttributeNode(newImgAttr);
                newXmlNode.SetAttributeNode(newCategoryAttr);
                newXmlNode.SetAttributeNode(newRankAttr);
                newXmlNode.SetAttributeNode(newDateCreatedAttr);
                newXmlNode.SetAttributeNode(newDateSyncedAttr);
                newXmlNode.SetAttributeNode(newProfileAttr);
                newXmlNode.SetAttributeNode(newOrderAttr);
                newXmlNode.SetAttributeNode(newBrowserAttr);
                newXmlNode.SetAttributeNode(newArchivedAttr);
                p_link.o_id = nextID;
                newXMLDoc.DocumentElement.AppendChild(newXmlNode);
                newXMLDoc.Save(linkspath);




            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:Transfer_AddNewLink", ex.Message.ToString(),"");
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// The counter step of GetNextID on the main LINKS.xml, loaded directly here, so a missing
        /// or malformed file throws into the catch and 0 is returned.
        /// </summary>
        private int Transfer_GetNextID()
        {
            int newID = 0;
            try
            {

                string linkspath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\LINKS.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(linkspath);


                //<LINKS LID="50005" NOE="15">

                XmlElement nodes = xmlDoc.SelectSingleNode("//LINKS") as XmlElement;


                int _LID = 0;
                string LID = nodes.GetAttribute("LID");
                int.TryParse(LID, out _LID);
                _LID += 1;
                newID = _LID;
                nodes.SetAttribute("LID", _LID.ToString());

                int _NOE = 0;
                string NOE = nodes.GetAttribute("NOE");
                int.TryParse(NOE, out _NOE);
                _NOE += 1;
                nodes.SetAttribute("NOE", _NOE.ToString());

                xmlDoc.Save(linkspath);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:GetNextID", ex.Message.ToString(),"");
            }
            return newID;
        }

        private XmlDocument Get_LinksDocument()
        {
            // Reloads the Import LINKS.xml on every call; the document exists before Load, so a
            // failed load returns an empty document instead of null and the queries find no links.
            XmlDocument myline = null;
            try
            {
                myline = new XmlDocument();
                myline.Load(APP_PATH);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:RefillCache", ex.Message.ToString(), "");
            }
            return myline;
        
        }

        /// <summary>
        /// Ascending o_order for the CustomOrder view: orders 2, 0, 1 give 0, 1, 2.
        /// </summary>
        private static int CompareLinks_CustomOrder(c_Link x, c_Link y)
        {
            return x.o_order.CompareTo(y.o_order);
        }      

        /// <summary>
        /// Arguments are swapped so the highest rank comes first: ranks 4, 9, 6 give 9, 6, 4.
        /// </summary>
        private static int CompareLinks_TopVisited(c_Link x, c_Link y)
        {
            return y.o_rank.CompareTo(x.o_rank);
        }

        /// <summary>
        /// LID only grows, so lower ids were added earlier and ascending id means oldest first.
        /// </summary>
        private static int CompareLinks_OldToNew(c_Link x, c_Link y)
        {
            return x.o_id.CompareTo(y.o_id);
        }

        /// <summary>
        /// Highest id, the latest added, first; this is the default order of both list queries.
        /// </summary>
        private static int CompareLinks_NewToOld(c_Link x, c_Link y)
        {
            return y.o_id.CompareTo(x.o_id);
        }

    }
}
