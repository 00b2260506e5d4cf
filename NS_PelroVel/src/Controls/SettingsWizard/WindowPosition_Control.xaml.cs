/*
 * Shows the always-on-top choice of the settings wizard as two radio buttons and writes it back as
 * a flag string. SetupControl has to run first: it reads Model_Global.o_currUserSetting into
 * o_currUserSetting and checks exactly one button. GetForSave then sets o_WindowPositionTopMost on
 * the caller's settings object to "1" or "0" and always returns an empty status.
 */
using System.Windows;
using System.Windows.Controls;

namespace NS_PelroVel.Controls.SettingsWizard {
    public partial class WindowPosition_Control : UserControl {
        public PelroVel_DAL.c_UserSettings o_currUserSetting = new PelroVel_DAL.c_UserSettings();

        public WindowPosition_Control() {
            this.InitializeComponent();
        }

        public void SetupControl() {
            o_currUserSetting = Model_Global.o_currUserSetting;

            // Only the exact "1" keeps the window on top, as the main window reads it.
            if (o_currUserSetting.o_WindowPositionTopMost == "1") {
                this.rb_TopMost.IsChecked = true;
                this.rb_Normal.IsChecked = false;
            }
            else {
                this.rb_TopMost.IsChecked = false;
                this.rb_Normal.IsChecked = true;
            }
        }

        public string GetForSave(ref PelroVel_DAL.c_UserSettings p_settingsFotSave) {
            string sStatus = "";
            // IsChecked is a nullable bool, so comparing it with true treats an unset button as
            // unchecked, and "0" is saved.
            if (this.rb_TopMost.IsChecked == true) {
                p_settingsFotSave.o_WindowPositionTopMost = "1";
            }
            else {
                p_settingsFotSave.o_WindowPositionTopMost = "0";
            }
            return sStatus;
        }
    }
}
