/*
 * Shows links as a grid of fixed-size boxes split into pages, with a numbered button for each page
 * and a message panel shown when nothing matches. Initialize_LinksView works out the columns and
 * rows from the settings window size and creates one page's worth of FavLink_Control slots once.
 * Each FillOutList_* method records the active filter in the CURR_STATE_* and CURR_RANGE_* fields
 * and passes the matching links to Place_Links_on_Grid, which loads the slice for CURR_PAGE into
 * those slots. Page buttons parse their caption and replay the stored filter through
 * FillOutList_Manager, so col_Num and row_Num must be set before any list is placed. Header
 * buttons hand control to other views through Model_Global.o_MainWindow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using PelroVel_DAL;
using NS_PelroVel;
using NS_PelroVel.Controls;
using NS_PelroVel.Controls.Categories;
using NS_PelroVel.application_run_sequence;

using System.Diagnostics;


namespace NS_PelroVel.View
{
    /// <summary>
    /// Interaction logic for LinksView.xaml
    /// </summary>
    public partial class LinksView : UserControl
    {
        /// <summary>
        /// Source of every link list shown here; each filter method queries it with the current
        /// user setting's order.
        /// </summary>
        public Link_Manager o_linkManager = new Link_Manager();
        /// <summary>
        /// Turns a link count plus the column and row counts into a number of pages, for both the
        /// button strip and the visible-page count.
        /// </summary>
        public ObjectsOnScreen_Manager o_objectsScreenManager = new ObjectsOnScreen_Manager();

        /// <summary>
        /// Box size in pixels, shared by all instances; the grid spacing and the paging slice size
        /// are worked out from these two values.
        /// </summary>
        public static int BOX_WIDTH = 200;
        public static int BOX_HEIGHT = 140;
        /// <summary>
        /// Grid size set by Initialize_LinksView and ReInitialize_LinksView; their product is the
        /// number of links on one page.
        /// </summary>
        public int col_Num = 1;
        public int row_Num = 1;
        /// <summary>
        /// One-based page index; slot i on a page shows list item (CURR_PAGE - 1) * col_Num *
        /// row_Num + i.
        /// </summary>
        public int CURR_PAGE = 1;
        /// <summary>
        /// The filter fields below are saved so FillOutList_Manager can replay the same query after
        /// a page change; 0 and "" mean the filter is off.
        /// </summary>
        public int CURR_STATE_categoryID = 0;
        public string CURR_STATE_searchString = "";
        public int CURR_STATE_keywordID = 0;
        public int NUM_OF_ACTIVE_PAGES = 1;
        /// <summary>
        /// -1 in both range bounds means no range filter; FillOutList_Manager treats any other
        /// value in either bound as an active range.
        /// </summary>
        public double CURR_RANGE_FROM = -1;
        public double CURR_RANGE_TO = -1;
        /// <summary>
        /// Pixels the Exit button grows by when armed; its neighbours shift by the same amount so
        /// they don't overlap it.
        /// </summary>
        private int shiftVal = 40;

        public LinksView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Profile_Management o_management = new Profile_Management();
            c_Profile o_currProfile = o_management.GetProfileByID(Model_Global.o_currUserSetting.o_CurrentProfile);
        }

        /// <summary>
        /// Builds the view's parts once and then adds page buttons. The "No Links" message and the
        /// link slots are each created only when their holder is still empty, so later calls keep
        /// the existing controls and only run Initialize_PagingButtons again.
        /// </summary>
        public void Initialize_LinksView()
        {
            try
            {
                //find out amount of columns and rows necessary
                int edge_width = 20;
                int edge_height = 15;

                // The message panel gets one alert; clicking it clears every filter through
                // o_alert_MessageClick.
                if (MessagesHolder.Children.Count == 0)
                {
                    CustomMessage_Control o_alert = new CustomMessage_Control();
                    o_alert.Name = "Alert1";
                    o_alert.o_Message = "No Links";
                    o_alert.o_ImageSrc = @"imgs\Fav-LinksDefault.png";

                    o_alert.Margin = new Thickness(20, 20, 0, 0);

                    o_alert.MessageClick += new CustomMessage_Control.CustomMessageControlHandler(o_alert_MessageClick);

                    MessagesHolder.Children.Add(o_alert);
                }
                if (LinksHolder.Children.Count == 0)
                {
                    double screenWidth = Model_Global.GetSettingsWindowWidth();
                    double screenHeight = Model_Global.GetSettingsWindowHeight();
                    int availableWidth = (int)screenWidth;
                    // 45 px are held back at the top and 40 px for the paging strip. For example,
                    // a 1000 x 700 window leaves 1000 x 615.
                    int availableHeight = (int)screenHeight - 45 - 40;  //40 - paging space

                    // Counts use the minimum gaps of 20 and 15 px. With 1000 x 615: 1000 / 220 = 4
                    // columns and 615 / 155 = 3 rows.
                    col_Num = availableWidth / (LinksView.BOX_WIDTH + edge_width);
                    row_Num = availableHeight / (LinksView.BOX_HEIGHT + edge_height);

                    // The leftover space is then split evenly into col_Num + 1 gaps, one on each
                    // side and one between each pair of boxes. With the numbers above: (1000 -
                    // 800) / 5 = 40 px and (615 - 420) / 4 = 48 px, using integer division.
                    edge_width = (availableWidth - LinksView.BOX_WIDTH * col_Num) / (col_Num + 1);  //Re-Calculate edge width to spread the boxes
                    edge_height = (availableHeight - LinksView.BOX_HEIGHT * row_Num) / (row_Num + 1);  //Re-Calculate edge height to spread the boxes

                    int box_num = col_Num * row_Num;

                    // Equal to (CURR_PAGE - 1) * box_num. Here it only sets the slot names and the
                    // loop length, so the loop always creates exactly box_num slots.
                    int curr_First_Box_order = CURR_PAGE * box_num - box_num;
                    int curr_Last_Box_order = curr_First_Box_order + box_num;

                    //adding links on grid
                    int _curr_edge_width = edge_width;
                    int _curr_edge_height = edge_height;
                    int curr_col = 1;

                    for (int i = curr_First_Box_order; i < curr_Last_Box_order; i++)
                    {
                        FavLink_Control o_link = new FavLink_Control();
                        o_link.Name = "Link" + i;
                        // Slots start invisible with zero opacity; Place_Links_on_Grid fills them
                        // with links later.
                        o_link.Opacity = 0;
                        o_link.Visibility = Visibility.Hidden;
                        LinksHolder.Children.Add(o_link);

                        o_link.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                        o_link.HorizontalAlignment = HorizontalAlignment.Left;
                        // Each slot is placed by a top-left margin inside LinksHolder. With 4
                        // columns and a 40 px gap, the x offsets run 40, 280, 520 and 760, then
                        // wrap back to 40.
                        o_link.Margin = new Thickness(_curr_edge_width, _curr_edge_height, 0, 0);

                        // Moves one box plus one gap to the right until the last column, then
                        // returns to the first column and drops one box height plus one gap.
                        if (curr_col < col_Num)
                        {
                            _curr_edge_width = _curr_edge_width + LinksView.BOX_WIDTH + edge_width;

                            curr_col = curr_col + 1;
                        }
                        else
                        {
                            _curr_edge_width = edge_width;
                            _curr_edge_height = _curr_edge_height + LinksView.BOX_HEIGHT + edge_height;

                            curr_col = 1;
                        }
                    }
                }
                //re-creating paging buttons
                Initialize_PagingButtons();
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("LinksView:Initialize_LinksView()", ex.Message);
            }
        }

        /// <summary>
        /// Repeats the same grid maths for the current window size and moves the existing slots
        /// instead of creating new ones. The slot count does not change, so after a resize col_Num
        /// * row_Num can differ from the number of slots.
        /// </summary>
        public void ReInitialize_LinksView()
        {
            try
            {
                int edge_width = 20;
                int edge_height = 15;

                double screenWidth = Model_Global.GetSettingsWindowWidth();
                double screenHeight = Model_Global.GetSettingsWindowHeight();
                int availableWidth = (int)screenWidth;
                int availableHeight = (int)screenHeight - 45 - 40;  //40 - paging space

                col_Num = availableWidth / (LinksView.BOX_WIDTH + edge_width);
                row_Num = availableHeight / (LinksView.BOX_HEIGHT + edge_height);

                edge_width = (availableWidth - LinksView.BOX_WIDTH * col_Num) / (col_Num + 1);  //Re-Calculate edge width to spread the boxes
                edge_height = (availableHeight - LinksView.BOX_HEIGHT * row_Num) / (row_Num + 1);  //Re-Calculate edge height to spread the boxes

                int box_num = col_Num * row_Num;

                // Computed here but not used by the positioning below, which only walks the
                // existing slots in order.
                int curr_First_Box_order = CURR_PAGE * box_num - box_num;

                //re-arranging links on grid
                int _curr_edge_width = edge_width;
                int _curr_edge_height = edge_height;
                int curr_col = 1;

                // Slots are placed in child order, so the first FavLink_Control goes top-left and
                // later ones fill each row left to right; children of other types are skipped
                // without taking a grid position.
                foreach (Control _control in LinksHolder.Children)
                {
                    FavLink_Control o_link;

                    if (_control is FavLink_Control)
                    {
                        o_link = (FavLink_Control)_control;

                        o_link.Margin = new Thickness(_curr_edge_width, _curr_edge_height, 0, 0);

                        // The new position is also saved on the control as its original position,
                        // next to the margin.
                        o_link.o_thisOriginalPosition.X = _curr_edge_width;
                        o_link.o_thisOriginalPosition.Y = _curr_edge_height;

                        if (curr_col < col_Num)
                        {
                            _curr_edge_width = _curr_edge_width + LinksView.BOX_WIDTH + edge_width;

                            curr_col = curr_col + 1;
                        }
                        else
                        {
                            _curr_edge_width = edge_width;
                            _curr_edge_height = _curr_edge_height + LinksView.BOX_HEIGHT + edge_height;

                            curr_col = 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("LinksView:ReInitialize_LinksView()", ex.Message);
            }
        }

        /// <summary>
        /// Adds one 40 x 20 button per page to InnerPagingHolder, each offset 47 px from the
        /// previous one, and sets the holder width to the total span. For example, 5 pages give
        /// offsets 0, 47, ... 188 and a width of 235.
        /// </summary>
        private void Initialize_PagingButtons()
        {
            try
            {
                //setting up navigator buttons
                List<c_Link> o_linkList = o_linkManager.Get_AllLinksList(Model_Global.o_currUserSetting.o_Order);
                // The page count comes from the full link list, not the active filter;
                // Place_Links_on_Grid later hides the buttons beyond the filtered page count.
                int num_of_pages = o_objectsScreenManager.GetNumberOfPages(o_linkList.Count, col_Num, row_Num);

                int currEdge = 0;

                for (int i = 0; i < num_of_pages; i++)
                {
                    Button pagebtn = new Button();
                    pagebtn.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                    pagebtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    pagebtn.Margin = new Thickness(currEdge, 0, 0, 2);
                    pagebtn.Width = 40;
                    pagebtn.Height = 20;
                    pagebtn.SetResourceReference(FrameworkElement.StyleProperty, "InformButton");
                    pagebtn.Background = Brush_Manager.BRUSH_Paging_NormalButton();
                    pagebtn.Foreground = Brush_Manager.BRUSH_Paging_WhiteFont();
                    pagebtn.Click += new RoutedEventHandler(Paging_Click_UserChangedPage);

                    pagebtn.Cursor = System.Windows.Input.Cursors.Hand;

                    pagebtn.Content = (i + 1).ToString();

                    InnerPagingHolder.Children.Add(pagebtn);

                    currEdge = currEdge + 47;
                }

                InnerPagingHolder.Width = currEdge;
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("LinksView:Initialize_PagingButtons()", ex.Message);
            }
        }

        /// <summary>
        /// Adds at most one button per call: the last child's caption gives the highest page that
        /// has a button, and a button for the next page is appended only when more pages are
        /// needed. With 3 buttons and 5 pages needed, one call adds "4" and a second call adds "5".
        /// </summary>
        public void ReInitialize_PagingButtons()
        {
            try
            {
                //setting up navigator buttons
                List<c_Link> o_linkList = o_linkManager.Get_AllLinksList(Model_Global.o_currUserSetting.o_Order);
                int num_of_pages = o_objectsScreenManager.GetNumberOfPages(o_linkList.Count, col_Num, row_Num);

                // Reads the last child of InnerPagingHolder, so it expects at least one button to
                // exist; an empty holder raises an exception here, and the catch below logs it.
                Control o_lastBtn = (Control)InnerPagingHolder.Children[InnerPagingHolder.Children.Count - 1];
                if (o_lastBtn is Button)
                {
                    Button o_confBtn = (Button)o_lastBtn;

                    int btnNum = 1;
                    // A caption that isn't a number is treated as page 1.
                    if (!int.TryParse(o_confBtn.Content.ToString(), out btnNum))
                    {
                        btnNum = 1;
                    }

                    if (btnNum < num_of_pages)
                    {
                        //prepare white color
                        SolidColorBrush brush = new SolidColorBrush();
                        brush.Color = Color.FromArgb(255, 222, 222, 222);

                        Button nextPageBtn = new Button();
                        nextPageBtn.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                        nextPageBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        nextPageBtn.Margin = new Thickness(InnerPagingHolder.Width, 0, 0, 2);
                        nextPageBtn.Width = 40;
                        nextPageBtn.Height = 20;
                        nextPageBtn.SetResourceReference(FrameworkElement.StyleProperty, "InformButton");
                        nextPageBtn.Foreground = brush;
                        nextPageBtn.Click += new RoutedEventHandler(Paging_Click_UserChangedPage);

                        nextPageBtn.Cursor = System.Windows.Input.Cursors.Hand;

                        nextPageBtn.Content = (btnNum + 1).ToString();

                        InnerPagingHolder.Children.Add(nextPageBtn);

                        InnerPagingHolder.Width = InnerPagingHolder.Width + 47;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("LinksView:ReInitialize_PagingButtons()", ex.Message);
            }
        }

        /// <summary>
        /// Replays the stored filter for the current page, for example after a page button is
        /// clicked.
        /// </summary>
        public void FillOutList_Manager()
        {
            try
            {
                // Only one filter is active at a time. Precedence is a value range (with its
                // search text, if any), then category, then search text, then keyword, then the
                // full list.
                if (CURR_RANGE_FROM != -1 || CURR_RANGE_TO != -1)
                {
                    // A range is handled here directly rather than through
                    // FillOutList_SearchString, so the stored range and search text stay as they
                    // are.
                    if (CURR_STATE_searchString != "")
                        Place_Links_on_Grid(o_linkManager.GetLinksListByRangeSS(CURR_STATE_searchString, CURR_RANGE_FROM, CURR_RANGE_TO, Model_Global.o_currUserSetting.o_Order));
                    else
                        Place_Links_on_Grid(o_linkManager.GetLinksListByRange(CURR_RANGE_FROM, CURR_RANGE_TO, Model_Global.o_currUserSetting.o_Order));
                }
                else if (CURR_STATE_categoryID != 0)
                {
                    FillOutList_Category(CURR_STATE_categoryID);
                }
                else if (CURR_STATE_searchString != "")
                {
                    FillOutList_SearchString(CURR_STATE_searchString);
                }
                else if(CURR_STATE_keywordID != 0)
                {
                    FillOutList_Keyword(CURR_STATE_keywordID);
                }
                else
                {
                    FillOutList_Category();
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("LinksView:FillOutList_Manager()", ex.Message);
            }
        }

        /// <summary>
        /// Category 0 means no category filter and loads the full list for the current profile.
        /// Clearing every other filter field first makes sure FillOutList_Manager later picks this
        /// same branch.
        /// </summary>
        public void FillOutList_Category(int p_categoryID = 0)
        {
            try
            {
                CURR_STATE_categoryID = p_categoryID;
                CURR_STATE_searchString = "";
                CURR_STATE_keywordID = 0;
                CURR_RANGE_FROM = -1;
                CURR_RANGE_TO = -1;

                List<c_Link> o_linkList = new List<c_Link>();
                if (p_categoryID != 0)
                {
                    o_linkList = o_linkManager.GetLinksListByCategory(p_categoryID, Model_Global.o_currUserSetting.o_Order);
                }
                else
                {
                    o_linkList = o_linkManager.GetLinksList(Model_Global.o_currUserSetting.o_Order, Model_Global.o_currUserSetting.o_CurrentProfile.ToString());
                }
                Place_Links_on_Grid(o_linkList);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("LinksView:FillOutList()", ex.Message);
            }
        }

        /// <summary>
        /// Reads the text in three forms. "text:from-to" searches for the text within a value
        /// range, "from-to" is a range alone, and anything else is a plain text search. For
        /// example, "news:10-20" gives search "news", from 10 and to 20.
        /// </summary>
        public void FillOutList_SearchString(string p_searchString = "")
        {
            try
            {
                // The combined form needs both a colon and a dash. Otherwise control falls through
                // to the checks below.
                if (p_searchString.Contains(":"))   //search in Search + Range
                {
                    //go for search in searchstring & within range
                    if (p_searchString.Contains(" - ") || p_searchString.Contains("-"))
                    {
                        string[] searchsplitter = p_searchString.Split(':');
                        if (searchsplitter.Length >= 2)
                        {
                            // Only the text before the first colon is kept as search text.
                            // Anything after a second colon is not read, because only elements 0
                            // and 1 are used.
                            CURR_STATE_searchString = searchsplitter[0];

                            // Element 1 of the colon split holds the range. If that part has no
                            // dash, the split yields one element, and control falls through to a
                            // plain search on the whole input, which overwrites this search text.
                            string[] splitter = searchsplitter[1].Split('-');
                            if (splitter.Length >= 2)
                            {
                                CURR_STATE_categoryID = 0;
                                CURR_STATE_keywordID = 0;

                                // If a bound fails to parse, TryParse writes 0 into that field.
                                // The bounds are written straight into the state fields that
                                // FillOutList_Manager replays.
                                double.TryParse(splitter[0], out CURR_RANGE_FROM);
                                double.TryParse(splitter[1], out CURR_RANGE_TO);

                                List<c_Link> o_linkList = o_linkManager.GetLinksListByRangeSS(CURR_STATE_searchString, CURR_RANGE_FROM, CURR_RANGE_TO, Model_Global.o_currUserSetting.o_Order);
                                Place_Links_on_Grid(o_linkList);

                                //return so that no search for string happens
                                return;
                            }
                        }
                    }
                }

                // A dash with no colon is read as a bare range. Text with a colon but no usable
                // range has already passed the block above and is searched as a whole here.
                if (!p_searchString.Contains(":") && (p_searchString.Contains(" - ") || p_searchString.Contains("-")))   //search in Range
                {
                    //go for search in searchstring & within range
                    string[] splitter = p_searchString.Split('-');
                    if (splitter.Length >= 2)
                    {
                        CURR_STATE_searchString = "";
                        CURR_STATE_categoryID = 0;
                        CURR_STATE_keywordID = 0;

                        // Only the first two dash-separated parts are read. For example, "5-9"
                        // gives from 5 and to 9.
                        double.TryParse(splitter[0], out CURR_RANGE_FROM);
                        double.TryParse(splitter[1], out CURR_RANGE_TO);

                        List<c_Link> o_linkList = o_linkManager.GetLinksListByRange(CURR_RANGE_FROM, CURR_RANGE_TO, Model_Global.o_currUserSetting.o_Order);
                        Place_Links_on_Grid(o_linkList);

                        //return so that no search for string happens
                        return;
                    }
                }

                //proceed search
                CURR_STATE_searchString = p_searchString;
                CURR_STATE_categoryID = 0;
                CURR_STATE_keywordID = 0;
                CURR_RANGE_FROM = -1;
                CURR_RANGE_TO = -1;

                List<c_Link> o_linkListBySearchCriteria = o_linkManager.GetLinksListBySearchString(p_searchString, Model_Global.o_currUserSetting.o_Order);
                Place_Links_on_Grid(o_linkListBySearchCriteria);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("LinksView:FillOutList_SearchString()", ex.Message);
            }
        }

        /// <summary>
        /// Lists links by keyword ID. Unlike the other queries, this call takes no order setting.
        /// </summary>
        public void FillOutList_Keyword(int keyword_id)
        {
            try
            {
                CURR_STATE_searchString = "";
                CURR_STATE_categoryID = 0;
                CURR_STATE_keywordID = keyword_id;
                CURR_RANGE_FROM = -1;
                CURR_RANGE_TO = -1;

                List<c_Link> o_linkList = o_linkManager.GetAllLinksByKeyword(keyword_id);

                Place_Links_on_Grid(o_linkList);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("LinksView:FillOutList_SearchString()", ex.Message);
            }
        }

        /// <summary>
        /// Changes the page without changing the filter; the list for the new page is fetched again
        /// through FillOutList_Manager.
        /// </summary>
        public void Paging_ActivatePage(int p_Page)
        {
            CURR_PAGE = p_Page;
            FillOutList_Manager();
        }

        private void Paging_Click_UserChangedPage(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each page button's caption is its page number. The cast assumes this handler is
                // attached only to Buttons, as the paging code above does.
                Button o_sender = (Button)sender;
                int currPage = 1;
                int.TryParse(o_sender.Content.ToString(), out currPage);

                Paging_ActivatePage(currPage);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("LinksView:btn_Click_NewLinksPage()", ex.Message);
            }
        }

        /// <summary>
        /// Loads the slice of p_linksList that falls on CURR_PAGE into the slot controls in child
        /// order, then syncs the paging buttons. For example, with 30 links, 12 slots and page 3,
        /// the slice starts at 24: slots 1 to 6 get links 24 to 29 and slots 7 to 12 are hidden.
        /// </summary>
        private void Place_Links_on_Grid(List<c_Link> p_linksList)
        {
            try
            {
                // An empty result shows the "No Links" panel and hides the grid and paging, then
                // returns without changing any slot.
                if (p_linksList.Count == 0)
                {//empty content
                    MessagesHolder.Visibility = Visibility.Visible;

                    LinksHolder.Visibility = Visibility.Hidden;
                    PagingHolder.Visibility = Visibility.Hidden;
                    return;
                }
                else
                {
                    MessagesHolder.Visibility = Visibility.Hidden;

                    LinksHolder.Visibility = Visibility.Visible;
                    PagingHolder.Visibility = Visibility.Visible;
                }

                //get paging values
                int box_num = col_Num * row_Num;
                int curr_First_Box_order = CURR_PAGE * box_num - box_num;
                // Used as a running index into p_linksList, starting at the first link of the page
                // and rising by one for each slot filled.
                int curr_Last_Box_order = curr_First_Box_order;

                //adding links
                foreach (Control _control in LinksHolder.Children)
                {
                    FavLink_Control o_link;

                    if (_control is FavLink_Control)
                    {
                        if (curr_Last_Box_order < p_linksList.Count)
                        {
                            o_link = (FavLink_Control)_control;
                            // Pending loads are cancelled before a slot gets a new link, and also
                            // before it is hidden.
                            o_link.CancelAllPendingLoadings();

                            o_link.o_link = p_linksList[curr_Last_Box_order];
                            o_link.Load_UserControl();
                            curr_Last_Box_order++;
                        }
                        else
                        {
                            //plugging hidden links
                            o_link = (FavLink_Control)_control;
                            o_link.CancelAllPendingLoadings();

                            o_link.Visibility = Visibility.Hidden;
                        }
                    }
                }

                //adding paging
                NUM_OF_ACTIVE_PAGES = 1;

                // Counts pages for the filtered list, unlike the button creation code, so buttons
                // past this count are hidden here.
                int numPages = o_objectsScreenManager.GetNumberOfPages(p_linksList.Count, col_Num, row_Num);
                foreach (Control _control in InnerPagingHolder.Children)
                {
                    Button o_pageBtn;

                    if (_control is Button)
                    {
                        o_pageBtn = (Button)_control;

                        int pageNum = 1;
                        bool parseNum = int.TryParse(o_pageBtn.Content.ToString(), out pageNum);
                        // A caption that isn't a number counts as page 1, so that button stays
                        // visible.
                        if (!parseNum) { pageNum = 1; }
                        if (pageNum <= numPages)
                        {
                            o_pageBtn.Visibility = Visibility.Visible;
                            NUM_OF_ACTIVE_PAGES = NUM_OF_ACTIVE_PAGES + 1;
                        }
                        else { o_pageBtn.Visibility = Visibility.Hidden; }
                    }
                }
                NUM_OF_ACTIVE_PAGES = NUM_OF_ACTIVE_PAGES - 1;

                // Resets each button's background, then highlights the one whose caption equals
                // CURR_PAGE. This loop casts every child to Button.
                foreach (Control _control in InnerPagingHolder.Children)
                {
                    Button o_pageBtn = (Button)_control;

                    o_pageBtn.Background = Brush_Manager.BRUSH_Paging_NormalButton();

                    if (o_pageBtn.Content.ToString() == CURR_PAGE.ToString())
                    {
                        o_pageBtn.Background = Brush_Manager.BRUSH_Paging_SelectedButton();

                        // If the selected button sits past the middle of PagingHolder, the strip
                        // is shifted left so that button lands at the middle. For example, with a
                        // width of 400 and the button at 470, the margin becomes 200 - 470 = -270.
                        if (o_pageBtn.Margin.Left > (PagingHolder.Width / 2))
                        {
                            InnerPagingHolder.Margin = new Thickness((PagingHolder.Width / 2) - o_pageBtn.Margin.Left, InnerPagingHolder.Margin.Top, InnerPagingHolder.Margin.Right, 0);
                        }
                        else
                        {
                            // Buttons in the left half put the strip back at offset 0.
                            InnerPagingHolder.Margin = new Thickness(0, InnerPagingHolder.Margin.Top, InnerPagingHolder.Margin.Right, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("LinksView:Place_Links_on_Grid()", ex.Message);
            }
        }

        #region ** MessagesHolder **
        /// <summary>
        /// The "No Links" message resets to page 1 with no filter, range included, which falls
        /// through to the full list.
        /// </summary>
        private void o_alert_MessageClick(object sender)
        {
            //reset general settings
            CURR_PAGE = 1;
            CURR_STATE_categoryID = 0;
            CURR_STATE_searchString = "";
            CURR_STATE_keywordID = 0;
            CURR_RANGE_FROM = -1;
            CURR_RANGE_TO = -1;

            FillOutList_Manager();
        }
        #endregion

        #region ** Main content Manipulation **
        /// <summary>
        /// Clears the main window's content first, then shows this view and records BOOKMARKS as
        /// the active view.
        /// </summary>
        public void ShowContent()
        {
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            this.Visibility = Visibility.Visible;
            Model_Global.o_ACTIVE_VIEW = ActiveView.BOOKMARKS;
        }

        public void HideContent()
        {
            this.Visibility = Visibility.Hidden;
        }
        #endregion

        #region ** Exit Button Operation **
        /// <summary>
        /// Two-step exit: the first click only arms the button, and a second click while it is
        /// still armed closes. Moving the mouse off the button disarms it.
        /// </summary>
        bool exitActivated = false;
        private void HideBTN_Click(object sender, RoutedEventArgs e)
        {
            window_size_management.OpenWindowSmallScreen();
        }

        private void ExitBTN_Click(object sender, RoutedEventArgs e)
        {
            // This check runs before the arming block below, so the click that arms the button
            // never triggers the exit.
            if (exitActivated)
            {
                window_size_management.OpenWindowSmallScreenExit();
            }

            if (!exitActivated)
            {
                // Widens Exit by shiftVal and adds the same amount to the right margin of
                // Settings, Hide and Timeline, which moves them left so they stay clear of the
                // wider button.
                ExitBtn.Width = ExitBtn.Width + shiftVal;
                ExitBtn.Content = "Exit";

                SettingsBtn.Margin = new Thickness(SettingsBtn.Margin.Left, SettingsBtn.Margin.Top, SettingsBtn.Margin.Right + shiftVal, SettingsBtn.Margin.Bottom);
                HideBtn.Margin = new Thickness(HideBtn.Margin.Left, HideBtn.Margin.Top, HideBtn.Margin.Right + shiftVal, HideBtn.Margin.Bottom);
                TimelineBtn.Margin = new Thickness(TimelineBtn.Margin.Left, TimelineBtn.Margin.Top, TimelineBtn.Margin.Right + shiftVal, TimelineBtn.Margin.Bottom);

                exitActivated = true;
            }
        }

        /// <summary>
        /// Reverses the arming exactly by subtracting shiftVal from the same widths and margins.
        /// The exitActivated guard keeps a leave with no arming from shrinking the buttons.
        /// </summary>
        private void ExitBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (exitActivated)
            {
                ExitBtn.Width = ExitBtn.Width - shiftVal;
                ExitBtn.Content = "X";

                SettingsBtn.Margin = new Thickness(SettingsBtn.Margin.Left, SettingsBtn.Margin.Top, SettingsBtn.Margin.Right - shiftVal, SettingsBtn.Margin.Bottom);
                HideBtn.Margin = new Thickness(HideBtn.Margin.Left, HideBtn.Margin.Top, HideBtn.Margin.Right - shiftVal, HideBtn.Margin.Bottom);
                TimelineBtn.Margin = new Thickness(TimelineBtn.Margin.Left, TimelineBtn.Margin.Top, TimelineBtn.Margin.Right - shiftVal, TimelineBtn.Margin.Bottom);

                exitActivated = false;
            }
        }

        /// <summary>
        /// Clears the window content and then asks the main window for its analytics report,
        /// passing 3.
        /// </summary>
        private void TimelineBTN_Click(object sender, RoutedEventArgs e)
        {
            //view clean layer
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            Model_Global.o_MainWindow.Generate_Analytics_Reports(3);
        }

        /// <summary>
        /// Clears the window content and then shows the settings view held by the main window.
        /// </summary>
        private void SettingsBTN_Click(object sender, RoutedEventArgs e)
        {
            //view clean layer
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            Model_Global.o_MainWindow.o_SettingsView.ShowContent();
        }
        #endregion

        #region ** Categories Button Operation **
        /// <summary>
        /// Shows the categories view. Unlike the settings and timeline buttons, this path does not
        /// clear the window content first.
        /// </summary>
        private void i_CatsBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Model_Global.o_MainWindow.o_CategoriesView.ShowContent();
        }        
        #endregion

        #region ** System Update Operation **
        /// <summary>
        /// Shrinks the window to its small size and opens a download page in the default browser. A
        /// failure to start the browser is logged instead of being thrown.
        /// </summary>
        private void SystemUpdate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                window_size_management.OpenWindowSmallScreen();
                System.Diagnostics.Process.Start("http://bookmarks.example/BookmarkManager/Download");
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SystemUpdate_NewVersionCheck", ex.Message);
            }
        }
        #endregion

        
    }
}
