/*
 * Holds a user's settings as public fields with no behavior; on a new instance every string starts
 * empty and the browser list and runtime settings are already created.
 */
using System.Collections.Generic;
using System.Windows;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NS_PelroVel
{
    public class c_UserSettings
    {
        public int o_CurrentProfile = 0;
        public string o_KeysCombination = "";
        public string o_CategoriesLayout = "";
        public string o_WindowPositionTopMost = "";
        public string o_User_GUID = "";
        /// <summary>
        /// On/off options like this one are stored as strings, so an unset value is the empty
        /// string, not false.
        /// </summary>
        public string o_SyncEnabled = "";
        public string o_Order = "";
        public string o_SubmitExceptions = "";
        public string o_AutoStartUp = "";
        public string o_EnableAnalytics = "";
        public List<c_Browser> o_browsers_arr = new List<c_Browser>();
        public c_RuntimeSettings o_runtimeSettings = new c_RuntimeSettings();
        public string o_PlayBrowserVersion = "";
    }
}
