/*
 * Switches the shared links and categories views between archived links (profile -1) and normal
 * links (profile 0), and deletes every archived link. Each show handler writes the profile into
 * Model_Global's current user setting, puts both views back on page 1 and refills them, swaps this
 * control's two grids, and brings the links view in front of settings. Removal takes two clicks:
 * one shows a yes/no panel, and the yes handler deletes records and image files, then returns to
 * profile 0. The Loaded handler and SetupControl do nothing.
 */
using PelroVel_DAL;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;

namespace NS_PelroVel.Controls.Settings.SettingsWizard
{
    public partial class Archive_Control : UserControl
    {
        public Archive_Control()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
           
        }
        public void SetupControl()
        {
           
        }

        private void ShowArchivedBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Profile -1 selects archived links, which is the same value the removal query uses.
            // Profile 0 is the normal view.
            Model_Global.o_currUserSetting.o_CurrentProfile = -1;
            // The category page is reset before the refill, so the refill does not start on a page
            // the new profile may not have.
            Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE = 1;
            Model_Global.o_MainWindow.o_CategoriesView.FillOutCategories_Manager();
            // Search and category filters are cleared and both views go back to page 1, so every
            // link in the chosen profile is listed.
            Model_Global.o_MainWindow.o_LinksView.CURR_STATE_searchString = "";
            Model_Global.o_MainWindow.o_LinksView.CURR_STATE_categoryID = 0;
            Model_Global.o_MainWindow.o_LinksView.CURR_RANGE_FROM = -1;
            Model_Global.o_MainWindow.o_LinksView.CURR_RANGE_TO = -1;
            Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
            Model_Global.o_MainWindow.o_LinksView.FillOutList_Manager();

            Model_Global.o_MainWindow.o_CategoriesView.MainSearchHolder.ShowArchivedItems();

            // Hiding grid_archive and showing grid_links swaps which button this panel offers.
            // ShowAllLinksBtn_Click reverses both.
            this.grid_archive.Visibility = System.Windows.Visibility.Hidden;
            this.grid_links.Visibility = System.Windows.Visibility.Visible;

            Model_Global.o_MainWindow.o_LinksView.ShowContent();
            Model_Global.o_MainWindow.o_SettingsView.HideContent();

        }
        private void ShowAllLinksBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // This is the same reset as ShowArchivedBtn_Click, but with profile 0. Instead of
            // calling ShowArchivedItems, it sets the search holder's panels directly, hiding the
            // archive panel and showing the profiles panel.
            Model_Global.o_currUserSetting.o_CurrentProfile = 0;
            Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE = 1;
            Model_Global.o_MainWindow.o_CategoriesView.FillOutCategories_Manager();
            Model_Global.o_MainWindow.o_LinksView.CURR_STATE_searchString = "";
            Model_Global.o_MainWindow.o_LinksView.CURR_STATE_categoryID = 0;
            Model_Global.o_MainWindow.o_LinksView.CURR_RANGE_FROM = -1;
            Model_Global.o_MainWindow.o_LinksView.CURR_RANGE_TO = -1;
            Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
            Model_Global.o_MainWindow.o_LinksView.FillOutList_Manager();

            Model_Global.o_MainWindow.o_CategoriesView.MainSearchHolder.ArchiveHolder.Visibility = System.Windows.Visibility.Hidden;
            Model_Global.o_MainWindow.o_CategoriesView.MainSearchHolder.ProfilesHolder.Visibility = System.Windows.Visibility.Visible;

            this.grid_archive.Visibility = System.Windows.Visibility.Visible;
            this.grid_links.Visibility = System.Windows.Visibility.Hidden;

            Model_Global.o_MainWindow.o_LinksView.ShowContent();
            Model_Global.o_MainWindow.o_SettingsView.HideContent();
        }

        private void RemoveAllArchivedBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Nothing is removed on this click. Deletion waits for the Yes button on the panel
            // shown here.
            this.RemoveAllArchived_YesNo.Visibility = System.Windows.Visibility.Visible;
        }

        private void RemoveArchived_No_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clearing the label here is the only place an earlier "Done" from
            // RemoveArchived_Yes_Click is wiped.
            this.RemoveAllArchived_YesNo.Visibility = System.Windows.Visibility.Hidden;
            this.label_RemoveArchived.Content = "";
        }
        private void RemoveArchived_Yes_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Link_Manager oLinkManager = new Link_Manager();
            // Always fetches profile -1, whatever profile is currently shown.
            List<c_Link> ListOfLinksToReset = oLinkManager.GetLinksList(Model_Global.o_currUserSetting.o_Order, "-1");

            foreach (c_Link oLink in ListOfLinksToReset)
            {
                oLinkManager.RemoveLink(oLink.o_id);
                // The default image is shared by many links, so it is never deleted.
                if (oLink.o_img != "Fav-LinksDefault.png")
                {
                    string docsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    // The image is removed after its record. A file already gone is skipped.
                    FileInfo fi = new FileInfo(docsPath + "\\PelroVel\\imgs\\" + oLink.o_img);
                    if (fi.Exists)
                    {
                        fi.Delete();
                    }
                }
            }

            // After removal the views return to the normal profile on page 1.
            Model_Global.o_currUserSetting.o_CurrentProfile = 0;
            // Only the pages are reset here. The search string, category and range filters keep
            // whatever values they had before.
            Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE = 1;
            Model_Global.o_MainWindow.o_CategoriesView.FillOutCategories_Manager();
            Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
            Model_Global.o_MainWindow.o_LinksView.FillOutList_Manager();
            // The yes/no panel is left visible after removal, so "Done" shows beside it until No
            // is pressed.
            this.label_RemoveArchived.Content = "Done";
        }

    }
}
