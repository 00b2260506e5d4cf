using System.Windows;
using PelroVel_DAL;

namespace NS_PelroVel
{
    public class Model_Global
    {
        public static Application o_Application;
        public static MainWindow o_MainWindow;

        /// <summary>
        /// The current user's settings; get_current_user_settings assigns the same object to
        /// Root_Settings.o_currUserSetting.
        /// </summary>
        public static c_UserSettings o_currUserSetting = new c_UserSettings();

        public static ActiveView o_ACTIVE_VIEW;

        public static double GetSettingsWindowWidth()
        {
            return Root_Settings.GetSettingsWindowWidth();
        }

        public static double GetSettingsWindowHeight()
        {
            return Root_Settings.GetSettingsWindowHeight();
        }

        //---------------
        #region ApplyUserSettings()
        public static void ApplyUserSettings()
        {
            //--
            Model_Global.o_MainWindow.o_CategoriesView.Paging_ActivatePage(1);
            // Both views go back to page 1. This reads Model_Global.o_currUserSetting and the main
            // window's views, so both must be set before it runs.
            Model_Global.o_MainWindow.o_LinksView.Paging_ActivatePage(1);
            //-
            if (Model_Global.o_currUserSetting.o_EnableAnalytics == "1")
            {
                // Only the exact string "1" shows the buttons. "", "0" or anything else hides
                // them.
                Model_Global.o_MainWindow.o_LinksView.TimelineBtn.Visibility = System.Windows.Visibility.Visible;
                Model_Global.o_MainWindow.o_SlidesView.TimelineBtn.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hidden keeps the buttons' layout space, unlike Collapsed.
                Model_Global.o_MainWindow.o_LinksView.TimelineBtn.Visibility = System.Windows.Visibility.Hidden;
                Model_Global.o_MainWindow.o_SlidesView.TimelineBtn.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        #endregion
    }
}
