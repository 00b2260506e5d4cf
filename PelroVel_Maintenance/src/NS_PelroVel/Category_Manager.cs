/*
 * Keeps categories as category elements under a CATEGORIES root in CATS.xml in the user's
 * Documents folder, and maps them to and from c_Category. Every call reopens the file from disk,
 * changes it in memory and saves it back, so no document is held between calls. New ids come from
 * the root's LID counter, which GetNextID raises and saves before the new element is written; NOE
 * is raised alongside it. The Transfer_ methods do the same against the main data folder's
 * CATS.xml instead of the Import one, and repoint imported links at the category's new id.
 * Exceptions inside the methods are caught and logged through ErrorWriter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Collections.Generic;


namespace NS_PelroVel
{
    /// <summary>
    /// Record for one category element; each field matches the attribute named without the o_
    /// prefix, except o_profile_id, which is stored as profile, and o_editable, which
    /// Category_Manager neither writes to nor reads from the XML.
    /// </summary>
    public class c_Category
    {
        public int o_id;
        public int o_profile_id;
        public int o_rank;
        public int o_order;
        public string o_name = "";
        public string o_img = "";
        public Boolean o_editable = true;
        /// <summary>
        /// 1900-01-01 marks a category built in code; one read back through Get_Data whose
        /// dateCreated does not parse gets DateTime.MinValue instead.
        /// </summary>
        public DateTime o_dateCreated = new DateTime(1900,1,1);
    }

    public class Category_Manager
    {
        private string APP_PATH = "";
        public Category_Manager()
        {
            // Set once here and used by every method except the Transfer_ ones, which build their
            // own path to the data folder copy.
            APP_PATH =  System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import\data\CATS.xml";

        }

        /// <summary>
        /// Appends a category element built from p_category and returns its id; p_category.o_id is
        /// ignored and not updated. GetNextID saves the raised counter before this method loads the
        /// file, so the two steps must stay in this order or the save below would overwrite the
        /// counter change. If the counter step fails, 0 is returned and the element is written with
        /// id 0; if this step fails, the id is still returned though no element was added.
        /// </summary>
        public int AddNewCategory(c_Category p_category)
        {
            int nextID = GetNextID();
            try
            {
                XmlDocument newXMLDoc = new XmlDocument();
                newXMLDoc.Load(APP_PATH);

                XmlElement newXmlNode = newXMLDoc.CreateElement("category");
                XmlAttribute newIDAttr = newXMLDoc.CreateAttribute("id");
                newIDAttr.Value = nextID.ToString();
                XmlAttribute newNameAttr = newXMLDoc.CreateAttribute("name");
                newNameAttr.Value = p_category.o_name;
                XmlAttribute newImgAttr = newXMLDoc.CreateAttribute("img");
                newImgAttr.Value = p_category.o_img;
                XmlAttribute newDateCreatedAttr = newXMLDoc.CreateAttribute("dateCreated");
                // DateTime.ToString uses the current culture and Get_Data parses with
                // DateTime.TryParse in the current culture, so the value reads back correctly only
                // while the culture stays the same.
                newDateCreatedAttr.Value = p_category.o_dateCreated.ToString();
                XmlAttribute newProfileAttr = newXMLDoc.CreateAttribute("profile");
                newProfileAttr.Value = p_category.o_profile_id.ToString();

                XmlAttribute newOrderAttr = newXMLDoc.CreateAttribute("order");
                newOrderAttr.Value = p_category.o_order.ToString();

                XmlAttribute newRankAttr = newXMLDoc.CreateAttribute("rank");
                newRankAttr.Value = p_category.o_rank.ToString();



                newXmlNode.SetAttributeNode(newIDAttr);
                newXmlNode.SetAttributeNode(newNameAttr);
                newXmlNode.SetAttributeNode(newImgAttr);
                newXmlNode.SetAttributeNode(newDateCreatedAttr);
                newXmlNode.SetAttributeNode(newProfileAttr);

                newXmlNode.SetAttributeNode(newOrderAttr);
                newXmlNode.SetAttributeNode(newRankAttr);

                // The element goes under the document root, which Get_AllCategoriesList expects to
                // be named CATEGORIES.
                newXMLDoc.DocumentElement.AppendChild(newXmlNode);
                newXMLDoc.Save(APP_PATH);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:AddNewCategory", ex.Message.ToString(),"");
            }
            return nextID;
        }

        /// <summary>
        /// Reads LID and NOE from the CATEGORIES root, raises each by one, saves the file and
        /// returns the new LID: with LID 50005 and NOE 15 it returns 50006 and leaves LID 50006,
        /// NOE 16. A missing or non-numeric attribute parses as 0, so a fresh root issues id 1. If
        /// the file cannot be loaded, Get_CategoriesDocument yields an empty document, the root
        /// lookup gives null, the attribute read throws and 0 is returned.
        /// </summary>
        private int GetNextID()
        {
            int newID = 0;
            try
            {


                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc = Get_CategoriesDocument();

                //<CATEGORIES LID="50005" NOE="15">

                XmlElement nodes = xmlDoc.SelectSingleNode("//CATEGORIES") as XmlElement;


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
        /// Builds a c_Category from one category element. Only id is parsed strictly, so a missing
        /// or non-numeric id makes Int32.Parse throw out of this method. The other numbers fall
        /// back to 0 and dateCreated to DateTime.MinValue when absent or unparsable, and absent
        /// strings come back empty.
        /// </summary>
        private c_Category Get_Data(XmlElement p_elem, string p_profile = "0")
        {
            c_Category returnValue = new c_Category();

            returnValue.o_id = Int32.Parse(p_elem.GetAttribute("id"));
            returnValue.o_name = p_elem.GetAttribute("name");
            returnValue.o_img = p_elem.GetAttribute("img");
            
            DateTime resultDateCreated = new DateTime();
            DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out resultDateCreated);
            returnValue.o_dateCreated = resultDateCreated;
            
            int resultProfile = 0;
            int.TryParse(p_elem.GetAttribute("profile"), out resultProfile);
            returnValue.o_profile_id = resultProfile;

            int resultOrder = 0;
            int.TryParse(p_elem.GetAttribute("order"), out resultOrder);
            returnValue.o_order = resultOrder;

            int resultRank = 0;
            int.TryParse(p_elem.GetAttribute("rank"), out resultRank);
            returnValue.o_rank = resultRank;

            return returnValue;
        }

        /// <summary>
        /// Sorts the list in place by the key p_order names; any other value, including null, falls
        /// to the default case and keeps document order. List.Sort is not stable, so categories
        /// with equal order or rank may come out in any relative order.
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
        /// Returns every category element under the CATEGORIES root, sorted by p_order with the
        /// highest id first by default. If Get_Data throws on a bad id, the catch returns the
        /// categories read before it, unsorted because Sort_List is skipped. A missing or
        /// unreadable file gives an empty list.
        /// </summary>
        public List<c_Category> Get_AllCategoriesList(string p_order = "NewToOld")
        {
            List<c_Category> returnValue = new List<c_Category>();

            try
            {

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc = Get_CategoriesDocument();
                // The absolute path matches only category elements that are direct children of a
                // root named CATEGORIES.
                XmlNodeList nodes = xmlDoc.SelectNodes("/CATEGORIES/category");
                

                foreach (XmlElement node in nodes)
                {
                    c_Category tempCategory = new c_Category();

                    tempCategory = Get_Data(node);
                    

                    if (tempCategory != null)
                    {
                        returnValue.Add(tempCategory);
                    }
                }


               Sort_List(ref returnValue, p_order);


                
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:GetCategoriesList", ex.Message.ToString(),"");
            }

            return returnValue;


        }

        

        /// <summary>
        /// Returns the category whose id attribute equals p_linkID, or a new default c_Category (id
        /// 0, empty name, created 1900-01-01) when none matches or reading fails. If several
        /// elements share the id, SelectSingleNode returns the first in document order.
        /// </summary>
        public c_Category GetCategoryByID(int p_linkID)
        {
            c_Category returnValue = new c_Category();

            try
            {

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc = Get_CategoriesDocument();

                // The id is an int, so the quoted XPath literal holds only digits and perhaps a
                // minus sign.
                XmlElement node = xmlDoc.SelectSingleNode("//CATEGORIES/category[@id='" + p_linkID.ToString() + "']") as XmlElement;

                if (node != null)
                {
                    c_Category tempCategory = Get_Data(node);

                    if (tempCategory != null)
                    {
                        returnValue = tempCategory;
                    }
                }

                xmlDoc.Save(APP_PATH);


            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:ink_Manager:GetCategoryByID", ex.Message.ToString(),"");
            }

            return returnValue;
        }



        //**** Updates from Favlink Main
        public int Transfer_AddNewCategory(c_Category p_category)
        {
            // Copies p_category into the main data folder's CATS.xml under a fresh id from that
            // file's counter, then repoints links; the new id is returned. Transfer_GetNextID
            // saves the main file's raised counter before the Load below, so the order matters as
            // in AddNewCategory. p_category.o_id is read as the category's old id and is left
            // unchanged.
            int nextID = Transfer_GetNextID();
            try
            {
               
                string catspath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\CATS.xml";

                XmlDocument newXMLDoc = new XmlDocument();
                newXMLDoc.Load(catspath);
                 

                XmlElement newXmlNode = newXMLDoc.CreateElement("category");
                XmlAttribute newIDAttr = newXMLDoc.CreateAttribute("id");
                newIDAttr.Value = nextID.ToString();
                XmlAttribute newNameAttr = newXMLDoc.CreateAttribute("name");
                newNameAttr.Value = p_category.o_name;
                XmlAttribute newImgAttr = newXMLDoc.CreateAttribute("img");
                newImgAttr.Value = p_category.o_img;
                XmlAttribute newDateCreatedAttr = newXMLDoc.CreateAttribute("dateCreated");
                newDateCreatedAttr.Value = p_category.o_dateCreated.ToString();
                XmlAttribute newProfileAttr = newXMLDoc.CreateAttribute("profile");
                newProfileAttr.Value = p_category.o_profile_id.ToString();

                XmlAttribute newOrderAttr = newXMLDoc.CreateAttribute("order");
                newOrderAttr.Value = p_category.o_order.ToString();

                XmlAttribute newRankAttr = newXMLDoc.CreateAttribute("rank");
                newRankAttr.Value = p_category.o_rank.ToString();



                newXmlNode.SetAttributeNode(newIDAttr);
                newXmlNode.SetAttributeNode(newNameAttr);
                newXmlNode.SetAttributeNode(newImgAttr);
                newXmlNode.SetAttributeNode(newDateCreatedAttr);
                newXmlNode.SetAttributeNode(newProfileAttr);

                newXmlNode.SetAttributeNode(newOrderAttr);
                newXmlNode.SetAttributeNode(newRankAttr);

                newXMLDoc.DocumentElement.AppendChild(newXmlNode);
                newXMLDoc.Save(catspath);


                // now point the links of the transferred category to its new id.

                Link_Manager LMan = new Link_Manager();
                // Links come from the Import LINKS.xml through Link_Manager; each one whose
                // category equals the old id is rewritten with UpdateLink, which loads and saves
                // that file once per matching link. With old id 12 and new id 50006, every
                // imported link in category 12 moves to 50006, so a link copied afterwards with
                // Transfer_AddNewLink carries the new id.
                List<c_Link> _downloadedLinks = LMan.Get_AllLinksList();
                foreach (c_Link mylink in _downloadedLinks)
                {
                    if (mylink.o_category == p_category.o_id)
                    {
                        mylink.o_category = nextID;
                        LMan.UpdateLink(mylink);
                    }
                }


            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:Transfer_AddNewCategory", ex.Message.ToString(),"");
            }
            return nextID;
        }

        /// <summary>
        /// Same counter step as GetNextID, but on the main data folder's CATS.xml, which it loads
        /// itself instead of through Get_CategoriesDocument; a load failure throws straight into
        /// the catch and 0 is returned.
        /// </summary>
        private int Transfer_GetNextID()
        {
            int newID = 0;
            try
            {

                string catspath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\CATS.xml";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(catspath);


                //<CATEGORIES LID="50005" NOE="15">

                XmlElement nodes = xmlDoc.SelectSingleNode("//CATEGORIES") as XmlElement;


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

                xmlDoc.Save(catspath);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Link_Manager:GetNextID", ex.Message.ToString(),"");
            }
            return newID;
        }


        //*** Supporting Functions.
        private XmlDocument Get_CategoriesDocument()
        {
            // Loads the Import CATS.xml afresh on each call. The document is created before Load,
            // so a missing or malformed file yields an empty XmlDocument rather than null, and
            // callers find no nodes in it.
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
        /// Ascending o_order for the CustomOrder view: orders 3, 1, 2 sort to 1, 2, 3.
        /// </summary>
        private static int CompareCategories_CustomOrder(c_Category x, c_Category y)
        {
            return x.o_order.CompareTo(y.o_order);
        }      

        /// <summary>
        /// Compares y to x, so the higher rank comes first: ranks 3, 7, 5 sort to 7, 5, 3.
        /// </summary>
        private static int CompareLinks_TopVisited(c_Category x, c_Category y)
        {
            return y.o_rank.CompareTo(x.o_rank);
        }

        /// <summary>
        /// Ids come from the LID counter, which only grows, so ascending id puts the oldest
        /// category first.
        /// </summary>
        private static int CompareCategories_OldToNew(c_Category x, c_Category y)
        {
            return x.o_id.CompareTo(y.o_id);
        }

        /// <summary>
        /// Reverse of the above: the highest id, the most recently added, comes first; this is the
        /// default order of Get_AllCategoriesList.
        /// </summary>
        private static int CompareCategories_NewToOld(c_Category x, c_Category y)
        {
            return y.o_id.CompareTo(x.o_id);
        }

    }
}
