/*
 * Runs a background check for a newer application version. Setup, when a user setting equals "1",
 * starts a worker thread that sends the running assembly's version to a remote page and sets a
 * shared runtime flag if the reply says a new version exists. A Windows Forms timer polls that
 * thread every two seconds. Once the thread has ended, the timer stops and disposes itself and, if
 * the flag is set, shows the update indicators in the main window. The flag is the only state
 * passed from the thread to the tick handler.
 */
using System;

using System.Threading;
using System.Windows.Forms;
using PelroVel_DAL;
using System.Windows;

namespace NS_PelroVel.application_run_sequence
{
    public class check_if_application_update_available
    {
        private static System.Windows.Forms.Timer _thread_Timer;
        private static Thread check_thread;

        public check_if_application_update_available()
        {

        }

        public static void Setup()
        {
            if (Root_Settings.o_currUserSetting.o_SubmitExceptions == "1")
            {
                // Major and minor are joined with no separator, so version 2.5 is sent as "25".
                string ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major.ToString()
                        + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString();

                check_thread = new Thread(GetLastestAppVersion);
                check_thread.Start(ver);

                // The tick runs on the UI thread, so the visibility changes happen there and not
                // on the worker thread.
                _thread_Timer = new System.Windows.Forms.Timer();
                _thread_Timer.Interval = 2000; // 2 seconds to check for thread completion
                _thread_Timer.Enabled = true;
                _thread_Timer.Tick += new EventHandler(_thread_Timer_Tick);
            }
        }

        public static void GetLastestAppVersion(object p_params)
        {
            try
            {
                // The version text is escaped so that it is safe to put in the query string.
                string url = "http://versioncheck.example/Acct/Interface/VersionCheck.aspx?Version=" + System.Uri.EscapeDataString(p_params.ToString());

                System.Net.WebRequest request = System.Net.WebRequest.Create(url);
                System.Net.WebResponse res = request.GetResponse();

                System.IO.Stream resD = res.GetResponseStream();

                System.IO.StreamReader _sr = new System.IO.StreamReader(resD);

                string output = _sr.ReadToEnd();
                _sr.Close();

                // Only this exact reply sets the flag; any other text leaves it as it was.
                if (output == "TRUE NEW VERSION")
                {
                    Model_Global.o_currUserSetting.o_runtimeSettings.isNewVersionAvailable = true;
                }
            }
            catch (Exception ex)
            {
                // Network or read failures are logged rather than thrown, so the thread still ends
                // and the timer can finish.
                PelroVel_DAL.ErrorWriter.WriteError("check_if_application_update_available:GetLastestAppVersion", ex.Message, "");
            }
        }

        private static void _thread_Timer_Tick(object sender, EventArgs e)
        {
            if (check_thread != null)
            {
                // While the thread is still running, the tick does nothing and the check waits for
                // the next two-second tick.
                if (check_thread.IsAlive != true)
                {
                    _thread_Timer.Stop();
                    _thread_Timer.Enabled = false;
                    _thread_Timer.Dispose();

                    if (Model_Global.o_currUserSetting.o_runtimeSettings.isNewVersionAvailable == true)
                    {
                        Model_Global.o_MainWindow.o_LinksView.i_SettingsNotificationIcon.Visibility = Visibility.Visible;
                        Model_Global.o_MainWindow.o_SettingsView.SystemUpdate.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                // With no thread to wait for, the timer shuts down at once and reports whatever
                // the flag already holds.
                _thread_Timer.Stop();
                _thread_Timer.Enabled = false;
                _thread_Timer.Dispose();

                if (Model_Global.o_currUserSetting.o_runtimeSettings.isNewVersionAvailable == true)
                {
                    Model_Global.o_MainWindow.o_LinksView.i_SettingsNotificationIcon.Visibility = Visibility.Visible;
                    Model_Global.o_MainWindow.o_SettingsView.SystemUpdate.Visibility = Visibility.Visible;
                }

            }
        }

    }
}
