/*
 * Captures the primary screen to a PNG file and fills WPF combo boxes with a grouped list of
 * profiles and link categories. The three combo methods follow one pattern. Each loads all
 * categories (in the user's order setting) and all profiles (newest first) through the data layer,
 * then clears the box. It adds "All Links" tagged 0, then profile headers each followed by its
 * indented categories, and ends with "Add New" tagged -1. The shared current-profile setting
 * decides which profiles appear: 0 lists every profile plus the categories without a profile, and
 * any other value lists only that profile. The overloads differ in preselecting a category by ID
 * or filtering the items by text, and each method logs its own exceptions instead of throwing.
 */
using PelroVel_DAL;
using NS_PelroVel.application_run_sequence;
using NS_PelroVel.Controls;
using NS_PelroVel.Controls.SettingsWizard;
using NS_PelroVel.Windows;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace NS_PelroVel
{
    /// <summary>
    /// Holds only static helpers, so the empty instance constructor sets up no state.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Common()
        {
            
        }



        //:----------------------------------------------:\\
        #region ...[capture screen]...

        /// <summary>
        /// Capture the PRINT SCREEN
        /// </summary>
        public static void Capture_Screen()
        {
            // Any failure in capturing or saving is logged and swallowed, so a caller gets no
            // signal that no file was written.
            try
            {

                // The bitmap takes the pixel size of the primary screen only, so other monitors
                // are not captured.
                Bitmap screenshot = new Bitmap(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
                Graphics graphics = Graphics.FromImage(screenshot);
                // Copies a block the size of the bitmap, starting at screen coordinate (0,0), into
                // the bitmap's top-left corner.
                graphics.CopyFromScreen(0, 0, 0, 0, screenshot.Size);
                // The Graphics can be released before saving because the pixels already sit in the
                // bitmap.
                graphics.Dispose();

                // The file goes to Documents\PelroVel\imgs and is overwritten on each call. If
                // the folder does not exist, Save throws and the error is logged below.
                string location_str = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\imgs\\";
                screenshot.Save(location_str + "printscreen.png", System.Drawing.Imaging.ImageFormat.Png);
                screenshot.Dispose();
            }
            catch (Exception eH)
            {
                // Only the exception message is logged, with no stack trace.
                ErrorWriter.WriteError("Common:Capture_Screen", eH.Message, "");
            }


        }

        #endregion


        //:----------------------------------------------:\\
        #region ...[Category managment]...


        /// <summary>
        /// Assign Link Categories
        /// </summary>
        public static void ComboBox_Assign_LinkCategories(ref ComboBox comboBox1)
        {

            // If anything throws, the box keeps what it held at that moment: its old items if
            // loading fails before Clear, or a partly built list after it.
            try
            {
                //1. Get the Categories list
                Category_Manager cat_man = new Category_Manager();
                // The categories come back in the order set by o_Order, and each group keeps that
                // order because the loop walks this list as returned.
                List<c_Category> allCategories = cat_man.GetCategoriesList(Model_Global.o_currUserSetting.o_Order, "0");

                //2. Get the Profiles List
                Profile_Management prof_Man = new Profile_Management();
                // "NewToOld" sets the order in which the profile groups appear in the box.
                List<c_Profile> allProfiles = prof_Man.GetProfilesList("NewToOld");

                // Clearing first makes a repeated call rebuild the list instead of appending to
                // it.
                comboBox1.Items.Clear();


                // "All Links" is always index 0 and carries Tag 0.
                ComboBoxItem cbi_Cat_All = new ComboBoxItem();
                cbi_Cat_All.Content = "All Links";
                cbi_Cat_All.Tag = 0;
                cbi_Cat_All.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DropDownBlack();
                comboBox1.Items.Add(cbi_Cat_All);



                // A current profile of 0 lists every profile and then the categories that have no
                // profile. Any other value takes the else branch and lists one profile only.
                if (Model_Global.o_currUserSetting.o_CurrentProfile == 0)
                {
                    foreach (c_Profile curProf in allProfiles)
                    {
                        // Profile ID 0 gets no header. Categories with profile ID 0 are listed
                        // after all the groups instead.
                        if (curProf.o_Profile_ID != 0)
                        {
                            ComboBoxItem cbi_Prof_curProf = new ComboBoxItem();
                            cbi_Prof_curProf.Content = curProf.o_Profile_Name;
                            cbi_Prof_curProf.Tag = curProf.o_Profile_ID;
                            // Headers stand out by a larger font, red text and a gray background,
                            // while categories are indented by two leading spaces.
                            cbi_Prof_curProf.FontSize = 14;
                            cbi_Prof_curProf.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_List_RedFont();
                            cbi_Prof_curProf.Background = PelroVel_DAL.Brush_Manager.BRUSH_Gray_EDEDED();

                            comboBox1.Items.Add(cbi_Prof_curProf);


                            // Categories are matched to a header by o_profile_id, so a category
                            // whose profile ID is neither 0 nor a listed profile appears nowhere.
                            foreach (c_Category curCat in allCategories)
                            {
                                if (curProf.o_Profile_ID == curCat.o_profile_id)
                                {
                                    ComboBoxItem cbi_Cat_curCat = new ComboBoxItem();
                                    cbi_Cat_curCat.Content = "  " + curCat.o_name;
                                    cbi_Cat_curCat.Tag = curCat.o_id;
                                    cbi_Cat_curCat.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DarkBlue();

                                    comboBox1.Items.Add(cbi_Cat_curCat);
                                }


                            }
                        }
                    }

                    //6. Assign the categories without a profile

                    foreach (c_Category curCat in allCategories)
                    {
                        // A category with ID 0 is left out, so no category item shares Tag 0 with
                        // "All Links".
                        if (curCat.o_profile_id == 0 && curCat.o_id != 0)
                        {

                            ComboBoxItem cbi_Cat_curCat = new ComboBoxItem();
                            cbi_Cat_curCat.Content = "  " + curCat.o_name;
                            cbi_Cat_curCat.Tag = curCat.o_id;
                            cbi_Cat_curCat.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DarkBlue();

                            comboBox1.Items.Add(cbi_Cat_curCat);
                        }
                    }


                }
                else
                {

                    //1. Assign the categories from the current PROFILE
                    foreach (c_Profile curProf in allProfiles)
                    {
                        // If no profile has the current ID, only "All Links" and "Add New" are
                        // listed. This branch never lists categories without a profile.
                        if (curProf.o_Profile_ID == Model_Global.o_currUserSetting.o_CurrentProfile)
                        {

                            ComboBoxItem cbi_Prof_curProf = new ComboBoxItem();
                            cbi_Prof_curProf.Content = curProf.o_Profile_Name;
                            cbi_Prof_curProf.Tag = curProf.o_Profile_ID;
                            cbi_Prof_curProf.FontSize = 14;
                            cbi_Prof_curProf.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_List_RedFont();
                            cbi_Prof_curProf.Background = PelroVel_DAL.Brush_Manager.BRUSH_Gray_EDEDED();

                            comboBox1.Items.Add(cbi_Prof_curProf);


                            foreach (c_Category curCat in allCategories)
                            {
                                if (curProf.o_Profile_ID == curCat.o_profile_id)
                                {
                                    ComboBoxItem cbi_Cat_curCat = new ComboBoxItem();
                                    cbi_Cat_curCat.Content = "  " + curCat.o_name;
                                    cbi_Cat_curCat.Tag = curCat.o_id;
                                    cbi_Cat_curCat.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DarkBlue();

                                    comboBox1.Items.Add(cbi_Cat_curCat);
                                }


                            }
                        }
                    }
                }
                //#4. Assign the ADD NEW PROFILE

                ComboBoxItem cbi_Prof_p = new ComboBoxItem();
                cbi_Prof_p.Content = "Add New";
                // "Add New" is always the last item, tagged -1, and it is added in both branches
                // even when there are no profiles or categories.
                cbi_Prof_p.Tag = -1;
                cbi_Prof_p.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DropDownBlack();

                comboBox1.Items.Add(cbi_Prof_p);


            }
            catch (Exception eX1)
            {
                // All three combo methods log under this same label, so a log entry does not show
                // which of them failed.
                ErrorWriter.WriteError("FavLink_Control:AssignCategories", eX1.Message, "");
            }


        }

        /// <summary>
        /// SELECT Link Categories COMBO BOX
        /// </summary>
        public static void ComboBox_Assign_LinkCategories(ref ComboBox comboBox1, int p_category)
        {

            // Builds the same list as the overload above and also selects the item whose category
            // ID equals p_category, tracking the index each item receives as it is added.
            try
            {
                //1. Get the Categories list
                Category_Manager cat_man = new Category_Manager();
                List<c_Category> allCategories = cat_man.GetCategoriesList(Model_Global.o_currUserSetting.o_Order, "0");


                //2. Get the Profiles List
                Profile_Management prof_Man = new Profile_Management();
                List<c_Profile> allProfiles = prof_Man.GetProfilesList("NewToOld");

                comboBox1.Items.Clear();


                ComboBoxItem cbi_Cat_All = new ComboBoxItem();
                cbi_Cat_All.Content = "All Links";
                cbi_Cat_All.Tag = 0;
                cbi_Cat_All.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DropDownBlack();
                comboBox1.Items.Add(cbi_Cat_All);



                if (Model_Global.o_currUserSetting.o_CurrentProfile == 0)
                {

                    // cat_Index is the index the next added item will take, starting after "All
                    // Links" at 0. For example, profile A with categories x and y, then profile B
                    // with z, gives A=1, x=2, y=3, B=4, z=5, and a first unprofiled category then
                    // takes 6.
                    int cat_Index = 1;


                    foreach (c_Profile curProf in allProfiles)
                    {
                        if (curProf.o_Profile_ID != 0)
                        {
                            ComboBoxItem cbi_Prof_curProf = new ComboBoxItem();
                            cbi_Prof_curProf.Content = curProf.o_Profile_Name;
                            cbi_Prof_curProf.Tag = curProf.o_Profile_ID;
                            cbi_Prof_curProf.FontSize = 14;
                            cbi_Prof_curProf.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_List_RedFont();
                            cbi_Prof_curProf.Background = PelroVel_DAL.Brush_Manager.BRUSH_Gray_EDEDED();

                            comboBox1.Items.Add(cbi_Prof_curProf);

                            // A header advances the index but is never selected, because
                            // p_category is compared with category IDs only.
                            cat_Index = cat_Index + 1;


                            foreach (c_Category curCat in allCategories)
                            {
                                if (curProf.o_Profile_ID == curCat.o_profile_id)
                                {
                                    ComboBoxItem cbi_Cat_curCat = new ComboBoxItem();
                                    cbi_Cat_curCat.Content = "  " + curCat.o_name;
                                    cbi_Cat_curCat.Tag = curCat.o_id;

                                    cbi_Cat_curCat.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DarkBlue();

                                    comboBox1.Items.Add(cbi_Cat_curCat);
                                    if (p_category == curCat.o_id)
                                    {
                                        // If several categories share the ID, the last one added
                                        // stays selected. If none match, this method sets no
                                        // selection.
                                        comboBox1.SelectedIndex = cat_Index;
                                    }

                                    cat_Index = cat_Index + 1;
                                }


                            }
                        }
                    }


                    foreach (c_Category curCat in allCategories)
                    {
                        if (curCat.o_profile_id == 0 && curCat.o_id != 0)
                        {

                            ComboBoxItem cbi_Cat_curCat = new ComboBoxItem();
                            // Unlike grouped categories, the categories without a profile are not
                            // indented here, although the first overload does indent them.
                            cbi_Cat_curCat.Content = curCat.o_name;
                            cbi_Cat_curCat.Tag = curCat.o_id;

                            cbi_Cat_curCat.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DarkBlue();

                            comboBox1.Items.Add(cbi_Cat_curCat);
                            if (p_category == curCat.o_id)
                            {
                                // Continuing the example, an unprofiled category with ID equal to
                                // p_category is added at index 6 and becomes the selection.
                                comboBox1.SelectedIndex = cat_Index;
                            }

                            cat_Index = cat_Index + 1;
                        }
                    }


                }
                else
                {

                    //1. Assign the categories from the current PROFILE
                    int cat_Index = 1;



                    foreach (c_Profile curProf in allProfiles)
                    {
                        // Only the current profile's group is built here, so with the example
                        // above and the current profile set to B, B=1 and z=2.
                        if (curProf.o_Profile_ID == Model_Global.o_currUserSetting.o_CurrentProfile)
                        {

                            ComboBoxItem cbi_Prof_curProf = new ComboBoxItem();
                            cbi_Prof_curProf.Content = curProf.o_Profile_Name;
                            cbi_Prof_curProf.Tag = curProf.o_Profile_ID;
                            cbi_Prof_curProf.FontSize = 14;
                            cbi_Prof_curProf.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_List_RedFont();
                            cbi_Prof_curProf.Background = PelroVel_DAL.Brush_Manager.BRUSH_Gray_EDEDED();


                            comboBox1.Items.Add(cbi_Prof_curProf);

                            cat_Index = cat_Index + 1;


                            foreach (c_Category curCat in allCategories)
                            {
                                if (curProf.o_Profile_ID == curCat.o_profile_id)
                                {
                                    ComboBoxItem cbi_Cat_curCat = new ComboBoxItem();
                                    cbi_Cat_curCat.Content = "  " + curCat.o_name;
                                    cbi_Cat_curCat.Tag = curCat.o_id;

                                    cbi_Cat_curCat.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DarkBlue();

                                    comboBox1.Items.Add(cbi_Cat_curCat);

                                    if (p_category == curCat.o_id)
                                    {
                                        comboBox1.SelectedIndex = cat_Index;
                                    }
                                    cat_Index = cat_Index + 1;
                                }


                            }
                        }
                    }
                }
                //#4. Assign the ADD NEW PROFILE

                ComboBoxItem cbi_Prof_p = new ComboBoxItem();
                cbi_Prof_p.Content = "Add New";
                cbi_Prof_p.Tag = -1;
                cbi_Prof_p.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DropDownBlack();

                comboBox1.Items.Add(cbi_Prof_p);


            }
            catch (Exception eX1)
            {
                ErrorWriter.WriteError("FavLink_Control:AssignCategories", eX1.Message, "");
            }


        }




        /// <summary>
        /// SELECT Link Categories COMBO BOX
        /// </summary>
        public static void ComboBox_Select_LinkCategories(ref ComboBox comboBox1, string cat_text_filter)
        {

            // Builds the same grouped list but keeps only items whose lowercased text contains
            // cat_text_filter. The filter is compared as given, so only a lowercase filter matches
            // regardless of case. An empty filter keeps every item. A null filter throws at the
            // first Contains, which is logged, leaving only "All Links" in the box.
            try
            {
                //1. Get the Categories list
                Category_Manager cat_man = new Category_Manager();
                List<c_Category> allCategories = cat_man.GetCategoriesList(Model_Global.o_currUserSetting.o_Order, "0");


                //2. Get the Profiles List
                Profile_Management prof_Man = new Profile_Management();
                List<c_Profile> allProfiles = prof_Man.GetProfilesList("NewToOld");

                comboBox1.Items.Clear();


                ComboBoxItem cbi_Cat_All = new ComboBoxItem();
                cbi_Cat_All.Content = "All Links";
                cbi_Cat_All.Tag = 0;
                cbi_Cat_All.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DropDownBlack();
                comboBox1.Items.Add(cbi_Cat_All);



                if (Model_Global.o_currUserSetting.o_CurrentProfile == 0)
                {

                    // The index the next item added takes: it advances only when an item is added,
                    // after "All Links" at 0.
                    int cat_Index = 1;


                    foreach (c_Profile curProf in allProfiles)
                    {
                        if (curProf.o_Profile_ID != 0)
                        {
                            ComboBoxItem cbi_Prof_curProf = new ComboBoxItem();
                            cbi_Prof_curProf.Content = curProf.o_Profile_Name;
                            cbi_Prof_curProf.Tag = curProf.o_Profile_ID;
                            cbi_Prof_curProf.FontSize = 14;
                            cbi_Prof_curProf.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_List_RedFont();
                            cbi_Prof_curProf.Background = PelroVel_DAL.Brush_Manager.BRUSH_Gray_EDEDED();

                            // The header test does not depend on its categories. A profile whose
                            // name does not match is left out, while its matching categories are
                            // still added, indented, under whatever header came before.
                            if (curProf.o_Profile_Name.ToLower().Contains(cat_text_filter))
                            {
                                comboBox1.Items.Add(cbi_Prof_curProf);
                                cat_Index = cat_Index + 1;
                            }


                            foreach (c_Category curCat in allCategories)
                            {
                                if (curProf.o_Profile_ID == curCat.o_profile_id)
                                {
                                    ComboBoxItem cbi_Cat_curCat = new ComboBoxItem();
                                    cbi_Cat_curCat.Content = "  " + curCat.o_name;
                                    cbi_Cat_curCat.Tag = curCat.o_id;

                                    cbi_Cat_curCat.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DarkBlue();

                                    if (curCat.o_name.ToLower().Contains(cat_text_filter))
                                    {
                                        comboBox1.Items.Add(cbi_Cat_curCat);
                                        // The selection moves to each matching category as it is
                                        // added, so the last match ends up selected. A matching
                                        // header alone is never selected.
                                        comboBox1.SelectedIndex = cat_Index;
                                        cat_Index = cat_Index + 1;
                                    }
                                }


                            }
                        }
                    }


                    foreach (c_Category curCat in allCategories)
                    {
                        if (curCat.o_profile_id == 0 && curCat.o_id != 0)
                        {

                            ComboBoxItem cbi_Cat_curCat = new ComboBoxItem();
                            cbi_Cat_curCat.Content = curCat.o_name;
                            cbi_Cat_curCat.Tag = curCat.o_id;

                            cbi_Cat_curCat.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DarkBlue();

                            // Unprofiled categories are filtered by name like the others and shown
                            // without indentation.
                            if (curCat.o_name.ToLower().Contains(cat_text_filter))
                            {
                                comboBox1.Items.Add(cbi_Cat_curCat);
                                comboBox1.SelectedIndex = cat_Index;
                                cat_Index = cat_Index + 1;
                            }
                        }
                    }


                }
                else
                {

                    //1. Assign the categories from the current PROFILE
                    // The index the next item added takes: it advances only when an item is added,
                    // after "All Links" at 0.
                    int cat_Index = 1;



                    foreach (c_Profile curProf in allProfiles)
                    {
                        if (curProf.o_Profile_ID == Model_Global.o_currUserSetting.o_CurrentProfile)
                        {

                            ComboBoxItem cbi_Prof_curProf = new ComboBoxItem();
                            cbi_Prof_curProf.Content = curProf.o_Profile_Name;
                            cbi_Prof_curProf.Tag = curProf.o_Profile_ID;
                            cbi_Prof_curProf.FontSize = 14;
                            cbi_Prof_curProf.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_List_RedFont();
                            cbi_Prof_curProf.Background = PelroVel_DAL.Brush_Manager.BRUSH_Gray_EDEDED();

                            // Same header rule as the all-profiles branch: the current profile's
                            // categories can appear without their header.
                            if (curProf.o_Profile_Name.ToLower().Contains(cat_text_filter))
                            {
                                comboBox1.Items.Add(cbi_Prof_curProf);
                                cat_Index = cat_Index + 1;
                            }


                            foreach (c_Category curCat in allCategories)
                            {
                                if (curProf.o_Profile_ID == curCat.o_profile_id)
                                {
                                    ComboBoxItem cbi_Cat_curCat = new ComboBoxItem();
                                    cbi_Cat_curCat.Content = "  " + curCat.o_name;
                                    cbi_Cat_curCat.Tag = curCat.o_id;

                                    cbi_Cat_curCat.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DarkBlue();

                                    if (curCat.o_name.ToLower().Contains(cat_text_filter))
                                    {
                                        comboBox1.Items.Add(cbi_Cat_curCat);
                                        // As above, the last matching category of the current
                                        // profile ends up selected.
                                        comboBox1.SelectedIndex = cat_Index;
                                        cat_Index = cat_Index + 1;
                                    }
                                }


                            }
                        }
                    }
                }
                //#4. Assign the ADD NEW PROFILE

                ComboBoxItem cbi_Prof_p = new ComboBoxItem();
                cbi_Prof_p.Content = "Add New";
                // "Add New" is added without filtering, so it stays last even when nothing else
                // matches.
                cbi_Prof_p.Tag = -1;
                cbi_Prof_p.Foreground = PelroVel_DAL.Brush_Manager.BRUSH_DropDownBlack();

                comboBox1.Items.Add(cbi_Prof_p);


            }
            catch (Exception eX1)
            {
                // A failure here leaves the filtered list only partly built.
                ErrorWriter.WriteError("FavLink_Control:AssignCategories", eX1.Message, "");
            }


        }
        #endregion


    }
}
