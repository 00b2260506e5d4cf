/*
 * A category tile that sits on the categories grid and can be clicked, dragged to reorder, or
 * opened for editing. Load_UserControl must run after o_category is filled in: it hides the tile,
 * records its home margin, and starts a one-shot timer that loads the image and then shows the
 * tile. Left press, move and release drag the tile by rewriting its Margin in MainCategoriesHolder
 * coordinates. A release with no movement counts as a click; a release after a drag hands the drop
 * point to Check_If_User_Changed_Order, which rewrites order values through Category_Manager and
 * repages the view. A right click opens the edit overlay, whose Save, Delete and Cancel buttons
 * close it again, and the three bool fields hold the state these handlers share.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Threading;

using PelroVel_DAL;

namespace NS_PelroVel
{
    public partial class FavCategory_Control : UserControl
    {
        /// <summary>
        /// Shared mouse state: isEditMode blocks dragging and hover effects while the edit overlay
        /// is open, isLeftMouseDown marks a press that began on this tile, and isMoving marks that
        /// at least one move event arrived during that press.
        /// </summary>
        private bool isEditMode = false;
        private bool isLeftMouseDown = false;
        private bool isMoving = false;
        /// <summary>
        /// Z-index the tile had before the press; release and MouseLeave put it back.
        /// </summary>
        private int thisZindex;
        /// <summary>
        /// Pointer position at press time, truncated to whole units, in MainCategoriesHolder
        /// coordinates.
        /// </summary>
        private double Control_X;
        private double Control_Y;
        /// <summary>
        /// Margin at press time; MouseMove adds the pointer offset to these values.
        /// </summary>
        private double Control_Top;
        private double Control_Left;

        /// <summary>
        /// Persists rank, order, edits and removal of o_category.
        /// </summary>
        public Category_Manager o_catsManager = new Category_Manager();
        public c_Category o_category = new c_Category();
        /// <summary>
        /// Both events pass this tile as the sender.
        /// </summary>
        public event FavCategoryControlHandler ChooseCategory;
        public event FavCategoryControlHandler DeleteCategoryClick;

        /// <summary>
        /// Home margin captured in Load_UserControl; every drag ends by snapping back here, and any
        /// new order appears only after the view is repaged.
        /// </summary>
        private System.Windows.Point o_thisOriginalPosition = new System.Windows.Point(0, 0);
        /// <summary>
        /// Both timers are replaced with fresh instances in Load_UserControl.
        /// </summary>
        private System.Windows.Forms.Timer _effect_Timer = new System.Windows.Forms.Timer() ;
        private System.Windows.Forms.Timer _load_Timer = new System.Windows.Forms.Timer();
       
        
        public FavCategory_Control()
        {
            InitializeComponent();
        }

        public void Load_UserControl()
        {
            // Stays hidden until _load_Timer_Tick has loaded the image.
            this.Visibility = Visibility.Hidden;
            this.Cursor = Cursors.Hand;

            labelLinkHref.Content = o_category.o_name;
            isEditMode = false;
            isLeftMouseDown = false;
            isMoving = false;

            // Taken from the current Margin, so the caller must place the tile before calling this
            // method.
            o_thisOriginalPosition.X = this.Margin.Left;
            o_thisOriginalPosition.Y = this.Margin.Top;

            this._effect_Timer = new System.Windows.Forms.Timer();
            // Starts disabled; MouseEnter enables it to end the hover dimming after 80 ms.
            this._effect_Timer.Interval = 80;
            this._effect_Timer.Enabled = false;
            this._effect_Timer.Tick += new System.EventHandler(this._effect_Timer_Tick);

            // Next(10, 100) returns 10 to 99 inclusive, so tiles loaded together appear at
            // slightly different moments.
            int random_Milsecs = new System.Random().Next(10, 100);
            this._load_Timer = new System.Windows.Forms.Timer();
            this._load_Timer.Interval = random_Milsecs;
            this._load_Timer.Enabled = true;
            this._load_Timer.Tick += new System.EventHandler(this._load_Timer_Tick);
            this._load_Timer.Start();
        }

        private void _load_Timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the timer acts as a one-shot and the image is loaded only once.
            this._load_Timer.Enabled = false;
            this._load_Timer.Stop();

            // Images live under the user's Documents folder in PelroVel\imgs, named by
            // o_category.o_img.
            string fileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\imgs\\" + o_category.o_img;
            LoadImage(fileName);
            this.Opacity = 1;
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// OnLoad caching reads the whole image during EndInit, so the file is not kept open
        /// afterwards. Freezing makes the bitmap usable from any thread before it is posted to
        /// RefImage through the dispatcher. Any exception, such as a missing file, is swallowed and
        /// leaves RefImage as it was.
        /// </summary>
        private void LoadImage(string fname)
        {
            try
            {
                BitmapImage bmi = new BitmapImage();
                bmi.BeginInit();

                bmi.UriSource = new Uri(fname, UriKind.RelativeOrAbsolute);
                bmi.CacheOption = BitmapCacheOption.OnLoad;
                bmi.EndInit();

                bmi.Freeze() ;
                this.RefImage.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(
                    delegate
                    {
                        this.RefImage.Source = bmi;
                    }));
            }
            catch (Exception )
            {
            }
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Edit mode disables dragging entirely.
                if (isEditMode) return;

                isLeftMouseDown = true;
                Control_Top = this.Margin.Top;
                Control_Left = this.Margin.Left;
                // Pointer and start margin are recorded in MainCategoriesHolder coordinates, where
                // the tiles' margins are; MouseMove measures from the same element.
                Control_X = (int)e.GetPosition(Model_Global.o_MainWindow.o_CategoriesView.MainCategoriesHolder).X;
                // The (int) cast truncates, e.g. 120.7 becomes 120.
                Control_Y = (int)e.GetPosition(Model_Global.o_MainWindow.o_CategoriesView.MainCategoriesHolder).Y;
                thisZindex = Panel.GetZIndex(this);
                // Raised by 2 so the dragged tile is drawn above its neighbours.
                Panel.SetZIndex(this, thisZindex + 2);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("CategoriesView:MoveCategories_MouseDown()", ex.Message, "");
            }

        }

        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (isEditMode) return;

                if (isLeftMouseDown)
                {
                    // Any move event during a press marks a drag, so the release will no longer
                    // count as a click.
                    isMoving = true;
                    double Move_X = e.GetPosition(Model_Global.o_MainWindow.o_CategoriesView.MainCategoriesHolder).X - Control_X;
                    double Move_Y = e.GetPosition(Model_Global.o_MainWindow.o_CategoriesView.MainCategoriesHolder).Y - Control_Y;
                    // Example: pressed at (100, 50) with margin (40, 20); pointer now at (130, 60)
                    // gives margin (70, 30).
                    this.Margin = new Thickness(Control_Left + Move_X, Control_Top + Move_Y, 0, 0);
                    // The caption is hidden while dragging and shown again on release or leave.
                    this.labelLinkHref.Visibility = Visibility.Hidden;
                }

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("CategoriesView:MoveCategories_MouseMove()", ex.Message, "");
            }
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if(isEditMode) return;

                if (isMoving == false)
                {
                    // A click: the rank is raised in memory, then persisted before ChooseCategory
                    // is raised.
                    o_category.o_rank++;
                    o_catsManager.CategoryRankPlusOne(o_category);
                    ChooseCategory(this);
                    isMoving = false;
                    // The tile state is reset only after the ChooseCategory handlers have run.
                    this.Margin = new Thickness(o_thisOriginalPosition.X, o_thisOriginalPosition.Y, 0, 0);
                    Panel.SetZIndex(this, thisZindex);
                    labelLinkHref.Visibility = Visibility.Visible;
                    isLeftMouseDown = false;
                }
                else
                {
                    isMoving = false;
                    this.Margin = new Thickness(o_thisOriginalPosition.X, o_thisOriginalPosition.Y, 0, 0);
                    Panel.SetZIndex(this, thisZindex);
                    labelLinkHref.Visibility = Visibility.Visible;

                    // The drop is checked only for a press that began on this tile and was not
                    // cancelled by MouseLeave.
                    if (isLeftMouseDown)
                    {
                        Check_If_User_Changed_Order(
                            e.GetPosition(Model_Global.o_MainWindow.o_CategoriesView.MainCategoriesHolder).X, 
                            e.GetPosition(Model_Global.o_MainWindow.o_CategoriesView.MainCategoriesHolder).Y);
                    }
                    isLeftMouseDown = false;

                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("CategoriesView:MoveCategories_MouseUp()", ex.Message, "");
            }
        }

        /// <summary>
        /// Sorts the drop point into three zones. X below 15 moves the category to the previous
        /// page, X within 15 of the settings window width moves it to the next page, and any other
        /// point swaps it with the tile under the pointer. Each successful branch writes the order,
        /// switches sorting to CustomOrder and repages.
        /// </summary>
        private void Check_If_User_Changed_Order(double p_userCoord_X, double p_userCoord_Y)
        {
            if (p_userCoord_X < 15)
            {
                if (Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE > 1)
                {
                    c_Category o_tmpCat = new c_Category();

                    // Fresh list in custom order, so indexes match tile positions across pages.
                    List<c_Category> o_cats = o_catsManager.GetCategoriesList("CustomOrder", "0");
                    // Last slot of the previous page, 0-based. Example: page 3 with col_Num 4 and
                    // row_Num 3 gives 12 per page, so i_Indx = 2 * 12 - 1 = 23.
                    int i_Indx = (Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE - 1) * (Model_Global.o_MainWindow.o_CategoriesView.col_Num * Model_Global.o_MainWindow.o_CategoriesView.row_Num) - 1;
                    o_tmpCat = o_cats[i_Indx];

                    // The dragged category takes the target's order value before both are passed
                    // to UpdateCategoryOrder.
                    o_category.o_order = o_tmpCat.o_order;
                    o_catsManager.UpdateCategoryOrder(o_category, o_tmpCat);

                    ApplyCustomOrder();
                    Model_Global.o_MainWindow.o_CategoriesView.Paging_ActivatePage(Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE - 1);
                }
            }
            else if (p_userCoord_X >= Model_Global.GetSettingsWindowWidth() - 15)
            {
                if (Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE < Model_Global.o_MainWindow.o_CategoriesView.NUM_OF_ACTIVE_PAGES)
                {
                    c_Category o_tmpCat = new c_Category();

                    List<c_Category> o_cats = o_catsManager.GetCategoriesList("CustomOrder", "0");
                    // Second slot of the next page. Example: page 1 with 12 per page gives i_Indx
                    // = 1 * 12 + 1 = 13.
                    int i_Indx = (Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE) * (Model_Global.o_MainWindow.o_CategoriesView.col_Num * Model_Global.o_MainWindow.o_CategoriesView.row_Num) + 1;

                    if (i_Indx < o_cats.Count)
                    {
                        o_tmpCat = o_cats[i_Indx];
                    }
                    else
                    {
                        // Past the end of the list: uses the previous item and raises its
                        // in-memory order by 2 before copying it.
                        o_tmpCat = o_cats[i_Indx - 1];
                        o_tmpCat.o_order += 2;
                    }

                    o_category.o_order = o_tmpCat.o_order;
                    o_catsManager.UpdateCategoryOrder(o_category, o_tmpCat);

                    ApplyCustomOrder();
                    Model_Global.o_MainWindow.o_CategoriesView.Paging_ActivatePage(Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE + 1);
                }
            }
            else
            {
                FavCategory_Control o_catControl;
                // Hit test against each visible tile's margin box; the comparisons are strict, so
                // a point exactly on an edge is not a hit.
                foreach (System.Windows.Controls.Control con in Model_Global.o_MainWindow.o_CategoriesView.MainCategoriesHolder.Children)
                {
                    if (con is FavCategory_Control)
                    {
                        o_catControl = (FavCategory_Control)con;
                        if (p_userCoord_X > o_catControl.Margin.Left)
                        {
                            if (p_userCoord_Y > o_catControl.Margin.Top)
                            {
                                if (p_userCoord_X < o_catControl.Margin.Left + o_catControl.Width)
                                {
                                    if (p_userCoord_Y < o_catControl.Margin.Top + o_catControl.Height)
                                    {
                                        // Skips the dragged tile itself, matched by Name.
                                        if (o_catControl.Name != this.Name)
                                        {
                                            if (o_catControl.Visibility == Visibility.Visible)
                                            {
                                                // An o_id of 0 on either side skips the swap.
                                                if (this.o_category.o_id != 0)
                                                {
                                                    if (o_catControl.o_category.o_id != 0)
                                                    {
                                                        o_category.o_order = o_catControl.o_category.o_order;
                                                        o_catsManager.UpdateCategoryOrder(o_category, o_catControl.o_category);

                                                        ApplyCustomOrder();
                                                        Model_Global.o_MainWindow.o_CategoriesView.Paging_ActivatePage(Model_Global.o_MainWindow.o_CategoriesView.CURR_PAGE);
                                                    }
                                                }
                                            }                                          
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// If the pointer outruns the tile during a drag, the drag is cancelled and both flags are
        /// cleared, so a later release does not reorder anything.
        /// </summary>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (isMoving)
                {
                    this.Margin = new Thickness(o_thisOriginalPosition.X, o_thisOriginalPosition.Y, 0, 0);
                    Panel.SetZIndex(this, thisZindex);
                    labelLinkHref.Visibility = Visibility.Visible;
                    isMoving = false;
                    isLeftMouseDown = false;
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("CategoriesView:MoveCategories_MouseUp()", ex.Message, "");
            }
        }

        /// <summary>
        /// Opens edit mode only when no left press is pending, edit mode is not already open, and
        /// the category is editable.
        /// </summary>
        private void UserControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!isLeftMouseDown)
            {
                if (!isEditMode)
                {
                    if(o_category.o_editable)
                    {
                        // Fills the profile combo before the overlay is shown, so it starts on the
                        // category's current profile.
                        AssignProfiles();
                        imageContainer.Visibility = Visibility.Visible;
                        Image_Filter.Visibility = Visibility.Visible;
                        actionsHolder.Visibility = Visibility.Hidden;
                        isEditMode = true;
                        CatesTextBox.Text = o_category.o_name;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the mouse flags, deletes the category record and its image file unless the image
        /// is the default name, unassigns its links, closes the overlay, and rebuilds both the
        /// categories and links views.
        /// </summary>
        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                isEditMode = false;
                isLeftMouseDown = false;
                isMoving = false;
                o_catsManager.RemoveCategory(o_category.o_id);
                
                // Remove categories image:
                if (o_category.o_img != "Fav-LinksDefault.png")
                {
                    string filePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    FileInfo imgFile = new FileInfo(filePath + "\\PelroVel\\imgs\\" + o_category.o_img);
                    if (imgFile.Exists)
                    {
                        imgFile.Delete();
                    }
                }

                // Also, remove the category assignment of its links
                Link_Manager o_linkMan = new Link_Manager();
                // Links are unassigned by the category id, which is still in o_category after the
                // record has been removed.
                o_linkMan.RemoveLinks_CategoryAsignment(o_category.o_id);

                imageContainer.Visibility = Visibility.Hidden;
                Image_Filter.Visibility = Visibility.Hidden;
                actionsHolder.Visibility = Visibility.Visible;

                Model_Global.o_MainWindow.o_CategoriesView.FillOutCategories_Manager();
                Model_Global.o_MainWindow.o_LinksView.FillOutList_Manager();
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FavCategory_Control:DeleteItem_Click", ex.Message, "");
            }
        }

        /// <summary>
        /// o_category is not touched, so text and profile choices made in the overlay are
        /// discarded.
        /// </summary>
        private void CancelActions_Click(object sender, RoutedEventArgs e)
        {
            isEditMode = false;
            imageContainer.Visibility = Visibility.Hidden;
            Image_Filter.Visibility = Visibility.Hidden;
            actionsHolder.Visibility = Visibility.Visible;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The name comes from the text box as typed.
                o_category.o_name = CatesTextBox.Text;

                // Assign category to profile:
                ComboBoxItem itm = (ComboBoxItem)cb_Profile.SelectedItem;
                if (itm != null)
                {
                    // Tag holds the profile id boxed as int by AssignProfiles, so this cast
                    // matches. With nothing selected, the previous profile id is kept.
                    o_category.o_profile_id = (int)itm.Tag;
                }
                
                o_catsManager.UpdateCategory(o_category);

                // Update assigned link profiles:
                Link_Manager o_linkMan = new Link_Manager();
                // Links in this category are moved to the category's profile.
                o_linkMan.UpdateLinksProfile(o_category.o_id, o_category.o_profile_id);

                labelLinkHref.Content = CatesTextBox.Text;

                isEditMode = false;
                imageContainer.Visibility = Visibility.Hidden;
                Image_Filter.Visibility = Visibility.Hidden;
                actionsHolder.Visibility = Visibility.Visible;
                Model_Global.o_MainWindow.o_CategoriesView.FillOutCategories_Manager();
                Model_Global.o_MainWindow.o_LinksView.FillOutList_Manager();
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FavCategory_Control:Save_Click", ex.Message, "");
            }
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!isEditMode)
            {
                // A brief dim to 0.8 that _effect_Timer_Tick undoes after about 80 ms.
                this.Opacity = 0.8;
                this._effect_Timer.Enabled = true;
                this._effect_Timer.Start();
            }
        }

        private void _effect_Timer_Tick(object sender, EventArgs e)
        {
            this.Opacity = 1;
            this._effect_Timer.Enabled = false;
            this._effect_Timer.Stop();
        }

        /// <summary>
        /// Rebuilds the combo each time edit mode opens, with profiles listed in the current user's
        /// o_Order sort. It selects the item whose id matches the category's profile; if none
        /// matches, nothing is selected after Clear. Failures are logged and leave the combo as far
        /// as it got.
        /// </summary>
        private void AssignProfiles()
        {
            try
            {
                Profile_Management o_profMan = new Profile_Management();
                List<c_Profile> o_profs = o_profMan.GetProfilesList(Model_Global.o_currUserSetting.o_Order);

                cb_Profile.Items.Clear();

                int i_Index = 0;
                foreach (c_Profile prof in o_profs)
                {
                    ComboBoxItem itm = new ComboBoxItem();

                    itm.Content = prof.o_Profile_Name;
                    itm.Tag = prof.o_Profile_ID;
                    itm.Foreground = Brush_Manager.BRUSH_DarkBlue();
                    // Each item's Tag carries the profile id that Save_Click reads back.
                    itm.Height = 18;

                    cb_Profile.Items.Add(itm);

                    if (o_category.o_profile_id == prof.o_Profile_ID)
                    {
                        cb_Profile.SelectedIndex = i_Index;
                    }

                    i_Index++;
                }

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FavCategory_Control:AssignCategories", ex.Message, "");
            }

        }

        /// <summary>
        /// A manual reorder switches sorting to CustomOrder, saves the user settings and refreshes
        /// the Step6 settings control. When sorting is already CustomOrder nothing happens, and
        /// every reorder branch calls this before repaging.
        /// </summary>
        private void ApplyCustomOrder()
        {
            if (Model_Global.o_currUserSetting.o_Order != "CustomOrder")
            {
                Model_Global.o_currUserSetting.o_Order = "CustomOrder";
                UserSettings_Manager o_userSetMan = new UserSettings_Manager();
                o_userSetMan.SaveUserSettings(Model_Global.o_currUserSetting);
                Model_Global.o_MainWindow.o_SettingsView.Step6.SetupControl();
            }
        }

        /// <summary>
        /// Used by ChooseCategory and DeleteCategoryClick.
        /// </summary>
        public delegate void FavCategoryControlHandler(object sender);
    }
}
