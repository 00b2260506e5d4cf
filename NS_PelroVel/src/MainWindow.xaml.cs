/*
 * Hosts the main window: a tray icon, a startup sequence that runs on load, and handlers that
 * switch between the views the window contains. Window_Loaded runs the application_run_sequence
 * steps, initializes the links and categories views and creates four Windows Forms timers. Adding
 * a link from the clipboard, from dropped text or from a screenshot is deferred to a one-shot 200
 * ms timer tick, which calls AddNewLink or opens the slide view. Views are switched by calling
 * Clean_All_WindowContent and then one view's setup and ShowContent. State such as WINDOW_STATE,
 * isAddNewActive and o_appPosition lives in public fields, and other code reaches the window
 * through Model_Global.o_MainWindow.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace NS_PelroVel
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each timer's Tick runs on the UI thread. The first three are used one-shot: a click or
        /// drop starts them, and their tick handler stops them first.
        /// </summary>
        public System.Windows.Forms.Timer _prtsrc_Timer;
        public System.Windows.Forms.Timer _addnew_Timer;
        public System.Windows.Forms.Timer _addnew_Drop_Timer;
        public System.Windows.Forms.Timer _check_onTop_Timer;
        private System.Windows.Forms.NotifyIcon MyNotifyIcon;
        /// <summary>
        /// Set by Window_MouseDoubleClick and consumed by the next Window_MouseLeftButtonUp, which
        /// opens the window full screen.
        /// </summary>
        private bool double_click;
        /// <summary>
        /// Set true when the add-link view opens. While it is true, AddNewLink and the screenshot
        /// tick skip the screen capture. Nothing in this class sets it back to false.
        /// </summary>
        public bool isAddNewActive;
        public bool isANALYTICS_VIEW_ACTIVE;
        private NS_PelroVel.Controls.Analytics.AnalyticsView o_analyticsView;

        /// <summary>
        /// X holds Top and Y holds Left, in that order, at every assignment here.
        /// </summary>
        public Point o_appPosition = new Point();
        /// <summary>
        /// Only the value "NORMAL" is tested here; it enables window dragging and double-click to
        /// full screen.
        /// </summary>
        public string WINDOW_STATE = "NORMAL";
        /// <summary>
        /// Carries dropped text from Window_Drop to _addnew_Drop_Timer_Tick, which clears it after
        /// use.
        /// </summary>
        public string Add_New_Str = "";

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
        }

        public MainWindow()
        {
            InitializeComponent();
            // Places the window 5 pixels inside the top-left corner of the work area, clear of the
            // taskbar.
            Top = SystemParameters.WorkArea.Top + 5;
            Left = SystemParameters.WorkArea.Left + 5;

            MyNotifyIcon = new System.Windows.Forms.NotifyIcon();
            // The icon file is read from the folder of the running assembly.
            MyNotifyIcon.Icon = new System.Drawing.Icon(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\PelroVel.ico");
            MyNotifyIcon.Click += new EventHandler(MyNotifyIcon_Click);
            MyNotifyIcon.BalloonTipTitle = "PelroVel";
            MyNotifyIcon.BalloonTipText = "PelroVel";
            MyNotifyIcon.Visible = true;
            MyNotifyIcon.ShowBalloonTip(400);
        }

        protected void MyNotifyIcon_Click(object sender, EventArgs e)
        {
            // Restores the full window from the tray without the effect used by
            // OpenWindowFullScreen.
            application_run_sequence.window_size_management.OpenWindowFullScreen_NoEffect();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string runResult = application_run_sequence.check_if_application_run.Setup(this, Application.Current);
            // When the run check returns "EXIT", none of the later steps runs, including creating
            // the timers.
            if (runResult == "EXIT")
            {
                return;
            }

            // Folder and user-settings setup come before the keyboard hook, the window sizing and
            // view initialization; ApplyUserSettings runs after the views are initialized.
            application_run_sequence.check_if_folders_exist.Setup();
            application_run_sequence.get_current_user_settings.Setup();
            application_run_sequence.install_system_wide_keyboard_hook.Setup();
            application_run_sequence.window_size_management.Setup();

            o_LinksView.Initialize_LinksView();
            o_CategoriesView.Initialize_GridView();
            Model_Global.ApplyUserSettings();

            application_run_sequence.check_if_application_update_available.Setup();

            o_appPosition = new Point(Top, Left);

            // Each 200 ms timer is created disabled, and only its click or drop handler starts it.
            _addnew_Timer = new System.Windows.Forms.Timer();
            _addnew_Timer.Interval = 200;
            _addnew_Timer.Enabled = false;
            _addnew_Timer.Tick += new EventHandler(_addnew_Timer_Tick);

            _addnew_Drop_Timer = new System.Windows.Forms.Timer();
            _addnew_Drop_Timer.Interval = 200;
            _addnew_Drop_Timer.Enabled = false;
            _addnew_Drop_Timer.Tick += new EventHandler(_addnew_Drop_Timer_Tick);

            _prtsrc_Timer = new System.Windows.Forms.Timer();
            _prtsrc_Timer.Interval = 200;
            _prtsrc_Timer.Enabled = false;
            _prtsrc_Timer.Tick += new EventHandler(_prtsrc_Timer_Tick);

            _check_onTop_Timer = new System.Windows.Forms.Timer();
            // A 30-second interval, created disabled; nothing in this class enables it.
            _check_onTop_Timer.Interval = 30000;
            _check_onTop_Timer.Enabled = false;
            _check_onTop_Timer.Tick += new EventHandler(_check_onTop_Timer_Tick);
        }

        protected void _check_onTop_Timer_Tick(object sender, EventArgs e)
        {
            // Records the current position and then shows, activates and focuses the window,
            // bringing it back to the front on each tick.
            Model_Global.o_MainWindow.o_appPosition = new Point(Model_Global.o_MainWindow.Top, Model_Global.o_MainWindow.Left);
            Model_Global.o_MainWindow.Show();
            Model_Global.o_MainWindow.Activate();
            Model_Global.o_MainWindow.Focus();
        }

        /// <summary>
        /// Hides every view hosted in the window, so a caller can then show exactly one.
        /// </summary>
        public void Clean_All_WindowContent()
        {
            o_LinksView.HideContent();
            o_SlidesView.HideContent();
            o_CategoriesView.HideContent();
            o_SettingsView.HideContent();
            o_KeywordsView.HideContent();
            o_AddNewLink_Control.HideContent();
            o_EditLink_Control.HideContent();
            o_AddNewSlide_Control.HideContent();
            o_FlyControls.HideContent();
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // A system maximize is undone and replaced by the application's own full-screen
            // layout.
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                application_run_sequence.window_size_management.OpenWindowFullScreen();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Runs the order cleanup for links and categories in the data layer before the window
            // goes away.
            PelroVel_DAL.Link_Manager linkManager = new PelroVel_DAL.Link_Manager();
            linkManager.CleanupLinkOrder();
            PelroVel_DAL.Category_Manager categoryManager = new PelroVel_DAL.Category_Manager();
            categoryManager.CleanupCategoriesOrder();
            // The tray icon goes with the window, so none is left in the notification area.
            MyNotifyIcon.Dispose();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging is allowed only in the normal state.
            if (WINDOW_STATE == "NORMAL")
            {
                DragMove();
            }
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Runs when the mouse is released, so it records where a drag left the window.
            o_appPosition = new Point(Top, Left);
            if (double_click)
            {
                application_run_sequence.window_size_management.OpenWindowFullScreen();
                double_click = false;
            }
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            // The loader text stays visible until AddNewLink hides it in its finally block. A drop
            // without text hides it at once and adds nothing.
            o_LoaderTxt.Visibility = Visibility.Visible;
            object droppedData = e.Data.GetData(DataFormats.Text);
            if (droppedData == null)
            {
                o_LoaderTxt.Visibility = Visibility.Hidden;
                return;
            }
            Add_New_Str = droppedData.ToString();
            _addnew_Drop_Timer.Enabled = true;
            _addnew_Drop_Timer.Start();
        }

        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only raises the flag; the full-screen switch waits for the button release in
            // Window_MouseLeftButtonUp.
            if (WINDOW_STATE == "NORMAL")
            {
                double_click = true;
                return;
            }
            double_click = false;
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            // With the top-most setting "1", losing focus shrinks the window to its small layout.
            if (Model_Global.o_currUserSetting.o_WindowPositionTopMost == "1")
            {
                application_run_sequence.window_size_management.OpenWindowSmallScreen();
            }
        }

        private void OpenPelroVel_Click(object sender, RoutedEventArgs e)
        {
            application_run_sequence.window_size_management.OpenWindowFullScreen();
        }

        private void ExitApplication_Click(object sender, RoutedEventArgs e)
        {
            // Expired links are archived before Close, which then raises Window_Closing for the
            // order cleanup.
            PelroVel_DAL.Link_Manager linkManager = new PelroVel_DAL.Link_Manager();
            linkManager.ArchiveExpiredLinks();
            Model_Global.o_MainWindow.Close();
        }

        private void OpenSettingsManager_Click(object sender, RoutedEventArgs e)
        {
            application_run_sequence.window_size_management.OpenWindowFullScreen();
            o_SettingsView.ShowContent();
        }

        private void AddNewLink_Click(object sender, RoutedEventArgs e)
        {
            // The clipboard is read on the timer tick, 200 ms after the click.
            o_LoaderTxt.Visibility = Visibility.Visible;
            _addnew_Timer.Enabled = true;
            _addnew_Timer.Start();
        }

        protected void _addnew_Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping first makes the tick run once per click.
                _addnew_Timer.Stop();
                _addnew_Timer.Enabled = false;
                if (Clipboard.GetText() != null)
                {
                    string clipboardText = Clipboard.GetText();
                    if (clipboardText.Contains("http://") || clipboardText.Contains("https://"))
                    {
                        AddNewLink(clipboardText);
                    }
                    else
                    {
                        AddNewLink("http://" + clipboardText);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not shown to the user.
                PelroVel_DAL.ErrorWriter.WriteError("MainWindow:_addnew_Timer_Tick()", ex.Message, "");
            }
        }

        protected void _addnew_Drop_Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                _addnew_Drop_Timer.Stop();
                _addnew_Drop_Timer.Enabled = false;
                AddNewLink(Add_New_Str);
                Add_New_Str = "";
            }
            catch (Exception ex)
            {
                PelroVel_DAL.ErrorWriter.WriteError("MainWindow:_addnew_Drop_Timer_Tick()", ex.Message, "");
            }
        }

        private void PrintScreen_Click(object sender, RoutedEventArgs e)
        {
            _prtsrc_Timer.Enabled = true;
            _prtsrc_Timer.Start();
        }

        protected void _prtsrc_Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                _prtsrc_Timer.Stop();
                _prtsrc_Timer.Enabled = false;
                // The screen is captured on the tick, 200 ms after the click, unless an add-link
                // view is already active; then the slide view opens full screen.
                if (!isAddNewActive)
                {
                    Common.Capture_Screen();
                }
                Clean_All_WindowContent();
                o_AddNewSlide_Control.Visibility = Visibility.Visible;
                application_run_sequence.window_size_management.OpenWindowFullScreen();
                o_AddNewSlide_Control.Setup_AddLink();
            }
            catch (Exception ex)
            {
                PelroVel_DAL.ErrorWriter.WriteError("MainWindow:_prtsrc_Timer_Tick()", ex.Message, "");
            }
        }

        public void AddNewLink(string p_dropCont)
        {
            try
            {
                string linkText = p_dropCont;
                if (!isAddNewActive)
                {
                    Common.Capture_Screen();
                }
                if (linkText != "")
                {
                    if (linkText.Contains("http://") || linkText.Contains("https://"))
                    {
                        Clean_All_WindowContent();
                        o_AddNewLink_Control.o_newLinkText = linkText;
                        isAddNewActive = true;
                        o_AddNewLink_Control.Setup_AddLink();
                        o_AddNewLink_Control.ShowContent();
                    }
                }
                application_run_sequence.window_size_management.OpenWindowFullScreen();
                linkText = "";
            }
            catch (Exception ex)
            {
                PelroVel_DAL.ErrorWriter.WriteError("LinksView:AddNewLink()", ex.Message, "");
            }
            finally
            {
                o_LoaderTxt.Visibility = Visibility.Hidden;
            }
        }

        public void Edit_Link(int p_link_id)
        {
            Clean_All_WindowContent();
            // The link id is stored on the control before its setup and show calls.
            o_EditLink_Control.o_link_ID = p_link_id;
            o_EditLink_Control.Setup_EditLink();
            o_EditLink_Control.ShowContent();
        }

        public void Generate_Analytics_Reports(int p_reportNumber)
        {
            Clean_All_WindowContent();
            isANALYTICS_VIEW_ACTIVE = true;
            // A new analytics view is built for each report and placed in the fly-controls holder.
            // Cancel_Report_View removes it again.
            o_analyticsView = new NS_PelroVel.Controls.Analytics.AnalyticsView();
            o_analyticsView.SetupAnalytics(p_reportNumber);
            o_FlyControls.FlyControlsHolder.Children.Add(o_analyticsView);
            o_FlyControls.ShowContent();
        }

        public void Cancel_Report_View()
        {
            // The null check makes a repeated cancel harmless. Either way the flag is cleared and
            // the links view is shown.
            if (o_analyticsView != null)
            {
                o_FlyControls.FlyControlsHolder.Children.Remove(o_analyticsView);
                o_analyticsView = null;
            }
            isANALYTICS_VIEW_ACTIVE = false;
            Model_Global.o_MainWindow.o_LinksView.ShowContent();
        }

        private void o_CatsMenuLine_MouseEnter(object sender, MouseEventArgs e)
        {
            // Thickens the category strip from 2 to 5 while the pointer is over it, and MouseLeave
            // restores 2.
            o_CatsMenuLine.Height = 5;
        }

        private void o_CatsMenuLine_MouseLeave(object sender, MouseEventArgs e)
        {
            o_CatsMenuLine.Height = 2;
        }

        private void o_CatsMenuLine_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The strip opens the categories view only when the top-most setting is "1"; the strip
            // is hidden while that view shows.
            if (Model_Global.o_currUserSetting.o_WindowPositionTopMost == "1")
            {
                Model_Global.o_MainWindow.o_CatsMenuLine.Visibility = Visibility.Hidden;
                Model_Global.o_MainWindow.o_CategoriesView.ShowContent();
            }
        }

        public void WindowMover_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Drags regardless of WINDOW_STATE. Marking the event handled stops it from bubbling
            // up to Window_MouseLeftButtonDown, which would call DragMove again.
            DragMove();
            e.Handled = true;
        }
    }
}
