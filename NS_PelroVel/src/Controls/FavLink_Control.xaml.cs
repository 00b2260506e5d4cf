/*
 * A tile for one stored link, shown at a position set through its Margin inside the main window's
 * LinksHolder. Callers fill o_link and place the tile, then call Load_UserControl. The tile stays
 * hidden until a randomly delayed timer loads its image from the PelroVel\imgs folder under the
 * user's personal folder and makes it visible. A left click with no drag opens the link, raises
 * its rank and may log an analytics record. A drag moves the tile, snaps it back on release, and
 * uses the drop point to swap its order with another link, switching the saved sort to
 * CustomOrder. State is shared with the rest of the program through Model_Global.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using PelroVel_DAL;
using NS_PelroVel.application_run_sequence;


namespace NS_PelroVel.Controls
{
    public partial class FavLink_Control : UserControl
    {
        /// <summary>
        /// Persists rank and order changes for o_link.
        /// </summary>
        Link_Manager o_linkManager = new Link_Manager();
        /// <summary>
        /// Must be filled before Load_UserControl, which reads o_text from it.
        /// </summary>
        public c_Link o_link = new c_Link();
        /// <summary>
        /// Together with isMoving, this tells a click from a drag: it is set on press, and isMoving
        /// is set by the first MouseMove while the button is held.
        /// </summary>
        bool isLeftMouseDown;
        bool isMoving;
        /// <summary>
        /// Pointer position at press, in LinksHolder coordinates and truncated to whole numbers;
        /// MouseMove measures the drag offset from it.
        /// </summary>
        double Control_X;
        double Control_Y;
        /// <summary>
        /// Margin at press; the drag offset is added to these values.
        /// </summary>
        double Control_Top;
        double Control_Left;
        /// <summary>
        /// Z-index before the press, restored on release or on leaving the tile.
        /// </summary>
        int thisZindex;
        /// <summary>
        /// Home position taken from the Margin in Load_UserControl; the tile returns here after
        /// every drag.
        /// </summary>
        public Point o_thisOriginalPosition = new Point(0, 0);
        /// <summary>
        /// The Tick handlers touch WPF elements directly, which relies on WinForms timers raising
        /// Tick on the thread that created them.
        /// </summary>
        System.Windows.Forms.Timer _effect_Timer = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer _load_Timer = new System.Windows.Forms.Timer();
        // One generator for all tiles: generators made in the same tick give the same delays.
        static Random o_loadDelay = new Random();
        static Thread check_thread = null;
        public FavLink_Control()
        {
            InitializeComponent();
        }
        public void Load_UserControl() 
        {
            // Stays hidden until _load_Timer_Tick has loaded the image.
            this.Visibility = Visibility.Hidden;
            this.Cursor = Cursors.Hand;
            labelLinkHref.Content = o_link.o_text;
            isLeftMouseDown = false;
            isMoving = false;
           
            // The caller must set Margin before this call, or the tile snaps back to the wrong
            // place after a drag.
            o_thisOriginalPosition.X = this.Margin.Left;
            o_thisOriginalPosition.Y = this.Margin.Top;

            // The upper bound is exclusive, so each tile waits 10 to 99 ms, and tiles created
            // together appear staggered.
            int timeinterval = o_loadDelay.Next(10, 100);
            _load_Timer = new System.Windows.Forms.Timer();
            _load_Timer.Interval = timeinterval;
            _load_Timer.Enabled = true;
            _load_Timer.Tick += new System.EventHandler(_load_Timer_Tick);
            _load_Timer.Start();

            _effect_Timer = new System.Windows.Forms.Timer();
            _effect_Timer.Interval = 80; // miliseconds (0.08s)
            _effect_Timer.Enabled = false;
            _effect_Timer.Tick += new System.EventHandler(_effect_Timer_Tick);
        }
        private void _load_Timer_Tick(Object sender, EventArgs e)
        {
            // The timer is one-shot: it is stopped before the load so it cannot fire again.
            _load_Timer.Enabled = false;
            _load_Timer.Stop();

            string Filename = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\imgs\" + o_link.o_img;
            LoadImage(Filename);
            this.Opacity = 1;
            this.Visibility = Visibility.Visible;
        }
        void LoadImage(string fname)
        {
            try
            {
                BitmapImage bmi = new BitmapImage();
                bmi.BeginInit();
                bmi.UriSource = new Uri(fname, UriKind.RelativeOrAbsolute);
                // OnLoad reads the whole file during EndInit. Freeze makes the bitmap usable from
                // any thread before it is handed to the dispatcher.
                bmi.CacheOption = BitmapCacheOption.OnLoad;
                bmi.EndInit();
                bmi.Freeze();
                this.RefImage.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind, (ThreadStart)delegate()
                {
                    this.RefImage.Source = bmi;
                });
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// If this runs before the load tick, the tile never loads its image and stays hidden.
        /// </summary>
        public void CancelAllPendingLoadings()
        {
            _load_Timer.Stop();
            _load_Timer.Enabled = false;
        }
        // On Left Mouse Down
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                isLeftMouseDown = true;

                Control_Top = this.Margin.Top;
                Control_Left = this.Margin.Left;

                // Coordinates are relative to LinksHolder so they match the Margin values of all
                // tiles and the hit test in Check_If_User_Changed_Order.
                Control_X = (int)e.GetPosition(Model_Global.o_MainWindow.o_LinksView.LinksHolder).X;
                Control_Y = (int)e.GetPosition(Model_Global.o_MainWindow.o_LinksView.LinksHolder).Y;

                thisZindex = Panel.GetZIndex(this);
                // Raising the tile by 2 draws it above its neighbours while dragged.
                Panel.SetZIndex(this, thisZindex + 2);

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("CategoriesView:MoveCategories_MouseDown()", ex.Message, "");
            }
        }
        // On Mouse Moving
        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (isLeftMouseDown == true)
                {
                    isMoving = true;
                    // Example: a press at (100,50) with the margin at (200,120), then a move to
                    // (130,70), gives an offset of (30,20) and a margin of (230,140).
                    double user_current_mouse_X = e.GetPosition(Model_Global.o_MainWindow.o_LinksView.LinksHolder).X - Control_X;
                    double user_current_mouse_Y = e.GetPosition(Model_Global.o_MainWindow.o_LinksView.LinksHolder).Y - Control_Y;

                    this.Margin = new Thickness(Control_Left + user_current_mouse_X, Control_Top + user_current_mouse_Y, 0, 0);

                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("CategoriesView:MoveCategories_MouseMove()", ex.Message, "");
            }
        }
        // On Left Mouse Up
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Any MouseMove event while the button is held sets isMoving, so even a slight
                // movement during a click counts as a drag and does not open the link.
                if (isMoving == false)
                {
                    window_size_management.OpenWindowSmallScreen();

                    // The rank is raised in memory and then persisted through LinkRankPlusOne.
                    o_link.o_rank = o_link.o_rank + 1;
                    o_linkManager.LinkRankPlusOne(o_link);

                    try
                    {
                        if (o_link.o_browser != "")
                        {
                            Browser_Manager.Open_Link(o_link.o_href, o_link.o_id, o_link.o_openPopup, o_link.o_browser);
                        }
                        else
                        {
                            Browser_Manager.Open_Link(o_link.o_href, o_link.o_id, o_link.o_openPopup, "");
                        }

                      
                    }
                    catch (Exception ex)
                    {
                        ErrorWriter.WriteError("Open Link", ex.Message, "");
                    }

                    // if Analytics is enabled
                    if (Model_Global.o_currUserSetting.o_EnableAnalytics == "1")
                    {
                        //Add new analytics record
                        Analytics_Manager oAnalyticsManager = new Analytics_Manager(DateTime.Now);
                        c_Analytics oAnalytics = new c_Analytics();
                        oAnalytics.o_clickType = ClickType.Link;
                        oAnalytics.o_visitTime = DateTime.Now;
                        oAnalytics.o_Link_ID = o_link.o_id;
                        oAnalytics.o_Category_ID = o_link.o_category;
                        oAnalytics.o_Profile_ID =  o_link.o_profile_id;

                        oAnalyticsManager.AddNewAnalyticsRecord(oAnalytics);
                    }


                }

                // The tile snaps home after both clicks and drags; the drop check below uses the
                // pointer position, not the tile's final position.
                isMoving = false;
                this.Margin = new Thickness(o_thisOriginalPosition.X, o_thisOriginalPosition.Y, 0, 0);
                Panel.SetZIndex(this, thisZindex);

                // Check if user changed order
                if (isLeftMouseDown == true)
                {
                    Check_If_User_Changed_Order(e.GetPosition(Model_Global.o_MainWindow.o_LinksView.LinksHolder).X, e.GetPosition(Model_Global.o_MainWindow.o_LinksView.LinksHolder).Y);
                }


                isLeftMouseDown = false;

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("CategoriesView:MoveCategories_MouseUp()", ex.Message, "");
            }
        }
        // Check If User Changed The Order Of Links
        private void Check_If_User_Changed_Order(double p_userCoord_X, double p_userCoord_Y)
        {
            // If User clicked on the left arrow
            if (p_userCoord_X < 15)
            {
                if (Model_Global.o_MainWindow.o_LinksView.CURR_PAGE > 1)
                {
                    c_Link oSwapLink = new c_Link();
                    List<c_Link> ListOfLinks = o_linkManager.GetLinksList("CustomOrder", Model_Global.o_currUserSetting.o_CurrentProfile.ToString());
                    // This is the zero-based index of the last link on the previous page. Example:
                    // page 3 with 4 columns and 3 rows gives (2*12)-1 = 23, the last link of page
                    // 2.
                    int ItemToCheck = (Model_Global.o_MainWindow.o_LinksView.CURR_PAGE - 1) * (Model_Global.o_MainWindow.o_LinksView.col_Num * Model_Global.o_MainWindow.o_LinksView.row_Num) - 1;

                    oSwapLink = ListOfLinks[ItemToCheck];
                    // This link takes the order value of the target, and UpdateLinkOrder receives
                    // both links.
                    o_link.o_order = oSwapLink.o_order;
                    o_linkManager.UpdateLinkOrder(o_link, oSwapLink);

                    ApplyCustomOrder();

                    Model_Global.o_MainWindow.o_LinksView.Paging_ActivatePage(Model_Global.o_MainWindow.o_LinksView.CURR_PAGE - 1);
                }
                return;
            }
            // If User clicked on the right arrow
            if (p_userCoord_X >= Model_Global.GetSettingsWindowWidth() - 15)
            {
                if (Model_Global.o_MainWindow.o_LinksView.CURR_PAGE < Model_Global.o_MainWindow.o_LinksView.NUM_OF_ACTIVE_PAGES)
                {
                    c_Link oSwapLink = new c_Link();
                    List<c_Link> ListOfLinks = o_linkManager.GetLinksList("CustomOrder", Model_Global.o_currUserSetting.o_CurrentProfile.ToString());
                    // Example: on page 1 with 12 links per page, the index is 13, the second link
                    // of page 2 (index 12 is its first).
                    int ItemToCheck = (Model_Global.o_MainWindow.o_LinksView.CURR_PAGE) * (Model_Global.o_MainWindow.o_LinksView.col_Num * Model_Global.o_MainWindow.o_LinksView.row_Num) + 1;

                    if (ItemToCheck < ListOfLinks.Count)
                    {
                        oSwapLink = ListOfLinks[ItemToCheck];
                    }
                    else
                    {
                        // When the index is past the end of the list, the last link is used and
                        // its order is raised by 2 before this link copies it. Example: with 13
                        // links, index 13 fails the check, so index 12 is used.
                        oSwapLink = ListOfLinks[ItemToCheck - 1];
                        oSwapLink.o_order = oSwapLink.o_order + 2;
                    }

                    o_link.o_order = oSwapLink.o_order;
                    o_linkManager.UpdateLinkOrder(o_link, oSwapLink);

                    ApplyCustomOrder();

                    Model_Global.o_MainWindow.o_LinksView.Paging_ActivatePage(Model_Global.o_MainWindow.o_LinksView.CURR_PAGE + 1);
                }
                return;
            }
            // If User clicked within the windows
            foreach (Control c in Model_Global.o_MainWindow.o_LinksView.LinksHolder.Children)
            {
                FavLink_Control oLinkControl;
                if (c is FavLink_Control)
                {
                    oLinkControl = (FavLink_Control)c;
                    if (p_userCoord_X > oLinkControl.Margin.Left)
                    {
                        if (p_userCoord_Y > oLinkControl.Margin.Top)
                        {
                            // The test uses the Width and Height properties, so it depends on
                            // those being set explicitly on each tile.
                            if (p_userCoord_X < (oLinkControl.Margin.Left + oLinkControl.Width))
                            {
                                if (p_userCoord_Y < (oLinkControl.Margin.Top + oLinkControl.Height))
                                {
                                    if (oLinkControl.Name != this.Name)
                                    {
                                        if (oLinkControl.Visibility == Visibility.Visible)
                                        {
                                            o_link.o_order = oLinkControl.o_link.o_order;
                                            Link_Manager linkManager = new Link_Manager();
                                            linkManager.UpdateLinkOrder(o_link, oLinkControl.o_link);

                                            ApplyCustomOrder();

                                            Model_Global.o_MainWindow.o_LinksView.Paging_ActivatePage(Model_Global.o_MainWindow.o_LinksView.CURR_PAGE);
                                           
                                        }

                                    }

                                }
                            }
                        }
                    }
                }
            }

        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // If the pointer leaves during a drag, the drag is cancelled: the tile snaps back
                // and both flags clear, so a release elsewhere neither opens the link nor
                // reorders.
                if (isMoving == true)
                {
                    this.Margin = new Thickness(o_thisOriginalPosition.X, o_thisOriginalPosition.Y, 0, 0);
                    Panel.SetZIndex(this, thisZindex);
                    isMoving = false;
                    isLeftMouseDown = false;
                }

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("CategoriesView:MoveCategories_MouseUp()", ex.Message, "");
            }
        }

        private void UserControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A right click opens the editor for this link by id.
            Model_Global.o_MainWindow.Edit_Link(o_link.o_id);
        }
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            // The filter is hidden at once and restored by _effect_Timer_Tick 80 ms later, giving
            // a short flash on hover.
            Image_Filter.Opacity = 0;
            _effect_Timer.Enabled = true;
            _effect_Timer.Start(); 

        }
        void _effect_Timer_Tick(Object sender, EventArgs e)
        {
            Image_Filter.Opacity = 1;

            _effect_Timer.Enabled = false;
            _effect_Timer.Stop();
        }
        /// <summary>
        /// Any manual reorder switches the sort to CustomOrder. The settings are saved and settings
        /// step 6 is refreshed; nothing happens if that sort is already active.
        /// </summary>
        void ApplyCustomOrder()
        {
            if (Model_Global.o_currUserSetting.o_Order != "CustomOrder")
            {
                Model_Global.o_currUserSetting.o_Order = "CustomOrder";

                UserSettings_Manager oUserSettingsManager = new UserSettings_Manager();
                oUserSettingsManager.SaveUserSettings(Model_Global.o_currUserSetting);

                Model_Global.o_MainWindow.o_SettingsView.Step6.SetupControl();
            }

        }
    }
}
