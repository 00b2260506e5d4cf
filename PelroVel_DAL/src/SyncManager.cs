/*
 * Sends local links, slides and slide pages to a remote HTTP service and records on success that
 * each was synced. Every public sync method takes a single Object that must be an Array, unpacks
 * it by position, builds a query-string URL with one of the PrepareRequest methods, and then
 * either uploads a local image file with WebClient.UploadFile or issues a plain GET. The response
 * body is compared with fixed text; on a match the item's dateSynced is set to DateTime.Now and
 * the record is written back through the matching manager field. Every exception inside these
 * methods is caught, so callers never see a failure except through the log or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlServerCe;
using System.Data.SqlClient;
using System.Data;

using System.Net;
using System.Security;

using System.IO;

using System.Drawing.Imaging;

namespace PelroVel_DAL
{
    public class SyncManager
    {
        /// <summary>
        /// The managers serve two roles: lookups while building requests (categories and profiles)
        /// and writing back synced records (links, slides and slide pages).
        /// </summary>
        Link_Manager linkManager = new Link_Manager();
        Category_Manager catManager = new Category_Manager();
        Profile_Management profileManager = new Profile_Management();
        Slide_Management slideManager = new Slide_Management();
        SlidePage_Management slidePageManager = new SlidePage_Management();

        public SyncManager()
        {
            
        }

        /// <summary>
        /// p_params must be an Array holding the account GUID string at index 0 and the c_Link at
        /// index 1; a wrong shape throws on the cast and ends up in the log.
        /// </summary>
        public void SyncSingleFile(Object p_params)
        {
            try
            {
                Array p = (Array)p_params;


                string p_GUID = (string)p.GetValue(0);

                c_Link p_Link = (c_Link)p.GetValue(1);
                
                string p_request = PrepareRequest(p_GUID, p_Link, false);

                // The image is read from the user's Personal folder under PelroVel\imgs, named by
                // o_img; a missing file makes UploadFile throw and nothing is marked synced.
                string p_imgFile = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"\\PelroVel\\imgs\\" + p_Link.o_img;

                WebClient wc_fileUp = new WebClient();
                // isEdit is false here, so the request carries no IMAGE_GUID and the image goes up
                // as the uploaded file body.
                byte[] bytes = wc_fileUp.UploadFile(p_request, p_imgFile);


                String serverResponse = System.Text.Encoding.ASCII.GetString(bytes);


                // Only the exact text SUCCESS counts here; the RECORD ALREADY EXIST answer
                // accepted by the other link methods leaves the link unsynced.
                if (serverResponse == "SUCCESS")
                {
                    p_Link.o_dateSynced = DateTime.Now;
                    linkManager.UpdateLink(p_Link);    
                }
            }
            catch(Exception ex)
            {
                ErrorWriter.WriteError("SyncManager:SyncSingleFile", ex.Message, "");
            }
        }

        public void SyncSingleFile_Edit(Object p_params)
        {
            try
            {
                Array p = (Array)p_params;

                string p_GUID = (string)p.GetValue(0);

                c_Link p_Link = (c_Link)p.GetValue(1);

                string p_request = PrepareRequest(p_GUID, p_Link, true);
                

                // Create a request using the prepared URL.
                WebRequest request = WebRequest.Create(p_request);
                // The edit path sends no file: the link's metadata and its image name travel only
                // in the URL of a GET request.
                WebResponse response = request.GetResponse();
                Stream dataStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(dataStream);                
                string responseFromServer = reader.ReadToEnd();
                reader.Close();


                // An answer saying the record already exists is treated as a success, so the link
                // is stamped and not sent again as new.
                if (responseFromServer == "SUCCESS" || responseFromServer == "RECORD ALREADY EXIST")
                {
                    p_Link.o_dateSynced = DateTime.Now;
                    linkManager.UpdateLink(p_Link);    
                }

            }
            catch(Exception ex)
            {
                ErrorWriter.WriteError("SyncManager:SyncSingleFile", ex.Message, "");
            }
        }

        public void SyncAllFiles(Object p_params)
        {
            try
            {
                Array p = (Array)p_params;

                string p_GUID = (string)p.GetValue(0);

                List<c_Link> p_links = (List<c_Link>)p.GetValue(1);


                // The try block wraps the whole loop, so an exception on one link ends the pass
                // and the links after it are not processed in this call.
                foreach (c_Link p_link in p_links)
                {
                    // TotalDays is fractional: a link last synced 30 hours ago gives 1.25 and is
                    // re-uploaded with its image, while one synced 12 hours ago gives 0.5 and only
                    // its metadata is sent.
                    TimeSpan timeSpan = DateTime.Now - p_link.o_dateSynced;
                    
                    // If synced more than 1 day ago, then resync it (upload it)
                    if (timeSpan.TotalDays > 1)
                    {
                        // This branch repeats SyncSingleFile's upload, but also accepts RECORD
                        // ALREADY EXIST as success.
                        string p_request = PrepareRequest(p_GUID, p_link, false);

                        string p_imgFile = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"\\PelroVel\\imgs\\" + p_link.o_img;

                        WebClient wc_fileUp = new WebClient();
                        byte[] bytes = wc_fileUp.UploadFile(p_request, p_imgFile);


                        String serverResponse = System.Text.Encoding.ASCII.GetString(bytes);


                        if (serverResponse == "SUCCESS" || serverResponse == "RECORD ALREADY EXIST")
                        {
                            p_link.o_dateSynced = DateTime.Now;
                            linkManager.UpdateLink(p_link);    
                        }
                    }


                    // Otherwise sync it normally (meta data)
                    else
                    {
                        // This branch repeats SyncSingleFile_Edit's GET, including IMAGE_GUID when
                        // the link has an image name.
                        string p_request = PrepareRequest(p_GUID, p_link, true);

                        // Create a request using the prepared URL.
                        WebRequest request = WebRequest.Create(p_request);
                        WebResponse response = request.GetResponse();
                        Stream dataStream = response.GetResponseStream();
                        StreamReader reader = new StreamReader(dataStream);
                        string responseFromServer = reader.ReadToEnd();
                        reader.Close();


                        if (responseFromServer == "SUCCESS" || responseFromServer == "RECORD ALREADY EXIST")
                        {
                            p_link.o_dateSynced = DateTime.Now;
                            linkManager.UpdateLink(p_link);    
                        }
                    }
                }

                
            }


            catch (Exception ex)
            {
                ErrorWriter.WriteError("SyncManager:SyncAllFiles", ex.Message, "");
            }
        }


        private string PrepareRequest(string p_GUID, c_Link p_Link, bool isEdit = false)
        {
            // Every value goes through Uri.EscapeDataString, and empty strings or zero numbers are
            // left out, so the service has to treat an absent field as not set. Dates are always
            // sent, formatted with DateTime.ToString in the current culture.
            string request = "http://bookmark-sync.example/Acct/Interface/FileUp.aspx?GUID=" + Uri.EscapeDataString(p_GUID);

            // Set image GUID if only we are synching edits to the links
            if (isEdit == true && p_Link.o_img != "")
                request = request + "&IMAGE_GUID=" + Uri.EscapeDataString(p_Link.o_img);
            
            // Set link
            if (p_Link.o_href != "")
                request = request + "&href=" + Uri.EscapeDataString(p_Link.o_href);

            // Set title
            if (p_Link.o_text != "")
                request = request + "&text=" + Uri.EscapeDataString(p_Link.o_text);

            // Set rank
            if (p_Link.o_rank != 0)
                request = request + "&rank=" + Uri.EscapeDataString(p_Link.o_rank.ToString());

            // Set date created
            request = request + "&date_Created=" + Uri.EscapeDataString(p_Link.o_dateCreated.ToString());


            // Set category
            c_Category cat = catManager.GetCategoryByID(p_Link.o_category);
            // A returned category with o_id 0 is treated as no category, so neither category field
            // is added.
            if (cat.o_id != 0)
            {
                request = request + "&category=" + Uri.EscapeDataString(cat.o_name);
                request = request + "&category_date_Created=" + Uri.EscapeDataString(cat.o_dateCreated.ToString());
            }
            
            // Set profile
            if(p_Link.o_profile_id != 0)
            {
                // The profile is looked up only when o_profile_id is non-zero, and its name is
                // sent as shown by GetProfileByID.
                c_Profile profile = profileManager.GetProfileByID(p_Link.o_profile_id);
                request = request + "&profile=" + Uri.EscapeDataString(profile.o_Profile_Name);
            }

            // Set sort order
            if (p_Link.o_order != 0)
                request = request + "&sort_order=" + Uri.EscapeDataString(p_Link.o_order.ToString());

            // Set date expires
            request = request + "&date_Expired=" + Uri.EscapeDataString(p_Link.o_dateExipred.ToString());


            // Get keywords associated with the link
            if(p_Link.o_keywords_list.Count>0)
            {
                // Keyword names are joined with a trailing pipe and then escaped: keywords a and b
                // become a|b| and are sent as a%7Cb%7C.
                string l_keywords = "";
                foreach(c_LinkKeyword keyword in p_Link.o_keywords_list)
                {
                    l_keywords = l_keywords + keyword.keyword_name + "|";
                }
                request = request + "&keywords=" + Uri.EscapeDataString(l_keywords);
            }  
                        

            // The finished URL is used as is; its length grows with the text, title and keyword
            // list.
            return request;
        }

        public void SyncSlide(Object p_params)
        {
            try
            {
                Array p = (Array)p_params;


                string p_GUID = (string)p.GetValue(0);

                // The array for slides has three entries: account GUID, the c_Slide, and its
                // c_SlidePage at index 2.
                c_Slide p_Slide = (c_Slide)p.GetValue(1);

                c_SlidePage p_slidePage = (c_SlidePage)p.GetValue(2);
                
                string p_request = PrepareRequest_Slide(p_GUID, p_Slide, p_slidePage, false);

                // Slide images sit in a folder per month and year of creation, month unpadded: a
                // slide created in month 3 of year Y is read from slides\3_Y\ plus o_img.
                string p_imgFile = 
                    System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) 
                    + "\\PelroVel\\slides\\"
                    + p_Slide.o_dateCreated.Month.ToString() + "_" + p_Slide.o_dateCreated.Year.ToString() + "\\"
                    + p_Slide.o_img;

                WebClient wc_fileUp = new WebClient();
                byte[] bytes = wc_fileUp.UploadFile(p_request, p_imgFile);


                String serverResponse = System.Text.Encoding.ASCII.GetString(bytes);

                

                // Contains is used rather than equality because the slide service can add a path
                // after the word, separated by a pipe.
                if (serverResponse.Contains("SUCCESS") == true)
                {
                    String[] result = serverResponse.Split('|');

                    // A reply of SUCCESS|/some/path gives two parts, and o_href becomes the
                    // service host followed by /some/path; a bare SUCCESS or a reply with more
                    // pipes keeps the old href.
                    if (result.Length == 2)
                    {
                        p_Slide.o_href = "http://bookmark-sync.example" + result[1];
                    }



                    // The slide is stamped and fully rewritten through UpdateSlide whether or not
                    // a new href was taken from the reply.
                    p_Slide.o_dateSynced = DateTime.Now;
                    slideManager.UpdateSlide(p_Slide);
                }
            }
            catch(Exception ex)
            {
                ErrorWriter.WriteError("SyncManager:SyncSlide", ex.Message, "");
            }
        }


        public void SyncSlideUpdate(Object p_params)
        {
            try
            {
                Array p = (Array)p_params;

                string p_GUID = (string)p.GetValue(0);

                c_Slide p_Slide = (c_Slide)p.GetValue(1);

                c_SlidePage p_slidePage = (c_SlidePage)p.GetValue(2);

                // No image is uploaded here; the image name goes in the URL as IMG_NAME, and the
                // service is told to update with ACT=UPD.
                string p_request = PrepareRequest_SlideUpdate(p_GUID, p_Slide, p_slidePage, false);


                // Create a request using the prepared URL.
                WebRequest request = WebRequest.Create(p_request);
                WebResponse response = request.GetResponse();
                Stream dataStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(dataStream);
                string responseFromServer = reader.ReadToEnd();
                reader.Close();
                


                // Any reply containing SUCCESS counts, and only dateSynced changes on the slide
                // before it is rewritten.
                if (responseFromServer.Contains("SUCCESS") == true)
                {
                    p_Slide.o_dateSynced = DateTime.Now;
                    slideManager.UpdateSlide(p_Slide);
                }
            }
            catch (Exception ex)
            {
                // Log entries from this method carry the SyncSlidePage label, not this method's
                // name.
                ErrorWriter.WriteError("SyncManager:SyncSlidePage", ex.Message, "");
            }
        }

        public void SyncSlideDelete(Object p_params)
        {
            try
            {
                Array p = (Array)p_params;

                string p_GUID = (string)p.GetValue(0);

                // Here index 1 is a string, the slide's image name, not a c_Slide.
                string p_Slide_GUID = (string)p.GetValue(1);


                string p_request = PrepareRequest_SlideDelete(p_GUID, p_Slide_GUID);


                // Create a request using the prepared URL.
                WebRequest request = WebRequest.Create(p_request);
                // The reply is read to the end but not examined, and no local record is changed
                // whatever the server answers.
                WebResponse response = request.GetResponse();
                Stream dataStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(dataStream);
                string responseFromServer = reader.ReadToEnd();
                reader.Close();
            }

            catch (Exception ex)
            {
                ErrorWriter.WriteError("SyncManager:SyncSlidePage", ex.Message, "");
            }
        }

        private string PrepareRequest_Slide(string p_GUID, c_Slide p_Slide, c_SlidePage p_slidePage, bool isEdit = false)
        {
            // Uploads go to SlideUp.aspx; SLIDE_GUID is added only when isEdit is true, and
            // SyncSlide passes false.
            string request = "http://bookmark-sync.example/Acct/Interface/SlideUp.aspx?GUID=" + Uri.EscapeDataString(p_GUID);

            // Set image GUID if only we are synching edits to the slides
            if (isEdit == true && p_Slide.o_img != "")
                request = request + "&SLIDE_GUID=" + Uri.EscapeDataString(p_Slide.o_img);
            

            // Set title
            if (p_Slide.o_text != "")
                request = request + "&text=" + Uri.EscapeDataString(p_Slide.o_text);

            // Set page
            if (p_Slide.o_page != 0)
                request = request + "&page=" + Uri.EscapeDataString(p_Slide.o_page.ToString());

            // Set rank
            if (p_Slide.o_rank != 0)
                request = request + "&rank=" + Uri.EscapeDataString(p_Slide.o_rank.ToString());

            // Set date created
            request = request + "&date_Created=" + Uri.EscapeDataString(p_Slide.o_dateCreated.ToString());


            // Set X point
            if (p_Slide.o_X != 0)
                request = request + "&X=" + Uri.EscapeDataString(p_Slide.o_X.ToString());

            // Set Y point
            if (p_Slide.o_Y != 0)
                request = request + "&Y=" + Uri.EscapeDataString(p_Slide.o_Y.ToString());


            // Set page GUID from SlidePages table
            if(p_slidePage.o_pageGuid != "")
                request = request + "&Page_GUID=" + Uri.EscapeDataString(p_slidePage.o_pageGuid);


            // Set page ID from SlidePages table
            if (p_slidePage.o_pageID.ToString() != "")
                request = request + "&Page_ID=" + Uri.EscapeDataString(p_slidePage.o_pageID.ToString());
            




            // Page_ID has always been appended by this point, because an integer's text is never
            // empty, so a page id of 0 is sent as 0; X and Y of 0 are left out, so a slide at the
            // origin sends no coordinates.
            return request;
        }

        private string PrepareRequest_SlideUpdate(string p_GUID, c_Slide p_Slide, c_SlidePage p_slidePage, bool isEdit = false)
        {
            // Updates and deletes share SlideUpUpd.aspx and are told apart by the ACT value.
            string request = "http://bookmark-sync.example/Acct/Interface/SlideUpUpd.aspx?GUID=" + Uri.EscapeDataString(p_GUID);

            // Set action
            request = request + "&ACT=UPD";




            // Set image name
            if (p_Slide.o_img != "")
                request = request + "&IMG_NAME=" + Uri.EscapeDataString(p_Slide.o_img);


            // Set title
            if (p_Slide.o_text != "")
                request = request + "&text=" + Uri.EscapeDataString(p_Slide.o_text);

            // Set page
            if (p_Slide.o_page != 0)
                request = request + "&page=" + Uri.EscapeDataString(p_Slide.o_page.ToString());

            // Set rank
            if (p_Slide.o_rank != 0)
                request = request + "&rank=" + Uri.EscapeDataString(p_Slide.o_rank.ToString());

            // Set date created
            request = request + "&date_Created=" + Uri.EscapeDataString(p_Slide.o_dateCreated.ToString());


            // Set X point
            if (p_Slide.o_X != 0)
                request = request + "&X=" + Uri.EscapeDataString(p_Slide.o_X.ToString());

            // Set Y point
            if (p_Slide.o_Y != 0)
                request = request + "&Y=" + Uri.EscapeDataString(p_Slide.o_Y.ToString());


            // Set page GUID from SlidePages table
            if (p_slidePage.o_pageGuid != "")
                request = request + "&Page_GUID=" + Uri.EscapeDataString(p_slidePage.o_pageGuid);


            // Set page ID from SlidePages table
            if (p_slidePage.o_pageID.ToString() != "")
                request = request + "&Page_ID=" + Uri.EscapeDataString(p_slidePage.o_pageID.ToString());




            // Apart from the ACT and IMG_NAME fields, the parameters match PrepareRequest_Slide,
            // including the always-present Page_ID.
            return request;
        }

        private string PrepareRequest_SlideDelete(string p_GUID, string p_Slide_GUID)
        {
            // Same endpoint as updates, with ACT=DEL.
            string request = "http://bookmark-sync.example/Acct/Interface/SlideUpUpd.aspx?GUID=" + Uri.EscapeDataString(p_GUID);

            // Set action
            request = request + "&ACT=DEL";


            // Set image name
            if (p_Slide_GUID != "")
                request = request + "&IMG_NAME=" + Uri.EscapeDataString(p_Slide_GUID);
            

            // An empty slide GUID gives a request with only GUID and ACT=DEL.
            return request;
        }

        public void SyncSlidePage(Object p_params)
        {
            try
            {
                Array p = (Array)p_params;


                string p_GUID = (string)p.GetValue(0);

                // The array for pages has two entries: account GUID, then the c_SlidePage.
                c_SlidePage p_SlidePage = (c_SlidePage)p.GetValue(1);

                string p_request = PrepareRequest_SlidePage(p_GUID, p_SlidePage, false);

                
                // Create a request using the prepared URL.
                WebRequest request = WebRequest.Create(p_request);
                WebResponse response = request.GetResponse();
                Stream dataStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(dataStream);
                string responseFromServer = reader.ReadToEnd();
                reader.Close();


                if (responseFromServer.Contains("SUCCESS") == true)
                {                    
                    // The reply is handled like a slide upload: a second pipe-separated part
                    // becomes the page's o_href under the service host.
                    String[] result = responseFromServer.Split('|');

                    if(result.Length == 2)
                    {
                        p_SlidePage.o_href = "http://bookmark-sync.example" + result[1];   
                    }

                    p_SlidePage.o_dateSynced = DateTime.Now;
                    slidePageManager.UpdateSlidePage(p_SlidePage);    
                }
            }
            catch(Exception ex)
            {
                ErrorWriter.WriteError("SyncManager:SyncSlidePage", ex.Message, "");
            }
        }


        private string PrepareRequest_SlidePage(string p_GUID, c_SlidePage p_SlidePage, bool isEdit = false)
        {
            // Unlike the slide requests, page ID 0 is left out here, and isEdit has no effect.
            string request = "http://bookmark-sync.example/Acct/Interface/SlidePageUp.aspx?GUID=" + Uri.EscapeDataString(p_GUID);

            // Set page GUID
            if (p_SlidePage.o_pageGuid != "")
                request = request + "&pageGuid=" + Uri.EscapeDataString(p_SlidePage.o_pageGuid);


            // Set page ID
            if (p_SlidePage.o_pageID != 0)
                request = request + "&pageID=" + Uri.EscapeDataString(p_SlidePage.o_pageID.ToString());

            return request;
        }

        public string TestConnection(string p_GUID)
        {
            // The server's text is returned as is; any failure, including a network error, gives
            // an empty string and is not logged.
            string Result = "";

            try
            {
                string request = "http://bookmark-sync.example/Acct/Interface/Interface.aspx?GUID=" + Uri.EscapeDataString(p_GUID);

                // Create a request using the prepared URL.
                WebRequest req = WebRequest.Create(request);

                // Get the response.
                WebResponse response = req.GetResponse();

                // Get the stream containing all content returned by the requested server.
                Stream dataStream = response.GetResponseStream();

                // Open the stream using a StreamReader for easy access.
                StreamReader reader = new StreamReader(dataStream);

                // Read the content fully up to the end.
                Result = reader.ReadToEnd();
                reader.Close();
            }
            catch (Exception)
            {

            }

            // Callers can tell a failed call only by the empty result, which is the same as an
            // empty reply.
            return Result;
        }

        public string SubmitException(string p_exception)
        {
            string Result = "";

            try
            {
                // The exception text is sent escaped in the query string of a GET request, so very
                // long texts make a long URL.
                string request = "http://bookmark-sync.example/Acct/Interface/Exception.aspx?EXC=" + Uri.EscapeDataString(p_exception);

                // Create a request using the prepared URL.
                WebRequest req = WebRequest.Create(request);

                // Get the response.
                WebResponse response = req.GetResponse();

                // Get the stream containing all content returned by the requested server.
                Stream dataStream = response.GetResponseStream();

                // Open the stream using a StreamReader for easy access.
                StreamReader reader = new StreamReader(dataStream);

                // Read the content fully up to the end.
                Result = reader.ReadToEnd();
                reader.Close();
            }
            catch (Exception)
            {

            }

            // Failures here are swallowed without calling ErrorWriter, and the result is then an
            // empty string.
            return Result;
        }
    }
}
