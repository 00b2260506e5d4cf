/*
 * Manages the thumbnail images of an import in the Documents\PelroVel\Import\imgs folder.
 * Clean_Img_Thumbs empties that folder except for the shared default image. Download_Default_Image
 * walks every stored link, asks a remote thumbnail service for an image path by the link's domain,
 * downloads that image under a new GUID name and points the link at it. MainWindow calls the
 * cleanup before parsing a file and runs the download on a background thread after a successful
 * import, so images left from an earlier run are gone before new ones arrive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using PelroVel_DAL;

namespace NS_PelroVel
{
    public class BookmarkImport_Helper
    {

        public BookmarkImport_Helper()
        {
        }



        /*
         * deletes old thumbnails
         */
        public bool Clean_Img_Thumbs()
        {
            // Never set to false: the caller gets true even when listing or deleting failed, and
            // the failure only reaches ErrorWriter.
            bool o_returnPayload = true;
            try
            {
                DirectoryInfo o_directoryInfo_Importing = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import\imgs\");
                // GetFiles lists only the top level of imgs; a missing folder throws here and is
                // logged by the catch below.
                FileInfo[] o_fileInfo_Thumbs = o_directoryInfo_Importing.GetFiles();
                foreach (FileInfo fi in o_fileInfo_Thumbs)
                {
                    // dont delete default image
                    if (fi.Name != Model_Global.DEF_IMAGE_NAME)
                        fi.Delete();
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:BookmarkImport_Helper:Clean_Img_Thumbs", ex.Message);
            }
            return o_returnPayload;
        }


        /*
         * downloads a default image for each link that has none and updates the link with it
         */
        public void Download_Default_Image(object p_params)
        {
            Link_Manager o_linkManager = new Link_Manager();

            List<c_Link> o_rawLinksList = o_linkManager.Get_AllLinksList("NewToOld");
            foreach (c_Link o_link in o_rawLinksList)
            {
                #region Setup Default Img Variables
                // default to blank
                String _scrapedSrc = "";

                // A relative or empty href makes new Uri throw, which lands in this catch and
                // leaves the link on its default image.
                try
                {
                    // scrape host for logo/favicon if no logo
                    Uri o_Uri = new Uri(o_link.o_href);
                    String _urlHost = o_Uri.Host;

                    if (_urlHost != "" && o_link.o_img == Model_Global.DEF_IMAGE_NAME)
                    {
                        // scrape host for logo/favicon if no logo
                        String _url = @"http://bookmarks.example/Acct/Interface/GetDefaultThumbnail.aspx?DomainName=" + Uri.EscapeDataString(_urlHost);

                        WebRequest request = WebRequest.CreateDefault(new Uri(_url));
                        using (WebResponse response = request.GetResponse())
                        using (StreamReader reader = new StreamReader(response.GetResponseStream(), true))
                        {
                            // The whole response body is taken as a path relative to the service's
                            // image folder; an empty body means no thumbnail.
                            _scrapedSrc = reader.ReadToEnd();
                        }
                    }
                }
                catch (Exception)
                {
                    _scrapedSrc = "";
                }
                #endregion


                if (_scrapedSrc != "")
                {
                    try
                    {
                        // generate unique name of image
                        String _unique_imgName = Guid.NewGuid().ToString() + ".png";

                        // setup and run download request
                        String _imgSrc = @"http://bookmarks.example/Acct/DOMAIN_LINK/" + _scrapedSrc;
                        WebClient o_webClient = new WebClient();
                        
                        String _import_path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import\";
                        
                        // A new GUID name per download keeps two links on the same host from
                        // writing to the same file.
                        o_webClient.DownloadFile(_imgSrc, _import_path + @"imgs\" + _unique_imgName);

                        // save scraped text to img on link family
                        o_link.o_img = _unique_imgName;
                        // The link is updated only after the file is saved; a WebException from
                        // the lookup or download skips this, so the link keeps the default image.
                        o_linkManager.UpdateLink(o_link);
                    }
                    catch (WebException)
                    {
                        // failed half-way through (usually due to 404), nothing to do about it
                    }
                }
            }
        }
    }
}
