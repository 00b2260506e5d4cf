/*
 * Fills a combo box with three search targets (Bookmarks, Slides, Keywords) tagged 1 to 3, centres
 * the bar across the settings window width, and sends the entered text to the view on the main
 * window that matches the selected target. The search button and the Return key both call
 * startSearch with the box text, while changing the target calls it with empty text. ClearFilter
 * empties the box and resets each view only where that view still holds a filter.
 */
namespace NS_PelroVel.Controls.Categories.Childs
{
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using PelroVel_DAL;
    
    /// <summary>
    /// This UserControl represents Search bar, placed over the Grid View - for user 
    /// to let him searchting links for Links that contains / does not contain entered 
    /// text by user.
    /// </summary>
    public partial class LinksSearchBar_Control : UserControl
    {
        /// <summary>
        /// Top margin in pixels applied in UserControl_Loaded; being a public static, a change made
        /// before the bar loads affects every instance that loads afterwards.
        /// </summary>
        public static int GRIDVIEW_SEARCHBOX_MARGINTOP = 5;
        /// <summary>
        /// Text of the most recent startSearch call; it starts empty and is not updated by typing
        /// alone.
        /// </summary>
        private string _searchString = "";
        public string SearchString
        {
            get { return _searchString; }
            set { _searchString = value; }
        }

        #region Constructors
        /// <summary>
        /// Default class constructor.
        /// </summary>
        public LinksSearchBar_Control()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region Handling area
        /// <summary>
        /// Runs on every load, so the items are cleared first to avoid adding a second copy of the
        /// three targets. If the selection handler is attached at this point, setting SelectedIndex
        /// to 0 raises it and runs an empty Bookmarks search.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        { 
            cb_Search_For.Items.Clear();
            ComboBoxItem bookmarksItem = new ComboBoxItem();
            bookmarksItem.Foreground = Brush_Manager.BRUSH_DarkBlue();
            bookmarksItem.Content = "Bookmarks";
            // Tag values are what startSearch switches on; a value other than 2 or 3 gets the
            // Bookmarks behaviour.
            bookmarksItem.Tag = 1;
            cb_Search_For.Items.Add(bookmarksItem);

            ComboBoxItem slidesItem = new ComboBoxItem();
            slidesItem.Foreground = Brush_Manager.BRUSH_DarkBlue();
            slidesItem.Content = "Slides";
            slidesItem.Tag = 2;
            cb_Search_For.Items.Add(slidesItem);

            ComboBoxItem keywordsItem = new ComboBoxItem();
            keywordsItem.Foreground = Brush_Manager.BRUSH_DarkBlue();
            keywordsItem.Content = "Keywords";
            keywordsItem.Tag = 3;
            cb_Search_For.Items.Add(keywordsItem);
            cb_Search_For.SelectedIndex = 0;

            // Half of the width left over beside the combo, text box and button (plus 10), giving
            // a left margin that centres them. Example: window 800, widths 100 + 300 + 40 + 10 =
            // 450, so (800 - 450) / 2 = 175; a narrower window gives a negative margin.
            double remainingSpace = (Model_Global.GetSettingsWindowWidth() - (cb_Search_For.Width + tb_SearchString.Width + btn_SearchLink.Width + 10))/2;

            MainSearchHolder.Margin = new Thickness(remainingSpace, GRIDVIEW_SEARCHBOX_MARGINTOP, 0, 0);
            MainContHolder.Width = Model_Global.GetSettingsWindowWidth();

            // The clear button is shown only after a search with non-empty text; an empty search
            // does not hide it again.
            if (tb_SearchString.Text == "")
            {
                btn_ClearFilter.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void SearchLink_Click(object sender, RoutedEventArgs e)
        {   
            startSearch(tb_SearchString.Text);

            if (tb_SearchString.Text != "")
            {
                btn_ClearFilter.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void TextBox1_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Return starts a search; every other key just edits the text.
            if (e.Key == Key.Return)
            {
                startSearch(tb_SearchString.Text);
                if (tb_SearchString.Text != "")
                {
                    btn_ClearFilter.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        private void cb_Search_For_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Clearing the items when the bar loads again leaves nothing selected.
            if (cb_Search_For.SelectedItem == null)
                return;
            startSearch("");
        }

        /// <summary>
        /// Lets a caller change the selection without starting a search; pair it with
        /// EnableEventListener, because each += adds one more subscription and the search would
        /// then run once per subscription.
        /// </summary>
        public void DisableEventListener()
        {
            cb_Search_For.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cb_Search_For_SelectionChanged);
        }

        public void EnableEventListener()
        {
            cb_Search_For.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cb_Search_For_SelectionChanged);
        }

        /// <summary>
        /// Requires a selected item, since its Tag is read without a null check. The text is stored
        /// first so the branches and ClearFilter see the same value.
        /// </summary>
        private void startSearch(string p_SearchString)
        {
            this.SearchString = p_SearchString;
            ComboBoxItem item = (ComboBoxItem)(this.cb_Search_For.SelectedItem);
            int itemID_Int = Convert.ToInt32(item.Tag);

            switch (itemID_Int)
            {
                case 1:
                    // The page is reset to 1 before the list is filled so the results start at
                    // their first page.
                    Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
                    Model_Global.o_MainWindow.o_LinksView.FillOutList_SearchString(this.SearchString);
                    Model_Global.o_MainWindow.Clean_All_WindowContent();
                    Model_Global.o_MainWindow.o_LinksView.ShowContent();
                    break;
                case 2:

                    Keyword_Management keyManager = new Keyword_Management();
                    // Looks up keywords by the entered name; the first match becomes the slides
                    // filter. With no match, CURR_FILTER_STR and CURR_FILTER_ID keep whatever
                    // values they held before.
                    List<c_Keyword> keyList = keyManager.getSearchKeywordsByName(this.SearchString);

                    if (keyList.Count > 0)
                    {
                        Model_Global.o_MainWindow.o_SlidesView.CURR_FILTER_STR = keyList[0].keyword_name;
                        Model_Global.o_MainWindow.o_SlidesView.CURR_FILTER_ID = keyList[0].keyword_id;
                    }

                    Model_Global.o_MainWindow.o_SlidesView.CURR_PAGE = 1;
                    Model_Global.o_MainWindow.o_SlidesView.Initialize_SlideView();

                    Model_Global.o_MainWindow.Clean_All_WindowContent();
                    Model_Global.o_MainWindow.o_SlidesView.ShowContent();
                    break;
                case 3:

                    // Empty text shows the popular keywords instead of a name search.
                    if (this.SearchString == "")
                    { Model_Global.o_MainWindow.o_KeywordsView.SearchForKeywordPopular(); }
                    else
                    { Model_Global.o_MainWindow.o_KeywordsView.SearchForKeyword(this.SearchString); }

                    Model_Global.o_MainWindow.Clean_All_WindowContent();
                    Model_Global.o_MainWindow.o_KeywordsView.ShowContent();
                    break;
                default:
                    Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
                    Model_Global.o_MainWindow.o_LinksView.FillOutList_SearchString(this.SearchString);
                    Model_Global.o_MainWindow.Clean_All_WindowContent();
                    Model_Global.o_MainWindow.o_LinksView.ShowContent();
                    break;
            }
        }

        #endregion Handling area

        #region Methods area

        #endregion Methods area

        #region General interface buttons logic

        private void i_CatsBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Model_Global.o_MainWindow.o_CategoriesView.ShowContent();
        }

        /// <summary>
        /// Resets only views that still carry a filter, so an unfiltered view is not reloaded.
        /// </summary>
        private void ClearFilter_Click(object sender, RoutedEventArgs e)
        {
            this.tb_SearchString.Text = "";
            btn_ClearFilter.Visibility = System.Windows.Visibility.Hidden;

            ComboBoxItem item = (ComboBoxItem)(this.cb_Search_For.SelectedItem);
            int itemID_Int = Convert.ToInt32(item.Tag);

            // The links view counts as filtered when a category, search string or keyword ID is
            // set, or when either range bound differs from -1.
            if (Model_Global.o_MainWindow.o_LinksView.CURR_STATE_categoryID != 0 ||
                Model_Global.o_MainWindow.o_LinksView.CURR_STATE_searchString != ""
                || Model_Global.o_MainWindow.o_LinksView.CURR_STATE_keywordID != 0
                || Model_Global.o_MainWindow.o_LinksView.CURR_RANGE_FROM != -1
                || Model_Global.o_MainWindow.o_LinksView.CURR_RANGE_TO != -1)
            {
                Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;
                Model_Global.o_MainWindow.o_LinksView.FillOutList_Category(0);
            }

            if (Model_Global.o_MainWindow.o_SlidesView.CURR_FILTER_ID != 0 ||
                Model_Global.o_MainWindow.o_SlidesView.CURR_FILTER_STR != "")
            {
                Model_Global.o_MainWindow.o_SlidesView.CleanFilter();
            }

            if (Model_Global.o_MainWindow.o_KeywordsView.SearchString != "")
            {
                Model_Global.o_MainWindow.o_KeywordsView.SearchForKeywordPopular();
            }
        }
        #endregion General interface buttons logic
    }
}
