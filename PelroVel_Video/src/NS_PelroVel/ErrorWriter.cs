using System.Diagnostics;

namespace NS_PelroVel
{
    public class ErrorWriter
    {
        public ErrorWriter()
        {
        }

        /// <summary>
        /// Writes one "method | message | params" entry to the Application event log under the
        /// PelroVel source. Creating the source needs administrative rights. Any failure is
        /// swallowed, so logging never throws to the caller.
        /// </summary>
        public static void WriteError(string p_metod, string p_exception, string p_params = "")
        {


            try
            {
                string str = p_metod + " | " + p_exception + " | " + p_params;

                if (!EventLog.SourceExists("PelroVel"))
                {
                    EventLog.CreateEventSource("PelroVel", "Application");
                }

                // Create an EventLog instance and assign its source.
                EventLog myLog = new EventLog();
                myLog.Source = "PelroVel";

                // Write an informational entry to the event log.    
                myLog.WriteEntry(str);
                myLog.Dispose();

            }
            catch
            {
            }
        }
    
    }
}
