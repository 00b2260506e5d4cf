/*
 * Holds one user's settings as public fields, most of them strings defaulting to "". ErrorWriter
 * submits errors only when o_SubmitExceptions equals "1". The browser list and runtime settings
 * start as new, non-null instances.
 */
using System.Collections.Generic;

namespace PelroVel_DAL
{
    public class c_UserSettings
    {
        public int o_CurrentProfile;
        public string o_KeysCombination = "";
        public string o_CategoriesLayout = "";
        public string o_WindowPositionTopMost = "";
        public string o_User_GUID = "";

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
