/*
 * Shows the slides of page CURR_PAGE, or, when CURR_FILTER_ID is non-zero, the slides of that
 * keyword, and builds the paging buttons under them. Initialize_SlideView is the single refresh
 * path: the search bar, the paging buttons, the add-page button and CleanFilter all set CURR_PAGE
 * or the filter fields and then call it. A page number with no stored page record gets one created
 * and synced. SyncPage runs the upload on a worker thread, and a Windows Forms timer polls that
 * thread to re-enable the link button. The exit and add-page buttons need two clicks, and leaving
 * the button with the mouse undoes the first click.
 */
namespace NS_PelroVel.View
{
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using PelroVel_DAL;


    /// <summary>
    /// Shows the slides of the current page or keyword filter, with paging and page sync.
    /// </summary>
    public partial class SlidesView_Control : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// True while the "&gt;&gt;" button is widened to "Add New Page" and waiting for its second
        /// click.
        /// </summary>
        protected bool ADD_NEW_PAGE_OPEN;
        /// <summary>
        /// Zero means no keyword filter; any other value switches the view to that keyword's slides
        /// and a single paging button.
        /// </summary>
        public int CURR_FILTER_ID;
        /// <summary>
        /// One-based page number; paging button i is highlighted when i + 1 equals it.
        /// </summary>
        public int CURR_PAGE = 1;
        public c_SlidePage o_CURR_SlidePage = new PelroVel_DAL.c_SlidePage();
        /// <summary>
        /// Z-index for the next added slide; reset to 1 on each refresh and raised by one per
        /// slide, so later slides stack above earlier ones.
        /// </summary>
        public int MAX_Z_INDEX = 1;
        public SlidePage_Management o_slidePageManager = new PelroVel_DAL.SlidePage_Management();
        public string CURR_FILTER_STR = "";
        private bool exitActivated;
        private bool isLeftMouseDown;
        private bool isMoving;
        /// <summary>
        /// Pixels by which the exit button widens and the other three buttons shift on the first
        /// exit click, and by which they move back on mouse leave.
        /// </summary>
        private int shiftVal = 40;
        /// <summary>
        /// Replaced on every sync start, so only the latest sync is polled.
        /// </summary>
        private System.Windows.Forms.Timer _thread_Timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Pointer position and holder margin captured at mouse down; dragging moves the holder by
        /// the pointer's offset from these.
        /// </summary>
        private double Control_X;
        private double Control_Y;
        private double Control_Top;
        private double Control_Left;
        /// <summary>
        /// Thread of the latest sync; the timer tick checks IsAlive to know when it has finished.
        /// </summary>
        private Thread sync_thread;


        #region Constructors

        /// <summary>
        /// Default class constructor. 
        /// </summary>
        public SlidesView_Control()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region Handling area

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Initialize_SlideView();
        }

        /// <summary>
        /// Loads the slides of the current page or filter and builds the paging buttons.
        /// </summary>
        public void Initialize_SlideView()
        {
            // The drag offset is dropped as well, so each refresh shows the slides at their home
            // position.
            MAX_Z_INDEX = 1;
            o_SlidesHoder1.Margin = new Thickness(0, 0, 0, 0);

            o_CURR_SlidePage = o_slidePageManager.GetSlidePageBy_PageID(CURR_PAGE);
            // An empty GUID means no page record is stored for this number, so one is created and
            // synced before the slides are read.
            if (o_CURR_SlidePage.o_pageGuid == "")
            {
                AddSlidePageAndSync();
            }

            Slide_Management slide_manager = new Slide_Management();
            List<c_Slide> slidesList = new List<c_Slide>();

            if (CURR_FILTER_ID != 0)
            {
                Model_Global.o_MainWindow.o_SlidesView.MainTopText.Content = CURR_FILTER_STR;
                slidesList = slide_manager.Get_SlidesList_ForKeyword(CURR_FILTER_ID, "NewToOld");
            }
            else
            {
                slidesList = slide_manager.Get_SlidesList_ForPage(CURR_PAGE, "NewToOld");
            }

            o_SlidesHoder1.Children.Clear();


            int t = 0;

            // The list comes newest to oldest and is walked from its end, so the oldest slide is
            // added first with the lowest z-index and the newest ends on top. Example: [C, B, A]
            // gives A z-index 1, B 2, C 3.
            for (int s = slidesList.Count - 1; s >= 0; s--)
            {
                c_Slide curr_slide = slidesList[s] as c_Slide;

                Add_Slide(curr_slide, t);

                t++;

            }

            if (CURR_FILTER_ID != 0)
            {
                // Keyword results are not paged, so a single button is built.
                Initialize_PagingButtons(1);
            }
            else
            {
                Initialize_PagingButtons(slide_manager.Get_SlidePagesNum());
            }

            // The setting is the string "1" when sync is on; the label matches what
            // GetPageLinkBtn_Click will do.
            if (Model_Global.o_currUserSetting.o_SyncEnabled == "1")
            {
                GetPageLinkBtn.Content = "Page link";
            }
            else
            {
                GetPageLinkBtn.Content = "Sync off";
            }
        }

        /// <summary>
        /// Initialize of paging buttons for Grid View fill out.
        /// </summary>
        /// <param name="TOTAL_PAGES">
        /// Total number of pages available.
        /// </param>
        private void Initialize_PagingButtons(int TOTAL_PAGES)
        {
            try
            {
                InnerPagingHolder.Children.Clear();
                // Buttons are placed by left margin in steps of 47 (40 wide plus a 7 px gap), the
                // first at 47. Example: 3 pages give lefts 47, 94, 141, and leftMargin ends at
                // 188, which becomes the holder width.
                int leftMargin = 0;
                leftMargin += 47;
                // Placeholder with a zero margin, so when no button matches CURR_PAGE the scroll
                // check below falls to the reset branch.
                Button selectedButton = new Button();

                for (int i = 0; i < TOTAL_PAGES; i++)
                {
                    Button addBtn = new Button();
                    addBtn.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                    addBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    addBtn.Margin = new Thickness(leftMargin, 0, 0, 2);
                    addBtn.Width = 40;
                    addBtn.Height = 20;
                    addBtn.SetResourceReference(System.Windows.Controls.Button.StyleProperty, "InformButton");


                    if (i + 1 == this.CURR_PAGE)
                    {
                        addBtn.Background = Brush_Manager.BRUSH_Paging_SelectedButton();
                        selectedButton = addBtn;
                    }
                    else
                    { addBtn.Background = Brush_Manager.BRUSH_Paging_NormalButton(); }

                    addBtn.Foreground = Brush_Manager.BRUSH_Paging_WhiteFont();
                    addBtn.Click += Paging_Click_UserChangedPage;


                    addBtn.Cursor = System.Windows.Input.Cursors.Hand;


                    int buttonNum = i + 1;
                    addBtn.Content = buttonNum.ToString();


                    InnerPagingHolder.Children.Add(addBtn);
                    leftMargin += 47;
                }

                InnerPagingHolder.Width = leftMargin;

                Button addPageBtn = new Button();
                addPageBtn.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                addPageBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                addPageBtn.Margin = new Thickness(0, 0, 0, 2);
                addPageBtn.Width = 40;
                addPageBtn.Height = 20;
                addPageBtn.SetResourceReference(System.Windows.Controls.Button.StyleProperty, "InformButton");


                addPageBtn.Background = Brush_Manager.BRUSH_Paging_NormalButton();
                addPageBtn.Foreground = Brush_Manager.BRUSH_Paging_WhiteFont();
                addPageBtn.Click += Paging_Click_UserAddPage;
                addPageBtn.MouseLeave += btn_slider_MouseLeave;


                addPageBtn.Cursor = System.Windows.Input.Cursors.Hand;


                addPageBtn.Content = ">>";
                InnerPagingHolder.Children.Add(addPageBtn);


                // Shifts the strip left so the selected button sits at the middle of the visible
                // area. Example: holder width 400 and page 7 at left 329; since 329 > 200 the
                // margin becomes 200 - 329 = -129.
                if (selectedButton.Margin.Left > (PagingHolder.Width / 2))
                {
                    InnerPagingHolder.Margin = new Thickness((PagingHolder.Width / 2) - selectedButton.Margin.Left, InnerPagingHolder.Margin.Top, InnerPagingHolder.Margin.Right, 0);
                }
                else
                {
                    InnerPagingHolder.Margin = new Thickness(0, InnerPagingHolder.Margin.Top, InnerPagingHolder.Margin.Right, 0);
                }

            }
            catch (Exception eR)
            {
                // Errors are logged and not rethrown, so the paging strip can be left half built.
                ErrorWriter.WriteError("SlidesView:Initialize_PagingButtons()", eR.Message, "");
            }
        }


        /// <summary>
        /// Casts every child to Slide_Control; within this class only Add_Slide adds children to
        /// the holder.
        /// </summary>
        public void SetSlidesZindexOriginal()
        {
            foreach (Slide_Control it in this.o_SlidesHoder1.Children)
            {
                it.SetOriginalZindex();
            }
        }

        private Slide_Control Add_Slide(c_Slide p_slide, int i_point)
        {
            Slide_Control o_currSlideItem = new Slide_Control();
            {
                o_currSlideItem.o_curr_slide = p_slide;
                // The slide control receives its z-index before Load_UserControl and gets the same
                // value as its panel z-index, then the counter moves on.
                o_currSlideItem.thisZindex = MAX_Z_INDEX;
                o_currSlideItem.Load_UserControl();
                o_SlidesHoder1.Children.Add(o_currSlideItem);
                Panel.SetZIndex(o_currSlideItem, MAX_Z_INDEX);
                MAX_Z_INDEX++;

                // Slides whose o_dateSynced year equals 1903 get SyncSlideUpdate once they are
                // loaded and placed in the holder.
                if (o_currSlideItem.o_curr_slide.o_dateSynced.Year == 1903)
                {
                    o_currSlideItem.SyncSlideUpdate();
                }
            }
            return o_currSlideItem;
        }

        /// <summary>
        /// Opens the page of the pressed paging button.
        /// </summary>
        private void Paging_Click_UserChangedPage(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btnPressed = (Button)sender;

                int parsedPage = 1;
                // The button content is always the page number written by
                // Initialize_PagingButtons, so the parse gives that page.
                int.TryParse(btnPressed.Content.ToString(), out parsedPage);
                CURR_PAGE = parsedPage;

                this.Initialize_SlideView();
            }
            catch (Exception eR)
            {
                ErrorWriter.WriteError("SlidesView:btn_Click_NewLinksPage()", eR.Message, "");
            }
        }

        private void Paging_Click_UserAddPage(object sender, RoutedEventArgs e)
        {
            try
            {

                // The first click only widens the button and changes its label; the pages change
                // only on a second click before the mouse leaves.
                if (ADD_NEW_PAGE_OPEN == false)
                {
                    Button btnPressed = (Button)sender;
                    btnPressed.Width = 90;
                    btnPressed.Content = "Add New Page";
                    ADD_NEW_PAGE_OPEN = true;
                }
                else
                {
                    Button btnPressed = (Button)sender;

                    int parsedPage = 1;


                    Slide_Management slide_Management = new Slide_Management();
                    // Slides and page records are both shifted; then page 1 is shown, and
                    // Initialize_SlideView creates and syncs a record for it when none is stored.
                    slide_Management.ShiftSlidesPageToNextPage();

                    SlidePage_Management slidePage_Management = new SlidePage_Management();
                    slidePage_Management.ShiftSlidesPageToNextPage();

                    CURR_PAGE = parsedPage;
                    this.Initialize_SlideView();
                }

            }
            catch (Exception eR)
            {
                ErrorWriter.WriteError("SlidesView:btn_Click_NewLinksPage()", eR.Message, "");
            }
        }

        /// <summary>
        /// Leaving without the second click restores the narrow "&gt;&gt;" button and cancels the
        /// pending add.
        /// </summary>
        protected void btn_slider_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ADD_NEW_PAGE_OPEN == true)
            {
                Button btnPressed = (Button)sender;
                btnPressed.Width = 40;
                btnPressed.Content = ">>";
                ADD_NEW_PAGE_OPEN = false;
            }
        }

        private void GetPageLinkBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reads the page record again so the link and GUID are the stored ones.
            c_SlidePage slidePage_sync = o_slidePageManager.GetSlidePageBy_PageID(CURR_PAGE);

            Browser_Manager.Open_Link(slidePage_sync.o_href, 0, "", "");

            // A page whose link is empty or does not contain its GUID is synced again after the
            // open attempt.
            if (slidePage_sync.o_href == "" || !slidePage_sync.o_href.Contains(slidePage_sync.o_pageGuid))
            {
                SyncPage(slidePage_sync);
            }
        }
        private void i_CatsBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Model_Global.o_MainWindow.o_CategoriesView.ShowContent();
        }

       
        /// <summary>
        /// The page record is read back after the insert so o_CURR_SlidePage matches what was
        /// stored; the inserted object, carrying the ID returned by AddNewSlidePage, is what gets
        /// synced.
        /// </summary>
        public void AddSlidePageAndSync()
        {
            c_SlidePage pageToInsert = new c_SlidePage();
            pageToInsert.o_pageGuid = Guid.NewGuid().ToString();
            pageToInsert.o_pageID = CURR_PAGE;
            pageToInsert.o_dateCreated = DateTime.Now;
            pageToInsert.o_id = this.o_slidePageManager.AddNewSlidePage(pageToInsert);

            o_CURR_SlidePage = o_slidePageManager.GetSlidePageBy_PageID(CURR_PAGE);

            SyncPage(pageToInsert);
        }

        protected void SyncPage(c_SlidePage slidePage_sync)
        {
            List<object> sync_object = new List<object>();
            SyncManager sync_manager = new SyncManager();

            // Syncs only when sync is on and a user GUID is set; otherwise only the button label
            // changes.
            if (Model_Global.o_currUserSetting.o_SyncEnabled == "1" && Model_Global.o_currUserSetting.o_User_GUID != "")
            {
                sync_object.Add(Model_Global.o_currUserSetting.o_User_GUID);
                sync_object.Add(slidePage_sync);

                // SyncSlidePage runs on its own thread and gets the user GUID and the page as one
                // array, in that order. The 200 ms Forms timer ticks on the UI thread, so its
                // handler can update GetPageLinkBtn directly while it polls the thread.
                this.sync_thread = new System.Threading.Thread(new ParameterizedThreadStart(sync_manager.SyncSlidePage));
                this.sync_thread.Start(sync_object.ToArray());


                // The button stays disabled until the timer sees the thread finish.
                GetPageLinkBtn.IsEnabled = false;
                GetPageLinkBtn.Content = "Syncing...";
                // A timer still polling an earlier sync is stopped before the new one starts.
                _thread_Timer.Dispose();
                _thread_Timer = new System.Windows.Forms.Timer();
                _thread_Timer.Interval = 200;
                _thread_Timer.Enabled = true;
                _thread_Timer.Tick += new EventHandler(_thread_Timer_Tick);
            }
            else
            {
                GetPageLinkBtn.Content = "Sync off";
            }


        }

        protected void _thread_Timer_Tick(object sender, EventArgs e)
        {
            // With no thread, or once the thread has ended, the timer stops and disposes itself
            // and the link button comes back.
            if (this.sync_thread != null)
            {
                if (!this.sync_thread.IsAlive)
                {
                    this._thread_Timer.Stop();
                    this._thread_Timer.Enabled = false;
                    this._thread_Timer.Dispose();

                    GetPageLinkBtn.IsEnabled = true;
                    GetPageLinkBtn.Content = "Page link";
                }
            }
            else
            {
                this._thread_Timer.Stop();
                this._thread_Timer.Enabled = false;
                this._thread_Timer.Dispose();

                GetPageLinkBtn.IsEnabled = true;
                GetPageLinkBtn.Content = "Page link";
            }

        }
        private void HideBTN_Click(object sender, RoutedEventArgs e)
        {
            application_run_sequence.window_size_management.OpenWindowSmallScreen();
        }

        private void ExitBTN_Click(object sender, RoutedEventArgs e)
        {
            // The close check runs before the flag is set, so the first click only widens the
            // button; a second click while still widened closes the main window.
            if (exitActivated)
            {
                Model_Global.o_MainWindow.Close();
            }

            if (!exitActivated)
            {
                // The other three buttons move by the same shiftVal so they stay clear of the
                // wider exit button.
                ExitBtn.Width += shiftVal;
                ExitBtn.Content = "Exit";
                SettingsBtn.Margin = new Thickness(SettingsBtn.Margin.Left, SettingsBtn.Margin.Top, SettingsBtn.Margin.Right + shiftVal, SettingsBtn.Margin.Bottom);
                HideBtn.Margin = new Thickness(HideBtn.Margin.Left, HideBtn.Margin.Top, HideBtn.Margin.Right + shiftVal, HideBtn.Margin.Bottom);
                TimelineBtn.Margin = new Thickness(TimelineBtn.Margin.Left, TimelineBtn.Margin.Top, TimelineBtn.Margin.Right + shiftVal, TimelineBtn.Margin.Bottom);
                exitActivated = true;
            }
        }

        private void ExitBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            // Reverses exactly what the first click did, keeping the layout stable across repeated
            // widen and shrink cycles.
            if (exitActivated)
            {
                ExitBtn.Width -= shiftVal;
                ExitBtn.Content = "X";
                SettingsBtn.Margin = new Thickness(SettingsBtn.Margin.Left, SettingsBtn.Margin.Top, SettingsBtn.Margin.Right - shiftVal, SettingsBtn.Margin.Bottom);
                HideBtn.Margin = new Thickness(HideBtn.Margin.Left, HideBtn.Margin.Top, HideBtn.Margin.Right - shiftVal, HideBtn.Margin.Bottom);
                TimelineBtn.Margin = new Thickness(TimelineBtn.Margin.Left, TimelineBtn.Margin.Top, TimelineBtn.Margin.Right - shiftVal, TimelineBtn.Margin.Bottom);
                exitActivated = false;
            }
        }

        private void TimelineBTN_Click(object sender, RoutedEventArgs e)
        {
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            Model_Global.o_MainWindow.Generate_Analytics_Reports(3);
        }

        private void SettingsBTN_Click(object sender, RoutedEventArgs e)
        {
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            Model_Global.o_MainWindow.o_SettingsView.ShowContent();
        }

        #endregion Handling area

        #region General interface buttons logic

        /// <summary>
        /// Make the slides view visible.
        /// </summary>
        public void ShowContent()
        {
            // Other content is cleared before this view becomes visible, and the active view is
            // recorded as slides.
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            this.Visibility = System.Windows.Visibility.Visible;
            Model_Global.o_ACTIVE_VIEW = ActiveView.SLIDES;
        }

        /// <summary>
        /// Make the slides view invisible.
        /// </summary>
        public void HideContent()
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        #endregion General interface buttons logic

        #region Moving Control

        /// <summary>
        /// Saves the holder margin and pointer position (truncated to whole pixels) as the drag
        /// origin.
        /// </summary>
        private void ReportCont_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                isLeftMouseDown = true;
                Control_Top = o_SlidesHoder1.Margin.Top;
                Control_Left = o_SlidesHoder1.Margin.Left;
                Control_X = (int)e.GetPosition(this).X;
                Control_Y = (int)e.GetPosition(this).Y;
            }
            catch (Exception eR)
            {
                ErrorWriter.WriteError("top_20_most_used_links_Control:MoveCategories_MouseDown()", eR.Message, "");
            }
        }

        private void ReportCont_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (isLeftMouseDown == true)
                {
                    isMoving = true;

                    double CHANGE_X = e.GetPosition(this).X - Control_X;
                    double CHANGE_Y = e.GetPosition(this).Y - Control_Y;


                    // Example: margin (0, 0) with the mouse pressed at (100, 50) and now at (130,
                    // 40) gives a margin of (30, -10).
                    o_SlidesHoder1.Margin = new Thickness(Control_Left + CHANGE_X, Control_Top + CHANGE_Y, 0, 0);
                }
            }
            catch (Exception eR)
            {
                ErrorWriter.WriteError("top_20_most_used_links_Control:MoveCategories_MouseMove()", eR.Message, "");
            }

        }

        private void ReportCont_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Mouse up and mouse leave both end the drag, so the holder stops following a
                // pointer that has left the view.
                if (isLeftMouseDown == true)
                {
                    isMoving = false;
                    isLeftMouseDown = false;
                }
            }
            catch (Exception eR)
            {
                ErrorWriter.WriteError("top_20_most_used_links_Control:MoveCategories_MouseUp()", eR.Message, "");
            }
        }

        private void ReportCont1_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (isLeftMouseDown == true)
                {
                    isMoving = false;
                    isLeftMouseDown = false;
                }
            }
            catch (Exception eR)
            {
                ErrorWriter.WriteError("top_20_most_used_links_Control:MoveCategories_MouseUp()", eR.Message, "");
            }
        }

        /// <summary>
        /// Clears the keyword filter and refreshes; CURR_PAGE is kept, so the view returns to the
        /// page it showed before.
        /// </summary>
        public void CleanFilter()
        {
            CURR_FILTER_ID = 0;
            CURR_FILTER_STR = "";
            Model_Global.o_MainWindow.o_SlidesView.Initialize_SlideView();
        }
        #endregion Moving Control END
    }
}
