/*
 * Lays out a paged grid of category tiles sized to the window, fills them with the current
 * profile's categories, and handles page buttons, tile choice and deletion, and switching to the
 * links, slides and keywords views. Initialize_GridView builds the tile controls and paging
 * buttons and computes col_Num and row_Num, which every later page calculation uses, so it has to
 * run before the grid is filled. FillOutCategories_GridView loads the list, and
 * Place_Categories_on_Grid hands the categories of CURR_PAGE to the tiles, hides spare tiles and
 * surplus page buttons, and highlights the current page. ShowContent fades the view in with a
 * shared static timer that UserControl_Loaded wires up. Choosing a category, cancelling or
 * pressing a menu button hides this view and shows another one through Model_Global.o_MainWindow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelroVel_DAL;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.ComponentModel;



using NS_PelroVel.Controls;

namespace NS_PelroVel.View
{
    public partial class CategoriesView : UserControl
    {
        /// <summary>
        /// The top and bottom margins are subtracted from the window height to get the height of
        /// the tile area.
        /// </summary>
        public static int GRIDVIEW_TOP_MARGIN = 80;                     //distance from top, start with boxes
        public static int GRIDVIEW_BOTTOM_MARGIN = 80;                  //distance from bottom for boxes
        /// <summary>
        /// Tile size, together with the minimum gaps of 20 and 15 px, sets how many columns and
        /// rows fit in Initialize_GridView.
        /// </summary>
        public static int BOX_WIDTH = 200;                              //box width
        public static int BOX_HEIGHT = 140;                             //box height
        public static int GRIDVIEW_SEARCHBOX_MARGINTOP = 25;            //distance from top for Searchbox

        //EFFECTS
        private static System.Windows.Forms.Timer o_effect_Timer_OpenWindowFullScreen_FORW = new System.Windows.Forms.Timer();

        /// <summary>
        /// Guards ShowContent, so calling it while the view is already active does not clear the
        /// window or restart the fade.
        /// </summary>
        protected bool isCategoriesView_Active = false;
        public PelroVel_DAL.c_Category selectedCategory
        {
            get { return _selectedCategory; }
            set { _selectedCategory = value; }
        }
        /// <summary>
        /// Starts as an empty c_Category, so selectedCategory is not null before any tile is
        /// chosen.
        /// </summary>
        private PelroVel_DAL.c_Category _selectedCategory = new PelroVel_DAL.c_Category();
        /// <summary>
        /// Set to "VISIBLE" by ShowContent and to "HIDDEN" by HideContent.
        /// </summary>
        public string CatWindowState = "HIDDEN";

        /********   Dealing with Objects on Screen    ********/

        public ObjectsOnScreen_Manager o_objectsScreenManager = new ObjectsOnScreen_Manager();

        /// <summary>
        /// Supplies both the unfiltered list used to count paging buttons and the profile-filtered
        /// list used to fill tiles.
        /// </summary>
        public PelroVel_DAL.Category_Manager o_categoryManager = new PelroVel_DAL.Category_Manager();

        //Defines Column & Row Number
        public int col_Num = 1;
        /// <summary>
        /// Both start at 1, so page math done before Initialize_GridView treats a page as a single
        /// tile.
        /// </summary>
        public int row_Num = 1;

        //Current Page to show
        public int CURR_PAGE = 1;

        //Number of Active Buttons for Pages
        public int NUM_OF_ACTIVE_PAGES = 1;



        public CategoriesView()
        {
            InitializeComponent();   
        }

        /// <summary>
        /// Each Loaded creates a new 18 ms timer and attaches the fade handler. Before the first
        /// Loaded, the field's initial timer has no Tick handler, so a ShowContent call at that
        /// point starts a timer that changes nothing.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            o_effect_Timer_OpenWindowFullScreen_FORW = new System.Windows.Forms.Timer();
            o_effect_Timer_OpenWindowFullScreen_FORW.Interval = 18;
            o_effect_Timer_OpenWindowFullScreen_FORW.Enabled = false;
            o_effect_Timer_OpenWindowFullScreen_FORW.Tick += new EventHandler(o_effect_Timer_OpenWindowFullScreen_FORW_Tick);
        }

        // form FADING
        static void o_effect_Timer_OpenWindowFullScreen_FORW_Tick(object sender, EventArgs e)
        {
            // Opacity rises by 0.25 on each tick, so a fade from 0 takes four ticks, about 72 ms
            // at the 18 ms interval.
            Model_Global.o_MainWindow.o_CategoriesView.Opacity = Model_Global.o_MainWindow.o_CategoriesView.Opacity + 0.25;

            // Clamps opacity to exactly 1 and stops the timer, so the fade runs only once for each
            // ShowContent.
            if (Model_Global.o_MainWindow.o_CategoriesView.Opacity >= 1)
            {
                Model_Global.o_MainWindow.o_CategoriesView.Opacity = 1;
                o_effect_Timer_OpenWindowFullScreen_FORW.Enabled = false;
                o_effect_Timer_OpenWindowFullScreen_FORW.Stop();
            }
        }

        //################################################################
        //################ INIT CATEGORIES VIEW ##########################
        //################################################################

        public void Initialize_GridView()
        {
            try
            {
                // Leaves room on the paging strip for the cancel button, its right margin and
                // another 30 px.
                PagingHolder.Width = (int)Model_Global.GetSettingsWindowWidth() - (CancelBtn.Width + CancelBtn.Margin.Right + 30);
                this.Width = Model_Global.GetSettingsWindowWidth();
                this.Height = Model_Global.GetSettingsWindowHeight() ;
                mainBack.Width = Model_Global.GetSettingsWindowWidth();
                MainCategoriesHolder.Margin = new Thickness(0, GRIDVIEW_TOP_MARGIN, 0, 0);

                // Tiles are created only while the holder is empty. Later calls only resize the
                // view, so the column and row counts found on the first call stay in force.
                if (MainCategoriesHolder.Children.Count == 0)
                {
                    int offsetSMALL = 0;
                    // Windows wider than 1024 px keep 300 px free, split as 150 px on each side
                    // through offsetSMALL/2.
                    if (Model_Global.GetSettingsWindowWidth() > 1024)
                        offsetSMALL = 300;
                     

                    //defines how much free space (offsetleft, offsetright) is here and how many boxes in it
                    MainCategoriesHolder.Width = Model_Global.GetSettingsWindowWidth();
                    MainCategoriesHolder.Height = Model_Global.GetSettingsWindowHeight() - GRIDVIEW_TOP_MARGIN - GRIDVIEW_BOTTOM_MARGIN;
                    MainCategoriesHolder.Margin = new Thickness(0, MainCategoriesHolder.Margin.Top, MainCategoriesHolder.Margin.Right, MainCategoriesHolder.Margin.Bottom);

                    int offsetLeft = 20;
                    int offsetTop = 15;
                    int gridWidth = (int)MainCategoriesHolder.Width - offsetSMALL;
                    int gridHeight = (int)MainCategoriesHolder.Height;

                    // Example: window 1280×800 gives gridWidth 1280−300=980 and gridHeight
                    // 800−160=640. That yields col_Num 980/220=4 and row_Num 640/155=4, and then
                    // the real gaps are offsetLeft (980−800)/5=36 and offsetTop (640−560)/5=16.
                    col_Num = gridWidth / (BOX_WIDTH + offsetLeft) ;
                    row_Num = gridHeight / (BOX_HEIGHT + offsetTop);

                    offsetLeft = (gridWidth - BOX_WIDTH * col_Num) / (col_Num + 1);
                    offsetTop = (gridHeight - BOX_HEIGHT * row_Num) / (row_Num + 1);

                    int num_of_sample_boxes = col_Num * row_Num;

                    // Tile names use the absolute list index for the page current at build time.
                    // For example, page 1 with 16 tiles gives the names Category0 to Category15.
                    int set_begin = (CURR_PAGE * num_of_sample_boxes) - num_of_sample_boxes;
                    int set_end = set_begin + num_of_sample_boxes;

                    // The first column starts after one gap plus half of the reserved side space.
                    int act_offLeft = offsetLeft + offsetSMALL/2;
                    int act_offTop = offsetTop;

                    int act_cCol = 1;
                    for (int o = set_begin; o < set_end; o++)
                    {
                        FavCategory_Control cat = new FavCategory_Control();

                        cat.Name = "Category" + o.ToString();
                        cat.VerticalAlignment = VerticalAlignment.Top;
                        cat.HorizontalAlignment = HorizontalAlignment.Left;
                        cat.Margin = new Thickness(act_offLeft, act_offTop, 0, 0);

                        // Each tile reports choice and deletion back to this view's handlers.
                        cat.ChooseCategory += ChooseCategory_Click;
                        cat.DeleteCategoryClick += DeleteCategory_Click;

                        MainCategoriesHolder.Children.Add(cat);

                        // After col_Num tiles the position wraps back to the left edge and moves
                        // down by one tile height plus the row gap.
                        if (act_cCol < col_Num)
                        {
                            act_offLeft = act_offLeft + BOX_WIDTH + offsetLeft;
                            act_cCol = act_cCol + 1;
                        }
                        else
                        {
                            act_offLeft = offsetLeft + offsetSMALL/2;
                            act_offTop = act_offTop + BOX_HEIGHT + offsetTop;
                            act_cCol = 1;
                        }

                    }

                }

                // Paging buttons are added on every call, including calls that skip the tile
                // block.
                Initialize_PagingButtons();
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("CategoriesView:Initialize_GridView()", e.Message, "");
            }
        }

        /***  Initialize Paging Buttons ***/

        private void Initialize_PagingButtons()
        {
            try
            {
                // The page count here comes from Get_AllCategoriesList, not from the
                // profile-filtered list used when filling tiles.
                List<c_Category> catsList = o_categoryManager.Get_AllCategoriesList(Model_Global.o_currUserSetting.o_Order);
                int pages = o_objectsScreenManager.GetNumberOfPages(catsList.Count, col_Num, row_Num);

                int offsetL = 0;


                // Creates one button per page, labelled from 1, spaced 47 px apart (40 px width
                // plus a 7 px gap). The holder width then ends up at pages×47.
                for (int i = 0; i < pages; i = i + 1)
                {
                    Button pag_Button = new Button();
                    pag_Button.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                    pag_Button.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    pag_Button.Margin = new Thickness(offsetL, 0, 0, 2);
                    pag_Button.Width = 40;
                    pag_Button.Height = 20;
                    pag_Button.SetResourceReference(Button.StyleProperty, "InformButton");
                    pag_Button.Background = Brush_Manager.BRUSH_Paging_NormalButton();
                    pag_Button.Foreground = Brush_Manager.BRUSH_Paging_WhiteFont();
                    pag_Button.Click += Paging_Click_UserChangedPage;
                    pag_Button.Cursor = Cursors.Hand;
                    pag_Button.Content = (i + 1).ToString();
                    InnerPagingHolder.Children.Add(pag_Button);

                    //entzerrRand ermöglichen
                    offsetL = offsetL + 47;
                }
                // The inner holder width becomes the x position for the next button that
                // ReInitialize_PagingButtons appends.
                InnerPagingHolder.Width = offsetL;
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("CategoriesView:Initialize_PagingButtons", e.Message, "");
            }
        }

        /*********   RE-INITIALIZE PAGING BUTTONS *********/

        public void ReInitialize_PagingButtons()
        {
            try
            {
                List<c_Category> catsList = o_categoryManager.Get_AllCategoriesList(Model_Global.o_currUserSetting.o_Order);
                int pages = o_objectsScreenManager.GetNumberOfPages(catsList.Count, col_Num, row_Num);

                // Only the last child is checked. With no children the index is −1, and the
                // exception is caught and logged. At most one button is added per call.
                Control lastChild = (Control)InnerPagingHolder.Children[InnerPagingHolder.Children.Count - 1];

                if (lastChild is Button)
                {
                    Button lastBtn = (Button)lastChild;

                    int lastNum = 1;
                    // A label that is not a number counts as page 1.
                    if (!int.TryParse(lastBtn.Content.ToString(), out lastNum))
                        lastNum = 1;

                    // Example: last label "3", pages 4, so button "4" is placed at the current
                    // width of 141 px and the width grows to 188. Its background is set later by
                    // the highlight loop in Place_Categories_on_Grid.
                    if (lastNum < pages)
                    {
                        Button pag_Button = new Button();
                        pag_Button.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                        pag_Button.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        pag_Button.Margin = new Thickness(InnerPagingHolder.Width, 0, 0, 2);
                        pag_Button.Width = 40;
                        pag_Button.Height = 20;
                        pag_Button.SetResourceReference(Button.StyleProperty, "InformButton");
                        pag_Button.Foreground = Brush_Manager.BRUSH_Paging_WhiteFont();
                        pag_Button.Click += Paging_Click_UserChangedPage;
                        pag_Button.Cursor = Cursors.Hand;
                        pag_Button.Content = (lastNum + 1).ToString();
                        InnerPagingHolder.Children.Add(pag_Button);

                        InnerPagingHolder.Width = InnerPagingHolder.Width + 47;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("CategoriesView:ReInitialize_PagingButtons", e.Message, "");
            }
        }


        public void FillOutCategories_Manager()
        {
            FillOutCategories_GridView();
        }

        public void FillOutCategories_GridView()
        {
            try
            {
                // The categories are filtered by the user's sort order and by the current profile
                // id, passed as a string.
                List<c_Category> catsList = o_categoryManager.GetCategoriesList(Model_Global.o_currUserSetting.o_Order, Model_Global.o_currUserSetting.o_CurrentProfile.ToString());

                Place_Categories_on_Grid(catsList);
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("CategoriesView:FillOutCategories_GridView()", e.Message, "");
            }
        }

        /* goes through current active categories and renders them on the screen */
        private void Place_Categories_on_Grid(List<c_Category> p_catsList)
        {
            try
            {
                // Example: 16 tiles per page on page 2 gives set_begin 16. Tiles are walked in
                // child order and take list items 16, 17 and so on until the list runs out. The
                // remaining tiles are hidden, not removed.
                int num_of_sample_boxes = col_Num * row_Num;

                int set_begin = (CURR_PAGE * num_of_sample_boxes) - num_of_sample_boxes;
                int set_end = set_begin + num_of_sample_boxes;
                int set_cur = set_begin;

                foreach (Control z in MainCategoriesHolder.Children)
                {
                    if (z is FavCategory_Control)
                    {
                        if (set_cur < p_catsList.Count)
                        {
                            FavCategory_Control favCatCtrl = (FavCategory_Control)z;
                            favCatCtrl.o_category = p_catsList[set_cur];
                            favCatCtrl.Visibility = Visibility.Visible;
                            favCatCtrl.Load_UserControl();
                            set_cur = set_cur + 1;
                        }
                        else
                        {
                            FavCategory_Control favCatCtrl = (FavCategory_Control)z;
                            favCatCtrl.Visibility = Visibility.Hidden;
                        }
                    }
                }

                // The page count for showing buttons comes from the filtered list, so buttons
                // beyond it are hidden.
                int num_of_sets = o_objectsScreenManager.GetNumberOfPages(p_catsList.Count, col_Num, row_Num);

                /* clean existing buttons for paging */
                NUM_OF_ACTIVE_PAGES = 1;
                // NUM_OF_ACTIVE_PAGES starts at 1, gains 1 for each visible button and loses 1
                // afterwards, so it ends as the visible button count. For example, three visible
                // buttons give 1+3−1=3. DeleteCategory_Click relies on this value.
                foreach (Control z in InnerPagingHolder.Children)
                {
                    Button b;
                    if (z is Button)
                    {
                        b = (Button)z;
                        int button_Number = 1;
                        if (!int.TryParse(b.Content.ToString(), out button_Number))
                            button_Number = 1;

                        if (button_Number <= num_of_sets)
                        {
                            b.Visibility = Visibility.Visible;
                            NUM_OF_ACTIVE_PAGES = NUM_OF_ACTIVE_PAGES + 1;
                        }
                        else
                        {
                            b.Visibility = Visibility.Hidden;
                        }
                    }
                }
                NUM_OF_ACTIVE_PAGES = NUM_OF_ACTIVE_PAGES - 1;

                /* Mark Correct Button based on CurrentPage */
                foreach (Control x in InnerPagingHolder.Children)
                {
                    // Every child is cast to Button. The current page is matched by comparing the
                    // button label text with CURR_PAGE.
                    Button c = (Button)x;

                    c.Background = Brush_Manager.BRUSH_Paging_NormalButton();

                        if (c.Content.ToString() == CURR_PAGE.ToString())
                        {
                            // If the selected button lies past the middle of the strip, the inner
                            // holder is shifted left to bring it to the middle. Example: strip 600
                            // px wide, button at 470 px, so the left margin becomes 300−470=−170.
                            // Otherwise the holder goes back to 0.
                            c.Background = Brush_Manager.BRUSH_Paging_SelectedButton();

                            //ViewMove
                            if (c.Margin.Left > PagingHolder.Width / 2)
                                InnerPagingHolder.Margin = new Thickness(PagingHolder.Width / 2 - c.Margin.Left, InnerPagingHolder.Margin.Top, InnerPagingHolder.Margin.Right, 0);
                            else
                                InnerPagingHolder.Margin = new Thickness(0, InnerPagingHolder.Margin.Top, InnerPagingHolder.Margin.Right, 0);

                        }
                    
                }
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("LinksView:Place_Categories_on_Grid()", e.Message, "");
            }
        }

        //############################################################
        //######################  PAGING #############################
        //############################################################

        public void Paging_ActivatePage(int p_Page)
        {
            // The page number is not checked against the page count. A page past the end leaves
            // every tile hidden.
            CURR_PAGE = p_Page;
            FillOutCategories_GridView();
        }

        private void Paging_Click_UserChangedPage(object sender, RoutedEventArgs e)
        {
            try
            {
                Button b = (Button)sender;

                int infoPage = 1;
                // The page number is taken from the button's label text, which the paging methods
                // set to 1-based numbers.
                int.TryParse(b.Content.ToString(), out infoPage);

                Paging_ActivatePage(infoPage);

            }
            catch (Exception er)
            {
                ErrorWriter.WriteError("CategoriesView:btn_PagingButton_Click()", er.Message, "");
            }
        }

        /// <summary>
        /// After a delete the grid is refilled on the current page, or on the page before when
        /// the delete emptied the last page.
        /// </summary>
        private void DeleteCategory_Click(object sender)
        {
            // The grid is refilled first so NUM_OF_ACTIVE_PAGES reflects the count after the
            // delete. Example: 17 categories on 16-tile pages, delete one while on page 2: one
            // page remains, 2 > 1, so page 1 is shown.
            FillOutCategories_Manager();
            if (CURR_PAGE > 1 && CURR_PAGE > NUM_OF_ACTIVE_PAGES)
                Paging_ActivatePage(CURR_PAGE - 1);
        }

        private void ChooseCategory_Click(object sender)
        {
            try
            {
                // The sender is the tile itself, and its bound category becomes the selection.
                FavCategory_Control fcc = (FavCategory_Control)sender;
                _selectedCategory = fcc.o_category;

                //get current Profile
                Profile_Management pm = new Profile_Management();
                c_Profile currPr = pm.GetProfileByID(Model_Global.o_currUserSetting.o_CurrentProfile);

                // The links view is reset to page 1 before it is filled with the chosen category's
                // id. It is then shown, and this view is hidden.
                Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
                Model_Global.o_MainWindow.o_LinksView.FillOutList_Category(selectedCategory.o_id);
                Model_Global.o_MainWindow.o_LinksView.ShowContent();
                HideContent();
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("CategoriesView:ChooseCategory_Click()", e.Message, "");
            }
        }

        /********      get Category from outer
         ********/

        public void ChooseCategory_Click(c_Category p_category)
        {
            // Does the same steps for a category handed in by other code instead of a tile click.
            try
            {
                _selectedCategory = p_category;

                //get current Profile
                Profile_Management pm = new Profile_Management();
                c_Profile currPr = pm.GetProfileByID(Model_Global.o_currUserSetting.o_CurrentProfile);

                Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
                Model_Global.o_MainWindow.o_LinksView.FillOutList_Category(selectedCategory.o_id);
                Model_Global.o_MainWindow.o_LinksView.ShowContent();
                HideContent();
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("CategoriesView:ChooseCategory_Click()", e.Message, "");
            }
        }

        private void CancelBTN_Click(object sender, RoutedEventArgs e)
        {
            // Cancel returns to the slides view when slides is the active view, and to the links
            // view in every other case.
            if (Model_Global.o_ACTIVE_VIEW == ActiveView.SLIDES)
                Model_Global.o_MainWindow.o_SlidesView.ShowContent();
            else
                Model_Global.o_MainWindow.o_LinksView.ShowContent();

            HideContent();
        }

        public void ShowContent()
        {
            // Runs only when the view is inactive. It clears the main window, hides the category
            // menu line and sets opacity to 0 before starting the fade timer.
            if (!isCategoriesView_Active)
            {
                Model_Global.o_MainWindow.Clean_All_WindowContent();
                Model_Global.o_MainWindow.o_CatsMenuLine.Visibility = Visibility.Hidden;

                this.Visibility = Visibility.Visible;
                isCategoriesView_Active = true;

                this.Opacity = 0;

                CatWindowState = "VISIBLE";

                o_effect_Timer_OpenWindowFullScreen_FORW.Enabled = true;
                o_effect_Timer_OpenWindowFullScreen_FORW.Start();
            }
        }

        public void HideContent()
        {
            // Resetting the flag lets the next ShowContent run in full. The category menu line is
            // shown again while this view is hidden.
            isCategoriesView_Active = false;
            CatWindowState = "HIDDEN";

            Model_Global.o_MainWindow.o_CatsMenuLine.Visibility = Visibility.Visible;
            this.Visibility = Visibility.Hidden;
        }

        //MENU - BOOKMARKS
        private void BookmarksBtn_Click(object sender, RoutedEventArgs e)
        {
            // Hides this view and shows the links view. The search selector is then set to index 0
            // between DisableEventListener and EnableEventListener, and any exception from the
            // search holder is swallowed.
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            HideContent();
            Model_Global.o_MainWindow.o_LinksView.ShowContent();

            try
            {
                Model_Global.o_MainWindow.MainSearchHolder.DisableEventListener();
                Model_Global.o_MainWindow.MainSearchHolder.cb_Search_For.SelectedIndex = 0;
                Model_Global.o_MainWindow.MainSearchHolder.EnableEventListener();
            }
            catch { }
        }

        /// <summary>
        /// Hovering widens the button to 120 px with the full label. MouseLeave goes back to 40 px
        /// and a single letter.
        /// </summary>
        private void BookmarksBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            BookmarksBtn.Width = 120;
            BookmarksBtn.Content = "Bookmarks";
        }

        private void BookmarksBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            BookmarksBtn.Width = 40;
            BookmarksBtn.Content = "B";
        }

        //SLIDES
        private void SlidesBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as bookmarks, but it shows the slides view and sets the search selector
            // to index 1.
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            HideContent();
            Model_Global.o_MainWindow.o_SlidesView.ShowContent();

            try
            {
                Model_Global.o_MainWindow.MainSearchHolder.DisableEventListener();
                Model_Global.o_MainWindow.MainSearchHolder.cb_Search_For.SelectedIndex = 1;
                Model_Global.o_MainWindow.MainSearchHolder.EnableEventListener();
            }
            catch { }
        }

        /// <summary>
        /// Hover widens the slides button to its full label; MouseLeave shrinks it back.
        /// </summary>
        private void SlidesBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            SlidesBtn.Width = 120;
            SlidesBtn.Content = "Slides";
        }

        private void SlidesBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            SlidesBtn.Width = 40;
            SlidesBtn.Content = "S";
        }


        //KEYWORDS
        private void KeywordsBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern again, showing the keywords view and setting the search selector to
            // index 2.
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            HideContent();
            Model_Global.o_MainWindow.o_KeywordsView.ShowContent();
            try
            {
                Model_Global.o_MainWindow.MainSearchHolder.DisableEventListener();
                Model_Global.o_MainWindow.MainSearchHolder.cb_Search_For.SelectedIndex = 2;
                Model_Global.o_MainWindow.MainSearchHolder.EnableEventListener();
            }
            catch { }
        }

        /// <summary>
        /// Hover widens the keywords button to its full label; MouseLeave shrinks it back.
        /// </summary>
        private void KeywordsBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            KeywordsBtn.Width = 120;
            KeywordsBtn.Content = "Keywords";
        }

        private void KeywordsBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            KeywordsBtn.Width = 40;
            KeywordsBtn.Content = "K";
        }

    }
}
