/*
 * Installer step that copies the EXCSUB install parameter into the saved user settings as the
 * exception-submission value. Any exception from loading, setting or saving is swallowed, so the
 * step returns normally.
 */
using System;
using System.Configuration.Install;

namespace PelroVel_onSetupMaint.application_run_sequence
{
    public class Setup_ErrorsSubmitting
    {
        public Setup_ErrorsSubmitting()
        { 
        }

        public static void Setup(Installer p_installer)
        {
            try
            {
                PelroVel_DAL.UserSettings_Manager l_settingsManager = new PelroVel_DAL.UserSettings_Manager();
                PelroVel_DAL.c_UserSettings l_settings = l_settingsManager.GetUserSettings();
                string line = p_installer.Context.Parameters["EXCSUB"];
                // Only an empty string is mapped to "0"; a missing key returns null from the
                // parameter dictionary and is stored unchanged.
                if (line == "")
                {
                    line = "0";
                }
                l_settings.o_SubmitExceptions = line;
                l_settingsManager.SaveUserSettings(l_settings);
            }
            catch (Exception)
            {
            }
        }
    }
}
