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
            return System.Windows.SystemParameters.PrimaryScreenWidth;
        }

        public static double GetSettingsWindowHeight()
        {
            return System.Windows.SystemParameters.PrimaryScreenHeight;
        }
    }
}
