/*
 * Adds two bookkeeping attributes to the root element of LINKS.xml, CATS.xml and PROFILES.xml, all
 * under PelroVel\data in the user's Personal folder. NOE is set from the root's child count, and
 * LID is copied from the id of the root's last child. Either attribute is written only when
 * missing or empty, so an existing value survives. Each file is loaded, edited and saved in its
 * own try block, and an error such as a missing file is swallowed while the next file is still
 * processed.
 */
using System;
using System.Configuration.Install;
using System.Xml;

namespace PelroVel_onSetupMaint.application_run_sequence {
    public class Setup_Top_Control_Number {
        public Setup_Top_Control_Number() {

        }

        public static void Setup(Installer p_installer) {
            //perform topcontrol number transformation for links
            try {
                string l_xmlDocumentPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\LINKS.xml";
                XmlDocument l_xmldoc = new XmlDocument();
                l_xmldoc.Load(l_xmlDocumentPath);
                XmlElement l_root = l_xmldoc.SelectSingleNode("//LINKS") as XmlElement;
                if (l_root != null) {
                    if (l_root.Attributes["NOE"] == null || l_root.Attributes["NOE"].Value == "") {
                        // ChildNodes counts every child node, comments included, not only
                        // elements; a root holding four link elements and nothing else gets
                        // NOE="4".
                        l_root.SetAttribute("NOE", l_root.ChildNodes.Count.ToString());
                    }
                    if (l_root.Attributes["LID"] == null || l_root.Attributes["LID"].Value == "") {
                        // LID depends on document order because only the final child is looked at.
                        // If that child is a comment or text node, the cast yields null and LID
                        // stays unset, as it does for an empty root.
                        XmlElement l_node = l_root.LastChild as XmlElement;
                        if (l_node != null) {
                            // GetAttribute returns an empty string when the last element has no
                            // id. LID is then written as empty, and because the check above treats
                            // empty as missing, it is looked at again on a later run.
                            string l_sid = l_node.GetAttribute("id");
                            l_root.SetAttribute("LID", l_sid);
                        }
                    }
                }
                l_xmldoc.Save(l_xmlDocumentPath);
            }
            catch (Exception) {
            }
            try {
                string l_xmlDocumentPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\CATS.xml";
                XmlDocument m_xmldoc = new XmlDocument();
                m_xmldoc.Load(l_xmlDocumentPath);
                XmlElement l_root = m_xmldoc.SelectSingleNode("//CATEGORIES") as XmlElement;
                if (l_root != null) {
                    if (l_root.Attributes["NOE"] == null || l_root.Attributes["NOE"].Value == "") {
                        l_root.SetAttribute("NOE", l_root.ChildNodes.Count.ToString());
                    }
                    if (l_root.Attributes["LID"] == null || l_root.Attributes["LID"].Value == "") {
                        XmlElement l_node = l_root.LastChild as XmlElement;
                        if (l_node != null) {
                            string l_sid = l_node.GetAttribute("id");
                            l_root.SetAttribute("LID", l_sid);
                        }
                    }
                }
                m_xmldoc.Save(l_xmlDocumentPath);
            }
            catch (Exception) {
            }
            //perform topcontrol number transformation for profiles
            try {
                string l_xmlDocumentPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\PROFILES.xml";
                XmlDocument m_xmldoc = new XmlDocument();
                m_xmldoc.Load(l_xmlDocumentPath);
                // PROFILES.xml gets the same treatment with root PROFILES; a document whose root
                // has another name is saved without changes.
                XmlElement l_root = m_xmldoc.SelectSingleNode("//PROFILES") as XmlElement;
                if (l_root != null) {
                    if (l_root.Attributes["NOE"] == null || l_root.Attributes["NOE"].Value == "") {
                        l_root.SetAttribute("NOE", l_root.ChildNodes.Count.ToString());
                    }
                    if (l_root.Attributes["LID"] == null || l_root.Attributes["LID"].Value == "") {
                        XmlElement l_node = l_root.LastChild as XmlElement;
                        if (l_node != null) {
                            string l_sid = l_node.GetAttribute("id");
                            l_root.SetAttribute("LID", l_sid);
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
