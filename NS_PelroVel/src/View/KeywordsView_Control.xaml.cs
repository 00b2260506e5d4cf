/*
 * Shows keywords as clickable labels in a pannable panel, loaded either as the top list or as
 * search results. From there the user can open a keyword's links, mark and delete a keyword, sync
 * the current slide page and switch to other views. Initialize_KeywordsView, SearchForKeyword and
 * SearchForKeywordPopular rebuild KeywordsGrid the same way and wire every keyword label to the
 * hover and click handlers. Deleting takes three steps: hovering shows LinkDeleter, clicking it
 * appends a DELETE? marker and sets isEdit, and a second click on the marked label deletes the
 * keyword. The mouse-down, move and up handlers share the Control_* fields, isLeftMouseDown and
 * isMoving to pan o_SlidesHoder1, and isMoving makes a keyword release that ends a pan do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PelroVel_DAL;
using NS_PelroVel.application_run_sequence;


namespace NS_PelroVel.View
{
    /// <summary>
    /// Interaction logic for KeywordsView_Control.xaml
    /// </summary>
    /// 
    public partial class KeywordsView_Control : UserControl
    {
        /// <summary>
        /// Holds the last text passed to SearchForKeyword; it starts empty and is not cleared by
        /// the other fill methods.
        /// </summary>
        public string SearchString { get { return _searchString; } set { _searchString = value; } }

        /// <summary>
        /// Set by DeleterBtn_Click when a label gets the DELETE? marker and cleared on any keyword
        /// MouseLeave; a click deletes only while this is set and the clicked label still carries
        /// the marker.
        /// </summary>
        private bool isEdit;
        /// <summary>
        /// isLeftMouseDown is true while the left button is held on the pan area; isMoving turns
        /// true on the first move during that press, and both clear on release or leave.
        /// </summary>
        private bool isLeftMouseDown;
        private bool isMoving;
        /// <summary>
        /// Pointer position, truncated to whole pixels, and o_SlidesHoder1 margin captured at
        /// mouse-down; each move adds the pointer delta to this starting margin.
        /// </summary>
        private double Control_X;
        private double Control_Y;
        private double Control_Top;
        private double Control_Left;
        /// <summary>
        /// Background sync thread started by SyncPage and polled by _thread_Timer_Tick.
        /// </summary>
        private System.Threading.Thread sync_thread;
        /// <summary>
        /// True after the first Exit click has widened the button; a second click while true closes
        /// the main window.
        /// </summary>
        private bool exitActivated;

        /// <summary>
        /// Page id used both to look up and to create slide pages.
        /// </summary>
        public int CURR_PAGE = 1;
        public c_SlidePage o_CURR_SlidePage = new c_SlidePage();
        public int MAX_Z_INDEX = 1;
        public SlidePage_Management o_slidePageManager = new SlidePage_Management();
        private string _searchString = "";

        /// <summary>
        /// Polls the sync thread every 200 ms; SyncPage replaces it with a new timer on each call.
        /// </summary>
        private System.Windows.Forms.Timer _thread_Timer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Pixels by which the Exit button widens, and the neighbouring buttons' right margins
        /// grow, while exit is armed.
        /// </summary>
        private int shiftVal = 40;

        public KeywordsView_Control()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Initialize_KeywordsView();
        }

        /// <summary>
        /// Sizes the view to the window settings and fills KeywordsGrid with the top keywords; the
        /// delete path also calls it to rebuild the list.
        /// </summary>
        public void Initialize_KeywordsView()
        {
            MAX_Z_INDEX = 1;
            MainContentHolder.Margin = new Thickness(0, 0, 0, 0);
            MainContentHolder.Width = Model_Global.GetSettingsWindowWidth();
            MainContentHolder.Height = Model_Global.GetSettingsWindowHeight();
           
            // Two 60 px strips cover the top and bottom edges of the window.
            o_SlidesMask1.Margin = new Thickness(0, 0, 0, 0);
            o_SlidesMask1.Width = Model_Global.GetSettingsWindowWidth();
            o_SlidesMask1.Height = 60;

            o_SlidesMask2.Margin = new Thickness(0, Model_Global.GetSettingsWindowHeight() - 60, 0, 0);
            o_SlidesMask2.Width = Model_Global.GetSettingsWindowWidth();
            o_SlidesMask2.Height = 60;
           

            o_SlidesHoder1.Margin = new Thickness(0, 0, 0, 0);
            o_SlidesHoder1.Width = Model_Global.GetSettingsWindowWidth();
            o_SlidesHoder1.Height = Model_Global.GetSettingsWindowHeight();
            
            // The keyword area is inset 30 px left and right and 70 px from the top, and its
            // minimum height leaves 70 px at both top and bottom.
            KeywordsGrid.Margin = new Thickness(30, 70, 0, 0);
            KeywordsGrid.Width = Model_Global.GetSettingsWindowWidth() - 30 - 30;
            KeywordsGrid.MinHeight = Model_Global.GetSettingsWindowHeight() - 70 - 70;
          
            // Places the search box and its button side by side around the window centre with a 10
            // px gap. For example, width 1000, box 300 and button 80 give box left 500-150-40-10 =
            // 300 and button left 300+300+10 = 610.
            tb_SearchString.Margin = new Thickness((Model_Global.GetSettingsWindowWidth() / 2) - (tb_SearchString.Width / 2) - btn_SearchLink.Width / 2 - 10, 21, 0, 0);
            btn_SearchLink.Margin = new Thickness(tb_SearchString.Margin.Left + tb_SearchString.Width + 10, 21, 0, 0);
            
            // Refill number 1 loop
            Keyword_Management o_keywordManager = new Keyword_Management();
            List<c_Keyword> keywordList = o_keywordManager.getTopKeywords();

            int countInRow = 0;
            // Old labels are cleared first so repeated calls don't stack duplicates; handlers are
            // attached only to the fresh labels.
            KeywordsGrid.Children.Clear();
            Label keywordsBtn;  
        
            foreach (c_Keyword currKeyword in keywordList)
            {
                keywordsBtn = new Label();
                // The name encodes the keyword id after the four-character Key_ prefix, and both
                // the click handler and LinkDeleter depend on that format.
                keywordsBtn.Name = "Key_" + currKeyword.keyword_id.ToString();
                keywordsBtn.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                keywordsBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;                
                keywordsBtn.Margin = new Thickness(5, 5, 0, 0);
                keywordsBtn.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
                keywordsBtn.Background = Brush_Manager.BRUSH_Gray_2e2e2e();
                keywordsBtn.Content = currKeyword.keyword_name;
                keywordsBtn.Cursor = Cursors.Hand;
                keywordsBtn.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(keyword_MouseLeftButtonUp);
                keywordsBtn.MouseEnter += new System.Windows.Input.MouseEventHandler(keyword_MouseEnter);
                keywordsBtn.MouseLeave += new System.Windows.Input.MouseEventHandler(keyword_MouseLeave);
                KeywordsGrid.Children.Add(keywordsBtn);
                countInRow++;

                // After every 50 keywords a blank, full-width, 10 px label is inserted as a group
                // spacer with no mouse handlers. With 120 keywords, spacers follow the 50th and
                // 100th, and each is named Key_Sep_50 because the counter is 50 at this point.
                if (countInRow == 50)
                {
                    keywordsBtn = new Label();
                    keywordsBtn.Name = "Key_Sep_" + countInRow.ToString();
                    keywordsBtn.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    keywordsBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    keywordsBtn.Margin = new Thickness(5, 0, 0, 0);
                    keywordsBtn.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
                    keywordsBtn.Background = Brush_Manager.BRUSH_Transparent_FFFFFF();
                    keywordsBtn.Content = "";
                    keywordsBtn.Cursor = Cursors.Hand;
                    keywordsBtn.Width = KeywordsGrid.Width;
                    keywordsBtn.Height = 10;
                   
                    KeywordsGrid.Children.Add(keywordsBtn);
                    countInRow = 0;
                }
            }

            // Hides the delete button, since the label it was placed over may have been removed by
            // the Clear.
            LinkDeleter.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Puts LinkDeleter at the top-right corner of the hovered label and names it after that
        /// label so DeleterBtn_Click can find it.
        /// </summary>
        protected void keyword_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Label selectedKeyword = (Label)sender;
            
            // A label already marked for deletion gets no delete button.
            if (selectedKeyword.Content.ToString().Contains(" - DELETE?")) return;

            // Takes the label origin in MainContentHolder coordinates and places the button 8 px
            // in from the right edge and 4 px above the top. For example, origin (100, 50) and
            // width 60 give (152, 46).
            Point curr_point = selectedKeyword.TransformToAncestor(MainContentHolder).Transform(new Point(0, 0));

            double x_pos = curr_point.X + selectedKeyword.ActualWidth - 8;
            double y_pos = curr_point.Y - 4;

            LinkDeleter.Name = "DEL_" + selectedKeyword.Name;
            LinkDeleter.Margin = new Thickness(x_pos, y_pos, 0, 0);
            LinkDeleter.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Leaving a label cancels a pending delete: the marker is stripped and isEdit cleared, so
        /// the user must mark the label again.
        /// </summary>
        protected void keyword_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            Label selectedKeyword = (Label)sender;
            
            if (selectedKeyword.Content.ToString().Contains(" - DELETE?")) {
                selectedKeyword.Content = selectedKeyword.Content.ToString().Replace(" - DELETE?", "");
            }

            isEdit = false;
        }
        
        /// <summary>
        /// A normal click opens the keyword's links, while a click on a label marked by
        /// DeleterBtn_Click deletes the keyword instead.
        /// </summary>
        protected void keyword_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Label selectedKeyword = (Label)sender;
            
            Keyword_Management o_keywordManager = new Keyword_Management();

            // Drops the Key_ prefix, so Key_17 gives 17; if parsing fails, keyword_id stays 0.
            string keyword_id_str = selectedKeyword.Name.Substring(4, selectedKeyword.Name.Length - 4);
            int keyword_id = 0;
            Int32.TryParse(keyword_id_str, out keyword_id);

            // A release that ends a pan, with isMoving still set by the drag handlers, is not
            // treated as a click.
            if (isMoving) return;

            // This is the delete path: it removes the keyword's links and then the keyword, then
            // rebuilds from the top keywords, which replaces any search results shown.
            if (isEdit == true && selectedKeyword.Content.ToString().Contains(" - DELETE?"))
            {   
                // Delete
                o_keywordManager.RemoveLinkKeyword(keyword_id);
                o_keywordManager.RemoveKeyword(keyword_id);
                Initialize_KeywordsView();

                return;
            }

            // Get Links
            Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
            // CURR_PAGE is reset to 1 just above, so the keyword's links start from their first
            // page. After filling, the window is cleared and the links view shown, and the
            // keyword's view count is then incremented.
            Model_Global.o_MainWindow.o_LinksView.FillOutList_Keyword(keyword_id);

            Model_Global.o_MainWindow.Clean_All_WindowContent();
            Model_Global.o_MainWindow.o_LinksView.ShowContent();

            // Inc view_num for this keyword!
            o_keywordManager.incViewNum(keyword_id);

            // Sets the main search selector back to its first entry with its listener disabled
            // around the change and shows the clear-filter button. Any exception here is
            // swallowed, so the navigation above still stands.
            try {
                Model_Global.o_MainWindow.MainSearchHolder.DisableEventListener();
                Model_Global.o_MainWindow.MainSearchHolder.cb_Search_For.SelectedIndex = 0;
                Model_Global.o_MainWindow.MainSearchHolder.EnableEventListener();
                Model_Global.o_MainWindow.MainSearchHolder.btn_ClearFilter.Visibility = System.Windows.Visibility.Visible;
            }
            catch { }
            
           return;
        }

        /// <summary>
        /// Marks the label whose name LinkDeleter carries (DEL_Key_17 gives Key_17) by appending
        /// DELETE? and setting isEdit; an already marked label is left alone so the suffix isn't
        /// doubled.
        /// </summary>
        protected void DeleterBtn_Click(object sender, System.Windows.RoutedEventArgs e) {
            string lbl_keywordName = LinkDeleter.Name.Replace("DEL_", "");

            // Every child is cast to Label; spacers are Labels too, and their Key_Sep_ names never
            // equal a Key_<id> name.
            foreach (Label currKeyword in KeywordsGrid.Children) {
                if (currKeyword.Name == lbl_keywordName && !currKeyword.Content.ToString().Contains(" - DELETE?")) {
                    currKeyword.Content = currKeyword.Content + " - DELETE?";
                    isEdit = true;
                }
            }

            // The button stays hidden until the next MouseEnter places it again.
            LinkDeleter.Margin = new Thickness(0, 0, 0, 0);
            LinkDeleter.Visibility = Visibility.Hidden;
        }

        private void SearchLink_Click(object sender, RoutedEventArgs e)
        {
            SearchForKeyword(tb_SearchString.Text);
        }

        /// <summary>
        /// Searches only when Return is released; other keys do nothing.
        /// </summary>
        private void TextBox1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SearchForKeyword(tb_SearchString.Text);
            }
        }

        /// <summary>
        /// Stores the text and refills KeywordsGrid with the matching keywords, first resetting the
        /// pan offset so the results start at the top-left.
        /// </summary>
        public void SearchForKeyword(string p_search_string) {
            SearchString = p_search_string;

            o_SlidesHoder1.Margin = new Thickness(0, 0, 0, 0);
           
            // Refill number 1 loop
            Keyword_Management o_keywordManager = new Keyword_Management();
            List<c_Keyword> keywordList = o_keywordManager.getSearchKeywords(SearchString);

            int countInRow = 0;
            KeywordsGrid.Children.Clear();
            Label keywordsBtn;  
        
            foreach (c_Keyword currKeyword in keywordList)
            {
                keywordsBtn = new Label();
                keywordsBtn.Name = "Key_" + currKeyword.keyword_id.ToString();
                keywordsBtn.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                keywordsBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;                
                keywordsBtn.Margin = new Thickness(5, 5, 0, 0);
                keywordsBtn.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
                keywordsBtn.Background = Brush_Manager.BRUSH_Gray_2e2e2e();
                keywordsBtn.Content = currKeyword.keyword_name;
                keywordsBtn.Cursor = Cursors.Hand;
                keywordsBtn.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(keyword_MouseLeftButtonUp);
                keywordsBtn.MouseEnter += new System.Windows.Input.MouseEventHandler(keyword_MouseEnter);
                keywordsBtn.MouseLeave += new System.Windows.Input.MouseEventHandler(keyword_MouseLeave);
                KeywordsGrid.Children.Add(keywordsBtn);
                countInRow++;

                if (countInRow == 50)
                {
                    keywordsBtn = new Label();
                    keywordsBtn.Name = "Key_Sep_" + countInRow.ToString();
                    keywordsBtn.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    keywordsBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    keywordsBtn.Margin = new Thickness(5, 0, 0, 0);
                    keywordsBtn.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
                    keywordsBtn.Background = Brush_Manager.BRUSH_Transparent_FFFFFF();
                    keywordsBtn.Content = "";
                    keywordsBtn.Cursor = Cursors.Hand;
                    keywordsBtn.Width = KeywordsGrid.Width;
                    keywordsBtn.Height = 10;
                   
                    KeywordsGrid.Children.Add(keywordsBtn);
                    countInRow = 0;
                }
            }
            LinkDeleter.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Works like the search fill but uses the top keywords and changes neither SearchString
        /// nor the layout sizes.
        /// </summary>
        public void SearchForKeywordPopular() {
       
            o_SlidesHoder1.Margin = new Thickness(0, 0, 0, 0);
            
            // Refill number 1 loop
            Keyword_Management o_keywordManager = new Keyword_Management();
            List<c_Keyword> keywordList = o_keywordManager.getTopKeywords();

            int countInRow = 0;
            KeywordsGrid.Children.Clear();
            Label keywordsBtn;  
        
            foreach (c_Keyword currKeyword in keywordList)
            {
                keywordsBtn = new Label();
                keywordsBtn.Name = "Key_" + currKeyword.keyword_id.ToString();
                keywordsBtn.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                keywordsBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;                
                keywordsBtn.Margin = new Thickness(5, 5, 0, 0);
                keywordsBtn.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
                keywordsBtn.Background = Brush_Manager.BRUSH_Gray_2e2e2e();
                keywordsBtn.Content = currKeyword.keyword_name;
                keywordsBtn.Cursor = Cursors.Hand;
                keywordsBtn.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(keyword_MouseLeftButtonUp);
                keywordsBtn.MouseEnter += new System.Windows.Input.MouseEventHandler(keyword_MouseEnter);
                keywordsBtn.MouseLeave += new System.Windows.Input.MouseEventHandler(keyword_MouseLeave);
                KeywordsGrid.Children.Add(keywordsBtn);
                countInRow++;

                if (countInRow == 50)
                {
                    keywordsBtn = new Label();
                    keywordsBtn.Name = "Key_Sep_" + countInRow.ToString();
                    keywordsBtn.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    keywordsBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    keywordsBtn.Margin = new Thickness(5, 0, 0, 0);
                    keywordsBtn.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
                    keywordsBtn.Background = Brush_Manager.BRUSH_Transparent_FFFFFF();
                    keywordsBtn.Content = "";
                    keywordsBtn.Cursor = Cursors.Hand;
                    keywordsBtn.Width = KeywordsGrid.Width;
                    keywordsBtn.Height = 10;
                   
                    KeywordsGrid.Children.Add(keywordsBtn);
                    countInRow = 0;
                }
            }
            LinkDeleter.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Starts a pan by recording where the press happened and the holder's margin at that
        /// moment.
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
            catch (Exception Exc)
            {
                ErrorWriter.WriteError("keywordsView:ReportCont_MouseLeftButtonDown()", Exc.Message, "");
            }
        }

        private void ReportCont_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (isLeftMouseDown)
                {
                    isMoving = true;

                    // Adds the pointer delta from the press point to the starting margin. For
                    // example, a press at (100, 200) with margin (0, 0) and the pointer now at
                    // (130, 180) gives margin (30, -20).
                    double val_x = e.GetPosition(this).X - Control_X;
                    double val_y = e.GetPosition(this).Y - Control_Y;

                    o_SlidesHoder1.Margin = new Thickness(Control_Left + val_x, Control_Top + val_y, 0, 0);
                  
                    // Hides LinkDeleter during a pan; the next MouseEnter shows it again.
                    if (LinkDeleter.Visibility == Visibility.Visible)
                    {
                        LinkDeleter.Margin = new Thickness(0, 0, 0, 0);
                        LinkDeleter.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception Exc)
            {
                ErrorWriter.WriteError("keywordsView:ReportCont_MouseMove()", Exc.Message, "");
            }
        }

        /// <summary>
        /// Ends a pan; ReportCont1_MouseLeave below does the same when the pointer leaves, so
        /// releasing outside the area doesn't leave isLeftMouseDown set.
        /// </summary>
        private void ReportCont_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (isLeftMouseDown)
                {
                    isMoving = false;
                    isLeftMouseDown = false;
                }
            }
            catch (Exception Exc)
            {
                ErrorWriter.WriteError("top_20_most_used_links_Control:MoveCategories_MouseUp()", Exc.Message, "");
            }
        }

        private void ReportCont1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (isLeftMouseDown)
                {
                    isMoving = false;
                    isLeftMouseDown = false;
                }
            }
            catch (Exception Exc)
            {
                ErrorWriter.WriteError("top_20_most_used_links_Control:MoveCategories_MouseUp()", Exc.Message, "");
            }
        }

        /// <summary>
        /// Opens the href of the slide page for CURR_PAGE, then syncs that page when its href is
        /// empty or doesn't contain its GUID.
        /// </summary>
        private void GetPageLinkBtn_Click(object sender, RoutedEventArgs e)
        {
            c_SlidePage slidePage = new c_SlidePage();
            slidePage = o_slidePageManager.GetSlidePageBy_PageID(CURR_PAGE);

            Browser_Manager.Open_Link(slidePage.o_href, 0, "", "");

            // To the server !!!
            if (slidePage.o_href == "" || slidePage.o_href.Contains(slidePage.o_pageGuid) == false)
            {
                SyncPage(slidePage);
            }
        }

        /// <summary>
        /// Creates a slide page for CURR_PAGE with a new GUID and the current time, and stores the
        /// id returned by AddNewSlidePage. It then reloads o_CURR_SlidePage from storage by page id
        /// and syncs the newly built object.
        /// </summary>
        public void AddSlidePageAndSync() {
          
            // Add slidePage
            c_SlidePage slidePage = new c_SlidePage();
            slidePage.o_pageGuid = Guid.NewGuid().ToString();
            slidePage.o_pageID = CURR_PAGE;
            slidePage.o_dateCreated = DateTime.Now;

            slidePage.o_id = o_slidePageManager.AddNewSlidePage(slidePage);
            o_CURR_SlidePage = o_slidePageManager.GetSlidePageBy_PageID(CURR_PAGE);

            // To the server !!!
            SyncPage(slidePage);
        }

        protected void SyncPage(c_SlidePage slidePage_sync)
        {
            // Syncs only when the setting is the string "1" and a user GUID is present; otherwise
            // the button just reads Sync off.
            if (Model_Global.o_currUserSetting.o_SyncEnabled == "1" && Model_Global.o_currUserSetting.o_User_GUID != "")
            {
                SyncManager sync_manager = new SyncManager();

                // The user GUID and the page go into one object array because Thread.Start passes
                // a single argument to SyncSlidePage.
                object objContObject = new object[] { Model_Global.o_currUserSetting.o_User_GUID, slidePage_sync };
                sync_thread = new System.Threading.Thread(sync_manager.SyncSlidePage);
                sync_thread.Start(objContObject);

                // The button stays disabled until the timer sees the thread finish.
                GetPageLinkBtn.IsEnabled = false;
                GetPageLinkBtn.Content = "Syncing...";

                _thread_Timer = new System.Windows.Forms.Timer();
                _thread_Timer.Interval = 200;
                _thread_Timer.Enabled = true;
                _thread_Timer.Tick += new EventHandler(this._thread_Timer_Tick);
            }
            else
            {
                GetPageLinkBtn.Content = "Sync off";
            }
        }

        /// <summary>
        /// Runs every 200 ms and does nothing while the sync thread is alive. Once the thread has
        /// ended, or if there is none, it stops and disposes the timer and restores the button.
        /// </summary>
        protected void _thread_Timer_Tick(object sender, EventArgs e)
        {
            if (sync_thread != null)
            {
                if (sync_thread.IsAlive == false)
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

        private void i_CatsBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Model_Global.o_MainWindow.o_CategoriesView.ShowContent();
        }

        private void HideBTN_Click(object sender, RoutedEventArgs e)
        {
            window_size_management.OpenWindowSmallScreen();
        }

        /// <summary>
        /// Exit takes two steps. The first click arms it by widening the button to show Exit and
        /// pushing the Settings, Hide and Timeline buttons' right margins out by shiftVal; a click
        /// while armed closes the main window.
        /// </summary>
        private void ExitBTN_Click(object sender, RoutedEventArgs e)
        {
            if (exitActivated)
            {
                Model_Global.o_MainWindow.Close();
            }

            // This check comes after the close branch, so it arms only when the click started
            // unarmed.
            if (exitActivated == false) 
            {
                ExitBtn.Width += shiftVal;
                ExitBtn.Content = "Exit";

                SettingsBtn.Margin = new Thickness(SettingsBtn.Margin.Left, SettingsBtn.Margin.Top, SettingsBtn.Margin.Right + shiftVal, SettingsBtn.Margin.Bottom);
                HideBtn.Margin = new Thickness(HideBtn.Margin.Left, HideBtn.Margin.Top, HideBtn.Margin.Right + shiftVal, HideBtn.Margin.Bottom);
                TimelineBtn.Margin = new Thickness(TimelineBtn.Margin.Left, TimelineBtn.Margin.Top, TimelineBtn.Margin.Right + shiftVal, TimelineBtn.Margin.Bottom);

                exitActivated = true;
            }
        }

        /// <summary>
        /// Leaving the button disarms exit and undoes the width and margin changes by the same
        /// shiftVal, restoring the starting layout.
        /// </summary>
        private void ExitBtn_MouseLeave(object sender, MouseEventArgs e)
        {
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

        /// <summary>
        /// Clears the main window's content first and only then makes this view visible, so this
        /// view ends up shown even if the clearing hides it.
        /// </summary>
        public void ShowContent() {
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            this.Visibility = Visibility.Visible;          
        }

        public void HideContent() {
            this.Visibility = Visibility.Hidden;
        }
    }
}
