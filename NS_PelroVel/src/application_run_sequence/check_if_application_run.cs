/*
 * Stores the main window and the application in Model_Global, where code such as FavLink_Control
 * reads them. An exception is logged through ErrorWriter.
 */
using System;
using System.Windows;
using PelroVel_DAL;

namespace NS_PelroVel.application_run_sequence
{
    public class check_if_application_run
    {
        public check_if_application_run()
        { 
        }
        /// <summary>
        /// Always returns an empty string, whether or not an exception was logged.
        /// </summary>
        static public string Setup(MainWindow p_Window, Application p_Application)
        {
            string result = "";

            try
            {
                Model_Global.o_MainWindow = p_Window;
                Model_Global.o_Application = p_Application;

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Common:CheckForAlreadyRunApplication", ex.Message, "");
            }
            return result;
        }

    }
}
