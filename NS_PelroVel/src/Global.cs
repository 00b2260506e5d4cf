/*
 * Keeps two XML files in the user's Personal folder under PelroVel\data: SETTINGS.xml, which
 * UserSettings_Manager reads into a c_UserSettings and writes back, and SLIDES.xml, where
 * Slide_Management stores slide elements. Reading settings also repairs the file: most missing
 * elements are appended with a default value and the document is saved. SaveUserSettings only
 * updates elements that already exist, so a setting whose element is missing is not written until
 * GetUserSettings has added it. Each public slide write loads SLIDES.xml from disk, changes it,
 * saves it and then puts that same document into MemoryCache.Default under "SlidesXML". Slide
 * reads go through Get_SlidesDocument, which serves the cached document and loads from disk only
 * when the entry is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;
using WpfApplication2;
using System.Windows.Threading;
using System.Xml;
using System.Web;
using System.Runtime.Caching;

namespace NS_PelroVel
{
    #region UserSettingsManager
    /// <summary>
    /// Each method loads SETTINGS.xml anew and keeps no settings of its own between calls; the only
    /// state is the file path.
    /// </summary>
    public class UserSettings_Manager
    {
        #region UserSettings_Manager()
        /// <summary>
        /// Built once in the constructor from the Personal special folder. Nothing here creates the
        /// data folder or the file, so Load throws if either is missing.
        /// </summary>
        private string APP_PATH = "";
        public UserSettings_Manager()
        {
            //--
            APP_PATH = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\SETTINGS.xml";
        }
        #endregion

        //--------------
        #region GetUserSettings()
        public c_UserSettings GetUserSettings()
        {
            //----
            c_UserSettings _userSettings = new c_UserSettings();
            XmlDocument linksDocument = new XmlDocument();
            // With a null resolver, Load does not fetch any external DTD or entity that the file
            // refers to.
            linksDocument.XmlResolver = null;
            // This method has no try block, so a missing or malformed file throws straight to the
            // caller, unlike SaveUserSettings, which logs the error and returns false.
            linksDocument.Load(this.APP_PATH);
            //--
            XmlElement _userSettingsElement = linksDocument.SelectSingleNode("//SETTINGS/KeyCombination") as XmlElement;
            //--
            if (_userSettingsElement != null)
            {
                // GetAttribute gives "" when the attribute is absent. If the element itself is
                // missing, this setting and the next two keep whatever c_UserSettings starts with,
                // and no element is added to the file for them.
                _userSettings.o_KeysCombination = _userSettingsElement.GetAttribute("value");
            }
            //------------
            XmlElement _userSettingsElement1 = linksDocument.SelectSingleNode("//SETTINGS/CategoriesLayout") as XmlElement;
            //--
            if (_userSettingsElement1 != null)
            {
                _userSettings.o_CategoriesLayout = _userSettingsElement1.GetAttribute("value");
            }
            //-------------
            XmlElement _userSettingsElement2 = linksDocument.SelectSingleNode("//SETTINGS/WindowPositionTopMost") as XmlElement;
            //--
            if (_userSettingsElement2 != null)
            {
                _userSettings.o_WindowPositionTopMost = _userSettingsElement2.GetAttribute("value");
            }
            //-------------
            XmlElement _userSettingsElement3 = linksDocument.SelectSingleNode("//SETTINGS/Sync") as XmlElement;
            //--
            if (_userSettingsElement3 != null)
            {
                // Both sync values come from one element; user_GUID is a second attribute of Sync,
                // not an element of its own.
                _userSettings.o_SyncEnabled = _userSettingsElement3.GetAttribute("value");
                _userSettings.o_User_GUID = _userSettingsElement3.GetAttribute("user_GUID");
            }
            else
            {
                // From here on, most settings repair the file. A missing element is created with a
                // default, appended under SETTINGS, and the same default goes into the result, so
                // the saved file and the returned object agree.
                XmlNode tmpNode = linksDocument.CreateElement("Sync");

                XmlAttribute tmpNode_value = tmpNode.OwnerDocument.CreateAttribute("value");
                tmpNode_value.Value = "0";
                tmpNode.Attributes.Append(tmpNode_value);

                XmlAttribute tmpNode_userGUID = tmpNode.OwnerDocument.CreateAttribute("user_GUID");
                tmpNode_userGUID.Value = "";
                tmpNode.Attributes.Append(tmpNode_userGUID);


                // Requires a SETTINGS element. Without one, _elem is null and the append throws,
                // which ends the whole read.
                XmlElement _elem = linksDocument.SelectSingleNode("//SETTINGS") as XmlElement;
                _elem.AppendChild(tmpNode);
                //-----
                _userSettings.o_SyncEnabled = "0";
                _userSettings.o_User_GUID = "";
            }

            //--
            XmlElement _userSettingsElement4 = linksDocument.SelectSingleNode("//SETTINGS/Order") as XmlElement;
            //--
            if (_userSettingsElement4 != null)
            {
                _userSettings.o_Order = _userSettingsElement4.GetAttribute("value");
            }
            else
            {
                XmlNode tmpNode = linksDocument.CreateElement("Order");

                XmlAttribute tmpNode_value = tmpNode.OwnerDocument.CreateAttribute("value");
                // A missing order defaults to "NewToOld", the same default that the slide list
                // methods use when sorting.
                tmpNode_value.Value = "NewToOld";
                tmpNode.Attributes.Append(tmpNode_value);

                XmlElement _elem = linksDocument.SelectSingleNode("//SETTINGS") as XmlElement;
                _elem.AppendChild(tmpNode);
                //-----
                _userSettings.o_Order = "NewToOld";
            }
            //--
            XmlElement _userSettingsElement5 = linksDocument.SelectSingleNode("//SETTINGS/SubmitExceptions") as XmlElement;
            //--
            if (_userSettingsElement5 != null)
            {
                _userSettings.o_SubmitExceptions = _userSettingsElement5.GetAttribute("value");
            }
            else
            {
                XmlNode tmpNode = linksDocument.CreateElement("SubmitExceptions");

                XmlAttribute tmpNode_value = tmpNode.OwnerDocument.CreateAttribute("value");
                tmpNode_value.Value = "0";
                tmpNode.Attributes.Append(tmpNode_value);

                XmlElement _elem = linksDocument.SelectSingleNode("//SETTINGS") as XmlElement;
                _elem.AppendChild(tmpNode);
                //-----
                _userSettings.o_SubmitExceptions = "0";
            }
            //-----
            //--
            XmlElement _userSettingsElement6 = linksDocument.SelectSingleNode("//SETTINGS/AutoStartUp") as XmlElement;
            //--
            if (_userSettingsElement6 != null)
            {
                _userSettings.o_AutoStartUp = _userSettingsElement6.GetAttribute("value");
            }
            else
            {
                XmlNode tmpNode = linksDocument.CreateElement("AutoStartUp");

                XmlAttribute tmpNode_value = tmpNode.OwnerDocument.CreateAttribute("value");
                tmpNode_value.Value = "0";
                tmpNode.Attributes.Append(tmpNode_value);

                XmlElement _elem = linksDocument.SelectSingleNode("//SETTINGS") as XmlElement;
                _elem.AppendChild(tmpNode);
                //-----
                _userSettings.o_AutoStartUp = "0";
            }
            //--
            XmlElement _userSettingsElement7 = linksDocument.SelectSingleNode("//SETTINGS/CurrentProfile") as XmlElement;
            //--
            if (_userSettingsElement7 != null)
            {
                // Any value that is not an int, such as "" or "abc", ends up as profile 0.
                int _parsedProfile = 0;
                //--
                if (int.TryParse(_userSettingsElement7.GetAttribute("value"), out _parsedProfile) == false)
                {
                    _parsedProfile = 0;
                }
                //--
                _userSettings.o_CurrentProfile = _parsedProfile;
            }
            else
            {
                XmlNode tmpNode = linksDocument.CreateElement("CurrentProfile");

                XmlAttribute tmpNode_value = tmpNode.OwnerDocument.CreateAttribute("value");
                // The repaired element stores an empty value, not "0". On the next read the branch
                // above parses "" to 0, so both paths give profile 0.
                tmpNode_value.Value = "";
                tmpNode.Attributes.Append(tmpNode_value);

                XmlElement _elem = linksDocument.SelectSingleNode("//SETTINGS") as XmlElement;
                _elem.AppendChild(tmpNode);
                //-----
                _userSettings.o_CurrentProfile = 0;
            }
            //--
            //--
            XmlElement _userSettingsElement8 = (XmlElement)linksDocument.SelectSingleNode("//SETTINGS/Browsers");
            //--
            if (_userSettingsElement8 != null)
            {
                // Browsers holds one attribute per known browser. Each of the five names below is
                // read in turn and added to o_browsers_arr only when its path is non-empty, so the
                // list keeps the order iexplore, firefox, chrome, safari, opera, minus any without
                // a path. A missing Browsers element leaves the list as c_UserSettings created it
                // and is not added to the file.
                c_Browser _currBrowser = null;
                //---
                _currBrowser = new c_Browser();
                _currBrowser.o_BrowserName = "iexplore";
                _currBrowser.o_BrowserPath = _userSettingsElement8.GetAttribute("iexplore");
                if (_currBrowser.o_BrowserPath != "")
                {
                    _userSettings.o_browsers_arr.Add(_currBrowser);
                }
                //---
                _currBrowser = new c_Browser();
                _currBrowser.o_BrowserName = "firefox";
                _currBrowser.o_BrowserPath = _userSettingsElement8.GetAttribute("firefox");
                if (_currBrowser.o_BrowserPath != "")
                {
                    _userSettings.o_browsers_arr.Add(_currBrowser);
                }
                //---
                _currBrowser = new c_Browser();
                _currBrowser.o_BrowserName = "chrome";
                _currBrowser.o_BrowserPath = _userSettingsElement8.GetAttribute("chrome");
                if (_currBrowser.o_BrowserPath != "")
                {
                    _userSettings.o_browsers_arr.Add(_currBrowser);
                }
                //---
                _currBrowser = new c_Browser();
                _currBrowser.o_BrowserName = "safari";
                _currBrowser.o_BrowserPath = _userSettingsElement8.GetAttribute("safari");
                if (_currBrowser.o_BrowserPath != "")
                {
                    _userSettings.o_browsers_arr.Add(_currBrowser);
                }
                //---
                _currBrowser = new c_Browser();
                _currBrowser.o_BrowserName = "opera";
                _currBrowser.o_BrowserPath = _userSettingsElement8.GetAttribute("opera");
                if (_currBrowser.o_BrowserPath != "")
                {
                    _userSettings.o_browsers_arr.Add(_currBrowser);
                }
            }
            //-------
            XmlElement _userSettingsElement9 = linksDocument.SelectSingleNode("//SETTINGS/Analytics") as XmlElement;
            //--
            if (_userSettingsElement9 != null)
            {
                _userSettings.o_EnableAnalytics = _userSettingsElement9.GetAttribute("value");
            }
            else
            {
                XmlNode tmpNode = linksDocument.CreateElement("Analytics");

                XmlAttribute tmpNode_value = tmpNode.OwnerDocument.CreateAttribute("value");
                // A missing Analytics element defaults to "". ApplyUserSettings treats that like
                // any value other than "1", so the timeline buttons are hidden.
                tmpNode_value.Value = "";
                tmpNode.Attributes.Append(tmpNode_value);

                XmlElement _elem = linksDocument.SelectSingleNode("//SETTINGS") as XmlElement;
                _elem.AppendChild(tmpNode);
                //-----
                _userSettings.o_EnableAnalytics = "";
            }
            //-------
            XmlElement _userSettingsElement10 = linksDocument.SelectSingleNode("//SETTINGS/PlayVieosInPlayer") as XmlElement;
            //--
            if (_userSettingsElement10 != null)
            {
                // Only br_version is read. The element's value attribute is written as "0" when
                // the element is created, but it is never loaded into the result.
                _userSettings.o_PlayBrowserVersion = _userSettingsElement10.GetAttribute("br_version");
            }
            else
            {
                XmlNode tmpNode = linksDocument.CreateElement("PlayVieosInPlayer");
                //---
                XmlAttribute tmpNode_value = tmpNode.OwnerDocument.CreateAttribute("value");
                tmpNode_value.Value = "0";
                tmpNode.Attributes.Append(tmpNode_value);
                //---
                XmlAttribute tmpNode_b_v = tmpNode.OwnerDocument.CreateAttribute("br_version");
                tmpNode_b_v.Value = "0";
                tmpNode.Attributes.Append(tmpNode_b_v);
                //---
                XmlElement _elem = linksDocument.SelectSingleNode("//SETTINGS") as XmlElement;
                _elem.AppendChild(tmpNode);
                //-----
                _userSettings.o_PlayBrowserVersion = "0";
            }
            //---
            linksDocument.Save(this.APP_PATH);
            // The document was saved just before this return whether or not any default was added,
            // so each call rewrites SETTINGS.xml.
            return _userSettings;
        }
        #endregion

        //--------------
        #region SaveUserSettings()
        public bool SaveUserSettings(c_UserSettings p_userSettings)
        {
            //-----
            bool isSaved = true;
            //---
            try
            {
                //----
                XmlDocument linksDocument = new XmlDocument();
                linksDocument.XmlResolver = null;
                // The current file is loaded first, so only the attributes set below change and
                // everything else in it is kept by the save.
                linksDocument.Load(this.APP_PATH);
                //--
                XmlElement _userSettingsElement = linksDocument.SelectSingleNode("//SETTINGS/KeyCombination") as XmlElement;
                //--
                if (_userSettingsElement != null)
                {
                    // A setting is written only if its element exists. This method creates no
                    // elements, so a value whose element is absent from the file is not saved.
                    _userSettingsElement.SetAttribute("value", p_userSettings.o_KeysCombination);
                }
                //------------
                XmlElement _userSettingsElement1 = linksDocument.SelectSingleNode("//SETTINGS/CategoriesLayout") as XmlElement;
                //--
                if (_userSettingsElement1 != null)
                {
                    _userSettingsElement1.SetAttribute("value", p_userSettings.o_CategoriesLayout);
                }
                //-------------
                XmlElement _userSettingsElement2 = linksDocument.SelectSingleNode("//SETTINGS/WindowPositionTopMost") as XmlElement;
                //--
                if (_userSettingsElement2 != null)
                {
                    _userSettingsElement2.SetAttribute("value", p_userSettings.o_WindowPositionTopMost);
                }
                //-------------
                XmlElement _userSettingsElement3 = linksDocument.SelectSingleNode("//SETTINGS/Sync") as XmlElement;
                //--
                if (_userSettingsElement3 != null)
                {
                    _userSettingsElement3.SetAttribute("value", p_userSettings.o_SyncEnabled);
                    // Sync is the one element here that gets two attributes.
                    _userSettingsElement3.SetAttribute("user_GUID", p_userSettings.o_User_GUID);
                }
                //--------------
                XmlElement _userSettingsElement4 = linksDocument.SelectSingleNode("//SETTINGS/Order") as XmlElement;
                //--
                if (_userSettingsElement4 != null)
                {
                    _userSettingsElement4.SetAttribute("value", p_userSettings.o_Order);
                }
                //-------------
                XmlElement _userSettingsElement5 = linksDocument.SelectSingleNode("//SETTINGS/SubmitExceptions") as XmlElement;
                //--
                if (_userSettingsElement5 != null)
                {
                    _userSettingsElement5.SetAttribute("value", p_userSettings.o_SubmitExceptions);
                }
                //--------------
                XmlElement _userSettingsElement6 = linksDocument.SelectSingleNode("//SETTINGS/AutoStartUp") as XmlElement;
                //--
                if (_userSettingsElement6 != null)
                {
                    _userSettingsElement6.SetAttribute("value", p_userSettings.o_AutoStartUp);
                }
                //--------------
                XmlElement _userSettingsElement7 = linksDocument.SelectSingleNode("//SETTINGS/CurrentProfile") as XmlElement;
                //--
                if (_userSettingsElement7 != null)
                {
                    // Stored as decimal text, e.g. profile 3 becomes "3", which GetUserSettings
                    // reads back with int.TryParse.
                    _userSettingsElement7.SetAttribute("value", p_userSettings.o_CurrentProfile.ToString());
                }
                //-----
                //--------------
                XmlElement _userSettingsElement8 = linksDocument.SelectSingleNode("//SETTINGS/Analytics") as XmlElement;
                //--
                if (_userSettingsElement8 != null)
                {
                    // In this method _userSettingsElement8 is Analytics and _userSettingsElement9
                    // is PlayVieosInPlayer, not Browsers as in GetUserSettings. Browser paths are
                    // not written by this method.
                    _userSettingsElement8.SetAttribute("value", p_userSettings.o_EnableAnalytics);
                }
                //--------------
                XmlElement _userSettingsElement9 = linksDocument.SelectSingleNode("//SETTINGS/PlayVieosInPlayer") as XmlElement;
                //--
                if (_userSettingsElement9 != null)
                {
                    // Only br_version is updated; the element's value attribute is left as it is.
                    _userSettingsElement9.SetAttribute("br_version", p_userSettings.o_PlayBrowserVersion);
                }
                //-----
                linksDocument.Save(this.APP_PATH);
            }
            catch (Exception err)
            {
                // Any exception from loading, editing or saving is logged under this method's name
                // and turned into a false result.
                isSaved = false;
                ErrorWriter.WriteError("UserSettings_Manager:SaveUserSettings", err.Message.ToString(), "");
            }
            //-------
            return isSaved;
        }
        #endregion

        //---------------
        #region ApplyUserSettings()
        public static void ApplyUserSettings()
        {
            //--
            Model_Global.o_MainWindow.o_CategoriesView.Paging_ActivatePage(1);
            // The method is static and reads Model_Global instead of taking a parameter, so
            // o_MainWindow and o_currUserSetting must be set before it is called. This line and
            // the one above return the categories and links views to page 1.
            Model_Global.o_MainWindow.o_LinksView.Paging_ActivatePage(1);
            //-
            if (Model_Global.o_currUserSetting.o_EnableAnalytics == "1")
            {
                // Only the exact string "1" shows the timeline buttons on the links view and the
                // slides view.
                Model_Global.o_MainWindow.o_LinksView.TimelineBtn.Visibility = System.Windows.Visibility.Visible;
                Model_Global.o_MainWindow.o_SlidesView.TimelineBtn.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hidden, not Collapsed, so the buttons keep their layout space and nearby
                // controls do not move.
                Model_Global.o_MainWindow.o_LinksView.TimelineBtn.Visibility = System.Windows.Visibility.Hidden;
                Model_Global.o_MainWindow.o_SlidesView.TimelineBtn.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        #endregion
    }
    #endregion

    #region Profiles_Manager
    /// <summary>
    /// A plain record for one profile: numeric id, name and creation time. The time stays at
    /// DateTime's zero value until it is set.
    /// </summary>
    public class c_Profile
    {
        public int o_Profile_ID = 0;
        public string o_Profile_Name = "";
        public DateTime o_Date_Created = new DateTime();
    }
    #endregion

    #region UserSettings
    /// <summary>
    /// Pairs a browser key from the settings file with its path. GetUserSettings keeps only the
    /// entries whose path is non-empty.
    /// </summary>
    public class c_Browser
    {
        public string o_BrowserName = "";
        public string o_BrowserPath = "";
    }
    #endregion

    #region Slides Management
    /// <summary>
    /// Slides are slide elements under a SLIDES root, which also carries two counters: LID, the
    /// last id handed out, and NOE, the slide count. Ids come from LID. RemoveSlide lowers only
    /// NOE, so a removed id is not handed out again.
    /// </summary>
    public class Slide_Management
    {
        //---------------
        #region Slide_Management()
        private string APP_PATH = "";
        /// <summary>
        /// SLIDES.xml sits in the same data folder as SETTINGS.xml.
        /// </summary>
        public Slide_Management()
        {
            //--
            APP_PATH = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\SLIDES.xml";
        }
        #endregion

        //---------------
        #region AddNewSlide()
        public Int32 AddNewSlide(c_Slide p_slide)
        {
            //-----
            Int32 resultID = 0;
            //------
            try
            {
                //--
                Int32 nextId = this.GetNextID();
                //--
                XmlDocument linksDocument = new XmlDocument();
                linksDocument.XmlResolver = null;
                // GetNextID has already saved the raised LID and NOE, so this fresh load from disk
                // includes them. Loading before that call would save the new slide over the old
                // counter values.
                linksDocument.Load(this.APP_PATH);
                //---
                XmlElement _linkElement = linksDocument.CreateElement("slide");
                //----
                //---------
                XmlAttribute _linkElement_id = linksDocument.CreateAttribute("id");
                // The new id is LID plus one, e.g. LID "12" gives slide id 13.
                _linkElement_id.Value = nextId.ToString();
                //----
                XmlAttribute _linkElement_href = linksDocument.CreateAttribute("href");
                _linkElement_href.Value = p_slide.o_href;
                //----
                XmlAttribute _linkElement_text = linksDocument.CreateAttribute("text");
                _linkElement_text.Value = p_slide.o_text;
                //----
                XmlAttribute _linkElement_img = linksDocument.CreateAttribute("img");
                _linkElement_img.Value = p_slide.o_img;
                //----
                XmlAttribute _linkElement_page = linksDocument.CreateAttribute("page");
                _linkElement_page.Value = p_slide.o_page.ToString();
                //----
                XmlAttribute _linkElement_rank = linksDocument.CreateAttribute("rank");
                _linkElement_rank.Value = p_slide.o_rank.ToString();
                //----
                XmlAttribute _linkElement_dateCreated = linksDocument.CreateAttribute("dateCreated");
                // Dates and numbers are written with ToString in the current culture and read back
                // in Get_Data with the matching TryParse, so values round-trip only under the same
                // culture. A date that cannot be parsed is read back as DateTime's zero value.
                _linkElement_dateCreated.Value = p_slide.o_dateCreated.ToString();
                //----
                XmlAttribute _linkElement_dateSynced = linksDocument.CreateAttribute("dateSynced");
                _linkElement_dateSynced.Value = p_slide.o_dateSynced.ToString();
                //----
                //----
                XmlAttribute _linkElement_X = linksDocument.CreateAttribute("X");
                _linkElement_X.Value = p_slide.o_X.ToString();
                //----
                XmlAttribute _linkElement_Y = linksDocument.CreateAttribute("Y");
                _linkElement_Y.Value = p_slide.o_Y.ToString();
                //----
                //---------
                _linkElement.SetAttributeNode(_linkElement_id);
                _linkElement.SetAttributeNode(_linkElement_href);
                _linkElement.SetAttributeNode(_linkElement_text);
                _linkElement.SetAttributeNode(_linkElement_img);
                _linkElement.SetAttributeNode(_linkElement_page);
                _linkElement.SetAttributeNode(_linkElement_rank);
                _linkElement.SetAttributeNode(_linkElement_dateCreated);
                _linkElement.SetAttributeNode(_linkElement_dateSynced);
                //--
                _linkElement.SetAttributeNode(_linkElement_X);
                _linkElement.SetAttributeNode(_linkElement_Y);
                //----
                linksDocument.DocumentElement.AppendChild(_linkElement);
                //---------
                linksDocument.Save(this.APP_PATH);
                // The saved document replaces the cached one, so later reads through
                // Get_SlidesDocument see the new slide without reloading the file.
                this.RefillCache(linksDocument);
                //--
                p_slide.o_id = nextId;
                // The caller's slide gets the new id as well. If an exception is caught, it is
                // logged, p_slide.o_id keeps its old value and 0 is returned.
                resultID = nextId;
            }
            catch (Exception err)
            {
                ErrorWriter.WriteError("Slide_Management:AddNewSlide", err.Message.ToString(), "");
            }
            //-----
            return resultID;
        }
        #endregion

        //----------------
        #region UpdateSlide()
        public bool UpdateSlide(c_Slide p_slide)
        {
            //--------
            bool isDeleted = true;
            //------
            try
            {
                //----
                XmlDocument linksDocument = new XmlDocument();
                linksDocument.XmlResolver = null;
                linksDocument.Load(this.APP_PATH);
                //--
                XmlElement _subCatElement = linksDocument.SelectSingleNode("//SLIDES/slide[@id='" + p_slide.o_id.ToString() + "']") as XmlElement;
                //--
                if (_subCatElement != null)
                {
                    // SetAttribute overwrites each stored field, or creates it if the element
                    // lacks it. Every field comes from p_slide, so afterwards each stored value
                    // equals p_slide's.
                    _subCatElement.SetAttribute("href", p_slide.o_href);
                    _subCatElement.SetAttribute("text", p_slide.o_text);
                    _subCatElement.SetAttribute("img", p_slide.o_img);
                    _subCatElement.SetAttribute("page", p_slide.o_page.ToString());
                    _subCatElement.SetAttribute("rank", p_slide.o_rank.ToString());
                    _subCatElement.SetAttribute("dateCreated", p_slide.o_dateCreated.ToString());
                    _subCatElement.SetAttribute("dateSynced", p_slide.o_dateSynced.ToString());
                    //----
                    _subCatElement.SetAttribute("X", p_slide.o_X.ToString());
                    _subCatElement.SetAttribute("Y", p_slide.o_Y.ToString());
                }
                //-----
                linksDocument.Save(this.APP_PATH);
                // The file is saved and recached even when no slide matched, in which case its
                // content is unchanged.
                this.RefillCache(linksDocument);
            }
            catch (Exception err)
            {
                // A logged exception gives false; an unknown id still gives true.
                ErrorWriter.WriteError("Slide_Management:UpdateSlide", err.Message.ToString(), "");
                isDeleted = false;
            }
            //-----
            return isDeleted;
        }
        #endregion

        //----------------
        #region UpdateSlidePosition()
        public bool UpdateSlidePosition(c_Slide p_slide)
        {
            //--------
            bool isDeleted = true;
            //------
            try
            {
                //----
                XmlDocument linksDocument = new XmlDocument();
                linksDocument.XmlResolver = null;
                // Unlike UpdateSlide, this method touches only X and Y, so a p_slide holding just
                // the id and the new position is enough.
                linksDocument.Load(this.APP_PATH);
                //--
                XmlElement _subCatElement = linksDocument.SelectSingleNode("//SLIDES/slide[@id='" + p_slide.o_id.ToString() + "']") as XmlElement;
                //--
                if (_subCatElement != null)
                {
                    //----
                    _subCatElement.SetAttribute("X", p_slide.o_X.ToString());
                    _subCatElement.SetAttribute("Y", p_slide.o_Y.ToString());
                }
                //-----
                linksDocument.Save(this.APP_PATH);
                this.RefillCache(linksDocument);
            }
            catch (Exception err)
            {
                ErrorWriter.WriteError("Slide_Management:UpdateSlide", err.Message.ToString(), "");
            }
            //-----
            return isDeleted;
        }
        #endregion

        //--------------
        #region  RemoveSlide()
        public bool RemoveSlide(Int32 p_slideID)
        {
            //--------
            bool isDeleted = true;
            //------
            try
            {
                //----
                XmlDocument linksDocument = new XmlDocument();
                linksDocument.XmlResolver = null;
                linksDocument.Load(this.APP_PATH);
                //--
                XmlElement _linksElement = linksDocument.SelectSingleNode("//SLIDES") as XmlElement;
                // Looks up the slide by its id under the SLIDES root.
                XmlNode tmpNode = linksDocument.SelectSingleNode("//SLIDES/slide[@id='" + p_slideID.ToString() + "']");
                //---
                _linksElement.RemoveChild(tmpNode);
                //---
                Int32 currNOE = 0;
                //--
                String currNOE_str = _linksElement.GetAttribute("NOE");
                // A missing or unparsable NOE counts as 0; e.g. "5" becomes "4". LID is left
                // alone.
                Int32.TryParse(currNOE_str, out currNOE);
                //--
                currNOE--;
                _linksElement.SetAttribute("NOE", currNOE.ToString());
                //---
                linksDocument.Save(this.APP_PATH);
                this.RefillCache(linksDocument);
            }
            catch (Exception err)
            {
                ErrorWriter.WriteError("Slide_Management:RemoveSlide", err.Message.ToString(), "");
            }
            //-----
            return isDeleted;
        }
        #endregion


        //----------------
        #region SlideRankPlusOne()
        public bool SlideRankPlusOne(c_Slide p_slide)
        {
            //--------
            bool isDeleted = true;
            //------
            try
            {
                //----
                XmlDocument linksDocument = new XmlDocument();
                linksDocument.XmlResolver = null;
                linksDocument.Load(this.APP_PATH);
                //--
                XmlElement _subCatElement = linksDocument.SelectSingleNode("//SLIDES/slide[@id='" + p_slide.o_id.ToString() + "']") as XmlElement;
                //--
                if (_subCatElement != null)
                {
                    // The new rank comes from p_slide, not from the file: o_rank 4 writes "5"
                    // whatever the element held before. p_slide.o_rank itself stays 4.
                    int newRank = p_slide.o_rank + 1;
                    _subCatElement.SetAttribute("rank", newRank.ToString());
                }
                //-----
                linksDocument.Save(this.APP_PATH);
                this.RefillCache(linksDocument);
            }
            catch (Exception err)
            {
                ErrorWriter.WriteError("Slide_Management:LinkRankPlusOne", err.Message.ToString(), "");
            }
            //-----
            return isDeleted;
        }
        #endregion

        //--------------
        #region GetNextID()
        private Int32 GetNextID()
        {
            //-----
            Int32 resultID = 0;
            //------
            try
            {
                //--
                XmlDocument linksDocument = new XmlDocument();
                // Works on the document from Get_SlidesDocument, which may be the cached instance
                // itself. The counters are raised in it, saved and recached, so both the file and
                // the cache hold them before AddNewSlide reloads.
                linksDocument = this.Get_SlidesDocument();
                //---
                XmlElement _slidesElement = linksDocument.SelectSingleNode("//SLIDES") as XmlElement;
                //--
                Int32 currLID = 0;
                //--
                String currLID_str = _slidesElement.GetAttribute("LID");
                // A missing LID parses to 0, so the first id is 1. For example, LID "7" yields id
                // 8 and stores "8".
                Int32.TryParse(currLID_str, out currLID);
                //--
                currLID++;
                resultID = currLID;
                _slidesElement.SetAttribute("LID", currLID.ToString());
                //---
                Int32 currNOE = 0;
                //--
                String currNOE_str = _slidesElement.GetAttribute("NOE");
                // NOE rises by one for each id handed out; RemoveSlide lowers it again.
                Int32.TryParse(currNOE_str, out currNOE);
                //--
                currNOE++;
                _slidesElement.SetAttribute("NOE", currNOE.ToString());
                //---
                linksDocument.Save(this.APP_PATH);
                this.RefillCache(linksDocument);
            }
            catch (Exception err)
            {
                // On failure the error is logged and 0 is returned.
                ErrorWriter.WriteError("Slide_Manager:GetNextID", err.Message.ToString(), "");
            }
            //-----
            return resultID;
        }
        #endregion

        //-----------------
        #region ShiftSlidesPageToNextPage()
        public bool ShiftSlidesPageToNextPage()
        {
            //--------
            bool isShifted = true;
            //------
            try
            {
                //----
                XmlDocument linksDocument = new XmlDocument();
                linksDocument.XmlResolver = null;
                // Loaded from disk rather than from the cache, like the other public writes.
                linksDocument.Load(this.APP_PATH);
                //--
                XmlNodeList xmlNodeList = linksDocument.SelectNodes(@"/SLIDES/slide");
                //--
                foreach (XmlElement _linkElement in xmlNodeList)
                {
                    //----

                    if (_linkElement != null)
                    {
                        Int32 _parsedCategory = 0;
                        // Every slide whose page is not 0 moves one page later, e.g. pages 1, 2, 3
                        // become 2, 3, 4, leaving page 1 empty. A page that is missing or cannot
                        // be parsed reads as 0 and stays as it is.
                        Int32.TryParse(_linkElement.GetAttribute("page").ToString(), out _parsedCategory);
                        //----
                        if (_parsedCategory != 0)
                        {
                            _parsedCategory = _parsedCategory + 1;
                            _linkElement.SetAttribute("page", _parsedCategory.ToString());
                        }
                    }
                }
                //-----
                linksDocument.Save(this.APP_PATH);
                this.RefillCache(linksDocument);
            }
            catch (Exception err)
            {
                ErrorWriter.WriteError("Slide_Management:ShiftSlidesPageToNextPage", err.Message.ToString(), "");
            }
            //-----
            return isShifted;
        }
        #endregion

        //----------------
        #region Get_Data()
        private c_Slide Get_Data(XmlElement p_elem)
        {
            //------
            c_Slide _slide = new c_Slide();
            //------
            try
            {
                // Int32.Parse throws on a missing or non-numeric id, so such an element yields
                // null and the list methods skip it. The other fields fall back to 0, DateTime's
                // zero value or 0.0 when they fail to parse.
                _slide.o_id = Int32.Parse(p_elem.GetAttribute("id"));
                _slide.o_href = p_elem.GetAttribute("href");
                _slide.o_text = p_elem.GetAttribute("text");
                _slide.o_img = p_elem.GetAttribute("img");
                //------
                //------
                Int32 _parsedTemp = 0;
                Int32.TryParse(p_elem.GetAttribute("page"), out _parsedTemp);
                _slide.o_page = _parsedTemp;
                //----
                Int32 _parsedTemp1 = 0;
                Int32.TryParse(p_elem.GetAttribute("rank"), out _parsedTemp1);
                _slide.o_rank = _parsedTemp1;
                //----
                DateTime _parsedDate = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out _parsedDate);
                _slide.o_dateCreated = _parsedDate;
                //----
                DateTime _parsedDate1 = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out _parsedDate1);
                _slide.o_dateSynced = _parsedDate1;
                //----
                //----
                double _parsedTemp2 = 0;
                // X and Y are parsed as double in the current culture, matching how AddNewSlide
                // and UpdateSlide wrote them.
                double.TryParse(p_elem.GetAttribute("X"), out _parsedTemp2);
                _slide.o_X = _parsedTemp2;
                //----
                double _parsedTemp3 = 0;
                double.TryParse(p_elem.GetAttribute("Y"), out _parsedTemp3);
                _slide.o_Y = _parsedTemp3;
                //------
            }
            catch (Exception)
            {
                _slide = null;
            }
            //----
            //----
            return _slide;
        }
        #endregion

        //----------------
        #region Get_Data_SingleObj()
        private c_Slide Get_Data_SingleObj(XmlElement p_elem)
        {
            //------
            c_Slide _slide = new c_Slide();
            //------
            try
            {
                // Uses the same parsing and the same null-on-bad-id rule as Get_Data; GetSlideByID
                // calls this copy.
                _slide.o_id = Int32.Parse(p_elem.GetAttribute("id"));
                _slide.o_href = p_elem.GetAttribute("href");
                _slide.o_text = p_elem.GetAttribute("text");
                _slide.o_img = p_elem.GetAttribute("img");
                //------
                //------
                Int32 _parsedTemp = 0;
                Int32.TryParse(p_elem.GetAttribute("page"), out _parsedTemp);
                _slide.o_page = _parsedTemp;
                //----
                Int32 _parsedTemp1 = 0;
                Int32.TryParse(p_elem.GetAttribute("rank"), out _parsedTemp1);
                _slide.o_rank = _parsedTemp1;
                //----
                DateTime _parsedDate = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out _parsedDate);
                _slide.o_dateCreated = _parsedDate;
                //----
                DateTime _parsedDate1 = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out _parsedDate1);
                _slide.o_dateSynced = _parsedDate1;
                //----
                //----
                double _parsedTemp2 = 0;
                double.TryParse(p_elem.GetAttribute("X"), out _parsedTemp2);
                _slide.o_X = _parsedTemp2;
                //----
                double _parsedTemp3 = 0;
                double.TryParse(p_elem.GetAttribute("Y"), out _parsedTemp3);
                _slide.o_Y = _parsedTemp3;
                //------
            }
            catch (Exception)
            {
                _slide = null;
            }
            //----
            //----
            return _slide;
        }
        #endregion

        //-----------------
        #region Sort_List()
        private void Sort_List(ref List<c_Slide> p_slidesList, String p_order)
        {
            //---
            switch (p_order)
            {
                // Any other order string, null included, matches no case and leaves the slides in
                // file order.
                case "OldToNew":
                    //--
                    p_slidesList.Sort(CompareSlides_OldToNew);
                    break;

                case "NewToOld":
                    //--
                    p_slidesList.Sort(CompareSlides_NewToOld);
                    break;

                // TopVisited sorts by rank, highest first. List.Sort is not stable, so slides with
                // equal rank may come out in any order.
                case "TopVisited":
                    //--
                    p_slidesList.Sort(CompareSlides_TopVisited);
                    break;
            }
        }
        #endregion


        //---------------
        #region Get_AllSlidesList()
        public List<c_Slide> Get_AllSlidesList(String p_order = "NewToOld")
        {
            //----
            List<c_Slide> resultList = new List<c_Slide>();
            //----
            try
            {
                //----
                XmlDocument linksDocument = new XmlDocument();
                // Read from the cached document. Every write in this class recaches after saving,
                // so its changes are visible here. Edits made to SLIDES.xml by other means are not
                // seen until the cache entry is dropped or expires, one day after it was added.
                linksDocument = this.Get_SlidesDocument();
                //--
                XmlNodeList xmlNodeList = linksDocument.SelectNodes(@"/SLIDES/slide");
                //--
                c_Slide _linkObj;
                //--
                foreach (XmlElement _linkElement in xmlNodeList)
                {
                    //----
                    _linkObj = new c_Slide();
                    _linkObj = this.Get_Data(_linkElement);
                    //--
                    if (_linkObj != null)
                    {
                        resultList.Add(_linkObj);
                    }
                }
                //---
                this.Sort_List(ref resultList, p_order);
            }
            catch (Exception err)
            {
                // On an exception, the list gathered so far is returned, possibly unsorted.
                ErrorWriter.WriteError("Slide_Management:GetLinksList", err.Message.ToString(), "");
            }
            //----
            return resultList;
        }
        #endregion

        //-----------------
        #region Get_SlidesList_ForPage()
        public List<c_Slide> Get_SlidesList_ForPage(int page_id, String p_order = "NewToOld")
        {
            //----
            List<c_Slide> resultList = new List<c_Slide>();
            //----
            try
            {
                //----
                XmlDocument linksDocument = new XmlDocument();
                linksDocument = this.Get_SlidesDocument();
                //--
                XmlNodeList xmlNodeList = linksDocument.SelectNodes(@"/SLIDES/slide[@page='" + page_id + "']");
                //--
                c_Slide _linkObj;
                //--
                foreach (XmlElement _linkElement in xmlNodeList)
                {
                    //----
                    _linkObj = new c_Slide();
                    _linkObj = this.Get_Data(_linkElement);
                    //--
                    if (_linkObj != null)
                    {
                        resultList.Add(_linkObj);
                    }
                }
                //---
                this.Sort_List(ref resultList, p_order);
            }
            catch (Exception err)
            {
                ErrorWriter.WriteError("Slide_Management:Get_SlidesList_ForPage", err.Message.ToString(), "");
            }
            //----
            return resultList;
        }
        #endregion

        //----------------
        #region Get_SlidePagesNum()
        public Int32 Get_SlidePagesNum()
        {
            //---
            Int32 _resultPagesNum = 1;
            //---
            try
            {
                //----
                XmlDocument linksDocument = new XmlDocument();
                linksDocument = this.Get_SlidesDocument();
                //--
                XmlNodeList xmlNodeList = linksDocument.SelectNodes(@"/SLIDES/slide");
                //--
                foreach (XmlElement _linkElement in xmlNodeList)
                {
                    //----
                    Int32 tmp_i = 0;
                    // The result is the highest page found and never less than 1. No slides, or
                    // only pages of 0 or below, still give 1; pages 1, 3 and 2 give 3.
                    Int32.TryParse(_linkElement.GetAttribute("page"), out tmp_i);
                    //----
                    if (_resultPagesNum < tmp_i)
                    {
                        _resultPagesNum = tmp_i;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorWriter.WriteError("Slide_Management:Get_SlidePagesNum", err.Message.ToString(), "");
            }
            //----
            return _resultPagesNum;
        }
        #endregion

        //----------------
        #region GetSlideByID()
        public c_Slide GetSlideByID(int p_slideID)
        {
            //------
            c_Slide _resultSlideObj = new c_Slide();
            //------
            try
            {
                //----
                XmlDocument linksDocument = new XmlDocument();
                linksDocument = this.Get_SlidesDocument();
                //---
                XmlElement _linkElement = linksDocument.SelectSingleNode("//SLIDES/slide[@id='" + p_slideID.ToString() + "']") as XmlElement;
                //--
                if (_linkElement != null)
                {
                    //----
                    c_Slide _linkObj = this.Get_Data_SingleObj(_linkElement);
                    //--
                    if (_linkObj != null)
                    {
                        // If no slide matches or its id cannot be parsed, the fresh c_Slide made
                        // at the start is returned, so the result is never null.
                        _resultSlideObj = _linkObj;
                    }
                }
            }
            catch (Exception err)
            {
                ErrorWriter.WriteError("Slide_Manager:GetSlideByID", err.Message.ToString(), "");
            }
            //----
            return _resultSlideObj;
        }
        #endregion

        //---------------------
        #region RefillCache()
        private void RefillCache(XmlDocument p_doc)
        {
            try
            {
                // A cache failure is logged and swallowed. The file is already saved by then, so
                // only the cache may lag behind it.
                ObjectCache memoryCache = MemoryCache.Default;
                //--
                if (memoryCache["SlidesXML"] != null)
                {
                    // ObjectCache.Add does not replace an existing entry, so the old entry is
                    // removed first. The new entry expires one day after it is added and holds the
                    // document object itself, so readers share this instance.
                    memoryCache.Remove("SlidesXML");
                }
                //--
                memoryCache.Add("SlidesXML", p_doc, DateTime.Now.AddDays(1), null);
            }
            catch (Exception err)
            {
                ErrorWriter.WriteError("Slide_Management:RefillCache", err.Message.ToString(), "");
            }
        }
        #endregion

        //----------------
        #region Get_SlidesDocument
        private XmlDocument Get_SlidesDocument()
        {
            //----
            XmlDocument _resultXmlDocument = null;
            //----
            try
            {

                ObjectCache memoryCache = MemoryCache.Default;


                // A cache hit returns the shared document, not a copy. A caller that changes it,
                // as GetNextID does, changes what every later reader sees.
                if (memoryCache["SlidesXML"] != null)
                {
                    _resultXmlDocument = (XmlDocument)memoryCache["SlidesXML"];
                }
                else
                {
                    _resultXmlDocument = new XmlDocument();
                    _resultXmlDocument.XmlResolver = null;
                    _resultXmlDocument.Load(this.APP_PATH);
                    // On a miss, the file is loaded from disk and cached for the next reader.
                    this.RefillCache(_resultXmlDocument);
                }
                //----
            }
            catch (Exception err)
            {
                try
                {
                    // If the cache step failed, the file is loaded again without caching. If that
                    // load also fails, the empty XmlDocument created here is returned, so readers
                    // find no slides instead of getting null.
                    _resultXmlDocument = new XmlDocument();
                    _resultXmlDocument.XmlResolver = null;
                    _resultXmlDocument.Load(this.APP_PATH);
                }
                catch (Exception)
                {
                }
                ErrorWriter.WriteError("Get_SlidesDocument", err.Message.ToString(), "");
            }
            //---
            return _resultXmlDocument;
            //----
        }
        #endregion


        //------------------
        #region  SortData()
        static int CompareSlides_TopVisited(c_Slide x, c_Slide y)
        {
            //---
            return y.o_rank.CompareTo(x.o_rank);
        }
        /// <summary>
        /// Each added slide gets a higher id than the one before, so OldToNew puts the lowest id,
        /// the earliest added, first.
        /// </summary>
        static int CompareSlides_OldToNew(c_Slide x, c_Slide y)
        {
            return x.o_id.CompareTo(y.o_id);
        }

        /// <summary>
        /// The arguments are reversed to give the highest id first, e.g. ids 2, 9, 5 sort as 9, 5,
        /// 2.
        /// </summary>
        static int CompareSlides_NewToOld(c_Slide x, c_Slide y)
        {
            return y.o_id.CompareTo(x.o_id);
        }
        #endregion
    }
    #endregion
}
