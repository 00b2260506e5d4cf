/*
 * Fills in a missing or empty "order" attribute on each link in LINKS.xml and each category in
 * CATS.xml, both under PelroVel\data in the user's Personal folder. Each file is loaded, changed
 * and saved in its own try block, so an error on the links file, which is swallowed, still lets
 * the categories pass run. Elements that already have an order keep it.
 */
using System;
using System.Configuration.Install;
using System.Xml;

namespace PelroVel_onSetupMaint.application_run_sequence {
    public class Apply_Default_Sorting_Order {
        public Apply_Default_Sorting_Order() {

        }

        public static void Setup(Installer p_installer) {
            try {
                string l_xmlDocumentPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\LINKS.xml";
                XmlDocument l_xmldoc = new XmlDocument();
                l_xmldoc.Load(l_xmlDocumentPath);

                XmlNodeList l_links = l_xmldoc.SelectNodes("//LINKS/link");
                if (l_links != null) {
                    int counter = 1;
                    // The loop runs from the last element to the first, so numbering starts at the
                    // end. With three unordered links, index 2 gets "1", index 1 gets "2" and
                    // index 0 gets "3". If index 1 already had an order, index 2 gets "1" and
                    // index 0 gets "2".
                    for (int count = l_links.Count - 1; count >= 0; count--) {
                        XmlElement l_node = l_links[count] as XmlElement;
                        if (l_node.Attributes["order"] == null || l_node.Attributes["order"].Value == "") {
                            l_node.SetAttribute("order", counter.ToString());
                            counter++;
                        }
                    }
                }
                l_xmldoc.Save(l_xmlDocumentPath);
            }
            catch (Exception) {
            }

            //perform "order" transformation for categories
            try {
                string l_xmlDocumentPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\CATS.xml";
                XmlDocument m_xmldoc = new XmlDocument();
                m_xmldoc.Load(l_xmlDocumentPath);
                XmlNodeList l_cats = m_xmldoc.SelectNodes("//CATEGORIES/category");
                if (l_cats != null) {
                    int counter = 1;
                    for (int count = l_cats.Count - 1; count >= 0; count--) {
                        XmlElement l_node = l_cats[count] as XmlElement;
                        if (l_node.Attributes["order"] == null || l_node.Attributes["order"].Value == "") {
                            l_node.SetAttribute("order", counter.ToString());
                            counter++;
                        }
                    }
                }
                m_xmldoc.Save(l_xmlDocumentPath);
            }
            catch (Exception) {
            }
        }
    }
}
