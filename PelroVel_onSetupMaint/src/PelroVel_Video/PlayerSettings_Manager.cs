/*
 * Reads and writes player window settings, one PS element per link id under a SETTINGS root, in an
 * XML file under the user's Documents folder. Each method loads the whole file, works on it in
 * memory and saves it back, so calls share nothing but the path set in the constructor. The two
 * readers parse each attribute and keep the c_PlayerSettings default wherever a value is missing
 * or won't parse. The writers turn each property into a string with the current culture.
 * SavePlayerSettings only changes an element that already exists, so a new link needs
 * AddNewPlayerSettings first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace PelroVel_Video
{
    /// <summary>
    /// Reads and writes SETTINGS_PL.xml, where each PS element holds the player window settings for
    /// one link.
    /// </summary>
    public class PlayerSettings_Manager
    {

        /// <summary>
        /// Set once in the constructor, so every method loads and saves the same SETTINGS_PL.xml.
        /// </summary>
        string APP_PATH = "";
        public PlayerSettings_Manager()
        {
            APP_PATH = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\SETTINGS_PL.xml";
        }

        /// <summary>
        /// Lets the exceptions from loading or saving go to the caller; it also saves the file even
        /// though it only reads it.
        /// </summary>
        public List<c_PlayerSettings> GetPlayerSettings_All()
        {
            // The list gets one entry per PS element, in document order. An element whose
            // attributes all fail to parse still adds an entry that holds only class defaults.
            List<c_PlayerSettings> returnList = new List<c_PlayerSettings>();

            XmlDocument doc = new XmlDocument();
            // Load throws for a missing or malformed file, and nothing in this method catches it.
            doc.Load(APP_PATH);

            // The leading // matches a SETTINGS element at any depth, not only at the document
            // root.
            XmlNodeList elemListPS = doc.SelectNodes(@"//SETTINGS/PS");
            c_PlayerSettings PS;
            foreach (XmlElement elemPS in elemListPS)
            {
                if (elemPS != null)
                {
                    PS = new c_PlayerSettings();
                    // GetAttribute returns "" for a missing attribute, not null, so this test
                    // always passes; the TryParse below does the real work.
                    if (elemPS.GetAttribute("LINK_ID") != null)
                    {
                        // -1 doubles as the failure marker, so a stored LINK_ID="-1" is treated
                        // the same as a bad value and keeps the default. The other attributes
                        // below use the same rule.
                        int LINK_ID = -1;
                        // A failed parse gives -1, so a missing or bad attribute keeps the class
                        // default.
                        if (!int.TryParse(elemPS.GetAttribute("LINK_ID"), out LINK_ID)) LINK_ID = -1;
                        if (LINK_ID != -1)
                            PS.o_link_id = LINK_ID;
                    }
                    if (elemPS.GetAttribute("WX") != null)
                    {
                        int WX = -1;
                        if (!int.TryParse(elemPS.GetAttribute("WX"), out WX)) WX = -1;
                        if (WX != -1)
                            PS.o_windowX = WX;
                    }
                    if (elemPS.GetAttribute("WY") != null)
                    {
                        int WY = -1;
                        if (!int.TryParse(elemPS.GetAttribute("WY"), out WY)) WY = -1;
                        if (WY != -1)
                            PS.o_windowY = WY;
                    }
                    if (elemPS.GetAttribute("TO") != null)
                    {
                        int TO = -1;
                        if (!int.TryParse(elemPS.GetAttribute("TO"), out TO)) TO = -1;
                        if (TO != -1)
                            PS.o_topOffset = TO;
                    }
                    if (elemPS.GetAttribute("LO") != null)
                    {
                        int LO = -1;
                        if (!int.TryParse(elemPS.GetAttribute("LO"), out LO)) LO = -1;
                        if (LO != -1)
                            PS.o_leftOffeset = LO;
                    }
                    if (elemPS.GetAttribute("BW") != null)
                    {
                        int BW = -1;
                        if (!int.TryParse(elemPS.GetAttribute("BW"), out BW)) BW = -1;
                        if (BW != -1)
                            PS.o_browserWidth = BW;
                    }
                    if (elemPS.GetAttribute("BH") != null)
                    {
                        int BH = -1;
                        if (!int.TryParse(elemPS.GetAttribute("BH"), out BH)) BH = -1;
                        if (BH != -1)
                            PS.o_browserHeight = BH;
                    }
                    if (elemPS.GetAttribute("Z") != null)
                    {
                        // For zoom the marker is -1.0, so a stored Z of -1 is ignored and the
                        // default zoom stays.
                        double Z = -1;
                        // Parsed with the current culture, the same culture ToString uses when
                        // saving.
                        if (!double.TryParse(elemPS.GetAttribute("Z"), out Z)) Z = -1;
                        if (Z != -1)
                            PS.o_zoom = Z;
                    }
                    if (elemPS.GetAttribute("PSize") != null)
                    {
                        int size = -1;
                        if (!int.TryParse(elemPS.GetAttribute("PSize"), out size)) size = -1;
                        // The enum cast does not check its value, so a stored PSize such as 99
                        // becomes a PlayerSize that names no member.
                        if (size != -1)
                            PS.o_playerSize = (PlayerSize)size;
                    }
                    returnList.Add(PS);
                }
            }
            // Because the file is written back here, a read-only file or a failed write makes this
            // read throw to the caller.
            doc.Save(APP_PATH);

            // An empty list means the file has no PS elements under SETTINGS.
            return returnList;
        }
        /// <summary>
        /// Returns a new object with class defaults when no PS element has this link id.
        /// </summary>
        public c_PlayerSettings GetPlayerSettings(int link_id)
        {
            c_PlayerSettings PS = new c_PlayerSettings();

            XmlDocument doc = new XmlDocument();
            doc.Load(APP_PATH);

            // link_id is an int, so it cannot add quotes to the XPath.
            XmlElement elemPS = doc.SelectSingleNode(@"//SETTINGS/PS[@LINK_ID='" + link_id + @"']") as XmlElement;
            // The XPath compares LINK_ID as text, so a stored "07" does not match link_id 7, and
            // the defaults are returned.
            if (elemPS != null)
            {
                if (elemPS.GetAttribute("LINK_ID") != null)
                {
                    int LINK_ID = -1;
                    // The XPath matched the text of link_id, so this parse gives link_id back. The
                    // exception is link_id -1, which leaves the class default.
                    if (!int.TryParse(elemPS.GetAttribute("LINK_ID"), out LINK_ID)) LINK_ID = -1;
                    if (LINK_ID != -1)
                        PS.o_link_id = LINK_ID;
                }

                if (elemPS.GetAttribute("WX") != null)
                {
                    int WX = -1;
                    if (!int.TryParse(elemPS.GetAttribute("WX"), out WX)) WX = -1;

                    if (WX != -1)
                        PS.o_windowX = WX;
                }
                if (elemPS.GetAttribute("WY") != null)
                {
                    int WY = -1;
                    if (!int.TryParse(elemPS.GetAttribute("WY"), out WY)) WY = -1;
                    if (WY != -1)
                        PS.o_windowY = WY;
                }
                if (elemPS.GetAttribute("TO") != null)
                {
                    int TO = -1;
                    if (!int.TryParse(elemPS.GetAttribute("TO"), out TO)) TO = -1;
                    if (TO != -1)
                        PS.o_topOffset = TO;
                }
                if (elemPS.GetAttribute("LO") != null)
                {
                    int LO = -1;
                    if (!int.TryParse(elemPS.GetAttribute("LO"), out LO)) LO = -1;
                    if (LO != -1)
                        PS.o_leftOffeset = LO;
                }
                if (elemPS.GetAttribute("BW") != null)
                {
                    int BW = -1;
                    if (!int.TryParse(elemPS.GetAttribute("BW"), out BW)) BW = -1;
                    if (BW != -1)
                        PS.o_browserWidth = BW;
                }
                if (elemPS.GetAttribute("BH") != null)
                {
                    int BH = -1;
                    if (!int.TryParse(elemPS.GetAttribute("BH"), out BH)) BH = -1;
                    if (BH != -1)
                        PS.o_browserHeight = BH;
                }
                if (elemPS.GetAttribute("Z") != null)
                {
                    double Z = -1;
                    if (!double.TryParse(elemPS.GetAttribute("Z"), out Z)) Z = -1;
                    if (Z != -1)
                        PS.o_zoom = Z;
                }


                if (elemPS.GetAttribute("PSize") != null)
                {
                    int size = -1;
                    if (!int.TryParse(elemPS.GetAttribute("PSize"), out size)) size = -1;
                    if (size != -1)
                        PS.o_playerSize = (PlayerSize)size;
                }
            }

            // As in GetPlayerSettings_All, the file is rewritten after reading, and a failed save
            // reaches the caller.
            doc.Save(APP_PATH);

            return PS;
        }

        /// <summary>
        /// Only updates a PS element that already exists; when none matches it still saves and
        /// returns true. Use AddNewPlayerSettings to create one.
        /// </summary>
        public bool SavePlayerSettings(c_PlayerSettings p_userSettings)
        {
            bool state = true;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);

                // The element is found by o_link_id. The fields below are overwritten, but the
                // LINK_ID attribute itself is never changed.
                XmlElement elemPS = doc.SelectSingleNode(@"//SETTINGS/PS[@LINK_ID='" + p_userSettings.o_link_id + @"']") as XmlElement;
                if (elemPS != null)
                {
                    // The attributes written here are the same as those AddNewPlayerSettings
                    // creates, except LINK_ID.
                    elemPS.SetAttribute("WX", p_userSettings.o_windowX.ToString());
                    elemPS.SetAttribute("WY", p_userSettings.o_windowY.ToString());
                    elemPS.SetAttribute("TO", p_userSettings.o_topOffset.ToString());
                    elemPS.SetAttribute("LO", p_userSettings.o_leftOffeset.ToString());
                    elemPS.SetAttribute("BW", p_userSettings.o_browserWidth.ToString());
                    elemPS.SetAttribute("BH", p_userSettings.o_browserHeight.ToString());
                    // Written with the current culture, e.g. "0,45" under a comma-decimal culture,
                    // which must match the culture used for reading.
                    elemPS.SetAttribute("Z", p_userSettings.o_zoom.ToString());
                    // PSize is stored as the enum's integer value, and the readers cast it back
                    // the same way.
                    int playerSize = (int)p_userSettings.o_playerSize;
                    elemPS.SetAttribute("PSize", playerSize.ToString());
                }

                // This save also runs when no element matched, and then it rewrites the file as it
                // was loaded.
                doc.Save(APP_PATH);
            }
            catch (Exception ex)
            {
                state = false;
                // Entries are logged under the tag UserSettings_Manager:SavePlayerSettings, not
                // under this class name.
                NS_PelroVel.ErrorWriter.WriteError("UserSettings_Manager:SavePlayerSettings", ex.Message, "");
            }

            return state;
        }

        /// <summary>
        /// Returns 0, or -1 when an error is logged. It does not check for a PS element with the same
        /// LINK_ID, and GetPlayerSettings only finds the first one.
        /// </summary>
        public int AddNewPlayerSettings(c_PlayerSettings p_playerSettings)
        {
            // On success this stays 0. No id is created; the new element is keyed by the caller's
            // o_link_id.
            int retVal = 0;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);

                // Despite its name, root is the new PS element. It is attached to the document's
                // root element further down.
                XmlElement root = doc.CreateElement("PS");
                XmlAttribute root_attr_LINK_ID = doc.CreateAttribute("LINK_ID");
                root_attr_LINK_ID.Value = p_playerSettings.o_link_id.ToString();

                XmlAttribute root_attr_WX = doc.CreateAttribute("WX");
                root_attr_WX.Value = p_playerSettings.o_windowX.ToString();

                XmlAttribute root_attr_WY = doc.CreateAttribute("WY");
                root_attr_WY.Value = p_playerSettings.o_windowY.ToString();

                XmlAttribute root_attr_TO = doc.CreateAttribute("TO");
                root_attr_TO.Value = p_playerSettings.o_topOffset.ToString();

                XmlAttribute root_attr_LO = doc.CreateAttribute("LO");
                root_attr_LO.Value = p_playerSettings.o_leftOffeset.ToString();

                XmlAttribute root_attr_Z = doc.CreateAttribute("Z");
                // The zoom is written with the current culture, so the file can only be read back
                // correctly under a culture that parses the same decimal separator.
                root_attr_Z.Value = p_playerSettings.o_zoom.ToString();

                XmlAttribute root_attr_BW = doc.CreateAttribute("BW");
                root_attr_BW.Value = p_playerSettings.o_browserWidth.ToString();

                XmlAttribute root_attr_BH = doc.CreateAttribute("BH");
                root_attr_BH.Value = p_playerSettings.o_browserHeight.ToString();

                XmlAttribute root_attr_Size = doc.CreateAttribute("PSize");
                root_attr_Size.Value = ((int)p_playerSettings.o_playerSize).ToString();

                // The attributes appear in the file in this order, with Z before BW and BH, which
                // differs from the order SavePlayerSettings sets them but not their values.
                root.SetAttributeNode(root_attr_LINK_ID);
                root.SetAttributeNode(root_attr_WX);
                root.SetAttributeNode(root_attr_WY);
                root.SetAttributeNode(root_attr_TO);
                root.SetAttributeNode(root_attr_LO);
                root.SetAttributeNode(root_attr_Z);
                root.SetAttributeNode(root_attr_BW);
                root.SetAttributeNode(root_attr_BH);
                root.SetAttributeNode(root_attr_Size);

                // The element goes under whatever the root element is named. The lookups only find
                // it when that root is SETTINGS.
                doc.DocumentElement.AppendChild(root);
                doc.Save(APP_PATH);
            }
            catch (Exception ex)
            {
                // A load failure also lands here, so a missing file gives -1 from this method but
                // an exception from the two readers.
                retVal = -1;
                NS_PelroVel.ErrorWriter.WriteError("PlayerSettings_Manager:AddNewPlayerSettings", ex.Message, "");
            }

            return retVal;
        }

    }



}
