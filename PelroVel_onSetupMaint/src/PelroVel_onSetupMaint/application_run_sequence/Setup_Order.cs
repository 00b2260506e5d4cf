/*
 * Gives each link in LINKS.xml and each category in CATS.xml a placeholder "dateCreated" value
 * when the attribute is missing or empty; both files are under PelroVel\data in the user's
 * Personal folder. The two files are handled in separate try blocks, and each block loads, edits
 * and saves its document. An error in either block is swallowed, so that file stays as it was.
 */
using System;
using System.Configuration.Install;
using System.Xml;

namespace PelroVel_onSetupMaint.application_run_sequence
{
    public class Setup_Order
    {
        public Setup_Order()
        {

        }

        public static void Setup(Installer p_installer)
        {
            try
            {
                string l_xmlDocumentPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\LINKS.xml";
                XmlDocument l_xmldoc = new XmlDocument();
                l_xmldoc.Load(l_xmlDocumentPath);

                XmlNodeList l_links = l_xmldoc.SelectNodes("//LINKS/link");
                if (l_links != null)
                {
                    // The counter advances only for elements that get a value, so undated elements
                    // receive distinct, increasing times in document order.
                    int counter = 0;
                    foreach (XmlElement l_node in l_links)
                    {
                        if (l_node.Attributes["dateCreated"] == null || l_node.Attributes["dateCreated"].Value == "")
                        {
                            // Timestamps step by one minute from 1900-01-01 00:00: the first
                            // undated element gets midnight, the second 00:01, and so on.
                            // ToString() formats them with the current culture's default pattern.
                            l_node.SetAttribute("dateCreated", new DateTime(1900, 1, 1).AddMinutes(counter).ToString());
                            counter++;
                        }
                    }
                }
                l_xmldoc.Save(l_xmlDocumentPath);
            }
            catch (Exception)
            {
            }

            //perform "dateCreated" transformation for categories
            try
            {
                string l_xmlDocumentPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\CATS.xml";
                XmlDocument m_xmldoc = new XmlDocument();
                m_xmldoc.Load(l_xmlDocumentPath);
                XmlNodeList l_cats = m_xmldoc.SelectNodes("//CATEGORIES/category");
                if (l_cats != null)
                {
                    int counter = 0;
                    foreach (XmlElement l_node in l_cats)
                    {
                        if (l_node.Attributes["dateCreated"] == null || l_node.Attributes["dateCreated"].Value == "")
                        {
                            l_node.SetAttribute("dateCreated", new DateTime(1900, 1, 1).AddMinutes(counter).ToString());
                            counter++;
                        }
                    }
                }
                m_xmldoc.Save(l_xmlDocumentPath);
            }
            catch (Exception)
            {
            }
        }
    }
}
