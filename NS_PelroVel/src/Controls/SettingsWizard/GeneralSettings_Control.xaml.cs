using System.Windows;
using System.Windows.Controls;

using PelroVel_DAL;

using NS_PelroVel;
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;



namespace NS_PelroVel.Controls.SettingsWizard
{
    /// <summary>
    /// Interaction logic for GeneralSettings_Control.xaml
    /// </summary>
    /// 
    public partial class GeneralSettings_Control : UserControl
    {
        /// <summary>
        /// Object that holds the user settings
        /// </summary>
        public c_UserSettings o_currUserSetting = new c_UserSettings();

        /// <summary>
        /// Element in the control:GeneralSettings_Control
        /// </summary>
        public GeneralSettings_Control()
        {
            InitializeComponent();
        }


        //:----------------------------------------------:\\
        #region ...[EVENTS]...
        /// <summary>
        /// Method is called when control is loaded
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Settings are re-read every time Loaded fires, so the checkbox always reflects the
            // current global settings when the control is shown.
            SetupControl();
        }


        #endregion
        //:----------------------------------------------:\\
        #region ...[Methods]...
        /// <summary>
        /// Setup the content of the control
        /// </summary>
        public void SetupControl()
        {
            //0. Get the user settings
            o_currUserSetting = Model_Global.o_currUserSetting;


            //1.1. Setup AUTORUN
            if (o_currUserSetting.o_AutoStartUp == "1")
            {
                // Only the exact string "1" means enabled. Any other stored value leaves the box
                // unchecked.
                this.AutoStartUp.IsChecked = true;
            }
            else
            {
                this.AutoStartUp.IsChecked = false;
            }

        }

        /// <summary>
        /// Return the current
        /// </summary>
        public string GetForSave(ref c_UserSettings p_settingsFotSave)
        {
            //1. Prepare the result string:
            string result = "";

            //2. AUTORUN
            string AutoStartUp_str = "";

            // IsChecked is a nullable bool, so comparing with true treats the indeterminate state
            // as off.
            if (this.AutoStartUp.IsChecked == true)
            {
                AutoStartUp_str = "1";
            }
            else
            {
                AutoStartUp_str = "0";
            }

            // The caller's settings object receives "1" or "0" here, before the registry is
            // touched. The returned string is always empty.
            p_settingsFotSave.o_AutoStartUp = AutoStartUp_str;


            //3. SET AUTORUN IN THE SYSTEM - REGISTRY
            ApplyStartUp_Settings(AutoStartUp_str);



            //99. Return the result string
            return result;
        }


        /// <summary>
        /// Update Registry settings - insert or remove this project from the startup
        /// </summary>
        private void ApplyStartUp_Settings(string p_AutoStartUp_str)
        {
            // The stored flag is not rolled back if writing the Run entry fails; that error is
            // logged.
            try
            {
                if (p_AutoStartUp_str == "1")
                {
                    //1.1. Save setting in the system registry
                    //NOTE: https://www.codeproject.com/articles/9724/how-to-make-a-program-start-automatically-in-windo
                    string cur_location = "\"" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\PelroVel.exe\"";
                    // The per-user Run key starts the program at login for the current user only.
                    // The path is quoted so that folders with spaces still launch. It points to
                    // PelroVel.exe beside the executing assembly.
                    RegistryKey reg = Registry.CurrentUser.OpenSubKey
                                           ("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                    reg.SetValue("PelroVel", cur_location);
                    reg.Close();
                }
                else
                {
                    RegistryKey reg = Registry.CurrentUser.OpenSubKey
                                        ("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);

                    // DeleteValue without a flag throws when the value does not exist. The catch
                    // below absorbs that when autostart was never on.
                    reg.DeleteValue("PelroVel");
                    reg.Close();



                }
            }
            catch (Exception ex)
            {
                if (p_AutoStartUp_str == "1")
                    ErrorWriter.WriteError("GeneralSettings_Control:ApplyStartUp_Settings", ex.Message, "");
            }
        }

        #endregion
        //:----------------------------------------------:\\

    }
}
