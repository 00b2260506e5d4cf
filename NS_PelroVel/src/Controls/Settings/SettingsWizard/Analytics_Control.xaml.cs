using System.Windows.Controls;
using PelroVel_DAL;

namespace NS_PelroVel.Controls.Settings.SettingsWizard
{
    public partial class Analytics_Control : UserControl
    {
        public Analytics_Control()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the exact "1" turns analytics on, as the link tiles and ApplyUserSettings read it.
        /// </summary>
        public void SetupControl()
        {
            cb_EnableAnalytics.IsChecked = (Model_Global.o_currUserSetting.o_EnableAnalytics == "1");
        }

        public string GetForSave(ref c_UserSettings p_settingsFotSave)
        {
            string sStatus = "";
            p_settingsFotSave.o_EnableAnalytics = (cb_EnableAnalytics.IsChecked == true) ? "1" : "0";
            return sStatus;
        }
    }
}
