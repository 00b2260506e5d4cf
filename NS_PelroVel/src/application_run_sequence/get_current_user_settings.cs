/*
 * Loads the current user's settings through a static UserSettings_Manager and stores the result in
 * both Model_Global and Root_Settings. Order_Control.SetupControl reads Model_Global, so Setup
 * needs to have run before that page loads.
 */
using PelroVel_DAL;

namespace NS_PelroVel.application_run_sequence
{
    /// <summary>
    /// Retrieves current user setting
    /// </summary>
    public class get_current_user_settings
    {
        #region Constructer
        public get_current_user_settings()
        {
        }
        #endregion

        #region Define COM Objects And Variables
        private static UserSettings_Manager o_settgingsManager = new UserSettings_Manager();
        #endregion

        #region Load User Settings From Database
        public static void Setup()
        {
            //get the application settings for the current user
            Model_Global.o_currUserSetting = o_settgingsManager.GetUserSettings();
            // Both holders receive the object from the single GetUserSettings call, so they start
            // with the same value.
            Root_Settings.o_currUserSetting = Model_Global.o_currUserSetting;
        }
        #endregion
    }
}
