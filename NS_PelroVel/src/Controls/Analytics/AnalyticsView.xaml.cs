/*
 * Hosts three report controls in one view sized to the settings window and pages between them with
 * back and forward buttons. activeReport records which report is shown and decides both the
 * visible report and which arrow buttons appear. The cancel button resets the main search selector
 * to its first entry, hides this view and returns control to the main window. ShowContent clears
 * the main window's content before making this view visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PelroVel_DAL;
using NS_PelroVel.Controls.Analytics.AddComp;


namespace NS_PelroVel.Controls.Analytics
{
    public partial class AnalyticsView : UserControl
    {
        /// <summary>
        /// Stays 0 until SetupAnalytics runs; the paging buttons only step it within 1 to 3.
        /// </summary>
        public int activeReport = 0;

        public AnalyticsView()
        {
            InitializeComponent();
                    
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The background takes the settings window size when the view loads.
            this.mainBack.Width = Model_Global.GetSettingsWindowWidth();
            this.mainBack.Height = Model_Global.GetSettingsWindowHeight();
        }


        /// <summary>
        /// All three reports are set up on every call, so paging only switches visibility. Every
        /// report is hidden first, so one shown before the view was closed does not stay.
        /// </summary>
        public void SetupAnalytics(int p_reportNumber = 1)
        {

            this.Report1.SetupControl();
            this.Report2.SetupControl();
            this.Report3.SetupControl();

            activeReport = p_reportNumber;

            TurnOffAllReports();
            switch(activeReport){
                case 1:
                    this.Report1.Visibility = Visibility.Visible;
                    break;

                case 2:
                    this.Report2.Visibility = Visibility.Visible;
                    break;

                case 3:
                    this.Report3.Visibility = Visibility.Visible;
                    break;

                // Any number other than 2 or 3 shows Report1.
                default:
                    this.Report1.Visibility = Visibility.Visible;
                    break;
            }

            setButtonsVisibility();
        }

        /// <summary>
        /// Report 1 hides Back, report 3 hides Forward, and any other value shows both buttons.
        /// </summary>
        private void setButtonsVisibility()
        {
            switch (activeReport)
            {
                case 1:
                    this.BackBtn.Visibility = Visibility.Hidden;
                    this.ForwBtn.Visibility = Visibility.Visible;
                    break;

                case 3:
                    this.BackBtn.Visibility = Visibility.Visible;
                    this.ForwBtn.Visibility = Visibility.Hidden;
                    break;

                default:
                    this.BackBtn.Visibility = Visibility.Visible;
                    this.ForwBtn.Visibility = Visibility.Visible;
                    break;
            }
        }
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            // Back on report 1 does nothing. Otherwise it steps down and shows that report; for
            // example, 3 becomes 2, which shows Report2 with both buttons.
            if (activeReport > 1){
                activeReport--;
            }
            else {
                return;
            }

            switch (activeReport) 
            { 
                case 1:
                    TurnOffAllReports();
                    this.Report1.Visibility = Visibility.Visible;
                    break;

                case 2:
                    TurnOffAllReports();
                    this.Report2.Visibility = Visibility.Visible;
                    break;

                case 3:
                    TurnOffAllReports();
                    this.Report3.Visibility = Visibility.Visible;
                    break;
            }

            setButtonsVisibility();
        }

        private void ForwBtn_Click(object sender, RoutedEventArgs e)
        {
            // Forward on report 3 does nothing, mirroring Back.
            if (activeReport < 3){
                activeReport++;
            }
            else {
                return;
            }

            switch (activeReport) 
            { 
                case 1:
                    TurnOffAllReports();
                    this.Report1.Visibility = Visibility.Visible;
                    break;

                case 2:
                    TurnOffAllReports();
                    this.Report2.Visibility = Visibility.Visible;
                    break;

                case 3:
                    TurnOffAllReports();
                    this.Report3.Visibility = Visibility.Visible;
                    break;
            }


            setButtonsVisibility();
        }

        private void TurnOffAllReports()
        {
            // Hidden, unlike Collapsed, keeps each report's layout space, so switching reports
            // doesn't reflow the view.
            this.Report1.Visibility = Visibility.Hidden;
            this.Report2.Visibility = Visibility.Hidden;
            this.Report3.Visibility = Visibility.Hidden;
        }

        protected void CanceAnalyticsBTN_Click(Object sender, RoutedEventArgs e)
        {
            // Any failure while resetting the search selector is swallowed so the view still
            // closes.
            try
            {
                Model_Global.o_MainWindow.MainSearchHolder.DisableEventListener();
                Model_Global.o_MainWindow.MainSearchHolder.cb_Search_For.SelectedIndex = 0;
                Model_Global.o_MainWindow.MainSearchHolder.EnableEventListener();
            }
            catch { }


            // The view is hidden before the main window is told the report view is cancelled.
            HideContent();
            Model_Global.o_MainWindow.Cancel_Report_View();
        }

        public void ShowContent()
        {
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            this.Visibility = Visibility.Visible;
        }

        public void HideContent()
        {
            this.Visibility = Visibility.Hidden;
        }
    }
}
