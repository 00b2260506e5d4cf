/*
 * A settings-wizard panel that shows the categories layout preference as two radio buttons. On
 * load it reads the shared user settings from Model_Global and checks the matching button.
 * GetForSave then writes the chosen layout into a settings object the caller passes in.
 */
using System.Windows;
using System.Windows.Controls;

namespace NS_PelroVel.Controls.SettingsWizard {
    public partial class Categories_Control : UserControl {
        public PelroVel_DAL.c_UserSettings o_currUserSetting = new PelroVel_DAL.c_UserSettings();

        public Categories_Control() {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            SetupControl();
        }

        public void SetupControl() {
            // Reads the shared settings again on every load, so the buttons follow the current
            // global value.
            o_currUserSetting = Model_Global.o_currUserSetting;

            // Any value other than "line", including null, checks the grid button.
            if (o_currUserSetting.o_CategoriesLayout == "line") {
                this.rb_LineView.IsChecked = true;
                this.rb_GridView.IsChecked = false;
            }
            else {
                this.rb_LineView.IsChecked = false;
                this.rb_GridView.IsChecked = true;
            }
        }

        public string GetForSave(ref PelroVel_DAL.c_UserSettings p_settingsFotSave) {
            string sStatus = "";
            string sLayout = "";
            if (this.rb_LineView.IsChecked == true && this.rb_LineView.IsChecked != null) {
                sLayout = "line";
            }
            // Checked second, so grid wins if both buttons are somehow checked; if neither is, the
            // layout keeps its initial value.
            if (this.rb_GridView.IsChecked == true && this.rb_GridView.IsChecked != null) {
                sLayout = "grid";
            }
            p_settingsFotSave.o_CategoriesLayout = sLayout;
            return sStatus;
        }
    }
}
