/*
 * A clickable card for one link that shows its text and a thumbnail from the user's Documents
 * folder. A press followed by a release with no movement counts as a click. A click switches to
 * small-screen mode, raises the link's rank by one both in memory and through Link_Manager, and
 * opens the link through Browser_Manager. If analytics is enabled, it also records the click with
 * its time, link, category and profile. Any pointer movement while pressed turns the release into
 * a no-op.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using PelroVel_DAL;
using System.IO;

namespace NS_PelroVel.Controls
{
    public partial class AnalyticsLink_Control : UserControl
    {
        public c_Link o_link = new c_Link();
        private PelroVel_DAL.Link_Manager o_linkManager = new Link_Manager();
        /// <summary>
        /// Together these tell a click from a drag: any MouseMove between press and release cancels
        /// the click.
        /// </summary>
        private bool isPressed = false;
        private bool isMoving = false;

        public AnalyticsLink_Control()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The caller sets o_link first. The image comes from imgs under Documents\PelroVel; a
        /// missing or unreadable file leaves RefImage empty.
        /// </summary>
        public void Load_UserControl()
        {        
            this.Cursor = Cursors.Hand;
            labelLinkHref.Content = o_link.o_text;

            //SHOW IMAGE FROM LOCAL USER DOCUMENTS FOLDER
            try
            {
                String imgPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel" + @"\imgs" + '\u005c' + this.o_link.o_img;

                var o_bitMap = new BitmapImage();
                using (var stream = File.OpenRead(imgPath))
                {
                    o_bitMap.BeginInit();
                    o_bitMap.StreamSource = stream;
                    // OnLoad decodes the whole image during EndInit, so the stream can close at
                    // the end of the using block without the image losing its data.
                    o_bitMap.CacheOption = BitmapCacheOption.OnLoad;
                    o_bitMap.EndInit();
                }
                this.RefImage.Source = o_bitMap;
            }
            catch (Exception)
            {

            }
            
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
            if (isPressed && !isMoving)
            {
                NS_PelroVel.application_run_sequence.window_size_management.OpenWindowSmallScreen();
                // The rank is raised on the in-memory link and passed to LinkRankPlusOne before
                // the link is opened.
                o_link.o_rank = o_link.o_rank + 1;                   
                o_linkManager.LinkRankPlusOne(this.o_link);
                try
                {
                    // An empty browser name reaches Open_Link's default "" either way, so both
                    // calls lead to the same lookup.
                    if (this.o_link.o_browser != "")
                    {
                        Browser_Manager.Open_Link(this.o_link.o_href, this.o_link.o_id, this.o_link.o_openPopup, this.o_link.o_browser);
                    }
                    else
                    {
                        Browser_Manager.Open_Link(this.o_link.o_href, this.o_link.o_id, this.o_link.o_openPopup);
                    }
                }
                catch (Exception err)
                {
                    // A failure to open is only logged. The rank has already been raised, and the
                    // analytics record is still written.
                    ErrorWriter.WriteError("Open Link", err.Message, "");
                }

                // A click is recorded only when the setting is exactly the string "1".
                if (Model_Global.o_currUserSetting.o_EnableAnalytics == "1")
                {
                    Analytics_Manager analytics_manager = new Analytics_Manager(DateTime.Now);
                    c_Analytics analytics_record = new c_Analytics();
                    analytics_record.o_clickType = ClickType.Link;
                    analytics_record.o_visitTime = DateTime.Now;
                    analytics_record.o_Link_ID = o_link.o_id;
                    analytics_record.o_Category_ID = o_link.o_category;
                    analytics_record.o_Profile_ID = o_link.o_profile_id;
                    analytics_manager.AddNewAnalyticsRecord(analytics_record);
                }
            }
            // Both flags reset on every release, even one that didn't count as a click.
            this.isMoving = false;
            this.isPressed = false;
		}

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isPressed = true;
        }

        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (isPressed)
            {
                isMoving = true;
            }
        }

     
    }
}
