/*
 * Provides a search box and a profile picker for the categories and links views. On load the
 * picker is filled from the stored profiles, with the current one selected and an "Add New
 * Profile" row at the end. Picking a real profile saves it as current and reloads both views.
 * Picking the add-row, or right-clicking a profile, hides the picker and shows a text box with
 * Add/Update, Cancel and Delete buttons; isEditing and edit_cb_itm carry that choice to the button
 * handlers. Search by button or Enter fills the links view with matches and hides the categories
 * view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NS_PelroVel.Controls.Categories.Childs
{
    /// <summary>
    /// Interaction logic for SearchBar_Control.xaml
    /// </summary>
    public partial class SearchBar_Control : UserControl
    {
        /// <summary>
        /// Top margin of the search holder, applied in UserControl_Loaded; being static and public,
        /// a change affects every instance loaded afterwards but not ones already loaded.
        /// </summary>
        public static int GRIDVIEW_SEARCHBOX_MARGINTOP = 4;

        /// <summary>
        /// True only between a right-click on a profile row and the next Add/Update, Cancel or
        /// Delete; btn_AddNewProfile_Click reads it to choose update over insert.
        /// </summary>
        bool isEditing = false;

        /// <summary>
        /// Holds the text of the last search submitted by button or Enter, not the live contents of
        /// the box.
        /// </summary>
        public string SearchString { get { return _searchString; } set { _searchString = value; } }
        private string _searchString = "";

        /// <summary>
        /// Row whose Tag identifies the profile that Update and Delete act on; the initial item has
        /// no Tag, so Delete changes no data until a row is right-clicked.
        /// </summary>
        private ComboBoxItem edit_cb_itm = new ComboBoxItem();

        public SearchBar_Control()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeProfiles();

            // The left offset is fixed at 18; only the top margin comes from the static field.
            double TopSpace = 18;

            MainSearchHolder.Margin = new Thickness(TopSpace, GRIDVIEW_SEARCHBOX_MARGINTOP, 0, 0);
        }

        private void InitializeProfiles()
        {
            PelroVel_DAL.Profile_Management profileManager = new PelroVel_DAL.Profile_Management();

            List<PelroVel_DAL.c_Profile> list = profileManager.GetProfilesList("NewToOld");

            // Detached while rebuilding so that clearing the items and setting SelectedIndex below
            // do not run the handler, which would save settings and reload both views; it is
            // reattached at the end.
            cb_Profile.SelectionChanged -= cb_Profile_SelectionChanged;

            // Counts the index each row receives, which matches because rows are added in list
            // order into a just-cleared combo; a current profile third in the list gets index 2.
            int currCtr = 0;

            cb_Profile.Items.Clear();
            
            foreach (PelroVel_DAL.c_Profile itm in list)
            {
                ComboBoxItem row = new ComboBoxItem();
                // The leading space is part of Content, so the edit box filled from it in
                // itm_MouseRightButtonUp also starts with a space.
                row.Content = " " + itm.o_Profile_Name;
                row.Tag = itm.o_Profile_ID;
                row.MouseRightButtonUp += new MouseButtonEventHandler(itm_MouseRightButtonUp);
                row.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DarkBlue();
                row.Height = 25;
                row.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                cb_Profile.Items.Add(row);

                // If no profile matches, this loop selects no row; if several match, the last one
                // wins.
                if (itm.o_Profile_ID == NS_PelroVel.Model_Global.o_currUserSetting.o_CurrentProfile)
                {
                    cb_Profile.SelectedIndex = currCtr;
                }

                currCtr += 1;
            }

            ComboBoxItem last = new ComboBoxItem();
            last.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_List_RedFont();
            last.Content = "Add New Profile";
            // -1000 marks the add-row for cb_Profile_SelectionChanged; every other row holds an
            // int profile ID in Tag, which the (int) casts elsewhere rely on.
            last.Tag = -1000;
            cb_Profile.Items.Add(last);

            cb_Profile.SelectionChanged += new SelectionChangedEventHandler(cb_Profile_SelectionChanged);
            }

        void itm_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ComboBoxItem itm = (ComboBoxItem)sender;
            // Remembered for Update and Delete, which run later from the button clicks.
            edit_cb_itm = itm;

            //==change mode
            btn_AddNewProfile.Content = "Update";

            cb_Profile.Visibility = Visibility.Hidden;
            tb_ProfileTxt.Visibility = Visibility.Visible;
            btn_AddNewProfile.Visibility = Visibility.Visible;
            btn_CancelAddNewProfile.Visibility = Visibility.Visible;
            btn_DelProfile.Visibility = Visibility.Visible;

            tb_ProfileTxt.Text = itm.Content.ToString();

            isEditing = true;
        }
       
        private void cb_Profile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem itm = (ComboBoxItem)(cb_Profile.SelectedItem);

            // Null when nothing is selected, in which case nothing is saved or shown.
            if (itm == null) return;

            if ((int)itm.Tag != -1000)
            {
                // Choosing a real profile persists it: the stored settings are read, changed and
                // saved, then the in-memory copy is set to the same ID so both agree.
                PelroVel_DAL.UserSettings_Manager usm = new PelroVel_DAL.UserSettings_Manager();
                PelroVel_DAL.c_UserSettings newData = usm.GetUserSettings();
                
                newData.o_CurrentProfile = (int)itm.Tag;
                usm.SaveUserSettings(newData);

                NS_PelroVel.Model_Global.o_currUserSetting.o_CurrentProfile = (int)itm.Tag;

                // Both views restart from page 1 before refilling, so the newly chosen profile's
                // data is shown from its first page.
                NS_PelroVel.Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE = 1;
                NS_PelroVel.Model_Global.o_MainWindow.o_CategoriesView.FillOutCategories_Manager();

                NS_PelroVel.Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
                NS_PelroVel.Model_Global.o_MainWindow.o_LinksView.FillOutList_Manager();

                cb_Profile.Visibility = Visibility.Visible;
                tb_ProfileTxt.Visibility = Visibility.Hidden;
                btn_AddNewProfile.Visibility = Visibility.Hidden;
                btn_CancelAddNewProfile.Visibility = Visibility.Hidden;
                btn_DelProfile.Visibility = Visibility.Hidden;
            }
            else
            {
                btn_AddNewProfile.Content = "Add New";
                // A row right-clicked earlier is no longer the one Delete acts on.
                edit_cb_itm = new ComboBoxItem();

                cb_Profile.Visibility = Visibility.Hidden;
                tb_ProfileTxt.Visibility = Visibility.Visible;
                btn_AddNewProfile.Visibility = Visibility.Visible;
                btn_CancelAddNewProfile.Visibility = Visibility.Visible;
                btn_DelProfile.Visibility = Visibility.Visible;
            }
        }

        private void btn_CancelAddNewProfile_Click(object sender, RoutedEventArgs e)
        {
            cb_Profile.Visibility = Visibility.Visible;
            tb_ProfileTxt.Visibility = Visibility.Hidden;
            btn_AddNewProfile.Visibility = Visibility.Hidden;
            btn_CancelAddNewProfile.Visibility = Visibility.Hidden;
            btn_DelProfile.Visibility = Visibility.Hidden;

            // The selection handler is attached here, so moving to row 0 makes the first listed
            // profile current and reloads both views; with no profiles, row 0 is the add-row and
            // add mode opens again.
            cb_Profile.SelectedIndex = 0;
            tb_ProfileTxt.Text = "";

            isEditing = false;
        }

        private void btn_AddNewProfile_Click(object sender, RoutedEventArgs e)
        {
            PelroVel_DAL.Profile_Management profileManager = new PelroVel_DAL.Profile_Management();

            // isEditing is set only by a right-click on a row, so a click after choosing the
            // add-row inserts a new profile.
            if (!isEditing)
            {
                PelroVel_DAL.c_Profile newProfile = new PelroVel_DAL.c_Profile();
                newProfile.o_Profile_Name = tb_ProfileTxt.Text;
                newProfile.o_Date_Created = DateTime.Now;

                profileManager.AddNewProfile(newProfile);
            }
            else
            {
                //==edit

                PelroVel_DAL.c_Profile newProfile = profileManager.GetProfileByID((int)edit_cb_itm.Tag);
                // Only the name is replaced; the other fields of the stored profile are saved back
                // as fetched.
                newProfile.o_Profile_Name = tb_ProfileTxt.Text;

                profileManager.UpdateProfile(newProfile);
            }

            // The rebuild reselects the current profile with the handler detached, replacing the
            // add-row selection without reloading the views.
            InitializeProfiles();

            cb_Profile.Visibility = Visibility.Visible;
            tb_ProfileTxt.Visibility = Visibility.Hidden;
            btn_AddNewProfile.Visibility = Visibility.Hidden;
            btn_CancelAddNewProfile.Visibility = Visibility.Hidden;
            btn_DelProfile.Visibility = Visibility.Hidden;

            tb_ProfileTxt.Text = "";

            isEditing = false;
        }

        private void btn_DeleteProfile_Click(object sender, RoutedEventArgs e)
        {
            PelroVel_DAL.Profile_Management profileManager = new PelroVel_DAL.Profile_Management();
            PelroVel_DAL.c_Profile itm = new PelroVel_DAL.c_Profile();

            // Tag is null only for the placeholder item, that is, when no row has been
            // right-clicked since start or since the add-row was last chosen.
            if (edit_cb_itm.Tag != null)
            {
                itm = profileManager.GetProfileByID((int)edit_cb_itm.Tag);
                profileManager.RemoveProfile(itm.o_Profile_ID);
            }

            // If the removed profile was the current one, the rebuild finds no matching row to
            // select.
            InitializeProfiles();

            cb_Profile.Visibility = Visibility.Visible;
            tb_ProfileTxt.Visibility = Visibility.Hidden;
            btn_AddNewProfile.Visibility = Visibility.Hidden;
            btn_CancelAddNewProfile.Visibility = Visibility.Hidden;
            btn_DelProfile.Visibility = Visibility.Hidden;

            tb_ProfileTxt.Text = "";

            isEditing = false;
        }

        private void SearchLink_Click(object sender, RoutedEventArgs e)
        {
            SearchString = tb_SearchString.Text;

            Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
            // Links reload from page 1; unlike the Enter path, this path leaves MainTopText
            // unchanged.
            Model_Global.o_MainWindow.o_LinksView.FillOutList_SearchString(SearchString);
            Model_Global.o_MainWindow.o_LinksView.ShowContent();
            Model_Global.o_MainWindow.o_CategoriesView.HideContent();
        }

        private void TextBox1_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter submits; other keys just edit the box.
            if (e.Key == Key.Enter)
            {
                SearchString = tb_SearchString.Text;

                Model_Global.o_MainWindow.o_LinksView.MainTopText.Content = "Search: " + SearchString;
                Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
                Model_Global.o_MainWindow.o_LinksView.FillOutList_SearchString(SearchString);
                Model_Global.o_MainWindow.o_LinksView.ShowContent();
                Model_Global.o_MainWindow.o_CategoriesView.HideContent();
            }
        }

        public void ShowArchivedItems()
        {
            // The archive and profile holders are toggled as a pair; HideArhiveItems_CLICK
            // reverses this.
            ArchiveHolder.Visibility = Visibility.Visible;

            ProfilesHolder.Visibility = Visibility.Hidden;
            
        }

        private void HideArhiveItems_CLICK(object sender, RoutedEventArgs e)
        {
            ArchiveHolder.Visibility = Visibility.Hidden;

            ProfilesHolder.Visibility = Visibility.Visible;

            ComboBoxItem itm = (ComboBoxItem)(cb_Profile.SelectedItem);

            // Restore the current profile from the combo selection, then reload categories and
            // links for it. With no row selected the current profile stays.
            if (itm != null)
                NS_PelroVel.Model_Global.o_currUserSetting.o_CurrentProfile = (int)itm.Tag;

            NS_PelroVel.Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE = 1;
            NS_PelroVel.Model_Global.o_MainWindow.o_CategoriesView.FillOutCategories_Manager();

            // Unlike cb_Profile_SelectionChanged, the links page number is not reset here, so
            // links reload at their current page.
            NS_PelroVel.Model_Global.o_MainWindow.o_LinksView.FillOutList_Manager();
        }
    }
}
