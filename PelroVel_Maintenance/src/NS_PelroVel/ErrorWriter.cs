/*
 * Reports an error by submitting it through SyncManager and writing it to the Windows Application
 * event log under the source PelroVel, and swallows every exception so a failing report never
 * throws back into the caller's catch block.
 */
using System;
using System.Diagnostics;
using PelroVel_DAL;

namespace NS_PelroVel
{
    public class ErrorWriter
    {

        public ErrorWriter()
        {
        }


        public static void WriteError(String p_metod, String p_exception, String p_params = "")
        {
            try
            {
                String str_entireExceptionString = p_metod + " | " + p_exception + " | " + p_params;

                #region Submit exception
                SyncManager o_syncManager = new SyncManager();
                // Example: WriteError("FLM:Common:Capture_Screen", "x") submits the escaped form
                // of FLM:Common:Capture_Screen|x| and logs FLM:Common:Capture_Screen | x | with
                // spaces.
                String _ExceptionString = p_metod + "|" + p_exception + "|" + p_params;
                o_syncManager.SubmitException(Uri.EscapeDataString(_ExceptionString));
                #endregion

                #region Write exception to EventViewer
                // Both steps share one try, so an exception from the submit above skips the event
                // log entry.
                if (!EventLog.SourceExists("PelroVel"))
                {
                  EventLog.CreateEventSource("PelroVel", "Application");
                }
                EventLog o_eventLog = new EventLog();
                o_eventLog.Source = "PelroVel";
                o_eventLog.WriteEntry(str_entireExceptionString);
                o_eventLog.Dispose();
                #endregion
            }
            catch { }
        }

    }
}
