/*
 * Mirrors the saved order setting onto four radio buttons and writes the chosen one back. On load,
 * SetupControl takes the settings object from Model_Global and checks the button whose name
 * matches the stored string. Later, GetForSave reads the buttons back into a settings object that
 * the caller passes in.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using PelroVel_DAL;

namespace NS_PelroVel.Controls.SettingsWizard
{
    public partial class Order_Control : UserControl
    {
        /// <summary>
        /// SetupControl replaces this with whatever Model_Global holds, so the instance created
        /// here is only used before the control has loaded.
        /// </summary>
        public c_UserSettings o_currUserSetting = new c_UserSettings();

        #region Constructer
        public Order_Control()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetupControl();
        }

        public void SetupControl()
        {
            o_currUserSetting = Model_Global.o_currUserSetting;
            // All four are cleared first, so a stored value that matches none of the cases, or is
            // null, leaves no button checked instead of keeping an earlier selection.
            rb_NewToOld.IsChecked = false;
            rb_OldToNew.IsChecked = false;
            rb_TopVisited.IsChecked = false;
            rb_CustomOrder.IsChecked = false;
            switch (o_currUserSetting.o_Order)
            {
                case "NewToOld":
                    rb_NewToOld.IsChecked = true;
                    break;
                case "OldToNew":
                    rb_OldToNew.IsChecked = true;
                    break;
                case "TopVisited":
                    rb_TopVisited.IsChecked = true;
                    break;
                case "CustomOrder":
                    rb_CustomOrder.IsChecked = true;
                    break;
            }
        }

        public String GetForSave(ref c_UserSettings p_settingsFotSave)
        {
            String error = "";
            String v_Order = "";
            //order
            if (rb_NewToOld.IsChecked == true)
            {
                v_Order = "NewToOld";
            }
            if (rb_OldToNew.IsChecked == true)
            {
                v_Order = "OldToNew";
            }
            if (rb_TopVisited.IsChecked == true)
            {
                v_Order = "TopVisited";
            }
            if (rb_CustomOrder.IsChecked == true)
            {
                v_Order = "CustomOrder";
            }
            p_settingsFotSave.o_Order = v_Order;
            // error is never assigned after its declaration, so this method always returns an
            // empty string.
            return error;
        }
        #endregion
    }
}
