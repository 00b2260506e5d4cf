using System;
using System.Xml;

namespace PelroVel_Video
{
    /// <summary>
    /// Reads and writes per-link video player window settings as PS elements under the SETTINGS
    /// root of SETTINGS_PL.xml, one element per LINK_ID.
    /// </summary>
    public class PlayerSettings_Manager
    {
        private string APP_PATH = "";

        public PlayerSettings_Manager()
        {
            // The folder and file are never created here. Every method loads this file first, so
            // it must already exist with a root element.
            APP_PATH = (Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\SETTINGS_PL.xml");
        }

        /// <summary>
        /// Returns the c_PlayerSettings defaults for any attribute that is absent, and for the
        /// whole object when no PS matches the link. There is no try/catch here, so a missing or
        /// malformed file throws to the caller.
        /// </summary>
        public c_PlayerSettings GetPlayerSettings(int link_id)
        {
            c_PlayerSettings o_playerSettings = new c_PlayerSettings();


            XmlDocument doc = new XmlDocument();
            doc.Load(APP_PATH);

            // If the file holds duplicates, only the first PS with this LINK_ID in document order
            // is used.
            XmlElement PS = doc.SelectSingleNode("//SETTINGS/PS[@LINK_ID='" + link_id + "']") as XmlElement; 

            if(PS != null)
            {
                // link_id
                if (PS.GetAttribute("LINK_ID") != null)
                {
                    int i_link_id = -1;
                    // TryParse writes 0 on failure, so text that does not parse becomes 0 and is
                    // kept. Only a stored value of exactly -1 leaves the default in place.
                    int.TryParse(PS.GetAttribute("LINK_ID"), out i_link_id);

                    if (i_link_id != -1)
                    {
                        o_playerSettings.o_link_id = i_link_id;
                    }
                }

                // WX
                if (PS.GetAttribute("WX") != null)
                {                    
                    int i_WX = -1;
                    int.TryParse(PS.GetAttribute("WX"), out i_WX);

                    if (i_WX != -1)
                    {
                        o_playerSettings.o_windowX = i_WX;
                    }
                }

                // WY
                if (PS.GetAttribute("WY") != null)
                {                    
                    int i_WY = -1;
                    int.TryParse(PS.GetAttribute("WY"), out i_WY);

                    if (i_WY != -1)
                    {
                        o_playerSettings.o_windowY = i_WY;
                    }
                }

                // TO
                if (PS.GetAttribute("TO") != null)
                {                    
                    int i_TO = -1;
                    int.TryParse(PS.GetAttribute("TO"), out i_TO);

                    if (i_TO != -1)
                    {
                        o_playerSettings.o_topOffset = i_TO;
                    }
                }

                // LO
                if (PS.GetAttribute("LO") != null)
                {
                    int i_LO = -1;
                    int.TryParse(PS.GetAttribute("LO"), out i_LO);

                    if (i_LO != -1)
                    {
                        o_playerSettings.o_leftOffeset = i_LO;
                    }
                }

                // BW
                if (PS.GetAttribute("BW") != null)
                {                    
                    int i_BW = -1;
                    int.TryParse(PS.GetAttribute("BW"), out i_BW);

                    if (i_BW != -1)
                    {
                        o_playerSettings.o_browserWidth = i_BW;
                    }
                }

                // BH
                if (PS.GetAttribute("BH") != null)
                {                    
                    int i_BH = -1;
                    int.TryParse(PS.GetAttribute("BH"), out i_BH);

                    if (i_BH != -1)
                    {
                        o_playerSettings.o_browserHeight = i_BH;
                    }
                }

                // Zoom
                if (PS.GetAttribute("Z") != null)
                {                    
                    double i_Z = -1;
                    // Parsed with the current culture, as it is written. A file moved between
                    // machines with different decimal separators may not read back as the same
                    // number.
                    double.TryParse(PS.GetAttribute("Z"), out i_Z);

                    if (i_Z != -1)
                    {
                        o_playerSettings.o_zoom = i_Z;
                    }
                }

                // PlayerSize
                if (PS.GetAttribute("PSize") != null)
                {

                    int i_PSize = -1;
                    int.TryParse(PS.GetAttribute("PSize"), out i_PSize);

                    if (i_PSize != -1)
                    {
                        // The cast accepts any integer, including ones that match no PlayerSize
                        // member.
                        o_playerSettings.o_playerSize = (PlayerSize)i_PSize;
                    }
                }
                
            }

            doc.Save(APP_PATH);

            return o_playerSettings;
        }

        /// <summary>
        /// Only updates an existing PS element. When none matches, the file is saved unchanged and
        /// true is still returned, so a link needs AddNewPlayerSettings first. LINK_ID itself is
        /// never rewritten.
        /// </summary>
        public bool SavePlayerSettings(c_PlayerSettings p_userSettings)
        {
            

            bool b_RV = true;

            try
            {

                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);

                XmlElement PS = doc.SelectSingleNode("//SETTINGS/PS[@LINK_ID='" + p_userSettings.o_link_id + "']") as XmlElement;

                if (PS != null)
                {
                    PS.SetAttribute("WX", p_userSettings.o_windowX.ToString());
                    PS.SetAttribute("WY", p_userSettings.o_windowY.ToString());
                    PS.SetAttribute("TO", p_userSettings.o_topOffset.ToString());
                    PS.SetAttribute("LO", p_userSettings.o_leftOffeset.ToString());
                    PS.SetAttribute("BW", p_userSettings.o_browserWidth.ToString());
                    PS.SetAttribute("BH", p_userSettings.o_browserHeight.ToString());
                    PS.SetAttribute("Z", p_userSettings.o_zoom.ToString());
                    PS.SetAttribute("PSize", ((int)p_userSettings.o_playerSize).ToString());
                }

                doc.Save(APP_PATH);
            }
            catch (Exception ex)
            {
                b_RV = false;
                // Failures are logged and reported through the false return, not thrown.
                NS_PelroVel.ErrorWriter.WriteError("UserSettings_Manager:SavePlayerSettings", ex.Message.ToString(),"");
            }


            return b_RV;
        }

        /// <summary>
        /// Appends a new PS element without checking for an existing one with the same LINK_ID. The
        /// return value is 0 whether or not the add succeeded, and any exception is dropped without
        /// logging.
        /// </summary>
        public int AddNewPlayerSettings(c_PlayerSettings p_playerSettings)
        {
            int i_RV = 0;

            
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);

                // add new player settings to xml doc

                // create elements and attributes
                XmlElement PS = doc.CreateElement("PS");
                XmlAttribute LINK_ID = doc.CreateAttribute("LINK_ID");
                LINK_ID.Value = p_playerSettings.o_link_id.ToString();
                XmlAttribute WX = doc.CreateAttribute("WX");
                WX.Value = p_playerSettings.o_windowX.ToString();
                XmlAttribute WY = doc.CreateAttribute("WY");
                WY.Value = p_playerSettings.o_windowY.ToString();
                XmlAttribute TO = doc.CreateAttribute("TO");
                TO.Value = p_playerSettings.o_topOffset.ToString();
                XmlAttribute LO = doc.CreateAttribute("LO");
                LO.Value = p_playerSettings.o_leftOffeset.ToString();
                XmlAttribute Z = doc.CreateAttribute("Z");
                Z.Value = p_playerSettings.o_zoom.ToString();
                XmlAttribute BW = doc.CreateAttribute("BW");
                BW.Value = p_playerSettings.o_browserWidth.ToString();
                XmlAttribute BH = doc.CreateAttribute("BH");
                BH.Value = p_playerSettings.o_browserHeight.ToString();
                XmlAttribute PSize = doc.CreateAttribute("PSize");
                PSize.Value = ((int)p_playerSettings.o_playerSize).ToString();

                PS.SetAttributeNode(LINK_ID);
                PS.SetAttributeNode(WX);
                PS.SetAttributeNode(WY);
                PS.SetAttributeNode(TO);
                PS.SetAttributeNode(LO);
                PS.SetAttributeNode(Z);
                PS.SetAttributeNode(BW);
                PS.SetAttributeNode(BH);
                PS.SetAttributeNode(PSize);




                // set data to fields

                doc.DocumentElement.AppendChild(PS);
                doc.Save(APP_PATH);

            }
            catch (Exception)
            {                
            }

            return i_RV;
        }

    }
}
