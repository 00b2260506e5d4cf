/*
 * Holds app-wide constants and static references to the application and its main window, plus
 * getters for the primary screen width and work-area height.
 */
using System.Windows;
using System.Windows.Media.Animation;


namespace NS_PelroVel
{
    public class Model_Global 
    {
        /// <summary>
        /// DeleteLink_Click never deletes the image file with this name.
        /// </summary>
        public const string DEF_IMAGE_NAME = "Fav-LinksDefault.png";
        public const string HOST_NAME = "bookmark-tiles.example";

        public static Application o_Application;
        public static PelroVel_Maintenance.MainWindow o_MainWindow;

        public static double GetSettingsWindowWidth()
        {
            return System.Windows.SystemParameters.PrimaryScreenWidth;
        }

        public static double GetSettingsWindowHeight()
        {
            return System.Windows.SystemParameters.WorkArea.Height;
        }
    }
}
