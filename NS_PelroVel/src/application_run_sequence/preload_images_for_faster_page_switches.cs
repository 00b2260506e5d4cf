/*
 * Setup asks Link_Manager for all links, newest first. For each one it opens the file named by
 * o_img in the Personal folder's PelroVel\imgs folder and fully decodes it into a BitmapImage,
 * which is then discarded. A missing or unreadable image is skipped silently.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using PelroVel_DAL;

namespace NS_PelroVel.application_run_sequence
{
    class preload_images_for_faster_page_switches
    {
        //---------
        public preload_images_for_faster_page_switches()
        {

        }
        //---------
        public static void Setup()
        {
            Link_Manager _linksManager = new Link_Manager();
            //--
            List<c_Link> categoriesObjList = _linksManager.Get_AllLinksList("NewToOld");
            //--
            foreach (c_Link currLink in categoriesObjList)
            {

                try
                {
                    String imgPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\imgs\" + currLink.o_img;
                    BitmapImage srcimg = new BitmapImage();
                    using (var stream = File.OpenRead(imgPath))
                    {
                        srcimg.BeginInit();
                        srcimg.StreamSource = stream;
                        // OnLoad decodes the whole image during EndInit, so the stream can be
                        // closed when the using block ends.
                        srcimg.CacheOption = BitmapCacheOption.OnLoad;
                        srcimg.EndInit();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        //---------



    }
}
