/*
 * Makes sure two SETTINGS.xml files contain a SETTINGS/CurrentProfile element, adding one with
 * value="0" when it is absent, and leaves existing elements untouched. The first file lives under
 * PelroVel\data in the user's Personal folder. The second is under the folder given by the
 * installer's "PATH" context parameter. Each is handled in its own try block, so a failure on one
 * does not stop the other.
 */
using System;
using System.Configuration.Install;
using System.Xml;

namespace PelroVel_onSetupMaint.application_run_sequence {
    public class Setup_Profiles {
        public Setup_Profiles() {

        }

        public static void Setup(Installer p_installer) {
            try {
                string l_xmlDocumentPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\SETTINGS.xml";
                XmlDocument l_xmldoc = new XmlDocument();
                l_xmldoc.Load(l_xmlDocumentPath);

                XmlElement l_currentProfileNode = l_xmldoc.SelectSingleNode("//SETTINGS/CurrentProfile") as XmlElement;
                if (l_currentProfileNode == null) {
                    XmlNode l_node = l_xmldoc.CreateElement("CurrentProfile");
                    XmlAttribute l_attribute = l_node.OwnerDocument.CreateAttribute("value");
                    l_attribute.Value = "0";
                    l_node.Attributes.Append(l_attribute);
                    // If the document has no SETTINGS element, this is null and AppendChild
                    // throws, so the catch skips the save and the file is unchanged.
                    XmlElement l_root_node = l_xmldoc.SelectSingleNode("//SETTINGS") as XmlElement;
                    l_root_node.AppendChild(l_node);
                }

                l_xmldoc.Save(l_xmlDocumentPath);
            }
            catch (Exception) {
            }
            try {
                // PATH is joined directly to "data\\SETTINGS.xml", so it needs a trailing
                // separator to point inside that folder.
                string l_xmlDocumentPath = p_installer.Context.Parameters["PATH"] + "data\\SETTINGS.xml";
                XmlDocument m_xmldoc = new XmlDocument();
                m_xmldoc.Load(l_xmlDocumentPath);
                XmlElement l_currentProfileNode = m_xmldoc.SelectSingleNode("//SETTINGS/CurrentProfile") as XmlElement;
                if (l_currentProfileNode == null) {
                    XmlNode l_node = m_xmldoc.CreateElement("CurrentProfile");
                    XmlAttribute l_attribute = l_node.OwnerDocument.CreateAttribute("value");
                    l_attribute.Value = "0";
                    l_node.Attributes.Append(l_attribute);
                    XmlElement l_root_node = m_xmldoc.SelectSingleNode("//SETTINGS") as XmlElement;
                    l_root_node.AppendChild(l_node);
                }
                m_xmldoc.Save(l_xmlDocumentPath);
            }
            catch (Exception) {
            }
        }
    }
}
