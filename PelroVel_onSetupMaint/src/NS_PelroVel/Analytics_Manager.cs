/*
 * Records link and category clicks as record elements in one XML file per month under the user's
 * Personal folder, and reads them back for simple reports. The constructor fixes the path from the
 * month and year it is given and creates an empty ANALYTICS root when the file is absent, and
 * every later call uses that one file. AddNewAnalyticsRecord loads the file, takes an id from
 * GetNextID, then appends and saves a record. links_usage_for_last_24_hours reloads the file
 * through Get_AnalyticsDocument and converts each record with Get_Data_SingleObj. The top-20 lists
 * come from the link and category managers, not from this file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace NS_PelroVel
{
    public class Analytics_Manager
    {
        private string APP_PATH = "";
        Link_Manager o_linkManager = new Link_Manager();
        Category_Manager o_catsManager = new Category_Manager();

        public Analytics_Manager(DateTime p_DateTime_Now)
        {
            // The month is not zero-padded, so month 3 gives ANALYTICS_3_ followed by the year; an
            // instance built near the end of a month keeps using that month's file.
            string l_filename = "ANALYTICS_" + p_DateTime_Now.Month.ToString() + "_" + p_DateTime_Now.Year.ToString() + ".xml";
            // The PelroVel\data folder is not created here; if it is missing, the StreamWriter
            // below throws out of the constructor.
            APP_PATH = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\PelroVel" + @"\data\" + l_filename;
            System.IO.FileInfo fi_analytics = new System.IO.FileInfo(APP_PATH);
            if (!fi_analytics.Exists)
            {
                using (System.IO.StreamWriter l_sw = new System.IO.StreamWriter(APP_PATH))
                {
                    l_sw.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
                    l_sw.WriteLine(@"<ANALYTICS>");
                    l_sw.WriteLine(@"</ANALYTICS>");
                }
            }
        }
        /// <summary>
        /// Returns false when the write fails; the failure is logged.
        /// </summary>
        public bool AddNewAnalyticsRecord(c_Analytics p_analytics)
        {
            bool l_response = true;
            try
            {
                XmlDocument l_doc = new XmlDocument();
                l_doc.XmlResolver = null;
                l_doc.Load(APP_PATH);

                XmlElement newXmlNode = l_doc.CreateElement("record");
                XmlAttribute a_id = l_doc.CreateAttribute("id");
                // GetNextID reads the file again from disk, and the new record is not saved yet,
                // so it still sees the previous last record: a last id of 7 gives 8.
                a_id.Value = this.GetNextID().ToString();
                XmlAttribute a_clickType = l_doc.CreateAttribute("clickType");
                a_clickType.Value = p_analytics.o_clickType.ToString();
                XmlAttribute a_visitTime = l_doc.CreateAttribute("visitTime");
                // Written in the current culture's DateTime format and read back with
                // DateTime.TryParse, so both ends must share a culture for the time to survive.
                a_visitTime.Value = p_analytics.o_visitTime.ToString();
                XmlAttribute a_link_id = l_doc.CreateAttribute("link_id");
                a_link_id.Value = p_analytics.o_Link_ID.ToString();
                XmlAttribute a_category_id = l_doc.CreateAttribute("category_id");
                a_category_id.Value = p_analytics.o_Category_ID.ToString();
                XmlAttribute a_profile_id = l_doc.CreateAttribute("profile_id");
                a_profile_id.Value = p_analytics.o_Profile_ID.ToString();

                newXmlNode.SetAttributeNode(a_id);
                newXmlNode.SetAttributeNode(a_clickType);
                newXmlNode.SetAttributeNode(a_visitTime);
                newXmlNode.SetAttributeNode(a_link_id);
                newXmlNode.SetAttributeNode(a_category_id);
                newXmlNode.SetAttributeNode(a_profile_id);
  
                // GetNextID reads only the last child, so appending at the end keeps the two in
                // step.
                l_doc.DocumentElement.AppendChild(newXmlNode);
                l_doc.Save(APP_PATH);
                RefillCache(l_doc);
            }
            catch (Exception ex)
            {
                // Any failure in loading, building or saving ends up here, is logged, and makes
                // the method return false.
                ErrorWriter.WriteError("Link_Manager:AddNewCategory", ex.Message, "");
                l_response = false;
            }

            return l_response;
        }
        /// <summary>
        /// Returns one more than the id of the root's last child. An empty root, a last child that
        /// is not an element, or an id that does not parse gives 1. A missing root or an exception
        /// gives 0.
        /// </summary>
        private int GetNextID()
        {
            int l_response = 0;
            try
            {
                XmlDocument l_doc = Get_AnalyticsDocument();

                XmlElement pelroVelParentElem = l_doc.SelectSingleNode("//ANALYTICS") as XmlElement;

                if (pelroVelParentElem != null)
                {
                    // Only the last child is checked, not the highest id, so ids stay unique only
                    // while records are appended in order.
                    XmlElement childSubElem = pelroVelParentElem.LastChild as XmlElement;

                    if (childSubElem != null)
                    {
                        string l_id = childSubElem.GetAttribute("id");
                        int.TryParse(l_id, out l_response);
                        l_response++;
                    }
                    else
                    {
                        l_response++;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Analytics_Manager:GetNextID", ex.Message, "");
            }
            return l_response;
        }
        /// <summary>
        /// Returns null when the id attribute is missing or not an integer, because int.Parse
        /// throws. The other fields fall back instead: clickType to None, visitTime to
        /// DateTime.MinValue and the ids to 0.
        /// </summary>
        private c_Analytics Get_Data_SingleObj(XmlElement p_elem)
        {
            c_Analytics l_response = new c_Analytics();
            try
            {
                l_response.o_id = int.Parse(p_elem.GetAttribute("id"));
                ClickType l_clickType = ClickType.None;
                Enum.TryParse(p_elem.GetAttribute("clickType"), out l_clickType);
                l_response.o_clickType = l_clickType;
                DateTime l_visitTime = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("visitTime"), out l_visitTime);
                l_response.o_visitTime = l_visitTime;
                int l_link_id = 0;
                int.TryParse(p_elem.GetAttribute("link_id"), out l_link_id);
                l_response.o_Link_ID = l_link_id;
                int l_category_id = 0;
                int.TryParse(p_elem.GetAttribute("category_id"), out l_category_id);
                l_response.o_Category_ID = l_category_id;
                int l_profile_id = 0;
                int.TryParse(p_elem.GetAttribute("profile_id"), out l_profile_id);
                l_response.o_Profile_ID = l_profile_id;
            }
            catch (Exception)
            {
                l_response = null;
            }
            return l_response;
        }
        public List<c_Link> top_20_most_used_links()
        {
            List<c_Link> l_response = new List<c_Link>();
            // The order comes from the link manager's TopVisited list, and this method only trims
            // it, so 7 links give 7 and 30 give the first 20.
            List<c_Link> l_accessHistoryLinks = o_linkManager.Get_AllLinksList("TopVisited");
            int l_length = 20;
            if (l_accessHistoryLinks.Count < 20)
            {
                l_length = l_accessHistoryLinks.Count;
            }
            for (int i = 0; i < l_length; i++)
            {
                l_response.Add(l_accessHistoryLinks[i]);
            }
            return l_response;
        }
        public List<c_Category> top_20_most_used_cats()
        {
            return o_catsManager.Get_Top20_CategoriesList("TopVisited", "0");
        }
        public List<c_Link> where_I_went_for_last_24_hours()
        {
            List<c_Link> l_response = new List<c_Link>();
            return l_response;
        }
        public List<c_Analytics> links_usage_for_last_24_hours()
        {
            List<c_Analytics> l_response = new List<c_Analytics>();
            try
            {
                XmlDocument l_doc = Get_AnalyticsDocument();

                // Only the file picked at construction is read, so visits from the last 24 hours
                // that sit in the previous month's file are not returned.
                XmlNodeList l_recordList = l_doc.SelectNodes("/ANALYTICS/record");
                foreach (XmlElement elem in l_recordList)
                {
                    c_Analytics l_analytics = Get_Data_SingleObj(elem);
                    if(l_analytics != null)
                    {
                        // A record at exactly the 24-hour cutoff is excluded.
                        if(l_analytics.o_visitTime > DateTime.Now.AddHours(-24))
                        {
                            l_response.Add(l_analytics);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Analytics_Manager:links_usage_for_last_24_hours", ex.Message, "");
            }
            return l_response;
        }
        public void single_link_usage_for_last_month()
        {
        }
        private void RefillCache(XmlDocument p_doc)
        {
        }
        /// <summary>
        /// Loads the file and, if that throws, tries once more. The first error is logged, and the
        /// second attempt's document is returned even if that attempt also failed.
        /// </summary>
        private XmlDocument Get_AnalyticsDocument()
        {
            XmlDocument l_linksDoc = new XmlDocument();
            try
            {
                l_linksDoc = new XmlDocument();
                l_linksDoc.XmlResolver = null;
                l_linksDoc.Load(APP_PATH);
            }
            catch (Exception ex)
            {
                try
                {
                    l_linksDoc = new XmlDocument();
                    l_linksDoc.XmlResolver = null;
                    l_linksDoc.Load(APP_PATH);
                }
                catch (Exception)
                { }
                ErrorWriter.WriteError("Analytics_Manager:RefillCache", ex.Message, "");
            }
            return l_linksDoc;
        }
    }
}
