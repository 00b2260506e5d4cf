/*
 * Writes an error as a Windows Application event log entry under the PelroVel source. When the
 * current o_SubmitExceptions setting is "1", it first sends the same text, prefixed with the
 * version, through SyncManager.SubmitException.
 */
using System.Diagnostics;

namespace PelroVel_DAL
{
    public class ErrorWriter
    {
        public ErrorWriter(){}

        /// <summary>
        /// Write Error in Windows Event
        /// </summary>
        /// <param name="p_metod">method name</param>
        /// <param name="p_exception">exception message</param>
        /// <param name="p_params">additional parameters</param>
        public static void WriteError(string p_metod, string p_exception, string p_params = "")
        {
            // All steps sit in one try with an empty catch. A failure at any step, such as the
            // submit call or a null settings object, silently skips the steps after it and never
            // reaches the caller.
            try
            {
                string msg = p_metod + " | " + p_exception + " | " + p_params;

                //submit exception when the user allows it
                if (Root_Settings.o_currUserSetting.o_SubmitExceptions == "1") 
                {
                    SyncManager oSync = new SyncManager();
                    string submitMsg = Root_Settings.CURRENT_VERSION + "::" + p_metod + " | " + p_exception + " | " + p_params;
                    oSync.SubmitException(System.Uri.EscapeDataString(submitMsg));
                }

                if (!EventLog.SourceExists("PelroVel"))
                {
                    EventLog.CreateEventSource("PelroVel", "Application");
                } 

                EventLog oEventLog = new EventLog();
                oEventLog.Source = "PelroVel";

                oEventLog.WriteEntry(msg);
                oEventLog.Dispose();
            }
            catch
            {   
            }
        }
    }
}
