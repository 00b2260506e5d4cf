/*
 * Turns a bookmarks HTML export, built from DL, H3 and A tags, into categories and links in the
 * data layer. Import_Bookmarks cuts the file down to its tag lines and joins them into one XML
 * string. It loads that string, adds the links directly under the root DL with category 0, and
 * hands the tree to Parse_Category_And_Links, which creates a category per H3 and adds the links
 * in the DL that follows it. Both methods share the two manager fields, and the recursion marks
 * handled nodes with STATUS="DONE" so none is added twice.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using NS_PelroVel;
using PelroVel_DAL;

namespace PelroVel_Maintenance
{
    public class BookmarkImportManagement
    {
        /// <summary>
        /// Both managers are shared by the two methods below for every row they add.
        /// </summary>
        Link_Manager o_linkManager = new Link_Manager();
        Category_Manager o_catsManager = new Category_Manager();


        public BookmarkImportManagement()
        {
        }



        /// <summary>
        /// Returns false if any exception escapes: a missing file, an empty file (ReadLine returns
        /// null, so Contains throws), text that does not load as XML, or a document element not
        /// named DL.
        /// </summary>
        public bool Import_Bookmarks(String p_file_path)
        {
            bool b_Result = false;
            try
            {
                // Setup xml file valid
                String _xml_DB = @"<?xml version=""1.0"" encoding=""utf-8""?>";


                #region Parse Bookmarks file into .xml
                // Lines before the first one containing <DL> are dropped; from then on only lines
                // holding one of the six tag markers below are kept, and any other line is
                // discarded.
                bool b_StartAdding = false;
                using (TextReader tr = new StreamReader(p_file_path))
                {
                    String _line;
                    do
                    {
                        _line = tr.ReadLine();


                        // Add line
                        if (b_StartAdding == false)
                        {
                            if (_line.Contains("<DL>"))
                            {
                                b_StartAdding = true;
                            }
                        }
                        if (b_StartAdding == true)
                        {
                            if (_line.Contains("<DL>") || _line.Contains("<H3>") || _line.Contains("<A ") || _line.Contains("</DL>") || _line.Contains("</H3>") || _line.Contains("</A>"))
                            {
                                // Clean Invalid Chars
                                _line = _line.Replace("<p>", "");
                                // Strips tags that have no closing form in the export so the
                                // joined text loads as XML; a bare & becomes &amp;, so "a & b"
                                // loads back as "a & b", while the entities and character
                                // references the export already writes stay as they are.
                                _line = _line.Replace("<DT>", "");
                                _line = _line.Replace("<HR>", "");
                                _line = System.Text.RegularExpressions.Regex.Replace(_line, "&(?!(amp|lt|gt|quot|apos|#[0-9]+|#x[0-9A-Fa-f]+);)", "&amp;");
                                // An attribute name without a value cannot load as XML. Example:
                                // <H3 FOLDED ADD_DATE="1"> becomes <H3 ADD_DATE="1">.
                                _line = _line.Replace(" FOLDED ", " ");

                                // Lines are joined with no separator, so text split across two
                                // source lines is joined without a space.
                                _xml_DB += _line;
                            }
                        }
                    } while (tr.Peek() != -1);
                }
                #endregion


                #region Parse Catergories & Links
                // Setup XML Document Top Tier
                XmlDocument o_XMLDoc = new XmlDocument();
                // A null XmlResolver stops the loader from fetching any external DTD or entity
                // that the text refers to.
                o_XMLDoc.XmlResolver = null;
                o_XMLDoc.LoadXml(_xml_DB);
                // A null result here makes the loop below throw, so Import_Bookmarks returns
                // false.
                XmlNode o_rootNode = o_XMLDoc.SelectSingleNode("/DL");


                #region Top-Tier Links
                // Only A nodes directly under the root are read here; a failing insert skips just
                // that link. H3 and nested DL nodes are left to Parse_Category_And_Links.
                foreach (XmlNode o_node in o_rootNode.ChildNodes)
                {
                    try
                    {
                        if (o_node.Name == "A")
                        {
                            String _href = "";
                            if (o_node.Attributes["HREF"] != null)
                                _href = o_node.Attributes["HREF"].Value;

                            String _title = "";
                            if (o_node.InnerText != null)
                                _title = o_node.InnerText;

                            String _add_date = "";
                            if (o_node.Attributes["ADD_DATE"] != null)
                                _add_date = o_node.Attributes["ADD_DATE"].Value;


                            // Insert The Link
                            c_Link o_link = new c_Link();
                            o_link.o_img = Model_Global.DEF_IMAGE_NAME;
                            // Category 0 is the id that MainWindow lists as uncategorized links.
                            o_link.o_category = 0;
                            o_link.o_href = _href;
                            o_link.o_text = _title;
                            o_link.o_dateCreated = DateTime.Now;
                            o_linkManager.AddNewLink(o_link);
                        }
                    }
                    catch (Exception)
                    {
                        // do nothing, its not fatal, just doesnt need imported
                    }
                }
                #endregion


                // Called once with the root; nested folders are reached through its own recursion.
                Parse_Category_And_Links(o_XMLDoc, o_rootNode);


                b_Result = true;
                #endregion
            }
            catch (Exception)
            {
                b_Result = false;
            }


            return b_Result;
        }


        /// <summary>
        /// Walks the children of p_node in order. Each H3 not yet marked DONE creates a category,
        /// whose returned id becomes o_curr_catID, and the next DL child has its A nodes added
        /// under that id. A DL met without a fresh H3 before it is skipped, because _read_links is
        /// cleared after each DL.
        /// </summary>
        private void Parse_Category_And_Links(XmlDocument xd, XmlNode p_node)
        {
            #region New Category Control Vars
            int o_curr_catID = 0;
            bool _read_links = false;
            #endregion


            foreach (XmlNode o_node in p_node.ChildNodes)
            {
                #region If Category
                // Get status
                String _status = "";
                if (o_node.Attributes["STATUS"] != null)
                    _status = o_node.Attributes["STATUS"].Value;

                if (o_node.Name == "H3" && _status != "DONE")
                {
                    #region Create Category
                    c_Category o_category = new c_Category();
                    o_category.o_img = Model_Global.DEF_IMAGE_NAME;
                    o_category.o_name = o_node.InnerText;
                    o_category.o_dateCreated = DateTime.Now;
                    o_curr_catID = o_catsManager.AddNewCategory(o_category);
                    _read_links = true;


                    // Update node status
                    XmlAttribute _xmlAttribute_Node_Status = xd.CreateAttribute("STATUS");
                    _xmlAttribute_Node_Status.Value = "DONE";
                    // The mark lets a later pass over the same children skip this H3 instead of
                    // creating it again.
                    o_node.Attributes.Append(_xmlAttribute_Node_Status);
                    #endregion
                }
                #endregion



                #region If Links in the Catergory
                if (_read_links == true && o_node.Name == "DL")
                {
                    foreach (XmlNode o_cat_node in o_node.ChildNodes)
                    {
                        // Get status
                        String _cat_node_status = "";
                        if (o_cat_node.Attributes["STATUS"] != null)
                            _cat_node_status = o_cat_node.Attributes["STATUS"].Value;

                        if (o_cat_node.Name == "A" && _cat_node_status != "DONE")
                        {
                            String _href = "";
                            if (o_cat_node.Attributes["HREF"] != null)
                                _href = o_cat_node.Attributes["HREF"].Value;

                            String _title = "";
                            if (o_node.InnerText != null)
                                _title = o_cat_node.InnerText;

                            String _add_date = "";
                            if (o_cat_node.Attributes["ADD_DATE"] != null)
                                _add_date = o_cat_node.Attributes["ADD_DATE"].Value;


                            // Insert The Link
                            c_Link o_link = new c_Link();
                            o_link.o_img = Model_Global.DEF_IMAGE_NAME;
                            o_link.o_category = o_curr_catID;
                            o_link.o_href = _href;
                            o_link.o_text = _title;
                            o_link.o_dateCreated = DateTime.Now;
                            o_linkManager.AddNewLink(o_link);


                            // Update node status
                            XmlAttribute _xmlAttribute_CAT_NODE_Status = xd.CreateAttribute("STATUS");
                            _xmlAttribute_CAT_NODE_Status.Value = "DONE";
                            o_cat_node.Attributes.Append(_xmlAttribute_CAT_NODE_Status);
                        }


                        // Example: DL1 holds A1, H3 Sub, DL2 (with A2), A3. Reaching Sub recurses
                        // on DL1, which creates Sub and adds A2 to it. Back here, A3 is added
                        // under the outer category. A second H3 in DL1 would recurse again but
                        // create nothing, since its H3s are already marked DONE and _read_links
                        // stays false.
                        if (o_cat_node.Name == "H3")
                        {
                            // Recursive, end links found and start of next category
                            Parse_Category_And_Links(xd, o_node);
                        }
                    }

                    _read_links = false;
                }
                #endregion
            }
        }
    }
}
