/*
 * Keeps slide-page records as slidePage elements under a SLIDESPAGE root in an XML file in the
 * user's Personal folder, and supports adding, updating, removing, page shifting and lookup. Every
 * public method loads the file again, and each write saves it straight away, so no document is
 * held between calls and the file is the only shared state. The root holds LID, the last id handed
 * out, and NOE, an entry count. GetNextID raises both and saves before AddNewSlidePage appends the
 * new element, and RemoveSlidePage lowers only NOE. Reads go through Get_SlidesPageDocument and
 * map each element with Get_Data_SingleObj, and errors are logged through ErrorWriter and turned
 * into default return values instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data.SqlClient;
using NS_PelroVel;

namespace NS_PelroVel
{
    public class SlidePage_Management
    {
        #region Member Variable
        /// <summary>
        /// Full path of the XML file, set once by the constructor; every load and save in the class
        /// uses it.
        /// </summary>
        private string APP_PATH = "";
        #endregion

        #region Construct
        public SlidePage_Management()
        {
            // Personal is the user's documents folder, and the backslashes make this a
            // Windows-style path. Load throws if the folder or file is not already there, and the
            // calling methods log that error.
            APP_PATH = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\SLIDES_PAGE.xml";
        }

        #endregion

        #region Create_Functions

        /// <summary>
        /// Returns the new id and also writes it into p_slidePage.o_id, or returns 0 if any step
        /// throws. The other fields are copied as given, with pageID and the dates written through
        /// ToString.
        /// </summary>
        public int AddNewSlidePage(c_SlidePage p_slidePage)
        {
            int ret = 0;
            try
            {
                // GetNextID has already saved the raised LID and NOE before the load below, so the
                // load sees them. If a later step throws, the counters stay raised with no element
                // added, and that id is not handed out again.
                int newSlidePageID = GetNextID();
                // 0 is GetNextID's failure value, because a successful call yields at least 1.
                if (newSlidePageID == 0)
                    return ret;
                XmlDocument newXmlslideDoc = new XmlDocument();
                // A null resolver keeps Load from fetching external DTDs or entities.
                newXmlslideDoc.XmlResolver = null;
                newXmlslideDoc.Load(this.APP_PATH);

                //Slide page element
                XmlElement newelement = newXmlslideDoc.CreateElement("slidePage");

                //id
                XmlAttribute newIDAttribute = newXmlslideDoc.CreateAttribute("id");
                newIDAttribute.Value = newSlidePageID.ToString();

                //href
                XmlAttribute newHREFAttribute = newXmlslideDoc.CreateAttribute("href");
                newHREFAttribute.Value = p_slidePage.o_href;

                //pageGuid
                XmlAttribute newpageGuidAttribute = newXmlslideDoc.CreateAttribute("pageGuid");
                newpageGuidAttribute.Value = p_slidePage.o_pageGuid;

                //pageID
                XmlAttribute newpageIDAttribute = newXmlslideDoc.CreateAttribute("pageID");
                newpageIDAttribute.Value = p_slidePage.o_pageID.ToString();

                //dateCreated
                XmlAttribute newDateCreatedAttribute = newXmlslideDoc.CreateAttribute("dateCreated");
                // DateTime.ToString uses the current culture, and Get_Data_SingleObj reads the
                // value back with DateTime.TryParse, so the round trip needs the same culture when
                // writing and reading.
                newDateCreatedAttribute.Value = p_slidePage.o_dateCreated.ToString();

                //dateSynced
                XmlAttribute newDateSyncedAttribute = newXmlslideDoc.CreateAttribute("dateSynced");
                newDateSyncedAttribute.Value = p_slidePage.o_dateSynced.ToString();

                newelement.SetAttributeNode(newIDAttribute);
                newelement.SetAttributeNode(newHREFAttribute);
                newelement.SetAttributeNode(newpageGuidAttribute);
                newelement.SetAttributeNode(newpageIDAttribute);
                newelement.SetAttributeNode(newDateCreatedAttribute);
                newelement.SetAttributeNode(newDateSyncedAttribute);

                // The element goes under the document root, which the other methods' XPath expects
                // to be named SLIDESPAGE.
                newXmlslideDoc.DocumentElement.AppendChild(newelement);
                newXmlslideDoc.Save(APP_PATH);

                RefillCache(newXmlslideDoc);

                // This is set only after the save succeeded, so on failure the caller's object
                // keeps its old id.
                p_slidePage.o_id = newSlidePageID;
                ret = newSlidePageID;
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("SlidePage_Management:AddNewSlidePage", e.Message, "");
            }
            return ret;
        }

        #endregion Create_Functions

        #region Update Funcitions

        /// <summary>
        /// Returns false when the load or save throws. An unknown id leaves the file content
        /// unchanged but still saves it.
        /// </summary>
        public bool UpdateSlidePage(c_SlidePage p_slidePage)
        {
            bool ret = true;
            try
            {
                XmlDocument xmlslideDoc = new XmlDocument();
                xmlslideDoc.XmlResolver = null;
                xmlslideDoc.Load(this.APP_PATH);

                // The id is joined into the XPath as digits, so id 5 gives slidePage[@id='5'].
                // Only the first match in document order is changed.
                XmlElement element = xmlslideDoc.SelectSingleNode("//SLIDESPAGE/slidePage[@id='" + p_slidePage.o_id + "']") as XmlElement;

                if (element != null)
                {
                    // SetAttribute adds any of these attributes the element lacks. The id
                    // attribute itself is never rewritten.
                    element.SetAttribute("href", p_slidePage.o_href);
                    element.SetAttribute("pageGuid", p_slidePage.o_pageGuid);
                    element.SetAttribute("pageID", p_slidePage.o_pageID.ToString());
                    element.SetAttribute("dateCreated", p_slidePage.o_dateCreated.ToString());
                    element.SetAttribute("dateSynced", p_slidePage.o_dateSynced.ToString());
                }

                xmlslideDoc.Save(this.APP_PATH);

                RefillCache(xmlslideDoc);
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("SlidePage_Management:UpdateSlidePage", e.Message, "");
                ret = false;
            }
            return ret;
        }

        #endregion Update Funcitions

        #region Delete_Functions

        /// <summary>
        /// Returns true in every case because ret is never set to false, so any exception inside
        /// the try shows only in the error log.
        /// </summary>
        public bool RemoveSlidePage(int p_slidePageID)
        {
            bool ret = true;
            try
            {
                XmlDocument xmlslideDoc = new XmlDocument();
                xmlslideDoc.XmlResolver = null;
                xmlslideDoc.Load(this.APP_PATH);

                XmlElement root = xmlslideDoc.SelectSingleNode("//SLIDESPAGE") as XmlElement;
                XmlNode node = xmlslideDoc.SelectSingleNode("//SLIDESPAGE/slidePage[@id='" + p_slidePageID + "']");
                root.RemoveChild(node);
                // NOE goes down by one but LID is left as it is, so GetNextID does not reuse the
                // id of a removed entry. A missing or non-numeric NOE parses as 0 and is saved as
                // -1.
                int numberEntries = 0;
                string neAttVal = root.GetAttribute("NOE");
                int.TryParse(neAttVal, out numberEntries);
                numberEntries--;
                root.SetAttribute("NOE", numberEntries.ToString());
                xmlslideDoc.Save(this.APP_PATH);

                RefillCache(xmlslideDoc);
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("SlidePage_Management:RemoveSlidePage", e.Message, "");
            }
            return ret;
        }

        #endregion Delete_Functions

        #region Other_Functions

        /// <summary>
        /// Reads LID and NOE from the root, adds one to each, saves at once and returns the new
        /// LID. For example, LID 5 and NOE 3 become 6 and 4, and 6 is returned. A missing LID
        /// counts as 0, so the first id is 1. If the file cannot be loaded, root is null, the
        /// attribute read throws, and 0 is returned.
        /// </summary>
        private int GetNextID()
        {
            int ret = 0;
            try
            {
                XmlDocument xmlslideDoc = Get_SlidesPageDocument();
                XmlElement root = xmlslideDoc.SelectSingleNode("//SLIDESPAGE") as XmlElement;
                int lastID = 0;
                string ls = root.GetAttribute("LID");
                int.TryParse(ls, out lastID);
                lastID += 1;
                ret = lastID;
                root.SetAttribute("LID", lastID.ToString());

                int numberEntries = 0;
                string neAttVal = root.GetAttribute("NOE");
                int.TryParse(neAttVal, out numberEntries);
                numberEntries += 1;
                root.SetAttribute("NOE", numberEntries.ToString());
                xmlslideDoc.Save(APP_PATH);
                RefillCache(xmlslideDoc);
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("SlidePage_Manager:GetNextID", e.Message, "");
            }
            return ret;
        }

        /// <summary>
        /// Adds one to every non-zero pageID, so 1, 2 and 0 become 2, 3 and 0. A missing or
        /// non-numeric pageID parses as 0 and is left untouched. The method returns true even when
        /// the load or save throws, because the catch only logs.
        /// </summary>
        public bool ShiftSlidesPageToNextPage()
        {
            bool ret = true;
            try
            {
                XmlDocument xmlslideDoc = new XmlDocument();
                xmlslideDoc.XmlResolver = null;
                xmlslideDoc.Load(this.APP_PATH);
                XmlNodeList list = xmlslideDoc.SelectNodes("/SLIDESPAGE/slidePage");

                foreach (XmlElement sp in list)
                {
                    if (sp != null)
                    {
                        int page = 0;
                        int.TryParse(sp.GetAttribute("pageID"), out page);
                        if (page != 0)
                        {
                            page += 1;
                            sp.SetAttribute("pageID", page.ToString());
                        }
                    }
                }

                xmlslideDoc.Save(this.APP_PATH);
                RefillCache(xmlslideDoc);
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("SlidePage_Management:ShiftSlidesPageToNextPage", e.Message, "");
            }
            return ret;
        }
        #endregion Other_Functions

        #region Get_Functions

        /// <summary>
        /// Maps one slidePage element. Only int.Parse on the id can throw here, and then null is
        /// returned. A bad pageID becomes 0, and a bad date becomes DateTime.MinValue, the value
        /// TryParse leaves on failure.
        /// </summary>
        private c_SlidePage Get_Data_SingleObj(System.Xml.XmlElement p_elem)
        {
            c_SlidePage ret = new c_SlidePage();
            try
            {
                ret.o_id = int.Parse(p_elem.GetAttribute("id"));
                ret.o_href = p_elem.GetAttribute("href");
                ret.o_pageGuid = p_elem.GetAttribute("pageGuid");
                int pageID = 0;
                int.TryParse(p_elem.GetAttribute("pageID"), out pageID);
                ret.o_pageID = pageID;
                DateTime dateC;
                dateC = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out dateC);
                ret.o_dateCreated = dateC;
                DateTime dateS;
                dateS = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out dateS);
                ret.o_dateSynced = dateS;
            }
            catch (Exception e)
            {
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// Returns every element that maps, in file order. Elements with an unusable id are
        /// skipped, and an empty list comes back when the file cannot be read.
        /// </summary>
        public List<c_SlidePage> Get_AllSlidesPageList()
        {
            List<c_SlidePage> ret = new List<c_SlidePage>();
            try
            {
                XmlDocument doc = Get_SlidesPageDocument();

                XmlNodeList list = doc.SelectNodes("/SLIDESPAGE/slidePage");
                c_SlidePage slidePage;
                foreach (XmlElement pageElem in list)
                {
                    slidePage = Get_Data_SingleObj(pageElem);
                    if (slidePage != null)
                    {
                        ret.Add(slidePage);
                    }
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("SlidePage_Management:Get_AllSlidesPageList", e.Message, "");
            }
            return ret;
        }

        /// <summary>
        /// When nothing matches or the element cannot be mapped, a newly constructed c_SlidePage is
        /// returned instead of null, so callers have to check its fields rather than test for null.
        /// </summary>
        public c_SlidePage GetSlidePageByID(int p_slidePageID)
        {
            c_SlidePage ret = new c_SlidePage();
            try
            {
                XmlDocument doc = Get_SlidesPageDocument();

                XmlElement element = doc.SelectSingleNode("//SLIDESPAGE/slidePage[@id='" + p_slidePageID + "']") as XmlElement;
                if (element != null)
                {
                    c_SlidePage slideP = Get_Data_SingleObj(element);
                    if (slideP != null)
                    {
                        ret = slideP;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("SlidePage_Manager:GetSlidePageByID", e.Message, "");
            }
            return ret;
        }

        /// <summary>
        /// p_slidePageID is compared with the pageID attribute, not with id. If several entries
        /// share that pageID, the first in file order is returned.
        /// </summary>
        public c_SlidePage GetSlidePageBy_PageID(int p_slidePageID)
        {
            c_SlidePage ret = new c_SlidePage();
            try
            {
                XmlDocument doc = Get_SlidesPageDocument();

                XmlElement element = doc.SelectSingleNode("//SLIDESPAGE/slidePage[@pageID='" + p_slidePageID + "']") as XmlElement;
                if (element != null)
                {
                    c_SlidePage slideP = Get_Data_SingleObj(element);
                    if (slideP != null)
                    {
                        ret = slideP;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("SlidePage_Manager:GetSlidePageBy_PageID", e.Message, "");
            }
            return ret;
        }

        #endregion

        #region Cache_Functions

        private void RefillCache(XmlDocument p_doc)
        {
        }

        /// <summary>
        /// Loads the file into a fresh document. If that throws, the load is tried once more with
        /// another fresh document; a second failure is discarded and the empty document is
        /// returned. Callers then find no root and fall into their own catch. Only the first error
        /// is logged.
        /// </summary>
        private XmlDocument Get_SlidesPageDocument()
        {
            XmlDocument ret = null;
            try
            {
                ret = new XmlDocument();
                ret.XmlResolver = null;
                ret.Load(APP_PATH);
                RefillCache(ret);
            }
            catch (Exception e)
            {
                try
                {
                    ret = new XmlDocument();
                    ret.XmlResolver = null;
                    ret.Load(APP_PATH);
                }
                catch (Exception e1) { }

                ErrorWriter.WriteError("SlidePage_Management:Get_SlidesDocument", e.Message, "");
            }
            return ret;
        }
        #endregion

    }
}
