using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace NS_PelroVel.application_run_sequence
{
    /// <summary>
    /// Switches the main window between its small form, the logo at o_appPosition, and full
    /// screen, where MainContentHolder covers the screen. WINDOW_STATE is "NORMAL" in the small
    /// form and "MAXIMIZED" in full screen.
    /// </summary>
    public class window_size_management
    {
        public window_size_management()
        {
        }

        /// <summary>
        /// The window has no frame and starts in its small form where the constructor placed it.
        /// It stays above other windows when the WindowPositionTopMost setting is "1"; Settings
        /// restarts the program when that setting changes.
        /// </summary>
        public static void Setup()
        {
            MainWindow o_window = Model_Global.o_MainWindow;
            o_window.WindowStyle = WindowStyle.None;
            o_window.ResizeMode = ResizeMode.NoResize;
            o_window.Topmost = (Model_Global.o_currUserSetting.o_WindowPositionTopMost == "1");
            o_window.o_appPosition = new Point(o_window.Top, o_window.Left);
            // The full-screen content starts on the links view alone.
            o_window.o_LinksView.ShowContent();
            OpenWindowSmallScreen();
        }

        public static void OpenWindowFullScreen()
        {
            OpenWindowFullScreen_NoEffect();
            // The content fades in.
            Model_Global.o_MainWindow.MainContentHolder.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(300)));
        }

        public static void OpenWindowFullScreen_NoEffect()
        {
            MainWindow o_window = Model_Global.o_MainWindow;
            if (o_window._check_onTop_Timer != null)
                o_window._check_onTop_Timer.Stop();

            // The logo's place is kept for the way back to the small form.
            if (o_window.WINDOW_STATE == "NORMAL")
                o_window.o_appPosition = new Point(o_window.Top, o_window.Left);
            o_window.MainLogoHolder.Visibility = Visibility.Collapsed;
            o_window.MainContentHolder.Visibility = Visibility.Visible;
            o_window.Top = 0;
            o_window.Left = 0;
            o_window.Width = Model_Global.GetSettingsWindowWidth();
            o_window.Height = Model_Global.GetSettingsWindowHeight();
            o_window.WINDOW_STATE = "MAXIMIZED";

            o_window.Show();
            o_window.Activate();
        }

        public static void OpenWindowSmallScreen()
        {
            MainWindow o_window = Model_Global.o_MainWindow;
            // Already small (as when the top-most logo loses focus): the logo stays where it was
            // dragged.
            if (o_window.WINDOW_STATE == "NORMAL")
                o_window.o_appPosition = new Point(o_window.Top, o_window.Left);
            o_window.MainContentHolder.Visibility = Visibility.Collapsed;
            o_window.MainLogoHolder.Visibility = Visibility.Visible;
            // The window takes the logo's size; o_appPosition holds Top in X and Left in Y.
            if (o_window.mainLogo.Source != null)
            {
                o_window.Width = o_window.mainLogo.Source.Width;
                o_window.Height = o_window.mainLogo.Source.Height;
            }
            o_window.Top = o_window.o_appPosition.X;
            o_window.Left = o_window.o_appPosition.Y;
            o_window.WINDOW_STATE = "NORMAL";

            // A top-most logo is brought back to the front every 30 s.
            if (o_window._check_onTop_Timer != null && Model_Global.o_currUserSetting.o_WindowPositionTopMost == "1")
                o_window._check_onTop_Timer.Start();
        }

        /// <summary>
        /// Exit from the links view: the window goes back to its small form and closes, which ends
        /// the program (Window_Closing still cleans up the order).
        /// </summary>
        public static void OpenWindowSmallScreenExit()
        {
            OpenWindowSmallScreen();
            Model_Global.o_MainWindow.Close();
        }
    }
}
