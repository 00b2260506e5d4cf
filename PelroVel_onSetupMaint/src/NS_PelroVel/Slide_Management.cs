/*
 * Stores slide records as slide elements under a SLIDES root in an XML file in the user's Personal
 * folder. It supports adding, full or position-only updates, removal, rank increments, page
 * shifting, and filtered, sorted listing. Each public operation loads the file itself and each
 * write saves it straight away, so the file is the only state shared between calls and between
 * instances. New ids come from GetNextID, which raises the root's LID and NOE counters and saves
 * before AddNewSlide appends its element. Lists are built by mapping each element with Get_Data
 * and then ordered by Sort_List with one of three comparers, and failures are logged through
 * ErrorWriter and become default results.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data.SqlClient;
using NS_PelroVel;

namespace NS_PelroVel
{
    public class Slide_Management
    {
        #region Member Variable
        /// <summary>
        /// Full path of the XML file, set once in the constructor and used by every load and save
        /// below.
        /// </summary>
        private string APP_PATH = "";
        #endregion

        #region Construct

        public Slide_Management()
        {
            // Personal is the user's documents folder, and the path uses Windows backslashes. A
            // missing folder or file makes Load throw in the calling methods, which log the error.
            APP_PATH = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\data\SLIDES.xml";            
        }

        #endregion

        #region Create_Functions

        /// <summary>
        /// Returns the new id and writes it into p_slide.o_id, or returns 0 if a step throws.
        /// GetNextID has already saved the raised LID and NOE, so a failure later in this method
        /// still uses up that id.
        /// </summary>
        public int AddNewSlide(c_Slide p_slide)
        {
            int ret = 0;
            try
            {
                int newSlideID = GetNextID();

                XmlDocument newXmlslideDoc = new XmlDocument();
                // A null resolver keeps Load from fetching external DTDs or entities; every load
                // in this class sets it.
                newXmlslideDoc.XmlResolver = null;
                newXmlslideDoc.Load(this.APP_PATH);

                //Slide element
                XmlElement newelement = newXmlslideDoc.CreateElement("slide");

                //id
                XmlAttribute newIDAttribute = newXmlslideDoc.CreateAttribute("id");
                newIDAttribute.Value = newSlideID.ToString();

                //href
                XmlAttribute newHREFAttribute = newXmlslideDoc.CreateAttribute("href");
                newHREFAttribute.Value = p_slide.o_href;

                //text
                XmlAttribute newTEXTAttribute = newXmlslideDoc.CreateAttribute("text");
                newTEXTAttribute.Value = p_slide.o_text;

                //img
                XmlAttribute newIMGAttribute = newXmlslideDoc.CreateAttribute("img");
                newIMGAttribute.Value = p_slide.o_img;

                //page
                XmlAttribute newPAGEAttribute = newXmlslideDoc.CreateAttribute("page");
                // page and rank are ints, and X and Y are doubles, all written with ToString in
                // the current culture. Get_Data reads them back with TryParse, so a value that
                // fails to parse comes back as 0.
                newPAGEAttribute.Value = p_slide.o_page.ToString();

                //rank
                XmlAttribute newRANKAttribute = newXmlslideDoc.CreateAttribute("rank");
                newRANKAttribute.Value = p_slide.o_rank.ToString();

                //dateCreated
                XmlAttribute newDateCreatedAttribute = newXmlslideDoc.CreateAttribute("dateCreated");
                newDateCreatedAttribute.Value = p_slide.o_dateCreated.ToString();

                //dateSynced
                XmlAttribute newDateSyncedAttribute = newXmlslideDoc.CreateAttribute("dateSynced");
                newDateSyncedAttribute.Value = p_slide.o_dateSynced.ToString();

                //X
                XmlAttribute newX_Attribute = newXmlslideDoc.CreateAttribute("X");
                // A double written under a culture with a comma decimal separator parses back
                // correctly only under a culture that uses the same separator.
                newX_Attribute.Value = p_slide.o_X.ToString();

                //Y
                XmlAttribute newY_Attribute = newXmlslideDoc.CreateAttribute("Y");
                newY_Attribute.Value = p_slide.o_Y.ToString();

                newelement.SetAttributeNode(newIDAttribute);
                newelement.SetAttributeNode(newHREFAttribute);
                newelement.SetAttributeNode(newTEXTAttribute);
                newelement.SetAttributeNode(newIMGAttribute);
                newelement.SetAttributeNode(newPAGEAttribute);
                newelement.SetAttributeNode(newRANKAttribute);
                newelement.SetAttributeNode(newDateCreatedAttribute);
                newelement.SetAttributeNode(newDateSyncedAttribute);
                newelement.SetAttributeNode(newX_Attribute);
                newelement.SetAttributeNode(newY_Attribute);
                // Appended as the last child of the root, so file order is creation order. That is
                // the order the list methods keep when p_order is not one of the known names.
                newXmlslideDoc.DocumentElement.AppendChild(newelement);
                newXmlslideDoc.Save(APP_PATH);

                RefillCache(newXmlslideDoc);

                // This is set only after the save, so if anything throws, the caller's object
                // keeps its previous id.
                p_slide.o_id = newSlideID;
                ret = newSlideID;
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Slide_Management:AddNewSlide", e.Message, "");
            }
            return ret;
        }

        #endregion Create_Functions

        #region Update Funcitions

        /// <summary>
        /// Returns true even when nothing matches the id, and false when the save throws. An
        /// unknown id still rewrites the file unchanged.
        /// </summary>
        public bool UpdateSlide(c_Slide p_slide)
        {
            bool ret = true;
            try
            {
                XmlDocument xmlslideDoc = new XmlDocument();
                xmlslideDoc.XmlResolver = null;
                xmlslideDoc.Load(this.APP_PATH);

                // The id is joined into the XPath as digits, so id 12 gives slide[@id='12']. Only
                // the first matching slide is changed.
                XmlElement element = xmlslideDoc.SelectSingleNode("//SLIDES/slide[@id='" + p_slide.o_id + "']") as XmlElement;
                if (element != null)
                {
                    // Every stored field except id is overwritten from p_slide, including rank. So
                    // an object read before a SlideRankPlusOne call undoes that increment when
                    // passed here.
                    element.SetAttribute("href", p_slide.o_href);
                    element.SetAttribute("text", p_slide.o_text);
                    element.SetAttribute("img", p_slide.o_img);
                    element.SetAttribute("page", p_slide.o_page.ToString());
                    element.SetAttribute("rank", p_slide.o_rank.ToString());
                    element.SetAttribute("dateCreated", p_slide.o_dateCreated.ToString());
                    element.SetAttribute("dateSynced", p_slide.o_dateSynced.ToString());
                    element.SetAttribute("X", p_slide.o_X.ToString());
                    element.SetAttribute("Y", p_slide.o_Y.ToString());
                }

                xmlslideDoc.Save(this.APP_PATH);

                RefillCache(xmlslideDoc);
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Slide_Management:UpdateSlide", e.Message, "");
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Writes only X and Y and leaves rank, page and the other fields as stored. Like
        /// UpdateSlide, it saves even for an unknown id and returns false only when something
        /// throws. Its errors are logged under the UpdateSlide tag.
        /// </summary>
        public bool UpdateSlidePosition(c_Slide p_slide)
        {
            bool ret = true;
            try
            {
                XmlDocument xmlslideDoc = new XmlDocument();
                xmlslideDoc.XmlResolver = null;
                xmlslideDoc.Load(this.APP_PATH);

                XmlElement element = xmlslideDoc.SelectSingleNode("//SLIDES/slide[@id='" + p_slide.o_id + "']") as XmlElement;
                if (element != null)
                {
                    element.SetAttribute("X", p_slide.o_X.ToString());
                    element.SetAttribute("Y", p_slide.o_Y.ToString());

                }

                xmlslideDoc.Save(this.APP_PATH);

                RefillCache(xmlslideDoc);
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Slide_Management:UpdateSlide", e.Message, "");
                ret = false;
            }
            return ret;
        }
        #endregion Update Funcitions

        #region Delete_Functions

        /// <summary>
        /// If no slide has this id, RemoveChild gets null and throws, the catch logs it, and
        /// nothing is saved, so NOE stays the same. The method returns false.
        /// </summary>
        public bool RemoveSlide(int p_slideID)
        {
            bool ret = true;
            try
            {
                XmlDocument xmlslideDoc = new XmlDocument();
                xmlslideDoc.XmlResolver = null;
                xmlslideDoc.Load(this.APP_PATH);

                XmlElement root = xmlslideDoc.SelectSingleNode("//SLIDES") as XmlElement;
                XmlNode node = xmlslideDoc.SelectSingleNode("//SLIDES/slide[@id='" + p_slideID + "']");
                root.RemoveChild(node);
                // NOE goes down by one while LID stays, so a removed slide's id is not handed out
                // again. A missing NOE parses as 0 and is saved as -1.
                int numberEntries = 0;
                string neAttVal = root.GetAttribute("NOE");
                int.TryParse(neAttVal, out numberEntries);
                numberEntries--;
                root.SetAttribute("NOE", numberEntries.ToString());
                xmlslideDoc.Save(this.APP_PATH);

                RefillCache(xmlslideDoc);
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Slide_Management:RemoveSlide", e.Message, "");
                ret = false;
            }
            return ret;
        }

        #endregion Delete_Functions

        #region Other_Functions

        /// <summary>
        /// The new rank is the file's rank plus one, so a caller that keeps a stale object loses no
        /// visits. For example, if o_rank is 4 but the file holds 7, the file is set to 8.
        /// </summary>
        public bool SlideRankPlusOne(c_Slide p_slide)
        {
            // ret is never set to false, so this returns true even when the load or save throws.
            // An unknown id saves the file unchanged.
            bool ret = true;
            try
            {
                XmlDocument xmlslideDoc = new XmlDocument();
                xmlslideDoc.XmlResolver = null;
                xmlslideDoc.Load(this.APP_PATH);

                XmlElement element = xmlslideDoc.SelectSingleNode("//SLIDES/slide[@id='" + p_slide.o_id + "']") as XmlElement;
                if (element != null)
                {
                    int rankVal = 0;
                    // A missing or non-numeric rank counts as 0, so it becomes 1.
                    int.TryParse(element.GetAttribute("rank"), out rankVal);
                    rankVal += 1;
                    element.SetAttribute("rank", rankVal.ToString());
                }

                xmlslideDoc.Save(this.APP_PATH);

                RefillCache(xmlslideDoc);
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Slide_Management:LinkRankPlusOne", e.Message, "");
            }
            return ret;
        }

        /// <summary>
        /// Adds one to LID and to NOE on the root, saves right away and returns the new LID. For
        /// example, LID 11 and NOE 9 become 12 and 10, and 12 is returned. If the file cannot be
        /// loaded, root is null, the catch runs, and 0 is returned.
        /// </summary>
        private int GetNextID()
        {
            int ret = 0;
            try
            {
                XmlDocument xmlslideDoc = Get_SlidesDocument();
                XmlElement root = xmlslideDoc.SelectSingleNode("//SLIDES") as XmlElement;
                int lastID = 0;
                string ls = root.GetAttribute("LID");
                int.TryParse(ls, out lastID);
                lastID += 1;
                ret = lastID;
                root.SetAttribute("LID", lastID.ToString());

                int numberEntries = 0;
                string neAttVal = root.GetAttribute("NOE");
                int.TryParse(neAttVal, out numberEntries);
                numberEntries += 1;
                root.SetAttribute("NOE", numberEntries.ToString());
                xmlslideDoc.Save(APP_PATH);
                RefillCache(xmlslideDoc);
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Slide_Manager:GetNextID", e.Message, "");
            }
            return ret;
        }

        /// <summary>
        /// Adds one to the page of every slide whose page is non-zero, so pages 1, 3 and 0 become
        /// 2, 4 and 0. A missing or non-numeric page stays as it is. The method returns true even
        /// when the load or save throws.
        /// </summary>
        public bool ShiftSlidesPageToNextPage()
        {
            bool ret = true;
            try
            {
                XmlDocument xmlslideDoc = new XmlDocument();
                xmlslideDoc.XmlResolver = null;
                xmlslideDoc.Load(this.APP_PATH);
                XmlNodeList list = xmlslideDoc.SelectNodes("/SLIDES/slide");

                foreach (XmlElement slideElem in list)
                {
                    if (slideElem != null)
                    {
                        int page = 0;
                        int.TryParse(slideElem.GetAttribute("page"), out page);
                        if (page != 0)
                        {
                            page += 1;
                            slideElem.SetAttribute("page", page.ToString());
                        }
                    }
                }

                xmlslideDoc.Save(this.APP_PATH);
                RefillCache(xmlslideDoc);
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Slide_Management:ShiftSlidesPageToNextPage", e.Message, "");
            }
            return ret;
        }
        #endregion Other_Functions

        #region Get_Functions

        /// <summary>
        /// Maps one slide element. An id that int.Parse rejects makes the whole result null, while
        /// unparsable page, rank, X and Y become 0 and unparsable dates become DateTime.MinValue.
        /// Both list methods use it.
        /// </summary>
        private c_Slide Get_Data(System.Xml.XmlElement p_elem)
        {
            c_Slide ret = new c_Slide();
            try
            {
                ret.o_id = int.Parse(p_elem.GetAttribute("id"));
                ret.o_href = p_elem.GetAttribute("href");
                ret.o_text = p_elem.GetAttribute("text");
                ret.o_img = p_elem.GetAttribute("img");
                int page = 0;
                int.TryParse(p_elem.GetAttribute("page"), out page);
                ret.o_page = page;
                int rank = 0;
                int.TryParse(p_elem.GetAttribute("rank"), out rank);
                ret.o_rank = rank;
                DateTime dateC;
                dateC = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out dateC);
                ret.o_dateCreated = dateC;
                DateTime dateS;
                dateS = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out dateS);
                ret.o_dateSynced = dateS;

                double X = 0.0;
                double.TryParse(p_elem.GetAttribute("X"), out X);
                ret.o_X = X;
                double Y = 0.0;
                double.TryParse(p_elem.GetAttribute("Y"), out Y);
                ret.o_Y = Y;
            }
            catch (Exception e)
            {
                ret = null;
            }
            return ret;
        }
        /// <summary>
        /// Maps the fields exactly as Get_Data does and is the mapper GetSlideByID uses. Any change
        /// to the stored attributes has to be made in both.
        /// </summary>
        private c_Slide Get_Data_SingleObj(System.Xml.XmlElement p_elem)
        {
            c_Slide ret = new c_Slide();
            try
            {
                ret.o_id = int.Parse(p_elem.GetAttribute("id"));
                ret.o_href = p_elem.GetAttribute("href");
                ret.o_text = p_elem.GetAttribute("text");
                ret.o_img = p_elem.GetAttribute("img");
                int page = 0;
                int.TryParse(p_elem.GetAttribute("page"), out page);
                ret.o_page = page;
                int rank = 0;
                int.TryParse(p_elem.GetAttribute("rank"), out rank);
                ret.o_rank = rank;
                DateTime dateC;
                dateC = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateCreated"), out dateC);
                ret.o_dateCreated = dateC;
                DateTime dateS;
                dateS = new DateTime();
                DateTime.TryParse(p_elem.GetAttribute("dateSynced"), out dateS);
                ret.o_dateSynced = dateS;

                double X = 0.0;
                double.TryParse(p_elem.GetAttribute("X"), out X);
                ret.o_X = X;
                double Y = 0.0;
                double.TryParse(p_elem.GetAttribute("Y"), out Y);
                ret.o_Y = Y;
            }
            catch (Exception e)
            {
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// Sorts in place for the three known order names. Any other string, null included, reaches
        /// default and leaves file order. List.Sort is not stable, so slides that compare equal,
        /// such as two with the same rank under TopVisited, may come out in either order.
        /// </summary>
        private void Sort_List(ref List<c_Slide> p_slidesList, string p_order)
        {
            switch (p_order)
            {
                case "OldToNew":
                    p_slidesList.Sort(CompareSlides_OldToNew);
                    break;
                case "NewToOld":
                    p_slidesList.Sort(CompareSlides_NewToOld);
                    break;
                case "TopVisited":
                    p_slidesList.Sort(CompareSlides_TopVisited);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Returns every slide that maps, ordered by p_order, with the highest id first by default.
        /// The list is empty when the file cannot be read.
        /// </summary>
        public List<c_Slide> Get_AllSlidesList(string p_order = "NewToOld")
        {
            List<c_Slide> ret = new List<c_Slide>();
            try
            {
                XmlDocument doc = Get_SlidesDocument();

                XmlNodeList list = doc.SelectNodes("/SLIDES/slide");
                c_Slide slide;
                foreach (XmlElement slideElem in list)
                {
                    slide = Get_Data(slideElem);
                    if (slide != null)
                    {
                        ret.Add(slide);
                    }
                }

                Sort_List(ref ret, p_order);

            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Slide_Management:GetLinksList", e.Message, "");
            }
            return ret;
        }

        public List<c_Slide> Get_SlidesList_ForPage(int page_id, string p_order = "NewToOld")
        {
            List<c_Slide> ret = new List<c_Slide>();
            try
            {
                XmlDocument doc = Get_SlidesDocument();

                // The page attribute is compared as text with page_id's digits, so a stored value
                // such as '02' does not match 2.
                XmlNodeList list = doc.SelectNodes("/SLIDES/slide[@page='" + page_id + "']");
                c_Slide slide;
                foreach (XmlElement slideElem in list)
                {
                    slide = Get_Data(slideElem);
                    if (slide != null)
                    {
                        ret.Add(slide);
                    }
                }

                Sort_List(ref ret, p_order);

            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Slide_Management:Get_SlidesList_ForPage", e.Message, "");
            }
            return ret;
        }

        /// <summary>
        /// Returns the highest page number found, but never less than 1. Pages 0, 2 and 3 give 3,
        /// and an empty or unreadable file gives 1. Unparsable and negative pages cannot lower the
        /// result.
        /// </summary>
        public int Get_SlidePagesNum()
        {
            int ret = 1;
            try
            {
                XmlDocument xmlslideDoc = Get_SlidesDocument();
                XmlNodeList list = xmlslideDoc.SelectNodes("/SLIDES/slide");

                foreach (XmlElement slideElem in list)
                {
                    int page = 0;
                    int.TryParse(slideElem.GetAttribute("page"), out page);
                    if (ret < page)
                    {
                        ret = page;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Slide_Management:Get_SlidePagesNum", e.Message, "");
            }
            return ret;
        }

        /// <summary>
        /// When no slide has this id or the element cannot be mapped, a newly constructed c_Slide
        /// comes back, not null. Callers have to tell the two cases apart by its fields.
        /// </summary>
        public c_Slide GetSlideByID(int p_slideID)
        {
            c_Slide ret = new c_Slide();
            try
            {
                XmlDocument doc = Get_SlidesDocument();

                XmlElement element = doc.SelectSingleNode("//SLIDES/slide[@id='" + p_slideID + "']") as XmlElement;
                if (element != null)
                {
                    c_Slide slide = Get_Data_SingleObj(element);
                    if (slide != null)
                    {
                        ret = slide;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Slide_Manager:GetSlideByID", e.Message, "");
            }
            return ret;
        }

        #endregion

        #region Cache_Functions

        private void RefillCache(XmlDocument p_doc)
        {
        }

        /// <summary>
        /// Loads the file into a fresh document, and if that throws, tries once more with another
        /// fresh document. A second failure is discarded and the empty document is returned, so
        /// callers find no SLIDES root and end in their own catch. Only the first error is logged.
        /// </summary>
        private XmlDocument Get_SlidesDocument()
        {
            XmlDocument ret = null;
            try
            {
                ret = new XmlDocument();
                ret.XmlResolver = null;
                ret.Load(APP_PATH);
                RefillCache(ret);
            }
            catch (Exception e)
            {
                try
                {
                    ret = new XmlDocument();
                    ret.XmlResolver = null;
                    ret.Load(APP_PATH);
                }
                catch (Exception e1) { }

                ErrorWriter.WriteError("Get_SlidesDocument", e.Message, "");
            }
            return ret;
        }
        #endregion



        #region Sort Funcitons
        /// <summary>
        /// Sorts by rank, highest first. For ranks 3 and 7, 7.CompareTo(3) is positive, so the
        /// rank-7 slide sorts ahead.
        /// </summary>
        private static int CompareSlides_TopVisited(c_Slide x, c_Slide y)
        {
            return y.o_rank.CompareTo(x.o_rank);
        }

        /// <summary>
        /// Sorts by id, lowest first. Ids come from a LID that only rises here, so this is creation
        /// order.
        /// </summary>
        private static int CompareSlides_OldToNew(c_Slide x, c_Slide y)
        {
            return x.o_id.CompareTo(y.o_id);
        }

        /// <summary>
        /// Sorts by id, highest first, which is the list methods' default: ids 4, 9 and 2 come out
        /// as 9, 4 and 2.
        /// </summary>
        private static int CompareSlides_NewToOld(c_Slide x, c_Slide y)
        {
            return y.o_id.CompareTo(x.o_id);
        }

        #endregion

    }
}
