/*
 * Records link and category visits as record elements in one XML file per month under
 * Documents\PelroVel\data, and reads them back for usage reports. The constructor picks the file
 * from the given month and year and creates it with an empty ANALYTICS root if it is missing.
 * Adding a record loads the file from disk, appends the record, saves it, and puts that document
 * into MemoryCache under a key built from the path. Reads use the cached document and load from
 * disk when the cache has no entry. The top-20 lists come from Link_Manager and Category_Manager,
 * not from these records.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Caching;
using PelroVel_DAL;

namespace NS_PelroVel
{
    public class Analytics_Manager
    {
        /// <summary>
        /// Full path of this month's file. It is also part of the cache key, so managers built for
        /// different months keep separate cached documents.
        /// </summary>
        string APP_PATH = "";
        Link_Manager o_linkManager = new Link_Manager();
        Category_Manager o_catsManager = new Category_Manager();

        public Analytics_Manager(DateTime p_DateTime_Now)
	    {
            // The month is not zero-padded, so month 3 gives ANALYTICS_3_<year>.xml.
            string v_fileName = "ANALYTICS_" + p_DateTime_Now.Month.ToString() + "_" + p_DateTime_Now.Year.ToString() + ".xml";
            // The data folder must already exist, or the StreamWriter below throws, and nothing in
            // the constructor catches it.
            APP_PATH = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\" + v_fileName;

            FileInfo v_file = new FileInfo(APP_PATH);

            if (v_file.Exists==false)
            {
                // An existing file is left untouched. Only a missing one gets the empty root.
                StreamWriter sw = new StreamWriter(APP_PATH);
                try
                {
                    sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                    sw.WriteLine("<ANALYTICS>");
                    sw.WriteLine("</ANALYTICS>");
                }
                finally
                {
                    if (sw != null)
                        sw.Dispose();
                }                
            }
	    }

        #region Add New Data

        /// <summary>
        /// Returns false after logging any failure, for example an unreadable file.
        /// </summary>
        public bool AddNewAnalyticsRecord(c_Analytics p_analytics)
        {
            bool b = true;
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(APP_PATH);

                XmlElement elem = document.CreateElement("record");

                XmlAttribute xmlAttr_id = document.CreateAttribute("id");
                // The id is read from the cached document, not from the one just loaded.
                // Refreshing the cache after the save below keeps the next id in step with the
                // file.
                xmlAttr_id.Value = GetNextID().ToString();

                XmlAttribute xmlAttr_clickType = document.CreateAttribute("clickType");
                xmlAttr_clickType.Value = p_analytics.o_clickType.ToString();

                XmlAttribute xmlAttr_visitTime = document.CreateAttribute("visitTime");
                // Written with the default ToString and read back with DateTime.TryParse, so both
                // steps depend on the current culture's date format.
                xmlAttr_visitTime.Value = p_analytics.o_visitTime.ToString();

                XmlAttribute xmlAttr_link_id = document.CreateAttribute("link_id");
                xmlAttr_link_id.Value = p_analytics.o_Link_ID.ToString();

                XmlAttribute xmlAttr_category_id = document.CreateAttribute("category_id");
                xmlAttr_category_id.Value = p_analytics.o_Category_ID.ToString();

                XmlAttribute xmlAttr_profile_id = document.CreateAttribute("profile_id");
                xmlAttr_profile_id.Value = p_analytics.o_Profile_ID.ToString();

                elem.SetAttributeNode(xmlAttr_id);
                elem.SetAttributeNode(xmlAttr_clickType);
                elem.SetAttributeNode(xmlAttr_visitTime);
                elem.SetAttributeNode(xmlAttr_link_id);
                elem.SetAttributeNode(xmlAttr_category_id);
                elem.SetAttributeNode(xmlAttr_profile_id);
                
                document.DocumentElement.AppendChild(elem);
                document.Save(APP_PATH);
                // Replaces the cached copy with the saved document, so later reads see the new
                // record.
                RefillCache(document);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Link_Manager:AddNewCategory", ex.Message, "");
                b = false;
            }
            return b;
        }

        #endregion

        #region ID_Management

        /// <summary>
        /// The next id is the last child's id plus one, so a last record with id 7 gives 8. An
        /// empty root gives 1. A missing or non-numeric id gives 1, because TryParse leaves 0. A
        /// missing root or an error gives 0.
        /// </summary>
        private int GetNextID()
        {
            int n = 0;
            try
            {
                XmlDocument document = Get_AnalyticsDocument();
                
                XmlElement xelem_Links = document.SelectSingleNode("//ANALYTICS") as XmlElement;

                if (xelem_Links != null)
                {
                    XmlElement xelem_lastChild = xelem_Links.LastChild as XmlElement;

                    if (xelem_lastChild != null)
                    {
                        string _ID = xelem_lastChild.GetAttribute("id");
                        int.TryParse(_ID, out n);                        
                        n++;
                    }
                    else
                    {
                        n++;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Analytics_Manager:GetNextID", ex.Message, "");
            }
            return n;
        }

        #endregion

        #region XML Data Processing and handling

        /// <summary>
        /// Returns null only when id is missing or not a number, because int.Parse throws. Any
        /// other bad attribute falls back to its type's default: zero ids, DateTime.MinValue for
        /// the time, and the enum's default value.
        /// </summary>
        private c_Analytics Get_Data_SingleObj(XmlElement p_elem)
        {
            c_Analytics analyticsObj = new c_Analytics();
            try
            {
                analyticsObj.o_id = int.Parse(p_elem.GetAttribute("id"));

                ClickType v_clickType = ClickType.None;
                Enum.TryParse(p_elem.GetAttribute("clickType"), out v_clickType);
                analyticsObj.o_clickType = v_clickType;

                DateTime d;
                d = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("visitTime"), out d);
                analyticsObj.o_visitTime = d;

                int v_iTemp = 0;
                int.TryParse(p_elem.GetAttribute("link_id"), out v_iTemp);
                analyticsObj.o_Link_ID = v_iTemp;

                v_iTemp = 0;
                int.TryParse(p_elem.GetAttribute("category_id"), out v_iTemp);
                analyticsObj.o_Category_ID = v_iTemp;
                
                v_iTemp = 0;
                int.TryParse(p_elem.GetAttribute("profile_id"), out v_iTemp);
                analyticsObj.o_Profile_ID = v_iTemp;                

            }
            catch (Exception)
            {
                analyticsObj = null;
            }

            return analyticsObj;

        }

        #endregion

        #region Analytical results

        /// <summary>
        /// Takes the first 20 links from the list in "TopVisited" order, or all of them when there
        /// are fewer. With 7 links, 7 are returned.
        /// </summary>
        public List<c_Link> top_20_most_used_links()
        {
            List<c_Link> v_Top20_Links = new List<c_Link>();

            List<c_Link> v_AllLinks = o_linkManager.Get_AllLinksList("TopVisited");

            int maxCount = 20;

            if (v_AllLinks.Count < 20)
            {
                maxCount = v_AllLinks.Count;
            }

            int outerLoop = 0;
            for (outerLoop = 0; outerLoop < maxCount; outerLoop++)
            {
                v_Top20_Links.Add(v_AllLinks[outerLoop]);
            }
            return v_Top20_Links;
        }

        public List<c_Category> top_20_most_used_cats()
        {
            // The category manager's list is returned as is, with no trimming here.
            List<c_Category> v_Top20_Categorys = o_catsManager.Get_Top20_CategoriesList("TopVisited", "0");

            return v_Top20_Categorys;
        }
        
        public List<c_Link> where_I_went_for_last_24_hours()
        {
            List<c_Link> v_last24HoursLinks = new List<c_Link>();
                                    
            return v_last24HoursLinks;
        }

        /// <summary>
        /// Scans only the file this instance was built for. It keeps records whose visit time is
        /// strictly later than 24 hours before now.
        /// </summary>
        public List<c_Analytics> links_usage_for_last_24_hours()
        {
            List<c_Analytics> v_last24HoursLinks = new List<c_Analytics>();
            
            try
            {
                XmlDocument document = Get_AnalyticsDocument();
                XmlNodeList NodeList = document.SelectNodes("/ANALYTICS/record");

                foreach (XmlElement elem in NodeList)
                {
                    c_Analytics analyticsObj = Get_Data_SingleObj(elem);

                    // Records that failed to parse are skipped and do not stop the scan.
                    if (analyticsObj != null)
                    {
                        // A record whose time fell back to DateTime.MinValue never passes this
                        // test.
                        if (analyticsObj.o_visitTime > DateTime.Now.AddHours(-24))
                        {
                            v_last24HoursLinks.Add(analyticsObj);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Analytics_Manager:links_usage_for_last_24_hours", ex.Message, "");
            }

            return v_last24HoursLinks;
        }

        public void single_link_usage_for_last_month()
        {
            
        }

        #endregion

        #region Cache Management

        /// <summary>
        /// Add does not replace an existing key, so the old entry is removed first. The entry
        /// expires one day after it is stored.
        /// </summary>
        private void RefillCache(XmlDocument p_doc)
        {
            try
            {
                ObjectCache cache = MemoryCache.Default;
                if (cache["AnalyticsXML" + APP_PATH] != null)
                {
                    cache.Remove("AnalyticsXML" + APP_PATH);
                }
                cache.Add("AnalyticsXML" + APP_PATH, p_doc, DateTime.Now.AddDays(1));
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Analytics_Manager:RefillCache", ex.Message, "");
            }

        }

        /// <summary>
        /// On an error, this reloads from disk without caching. If that fails too, it returns an
        /// empty document, and callers then find no nodes.
        /// </summary>
        private XmlDocument Get_AnalyticsDocument()
        {
            XmlDocument document = new XmlDocument();
            try
            {
                ObjectCache cache = MemoryCache.Default;

                if (cache["AnalyticsXML" + APP_PATH] != null)
                {                    
                    // The cached XmlDocument itself is returned, so every caller shares the same
                    // instance, and changes to it show up in the cache.
                    document = (XmlDocument)cache["AnalyticsXML" + APP_PATH];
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
                
                ErrorWriter.WriteError("Analytics_Manager:RefillCache", ex.Message, "");
            }
            
            return document;
        }

        #endregion
    }
}
