using System.Windows;

namespace PelroVel_Video
{
    public class Model_Global
    {
        /// <summary>
        /// The settings of the link being played. The PlayerSettings panel writes the browser
        /// size here; MainWindow.SaveNewPlayerSettings stores them.
        /// </summary>
        public static c_PlayerSettings o_currPlayerSettings = new c_PlayerSettings();

        public static double GetSettingsWindowWidth()
        {
            double iWindowWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
            return iWindowWidth;
        }

        public static double GetSettingsWindowHeight()
        {
            double iWindowHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
            return iWindowHeight;
        }
    }
}
