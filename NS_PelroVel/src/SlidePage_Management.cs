/*
 * Keeps slide-page records as slidePage elements under a SLIDESPAGE root in an XML file in the
 * user's Personal folder, each with id, href, pageGuid, pageID, dateCreated and dateSynced
 * attributes. The root's LID attribute holds the last issued id and NOE the element count. Add,
 * update, remove and shift load the file from disk, change it, save it and hand the saved document
 * to RefillCache. Reads and GetNextID go through Get_SlidesPageDocument, which reads from disk
 * only when the cache entry "SlidesPageXML" is absent. Every method catches its own exceptions,
 * logs them through ErrorWriter and returns a fallback value.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.Caching;

namespace NS_PelroVel
{
    public class SlidePage_Management
    {
        /// <summary>
        /// Full path of the XML file, set once in the constructor. Every load and save in this
        /// class uses it.
        /// </summary>
        string APP_PATH = "";

        public SlidePage_Management()
        {
            APP_PATH = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\SLIDES_PAGE.xml";
        }

        
        #region Add New Data

        /// <summary>
        /// Returns the new id, or 0 if an exception occurs. GetNextID saves the raised LID and NOE
        /// first, so the fresh Load below already contains them, and the new element is appended to
        /// that document.
        /// </summary>
        public int AddNewSlidePage(c_SlidePage p_slidePage)
        {
            int v_id = 0;
            try
            {
                // With LID="4" and NOE="3", this returns 5 and the file then holds LID="5" and
                // NOE="4".
                Int32 _ID = GetNextID();
                XmlDocument document = new XmlDocument();
                document.Load(APP_PATH);

                XmlElement elem = document.CreateElement("slidePage");

                XmlAttribute xmlAttr_id = document.CreateAttribute("id");
                xmlAttr_id.Value = _ID.ToString();

                XmlAttribute xmlAttr_href = document.CreateAttribute("href");
                xmlAttr_href.Value = p_slidePage.o_href;

                XmlAttribute xmlAttr_pageGuid = document.CreateAttribute("pageGuid");
                xmlAttr_pageGuid.Value = p_slidePage.o_pageGuid;

                XmlAttribute xmlAttr_pageID = document.CreateAttribute("pageID");
                xmlAttr_pageID.Value = p_slidePage.o_pageID.ToString();

                XmlAttribute xmlAttr_dateCreated = document.CreateAttribute("dateCreated");
                // Both dates are written with DateTime.ToString() in the current culture's format.
                // Get_Data_SingleObj reads them back with DateTime.TryParse under the culture in
                // effect at read time.
                xmlAttr_dateCreated.Value = p_slidePage.o_dateCreated.ToString();

                XmlAttribute xmlAttr_dateSynced = document.CreateAttribute("dateSynced");
                xmlAttr_dateSynced.Value = p_slidePage.o_dateSynced.ToString();

                elem.SetAttributeNode(xmlAttr_id);
                elem.SetAttributeNode(xmlAttr_href);
                elem.SetAttributeNode(xmlAttr_pageGuid);
                elem.SetAttributeNode(xmlAttr_pageID);
                elem.SetAttributeNode(xmlAttr_dateCreated);
                elem.SetAttributeNode(xmlAttr_dateSynced);

                document.DocumentElement.AppendChild(elem);
                document.Save(APP_PATH);
                // Puts the document just saved into the cache, so later reads match the file.
                RefillCache(document);

                // The caller's object receives the id as well as the return value.
                p_slidePage.o_id = _ID;
                v_id= _ID;

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SlidePage_Management:AddNewSlidePage", ex.Message.ToString(), "");
            }
            return v_id;
        }

        #endregion

        #region Update Data

        /// <summary>
        /// Finds the element by o_id. If none matches, nothing is changed, but the file is still
        /// saved and recached and true is returned. The result is false only when an exception
        /// occurs.
        /// </summary>
        public bool UpdateSlidePage(c_SlidePage p_slidePage)
        {
            bool b = true;
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(APP_PATH);

                XmlElement elem = document.SelectSingleNode("//SLIDESPAGE/slidePage[@id='" + p_slidePage.o_id.ToString() + "']") as XmlElement;

                if (elem != null)
                {
                    elem.SetAttribute("href", p_slidePage.o_href);
                    elem.SetAttribute("pageGuid", p_slidePage.o_pageGuid);
                    elem.SetAttribute("pageID", p_slidePage.o_pageID.ToString());
                    elem.SetAttribute("dateCreated", p_slidePage.o_dateCreated.ToString());
                    elem.SetAttribute("dateSynced", p_slidePage.o_dateSynced.ToString());
                }

                document.Save(APP_PATH);
                RefillCache(document);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SlidePage_Management:UpdateSlidePage", ex.Message.ToString(), "");
                b = false;
            }

            return b;
        }

        #endregion

        #region Remove Data

        /// <summary>
        /// Deletes the element with the given id and lowers NOE by one. LID is left as it is, so a
        /// removed id is not issued again. If no element matches, RemoveChild fails, which is
        /// logged and returns false.
        /// </summary>
        public bool RemoveSlidePage(int p_slidePageID)
        {
            bool b = true;
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(APP_PATH);

                XmlElement xelem_Links = document.SelectSingleNode("//SLIDESPAGE") as XmlElement;
                XmlNode node_link = (XmlNode)document.SelectSingleNode("//SLIDESPAGE/slidePage[@id='" + p_slidePageID.ToString() + "']");

                //Removing link
                xelem_Links.RemoveChild(node_link);

                //Updating total number of element
                int v_ID_NOE = 0;
                string str_idNOE = xelem_Links.GetAttribute("NOE");
                // A missing or non-numeric NOE parses as 0, so the count written back is "-1".
                int.TryParse(str_idNOE, out v_ID_NOE);
                v_ID_NOE--;
                xelem_Links.SetAttribute("NOE", v_ID_NOE.ToString());

                document.Save(APP_PATH);
                RefillCache(document);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SlidePage_Management:RemoveSlidePage", ex.Message.ToString(), "");
                b = false;
            }

            return b;

        }

        #endregion

        #region ID Management

        /// <summary>
        /// Raises LID and NOE by one on the document returned by Get_SlidesPageDocument, saves it
        /// and recaches it. Missing or non-numeric attributes count as 0, so the first id issued is
        /// 1. Returns 0 if anything fails.
        /// </summary>
        private int GetNextID()
        {
            int n = 0;
            try
            {
                XmlDocument document = new XmlDocument();
                // This document can be the cached object itself, so the attribute changes below
                // alter the cache entry before the save.
                document = Get_SlidesPageDocument();
                
                XmlElement xelem_Slides = document.SelectSingleNode("//SLIDESPAGE") as XmlElement;

                int _ID = 0;
                string str_id = xelem_Slides.GetAttribute("LID");
                int.TryParse(str_id, out _ID);

                _ID++;
                n = _ID;
                xelem_Slides.SetAttribute("LID", _ID.ToString());


                int _ID_NOE = 0;
                string v_ID_NOE = xelem_Slides.GetAttribute("NOE");
                int.TryParse(v_ID_NOE, out _ID_NOE);

                _ID_NOE++;
                xelem_Slides.SetAttribute("NOE", _ID_NOE.ToString());

                document.Save(APP_PATH);
                RefillCache(document);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SlidePage_Manager:GetNextID", ex.Message.ToString(), "");
            }
            return n;
        }

        #endregion

        #region XML Data Processing and handling

        /// <summary>
        /// Adds 1 to every nonzero pageID; for example, pages 1 and 2 become 2 and 3. It returns
        /// true even after an error, which is only logged.
        /// </summary>
        public bool ShiftSlidesPageToNextPage()
        {
            bool b = true;
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(APP_PATH);
                XmlNodeList NodeList = document.SelectNodes("/SLIDESPAGE/slidePage");

                foreach (XmlElement elem in NodeList)
                {                    
                    if (elem != null)
                    {
                        int v_pageID = 0;
                        int.TryParse(elem.GetAttribute("pageID").ToString(), out v_pageID);
                        // pageID 0, and a missing or non-numeric value read as 0, stays unchanged.
                        if (v_pageID != 0)
                        {
                            v_pageID++;
                            elem.SetAttribute("pageID", v_pageID.ToString());
                        }
                    }
                }

                document.Save(APP_PATH);
                RefillCache(document);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SlidePage_Management:ShiftSlidesPageToNextPage", ex.Message.ToString(), "");
            }

            return b;
        }

        /// <summary>
        /// Returns null if the id attribute does not parse, and callers skip such elements. An
        /// unparsable pageID becomes 0, and an unparsable date becomes DateTime.MinValue.
        /// </summary>
        private c_SlidePage Get_Data_SingleObj(XmlElement p_elem)
        {
            c_SlidePage slidePageObj = new c_SlidePage();
            try
            {
                slidePageObj.o_id = int.Parse(p_elem.GetAttribute("id"));
                slidePageObj.o_href = p_elem.GetAttribute("href");
                slidePageObj.o_pageGuid = p_elem.GetAttribute("pageGuid");

                int v_iTemp = 0;
                int.TryParse(p_elem.GetAttribute("pageID"), out v_iTemp);
                slidePageObj.o_pageID = v_iTemp;

                DateTime d;
                d = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out d);
                slidePageObj.o_dateCreated = d;

                DateTime d2;
                d2 = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out d2);
                slidePageObj.o_dateSynced = d2;

            }
            catch (Exception)
            {
                slidePageObj = null;
            }

            return slidePageObj;

        }


        /// <summary>
        /// Returns the records in document order. The list is empty when there are no elements or
        /// when an exception occurs.
        /// </summary>
        public List<c_SlidePage> Get_AllSlidesPageList()
        {
            List<c_SlidePage> v_allSlidePage = new List<c_SlidePage>();

            try
            {
                XmlDocument document = new XmlDocument();
                document = Get_SlidesPageDocument();
                // The absolute path only matches when the root element is SLIDESPAGE.
                XmlNodeList NodeList = document.SelectNodes("/SLIDESPAGE/slidePage");

                foreach (XmlElement elem in NodeList)
                {
                    c_SlidePage slidePageObj = new c_SlidePage();
                    slidePageObj = Get_Data_SingleObj(elem);

                    if (slidePageObj != null)
                    {
                        v_allSlidePage.Add(slidePageObj);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SlidePage_Management:Get_AllSlidesPageList", ex.Message.ToString(), "");
            }

            return v_allSlidePage;
        }

        /// <summary>
        /// Returns a newly constructed c_SlidePage rather than null when no element has this id,
        /// when its id fails to parse, or when an error occurs.
        /// </summary>
        public c_SlidePage GetSlidePageByID(int p_slidePageID)
        {
            c_SlidePage v_SlidePage = new c_SlidePage();

            try
            {
                XmlDocument document = new XmlDocument();
                document = Get_SlidesPageDocument();
                
                XmlElement elem = document.SelectSingleNode("//SLIDESPAGE/slidePage[@id='" + p_slidePageID.ToString() + "']") as XmlElement;

                if (elem != null)
                {
                    c_SlidePage slidePageObj = new c_SlidePage();
                    slidePageObj = Get_Data_SingleObj(elem);

                    if (slidePageObj != null)
                    {
                        v_SlidePage = slidePageObj;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SlidePage_Manager:GetSlidePageByID", ex.Message.ToString(), "");
            }

            return v_SlidePage;
        }

        /// <summary>
        /// Matches on the pageID attribute instead of id. If several elements share a pageID, the
        /// first one in document order is returned.
        /// </summary>
        public c_SlidePage GetSlidePageBy_PageID(int p_slidePageID)
        {
            c_SlidePage v_SlidePage = new c_SlidePage();

            try
            {
                XmlDocument document = new XmlDocument();
                document = Get_SlidesPageDocument();

                // The integer is inserted between quotes, so 3 becomes the XPath predicate
                // @pageID='3', which compares it as a string.
                XmlElement elem = document.SelectSingleNode("//SLIDESPAGE/slidePage[@pageID='" + p_slidePageID.ToString() + "']") as XmlElement;

                if (elem != null)
                {
                    c_SlidePage slidePageObj = new c_SlidePage();
                    slidePageObj = Get_Data_SingleObj(elem);

                    if (slidePageObj != null)
                    {
                        v_SlidePage = slidePageObj;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SlidePage_Manager:GetSlidePageBy_PageID", ex.Message.ToString(), "");
            }

            return v_SlidePage;
        }    
        #endregion

        #region Cache Management

        /// <summary>
        /// Stores the document under "SlidesPageXML" with an absolute expiry one day from now. An
        /// error is logged and the cache is left as it was.
        /// </summary>
        private void RefillCache(XmlDocument p_doc)
        {
            try
            {
                ObjectCache cache = MemoryCache.Default;
                // The existing entry is removed first, because MemoryCache.Add does not replace an
                // entry that already exists under the key.
                if (cache["SlidesPageXML"] != null)
                {                    
                    cache.Remove("SlidesPageXML");
                }
                cache.Add("SlidesPageXML", p_doc, DateTime.Now.AddDays(1));
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SlidePage_Management:RefillCache", ex.Message.ToString(), "");
            }

        }

        /// <summary>
        /// Returns the cached document, or loads the file and caches it when the entry is missing.
        /// On an error it tries a fresh load from disk without caching. If that load also fails, an
        /// empty XmlDocument is returned, so callers find no root or no nodes.
        /// </summary>
        private XmlDocument Get_SlidesPageDocument()
        {
            XmlDocument document = null;
            try
            {
                ObjectCache cache = MemoryCache.Default;

                if (cache["SlidesPageXML"] != null)
                {                    
                    document = (XmlDocument)cache["SlidesPageXML"];
                }
                else
                {                    
                    document = new XmlDocument();
                    document.Load(APP_PATH);

                    RefillCache(document);                    
                }
            }
            catch (Exception ex)
            {
                try
                {
                    document = new XmlDocument();
                    document.Load(APP_PATH);
                }
                catch (Exception) { }
                
                ErrorWriter.WriteError("SlidePage_Management:Get_SlidesDocument", ex.Message.ToString(), "");
            }

            return document;
        }
        #endregion
    }
}
