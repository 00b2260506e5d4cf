/*
 * Holds app-wide constants, primary-screen size helpers for the settings window, and one static
 * c_UserSettings instance shared by every caller.
 */
using System;
using System.Windows;

namespace PelroVel_DAL
{
    public class Root_Settings
    {
        public const String DEF_IMAGE_NAME = "Fav-LinksDefault.png";
        public const String HOST_NAME = "app-host.example";
        public const String CURRENT_VERSION = "v4.3";

        public Root_Settings()
        {

        }

        /// <summary>
        /// Both size helpers return full primary-screen dimensions, in device-independent units.
        /// </summary>
        public static double GetSettingsWindowWidth()
        {
            return SystemParameters.PrimaryScreenWidth;
        }

        public static double GetSettingsWindowHeight()
        {
            return SystemParameters.PrimaryScreenHeight;
        }

        public static c_UserSettings o_currUserSetting = new c_UserSettings();
    }
}
