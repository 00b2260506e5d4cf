/*
 * Keeps link records (href, text, image, category, rank, dates, profile, order, browser, archived,
 * popup flag) as attributes of `link` elements under a `LINKS` root in one XML file. Each public
 * method loads that file fresh from disk, reads or edits the DOM, and for writes saves it back, so
 * the only state kept between calls is the file path. The root's LID and NOE attributes hold the
 * last id handed out and the element count; GetNextID raises both and RemoveLink lowers NOE. Reads
 * turn elements into c_Link objects through Get_Data, which filters by archived flag and profile,
 * or Get_Data_SingleObj, which does not, and then order them with Sort_List. Failures are logged
 * through ErrorWriter and reported as 0, false, an empty list or a default object rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Xml;


namespace NS_PelroVel
{
    public class Link_Manager
    {
        /// <summary>
        /// Full path of the links file, fixed once by the constructor and used by every load and
        /// save.
        /// </summary>
        private string APP_PATH = "";

        public Link_Manager()
        {
            // SpecialFolder.Personal is the user's Documents folder, so each Windows user has a
            // separate links file.
            APP_PATH = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            APP_PATH += "\\PelroVel\\data\\LINKS.xml";
        }

        /// <summary>
        /// Returns the new link's id, or 0 if anything fails.
        /// </summary>
        public int AddNewLink(c_Link p_link)
        {
            int _res = 0;
            try
            {
                // GetNextID saves the raised LID and NOE itself before the Load below, so the new
                // element is added to a document that already carries the new counters. If a later
                // step fails, LID and NOE in the file stay raised even though no element was
                // added.
                int _linkId = GetNextID();

                XmlDocument _links = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities while
                // loading the file.
                _links.XmlResolver = null;
                _links.Load(APP_PATH);

                XmlElement _newLink_Node = _links.CreateElement("link");

                XmlAttribute _link_id_att = _links.CreateAttribute("id");
                _link_id_att.Value = _linkId.ToString();
                XmlAttribute _link_href_att = _links.CreateAttribute("href");
                _link_href_att.Value = p_link.o_href;
                XmlAttribute _link_text_att = _links.CreateAttribute("text");
                _link_text_att.Value = p_link.o_text;
                XmlAttribute _link_img_att = _links.CreateAttribute("img");
                _link_img_att.Value = p_link.o_img;
                XmlAttribute _link_category_att = _links.CreateAttribute("category");
                _link_category_att.Value = p_link.o_category.ToString();
                XmlAttribute _link_rank_att = _links.CreateAttribute("rank");
                _link_rank_att.Value = p_link.o_rank.ToString();
                XmlAttribute _link_dateCreated_att = _links.CreateAttribute("dateCreated");
                _link_dateCreated_att.Value = p_link.o_dateCreated.ToString();
                XmlAttribute _link_dateSynced_att = _links.CreateAttribute("dateSynced");
                _link_dateSynced_att.Value = p_link.o_dateSynced.ToString();
                XmlAttribute _link_profile_att = _links.CreateAttribute("profile");
                _link_profile_att.Value = p_link.o_profile_id.ToString();
                XmlAttribute _link_order_att = _links.CreateAttribute("order");
                _link_order_att.Value = p_link.o_order.ToString();
                XmlAttribute _link_browser_att = _links.CreateAttribute("browser");
                _link_browser_att.Value = p_link.o_browser;
                XmlAttribute _link_archived_att = _links.CreateAttribute("archived");
                _link_archived_att.Value = p_link.o_archived;
                XmlAttribute _link_openPopup_att = _links.CreateAttribute("openPopup");
                _link_openPopup_att.Value = p_link.o_openPopup;

                _newLink_Node.SetAttributeNode(_link_id_att);
                _newLink_Node.SetAttributeNode(_link_href_att);
                _newLink_Node.SetAttributeNode(_link_text_att);
                _newLink_Node.SetAttributeNode(_link_img_att);
                _newLink_Node.SetAttributeNode(_link_category_att);
                _newLink_Node.SetAttributeNode(_link_rank_att);
                _newLink_Node.SetAttributeNode(_link_dateCreated_att);
                _newLink_Node.SetAttributeNode(_link_dateSynced_att);
                _newLink_Node.SetAttributeNode(_link_profile_att);
                _newLink_Node.SetAttributeNode(_link_order_att);
                _newLink_Node.SetAttributeNode(_link_browser_att);
                _newLink_Node.SetAttributeNode(_link_archived_att);
                _newLink_Node.SetAttributeNode(_link_openPopup_att);

                // The caller's object gets its id before the save, so if the save fails it still
                // holds the id even though the method returns 0.
                p_link.o_id = _linkId;

                // New links always go at the end of the root, so file order is insertion order
                // until a sort is applied.
                _links.DocumentElement.AppendChild(_newLink_Node);

                _links.Save(APP_PATH);

                RefillCache(_links);

                _res = _linkId;
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:AddNewLink", _ex.Message, "");
            }

            return _res;
        }

        /// <summary>
        /// Overwrites every stored attribute of the element whose id equals p_link.o_id, except id
        /// itself.
        /// </summary>
        public bool UpdateLink(c_Link p_link)
        {
            bool _res = true;
            try
            {
                XmlDocument _links = new XmlDocument();
                _links.XmlResolver = null;
                _links.Load(APP_PATH);

                XmlElement _link_Node = _links.SelectSingleNode("//LINKS/link[@id='" + p_link.o_id.ToString() + "']") as XmlElement;
                // An unknown id changes nothing, yet the file is still saved and the method
                // returns true; only an exception gives false.
                if (_link_Node != null)
                {
                    _link_Node.SetAttribute("href", p_link.o_href);
                    _link_Node.SetAttribute("text", p_link.o_text);
                    _link_Node.SetAttribute("img", p_link.o_img);
                    _link_Node.SetAttribute("category", p_link.o_category.ToString());
                    _link_Node.SetAttribute("rank", p_link.o_rank.ToString());
                    _link_Node.SetAttribute("dateCreated", p_link.o_dateCreated.ToString());
                    _link_Node.SetAttribute("dateSynced", p_link.o_dateSynced.ToString());
                    _link_Node.SetAttribute("profile", p_link.o_profile_id.ToString());
                    _link_Node.SetAttribute("order", p_link.o_order.ToString());
                    _link_Node.SetAttribute("browser", p_link.o_browser);
                    _link_Node.SetAttribute("archived", p_link.o_archived);
                    _link_Node.SetAttribute("openPopup", p_link.o_openPopup);
                }

                _links.Save(APP_PATH);

                RefillCache(_links);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLink", _ex.Message, "");
                _res = false;
            }

            return _res;
        }

        /// <summary>
        /// Opens a slot in the custom order at p_Old_Link's position and puts p_link there with its
        /// own o_order value.
        /// </summary>
        public bool UpdateLinkOrder(c_Link p_link, c_Link p_Old_Link)
        {
            bool _res = true;
            try
            {
                XmlDocument _links = new XmlDocument();
                _links.XmlResolver = null;
                _links.Load(APP_PATH);

                bool _isMoveDown = false;
                // The list holds only non-archived links of all profiles, sorted by ascending
                // order attribute; it is read in a separate load, while the edits go into _links.
                List<c_Link> _linksList = GetLinksList("CustomOrder", "0");

                for (int i = 0; i < _linksList.Count; i++)
                {
                    // Once the old link is met, it and every link after it are shifted down by
                    // one. Example: A,B,C,D at orders 1,2,3,4, old link C, p_link X with o_order
                    // 3: C becomes 4, D becomes 5, then X is set to 3. If the old link is not in
                    // the list, nothing is shifted.
                    if(p_Old_Link.o_id == _linksList[i].o_id)
                    {
                        _isMoveDown = true;
                    }

                    if(_isMoveDown)
                    {
                        XmlElement _link_Node = _links.SelectSingleNode("//LINKS/link[@id='" + _linksList[i].o_id.ToString() + "']") as XmlElement;
                        if (_link_Node != null)
                        {
                            string _oldOrderText = _link_Node.GetAttribute("order");
                            int _oldOrder = 0;
                            // A missing or non-numeric order counts as 0 and is written back as 1.
                            int.TryParse(_oldOrderText, out _oldOrder);
                            _oldOrder++;
                            _link_Node.SetAttribute("order", _oldOrder.ToString());
                        }
                    }
                }

                // An id of 0 makes this a shift-only call; if p_link was among the shifted links,
                // this assignment overwrites its shifted value.
                if (p_link.o_id != 0)
                {
                    XmlElement _link_Node = _links.SelectSingleNode("//LINKS/link[@id='" + p_link.o_id.ToString() + "']") as XmlElement;
                    if (_link_Node != null)
                    {
                        _link_Node.SetAttribute("order", p_link.o_order.ToString());
                    }
                }

                _links.Save(APP_PATH);
                RefillCache(_links);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLink", _ex.Message, "");
                _res = false;
            }

            return _res;
        }

        /// <summary>
        /// Renumbers non-archived links 1..n in their current custom order, closing gaps and ties.
        /// Example: orders 2,5,5,9 become 1,2,3,4. List.Sort is not stable, so the two links tied
        /// at 5 may come out in either order. Archived links keep their old values.
        /// </summary>
        public bool CleanupLinkOrder()
        {
            bool _res = true;
            try
            {
                XmlDocument _links = new XmlDocument();
                _links.XmlResolver = null;
                _links.Load(APP_PATH);

                List<c_Link> _linksList = GetLinksList("CustomOrder", "0");

                int _count = 1;
                foreach (c_Link _link in _linksList)
                {
                    XmlElement _link_Node = _links.SelectSingleNode("//LINKS/link[@id='" + _link.o_id.ToString() + "']") as XmlElement;
                    if (_link_Node != null)
                    {
                        _link_Node.SetAttribute("order", _count.ToString());
                    }
                    // The counter advances even when a node is not found, so a missing element
                    // leaves a gap in the numbering.
                    _count++;
                }

                _links.Save(APP_PATH);
                RefillCache(_links);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLink", _ex.Message, "");
                _res = false;
            }

            return _res;
        }

        public bool RemoveLink(int p_linkID)
        {
            bool _res = true;
            try
            {
                XmlDocument _links = new XmlDocument();
                _links.XmlResolver = null;
                _links.Load(APP_PATH);

                XmlElement _root_links_Node = _links.SelectSingleNode("//LINKS") as XmlElement;

                // If no link has this id, _link_Node is null and RemoveChild throws. The catch
                // logs it, so the file and NOE stay unchanged, and the method returns false.
                XmlNode _link_Node = _links.SelectSingleNode("//LINKS/link[@id='" + p_linkID.ToString() + "']");
                _root_links_Node.RemoveChild(_link_Node);

                // Only NOE drops; LID is left alone, so a removed link's id is never handed out
                // again. A missing NOE parses as 0 and becomes -1.
                int _noe = 0;
                string _noeText = _root_links_Node.GetAttribute("NOE");
                int.TryParse(_noeText, out _noe);
                _noe--;
                _root_links_Node.SetAttribute("NOE", _noe.ToString());

                _links.Save(APP_PATH);

                RefillCache(_links);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:RemoveLink", _ex.Message, "");
                _res = false;
            }

            return _res;
        }

        /// <summary>
        /// Stores p_link.o_rank as given; nothing is added here, so the caller must raise o_rank
        /// before calling for the stored rank to go up.
        /// </summary>
        public bool LinkRankPlusOne(c_Link p_link)
        {
            bool _res = true;
            try
            {
                XmlDocument _links = new XmlDocument();
                _links.XmlResolver = null;
                _links.Load(APP_PATH);

                XmlElement _link_Node = _links.SelectSingleNode("//LINKS/link[@id='" + p_link.o_id.ToString() + "']") as XmlElement;
                if (_link_Node != null)
                {
                    _link_Node.SetAttribute("rank", p_link.o_rank.ToString());
                }

                _links.Save(APP_PATH);

                RefillCache(_links);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:LinkRankPlusOne", _ex.Message, "");
                _res = false;
            }

            return _res;
        }

        /// <summary>
        /// Moves every link of that category, archived ones included, to category 0; failures are
        /// only logged, since nothing is returned.
        /// </summary>
        public void RemoveLinks_CategoryAsignment(int _cat_AsignmentID)
        {
            try
            {
                XmlDocument _links = new XmlDocument();
                _links.XmlResolver = null;
                _links.Load(APP_PATH);

                XmlNodeList _nodes = _links.SelectNodes("//LINKS/link[@category='" + _cat_AsignmentID.ToString() + "']");
                foreach (XmlNode _node in _nodes)
                {
                    XmlElement _link_Node = (XmlElement)_node;
                    _link_Node.SetAttribute("category", "0");
                }

                _links.Save(APP_PATH);

                RefillCache(_links);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLink", _ex.Message, "");
            }
        }

        /// <summary>
        /// Sets the profile attribute of every link, archived ones included, in the given category.
        /// </summary>
        public void UpdateLinksProfile(int p_categoryID, int p_profileID)
        {
            try
            {
                XmlDocument _links = Get_LinksDocument();

                XmlNodeList _nodes = _links.SelectNodes("//LINKS/link[@category='" + p_categoryID.ToString() + "']");
                foreach (XmlElement _node in _nodes)
                {
                    c_Link _link = new c_Link();

                    // int.Parse throws on a missing or non-numeric id, which ends the loop before
                    // the save below, so none of the profile changes are written.
                    _link.o_id = int.Parse(_node.GetAttribute("id"));
                    _link.o_href = _node.GetAttribute("href");
                    _link.o_text = _node.GetAttribute("text");
                    _link.o_img = _node.GetAttribute("img");

                    int _category = 0;
                    int.TryParse(_node.GetAttribute("category"), out _category);
                    _link.o_category = _category;

                    int _rank = 0;
                    int.TryParse(_node.GetAttribute("rank"), out _rank);
                    _link.o_rank = _rank;
                    
                    DateTime _dateCreated = new DateTime();
                    DateTime.TryParse(_node.GetAttribute("dateCreated"), out _dateCreated);
                    _link.o_dateCreated = _dateCreated;

                    DateTime _dateSynced = new DateTime();
                    DateTime.TryParse(_node.GetAttribute("dateSynced"), out _dateSynced);
                    _link.o_dateSynced = _dateSynced;

                    _link.o_profile_id = p_profileID;
                    
                    if(_link.o_category == p_categoryID)
                    {
                        XmlElement _link_Node = (XmlElement)_links.SelectSingleNode("//LINKS/link[@id='" + _link.o_id.ToString() + "']");
                        _link_Node.SetAttribute("profile", p_profileID.ToString());
                    }

                    _link.o_browser = _node.GetAttribute("browser");
                    _link.o_archived = _node.GetAttribute("archived");
                }

                _links.Save(APP_PATH);
                RefillCache(_links);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:UpdateLinksProfile", _ex.Message, "");
            }
        }

        /// <summary>
        /// Example: LID="41", NOE="38" gives id 42 and writes LID 42 and NOE 39. A missing LID
        /// parses as 0, so the first id is 1. If the file cannot be read, the root lookup yields
        /// null, the catch logs the error and 0 is returned.
        /// </summary>
        private int GetNextID()
        {
            int _res = 0;
            try
            {
                XmlDocument _links = Get_LinksDocument();

                XmlElement _root_links_Node = _links.SelectSingleNode("//LINKS") as XmlElement;

                int _lid = 0;
                string _lidText = _root_links_Node.GetAttribute("LID");
                int.TryParse(_lidText, out _lid);
                _lid++;
                _res = _lid;
                _root_links_Node.SetAttribute("LID", _lid.ToString());

                int _noe = 0;
                string _noeText = _root_links_Node.GetAttribute("NOE");
                int.TryParse(_noeText, out _noe);
                _noe++;
                _root_links_Node.SetAttribute("NOE", _noe.ToString());

                _links.Save(APP_PATH);

                RefillCache(_links);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetNextID", _ex.Message, "");
            }

            return _res;
        }

        /// <summary>
        /// Returns null to mean "skip this element". With p_profile "-1", archived links are
        /// returned and non-archived ones pass only if their profile attribute is literally "-1".
        /// With "0", every non-archived link passes. Any other value keeps non-archived links whose
        /// profile attribute equals it as a string, so "07" does not match "7".
        /// </summary>
        private c_Link Get_Data(XmlElement p_elem, string p_profile = "0")
        {
            c_Link _link = new c_Link();
            try
            {
                // The archived branch fills every field except o_openPopup, which keeps the value
                // c_Link's constructor gives it.
                if(p_profile == "-1" && p_elem.GetAttribute("archived") == "1")
                {
                    c_Link _link2 = new c_Link();

                    _link2.o_id = int.Parse(p_elem.GetAttribute("id"));
                    _link2.o_href = p_elem.GetAttribute("href");
                    _link2.o_text = p_elem.GetAttribute("text");
                    _link2.o_img = p_elem.GetAttribute("img");

                    int _category = 0;
                    int.TryParse(p_elem.GetAttribute("category"), out _category);
                    _link2.o_category = _category;

                    int _rank = 0;
                    int.TryParse(p_elem.GetAttribute("rank"), out _rank);
                    _link2.o_rank = _rank;
                    
                    DateTime _dateCreated = new DateTime();
                    DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out _dateCreated);
                    _link2.o_dateCreated = _dateCreated;

                    DateTime _dateSynced = new DateTime();
                    DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out _dateSynced);
                    _link2.o_dateSynced = _dateSynced;

                    int _profile = 0;
                    int.TryParse(p_elem.GetAttribute("profile"), out _profile);
                    _link2.o_profile_id = _profile;
                    
                    int _order = 0;
                    int.TryParse(p_elem.GetAttribute("order"), out _order);
                    _link2.o_order = _order;

                    _link2.o_browser = p_elem.GetAttribute("browser");
                    _link2.o_archived = p_elem.GetAttribute("archived");

                    return _link2;
                }

                if (p_elem.GetAttribute("archived") == "1")
                    return null;

                if (p_profile != "0" && p_elem.GetAttribute("profile") != p_profile)
                    return null;

                // A missing or non-numeric id throws here and the catch turns the result into
                // null, so that element is left out of any list.
                _link.o_id = int.Parse(p_elem.GetAttribute("id"));
                _link.o_href = p_elem.GetAttribute("href");
                _link.o_text = p_elem.GetAttribute("text");
                _link.o_img = p_elem.GetAttribute("img");

                int _category2 = 0;
                int.TryParse(p_elem.GetAttribute("category"), out _category2);
                _link.o_category = _category2;

                int _rank2 = 0;
                int.TryParse(p_elem.GetAttribute("rank"), out _rank2);
                _link.o_rank = _rank2;
                
                DateTime _dateCreated2 = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out _dateCreated2);
                _link.o_dateCreated = _dateCreated2;

                DateTime _dateSynced2 = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out _dateSynced2);
                _link.o_dateSynced = _dateSynced2;

                int _profile2 = 0;
                int.TryParse(p_elem.GetAttribute("profile"), out _profile2);
                _link.o_profile_id = _profile2;

                int _order2 = 0;
                int.TryParse(p_elem.GetAttribute("order"), out _order2);
                _link.o_order = _order2;

                _link.o_browser = p_elem.GetAttribute("browser");
                _link.o_archived = p_elem.GetAttribute("archived");
                _link.o_openPopup = p_elem.GetAttribute("openPopup");
            }
            catch (Exception _ex)
            {
                _link = null;
            }


            return _link;
        }

        /// <summary>
        /// Same mapping as Get_Data without any filter; it returns null only when the id cannot be
        /// parsed.
        /// </summary>
        private c_Link Get_Data_SingleObj(XmlElement p_elem)
        {
            c_Link _link = new c_Link();
            try
            {
                _link.o_id = int.Parse(p_elem.GetAttribute("id"));
                _link.o_href = p_elem.GetAttribute("href");
                _link.o_text = p_elem.GetAttribute("text");
                _link.o_img = p_elem.GetAttribute("img");

                int _category = 0;
                int.TryParse(p_elem.GetAttribute("category"), out _category);
                _link.o_category = _category;

                int _rank = 0;
                int.TryParse(p_elem.GetAttribute("rank"), out _rank);
                _link.o_rank = _rank;
                
                DateTime _dateCreated = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out _dateCreated);
                _link.o_dateCreated = _dateCreated;

                DateTime _dateSynced = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out _dateSynced);
                _link.o_dateSynced = _dateSynced;

                int _profile = 0;
                int.TryParse(p_elem.GetAttribute("profile"), out _profile);
                _link.o_profile_id = _profile;

                int _order = 0;
                int.TryParse(p_elem.GetAttribute("order"), out _order);
                _link.o_order = _order;
                
                _link.o_browser = p_elem.GetAttribute("browser");
                _link.o_archived = p_elem.GetAttribute("archived");
                _link.o_openPopup = p_elem.GetAttribute("openPopup");
            }
            catch (Exception _ex)
            {
                _link = null;
            }

            return _link;

        }

        /// <summary>
        /// An unrecognised p_order leaves the list in file order.
        /// </summary>
        private void Sort_List(ref List<c_Link> p_linksList, string p_order)
        {
            switch (p_order)
            {
                case "OldToNew":
                    p_linksList.Sort(CompareLinks_OldToNew);
                    break;

                case "NewToOld":
                    p_linksList.Sort(CompareLinks_NewToOld);
                    break;

                case "TopVisited":
                    p_linksList.Sort(CompareLinks_TopVisited);
                    break;

                case "CustomOrder":
                    p_linksList.Sort(CompareLinks_CustomOrder);
                    break;
            }
        }

        /// <summary>
        /// Non-archived links filtered by profile through Get_Data; the defaults give every
        /// non-archived link, newest id first.
        /// </summary>
        public List<c_Link> GetLinksList(string p_order = "NewToOld", string p_profile = "0")
        {
            List<c_Link> _linksList = new List<c_Link>();

            try
            {
                XmlDocument _linksDoc = Get_LinksDocument();

                XmlNodeList _nodeList = _linksDoc.SelectNodes("/LINKS/link");
                foreach (XmlElement _node in _nodeList)
                {
                    c_Link _link = Get_Data(_node, p_profile);
                    if (_link != null)
                    {
                        _linksList.Add(_link);
                    }
                }

                Sort_List(ref _linksList, p_order);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinksList", _ex.Message, "");
            }

            return _linksList;
        }

        /// <summary>
        /// Includes archived links and ignores profile, since Get_Data_SingleObj applies no filter.
        /// </summary>
        public List<c_Link> Get_AllLinksList(string p_order = "NewToOld")
        {
            List<c_Link> _linksList = new List<c_Link>();
            try
            {
                XmlDocument _linksDoc = Get_LinksDocument();

                XmlNodeList _nodeList = _linksDoc.SelectNodes("/LINKS/link");
                foreach (XmlElement _node in _nodeList)
                {
                    c_Link _link = Get_Data_SingleObj(_node);
                    if (_link != null)
                    {
                        _linksList.Add(_link);
                    }
                }

                Sort_List(ref _linksList, p_order);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinksList", _ex.Message, "");
            }

            return _linksList;
        }

        /// <summary>
        /// The XPath compares the category attribute as text with the id's decimal form, and
        /// Get_Data's default profile "0" keeps every non-archived link of all profiles.
        /// </summary>
        public List<c_Link> GetLinksListByCategory(int p_categoryID, string p_order = "NewToOld")
        {
            List<c_Link> _linksList = new List<c_Link>();

            try
            {
                XmlDocument _linksDoc = Get_LinksDocument();

                XmlNodeList _nodeList = _linksDoc.SelectNodes("/LINKS/link[@category='" + p_categoryID + "']");
                foreach (XmlElement _node in _nodeList)
                {
                    c_Link _link = Get_Data(_node);
                    if (_link != null)
                    {
                        _linksList.Add(_link);
                    }
                }

                Sort_List(ref _linksList, p_order);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinksListByCategory", _ex.Message, "");
            }

            return _linksList;
        }

        public List<c_Link> GetLinksListBySearchString(string p_searchString, string p_order = "NewToOld")
        {
            List<c_Link> _linksList = new List<c_Link>();

            try
            {
                XmlDocument _linksDoc = Get_LinksDocument();

                XmlNodeList _nodeList = _linksDoc.SelectNodes("/LINKS/link");
                foreach (XmlElement _node in _nodeList)
                {
                    string _text = _node.GetAttribute("text");
                    string _href = _node.GetAttribute("href");
                    // Only the attribute text is lower-cased, so a search string with an
                    // upper-case A–Z letter never matches; an empty string matches every link, and
                    // null throws into the catch, giving an empty list.
                    if (_text.ToLower().Contains(p_searchString) || _href.ToLower().Contains(p_searchString))
                    {
                        c_Link _link = Get_Data(_node);
                        if (_link != null)
                        {
                            _linksList.Add(_link);
                        }
                    }
                }

                Sort_List(ref _linksList, p_order);
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinksListBySearchString", _ex.Message, "");
            }

            return _linksList;
        }

        /// <summary>
        /// When no element has that id, the result is a fresh object from c_Link's default
        /// constructor, not null, so callers must check its fields to tell "not found".
        /// </summary>
        public c_Link GetLinkByID(int p_linkID)
        {
            c_Link _link = new c_Link();

            try
            {
                XmlDocument _linksDoc = Get_LinksDocument();

                XmlElement _node = _linksDoc.SelectSingleNode("//LINKS/link[@id='" + p_linkID.ToString() + "']") as XmlElement;
                if (_node != null)
                {
                    c_Link _foundLink = Get_Data_SingleObj(_node);
                    if (_foundLink != null)
                    {
                        _link = _foundLink;
                    }
                }
            }
            catch (Exception _ex)
            {
                ErrorWriter.WriteError("Link_Manager:GetLinkListByID", _ex.Message, "");
            }

            return _link;
        }

        private void RefillCache(XmlDocument p_doc)
        {
        }

        /// <summary>
        /// On a failed load it retries once with a fresh document. If that also fails it returns an
        /// empty document with no root, so callers' XPath queries find nothing. The logged message
        /// is the first failure even when the retry succeeds.
        /// </summary>
        private XmlDocument Get_LinksDocument()
        {
            XmlDocument _links = new XmlDocument();
            try
            {
                _links = new XmlDocument();
                _links.XmlResolver = null;
                _links.Load(APP_PATH);

                RefillCache(_links);
            }
            catch (Exception _ex)
            {
                try
                {
                    _links = new XmlDocument();
                    _links.XmlResolver = null;
                    _links.Load(APP_PATH);

                    
                }
                catch (Exception _ex2)
                {
                }
                ErrorWriter.WriteError("Link_Manager:Get_LinksDocument", _ex.Message, "");
            }

            return _links;
        }

        /// <summary>
        /// Ascending order attribute, so order 1 comes first.
        /// </summary>
        private static int CompareLinks_CustomOrder(c_Link x, c_Link y)
        {
            //if return -1 -> do not change/place
            //if return +1 -> change/place
            return x.o_order.CompareTo(y.o_order);
        }

        /// <summary>
        /// Descending rank. Example: ranks 3,10,7 sort to 10,7,3.
        /// </summary>
        private static int CompareLinks_TopVisited(c_Link x, c_Link y)
        {
            //if return -1 -> do not change/place
            //if return +1 -> change/place
            return y.o_rank.CompareTo(x.o_rank);
        }

        /// <summary>
        /// Ids come from the rising LID counter, so ascending id is creation order.
        /// </summary>
        private static int CompareLinks_OldToNew(c_Link x, c_Link y)
        {
            //if return -1 -> do not change/place
            //if return +1 -> change/place
            return x.o_id.CompareTo(y.o_id);
        }

        /// <summary>
        /// Descending id, so the most recently added link comes first.
        /// </summary>
        private static int CompareLinks_NewToOld(c_Link x, c_Link y)
        {
            //if return -1 -> do not change/place
            //if return +1 -> change/place
            return y.o_id.CompareTo(x.o_id);
        }
    }
}
