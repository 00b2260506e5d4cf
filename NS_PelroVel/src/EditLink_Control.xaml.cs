/*
 * Edits one stored link in an overlay: the caller sets o_link_ID and calls Setup_EditLink, which
 * loads the link through Link_Manager and fills the name, category combo, preview image, keyword
 * labels, expiry list, value and browser icons from it. EditLink_Click reads those controls back
 * into the same o_currLink object. Along the way it may create a new category or copy the link's
 * image as a category cover, then saves through Link_Manager and, with sync on, starts a
 * background sync thread. Keyword labels are built at runtime and share a two-step delete:
 * hovering shows LinkDeleter, clicking it marks the label with a " - DELETE?" suffix and sets
 * isEdit, and a following click on the label removes the keyword. Images are files under
 * PelroVel\imgs in the Personal special folder, referred to by file name only. ShowContent and
 * HideContent toggle visibility together with the main window's isAddNewActive flag, and
 * CleanupControl resets the inputs after the editor closes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PelroVel_DAL;

namespace NS_PelroVel
{
    public partial class EditLink_Control : UserControl
    {
        /// <summary>
        /// Starts as an empty link so Setup_EditLink can still read its expiry and value when
        /// o_link_ID is 0; otherwise it is replaced by the record loaded from Link_Manager, and
        /// EditLink_Click writes every change back into this same object before saving it.
        /// </summary>
        private c_Link o_currLink = new c_Link();
        /// <summary>
        /// Id of the link to edit, set by the caller before Setup_EditLink; 0 skips loading the
        /// link, its image and its keywords.
        /// </summary>
        public int o_link_ID;
        /// <summary>
        /// Set to "VISIBLE" or "HIDDEN" only by ShowContent and HideContent.
        /// </summary>
        public string CatWindowState = "HIDDEN";
        Link_Manager o_linkManager = new Link_Manager();
        /// <summary>
        /// Size of the content panel that AlignContent subtracts from the settings window size.
        /// </summary>
        private int CONTENT_WIDTH = 520;
        private int CONTENT_HEIGHT = 430;
        /// <summary>
        /// Browser name picked by clicking an icon; empty means the save leaves the link's stored
        /// browser unchanged, and CleanupControl resets it to empty.
        /// </summary>
        protected string selected_Browser = "";
        /// <summary>
        /// True only from a click on LinkDeleter (DeleterBtn_Click) until the mouse leaves a
        /// keyword label; keyword_Click deletes only while it is true.
        /// </summary>
        bool isEdit;

        public EditLink_Control()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // Stretches the backdrop to the settings window size; AlignContent repeats this each
            // time Setup_EditLink runs.
            mainBack.Width = Model_Global.GetSettingsWindowWidth();
            mainBack.Height = Model_Global.GetSettingsWindowHeight();
        }

        public void Setup_EditLink()
        {
            try
            {
                AlignContent();

                if (o_link_ID != 0)
                {
                    o_currLink = o_linkManager.GetLinkByID(o_link_ID);
                    // Fills the category combo and selects the link's current category; the cover
                    // checkbox starts hidden until CheckIfNeedToShow_MakeCatCover shows it on
                    // selection change or hover.
                    Common.ComboBox_Assign_LinkCategories(ref comboBox1, o_currLink.o_category);
                    MakeCategoryCover.Visibility = Visibility.Hidden;

                    LinkName.Text = o_currLink.o_text;
                    labelLinkHref.Content = o_currLink.o_text;

                    try
                    {
                        // A missing or unreadable image file ends up in the inner catch below, so
                        // the rest of the form still loads.
                        String finPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\imgs\\" + o_currLink.o_img;
                        BitmapImage bi__temp = new BitmapImage();

                        using (FileStream stream = File.OpenRead(finPath))
                        {
                            bi__temp.BeginInit();
                            bi__temp.StreamSource = stream;
                            // OnLoad makes EndInit read the whole file into memory, which lets the
                            // using block close the stream while the bitmap stays usable.
                            bi__temp.CacheOption = BitmapCacheOption.OnLoad;
                            bi__temp.EndInit();
                        }

                        RefImage.Source = bi__temp;

                        // Wider-than-tall images are scaled to 256 wide, all others to 142 high,
                        // keeping the aspect ratio: 512x284 gives factor 0.5 and shows at 256x142,
                        // while 100x200 gives 142/200 = 0.71 and shows at 71x142.
                        double temp_Prop = 1;

                        if (bi__temp.Width > bi__temp.Height)
                        {
                            temp_Prop = 256.0 / bi__temp.Width;
                        }
                        else
                        {
                            temp_Prop = 142.0 / bi__temp.Height;
                        }

                        double nW = temp_Prop * bi__temp.Width;
                        double nH = temp_Prop * bi__temp.Height;

                        RefImage.Width = nW;
                        RefImage.Height = nH;
                    }

                    catch (Exception ex)
                    {
                        ErrorWriter.WriteError("EditLink_Control:Load Image Exception", ex.Message, "");
                    }

                    Keyword_Management o_KeywordManager = new Keyword_Management();
                    List<c_LinkKeyword> o_linkKeywords = o_KeywordManager.getLinkKeywords(o_link_ID);

                    KeywordEllipse.Visibility = Visibility.Visible;
                    // Removes labels from an earlier load, since Setup_EditLink runs again after a
                    // keyword is added.
                    KeywordsGrid.Children.Clear();

                    foreach (c_LinkKeyword o_LinkKey in o_linkKeywords)
                    {
                        Label temp_keyLabel = new Label();
                        // The "Key_" prefix plus keyword id is what ties a label back to its
                        // keyword: keyword_Click strips the first four characters to get the id,
                        // and the deleter button finds the label by this name.
                        temp_keyLabel.Name = "Key_" + o_LinkKey.keyword_id.ToString();
                        temp_keyLabel.VerticalAlignment = VerticalAlignment.Top;
                        temp_keyLabel.HorizontalAlignment = HorizontalAlignment.Left;
                        temp_keyLabel.Margin = new Thickness(3, 3, 0, 0);
                        temp_keyLabel.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
                        temp_keyLabel.Background = Brush_Manager.BRUSH_Gray_2e2e2e();
                        temp_keyLabel.Content = o_LinkKey.keyword_name;
                        temp_keyLabel.Cursor = Cursors.Hand;
                        temp_keyLabel.MouseUp += new MouseButtonEventHandler(keyword_Click);
                        temp_keyLabel.MouseEnter += new MouseEventHandler(keyword_MouseEnter);
                        temp_keyLabel.MouseLeave += new MouseEventHandler(keyword_MouseLeave);
                        KeywordsGrid.Children.Add(temp_keyLabel);
                    }


                    // The "+" button is added after the keyword labels so it sits last in
                    // KeywordsGrid; it opens the add-keyword panel.
                    Button temp_Keword_Add_Button = new Button();
                    temp_Keword_Add_Button.Width = 26;
                    temp_Keword_Add_Button.Height = 26;
                    temp_Keword_Add_Button.VerticalAlignment = VerticalAlignment.Top;
                    temp_Keword_Add_Button.HorizontalAlignment = HorizontalAlignment.Left;
                    temp_Keword_Add_Button.Margin = new Thickness(3, 3, 0, 0);
                    temp_Keword_Add_Button.Content = "+";
                    temp_Keword_Add_Button.Cursor = Cursors.Hand;
                    temp_Keword_Add_Button.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
                    temp_Keword_Add_Button.SetResourceReference(Button.StyleProperty, "InformButton");
                    temp_Keword_Add_Button.Click += new RoutedEventHandler(addNewKeyword_Click);

                    KeywordsGrid.Children.Add(temp_Keword_Add_Button);

                    // The archived flag is a string: "1" checks the box, any other value clears
                    // it.
                    if (o_currLink.o_archived == "1")
                    {
                        cb_ArchiveItem.IsChecked = true;
                    }
                    else
                    {
                        cb_ArchiveItem.IsChecked = false;
                    }
                }


                // Year 1900 marks a link that never expires; then t_Span stays zero, so none of
                // the day items below is selected.
                TimeSpan t_Span = new TimeSpan();

                if (o_currLink.o_dateExipred.Year != 1900)
                {
                    t_Span = o_currLink.o_dateExipred - DateTime.Now;
                }

                expCont.Items.Clear();

                // Items are laid out so that the item for n days (n of 2 or more) sits at index
                // n+1: Never at 0, "0 days" at 1, "1 day" at 2. Tag holds the day count, -1 for
                // Never, and EditLink_Click reads it back.
                ComboBoxItem cmi_Never = new ComboBoxItem();
                cmi_Never.Content = "Never";
                cmi_Never.Tag = -1;
                cmi_Never.Foreground = Brush_Manager.BRUSH_DropDownBlack();
                expCont.Items.Add(cmi_Never);

                if (o_currLink.o_dateExipred.Year == 1900)
                {
                    expCont.SelectedIndex = 0;
                }

                ComboBoxItem cmi_Today = new ComboBoxItem();
                cmi_Today.Content = "0 days";
                cmi_Today.Tag = 0;
                cmi_Today.Foreground = Brush_Manager.BRUSH_DropDownBlack();
                expCont.Items.Add(cmi_Today);

                // "0 days" is picked only when less than a day but at least one full hour remains;
                // with under an hour left nothing is selected.
                if (t_Span.Days == 0 && t_Span.Hours > 0)
                {
                    expCont.SelectedIndex = 1;
                }

                ComboBoxItem cmi_Day = new ComboBoxItem();
                cmi_Day.Content = "1 day";
                cmi_Day.Tag = 1;
                cmi_Day.Foreground = Brush_Manager.BRUSH_DropDownBlack();
                expCont.Items.Add(cmi_Day);

                if (t_Span.Days == 1)
                {
                    expCont.SelectedIndex = 2;
                }

                for (int i = 2; i < 30; i++)
                {
                    ComboBoxItem cmi_Days = new ComboBoxItem();
                    cmi_Days.Content = i.ToString() + " days";
                    cmi_Days.Tag = i;
                    cmi_Days.Foreground = Brush_Manager.BRUSH_DropDownBlack();
                    expCont.Items.Add(cmi_Days);

                    // Example: 5 days and some hours left gives Days 5, so index 6, the "5 days"
                    // item, is selected.
                    if (t_Span.Days == i)
                    {
                        expCont.SelectedIndex = i+1;
                    }
                }

                ValueTxt.Text = o_currLink.o_value.ToString();

                SetupBrowsers();

                // Sync counts as on only when the flag is "1" and a user GUID is set;
                // EditLink_Click uses the same test before starting a sync thread.
                if (Model_Global.o_currUserSetting.o_SyncEnabled == "1" && Model_Global.o_currUserSetting.o_User_GUID != "")
                {
                    lbl_Sync.Content = "Sync: ON";
                }
                else
                {
                    lbl_Sync.Content = "Sync: OFF";
                }
            }
            catch (Exception Exc)
            {
                // A failure while filling the form is logged here, and the fields not yet reached
                // keep whatever they showed before.
                ErrorWriter.WriteError("EditLink_Control:UserControl_Loaded", Exc.Message, "");
            }
        }

        /// <summary>
        /// Resets the inputs and hides the keyword popups once the editor is left; the expiry list
        /// and value box are not touched here and are refilled by the next Setup_EditLink.
        /// </summary>
        private void CleanupControl()
        {
            LinkName.Text = "";
            comboBox1.SelectedIndex = 0;
            NewCatTextBox.Text = "";
            comboBox1.Visibility = Visibility.Visible;
            NewCatTextBox.Visibility = Visibility.Hidden;
            labelLinkHref.Content = "";
            TurnOffAllBrowsers();
            selected_Browser = "";
            MakeCategoryCover.IsChecked = false;
            LinkDeleter.Margin = new Thickness(0, 0, 0, 0);
            LinkDeleter.Visibility = Visibility.Hidden;
            AddNewKeywordCont.Visibility = Visibility.Hidden;
            AddNewKeywordBack.Visibility = Visibility.Hidden;
            LinkDeleter.Visibility = Visibility.Hidden;
            KeywordsGrid.Children.Clear();
        } // Cleaning fields

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Discards the form without saving: clears the inputs, shows the links list, then
                // hides this control.
                CleanupControl();
                Model_Global.o_MainWindow.o_LinksView.ShowContent();
                HideContent();
            }
            catch (Exception)
            {
                ErrorWriter.WriteError("EditLink_Control:Cancel_Click", "Cancel_Click", "");
            }
        } // Cancel_Click

        private void EditLink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                c_Category o_NewCat = new c_Category();

                // The selected entry's Tag decides the case: -1 is the new-category entry, an
                // entry drawn with the red list brush carries a profile id, and any other entry
                // carries a category id. With nothing selected the link keeps its category.
                ComboBoxItem selItem = (ComboBoxItem)comboBox1.SelectedItem;

                if (selItem != null)
                {
                    if ((int)selItem.Tag == -1)
                    {
                        // With the new-category entry picked but an empty name, the category is
                        // left as it was.
                        if (NewCatTextBox.Text != "")
                        {
                            String finPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                            String imgName = Guid.NewGuid().ToString();
                            // The new category gets its own copy of the link's image under a fresh
                            // GUID name. If the link's image file is missing, CopyTo throws and
                            // the outer catch logs it before anything is saved.
                            FileInfo fInfo = new FileInfo(finPath + "\\PelroVel\\imgs\\" + o_currLink.o_img);
                            fInfo.CopyTo(finPath + "\\PelroVel\\imgs\\" + imgName + ".png");
                            
                            o_NewCat.o_img = imgName + ".png";
                            o_NewCat.o_name = NewCatTextBox.Text;
                            o_NewCat.o_order = 1;

                            // A zero current profile leaves the new category's profile id at the
                            // c_Category default.
                            if (Model_Global.o_currUserSetting.o_CurrentProfile != 0)
                            {
                                o_NewCat.o_profile_id = Model_Global.o_currUserSetting.o_CurrentProfile;
                            }

                            Category_Manager o_CatManage = new Category_Manager();
                            // UpdateCategoryOrder receives the new category and the first entry of
                            // the custom-ordered list before AddNewCategory inserts it; an empty
                            // list makes the [0] index throw, and the outer catch then stops the
                            // save.
                            List<c_Category> o_CategoryList = o_CatManage.GetCategoriesList("CustomOrder","0");

                            o_CatManage.UpdateCategoryOrder(o_NewCat,o_CategoryList[0]);

                            // AddNewCategory's return value becomes the link's category id, and
                            // the combo is refilled so it lists and selects the new category.
                            o_currLink.o_category = o_CatManage.AddNewCategory(o_NewCat);
                            Model_Global.o_MainWindow.o_CategoriesView.ReInitialize_PagingButtons();
                            Model_Global.o_MainWindow.o_CategoriesView.FillOutCategories_Manager();

                            Common.ComboBox_Assign_LinkCategories(ref comboBox1, o_currLink.o_category);
                        }
                    }
                    else if (selItem.Foreground == Brush_Manager.BRUSH_List_RedFont())
                    {
                        // Moving to a profile clears the category (0) and takes the profile id
                        // straight from the Tag.
                        o_currLink.o_category = 0;
                        o_currLink.o_profile_id = (int)selItem.Tag;
                    }
                    else
                    {
                        o_currLink.o_category = (int)selItem.Tag;

                        Category_Manager o_CatManage = new Category_Manager();
                        // For an ordinary category the link's profile follows the profile stored
                        // on that category.
                        o_currLink.o_profile_id = o_CatManage.GetCategoryByID(o_currLink.o_category).o_profile_id;
                    }
                }

                // The cover step runs after the category choice above, so it applies to the newly
                // chosen or newly created category.
                if (MakeCategoryCover.IsChecked == true)
                {
                    Category_Manager o_CatManage = new Category_Manager();

                    c_Category o_catTemp = o_CatManage.GetCategoryByID(o_currLink.o_category);

                    // The old cover file is deleted first unless it is the shared default image,
                    // which is never deleted here.
                    if (o_catTemp.o_img != "Fav-LinksDefault.png")
                    {
                        String docsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        FileInfo fInfo = new FileInfo(docsPath + "\\PelroVel\\imgs\\" + o_catTemp.o_img);

                        if (fInfo.Exists == true)fInfo.Delete();

                    }

                    // The cover always gets a fresh GUID file name; the next lines either copy the
                    // link's image to it or fall back to the default.
                    o_catTemp.o_img = Guid.NewGuid() + ".png";

                    if (o_currLink.o_img != "Fav-LinksDefault.png")
                    {
                        String docsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        FileInfo fInfo = new FileInfo(docsPath + "\\PelroVel\\imgs\\" + o_currLink.o_img);

                        if (fInfo.Exists)
                            fInfo.CopyTo(docsPath + "\\PelroVel\\imgs\\" + o_catTemp.o_img);
                        else
                            o_catTemp.o_img = "Fav-LinksDefault.png";
                    }
                    else
                    {
                        // A link without its own image gives the category the shared default.
                        o_catTemp.o_img = "Fav-LinksDefault.png";
                    }


                    
                    o_CatManage.UpdateCategory(o_catTemp);
                    Model_Global.o_MainWindow.o_CategoriesView.ReInitialize_PagingButtons();
                    Model_Global.o_MainWindow.o_CategoriesView.FillOutCategories_Manager();
                }



                // An empty name box keeps the stored name instead of blanking it.
                if (LinkName.Text != "")
                {
                    o_currLink.o_text = LinkName.Text;
                }

                if (selected_Browser != "")
                {
                    o_currLink.o_browser = selected_Browser;
                }

                // Unchecked stores an empty string rather than "0".
                if (cb_ArchiveItem.IsChecked == true)
                {
                    o_currLink.o_archived = "1";
                }
                else
                {
                    o_currLink.o_archived = "";
                }

                // Whole days still left on the stored expiry, recomputed at save time; stays zero
                // for a never-expiring link.
                TimeSpan t_Span = new TimeSpan();

                if (o_currLink.o_dateExipred.Year != 1900)
                {
                    t_Span = o_currLink.o_dateExipred - DateTime.Now;
                }
                // 1 January 1900 is the never-expires marker.
                DateTime dt = new DateTime(1900, 1, 1);
                
                ComboBoxItem selExp = (ComboBoxItem)expCont.SelectedItem;

                // An empty selection (an expiry already past, or 30 or more days away) keeps the
                // stored expiry; "Never" stores the 1900 marker.
                if (selExp != null && (int)selExp.Tag >= 0)
                {

                    // The expiry is rewritten only when the chosen day count differs from the
                    // whole days still left, or the link is stored as never expiring. This way,
                    // saving without touching the box keeps the original time instead of
                    // restarting it from now.
                    if (o_currLink.o_dateExipred.Year == 1900 || t_Span.Days != (int)selExp.Tag)
                    {
                        // Example: a link with 5 days and 3 hours left and "2 days" selected gives
                        // Days 5, not 2, so the expiry becomes now plus 2 days; leaving "5 days"
                        // selected keeps the stored time.
                        dt = DateTime.Now.AddDays((int)selExp.Tag);
                        o_currLink.o_dateExipred = dt;
                    }
                }
                else if (selExp != null)
                {
                    o_currLink.o_dateExipred = dt;
                }

                double val = 0;
                // Text that does not parse as a double keeps the stored value.
                if (double.TryParse(ValueTxt.Text, out val))
                {
                    o_currLink.o_value = val;
                }


                Link_Manager o_linkMan = new Link_Manager();
                o_linkMan.UpdateLink(o_currLink);

                if (Model_Global.o_currUserSetting.o_SyncEnabled == "1" && Model_Global.o_currUserSetting.o_User_GUID != "")
                {
                    // The sync runs on a new thread that receives the user GUID and the link in an
                    // object array, in that order; the save does not wait for it, so the list
                    // refresh below can happen before the sync finishes.
                    SyncManager syncMgr = new SyncManager();
                    object[] objSend = new object[2];
                    objSend[0] = Model_Global.o_currUserSetting.o_User_GUID;
                    objSend[1] = o_currLink;
                    System.Threading.Thread Thr_SyncItemEdit = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(syncMgr.SyncSingleFile_Edit));
                    Thr_SyncItemEdit.Start(objSend);
                }

                // The links list is shown and this control hidden, then the list is refilled with
                // the saved data, and only then are the inputs cleared.
                Model_Global.o_MainWindow.o_LinksView.ShowContent();
                HideContent();

                Model_Global.o_MainWindow.o_LinksView.FillOutList_Manager();
                CleanupControl();
            }
            catch (Exception Exc)
            {
                ErrorWriter.WriteError("EditLink_Control:SaveItem_Click", Exc.Message, "");
            }
        } // EditLink_Click

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ComboBoxItem selItem = (ComboBoxItem)comboBox1.SelectedItem;

                if (selItem != null)
                {
                    // Picking the new-category entry swaps the combo for the name text box and its
                    // back button; any other entry swaps them back.
                    if ((int)selItem.Tag == -1)
                    {
                        comboBox1.Visibility = Visibility.Hidden;
                        NewCatTextBox.Visibility = Visibility.Visible;
                        NewCat_BackBtn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        comboBox1.Visibility = Visibility.Visible;
                        NewCatTextBox.Visibility = Visibility.Hidden;
                        NewCat_BackBtn.Visibility = Visibility.Hidden;
                    }
                }

                CheckIfNeedToShow_MakeCatCover();
            }
            catch (Exception Exc)
            {
                ErrorWriter.WriteError("EditLink_Control:comboBox1_SelectionChanged", Exc.Message, "");
            }
        }

        private void NewCat_BackBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            comboBox1.Visibility = Visibility.Visible;
            NewCatTextBox.Visibility = Visibility.Hidden;
            NewCat_BackBtn.Visibility = Visibility.Hidden;
            // Selecting index 0 raises SelectionChanged, which reruns the swap and cover-checkbox
            // logic for that entry.
            comboBox1.SelectedIndex = 0;
        }

        private void comboBox1_MouseEnter(object sender, MouseEventArgs e)
        {
            CheckIfNeedToShow_MakeCatCover();
        }// comboBox1_MouseEnter

        /// <summary>
        /// The cover checkbox is offered only for an ordinary category entry: it is hidden for the
        /// new-category entry and for red profile entries, and left unchanged when nothing is
        /// selected.
        /// </summary>
        private void CheckIfNeedToShow_MakeCatCover()
        {
            try
            {
                ComboBoxItem selItem = (ComboBoxItem)comboBox1.SelectedItem;

                if (selItem != null)
                {
                    if ((int)selItem.Tag != -1)
                    {
                        if (selItem.Foreground != Brush_Manager.BRUSH_List_RedFont())
                        {
                            MakeCategoryCover.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            MakeCategoryCover.Visibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        MakeCategoryCover.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception Exc)
            {
                ErrorWriter.WriteError("EditLink_Control:CheckIfNeedToShow_MakeCatCover", Exc.Message, "");
            }
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // The record is removed first, then its image file unless it is the shared default;
            // the view then returns to the refilled links list.
            o_linkManager.RemoveLink(o_currLink.o_id);
            //deleteImg
            if (o_currLink.o_img != "Fav-LinksDefault.png")
            {
                String docsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                FileInfo fInfo = new FileInfo(docsPath + "\\PelroVel\\imgs\\" + o_currLink.o_img);

                if (fInfo.Exists == true)fInfo.Delete();
            }


            Model_Global.o_MainWindow.o_LinksView.ShowContent();
            HideContent();

            Model_Global.o_MainWindow.o_LinksView.FillOutList_Manager();
        }

        #region CtrlFunctionality
        public void ShowContent()
        {
            try
            {
                this.Visibility = Visibility.Visible;
                // The main window's isAddNewActive is set while this editor shows and cleared by
                // HideContent; these two methods keep it and CatWindowState in step.
                Model_Global.o_MainWindow.isAddNewActive = true;
                CatWindowState = "VISIBLE";
            }
            catch (Exception Exc)
            {
                ErrorWriter.WriteError("AddNewLink_Control:ShowContent()", Exc.Message, "");
            }
        }

        public void HideContent()
        {
            try
            {
                this.Visibility = Visibility.Hidden;
                Model_Global.o_MainWindow.isAddNewActive = false;
                CatWindowState = "HIDDEN";
            }
            catch (Exception Exc)
            {
                ErrorWriter.WriteError("AddNewLink_Control:HideContent()", Exc.Message, "");
            }
        }

        private void AlignContent()
        {
            mainBack.Width = Model_Global.GetSettingsWindowWidth();
            mainBack.Height = Model_Global.GetSettingsWindowHeight();

            // Places the panel a third of the spare space from the left and top: a 1000x700 window
            // gives margins (1000-520)/3 = 160 and (700-430)/3 = 90, and a window smaller than the
            // panel gives negative margins.
            double MarLeft = (Model_Global.GetSettingsWindowWidth() - CONTENT_WIDTH) / 3;
            double MarTop = (Model_Global.GetSettingsWindowHeight() - CONTENT_HEIGHT) / 3;
            AddNewLinkMainCont.Margin = new Thickness(MarLeft, MarTop, 0, 0);
        }
        #endregion

        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Mirrors the name box into the preview label as the user types;
            // AddNewKeywordButton_Click detaches this handler while it appends to the name.
            labelLinkHref.Content = LinkName.Text;
        }

        private void chrome_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The string must match the o_BrowserName values that SetupBrowsers compares against.
            selected_Browser = "chrome";
            // Dims every icon before lighting the chosen one, so only one stays at full opacity.
            TurnOffAllBrowsers();
            chrome.Opacity = 1;
        }

        private void safari_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            selected_Browser = "safari";
            TurnOffAllBrowsers();
            safari.Opacity = 1;
        }

        private void ie_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            selected_Browser = "iexplore";
            TurnOffAllBrowsers();
            iexplore.Opacity = 1;
        }

        private void opera_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            selected_Browser = "opera";
            TurnOffAllBrowsers();
            opera.Opacity = 1;
        }

        private void firefox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            selected_Browser = "firefox";
            TurnOffAllBrowsers();
            firefox.Opacity = 1;
        }

        private void TurnOffAllBrowsers()
        {
            // 0.5 opacity marks an unselected browser, 1 the selected one.
            chrome.Opacity = 0.5;
            iexplore.Opacity = 0.5;
            firefox.Opacity = 0.5;
            safari.Opacity = 0.5;
            opera.Opacity = 0.5;
        }

        private void SetupBrowsers()
        {
            // Only browsers with a non-empty path in the user settings are shown, placed left to
            // right in settings order from 55 px in steps of 37: the first at 55, the second at
            // 92, the third at 129. Names not in the switch take no slot.
            List<c_Browser> b_List = Model_Global.o_currUserSetting.o_browsers_arr;
            int LeftMargin = 55;
            
            foreach(c_Browser b in b_List)
            {
                if (b.o_BrowserPath != "")
                {
                    switch (b.o_BrowserName)
                    {
                        case "chrome":
                            chrome.Visibility = Visibility.Visible;
                            chrome.Margin = new Thickness(LeftMargin, 0, 0, 0);
                            LeftMargin += 37;

                            // The link's stored browser is raised to full opacity.
                            if (o_currLink.o_browser == b.o_BrowserName) { chrome.Opacity = 1; }
                            break;
                        case "iexplore":
                            iexplore.Visibility = Visibility.Visible;
                            iexplore.Margin = new Thickness(LeftMargin, 0, 0, 0);
                            LeftMargin += 37;

                            if (o_currLink.o_browser == b.o_BrowserName) { iexplore.Opacity = 1; }
                            break;
                        case "firefox":
                            firefox.Visibility = Visibility.Visible;
                            firefox.Margin = new Thickness(LeftMargin, 0, 0, 0);
                            LeftMargin += 37;

                            if (o_currLink.o_browser == b.o_BrowserName) { firefox.Opacity = 1; }
                            break;
                        case "safari":
                            safari.Visibility = Visibility.Visible;
                            safari.Margin = new Thickness(LeftMargin, 0, 0, 0);
                            LeftMargin += 37;

                            if (o_currLink.o_browser == b.o_BrowserName) { safari.Opacity = 1; }
                            break;
                        case "opera":
                            opera.Visibility = Visibility.Visible;
                            opera.Margin = new Thickness(LeftMargin, 0, 0, 0);
                            LeftMargin += 37;

                            if (o_currLink.o_browser == b.o_BrowserName) { opera.Opacity = 1; }
                            break;
                    }
                }
            }
        }

        protected void keyword_Click(Object sender, EventArgs e)
        {
            // A label click either deletes the keyword from this link, when the label is marked "
            // - DELETE?" and isEdit is set, or leaves the editor to list the links for that
            // keyword.
            Label temp_OriginalKeyLabel = (Label)sender;
            Keyword_Management o_KeywordManager = new Keyword_Management();
            // Strips the four-character "Key_" prefix; a name that does not parse leaves the id at
            // 0.
            String temp_KeyId = temp_OriginalKeyLabel.Name.Substring(4, temp_OriginalKeyLabel.Name.Length - 4);
            int i_KeyID = 0;

            Int32.TryParse(temp_KeyId, out i_KeyID);

            if (isEdit && temp_OriginalKeyLabel.Content.ToString().Contains(" - DELETE?"))
            {
                // Removes the keyword by id for this link's id, then drops the label from the
                // grid.
                o_KeywordManager.RemoveLinkKeyword(i_KeyID, o_currLink.o_id);
                KeywordsGrid.Children.Remove(temp_OriginalKeyLabel);
            }
            else
            {
                this.CleanupControl();
                // The list view is reset to page 1 before filtering by keyword, so the results
                // open on their first page; the keyword's view count is then increased.
                Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
                Model_Global.o_MainWindow.o_LinksView.FillOutList_Keyword(i_KeyID);
                
                Model_Global.o_MainWindow.Clean_All_WindowContent();
                Model_Global.o_MainWindow.o_LinksView.ShowContent();

                o_KeywordManager.incViewNum(i_KeyID);

                try
                {
                    // The search holder's listener is switched off while its search-type combo is
                    // reset to the first entry and on again after, and the clear-filter button is
                    // shown; any exception here is swallowed so the keyword list still shows.
                    Model_Global.o_MainWindow.MainSearchHolder.DisableEventListener();
                    Model_Global.o_MainWindow.MainSearchHolder.cb_Search_For.SelectedIndex = 0;
                    Model_Global.o_MainWindow.MainSearchHolder.EnableEventListener();
                    Model_Global.o_MainWindow.MainSearchHolder.btn_ClearFilter.Visibility = Visibility.Visible;
                }
                catch { }
            }
        }

        protected void keyword_MouseEnter(Object sender, MouseEventArgs e)
        {
            Label temp_OriginalKeyLabel = (Label)sender;

            // A label already waiting for delete confirmation gets no deleter button.
            if (temp_OriginalKeyLabel.Content.ToString().Contains(" - DELETE?")) { return; }

            // TransformToAncestor gives the label's top-left corner in MainGrid1 coordinates; the
            // deleter goes 8 px inside its right edge and 4 px above it, so a label at (100, 50)
            // with width 60 puts it at (152, 46).
            Point keyAbsolutePos = temp_OriginalKeyLabel.TransformToAncestor(MainGrid1).Transform(new Point(0, 0));
            
            double xPosition = keyAbsolutePos.X + temp_OriginalKeyLabel.ActualWidth - 8;
            double yPosition = keyAbsolutePos.Y - 4;
            // The deleter's Name records which label it belongs to, as "DEL_" plus the label name;
            // DeleterBtn_Click strips that prefix to find the label again.
            LinkDeleter.Name = "DEL_" + temp_OriginalKeyLabel.Name;
            LinkDeleter.Margin = new Thickness(xPosition, yPosition, 0, 0);
            LinkDeleter.Visibility = Visibility.Visible;
        }

        protected void keyword_MouseLeave(Object sender, MouseEventArgs e)
        {
            Label temp_OriginalKeyLabel = (Label)sender;

            // Leaving a label cancels a pending delete: the suffix is removed and isEdit cleared,
            // so the next click on it searches instead of deleting.
            if (temp_OriginalKeyLabel.Content.ToString().Contains(" - DELETE?"))
            {
                temp_OriginalKeyLabel.Content = temp_OriginalKeyLabel.Content.ToString().Replace(" - DELETE?", "");
            }

            isEdit = false;
        }

        protected void DeleterBtn_Click(Object sender, RoutedEventArgs e)
        {
            String tempKeyLabelName = LinkDeleter.Name.Replace("DEL_", "");

            foreach (Object tempObj in KeywordsGrid.Children)
            {
                if (tempObj.GetType() == typeof(Label))
                {
                    Label tempLabel = (Label)tempObj;

                    // Only the label named by the deleter is marked, and the suffix check stops it
                    // being appended twice.
                    if (tempLabel.Name == tempKeyLabelName && !tempLabel.Content.ToString().Contains(" - DELETE?"))
                    {
                        tempLabel.Content = tempLabel.Content + " - DELETE?";
                        isEdit = true;
                    }
                }
            }

            // The deleter is hidden and moved back to the corner after each use.
            LinkDeleter.Margin = new Thickness(0, 0, 0, 0);
            LinkDeleter.Visibility = Visibility.Hidden;
        }

        protected void addNewKeyword_Click(Object sender, RoutedEventArgs e)
        {
            AddNewKeywordCont.Visibility = Visibility.Visible;
            AddNewKeywordBack.Visibility = Visibility.Visible;
        }

        private void CancelAddNewKeywordButton_Click(object sender, RoutedEventArgs e)
        {
            AddNewKeywordCont.Visibility = Visibility.Hidden;
            AddNewKeywordBack.Visibility = Visibility.Hidden;
        }

        private void AddNewKeywordButton_Click(object sender, RoutedEventArgs e)
        {
            Keyword_Management myKeyManager = new Keyword_Management();

            // Only an empty box or a single space is rejected; other whitespace-only text is
            // accepted.
            if (AddNewKeyword_txt.Text == "" || AddNewKeyword_txt.Text == " ") { return; }

            c_Keyword NewKey = new c_Keyword();
            NewKey.keyword_name = AddNewKeyword_txt.Text;

            int insert_Key_Id = myKeyManager.AddNewKeyword(NewKey);

            // The keyword is appended to the link name after " | " with the preview handler
            // detached, so labelLinkHref is not updated by this append; this happens before the
            // returned id is checked.
            LinkName.TextChanged -= new TextChangedEventHandler(textBox1_TextChanged);
            LinkName.Text += " | " + AddNewKeyword_txt.Text;
            LinkName.TextChanged += new TextChangedEventHandler(textBox1_TextChanged);

            // Only a positive id from AddNewKeyword links the keyword, saves the link with its new
            // name and reruns Setup_EditLink, which reloads the link by o_link_ID and rebuilds the
            // keyword labels; otherwise the appended name stays only in the text box.
            if (insert_Key_Id > 0)
            {
                c_LinkKeyword NewLinkKey = new c_LinkKeyword();
                NewLinkKey.keyword_id = insert_Key_Id;
                NewLinkKey.link_id = o_currLink.o_id;
                NewLinkKey.keyword_name = NewKey.keyword_name;

                myKeyManager.AddNewLinkKeyword(NewLinkKey);

                AddNewKeyword_txt.Text = "";

                Link_Manager linkManager = new Link_Manager();
                o_currLink.o_text = LinkName.Text;
                linkManager.UpdateLink(o_currLink);
                
                Setup_EditLink();
            }
        }

    }
}
