/*
 * Keeps user profiles as profile elements under a PROFILES root in an XML file in the user's
 * Documents folder. Every call loads, changes and saves the whole file. The root carries two
 * counters: LID, the highest id given so far, and NOE, the number of elements. AddNewProfile first
 * calls GetNextID, which raises both counters and saves, and then reloads the file and appends the
 * new element. Readers turn elements into c_Profile objects through Get_Data and sort them by id.
 * Errors are logged and become 0, false, an empty object or a partial list, not exceptions.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace NS_PelroVel
{
    public class Profile_Management
    {
        string APP_PATH = "";
        public Profile_Management()
        {
            // Every method reads or writes this one file through this path, which is built with
            // Windows backslashes.
            APP_PATH = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\PROFILES.xml";
        }

        /// <summary>
        /// Returns the new id, or 0 when anything fails; 0 is also the id of the "All" entry that
        /// GetProfilesList adds.
        /// </summary>
        public int AddNewProfile(c_Profile p_profile)
        {
            int profileID = 0;
            try
            {
                // GetNextID must run before the file is loaded here, because it saves the raised
                // LID and NOE and loading afterwards keeps them; loading first and saving below
                // would write the old counters back.
                int newProfileID = GetNextID();
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);

                XmlElement root = doc.CreateElement("profile");
                XmlAttribute profile_attr_id = doc.CreateAttribute("id");
                profile_attr_id.Value = newProfileID.ToString();

                XmlAttribute profile_attr_name = doc.CreateAttribute("name");
                profile_attr_name.Value = p_profile.o_Profile_Name;

                XmlAttribute profile_attr_dateCreated = doc.CreateAttribute("dateCreated");
                // Written with the current culture's ToString and parsed back by Get_Data with
                // TryParse, so a file read under another culture can fall back to the default
                // date.
                profile_attr_dateCreated.Value = p_profile.o_Date_Created.ToString();

                root.SetAttributeNode(profile_attr_id);
                root.SetAttributeNode(profile_attr_name);
                root.SetAttributeNode(profile_attr_dateCreated);

                doc.DocumentElement.AppendChild(root);
                doc.Save(APP_PATH);
                RefillCache(doc);

                profileID = newProfileID;
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Profile_Manangement:AddNewCategory", ex.Message, "");
            }
            return profileID;
        }

        public bool UpdateProfile(c_Profile p_profile)
        {
            bool state = true;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);

                // SetAttribute overwrites the existing attributes, so only name and date change
                // and the id attribute is never rewritten.
                XmlElement element = doc.SelectSingleNode("//PROFILES/profile[@id='" + p_profile.o_Profile_ID.ToString() + "']") as XmlElement;
                if (element != null)
                {
                    element.SetAttribute("name", p_profile.o_Profile_Name);
                    element.SetAttribute("dateCreated", p_profile.o_Date_Created.ToString());
                }
                // Saves even when no profile matched, and the method returns true then too.
                doc.Save(APP_PATH);
                RefillCache(doc);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Profile_Manangement:UpdateProfile", ex.Message, "");
                state = false;
            }
            return state;
        }

        public bool RemoveProfile(int p_profile_ID)
        {
            bool state = true;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(APP_PATH);
                XmlElement XmlRoot = doc.SelectSingleNode(@"//PROFILES") as XmlElement;

                // An id with no element gives null here, so RemoveChild throws, nothing is saved,
                // and the method logs and returns false.
                XmlNode node = doc.SelectSingleNode(@"//PROFILES/profile[@id='" + p_profile_ID.ToString() + "']");
                XmlRoot.RemoveChild(node);

                // Only NOE goes down and LID stays, so removed ids are not reused: with LID 5,
                // removing profile 5 and then adding one gives id 6.
                int noe = 0;
                string gerNOE = XmlRoot.GetAttribute("NOE");
                int.TryParse(gerNOE, out noe);
                noe = noe - 1;
                XmlRoot.SetAttribute("NOE", noe.ToString());

                doc.Save(APP_PATH);
                RefillCache(doc);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Profile_Manangement:RemoveProfile", ex.Message, "");
                state = false;
            }
            return state;
        }
        /// <summary>
        /// Reads LID and NOE, raises each by one and saves at once, so the id stays taken even if
        /// the caller fails later. A missing or non-numeric attribute counts as 0, so the first id
        /// in a fresh file is 1. Returns 0 when the file has no readable root.
        /// </summary>
        private int GetNextID()
        {
            int nextID = 0;
            try
            {
                XmlDocument doc = Get_ProfilesDocument();
                XmlElement XmlRoot = doc.SelectSingleNode(@"//PROFILES") as XmlElement;

                int LID = 0;
                string getLID = XmlRoot.GetAttribute("LID");
                int.TryParse(getLID, out LID);
                LID = LID + 1;
                nextID = LID;
                XmlRoot.SetAttribute("LID", LID.ToString());

                int noe = 0;
                string gerNOE = XmlRoot.GetAttribute("NOE");
                int.TryParse(gerNOE, out noe);
                noe = noe + 1;
                XmlRoot.SetAttribute("NOE", noe.ToString());

                doc.Save(APP_PATH);
                RefillCache(doc);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Profile_Management:GetNextID", ex.Message, "");
            }
            return nextID;
        }

        /// <summary>
        /// Returns null when the id attribute is missing or not a whole number, which makes callers
        /// skip that element; an unparsable date leaves DateTime's default value instead of
        /// failing.
        /// </summary>
        private c_Profile Get_Data(XmlElement p_elem, string p_profile = "0")
        {
            c_Profile proData = new c_Profile();
            try
            {
                proData.o_Profile_ID = int.Parse(p_elem.GetAttribute("id"));
                proData.o_Profile_Name = p_elem.GetAttribute("name");
                DateTime dateCreated = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out dateCreated);
                proData.o_Date_Created = dateCreated;
            }
            catch (Exception ex)
            {
                proData = null;
            }
            return proData;
        }
        /// <summary>
        /// Ids only grow, so id order is creation order. OldToNew sorts ascending, NewToOld
        /// descending, and any other string keeps file order.
        /// </summary>
        private void Sort_List(ref List<c_Profile> p_profilesList, string p_order)
        {
            switch (p_order)
            {
                case "OldToNew":
                    p_profilesList.Sort(CompareProfile_OldToNew);
                    break;
                case "NewToOld":
                    p_profilesList.Sort(CompareProfile_NewToOld);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns the profiles parsed from the file, skipping unreadable elements, with an "All"
        /// entry of id 0 in front. After an exception the list holds only what was added before it,
        /// without "All".
        /// </summary>
        public List<c_Profile> GetProfilesList(string p_order = "NewToOld")
        {
            List<c_Profile> profilesList = new List<c_Profile>();
            try
            {
                // Get_ProfilesDocument can return an empty document when loading fails, and the
                // SelectNodes call then throws into the catch below.
                XmlDocument doc = Get_ProfilesDocument();

                XmlNodeList elemList = doc.SelectNodes(@"/PROFILES/profile");

                foreach (XmlElement elem in elemList)
                {
                    c_Profile proData = Get_Data(elem, "0");// pul der daten aus xml
                    if (proData != null)
                        profilesList.Add(proData);// daten auf die liste
                }

                Sort_List(ref profilesList, p_order);

                //add "All" Profile 
                c_Profile proD = new c_Profile();
                // Inserted at index 0 after sorting, so it stays first in either order.
                proD.o_Profile_ID = 0;
                proD.o_Profile_Name = "All";
                profilesList.Insert(0, proD);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Profile_Management:GetProfilesList", ex.Message, "");
            }
            return profilesList;
        }

        /// <summary>
        /// Never returns null: an unknown id or an unreadable element yields a fresh c_Profile with
        /// default fields.
        /// </summary>
        public c_Profile GetProfileByID(int p_linkID)
        {
            c_Profile profileData = new c_Profile();
            try
            {
                XmlDocument doc = Get_ProfilesDocument();

                XmlElement elem = doc.SelectSingleNode("//PROFILES/profile[@id='" + p_linkID.ToString() + "']") as XmlElement;
                if (elem != null)
                {
                    c_Profile proData = Get_Data(elem, "0");
                    if (proData != null)
                        profileData = proData;
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Profile_Management:GetProfileByID", ex.Message, "");
            }
            return profileData;
        }
        private void RefillCache(XmlDocument p_doc)
        {
        }



        /// <summary>
        /// Tries to load the file and, on failure, tries once more. If both fail, the empty
        /// document created for the second try is returned, so callers must expect no root element.
        /// Only the first error is logged.
        /// </summary>
        private XmlDocument Get_ProfilesDocument()
        {
            XmlDocument doc = null;
            try
            {
                doc = new XmlDocument();
                doc.Load(APP_PATH);
                RefillCache(doc);
            }
            catch (Exception ex)
            {
                try
                {
                    doc = new XmlDocument();
                    doc.Load(APP_PATH);
                }
                catch (Exception opex)
                {
                }
                NS_PelroVel.ErrorWriter.WriteError("Profile_Manager:Get_ProfilesDocument", ex.Message, "");
            }
            return doc;
        }

        static int CompareProfile_OldToNew(c_Profile x, c_Profile y)
        {
            return x.o_Profile_ID.CompareTo(y.o_Profile_ID);
        }

        /// <summary>
        /// Same as above with the arguments swapped, so larger, newer ids come first.
        /// </summary>
        static int CompareProfile_NewToOld(c_Profile x, c_Profile y)
        {
            return y.o_Profile_ID.CompareTo(x.o_Profile_ID);
        }
    }
}
